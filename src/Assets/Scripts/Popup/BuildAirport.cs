/*
 * Popup that lets the player name and code a new airport in the selected city, then submits the
 * build to the server. Start fills in the cost, credit, location and localized labels from the
 * shared gl state. The end-edit handlers validate the typed name and code. OnTouchBuild checks
 * that AirportBuildTime is zero and that cash, credits and field lengths are enough, then shows a
 * confirm box. When that box is accepted, closeMessageYes sends the request, and
 * ResponseFromServer applies the reply to gl and closes the popup.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using Etc.Classes.Date;

public class BuildAirport : NetworkObject
{
	public InputField  airport_name;
	public InputField  airport_code;
	public Button      button_airport_build;
	
	public Text        airport_build_time;
	public Text        airport_build_cost;
	public Text        airport_build_credit;
	public Text        airport_build_area;
	
	public Text[]      language_label;	
	
	enum REQUEST {
		BUILD_AIRPORT = 0,
	};
	
	/// <summary>
	/// Records which request is outstanding so ResponseFromServer can tell replies apart; only one
	/// kind exists here.
	/// </summary>
	REQUEST request_idx;

	
	void Start ()
	{
		// Both update methods read gl, so without it the view is left unfilled.
		if (gl == null) return;

		this.UpdateView();
		this.UpdateText();
	}
	
	void UpdateView()
	{
		var city_idx = gl.SelectedCityforAirport;

		this.airport_build_cost.text   = string.Format("{0}K", Currency.currency(gl.AirportBuildCost));
		this.airport_build_credit.text = string.Format("X {0} Credits", gl.AirportBuildCreditUse);
		this.airport_build_area.text   = string.Format("{0}, {1}", gl.City[city_idx].name, gl.CountryName[gl.City[city_idx].country]);
		
		// Only slot 0 is prefilled with the stored name and code; other slots keep whatever the
		// fields already hold.
		if(gl.SelectedAirportforAirport == 0) 
		{
			this.airport_name.text = gl.AirportInfo[gl.SelectedCityforAirport,0].name;
			this.airport_code.text = gl.AirportInfo[gl.SelectedCityforAirport,0].code;
		}
	}
	
	void UpdateText()
	{
		var lang = new Etc.Classes.Lang.Lang("language", "buildairport_" + gl.Language );

		language_label[0].text = lang.getString("title");
		// AirportBuildSecond is shown in hours, e.g. 7200 seconds shows as 2.
		language_label[1].text = string.Format("{0} {1}", gl.AirportBuildSecond / 3600, lang.getString("hours"));
		language_label[2].text = lang.getString("name");
		language_label[3].text = lang.getString("code");
		language_label[4].text = lang.getString("build");
		language_label[5].text = lang.getString("char1");
		language_label[6].text = lang.getString("char2");

		lang = null;
	}
	
	public void CodeFieldEditingDidEnd()
	{
		// Upper-casing first lets lowercase letters pass checkValidCode, which only accepts A to Z
		// and digits.
		airport_code.text = airport_code.text.ToUpper();
		if(this.checkValidCode(airport_code.text) == false) 
		{
			airport_code.text = string.Empty;	
			showMessageBox (2, 106);
		}
	}
	
	public void NameFieldEditingDidEnd()
	{
		if(this.checkValidName(airport_name.text) == false)
		{
			airport_name.text = string.Empty;
			showMessageBox (2, 107);
		}
	}
	
	/// <summary>
	/// Returns false at the first character that matches none of the allowed characters. An empty
	/// string passes, so the length rule lives in OnTouchBuild. Example: "ab1" becomes "AB1" and
	/// passes, while "A-1" fails at '-'.
	/// </summary>
	private bool checkValidCode(string str)
	{
		string allowedChars      = "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890";

		string inputString       = str;
		int    allowedStringSize = allowedChars.Length;
		int    inputStringSize   = inputString.Length;
		int    count             = 0;

		for (int i = 0; i < inputStringSize; i++ ) 
		{
			for (int j = 0; j < allowedStringSize; j++ ) 
			{
				if(inputString[i] == allowedChars[j])
				{
					count = count + 1;
				}
			}
			if(count == 0) 
			{
				return false;
			}
			count = 0;
		}
		// Validated value
		return true;
	}

	/// <summary>
	/// Rejects any backtick, the character closeMessageYes uses to separate fields in the request
	/// body, so a name cannot shift the other fields.
	/// </summary>
	private bool checkValidName(string str)
	{
		string exceptingChars  = "`";
		string input           = str;
		
		for (int i = 0; i < input.Length; i++ ) {
			for (int j = 0; j < exceptingChars.Length; j++ ) {
				if (input[i] == exceptingChars[j])
					return false;
			}
		}
		return true;
	}
	
	public void OnTouchBack ()
	{
		if(gl != null) {
			gl.PlaySound_ClosingPage();
			
		}
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Checks run in order and only the first failing one shows a message. A valid entry needs a
	/// 3-character code and a name of at least 4 characters; the confirm box (3, 108) then leads to
	/// closeMessageYes.
	/// </summary>
	public void OnTouchBuild ()
	{
		if( gl.AirportBuildTime != 0 )
		{
			showMessageBox(2, 112);
		}
		else if( gl.CompanyCash < gl.AirportBuildCost )
		{
			showMessageBox(2, 44);
		}
		else if( gl.Credit < gl.AirportBuildCreditUse )
		{
			showMessageBox (3, 58);
		}
		else if(airport_code.text.Length != 3 || (airport_name.text.Length < 4))
		{
		    showMessageBox (2, 107);
		}
		else
		{
			// MessageAdd takes the stored name at the selected slot, not the typed name.
			gl.MessageAdd = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name;
			showMessageBox (3, 108);
		}
	}
	
	protected override void closeMessageYes() {
		base.closeMessageYes ();
		
		// Confirmation 58 follows a credit shortfall and opens the in-app purchase view; 108
		// confirms the build.
		if (gl.MessageIndex == 58) {
			LoadInAppVC();
		} else if (gl.MessageIndex == 108) {
			
			// Fields are joined with "` " in a fixed order; textComponent.text is the displayed
			// text of each input field.
			string b = string.Format("{0}` {1}` {2}` {3}` {4}` {5}",
			                         gl.SelectedCityforAirport,
			                         gl.SelectedAirportforAirport,
			                         this.airport_name.textComponent.text,
			                         this.airport_code.textComponent.text,
			                         gl.UserID,
			                         gl.Passwd
			                         );
			request_idx = REQUEST.BUILD_AIRPORT;
			RequestToServer ("airport/build_airport_1.php", b);
		}
	}
	
	protected override void ResponseFromServer (string content)
	{
		if( request_idx == REQUEST.BUILD_AIRPORT ) 
		{
			// A success reply is "` "-separated, with the wait time first and "build_airport_ok"
			// last; other replies are compared as whole strings.
			var result = Regex.Split (content, "` ");
			if (result [result.Length - 1].Equals ("build_airport_ok")) 
			{
				var rtnTime = int.Parse(result[0]);

				// Cash and credit are deducted locally only after the server confirms the build.
				gl.AirportBuildTime = DateFunc.getTimeSince (gl.CurrentTime, rtnTime);
				gl.RemainAirportBuildSecond    = rtnTime;

				gl.CompanyCash -= gl.AirportBuildCost;
				gl.Credit      -= gl.AirportBuildCreditUse;
				
				//authority_holder refresh
				gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].own   = gl.UserIDNum[0];
				// The selected airport entry is updated in place, so views reading AirportInfo
				// show the new owner, name and code without a reload.
				gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level = -2;
				gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owner = gl.CompanyName[0];
				gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name  = this.airport_name.textComponent.text;
				gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].code  = this.airport_code.textComponent.text;
				
				gl.AirportBuildCityIdx  = gl.SelectedCityforAirport;
				gl.AirportBuildAirportIdx = gl.SelectedAirportforAirport;
				
				
				UpdateMoneyView();
				showDelayMessageBox(1, 109);
				
				SceneLoader.Pmgr.UpdateCityInfo(gl.SelectedCityforAirport);
				
				// Disabling the button stops a second request during the half second before the
				// popup is destroyed.
				this.button_airport_build.interactable = false;
				Destroy(this.gameObject, 0.5f);
			}
			else if(content.Equals("existing_airport"))
			{
				showDelayMessageBox(2,114);
			}
			else if(content.Equals("existing_airport_code"))
			{
				showDelayMessageBox(2,189);
			}
			else
			{
				// Any other reply is shown wrapped in brackets in a generic error box.
				gl.MessageAdd = string.Format("[{0}]", content);
				showDelayMessageBox(2, 15);
			}
		}
	}
}
