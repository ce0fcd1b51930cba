/*
 * Shows a join panel for the alliance whose id is in gl.AllianceIdx and sends a join request that
 * costs JOIN_CREDIT credits. Start fills the localized labels and the alliance details.
 * OnTouchJoin checks the preconditions and raises a confirm message. A yes on message 133 sends
 * the request, and a successful response updates the cached user, alliance and credit values, then
 * shows notice 134. Closing notice 134 refreshes the member list and any open AllianceList, then
 * destroys this panel. The creator must set allianceMemberList before the player taps join, or
 * OnTouchJoin returns without doing anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class AllianceJoin : NetworkObject {
	private const int JOIN_CREDIT = 20;
	
	public Image logo;
	public Text[] language_label;
	public Text alliance_name;
	public Text master_company_name;
	public Text yes_allow_option;
	
	/// <summary>
	/// Set from outside through allianceMemberList. After a successful join it is asked to
	/// re-request and refresh its view.
	/// </summary>
	private AllianceMemberList alliance_member_list;
	
	/// <summary>
	/// Position in gl.Alliance, or -1 when the alliance id was not found there; -1 blocks joining.
	/// </summary>
	private int alliance_array_idx;
	
	private enum REQUEST { JOIN_ALLIANCE };
	/// <summary>
	/// Remembers which request is outstanding so ResponseFromServer can tell how to parse the
	/// reply.
	/// </summary>
	private REQUEST request_idx;
	
	public AllianceMemberList allianceMemberList {
		get {
			return this.alliance_member_list;
		}
		set {
			this.alliance_member_list = value;
		}
	}
	
	private void Start() {
		this.UpdateText();
		this.UpdateView();
	}
	
	private void UpdateText() {
		if(this.gl == null) {
			return;
		}
		
		// Strings come from the "alliance_" table for the numeric language index, for example
		// "alliance_1".
		Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang("language", "alliance_" + this.gl.Language.ToString());
		this.language_label[0].text = lang.getString("alliancestart");
		this.language_label[1].text = lang.getString("benefit");
		this.language_label[2].text = lang.getString("alliancename");
		this.language_label[3].text = lang.getString("allowtoopen");
		this.language_label[4].text = lang.getString("cost");
		// Built from the same constant that is later deducted, so the displayed cost and the
		// charge match.
		this.language_label[5].text = AllianceJoin.JOIN_CREDIT + " " + lang.getString("credit");
		this.language_label[6].text = lang.getString("join");
		
		lang = null;
	}
	
	private void UpdateView() {
		if(this.gl == null) {
			return;
		}
		
		// A result of -1 takes the else branch, which shows a destroyed-alliance title and leaves
		// the logo and master name as they were.
		this.alliance_array_idx = this.gl.getAllianceArrayIndex(this.gl.AllianceIdx);
		if(this.alliance_array_idx != -1) {
			int logo_idx = this.gl.Alliance[this.alliance_array_idx].logo_idx;
			this.logo.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_alliance_" + logo_idx.ToString());
			this.alliance_name.text = this.gl.Alliance[this.alliance_array_idx].name;
			this.master_company_name.text = this.gl.Alliance[this.alliance_array_idx].master_company;
			// Only the value 1 shows "Yes"; any other value shows "No".
			if(this.gl.Alliance[this.alliance_array_idx].option[0] == 1) {
				this.yes_allow_option.text = "Yes";
			}
			else {
				this.yes_allow_option.text = "No";
			}
		}
		else {
			this.alliance_name.text = "Already Destroyed Alliance!!!";
		}
	}
	
	public void OnTouchJoin() {
		if(this.gl == null) {
			return;
		}
		
		if(this.alliance_member_list == null) {
			return;
		}
		
		if(this.alliance_array_idx == -1) {
			return;
		}
		
		// Checks run in this order: credit first, then the member cap. A player with 15 credits
		// gets message 58 even if the alliance is also full.
		if(this.gl.Credit < AllianceJoin.JOIN_CREDIT) {
			this.showDelayMessageBox(MessageType.CONFIRM, 58);
			return;
		}
		
		// The cap is 12, so a count of 12 or more stops the join with message 153.
		if(this.gl.AllianceMemberNum >= 12) {
			this.showMessageBox(MessageType.NORMAL, 153);
			return;
		}
		
		this.showDelayMessageBox(MessageType.CONFIRM, 133);
		
	}
	
	public void OnTouchBack() {
		
		if(this.gl != null) {
			this.gl.PlaySound_ClosingPage();
		}
		
		Destroy(this.gameObject);
	}
	
	
	protected override void closeMessageYes() {
		base.closeMessageYes();
		// Message 58 is the insufficient-credit confirm, so yes opens the in-app purchase view
		// instead of joining.
		if(this.gl.MessageIndex == 58 ) {
			this.LoadInAppVC();
		}
		else if(this.gl.MessageIndex == 133) {
			string strContent;
			// The fields are joined with "` ", giving the form "<AllianceIdx>` 1` <UserID>`
			// <Passwd>".
			strContent = this.gl.AllianceIdx.ToString() + "` 1` " + this.gl.UserID + "` " + this.gl.Passwd;
			this.request_idx = REQUEST.JOIN_ALLIANCE;
			this.RequestToServer("alliance/join_alliance.php", strContent);
		}
	}
	
	protected override void ChangeViewByMessageClose() {
		base.ChangeViewByMessageClose();
		
		// Notice 134 is raised only after a successful join, so closing it refreshes both lists.
		// SendMessage does not fail if the member list has no UpdateView receiver.
		if(this.gl.MessageIndex == 134) {
			this.alliance_member_list.SendMessage("UpdateView", SendMessageOptions.DontRequireReceiver);
			
			GameObject allianceListVCObj = GameObject.Find("AllianceListVC(Clone)");
			if(allianceListVCObj != null) {
				allianceListVCObj.GetComponent<AllianceList>().UpdateView();
			}
			
			Destroy(this.gameObject);
		}
	}
	
	protected override void ResponseFromServer(string content) {
		if(this.request_idx == REQUEST.JOIN_ALLIANCE) {
			if(content.Equals("join_alliance_ok")) {
				this.showDelayMessageBox (MessageType.NOTICE, 134, 1);
				// Stores the negated alliance id, so joining alliance 7 sets alliance_id to -7.
				// Any nonzero value also hides the new-alliance button in AllianceList.
				this.gl.User.alliance_id = -this.gl.AllianceIdx;
				// Updates the local member count directly rather than re-reading the whole
				// alliance list.
				this.gl.Alliance[this.alliance_array_idx].member_num++;
				
				// 크레딧 감소
				this.gl.Credit -= AllianceJoin.JOIN_CREDIT;
				
				this.alliance_member_list.RequestToServer();
				
				// 크레딧 감소한거 보이기
				this.UpdateMoneyView();
			}
			else {
				// Any reply other than the ok token is shown in brackets through generic message
				// 15.
				this.gl.MessageAdd = string.Format("[{0}]", content);
				this.showMessageBox(MessageType.NORMAL, 15);
			}
		}
	}
}
