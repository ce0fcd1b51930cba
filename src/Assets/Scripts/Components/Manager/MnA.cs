/*
 * Shows up to ten companies fetched from the server and lets the player view one or buy it. Awake
 * builds ten hidden row objects, and Start sets the labels and requests the list. Each server call
 * records its kind in request_idx first, and ResponseFromServer uses that to choose how to parse
 * the reply. A reply is a "` "-separated list that ends in a status token. Viewing loads the
 * company's full data into slot 1 of the shared gl arrays and switches to it, while buying goes
 * through a confirmation message before the takeover request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Xml.Serialization;
using TG.Network;
using TG.Serialization;


public class MnA : NetworkObject {
	public UnityEngine.UI.Text	textAirplaneText;
	public UnityEngine.UI.Text	textRouteText;
	public UnityEngine.UI.Text	textPassengerText;
	public UnityEngine.UI.Text	textCargoText;
	public UnityEngine.UI.Text	textProfitText;

	public GameObject			UnitFrame;
	public GameObject 			prefab;
	/// <summary>
	/// Fixed pool of ten rows; index i in this array, in mna_company and in the row's tag refer to
	/// the same company.
	/// </summary>
	public GameObject[] MnAUnits = new GameObject[10];

	/// <summary>
	/// Number of rows filled by the last list reply; rows at or above it stay hidden.
	/// </summary>
	int total_item_num;
	/// <summary>
	/// Row chosen in BuyCompany. It must stay set until the confirmation in closeMessageYes and the
	/// takeover reply, because both read it.
	/// </summary>
	int selected_company_idx;
	mna_company_unit[] mna_company;

	enum REQUEST {
		GET_MNA_LIST = 0,
		GET_OTHER_COMPANY_DATA,
		TAKEOVER_COMPANY,
	}
	/// <summary>
	/// Set right before each RequestToServer call; the next reply is parsed according to this
	/// value.
	/// </summary>
	private REQUEST request_idx = REQUEST.GET_MNA_LIST;

	private class mna_company_unit {
		public string company_name;
		public int logo_idx;
		public int passenger_plane_num;
		public int cargo_plane_num;
		public int passenger_route_num;
		public int cargo_route_num;
		public int passenger_num;
		public int cargo_ton;
		public int profit;
		public int plane_value;
	}

	protected override void Awake () {
		base.Awake ();
		initUnit();
	}

	void Start () {
		mna_company = new mna_company_unit[10];
		for( int i = 0; i < 10; ++i ) {
			mna_company[i] = new mna_company_unit();
		}

		updateText();
		requestMnAlist();
	}

	void initUnit()
	{
		for (int i = 0; i < 10; ++i) {
			MnAUnits [i] = Object.Instantiate (prefab);
			MnAUnits[i].transform.FindChild ("ButtonBuy").GetComponent <Button> ().onClick.AddListener (BuyCompany);
			MnAUnits[i].transform.FindChild ("ButtonView").GetComponent <Button> ().onClick.AddListener (ViewCompany);
			MnAUnits[i].transform.SetParent (UnitFrame.transform);
			// Rows stack downward 60 units apart from y = 242, so row 0 sits at 242 and row 9 at
			// 242 - 540 = -298.
			MnAUnits[i].GetComponent <RectTransform> ().localPosition = new Vector3 (0, 242-(i*60), 0);
			MnAUnits[i].GetComponent <RectTransform> ().localScale = new Vector3 (1, 1, 1);
			MnAUnits[i].name = "unit_" + i.ToString ();
			// The tag stores the row index as text; BuyCompany parses it back from the clicked
			// button's parent.
			MnAUnits[i].tag = i.ToString ();
			// Rows stay hidden until updateView fills them from a list reply.
			MnAUnits[i].SetActive (false);
		}
	}

	void updateText() {
		if( gl == null ) {
			return;
		}

		// The column headers reuse strings from the route list language table.
		var lang = new Etc.Classes.Lang.Lang("language", "routelist_" + gl.Language.ToString() );
		textAirplaneText.text = lang.getString("button_sort_2");
		textRouteText.text = lang.getString("route");
		textPassengerText.text = lang.getString("cargo_type_0");
		textCargoText.text = lang.getString("cargo_type_1");
		textProfitText.text = lang.getString("button_sort_6");
	}

	void updateView() {
		for( int i = 0; i < 10; ++i ) {
			if( i < total_item_num ) {
				MnAUnit unit = MnAUnits[i].GetComponent<MnAUnit>();

				// Logos are loaded by index from Resources; logo_idx 3 loads Sprite/Logo/logo_3.
				Sprite sprite = Resources.Load<Sprite>("Sprite/Logo/logo_" + mna_company[i].logo_idx.ToString() );
				unit.imageLogo.sprite = sprite;

				unit.textCompanyName.text = mna_company[i].company_name;
				unit.textAirplane.text = Currency.currency( mna_company[i].passenger_plane_num ) + " / " + Currency.currency( mna_company[i].cargo_plane_num );
				unit.textRoute.text = Currency.currency( mna_company[i].passenger_route_num ) + " / " + Currency.currency( mna_company[i].cargo_route_num );
				unit.textPassenger.text = Currency.currency( mna_company[i].passenger_num );
				unit.textCargo.text = Currency.currency( mna_company[i].cargo_ton );
				unit.textProfit.text = "$" + Currency.currency( mna_company[i].profit ) + "/mo";
				// The buy caption shows the company's plane_value, the same price that is later
				// checked against cash and deducted on takeover.
				unit.buttonBuy.transform.FindChild ("Text").GetComponent <Text> ().text = "$" + Currency.currency (mna_company [i].plane_value);
				MnAUnits[i].SetActive(true);

				if ( gl.User.mna_user_idx > 0 ) { // MnA중 이므로 회사 구입 불가능.
					SetGui.SetButtonDisable( unit.buttonBuy );
				}
				else {
					SetGui.SetButtonEnable( unit.buttonBuy );
				}
			}
			else {
				MnAUnits[i].SetActive(false);
			}
		}
	}

	public void BuyCompany() {
		gl.PlaySound_ClickButton();
		// The clicked button is the selected object, and its parent is the row whose tag holds the
		// index.
		GameObject selected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
		selected_company_idx = int.Parse(selected.transform.parent.gameObject.tag);

		// With too little cash only message 44 is shown. Otherwise message 182 asks for
		// confirmation, and the takeover is sent from closeMessageYes.
		if(gl.CompanyCash < mna_company[selected_company_idx].plane_value )	{
			showMessageBox(2, 44);
		}
		else {
			showMessageBox(3, 182);
		}
	}

	public void ViewCompany() {
		gl.PlaySound_ClickButton();
		GameObject selected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
		// The name comes from the row's displayed text and is kept in gl.CompanyName[1], the slot
		// that receives the other company's data.
		gl.CompanyName[1] = selected.transform.parent.GetComponent<MnAUnit>().textCompanyName.text;

		// Request fields are joined with "` ", the same separator used to split replies.
		string con = gl.CompanyName[1] + "` " + gl.UserID + "` " + gl.Passwd;

		request_idx = REQUEST.GET_OTHER_COMPANY_DATA;
		RequestToServer("info/get_other_company_data_1.php", con);
	}

	public void Help() {
		gl.HelpNum = 13;
		gl.PlaySound_HelpButton();
		GameObject page;
		page = (GameObject)Resources.Load("SubView/HelpVC");
		Object.Instantiate(page);
	}

	public void Close() {
		gl.PlaySound_ClosingPage();
		// Destroys the parent object, so the whole panel holding this component closes.
		Destroy(this.gameObject.transform.parent.gameObject);
	}

	void requestMnAlist() {
		string con = gl.UserID + "` " + gl.Passwd;
		request_idx = REQUEST.GET_MNA_LIST;
		RequestToServer("mna/get_mna_list_1.php", con);
	}

	protected override void closeMessageYes() {
		base.closeMessageYes ();
		// Only the confirmation shown by BuyCompany sends the takeover, and it uses the row index
		// saved there.
		if (gl.MessageIndex == 182) {
			string con = mna_company [selected_company_idx].company_name + "` " + gl.UserID + "` " + gl.Passwd;
			request_idx = REQUEST.TAKEOVER_COMPANY;
			RequestToServer ("mna/takeover_company_1.php", con);
		}
	}

	protected override void ChangeViewByMessageClose() {  
		base.ChangeViewByMessageClose();
		// Message 26 follows a successful takeover, and closing it closes the panel.
		if (gl.MessageIndex == 26) {
			Destroy (this.gameObject.transform.parent.gameObject);
		}
	}


	protected override void ResponseFromServer(string content)
	{
		if (request_idx == REQUEST.GET_MNA_LIST) {
			int i = 0;
			// Replies are split on backtick plus space. The last element is the status token, and
			// the fields before it are read in a fixed order through the running index i.
			string[] dataArray = System.Text.RegularExpressions.Regex.Split(content, "` ");
			if (dataArray[(dataArray.Length)-1].Equals("get_mna_list_ok")) {
				// The first field is the company count, followed by ten fields per company in the
				// order below. A count of 2 means fields 1-10, then 11-20, then the status token.
				total_item_num = int.Parse(dataArray[i++]);
				for(int j=0; j < total_item_num; ++j) {
					mna_company[j].company_name = dataArray[i++];

					mna_company[j].logo_idx = int.Parse(dataArray[i++]);
					mna_company[j].passenger_plane_num = int.Parse(dataArray[i++]);
					mna_company[j].cargo_plane_num = int.Parse(dataArray[i++]);
					mna_company[j].passenger_route_num = int.Parse(dataArray[i++]);
					mna_company[j].cargo_route_num = int.Parse(dataArray[i++]);
					mna_company[j].passenger_num = int.Parse(dataArray[i++]);
					mna_company[j].cargo_ton = int.Parse(dataArray[i++]);
					mna_company[j].profit = int.Parse(dataArray[i++]);
					mna_company[j].plane_value = int.Parse(dataArray[i++]);
				}
				updateView();
			}
			else {
				// On any other status the raw reply is wrapped in brackets into gl.MessageAdd for
				// message 15; each request kind handles failure this way.
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);
			}
		}
		else if (request_idx == REQUEST.GET_OTHER_COMPANY_DATA) {
			int i = 0;
			string[] dataArray = System.Text.RegularExpressions.Regex.Split(content, "` ");
			if (dataArray[(dataArray.Length)-1].Equals("get_other_company_data_ok")) {
				gl.UserIDNum[1] = int.Parse(dataArray[i++]);
				gl.CompanyValue[1] = long.Parse(dataArray[i++]);
				gl.OtherUser.level = int.Parse(dataArray[i++]);
				gl.OtherUser.rank = int.Parse(dataArray[i++]);
				gl.CompanyLogoIndex[1] = int.Parse(dataArray[i++]);
				gl.MainCity[1] = int.Parse(dataArray[i++]);
				// The eight colors arrive packed with one byte per channel. Record 1193046 gives
				// channel 0 = 86, channel 1 = 4660 % 256 = 52 and channel 2 = 18.
				for(int j = 0; j < 8; j++)
				{
					int record = int.Parse(dataArray[i++]);
					gl.CompanyPlaneColor[1, j, 0] = record % 256;
					gl.CompanyPlaneColor[1, j, 1] = (record / 256) % 256;
					gl.CompanyPlaneColor[1, j, 2] = (record / 65536) % 256;
				}
				for(int j = 0; j < 6; j++)
				{
					// Floats are parsed with the invariant culture, so a '.' decimal separator is
					// read the same whatever the device locale.
					gl.NameValue[1, j] = float.Parse(dataArray[i++], System.Globalization.CultureInfo.InvariantCulture);
				}
				gl.ServiceLevel[1] = float.Parse(dataArray[i++], System.Globalization.CultureInfo.InvariantCulture);

				gl.OtherUser.route_num = int.Parse(dataArray[i++]);
				gl.OtherUser.passenger_num = int.Parse(dataArray[i++]);
				gl.OtherUser.cargo_ton = int.Parse(dataArray[i++]);

				// All 4000 route slots of slot 1 are reset to idx 0 before filling, so routes from
				// a company viewed earlier do not stay beyond the new RouteNum.
				for (int j = 0; j < 4000; j++) {
					gl.Route[1, j].idx = 0;
				}

				gl.RouteNum[1] = int.Parse(dataArray[i++]);

				// Each route consumes 70 fields in exactly this order, with the RoutePre values
				// placed after meal; the reply must list them in the same order.
				for (int j = 0; j < gl.RouteNum[1]; j++) {
					gl.Route[1, j].idx = int.Parse(dataArray[i++]);
					gl.Route[1, j].classify = int.Parse(dataArray[i++]);
					gl.Route[1, j].cs = int.Parse(dataArray[i++]);
					gl.Route[1, j].stop_over = int.Parse(dataArray[i++]);
					for(int jj = 0; jj < 2; jj++) {
						gl.Route[1, j].city[jj] = int.Parse(dataArray[i++]);
						gl.Route[1, j].airport[jj] = int.Parse(dataArray[i++]);
					}
					for(int jj = 0; jj < 5; jj++) {
						gl.Route[1, j].plane_idx[jj] = int.Parse(dataArray[i++]);
					}
					for(int jj = 0; jj < 3; jj++) {
						gl.Route[1, j].fare[jj] = int.Parse(dataArray[i++]);
					}
					gl.Route[1, j].schedule = int.Parse(dataArray[i++]);
					gl.Route[1, j].cabin_service = int.Parse(dataArray[i++]);
					gl.Route[1, j].meal = long.Parse(dataArray[i++]);

					for(int jj = 0; jj < 3; jj++) {
						gl.RoutePre[1, j].fare[jj] = int.Parse(dataArray[i++]);
					}
					gl.RoutePre[1, j].schedule = int.Parse(dataArray[i++]);
					gl.RoutePre[1, j].cabin_service = int.Parse(dataArray[i++]);
					gl.RoutePre[1, j].meal = long.Parse(dataArray[i++]);

					gl.Route[1, j].service_cost = int.Parse(dataArray[i++]);
					gl.Route[1, j].service_level = int.Parse(dataArray[i++]);
					gl.Route[1, j].satisfaction = int.Parse(dataArray[i++]);

					for(int jj = 0; jj < 3; jj++) {
						gl.Route[1, j].occupancy_class[jj] = int.Parse(dataArray[i++]);
					}
					for(int jj = 0; jj < 13; jj++) {
						gl.Route[1, j].occupancy[jj] = int.Parse(dataArray[i++]);
					}
					for(int jj = 0; jj < 13; jj++) {
						gl.Route[1, j].passenger[jj] = int.Parse(dataArray[i++]);
					}
					for(int jj = 0; jj < 13; jj++) {
						gl.Route[1, j].profit[jj] = int.Parse(dataArray[i++]);
					}
				}

				// Plane slots are reset the same way, with route_idx set to -1, before PlaneNum
				// planes of 21 fields each are read.
				for (int j = 0; j < 6000; j++) {
					gl.Plane[1, j].idx = 0;
					gl.Plane[1, j].route_idx = -1;
				}

				gl.PlaneNum[1] = int.Parse(dataArray[i++]);

				for (int j = 0; j < gl.PlaneNum[1]; j++) {
					gl.Plane[1, j].idx = int.Parse(dataArray[i++]);
					gl.Plane[1, j].model = int.Parse(dataArray[i++]);
					gl.Plane[1, j].order_status = int.Parse(dataArray[i++]);
					gl.Plane[1, j].value = int.Parse(dataArray[i++]);
					gl.Plane[1, j].lifetime_left = int.Parse(dataArray[i++]);
					gl.Plane[1, j].satisfaction = int.Parse(dataArray[i++]);
					gl.Plane[1, j].engine = int.Parse(dataArray[i++]);
					gl.Plane[1, j].coating = int.Parse(dataArray[i++]);
					gl.Plane[1, j].speed = float.Parse(dataArray[i++], System.Globalization.CultureInfo.InvariantCulture);
					gl.Plane[1, j].flight_range = int.Parse(dataArray[i++]);
					gl.Plane[1, j].fuel_efficiency = float.Parse(dataArray[i++], System.Globalization.CultureInfo.InvariantCulture);
					for(int jj = 0; jj < 3; jj++) {
						gl.Plane[1, j].seat_num[jj] = int.Parse(dataArray[i++]);
					}
					for(int jj = 0; jj < 3; jj++) {
						gl.Plane[1, j].seat_pitch[jj] = int.Parse(dataArray[i++]);
					}
					for(int jj = 0; jj < 3; jj++) {
						gl.Plane[1, j].seat_classify[jj] = int.Parse(dataArray[i++]);
					}
					gl.Plane[1, j].route_idx = int.Parse(dataArray[i++]);
				}

				// Promotion values are cleared across 487 entries, and then pp_cnt index/value
				// pairs set only the listed entries.
				for (int j = 0; j < 487; j++) {
					gl.OtherUserPromotion[j] = 0;
				}

				int pp_cnt = int.Parse(dataArray[i++]);
				for (int j = 0; j < pp_cnt; j++) {
					int pp_idx = int.Parse(dataArray[i++]);
					gl.OtherUserPromotion[pp_idx] = int.Parse(dataArray[i++]);
				}

				// The flag and the company switch come only after every field has been parsed.
				gl.OtherUser.is_mna_user = true;
				CloseMnAWithChangeCompany();
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);
			}
		}
		else if (request_idx == REQUEST.TAKEOVER_COMPANY) {
			string[] dataArray = System.Text.RegularExpressions.Regex.Split(content, "` ");
			if (dataArray[(dataArray.Length)-1].Equals("takeover_company_ok")) {
				// The first field becomes gl.User.mna_user_idx; once it is above 0, updateView
				// disables every buy button.
				gl.User.mna_user_idx = int.Parse(dataArray[0]);
				// Cash is reduced locally by the price of the row saved in BuyCompany, and then
				// the money display is refreshed.
				gl.CompanyCash -= mna_company[selected_company_idx].plane_value;
				UpdateMoneyView();

				// When message 26 closes, ChangeViewByMessageClose destroys the panel.
				showDelayMessageBox(1, 26, 1);
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);
			}
		}
	}

	private void CloseMnAWithChangeCompany() {
		// The change-company button is enabled first, whether or not a switch happens below.
		SceneLoader.MainButtonMgr.button_change_company.gameObject.SetActive(true);

		// Force change company
		if (null != gl) {
			// The switch happens only while gl.CompanyIndex is 1. Message 70 is shown either way
			// when gl exists, and the panel closes in every case.
			if (gl.CompanyIndex == 1) {
				SceneLoader.MainButtonMgr.OnTouchChangeCompany();
			}
			showMessageBox(1, 70);
		}

		Close();
	}	
}
