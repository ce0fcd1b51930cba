/*
 * Fills the city panel of the airport screen from gl for the selected city and airport, and shows
 * either an active-promotion marker or a promotion button when a new promotion may start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CItyInfoManager : MonoBehaviour
{
	public Text textCity;
	public Text textBusiness;
	public Text textTravel;
	public Button buttonBack;
	public Image imagePromo;
	public Button buttonPromo;
	
	void OnEnable()
	{
		if (SceneLoader.gl.IsAirportView == true ) {
			this.updateView ();
		}		
	}
	
	// View 업데이트
	public void updateView()
	{
		this.textCity.text = string.Format("{0}, {1}", SceneLoader.gl.City [SceneLoader.gl.SelectedCityforAirport].name, SceneLoader.gl.CountryName[SceneLoader.gl.City [SceneLoader.gl.SelectedCityforAirport].country]);
		this.textBusiness.text = SceneLoader.gl.City [SceneLoader.gl.SelectedCityforAirport].busi_level.ToString ();
		this.textTravel.text = SceneLoader.gl.City [SceneLoader.gl.SelectedCityforAirport].tour_level.ToString ();

		if(SceneLoader.gl.UserAirport[SceneLoader.gl.SelectedCityforAirport, SceneLoader.gl.SelectedAirportforAirport].promotion > 0)
		{
			this.imagePromo.gameObject.SetActive(true);
			this.buttonPromo.gameObject.SetActive(false);
		}
		else
		{
			this.imagePromo.gameObject.SetActive(false);
			
			bool own = false;
			for(int i = 0; i < 3; i++)
			{
				if(SceneLoader.gl.UserAirport[SceneLoader.gl.SelectedCityforAirport, i].used_slot > 0)
				{
					own = true;
					break;
				}
			}
			
			// The promotion button needs a card, a used slot at any of the city's three airports,
			// no turn in progress, fewer than two promoted cities, and more than 23 turns since
			// this airport's last promotion start. Example: a start at turn 10 allows it from turn
			// 34.
			if(SceneLoader.gl.PromotionCard > 0 && own && SceneLoader.gl.IsEndTurn == false && SceneLoader.gl.PromotionCityNum < 2 && 
			   ((SceneLoader.gl.UserAirport[SceneLoader.gl.SelectedCityforAirport, SceneLoader.gl.SelectedAirportforAirport].promotion_start_turn + 23) < SceneLoader.gl.TurnNum))
			{
				this.buttonPromo.gameObject.SetActive(true);
			}
			else
			{
				this.buttonPromo.gameObject.SetActive(false);
			}
		}
		
		// Tutorial 일 때
		if(SceneLoader.gl.TutorialOn == true)
		{
			// The tutorial always hides the promotion button and unlocks Back only at step 22.
			this.buttonPromo.gameObject.SetActive(false);
			
			if(SceneLoader.gl.TutorialIdx == 22)
				SetGui.SetButtonEnable(this.buttonBack);
			else
				SetGui.SetButtonDisable(this.buttonBack);
		}
	}
}
