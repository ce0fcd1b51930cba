/*
 * Fills an airport info panel with data for the airport picked by SelectedCityforAirport and
 * SelectedAirportforAirport, all read from the shared Global component. Awake finds Global by tag,
 * and OnEnable refreshes the panel through updateView. updateView takes static airport data from
 * AirportInfo, the player's sub-business flags from UserAirport, and route counts from
 * getRouteNuminAirport. Tutorial mode disables the action buttons. Help records help state on
 * Global and spawns a help view prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class AirportInfoManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake; every read in this class goes through it.
	/// </summary>
	private Global gl;

	public Text textAirportLevel;
	public Text textAirportName;
	public Button buttonAirportSetting;

	public Text textOwner;
	public Text textUsedSlot;
	public Text textTotalSlot;
	public Text textPassenger;
	public Text textCargo;

	public Button buttonShowRoute;
	public Text textTotalRouteText;
	public Text textTotalRoute;
	public Text textMyRouteText;
	public Text textMyRoute;

	public Button buttonCompanyList;
	public Button buttonBuyAirport;

	public Button buttonSubBusiness;
	public Image imageHotel;
	public Image imageLimousine;
	public Image imageTravel;
	public Button buttonAirportDesign;
	public Sprite spriteBuyAirport;
	public Sprite spriteBuyAirportDn;
	public Sprite spriteUpgradeAirport;
	public Sprite spriteUpgradeAirportDn;
	public Sprite spriteHotelOn;
	public Sprite spriteHotelOff;
	public Sprite spriteLimousineOn;
	public Sprite spriteLimousineOff;
	public Sprite spriteTravelOn;
	public Sprite spriteTravelOff;

	void Awake() {

		gl = GameObject.FindWithTag("Global").GetComponent<Global>();
	}

	/// <summary>
	/// updateView runs first, then the route and company buttons are hidden when the panel was
	/// opened from route making; updateView only enables or disables these two buttons and never
	/// changes whether they are active.
	/// </summary>
	void OnEnable() {

		updateView();

		if (gl.IsAirportFromMakeRoute) {
			this.buttonShowRoute.gameObject.SetActive(false);
			this.buttonCompanyList.gameObject.SetActive(false);	
		} else {
			this.buttonShowRoute.gameObject.SetActive(true);
			this.buttonCompanyList.gameObject.SetActive(true);
		}
	
	}

	public void updateView() {

		// If Global was not found, the labels keep whatever text they had before.
		if( gl == null) return;

		// The table name is built from Global.Language; only the two route caption labels are read
		// from it.
		Etc.Classes.Lang.Lang lang_ui_airport = new Etc.Classes.Lang.Lang ("language", "airport_ui_" + gl.Language);
		
		textTotalRouteText.text = lang_ui_airport.getString ("totalroute");
		textMyRouteText.text = lang_ui_airport.getString ("myroute");

		// Outside the tutorial, the sub-business button is enabled when the player owns at least
		// one slot here or already runs a hotel, limousine or travel agency (flag value 1). Inside
		// the tutorial it is always disabled.
		if (!gl.TutorialOn) {
			if (gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot > 0) {
				SetGui.SetButtonEnable( buttonSubBusiness );			
			} else if (gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].hotel == 1 || gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].limousine == 1 || gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].travel_agency == 1) {
				SetGui.SetButtonEnable( buttonSubBusiness );					
			} else {
				SetGui.SetButtonDisable( buttonSubBusiness );
			}
		} else {
			SetGui.SetButtonDisable(buttonSubBusiness);
		}

		
		// The airport belongs to the player when its own id equals UserIDNum at CompanyIndex. The
		// owner gets the settings button and, while the stored level is below 7, the buy button in
		// its upgrade look; at level 7 or higher the buy button is hidden.
		if (this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].own == gl.UserIDNum[this.gl.CompanyIndex]) {
			this.buttonAirportSetting.gameObject.SetActive(true);
			
			if (this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].level < 7) {
				buttonBuyAirport.image.sprite = spriteUpgradeAirport;
				// A freshly built SpriteState has no sprites, so assigning it clears any
				// highlighted or disabled sprites and keeps only the pressed sprite.
				SpriteState ss;
				ss = new SpriteState();
				ss.pressedSprite = spriteUpgradeAirportDn;
				this.buttonBuyAirport.spriteState = ss;
				this.buttonBuyAirport.gameObject.SetActive(true);
				
			} else {
				this.buttonBuyAirport.gameObject.SetActive(false);
			}
		}
		else {

		
			// An own value of 0 marks an unowned airport, which can be bought. An airport owned by
			// another player shows neither the buy nor the settings button.
			if (this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].own == 0 ) {
				buttonBuyAirport.image.sprite = spriteBuyAirport;
				SpriteState ss;
				ss = new SpriteState();
				ss.pressedSprite = spriteBuyAirportDn;
				this.buttonBuyAirport.spriteState = ss;
				this.buttonBuyAirport.gameObject.SetActive(true);
			} else {
				this.buttonBuyAirport.gameObject.SetActive(false);
			}
			this.buttonAirportSetting.gameObject.SetActive(false);
		}
		
		textAirportName.text = string.Format("{0}({1})",
		                                     this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].name,
		                                     this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].code);
		// Level is stored zero-based, so a stored level of 2 is shown as "3".
		textAirportLevel.text = string.Format ("{0}",
		                                       (this.gl.AirportInfo [this.gl.SelectedCityforAirport, this.gl.SelectedAirportforAirport].level + 1).ToString ());

		textOwner.text = string.Format("{0}",
		                               this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].owner);
		textUsedSlot.text = string.Format("{0} ",
		                                  this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].used_slot.ToString());
		// Puts the total slot label right after the used slot text, giving "12 / 40". This reads
		// preferredWidth, so the used slot text must be set before this line or the old width is
		// used.
		textTotalSlot.GetComponent<RectTransform>().localPosition = new Vector2(textUsedSlot.GetComponent<RectTransform>().localPosition.x + textUsedSlot.preferredWidth, textTotalSlot.GetComponent<RectTransform>().localPosition.y);
		textTotalSlot.text = string.Format("/ {0}",
		                                   this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].total_slot.ToString());
		textPassenger.text = string.Format("{0}",
		                                   Currency.currency(this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].passanger_num));
		textCargo.text = string.Format("{0}",
		                               Currency.currency(this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].cargo_ton));
		textTotalRoute.text = string.Format("{0}", 
		                                    Currency.currency(this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].route_num));


		// Counts routes of player index 0 only. Classify 0 counts passenger routes and 1 counts
		// cargo routes, and the label shows passenger/cargo/total, for example 3/1/4.
		int passanger_route_num = getRouteNuminAirport(0, this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport,0);
		int cargo_route_num = getRouteNuminAirport(0, this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport,1);

		textMyRoute.text = string.Format("{0}/{1}/{2}", 
		                                 passanger_route_num.ToString (),
		                                 cargo_route_num.ToString (),
		                                 (passanger_route_num + cargo_route_num).ToString ());
		if(this.gl.UserAirport[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].hotel > 0) {
			imageHotel.sprite = spriteHotelOn;
		} else {
			imageHotel.sprite = spriteHotelOff;
		}

		if(this.gl.UserAirport[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].limousine > 0) {
			imageLimousine.sprite = spriteLimousineOn;
		} else {
			imageLimousine.sprite = spriteLimousineOff;
		}

		if(this.gl.UserAirport[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].travel_agency > 0) {
			imageTravel.sprite = spriteTravelOn;
		} else {
			imageTravel.sprite = spriteTravelOff;
		}

		// Runs after the ownership branch, so in the tutorial these buttons are disabled whatever
		// the ownership.
		if (this.gl.TutorialOn) {
			SetGui.SetButtonDisable(buttonBuyAirport);	
			SetGui.SetButtonDisable(buttonCompanyList);
			SetGui.SetButtonDisable(buttonShowRoute);
			SetGui.SetButtonDisable(buttonAirportSetting);
		} else {
			SetGui.SetButtonEnable(buttonBuyAirport);	
			SetGui.SetButtonEnable(buttonCompanyList);
			SetGui.SetButtonEnable(buttonShowRoute);
			SetGui.SetButtonEnable(buttonAirportSetting);
		}
	}

	/// <summary>
	/// Scans the first RouteNum[_player] routes and counts those of the given classify with either
	/// endpoint (index 0 or 1) at this city and airport. The else-if counts a route with both ends
	/// here once.
	/// </summary>
	int getRouteNuminAirport(int _player, int _city, int _airport, int _classify) {
		
		int total_route = 0;
		for (int i=0; i<this.gl.RouteNum[_player]; i++) {
			if (this.gl.Route[_player, i].classify == _classify) {
				if (this.gl.Route[_player, i].city[0] == _city && this.gl.Route[_player, i].airport[0] == _airport) {
					total_route += 1;
				} else if (this.gl.Route[_player, i].city[1] == _city && this.gl.Route[_player, i].airport[1] == _airport) {
					total_route += 1;
				}			
			}
		}
		return total_route;
	}

	/// <summary>
	/// Each call loads HelpVC from Resources and adds another instance of it. IsAirportSubView is
	/// set before the view is created.
	/// </summary>
	public void Help()
	{
		if (this.gl != null) {
			this.gl.HelpNum = 0;
		}
		this.gl.PlaySound_HelpButton ();
		this.gl.IsAirportSubView = true;

		var controlVC = Resources.Load<GameObject> ("SubView/HelpVC");
		Instantiate (controlVC);
	}

}
