/*
 * Holds the text and button references for the plane-detail overlay, and its two actions that
 * leave the detail view. Both actions set global flags, open a different sub-view prefab, then
 * destroy this overlay's parent and the view passed earlier to SetView. Renovation also copies the
 * selected plane's seat setup into the global purchase fields so the seat configuration view
 * starts from the current layout.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class PlaneDetailOverlay : NetworkObject {
	public Text[] textClass = new Text[3];
	public GameObject groupPassenger;

	public Image imageEconomy;
	public Image imagePayload;
	private GameObject plane_detail_vc;

	public Text textValue;
	public Text textLifespan;
	
	public Image imageSatisfaction;
	public Text textSatisfaction;

	public Text textMonthlyCost;
	
	public Text textRenovationValue;

	public Button buttonRenovation;
	public Text textUpgrade;

	public Text textRange;
	public Text textSpeed;
	public Text textFuelEfficiency;
	public Text textMaxPayload;
	public Button buttonUpgrade;
	
	public Text textLength;
	public Text textHeight;
	public Text textWingSpan;

	public Text textLengthValue;
	public Text textHeightValue;
	public Text textWingSpanValue;
	
	public void Renovation()
	{
		gl.IsRenovation = true;
		gl.BuyPlaneIdx = gl.Plane [gl.CompanyIndex, gl.SelectedPlaneIndex].model;
		for (int i = 0; i < 3; i++) 
		{
			gl.BuyPlaneSeatNum [i] = gl.Plane [gl.CompanyIndex, gl.SelectedPlaneIndex].seat_num [i];
			gl.BuyPlanePitch [i] = gl.Plane [gl.CompanyIndex, gl.SelectedPlaneIndex].seat_pitch [i];
			gl.BuyPlaneSeat [i] = gl.Plane [gl.CompanyIndex, gl.SelectedPlaneIndex].seat_classify [i];
		}
		for (int i = 0; i < 3; i++) 
		{
			gl.BuyPlaneSeatType [i] = gl.BuyPlaneSeat [i] % 8;
			// seat_classify packs a seat type into its low three bits and four option flags above
			// them. For example, 75 gives type 75 % 8 = 3 and option 3 true (75 / 64 = 1). Option
			// 2 is false (11 / 32 = 0), option 1 is false (11 / 16 = 0), and option 0 is true (11
			// / 8 = 1).
			gl.BuyPlaneSeatOption [i, 3] = (gl.BuyPlaneSeat [i] / 64 == 0) ? false : true;
			gl.BuyPlaneSeatOption [i, 2] = (gl.BuyPlaneSeat [i] % 64 / 32 == 0) ? false : true;
			gl.BuyPlaneSeatOption [i, 1] = (gl.BuyPlaneSeat [i] % 64 % 32 / 16 == 0) ? false : true;
			gl.BuyPlaneSeatOption [i, 0] = (gl.BuyPlaneSeat [i] % 64 % 32 % 16 / 8 == 0) ? false : true;
		}
		gl.IsSelectSeatFromPlaneDetail = true;
		GameObject prefObj3 = Resources.Load( "SubView/BuyPlane/SeatConfigurationVC") as GameObject;
		GameObject temp3 = Instantiate(prefObj3) as GameObject;
		
		// The new view is created before the current parent and the stored detail view are
		// destroyed.
		Destroy(gameObject.transform.parent.gameObject);
		Destroy(plane_detail_vc);
	}
	
	public void Upgrade()
	{
		gl.IsBuying = false;
		gl.IsRenovation = true;

		GameObject prefObj = Resources.Load( "SubView/BuyPlane/UpgradePlaneVC") as GameObject;
		GameObject temp = Instantiate(prefObj) as GameObject;
		
		Destroy(gameObject.transform.parent.gameObject);
		Destroy(plane_detail_vc);
	}
	
	public void SetView(GameObject obj)
	{
		plane_detail_vc = obj;
	}
}
