/*
 * Runs an investment screen for per-continent advertising, customer service level and fuel
 * storage. InitView localizes labels, allocates the six-entry cost array and counts fuel tanks.
 * UpdateView depends on both: it recomputes cost bases from routes, planes and airports, dims
 * continents with no base, and shows monthly costs and fuel figures. The service buttons step
 * InvestService within 0 to 7, and the advertising and fuel trade screens open with this object as
 * their parent. On close, changed values are posted to the server and the screen is destroyed once
 * the reply arrives; otherwise it is destroyed at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using Etc.Classes.Lang;

public class InvestmentVC : NetworkObject {
	private Lang lang_mgr;
	public RectTransform frame;
	public Text inveTitle;
	public Text inveNameValue;
	public Text[] inveContinentName;
	public Image[] nameValueCircle;
	public Text inveNameValueInveCost;
	public Text inveCustomerService;
	public Text inveServiceLevel;
	public Text inveCustomerServiceInveCost;
	public Text inveFuel;
	public Text inveFuelTrade;
	public Text inveNoTank;
	public Text inveCurrentWholesalePrice;
	public Text[] nameValue;
	public Text namevalueCost;
	public Text serviceLevel;
	public Text customserviceLevel;
	public Text customserviceCurrent;
	public Button serviceMinusButton;
	public Button servicePlusButton;
	public Text customserviceCost;
	public GameObject haveStorage;
	public GameObject haveNotStorage;
	public Button fuelTradeButton;
	public Text fuelTradeButtonText;
	public Text totalFuel;
	public Slider fuelCapacity;
	public Text fuelCapacityText;
	public Image fuelCapacityFill;
	public Text holdingCapacity;
	public Text fuelStorageCapacity;
	public Text fuelAveragePrice;
	public Text currentWholesalePrice;
	/// <summary>
	/// Sum of fuel_tank over every UserAirport cell; the capacity figures count 40 Mℓ per tank.
	/// </summary>
	private int total_oil_storage;
	private int[] invest_adv_exp_basic;
	private int invest_svc_exp_basic;
	private bool is_changed_data;
	/// <summary>
	/// Multiplier applied to the latest fuel price to get the displayed wholesale price.
	/// </summary>
	private float discountRate = 0.75f;
	private Color full_color = new Color (1f, 1f, 1f, 1f);
	private Color half_color = new Color (1f, 1f, 1f, 0.5f);
	enum REQUEST {
		CHANGE_INVEST,
	}
	private REQUEST request_idx;
	void Start () {
		InitView ();
		UpdateView ();
		StartCoroutine (DelayInit ());
	}
	private IEnumerator DelayInit () {
		yield return new WaitForSeconds (0.01f);
		frame.anchoredPosition = new Vector2(0f, -26f);
	}
	void InitView () {
		if (gl == null) {
			return;
		}
		//-- Lang
		lang_mgr = new Lang ("language", "investment_"+gl.Language.ToString());
		inveTitle.text						= lang_mgr.getString ("title");
		inveNameValue.text					= lang_mgr.getString ("namevalue");
		for (int i = 0; i < inveContinentName.Length; i++) {
			inveContinentName [i].text		= gl.ContinentName [i];
		}
		inveNameValueInveCost.text			= lang_mgr.getString ("expense");
		inveCustomerService.text			= lang_mgr.getString ("customerservice");
		inveServiceLevel.text				= lang_mgr.getString ("servicelevel");
		inveCustomerServiceInveCost.text	= lang_mgr.getString ("expense");
		inveFuel.text						= lang_mgr.getString ("fuel");
		inveFuelTrade.text					= lang_mgr.getString ("fueltrade");
		inveNoTank.text						= lang_mgr.getString ("notank");
		inveCurrentWholesalePrice.text		= lang_mgr.getString ("currentwholesaleprice")+" : ";

		customserviceLevel.text = Currency.currency (gl.InvestService);
		customserviceCurrent.text = "( "+lang_mgr.getString ("current")+" : "+Currency.currency (gl.InvestService)+" )";
		// Six entries, one per continent index, matching the six InvestAdv and NameValue slots
		// used in UpdateView.
		invest_adv_exp_basic = new int[6];

		total_oil_storage = 0;
		for (int i = 0; i < 487*3; i++) {
			// Walks the 487 × 3 grid flattened: i = 5 reads row 1, column 2.
			total_oil_storage = total_oil_storage + gl.UserAirport [i / 3, i % 3].fuel_tank;
		}
	}
	public void UpdateView () {
		if (gl == null) {
			return;
		}

		// Bases are rebuilt from zero on every redraw so repeated calls do not accumulate.
		for (int i = 0; i < invest_adv_exp_basic.Length; i++) {
			invest_adv_exp_basic [i] = 0;
		}
		invest_svc_exp_basic = 0;
		for (int i = 0; i < gl.RouteNum [gl.CompanyIndex]; i++) {
			// Each route adds 12 to the advertising base of each endpoint city's continent, so a
			// route within one continent adds 24 there.
			invest_adv_exp_basic [gl.CountryContinent [gl.City [gl.Route [gl.CompanyIndex, i].city [0]].country]] += 12;
			invest_adv_exp_basic [gl.CountryContinent [gl.City [gl.Route [gl.CompanyIndex, i].city [1]].country]] += 12;
			for (int j = 0; j < 5; j++) {
				// A slot of -1 is empty, and a negative index from getPlaneArrayIndex is skipped.
				// Each plane found adds max_payload / 15, using integer division, to the service
				// base.
				if (gl.Route [gl.CompanyIndex, i].plane_idx [j] != -1) {
					int plane_arr_idx = gl.getPlaneArrayIndex (gl.Route [gl.CompanyIndex, i].plane_idx [j]);
					if (plane_arr_idx >= 0) {
						invest_svc_exp_basic += gl.PlaneInfo [gl.Plane [gl.CompanyIndex, plane_arr_idx].model].max_payload / 15;
					}
				}
			}
		}
		for (int i = 0; i < 487; i++) {
			for (int j = 0; j < 3; j++) {
				// Each UserAirport cell with an owned slot adds 20 to its city's continent.
				if (gl.UserAirport [i, j].owned_slot > 0) {
					invest_adv_exp_basic [gl.CountryContinent [gl.City [i].country]] += 20;
				}
			}
		}
		for (int i = 0; i < 487; i++) {
			for (int j = 0; j < 3; j++) {
				if (gl.AirportInfo [i, j].own == gl.UserIDNum [gl.CompanyIndex]) {
					// Airports owned by this company add (level + 1) × 30 to advertising and
					// (level + 1) × 20 to service; level 2 adds 90 and 60.
					invest_adv_exp_basic [gl.CountryContinent [gl.City [i].country]] += (gl.AirportInfo [i, j].level + 1) * 30;
					invest_svc_exp_basic += (gl.AirportInfo [i, j].level + 1) * 20;
				}
			}
		}
		for (int i = 0; i < 6; i++) {
			// Continents with no base are drawn at 40% alpha.
			if (invest_adv_exp_basic [i] <= 0) {
				inveContinentName [i].color 	= new Color (inveContinentName [i].color.r, inveContinentName [i].color.g, inveContinentName [i].color.b, 0.4f);
				nameValue [i].color 			= new Color (1f, 1f, 1f, 0.4f);
				nameValueCircle [i].color 		= new Color (nameValueCircle [i].color.r, nameValueCircle [i].color.g, nameValueCircle [i].color.b, 0.4f);
			}
		}

		//-- Service Button
		if (gl.InvestService == 0) {
			SetGui.SetButtonDisable (serviceMinusButton);
		} else if (gl.InvestService == 7) {
			SetGui.SetButtonDisable (servicePlusButton);
		} else {
			SetGui.SetButtonEnable (servicePlusButton);
			SetGui.SetButtonEnable (serviceMinusButton);
		}
		for (int i = 0; i < 6; i++) {
			nameValue [i].text = CustomCurrency (string.Empty, gl.NameValue [gl.CompanyIndex, i], string.Empty);
		}
		serviceLevel.text = CustomCurrency (string.Empty, gl.ServiceLevel [gl.CompanyIndex], string.Empty);
		customserviceLevel.text = gl.InvestService.ToString ();

		float nv_total = 0f;
		float cs_total = 0f;
		for (int i = 0; i < 6; i++) {
			// A continent with no base has its advertising level forced to 0. Otherwise cost is
			// base × level^1.5 × 0.5, truncated per continent: base 24 at level 4 gives 24 × 8 ×
			// 0.5 = 96.
			if (invest_adv_exp_basic [i] <= 0) {
				gl.InvestAdv [i] = 0;
			} else {
				nv_total += (int)(invest_adv_exp_basic [i] * Mathf.Pow (gl.InvestAdv [i], 1.5f) * 0.5f);
			}
		}
		// Service cost is base × level^1.7, so level 0 costs nothing and level 1 costs exactly the
		// base.
		cs_total = invest_svc_exp_basic * Mathf.Pow(gl.InvestService, 1.7f) * 1f;

		namevalueCost.text = Currency.currencyL ((long)nv_total) + "/" + lang_mgr.getString ("month");
		customserviceCost.text = Currency.currencyL ((long)cs_total) + "/" + lang_mgr.getString ("month");

		if (total_oil_storage > 0) {
			haveStorage.SetActive (true);
			haveNotStorage.SetActive (false);
			totalFuel.color = full_color;
			SetGui.SetButtonEnable (fuelTradeButton);
			fuelTradeButtonText.color = full_color;
			// Fill fraction is held fuel over 40 Mℓ per tank: 3 tanks hold 120, so 60 held gives
			// 0.5.
			fuelCapacity.value = gl.HoldingFuel / (float)(40 * total_oil_storage);
			holdingCapacity.text = Currency.currency ((int)gl.HoldingFuel) + " Mℓ";
			fuelStorageCapacity.text = Currency.currency (40 * total_oil_storage) + " Mℓ";
			totalFuel.text = total_oil_storage.ToString ();
			fuelAveragePrice.text = "( "+lang_mgr.getString("averagepurchaseprice")+" : $ " + Currency.currencyL(gl.AveFuelPrice) + "/Mℓ )";
			currentWholesalePrice.text = "$ " + string.Format ("{0:#.0}",(gl.FuelPriceHistory [0] * discountRate)) + "K/Mℓ";
		} else {
			haveStorage.SetActive (false);
			haveNotStorage.SetActive (true);
			totalFuel.text = "0";
			totalFuel.color = half_color;
			SetGui.SetButtonDisable (fuelTradeButton);
			fuelTradeButtonText.color = half_color;
		}
	}
	public void OnFuelValueChanged () {
		if (gl == null) {
			return;
		}
		Debug.Log ("fuelCapacity.value = " + fuelCapacity.value);
		// The "#.0 %" format multiplies by 100 and drops a leading zero, so values under 1% get
		// one prepended: 0.005 becomes "0.5 %".
		if (fuelCapacity.value < 0.01f) {
			fuelCapacityText.text = String.Format ("0{0:#.0 %}", fuelCapacity.value);
		} else {
			fuelCapacityText.text = String.Format ("{0:#.0 %}", fuelCapacity.value);
		}
	}
	public void OnTouchMinusButton () {
		if (gl==null) {
			return;
		}
		if (gl.InvestService <= 0) {
			gl.InvestService = 0;
			return;
		}
		gl.PlaySound_PlusMinus ();
		gl.InvestService --;
		UpdateView ();
		is_changed_data = true;
	}
	public void OnTouchPlusButton () {
		if (gl==null) {
			return;
		}
		if (gl.InvestService >= 7) {
			gl.InvestService = 7;
			return;
		}
		gl.PlaySound_PlusMinus ();
		gl.InvestService ++;
		UpdateView ();
		is_changed_data = true;
	}
	public void OnTouchModify () {
		gl.PlaySound_OpeningPage ();
		GameObject _clone = Instantiate (Resources.Load ("SubView/Investment/AdvertisementVC")) as GameObject;
		_clone.SendMessage ("SetParentVC", this.gameObject, SendMessageOptions.DontRequireReceiver);
		// Marks the data changed on opening, so closing after any visit to the advertising screen
		// posts to the server.
		is_changed_data = true;
	}
	public void OnTouchTrade () {
		gl.PlaySound_OpeningPage ();
		GameObject _clone = Instantiate (Resources.Load ("SubView/Investment/FuelTradeVC")) as GameObject;
		// Opening fuel trade does not mark the data changed.
		_clone.SendMessage ("SetParentVC", gameObject, SendMessageOptions.DontRequireReceiver);
	}
	public void OnTouchClose () {
		if (is_changed_data) {
			// Six advertising levels, the service level, UserID and Passwd, joined with "` ".
			string _content = gl.InvestAdv [0].ToString () + "` " + gl.InvestAdv [1].ToString () + "` " + gl.InvestAdv [2].ToString () + "` " + gl.InvestAdv [3].ToString () + "` " + gl.InvestAdv [4].ToString () + "` " + gl.InvestAdv [5].ToString () + "` " + gl.InvestService.ToString () + "` " + gl.UserID + "` " + gl.Passwd;
			request_idx = REQUEST.CHANGE_INVEST;
			RequestToServer ("invest/change_invest.php", _content);
		} else {
			gl.PlaySound_ClosingPage ();
			Destroy (gameObject);
		}
	}
	public void OnTouchHelp () {
		if (gl != null) {
			gl.HelpNum = 14;
		}
		gl.PlaySound_HelpButton ();
		Instantiate (Resources.Load ("SubView/HelpVC"));
	}
	protected override void ResponseFromServer (string content) {
		// The screen closes whatever the reply; any reply other than change_invest_ok is shown in
		// message 15 first.
		if (request_idx == REQUEST.CHANGE_INVEST) {
			if (content.Equals ("change_invest_ok")) {
			} else {
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox (2, 15);
			}
			gl.PlaySound_ClosingPage ();
			Destroy (gameObject);
		}
	}
	string CustomCurrency(string head, float value, string tail) {
		// head and tail are literal text around a grouped format. In a comma-grouping culture,
		// 12345 gives "12,345" in the integer overloads and "12,345.00" in the float one.
		return string.Format ("{0:"+head+"#,0.00"+tail+"}", value);
	}
	string CustomCurrency(string head, long value, string tail) {
		return string.Format ("{0:"+head+"#,0"+tail+"}", value);
	}
	string CustomCurrency(string head, int value, string tail) {
		return string.Format ("{0:"+head+"#,0"+tail+"}", value);
	}
	public void OnTouchDebug () {
		if (gl==null) {
			return;
		}
		Debug.Log ("#\tD E B U G\t#");
		Debug.Log ("");
		// Toggles between zero and two tanks and redraws, switching between the storage and
		// no-storage panels.
		if (total_oil_storage > 0) {
			total_oil_storage = 0;
			UpdateView ();
		}else{
			total_oil_storage = 2;
			UpdateView ();
		}
		Debug.Log("");
		Debug.Log ("################");
	}
}
