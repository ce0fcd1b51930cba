/*
 * A popup for buying a promotion for the selected city. On Start it counts the routes that touch
 * the city's airports and prices four promotion kinds. Each purchase button checks cash, remembers
 * the choice and asks for confirmation with message 186. Confirming sends the request to the
 * server. A success response updates all three airports, spends a card and the cash, refreshes any
 * open views and shows message 26, and closing that message closes the popup. gl, showMessageBox
 * and RequestToServer come from NetworkObject.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class Promotion : NetworkObject {
	
	public Text textPromotionNum;
	public Text textCity;
	public Text textRouteNum;
	public Text textBasicPromotionText;
	public Text textHotelPromotionText;
	public Text textHotelPromotion;
	public Text textLimousinePromotionText;
	public Text textLimousinePromotion;
	public Text textTravelAgentPromotionText;
	public Text textTravelAgentPromotion;
	public Button buttonBasicPromotion;
	public Button buttonHotelPromotion;
	public Button buttonLimousinePromotion;
	public Button buttonTravelAgentPromotion;
	
	/// <summary>
	/// 1 = basic, 2 = hotel, 3 = limousine, 4 = travel agent; promotion_cost is indexed by this
	/// value minus 1.
	/// </summary>
	private int selected_promotion;

	private int[] promotion_cost = new int[4];

	private REQUEST request_idx;
	private enum REQUEST
	{
		PROMOTE_CITY = 0,
	}

	private int passenger_route_num;
	
	// Use this for initialization
	void Start () {
		initData();
		updateView();
	}

	void initData () {
		passenger_route_num = 0;
		// Counts per airport 0–2, so a route between two airports of this city counts twice.
		for(int i=0; i<3; i++) {
			passenger_route_num += getRouteNuminAirport(0, gl.SelectedCityforAirport, i, 0);
		}

		// Example: 4 routes give basic 5000, hotel 6200, limousine 5200 and travel agent 5400,
		// shown with a "K" suffix.
		promotion_cost[0] = 3000 + passenger_route_num * 500;
		promotion_cost[1] = 3000 + passenger_route_num * 800;
		promotion_cost[2] = 3000 + passenger_route_num * 550;
		promotion_cost[3] = 3000 + passenger_route_num * 600;
	}

	private void updateText ()
	{
		textPromotionNum.text = gl.PromotionCard.ToString();
		textCity.text = gl.City[gl.SelectedCityforAirport].name + ", " + gl.CountryName[gl.City[gl.SelectedCityforAirport].country];
		Lang lang = new Lang("language", "promotion_" + gl.Language);
		textRouteNum.text = string.Format("{0}{1}", passenger_route_num, lang.getString("route"));
		textRouteNum.text = passenger_route_num.ToString() + " Routes";
		textBasicPromotionText.text = lang.getString ("basic");
		textHotelPromotionText.text = lang.getString ("hotel");
		textLimousinePromotionText.text = lang.getString ("limousine");
		textTravelAgentPromotionText.text = lang.getString ("travel_agent");
	}


	private void updateView() {
		if(gl == null) return;

		updateText ();
		
		buttonBasicPromotion.transform.FindChild ("Text").GetComponent<Text> ().text = Currency.currency (promotion_cost[0]) + "K";
		// Hotel, limousine and travel agent promotions are offered only when the selected airport
		// has that facility; otherwise the label reads "None" and the button is hidden.
		if (gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].hotel > 0) {
			textHotelPromotion.text = "Build";
			textHotelPromotion.color = new Color (0, 91.0f / 255.0f, 140.0f / 255.0f);
			buttonHotelPromotion.gameObject.SetActive (true);
			buttonHotelPromotion.transform.FindChild ("Text").GetComponent<Text> ().text = Currency.currency (promotion_cost[1]) + "K";
		} else {
			textHotelPromotion.text = "None";
			textHotelPromotion.color = new Color (242.0f / 255.0f, 101.0f / 255.0f, 34.0f / 255.0f);
			buttonHotelPromotion.gameObject.SetActive (false);
		}
		if (gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].limousine > 0) {
			textLimousinePromotion.text = "Build";
			textLimousinePromotion.color = new Color (0, 91.0f / 255.0f, 140.0f / 255.0f);
			buttonLimousinePromotion.gameObject.SetActive (true);
			buttonLimousinePromotion.transform.FindChild ("Text").GetComponent<Text> ().text = Currency.currency (promotion_cost[2]) + "K";
		} else {
			textLimousinePromotion.text = "None";
			textLimousinePromotion.color = new Color (242.0f / 255.0f, 101.0f / 255.0f, 34.0f / 255.0f);
			buttonLimousinePromotion.gameObject.SetActive (false);
		}

		if (gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].travel_agency > 0) {
			textTravelAgentPromotion.text = "Build";
			textTravelAgentPromotion.color = new Color (0, 91.0f / 255.0f, 140.0f / 255.0f);
			buttonTravelAgentPromotion.gameObject.SetActive (true);
			buttonTravelAgentPromotion.transform.FindChild ("Text").GetComponent<Text> ().text = Currency.currency (promotion_cost[3]) + "K";
		} else {
			textTravelAgentPromotion.text = "None";
			textTravelAgentPromotion.color = new Color (242.0f / 255.0f, 101.0f / 255.0f, 34.0f / 255.0f);
			buttonTravelAgentPromotion.gameObject.SetActive (false);
		}
	}	

	public void OnBasicPromotion () {
		// Cash is only checked here; it is deducted after the server confirms.
		if (gl.CompanyCash >= promotion_cost [0]) {
			selected_promotion = 1;
			showMessageBox (3, 186);
		} else showMessageBox (2, 44);
	}
	
	public void OnHotelPromotion () {
		if (gl.CompanyCash >= promotion_cost [1]) {
			selected_promotion = 2;
			showMessageBox (3, 186);
		} else showMessageBox (2, 44);
		
	}
	
	public void OnLimousinePromotion () {
		if (gl.CompanyCash >= promotion_cost [2]) {
			selected_promotion = 3;
			showMessageBox (3, 186);
		} else showMessageBox (2, 44);
		
	}
	
	public void OnTravelAgentPromotion () {
		if (gl.CompanyCash >= promotion_cost [3]) {
			selected_promotion = 4;
			showMessageBox (3, 186);
		} else showMessageBox (2, 44);
	}

	public void Close ()
	{
		gl.IsAirportSubView = false;
		
		GameObject popup = transform.parent.gameObject;
		Destroy (popup);
	}

	void requestCityPromotion() {
		// Fields are joined with "` " in the order city, promotion, user id and password.
		string param = gl.SelectedCityforAirport + "` " + selected_promotion + "` " + gl.UserID + "` " + gl.Passwd;
		request_idx = REQUEST.PROMOTE_CITY;
		RequestToServer ("airport/promote_city.php", param);
	}
	
	protected override void closeMessageYes () {
		base.closeMessageYes ();
		
		if (gl.MessageIndex == 186)
		{
			requestCityPromotion();
		}
	}

	protected override void ChangeViewByMessageClose() {
		base.ChangeViewByMessageClose();
		
		// Message 26 is the success notice shown in ResponseFromServer.
		if(gl.MessageIndex == 26)
		{
			Close ();
		}
	}
	
	protected override void ResponseFromServer(string content) {
		if(request_idx == REQUEST.PROMOTE_CITY)
		{
			if (content.Equals ("promote_city_ok")) {
				// Every airport of the city gets the promotion and the turn it started.
				for (int i=0; i<3; i++) {
					gl.UserAirport[gl.SelectedCityforAirport, i].promotion=selected_promotion;
					gl.UserAirport[gl.SelectedCityforAirport, i].promotion_start_turn = gl.TurnNum;
				}
				
				gl.PromotionCard --;
				gl.CompanyCash -= promotion_cost[selected_promotion-1];
				gl.PromotionCityNum ++;
				
				if(SceneLoader.gl.IsAirportView)
				{
					SceneLoader.AirportScene._AirportUIManager._CityInfoManager.updateView();
				}
				
				GameObject RouteManagementVC = GameObject.Find("RouteManagementVC(Clone)");
				if(RouteManagementVC != null)
				{
					RouteManagementVC.GetComponent<RouteManagement>().updateView();
				}
				
				SceneLoader.MainButtonMgr.UpdatePromotionButton ();

				if(gl.CityInfoOn && gl.SelectedCity>=0)
				{
					SceneLoader.Pmgr.UpdateCityInfo(gl.SelectedCity);
				}
				
				UpdateMoneyView();
				
				showMessageBox(1, 26, 1);
			}
			else
			{
				// On any other reply, the raw response is shown in brackets inside message 15.
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);
			}
			
		}
	}

	/// <summary>
	/// Counts player _player's routes of type _classify that have either endpoint at that city and
	/// airport; returns 0 when there are no routes.
	/// </summary>
	private int getRouteNuminAirport(int _player, int _city, int _airport, int _classify) 
	{
		int num = 0;
		for(int i=0; i<gl.RouteNum[_player]; i++)
		{
			if(gl.Route[_player, i].classify != _classify) continue;
			
			if((gl.Route[_player, i].city[0] == _city && gl.Route[_player, i].airport[0] == _airport) || 
			(gl.Route[_player, i].city[1] == _city && gl.Route[_player, i].airport[1] == _airport))
			{
				num ++;
			}
		}
		return num;
	}

}
