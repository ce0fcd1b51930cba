/*
 * Collects a name, logo and open-join option for a new alliance and sends the creation request,
 * charging 40 credits on success. OnTouchStart only opens a confirmation or a short-of-credit
 * message; closeMessageYes then sends the request or opens the in-app purchase view, depending on
 * which message was accepted. A successful reply appends the alliance to gl.Alliance, and closing
 * the resulting message refreshes the alliance list and destroys this view.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using TextList = Etc.Classes.TableData.TextList;

public class AllianceStart : NetworkObject {
	private const int Credit_Make_Alliance = 40;

	#region REQUEST
	enum REQUEST
	{
		START_ALLIANCE,
	};
	REQUEST request_idx;
	#endregion

	public  InputField alliance_name;
	public  Button button_start;
	public Button button_select_logo;
	public Button button_option0;

	public Text[] language_label; //allianceStart.unity
	/// <summary>
	/// Index 0 is shown when option0 is 0, and index 1 otherwise.
	/// </summary>
	public Sprite[] option0_sprite;

	AllianceList alliance_list_vc;

	/// <summary>
	/// -1 means no logo has been chosen, which keeps the start button disabled.
	/// </summary>
	int logo_idx = -1;
	/// <summary>
	/// Toggled between 1 and 0; option1 and option2 are sent unchanged as 0.
	/// </summary>
	int option0 = 1;
	int option1 = 0;
	int option2 = 0;

	public AllianceList allianceListVC { get { return alliance_list_vc; } set { alliance_list_vc = value; } }

	void Start()
	{
		UpdateText();
		UpdateView();
	}

	void UpdateText()
	{//allianceStart.unity
		if (gl == null)
			return;
		Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang("language", "alliance_" + gl.Language.ToString());
		language_label[0].text = lang.getString("alliancestart");
		language_label[1].text = lang.getString("benefit");
		language_label[2].text = lang.getString("alliancename");
		language_label[3].text = lang.getString("allowtoopen");
		language_label[4].text = lang.getString("cost");
		language_label[5].text = Credit_Make_Alliance+" "+lang.getString("credit");
		language_label[6].text = lang.getString("start");
		lang = null;
	}

	void UpdateView()
	{ //allianceStart.unity
		if ( option0 == 0 ) {
			button_option0.image.sprite = option0_sprite[0];
		} else {
			button_option0.image.sprite = option0_sprite[1];
		}

		// Start is enabled only for a name of at least two characters with no backtick, and only
		// once a logo is chosen.
		if (CheckValidString(alliance_name.text) && alliance_name.text.Length >= 2 && logo_idx >= 0) { 
			button_start.interactable = true;
		} else {
			button_start.interactable = false;
		}


	}

	/// <summary>
	/// A name containing a backtick is cleared and message 152 is shown, while a one-character name
	/// shows message 142.
	/// </summary>
	public void InputFieldEditingDidEnd() {
		if (CheckValidString(alliance_name.text)) {
			if (alliance_name.text.Length < 2) {
				button_start.interactable = false;
				showMessageBox(2, 142);
			} else if (logo_idx >= 0) {
				button_start.interactable = true;
			} else {
				button_start.interactable = false;
			}
		} else {
			button_start.interactable = false;
			alliance_name.text = string.Empty;
			showMessageBox(2, 152);
		}
	}

	/// <summary>
	/// Rejects any string containing a backtick, the character in the "` " separator the request
	/// fields are joined with, so a name containing one would shift the fields the server reads. An
	/// empty string passes.
	/// </summary>
	bool CheckValidString(string str) {
		string invalid_str = "`";

		foreach (char letter in str) {
			for (int i = 0; i < invalid_str.Length; i++) {
				if (letter == invalid_str[i]) {	//	contain
					return false;	//	not valid
				}
			}
		}

		//valid
		return true;
	}

	public void OnTouchOption0() {
		if (gl != null)
			gl.PlaySound_PlusMinus();

		// 1 - option0 flips 1 to 0 and 0 to 1.
		option0 = 1 - option0;
		UpdateView();
	}

	public void OnTouchLogo() {
		//	Sound Play
		if (gl != null)
			gl.PlaySound_OpeningSubMenu();

		GameObject obj = Instantiate( Resources.Load<GameObject>("SubView/Alliance/AllianceLogoSelectVC") ) as GameObject;
		AllianceLogoSelect sm = obj.GetComponent<AllianceLogoSelect>();
		sm.allianceStartVC = this;
	}

	//	알리앤스 구성하기
	public void OnTouchStart()
	{
		if (gl == null || allianceListVC == null)
			return;

		// Message 127 is the confirmation whose Yes sends the request. Message 58 appears when
		// credits are below 40, and its Yes opens the in-app purchase view.
		if ( alliance_name.text.Length < 2) {
			showMessageBox(2, 142);
		} else if (gl.Credit < Credit_Make_Alliance) {
			showDelayMessageBox(3, 58);
		} else {
			showDelayMessageBox(3, 127);
		}
	}

	//	돌아가기
	public void OnTouchBack()
	{
		//	Sound Play
		if (gl != null)
			gl.PlaySound_ClosingPage();

		Destroy( gameObject );
	}

	protected override void closeMessageYes()
	{
		base.closeMessageYes ();
		if (gl.MessageIndex == 58) {
			LoadInAppVC ();
		} else if (gl.MessageIndex == 127) {
			// Fields in order are name, logo, three options, user ID and password, joined by the
			// "` " separator.
			string msg = string.Format("{0}` {1}` {2}` {3}` {4}` {5}` {6}", 
				alliance_name.text, logo_idx, option0, option1, option2, gl.UserID, gl.Passwd);
			request_idx = REQUEST.START_ALLIANCE;
			RequestToServer("alliance/start_alliance.php", msg);
		}
	}

	protected override void ChangeViewByMessageClose ()
	{
		base.ChangeViewByMessageClose ();
		// Message 126 follows a successful creation; the alliance list is asked to reload, with no
		// error if it has no RequestToServer.
		if (gl.MessageIndex == 126) {
			alliance_list_vc.SendMessage("RequestToServer", SendMessageOptions.DontRequireReceiver);
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Stores the chosen logo and shows its sprite; -1 clears the choice without changing the
	/// image.
	/// </summary>
	public void ChangeLogo (int idx) {
		logo_idx = idx;

		if (logo_idx != -1) {
			button_select_logo.image.sprite = Resources.Load<Sprite>(string.Format("Sprite/Logo/logo_alliance_{0}", logo_idx) );
		}

		UpdateView();
	}

	protected override void ResponseFromServer (string content)
	{
		switch (request_idx) 
		{
		case REQUEST.START_ALLIANCE:
			{
				string[] splits = Regex.Split (content, "` ");

				if (splits[splits.Length - 1].Equals("start_alliance_ok")) {
					showDelayMessageBox (1, 126, 1);

					// The first reply field is the new alliance id. The alliance is written into
					// the next free slot at gl.AllianceNum with the user as master and sole
					// member, then the count is increased.
					gl.User.alliance_id = int.Parse(splits[0]);
					gl.Alliance[gl.AllianceNum].idx = gl.User.alliance_id;
					gl.Alliance[gl.AllianceNum].logo_idx = logo_idx;
					gl.Alliance[gl.AllianceNum].master_id = gl.UserIDNum[0];
					gl.Alliance[gl.AllianceNum].member_num = 1;
					gl.Alliance[gl.AllianceNum].passenger = gl.User.passenger_history[0];
					gl.Alliance[gl.AllianceNum].cargo_ton = gl.User.cargo_history[0];
					gl.Alliance[gl.AllianceNum].option[0] = option0;
					++gl.AllianceNum;

					gl.AllianceMemberNum = 1;

					// The 40-credit cost is deducted locally and the money display is refreshed.
					gl.Credit -= Credit_Make_Alliance;
					UpdateMoneyView();				
				} else if (content.Equals ("used_alliance_name")) {
					showDelayMessageBox (2, 173);
				} else if (content.Equals ("used_logo")) {
					showDelayMessageBox (2, 174);
				} else {
					gl.MessageAdd = "[" + content + "]";
					showMessageBox (2, 15);
				}
			}
			break;
		}
	}




}
