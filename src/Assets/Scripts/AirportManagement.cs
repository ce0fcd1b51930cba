/*
 * Drives the management window for the airport chosen by gl.SelectedCityforAirport and
 * gl.SelectedAirportforAirport. Start copies five editable facility cost values from the shared
 * airport record, fills the summary, sets the localized labels and hides the rename panel. Ten
 * minus/plus buttons step those values, and Update, LateUpdate and a coroutine repeat the step
 * while a button is held. Close, Ok and the sell flow each set request_idx before calling
 * RequestToServer, and ResponseFromServer branches on that field to write results into
 * gl.AirportInfo and refresh the parent view through AirportUIManager. Selling takes two round
 * trips: a price lookup, then the sale once the player confirms.
 */
using System.Text.RegularExpressions;
using UnityEngine;

using UnityEngine.UI;

using Etc.Classes.Lang;
using Etc.Classes.Help;

using System.Collections;

public class AirportManagement : NetworkObject
{
    private AirportUIManager _AirportUIManager;
	
	/* title */
	public Text textTitle;
	
	/* airport name */
	public Button buttonAirportName;

	public Text textAirportName;
	
	public GameObject _AirportManagementSub;
	
	public Text textAirportNameText;

	public Text textAirportCodeText;
	
	public InputField inputAirportName;

	public InputField inputAirportCode;
	
	public Text textNameChanum;

	public Text textCodeChanum;

	public Button buttonOk;

	/* summary */
	public Text textAirportSummaryText;
	
	public Text textSlotIncomeText;

	public Text textCounterIncomeText;

	public Text textOfficeIncomeText;

	public Text textFuelTankIncomeText;
	
	public Text textCargoIncomeText;
	
	public Text textMaintenanceIncomeText;

	public Text textLoungeIncomeText;

	public Text textTaxText;

	public Text textSlotIncome;

	public Text textCounterIncome;

	public Text textOfficeIncome;

	public Text textFuelTankIncome;
	
	public Text textCargoIncome;

	public Text textMaintenanceIncome;
	
	public Text textLoungeIncome;

	public Text textTaxIncome;

    public Text textTotalProfitText;

	public Text textTotalProfit;

    public Text textProfitVariation;

    public Text textCurrentSlotText;

	public Text textUsedSlot;

	public Text textTotalSlot;

	public Text textSlotCostText;
	
	public Text textCounterCostText;

	public Text textOfficeCostText;
	
	public Text textCargoCostText;

	public Text textLoungeCostText;

	public Text[] textCosts = new Text[5];

    public Button buttonSellAirport;
	
	/* -, + button */
	public Button[] buttonsPlusMinus = new Button[10];
	
	/// <summary>
	/// Counts up in 0.05 s steps while a button is held; auto-repeat starts only once it reaches
	/// about 0.5 s, so a short tap changes a value once.
	/// </summary>
	private float buttonDelayTime = 0.0f;

	/// <summary>
	/// True from the press that Update detects until LateUpdate sees the release; the coroutine
	/// loops only while this is set.
	/// </summary>
	private bool _isButtonTouchState = false;

	/// <summary>
	/// Upper limit for each editable value, in the same slot, counter, office, warehouse, lounge
	/// order as changeCost and textCosts.
	/// </summary>
	private int[] maxCost = new int[5];
	
	/// <summary>
	/// Working copy of the five *_cost_next values; Close compares it with the stored record to
	/// decide whether anything must be sent.
	/// </summary>
	private int[] changeCost = new int[5];
		
	/// <summary>
	/// Tag of the held button, or -1 when none is held; LateUpdate stops the repeat only when it is
	/// 0 or more.
	/// </summary>
	private int button_tag = -1;

	private string changeAirportName;

	private string changeAirportCode;

	/// <summary>
	/// Price from the last info lookup, kept so the sale response can credit 90% of it without
	/// asking the server again.
	/// </summary>
	private int sell_cost;
	
	/// <summary>
	/// Only one request is tracked at a time, so a new request replaces the branch
	/// ResponseFromServer will take.
	/// </summary>
	private REQUEST request_idx;
	private enum REQUEST
	{
		MANAGE_AIRPORT,
		GET_AIRPORT_INFO,
		SELL_AIRPORT,
		RENAME_AIRPORT,
		
	}
	
	void Start ()  
	{
        _AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();
        // The costs must be seeded before updateView, which prints changeCost and enables buttons
        // from it.
        this.initDate();
		this.updateView();
		this.updateText();
		this._AirportManagementSub.SetActive(false);
	}
		
	private void initDate() {
		
		int min_cost = 6;
		
		/* max, min */

		this.maxCost[0] = min_cost+2;
		// With min_cost 6 the limits come to 8, 72, 104, 67 (9 * 7.5 = 67.5, cut to 67 by the int
		// cast) and 144.
		this.maxCost[1] = (min_cost+2)*9;
		this.maxCost[2] = (min_cost+2)*13;
		this.maxCost[3] = (int)((min_cost+3)*7.5f);
		this.maxCost[4] = (min_cost+12)*8;
		
		/* init original cost */
		this.changeCost[0] = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_cost_next;
		// All five are read from the same airport record that Close and the manage response
		// compare against and write back.
		this.changeCost[1] = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_cost_next;
		this.changeCost[2] = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_cost_next;
		this.changeCost[3] = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse_cost_next;
		this.changeCost[4] = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_cost_next;
		
		/* airport name */
		this.changeAirportName = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name;
		this.changeAirportCode = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].code;
	}
	
	void Update ()
	{
		if (Input.GetButtonDown("Fire1")) {
			if (this._isButtonTouchState == false) {		
					
				// Buttons come in pairs per value: index 2k lowers value k and 2k+1 raises it. A
				// press counts only when the UI event system has one of them selected.
				for (int i = 0; i < 10; i++) {
					if (this.buttonsPlusMinus[i].gameObject == UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject) {
						this.buttonDelayTime = 0.0f;
						this._isButtonTouchState = true;

						// The button's tag must parse as an int; it is used as the pair index,
						// e.g. tag 5 raises changeCost[2].
						this.button_tag = int.Parse (this.buttonsPlusMinus[i].gameObject.tag);
						// One step is applied at once on press; the coroutine adds further steps
						// only after the hold delay.
						this.MinusPlusCost(this.button_tag);						
						StartCoroutine(this.OnMinusPlus(this.button_tag));
						return;
					}
				}
			}
		}
	}		
	
	void LateUpdate() {
		if (Input.GetButtonUp ("Fire1")) {
			if (this._isButtonTouchState == true) {
				if (this.button_tag >= 0) {
					this.stopChangeValue();
				}
			}
		}
	}

	/* UI view 갱신 */
	private void updateView() {
		
		/* airport name */
		this.textAirportName.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name + "(" + gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].code + ")";  
		// The input fields start with the stored name and code, so an unchanged Ok sends nothing.
		this.inputAirportName.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name;  
		this.inputAirportCode.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].code;  
		
		/* airport summary */
		this.textSlotIncome.text = string.Format ("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_income));
		
		this.textCounterIncome.text = string.Format ("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_income));
		
		this.textOfficeIncome.text = string.Format ("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_income));
		
		this.textFuelTankIncome.text = string.Format ("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fueltank_income));
		
		this.textCargoIncome.text = string.Format ("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].storage_income));
		
		this.textMaintenanceIncome.text = string.Format ("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].maintenance_income));
		
		this.textLoungeIncome.text = string.Format ("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_income));
		
		this.textTaxIncome.text = string.Format ("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].tax_income));


		// The total is the sum of the eight incomes shown above; its sign picks the colour below,
		// and zero shows a dash instead of an amount.
		int total =	+ gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_income
					+ gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_income
					+ gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_income
					+ gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fueltank_income
					+ gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].storage_income
					+ gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].maintenance_income
					+ gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_income
					+ gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].tax_income;
		
		
		if (total == 0) {			
			this.textTotalProfit.color = Color.black;
			this.textTotalProfit.text = "-";

		} else if (total > 0) {			
			this.textTotalProfit.color = gl.Green;
			this.textTotalProfit.text = "$" + Currency.currencyL(total);
			
		} else {			
			this.textTotalProfit.color = gl.Red;
			this.textTotalProfit.text = "$" + Currency.currencyL(total);			
		}
		
		this.textTotalSlot.text = " / " + gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot.ToString();
		this.textUsedSlot.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot.ToString();
		
		/* 증설비 */
		for (int i = 0; i < 5; i++) {
			// Each of the five cost labels shows its working value, e.g. 12 shows as "$12K".
			this.textCosts[i].text = string.Format ("${0}K", this.changeCost[i]);			
		}


		// The minus button is disabled at 0 and the plus button at the limit, so MinusPlusCost
		// never needs to go past either end.
		for (int i = 0; i < 5; ++i) {
			
			if (this.changeCost[i] == 0) {				
				SetGui.SetButtonDisable(this.buttonsPlusMinus[(i<<1)]);
				
			} else {
				SetGui.SetButtonEnable(this.buttonsPlusMinus[(i<<1)]);
			}		
			
			
			if (changeCost[i] == this.maxCost[i]) {				
				SetGui.SetButtonDisable(this.buttonsPlusMinus[(i<<1) + 1]);
				
			} else {				
				SetGui.SetButtonEnable(this.buttonsPlusMinus[(i<<1) + 1]);
			}
		}	
		
	}
	
	public void updateText() {
		
		// Text comes from a language table named after gl.Language, e.g. "airportmanagement_" plus
		// that value.
		if (gl == null)	return;
		
		Lang lang = new Lang("language", string.Format("airportmanagement_{0}", gl.Language.ToString()));
		
		/* title */
		this.textTitle.text					= lang.getString("title");
		this.textAirportSummaryText.text 	= lang.getString("airportsummary");
		this.textSlotIncomeText.text 		= lang.getString("slotincome");
		this.textCounterIncomeText.text 	= lang.getString("counterincome");
		this.textOfficeIncomeText.text 		= lang.getString("officeincome");
		this.textFuelTankIncomeText.text 	= lang.getString("fuelincome");
		this.textCargoIncomeText.text 		= lang.getString("cargoincome");
		this.textMaintenanceIncomeText.text = lang.getString("maintenaceincome");
		this.textLoungeIncomeText.text 		= lang.getString("loungeincome");
		this.textTaxText.text 				= lang.getString("taxincome");
		
		this.textTotalProfitText.text 		= lang.getString("totalprofit");
		this.textCurrentSlotText.text 		= lang.getString("totalslot");
		
		/* facility update cost */
		this.textSlotCostText.text 		= lang.getString("slotcost");
		this.textCounterCostText.text 	= lang.getString("countercost");
		this.textOfficeCostText.text 	= lang.getString("officecost");
		this.textCargoCostText.text 	= lang.getString("cargocost");
		this.textLoungeCostText.text	= lang.getString("loungecost");
		
		/* sell airport */
		this.buttonSellAirport.transform.FindChild("Text").GetComponent<Text>().text = lang.getString("sellairport");

		
		/* change name & code */
		this.textAirportNameText.text = lang.getString("airportnametext");
		this.textAirportCodeText.text = lang.getString("airportcodetext");		
		
		this.textNameChanum.text = lang.getString("char1");
		this.textCodeChanum.text = lang.getString("char2");
		this.buttonOk.transform.FindChild("Text").GetComponent<Text>().text = lang.getString("ok");
	}

	/* update Cost 텍스트 */
	private void updateTextCost(int idx) {		
		// Same label and button logic as updateView, limited to one value so each step refreshes
		// only its own pair.
		this.textCosts[idx].text = string.Format ("${0}K", this.changeCost[idx]);	
		
		
		if (changeCost[idx] == 0) {			
			SetGui.SetButtonDisable(this.buttonsPlusMinus[(idx<<1)]);
			
		} else {
			SetGui.SetButtonEnable(this.buttonsPlusMinus[(idx<<1)]);
		}		
		

		if (changeCost[idx] == this.maxCost[idx]) {
			SetGui.SetButtonDisable(this.buttonsPlusMinus[(idx<<1) + 1]);
			
		} else {			
			SetGui.SetButtonEnable(this.buttonsPlusMinus[(idx<<1) + 1]);
		}
	}
	
	/************************* 영문, 숫자 체크 ***********************/
	
	private bool checkValidName(string str) {
		
		// Only the backtick is rejected, because request parameters are joined with "` " and a
		// backtick in the name would split that field.
		string str1 = "`";
		
		for (int i = 0; i < str.Length; i++)
		{
			for (int j = 0; j < str1.Length; j++)
			{
				if (str[i] == str1[j])
				{
					return false;				
				}
			}
		}			
		return true;
		
	}
	
	/// <summary>
	/// Each character must match at least one character of the allowed set; an empty string passes
	/// here and is caught by the length check instead.
	/// </summary>
	private bool checkValidCode(string str) {
						
		string str1 = "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890";
		
		int str1_len = str1.Length;
		int str_len = str.Length;
		int equal_cnt = 0;
	
		for (int i = 0; i < str_len; i++)
		{
			for (int j = 0; j < str1_len; j++)
			{
				if (str[i] == str1[j])
				{
					equal_cnt++;				
				}
			}
			
			if (equal_cnt == 0) {
				return false;				
			}
			
			equal_cnt = 0;
		}			
		
		
		return true;
	}
	
	public void NameFieldEditingDidEnd() {
		
		if (!this.checkValidName(this.inputAirportName.text)) {						
			// Checks run on edit end only to warn; Ok repeats them before anything is sent.
			this.showMessageBox(2, 152);
		}
		else if (this.inputAirportName.text.Length < 4) {
			this.showMessageBox(2, 201);		
		}
		
		
	}	
	
	public void CodeFieldEditingDidEnd() {
		
		// Upper-casing first lets lowercase letters pass the A–Z check.
		this.inputAirportCode.text = this.inputAirportCode.text.ToUpper();
		
		if (!this.checkValidCode(this.inputAirportCode.text)) {
			this.inputAirportCode.text = string.Empty;
			this.showMessageBox(2, 106);
		}
		else if (this.inputAirportCode.text.Length != 3) {
			this.showMessageBox(2, 203);		
		}
		
		
	}		

	private void stopChangeValue() {
	
		this._isButtonTouchState = false;
		
		for (int i = 0; i < 8; i++) {
			StopCoroutine (this.OnMinusPlus(i));
		}			
		
		this.button_tag = -1;			
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject (null);

	}	
				
	/// <summary>
	/// An even index lowers value btn_idx/2 and an odd one raises it; a step past 0 or the limit is
	/// ignored and plays no sound.
	/// </summary>
	private void MinusPlusCost(int  btn_idx) {
		
		if (btn_idx % 2 == 0) {										
			if (this.changeCost[btn_idx/2] > 0) {		
				gl.PlaySound_PlusMinus();
				this.changeCost[btn_idx/2]--;
				this.updateTextCost((btn_idx/2));
			}
			
		} else {
			if (this.changeCost[btn_idx/2] < this.maxCost[btn_idx/2]) {
				gl.PlaySound_PlusMinus();
				this.changeCost[btn_idx/2]++;
				this.updateTextCost((btn_idx/2));
			}		
		}		
	}
	
	/* 버튼을 누르고 있을 시에 변하는 속도 체크 */
	IEnumerator OnMinusPlus(int btn_idx) {
				
		// Every 0.05 s it either keeps building the hold delay or, once past about 0.5 s, applies
		// another step, giving about 20 steps per second.
		while (this._isButtonTouchState == true) {
			
			yield return new WaitForSeconds (0.05f);
			
			if (this.buttonDelayTime < 0.5f) {				
				this.buttonDelayTime += 0.05f;			
			} else {				
				this.MinusPlusCost(btn_idx);
			}						
		}		
	}

	public void SetAirportName()
	{
		gl.PlaySound_ClickButton();
		this._AirportManagementSub.SetActive(true);
	}

	/// <summary>
	/// Runs the same four checks as the field handlers in order, stopping at the first failure:
	/// name without backtick, name of at least 4 characters, code of only A–Z and 0–9, code of
	/// exactly 3 characters.
	/// </summary>
	public void Ok()
	{
		gl.PlaySound_ClickButton();

		/* 이름 체크 */
		if (!this.checkValidName(this.inputAirportName.text)) {
			this.showMessageBox(2, 152);
			return;
		}

		/* length 체크 */
		if (this.inputAirportName.text.Length < 4) {
			this.showMessageBox(2, 201);
			return;
		}

		/* 알파벳 체크 */
		if (!this.checkValidCode(this.inputAirportCode.text)) {
			this.inputAirportCode.text = string.Empty;
			this.showMessageBox(2, 106);
			return;
		}

		if (this.inputAirportCode.text.Length != 3)
		{
			this.showMessageBox(2, 203);
			return;
		}
		

		this.changeAirportName = this.inputAirportName.text;
		this.changeAirportCode = this.inputAirportCode.text;

		this._AirportManagementSub.SetActive(false);

		// The rename is sent when either the name or the code differs from the stored record; if
		// both match, the panel just closes.
		if (!(this.changeAirportName.Equals(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name) && this.changeAirportCode.Equals(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].code))) {
			
			// Fields are joined with "` " in the order city, airport, name, code, user, password.
			string param = string.Format ("{0}` {1}` {2}` {3}` {4}` {5}"
				                               ,gl.SelectedCityforAirport, gl.SelectedAirportforAirport, changeAirportName, changeAirportCode, gl.UserID, gl.Passwd);
			this.request_idx = REQUEST.RENAME_AIRPORT;
			this.RequestToServer(@"airport/rename_airport.php", param);
		}
	}
	
	/* 공항매각 */
	public void SellAirport() {
		
		// Selling starts with a price lookup, not the sale; the sale is sent from closeMessageYes
		// after the player confirms.
		gl.PlaySound_ClickButton();

        string param = gl.SelectedCityforAirport.ToString() + "` " + gl.SelectedAirportforAirport.ToString() + "` 0` " + gl.UserID + "` " + gl.Passwd;

        this.request_idx = REQUEST.GET_AIRPORT_INFO;        
        this.RequestToServer("airport/get_airport_info.php", param);
	}


	
	/* 창 닫기 */
	public void Close() {
		
		// Nothing is sent unless at least one working value differs from its stored *_cost_next;
		// with no change the window closes at once.
		if (!(this.changeCost[0] == gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_cost_next && 
				this.changeCost[1] == gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_cost_next && 
				this.changeCost[2] == gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_cost_next && 
				this.changeCost[3] == gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse_cost_next && 
				this.changeCost[4] == gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_cost_next)) {
			
			string param = string.Format ("{0}` {1}` {2}` {3}` {4}` {5}` {6}` {7}` {8}"
				                               ,gl.SelectedCityforAirport, gl.SelectedAirportforAirport
			                               	   , this.changeCost[0]
				                               , this.changeCost[1]
			                                   , this.changeCost[2]
				                               , this.changeCost[3]
			                                   , this.changeCost[4], gl.UserID, gl.Passwd);
			
				
			this.request_idx = REQUEST.MANAGE_AIRPORT;
			this.RequestToServer("airport/manage_airport_a.php", param);

		} else {
			this.CloseSelf();
		}
	}

	private void CloseSelf() {
	
		gl.PlaySound_ClosingPage();

		for (int i = 0; i < 10; i++) {
			StopCoroutine (this.OnMinusPlus(i));
		}
				
		gl.IsAirportSubView = false;
		Destroy (transform.parent.gameObject);	
	}
	
	/// <summary>
	/// Message index 123 is the confirmation shown after the price lookup, so a yes on it sends the
	/// actual sale.
	/// </summary>
	protected override void closeMessageYes() {
		
		base.closeMessageYes ();
		
		/* 공항 매각 */
		if (gl.MessageIndex == 123) {

            string param = gl.SelectedCityforAirport.ToString() + "` " + gl.SelectedAirportforAirport.ToString() + "` " + gl.UserID + "` " + gl.Passwd;

            this.request_idx = REQUEST.SELL_AIRPORT;
            this.RequestToServer("airport/sell_airport.php", param);
        }
    }

	protected override void ChangeViewByMessageClose ()
	{
		base.ChangeViewByMessageClose ();
		
		// Closing a message with index 26 also closes this window; the success paths below show
		// that message.
		if (gl.MessageIndex == 26) {
			this.CloseSelf();
		}
	}
	
	/// <summary>
	/// The branch is chosen by request_idx, the last request sent, not by the content of the reply.
	/// </summary>
	protected override void ResponseFromServer(string content) {

		if (request_idx == REQUEST.MANAGE_AIRPORT) {
			
			if (content.Equals("manage_airport_ok")) {
				
				this.showMessageBox(1, 26);
								
				/* update값 갱신 */
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_cost_next    = this.changeCost[0];
				// Stored values are updated only on success; on failure the window still closes
				// and the changes are lost.
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_cost_next = this.changeCost[1];
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_cost_next  = this.changeCost[2];
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse_cost_next = this.changeCost[3];
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_cost_next  = this.changeCost[4];
				

				_AirportUIManager.updateTotalView();
			}
			else {
				gl.MessageAdd = string.Format("[{0}]", content);
				this.showMessageBox (2, 15);	
			}
			this.CloseSelf();
		}
		
		
		/* 매각 가격 확인 */
		else if (request_idx == REQUEST.GET_AIRPORT_INFO) {

            // The reply is split on "` "; the last field must be the ok marker and the first is
            // the airport's price.
            string[] split = Regex.Split(content, "` ");

            if (split[split.Length - 1].Equals("get_airport_info_ok")) {
				this.sell_cost = int.Parse(split[0]);
				// The offer shown is 90% of the price, e.g. 1000 shows as 900K, and the same
				// factor is used when the sale is paid out.
				gl.MessageAdd = string.Format("$ {0}K", Currency.currency((int)(this.sell_cost * 0.9)));
				this.showDelayMessageBox (3, 123);
			}
			else {
				gl.MessageAdd = string.Format("[{0}]", content);
				this.showMessageBox (2, 15);	
			}
		}

		/* 공항 매각 */
		else if (request_idx == REQUEST.SELL_AIRPORT) {

            // On success the company cash grows by 90% of sell_cost, the airport is marked as not
            // owned with owner "National", and any pending sub view in SceneLoader is destroyed.
            if (content.Equals("sell_airport_ok")) {
				
				/* 팔린 가격 입금 */
				gl.CompanyCash += (int)(sell_cost * 0.9);
				this.UpdateMoneyView();
				
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].own = 0;
				gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owner = "National";
				
				_AirportUIManager.updateTotalView ();

				/* Destroy 하기 */
				if (SceneLoader.WillRemoveSubView != null) {
					Destroy (SceneLoader.WillRemoveSubView);
					SceneLoader.WillRemoveSubView = null;
				}
				
				// The delayed message with index 26 later closes this window through
				// ChangeViewByMessageClose.
				this.showDelayMessageBox (1, 26, 1);

			}
			else {
				gl.MessageAdd = string.Format("[{0}]", content);
				this.showMessageBox (2, 15);	
			}
		}

		/* 공항 이름 바꾸기 */
		else if (this.request_idx == REQUEST.RENAME_AIRPORT) {
			
			// The label and the shared record take the new name and code only after the server
			// accepts them.
			if (content.Equals("rename_airport_ok")) {
				this.showMessageBox (1, 26);				

				/*설정 공항 이름 */
				this.textAirportName.text = changeAirportName + "(" + changeAirportCode + ")";

                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name = changeAirportName;
                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].code = changeAirportCode;


				_AirportUIManager.updateTotalView();
			}
			else {
				gl.MessageAdd = string.Format("[{0}]", content);
				this.showMessageBox (2, 15);	
			}
		}
    }
}
