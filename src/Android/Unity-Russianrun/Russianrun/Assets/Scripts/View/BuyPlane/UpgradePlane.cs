/*
 * Lets the player choose an engine upgrade and a fuselage coating, either for a plane being bought
 * or for one already owned, and prices the choice in credits. The engine choice lives in
 * gl.BuyPlaneEngine as 1, 2 or 3 for units 0, 1 and 2, and the coating lives in gl.BuyPlaneCoating
 * as 0 or 1 for unit 3. init sets up the units from the owned plane, and updateView turns the
 * choice into gl.BuyPlaneTotalCredit. For a purchase, OnNext hands the total to ConfirmBuyPlaneVC.
 * For a renovation it confirms, sends the upgrade to the server and, on success, charges credits
 * and recomputes the plane's stats.
 */
using UnityEngine;
using System;
using TGint;
using Vectrosity;
using DG.Tweening;
using UnityEngine.UI;
using Etc.Classes.Lang;
using TGUnit;

public class UpgradePlane : NetworkObject
{
#region CONSTANT
	const int Fuel = 0;
	const int Power = 1;
	const int Super = 2;
	const int Coating = 3;
#endregion

	Lang lang_mgr;

	public UpgradePlaneUnit[] upgrade_unit;
	public Text textTitle;
	public Text textEngineUpgrade;
	public Text textFuselageUpgrade;
	public Text textTotalCredit;
	public Text textTotalCreditValue;
	public Text textNext;
	public Button buttonNext;
	public Button buttonBack;
	public Button buttonClose;
	public Button buttonHelp;

	/// <summary>
	/// Multiplier for every credit cost, from 1 to 4 depending on the model's price.
	/// </summary>
	int credit_weight;

	void Start ()
	{
		lang_mgr = new Lang ("language", "upgrade_plane_" + gl.Language);

		textTitle.text = lang_mgr.getString ("upgrade_center");
		textEngineUpgrade.text = lang_mgr.getString ("engine_upgrade");
		textFuselageUpgrade.text = lang_mgr.getString ("fuselage_upgrade");
		textTotalCredit.text = lang_mgr.getString ("total_credit");
		textNext.text = lang_mgr.getString ("next");

		init ();

		// During the tutorial the player cannot leave this screen through back or close.
		if(gl.TutorialOn == true){
			SetGui.SetButtonDisable(buttonBack);
			SetGui.SetButtonDisable(buttonClose);
		}
	}

	void init ()
	{
		// The total is reset before the units are rebuilt, which also happens after a successful
		// upgrade.
		gl.BuyPlaneTotalCredit = 0;

		for (int i = 0; i < upgrade_unit.Length; i++) {
			// Setting index makes each unit load its own text and sprites before selected redraws
			// it.
			upgrade_unit [i].index = i;
			upgrade_unit [i].selected = false;
		}

		int price = 0;
		if (gl.IsBuying) {
			price = gl.PlaneInfo [gl.BuyPlaneIdx].price;
		} else {
			price = gl.PlaneInfo [gl.Plane [0, gl.SelectedPlaneIndex].model].price;
		}
		// Price tiers: up to 50000 gives 1, up to 100000 gives 2, up to 200000 gives 3, and above
		// that 4; a 120000 model costs 3 credits per step.
		if (price <= 50000) {
			credit_weight = 1;
		} else if (price <= 100000) {
			credit_weight = 2;
		} else if (price <= 200000) {
			credit_weight = 3;
		} else {
			credit_weight = 4;
		}

		if (gl.IsBuying) {
			// Unit 2 shows two steps; for a plane that already has engine 1 or 2 it shows one,
			// matching the refund updateView subtracts.
			upgrade_unit [2].textCredit.text = (credit_weight * 2) + " " + lang_mgr.getString ("credits");
		} else {
			// Starting the choice from the owned values makes updateView's additions and
			// subtractions cancel, so the total begins at zero.
			gl.BuyPlaneEngine = gl.Plane [0, gl.SelectedPlaneIndex].engine;
			gl.BuyPlaneCoating = gl.Plane [0, gl.SelectedPlaneIndex].coating;
			
			if (gl.Plane [0, gl.SelectedPlaneIndex].engine > 0) {
				// The owned engine's unit shows as selected and locked; engine values 1 to 3 map
				// to units 0 to 2.
				upgrade_unit [gl.Plane [0, gl.SelectedPlaneIndex].engine - 1].selected = true;
				upgrade_unit [gl.Plane [0, gl.SelectedPlaneIndex].engine - 1].buttonUnit.interactable = false;
			} else {
				upgrade_unit [2].textCredit.text = (credit_weight * 2) + " " + lang_mgr.getString ("credits");
			}
			if (gl.Plane [0, gl.SelectedPlaneIndex].coating == 1) {
				upgrade_unit [3].selected = true;
				upgrade_unit [3].buttonUnit.interactable = false;
				upgrade_unit [3].textCredit.enabled = false;
			}
			// With engine 1 or 2 the other unit of the pair is locked and both prices are hidden,
			// leaving only the step up to unit 2; with engine 3 all engine units are locked.
			if (gl.Plane [0, gl.SelectedPlaneIndex].engine == 1) {
				upgrade_unit [0].textCredit.enabled = false;
				upgrade_unit [1].textCredit.enabled = false;
				upgrade_unit [1].buttonUnit.interactable = false;
				upgrade_unit [2].textCredit.text = credit_weight + " " + lang_mgr.getString ("credits");
			} else if (gl.Plane [0, gl.SelectedPlaneIndex].engine == 2) {
				upgrade_unit [0].textCredit.enabled = false;
				upgrade_unit [1].textCredit.enabled = false;
				upgrade_unit [0].buttonUnit.interactable = false;
				upgrade_unit [2].textCredit.text = credit_weight + " " + lang_mgr.getString ("credits");
			} else if (gl.Plane [0, gl.SelectedPlaneIndex].engine == 3) {
				upgrade_unit [0].buttonUnit.interactable = false;
				upgrade_unit [1].buttonUnit.interactable = false;
				upgrade_unit [0].textCredit.enabled = false;
				upgrade_unit [1].textCredit.enabled = false;
				upgrade_unit [2].textCredit.enabled = false;
			}
		}
		// Units 0, 1 and 3 always show one step of credit_weight; only unit 2's text is set above.
		for (int i = 0; i < 4; i++) {
			if (i != 2) {
				upgrade_unit [i].textCredit.text = credit_weight + " " + lang_mgr.getString ("credits");
			}
		}

		updateView ();
	}
	
	void updateView ()
	{
		// Selection flags are rebuilt from gl on every call, so the units always reflect
		// gl.BuyPlaneEngine and gl.BuyPlaneCoating rather than the toggles made in OnSelectItem.
		gl.BuyPlaneTotalCredit = 0;
		for (int i = 0; i < 4; i++) {
			upgrade_unit [i].selected = false;
		}
		if (gl.BuyPlaneEngine > 0 && gl.BuyPlaneEngine < 3) {
			gl.BuyPlaneTotalCredit += 1;
			if (gl.BuyPlaneEngine == 1) {
				upgrade_unit [0].selected = true;
			} else {
				upgrade_unit [1].selected = true;
			}
		}
		if (gl.BuyPlaneEngine == 3) {
			gl.BuyPlaneTotalCredit += 2;
			upgrade_unit [2].selected = true;
		}

		if (gl.BuyPlaneCoating == 1) {
			gl.BuyPlaneTotalCredit += 1;
			upgrade_unit [3].selected = true;
		}

		// For an owned plane, upgrades it already has are subtracted; for example owned engine 1,
		// chosen engine 3 and weight 2 gives (2 - 1) * 2 = 2 credits.
		if (!gl.IsBuying) {
			if (gl.Plane [0, gl.SelectedPlaneIndex].engine == 1 || gl.Plane [0, gl.SelectedPlaneIndex].engine == 2) {
				gl.BuyPlaneTotalCredit -= 1;
			}
			if (gl.Plane [0, gl.SelectedPlaneIndex].engine == 3) {
				gl.BuyPlaneTotalCredit -= 2;
			}
			if (gl.Plane [0, gl.SelectedPlaneIndex].coating == 1) {
				gl.BuyPlaneTotalCredit -= 1;
			}
		}

		gl.BuyPlaneTotalCredit = gl.BuyPlaneTotalCredit * credit_weight;
		
		textTotalCreditValue.text = gl.BuyPlaneTotalCredit.ToString ();

		// An owned plane with nothing new to pay for cannot go on, while a purchase may go on with
		// zero credits.
		if (!gl.IsBuying && gl.BuyPlaneTotalCredit <= 0) {
			SetGui.SetButtonDisable(buttonNext);
		} else {
			SetGui.SetButtonEnable(buttonNext);
		}
	}

	public void OnSelectItem (int item)
	{
		gl.PlaySound_ClickButton ();

		// Items 0 to 2 exclude one another as engines, and item 3 toggles the coating on its own.
		if (item == 0) {
			upgrade_unit [0].selected = !upgrade_unit [0].selected;
			upgrade_unit [1].selected = false;
			upgrade_unit [2].selected = false;
			gl.BuyPlaneEngine = upgrade_unit [0].selected ? 1 : 0;
		} else if (item == 1) {
			upgrade_unit [0].selected = false;
			upgrade_unit [1].selected = !upgrade_unit [1].selected;
			upgrade_unit [2].selected = false;
			gl.BuyPlaneEngine = upgrade_unit [1].selected ? 2 : 0;
		} else if (item == 2) {
			upgrade_unit [0].selected = false;
			upgrade_unit [1].selected = false;
			upgrade_unit [2].selected = !upgrade_unit [2].selected;
			if(upgrade_unit [2].selected == true){
				gl.BuyPlaneEngine = 3;
			}else{

				// Deselecting unit 2 falls back to no engine for a purchase, or to the engine the
				// plane already has.
				if(gl.IsBuying == true){
					gl.BuyPlaneEngine = 0;
				}else{
					gl.BuyPlaneEngine = gl.Plane [0, gl.SelectedPlaneIndex].engine;
				}
			}
		} else if (item == 3) {
			upgrade_unit [3].selected = !upgrade_unit [3].selected;
			gl.BuyPlaneCoating = upgrade_unit [3].selected ? 1 : 0;
		}

		updateView ();
	}
	
	public void OnNext ()
	{
		gl.PlaySound_ClickButton ();
		// Too few credits opens message 58, whose Yes leads to the in-app store; a renovation
		// opens message 21 to confirm before the server is called.
		if (gl.Credit < gl.BuyPlaneTotalCredit) {
			showMessageBox(3, 58);
			return;
		} else if (gl.IsRenovation) {
			showMessageBox(3, 21);
			return;
		}
		
		// At tutorial step 12 this press also advances the tutorial.
		if (gl.TutorialOn && gl.TutorialIdx == 12) {
			SceneLoader.tutorialMgr.Next();
		}
		
		// The total is copied for the confirmation view, which receives this object through its
		// setParent message.
		gl.BuyPlaneCredit = gl.BuyPlaneTotalCredit;
		
		GameObject vc = Resources.Load <GameObject>("SubView/BuyPlane/ConfirmBuyPlaneVC");
		GameObject instance = Instantiate (vc) as GameObject;
		instance.SendMessage ("setParent", gameObject, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnBack ()
	{
		gl.PlaySound_BackButton ();

		GameObject vc;
		// Back returns to the screen this one was reached from: plane detail for a renovation, the
		// buy-plane view with IsBuyPlaneFromSeatOrUpgrade set for cargo planes, and seat
		// configuration otherwise.
		if (gl.IsRenovation) {
			vc = Resources.Load <GameObject>("SubView/PlaneList/PlaneDetailVC");
		}else if(gl.IsCargo == 1){
			gl.IsBuyPlaneFromSeatOrUpgrade = true;
			vc = Resources.Load <GameObject>("SubView/BuyPlane/BuyPlaneVC");
		}else{
			vc = Resources.Load <GameObject>("SubView/BuyPlane/SeatConfigurationVC");
		}
		Instantiate (vc);
		Destroy (gameObject);
	}

	public void OnClose ()
	{
		if (gl.TutorialOn)
			return;

		// Close asks for confirmation with message 50, whose Yes destroys this view.
		showMessageBox(3, 50);
	}
	
	public void OnHelp ()
	{
		gl.PlaySound_HelpButton ();
		// HelpNum is set before HelpVC is created.
		gl.HelpNum = 11;
		GameObject vc = Resources.Load <GameObject>("SubView/HelpVC");
		Instantiate (vc);
	}

	protected override void closeMessageYes ()
	{
		base.closeMessageYes ();
		if (gl.MessageIndex == 50) {
			Destroy (gameObject);
		} else if (gl.MessageIndex == 58) {
			LoadInAppVC();
		} else if (gl.MessageIndex == 21) {
			// Fields are joined with a backtick and a space, in the order plane idx, engine,
			// coating, user ID, password.
			string param = string.Format ("{0}` {1}` {2}` {3}` {4}",
			                              gl.Plane [0, gl.SelectedPlaneIndex].idx, 
			                              gl.BuyPlaneEngine,
			                              gl.BuyPlaneCoating, 
			                              gl.UserID, 
			                              gl.Passwd);
			request_idx = REQUEST.UPGRADE_PLANE;
			RequestToServer ("plane/upgrade_plane.php", param);
		}
	}

	protected override void ChangeViewByMessageClose ()
	{
		base.ChangeViewByMessageClose ();
		// Message 24 is the success notice shown after an upgrade; closing it during a renovation
		// returns to plane detail.
		if (gl.MessageIndex == 24) {
			if (gl.IsRenovation) {
				GameObject vc = Resources.Load <GameObject>("SubView/PlaneList/PlaneDetailVC");
				Instantiate (vc);
				Destroy(gameObject);
			}
		}
	}

	#region network function
	enum REQUEST { UPGRADE_PLANE };
	REQUEST request_idx;
	
	protected override void ResponseFromServer (string content)
	{
		if (request_idx == REQUEST.UPGRADE_PLANE) {
			if (content.Equals ("upgrade_ok")) {
				// Credits are charged only after the server replies upgrade_ok.
				gl.Credit -= gl.BuyPlaneTotalCredit;
				UpdateMoneyView ();
				showDelayMessageBox(1, 24, 1);
				
				gl.Plane[0, gl.SelectedPlaneIndex].engine = gl.BuyPlaneEngine;
				gl.Plane[0, gl.SelectedPlaneIndex].coating = gl.BuyPlaneCoating;

				// Stats are reset to the model's base values before bonuses are added, so each
				// bonus is 10% of the base and upgrades add rather than compound; a base range of
				// 5000 with engine 3 and coating becomes 5000 + 500 + 500 = 6000.
				int flight_range = gl.PlaneInfo[gl.Plane[0, gl.SelectedPlaneIndex].model].flight_range;
				float fuel_efficiency = gl.PlaneInfo[gl.Plane[0, gl.SelectedPlaneIndex].model].fuel_efficiency;
				float speed = gl.PlaneInfo[gl.Plane[0, gl.SelectedPlaneIndex].model].speed;
				
				gl.Plane[0, gl.SelectedPlaneIndex].flight_range = flight_range;
				gl.Plane[0, gl.SelectedPlaneIndex].fuel_efficiency = fuel_efficiency;
				gl.Plane[0, gl.SelectedPlaneIndex].speed = speed;
				
				if (gl.Plane[0, gl.SelectedPlaneIndex].engine == 1) {
					gl.Plane[0, gl.SelectedPlaneIndex].flight_range += (int)(flight_range * 0.1f);
					gl.Plane[0, gl.SelectedPlaneIndex].fuel_efficiency += (fuel_efficiency * 0.1f);
				} else if (gl.Plane[0, gl.SelectedPlaneIndex].engine == 2) {
					gl.Plane[0, gl.SelectedPlaneIndex].speed += (gl.Plane[0, gl.SelectedPlaneIndex].speed * 0.1f);
				}else if (gl.Plane[0, gl.SelectedPlaneIndex].engine == 3) {
					gl.Plane[0, gl.SelectedPlaneIndex].flight_range += (int)(flight_range * 0.1f);
					gl.Plane[0, gl.SelectedPlaneIndex].fuel_efficiency += (fuel_efficiency * 0.1f);
					gl.Plane[0, gl.SelectedPlaneIndex].speed += (gl.Plane[0, gl.SelectedPlaneIndex].speed * 0.1f);
				}

				if (gl.Plane[0, gl.SelectedPlaneIndex].coating == 1) {
					gl.Plane[0, gl.SelectedPlaneIndex].flight_range += (int)(flight_range * 0.1f);
					gl.Plane[0, gl.SelectedPlaneIndex].fuel_efficiency += (fuel_efficiency * 0.1f);
				} 

				// init re-reads the upgraded plane, which locks the bought units and brings the
				// total back to zero.
				init();
			} else {
				// Any other reply is shown in square brackets inside message 15.
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);
			}
		}
	}
	#endregion
}
