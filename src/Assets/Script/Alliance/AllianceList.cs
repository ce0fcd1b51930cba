/*
 * Screen for the alliance list. Start sets help page 12, decides whether the player may found a
 * new alliance, and localizes the labels, while scroll_view loads and shows the rows.
 * RequestToServer lets other panels refresh both the button and the list in one call.
 * OnTouchNewAlliance opens the AllianceStart panel and gives it a reference back to this list.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class AllianceList : BaseObject {
	public AllianceListScrollView scroll_view;
	
	public Image image_new_alliance;
	public Button button_new_alliance;
	
	public Text[] language_label;
	
	private void Start() {
		if(this.gl == null) {
			return;
		}
		
		this.gl.HelpNum = 12;
		this.UpdateView();
		// UpdateText does not check gl itself, so it must only run after the null guard above.
		this.UpdateText();
	}
	
	private void UpdateText() {
		Lang lang = new Lang("language", string.Format("alliance_{0}", this.gl.Language));
		this.language_label[0].text = lang.getString("alliancelist");
		this.language_label[1].text = lang.getString("rank");
		this.language_label[2].text = lang.getString("alliance");
		this.language_label[3].text = lang.getString("company");
		this.language_label[4].text = lang.getString("passenger");
		this.language_label[5].text = lang.getString("cargo");
		this.language_label[6].text = lang.getString("newalliance");
		
		lang = null;
	}
	
	public void UpdateView() {
		if(this.gl == null) {
			return;
		}
		
		// Founding is hidden if the user already has any nonzero alliance_id, if my_rank[0] is
		// above 20, or if 30 or more alliances exist. For example, rank 21 hides the button even
		// with no alliance.
		if (this.gl.User.alliance_id != 0 || this.gl.User.my_rank[0] > 20 || this.gl.AllianceNum > 29) {
			this.image_new_alliance.gameObject.SetActive(false);
			this.button_new_alliance.gameObject.SetActive(false);
		}
		else {
			this.image_new_alliance.gameObject.SetActive(true);
			this.button_new_alliance.gameObject.SetActive(true);
		}
	}
	
	public void OnTouchNewAlliance() {
		
		if(this.gl != null) {
			this.gl.PlaySound_OpeningSubMenu();
		}
		
		GameObject allianceStartVCObj = Instantiate(Resources.Load<GameObject>("SubView/Alliance/AllianceStartVC")) as GameObject;
		AllianceStart allianceStartVC = allianceStartVCObj.GetComponent<AllianceStart>();
		// The new panel receives this list so it can call back into it.
		allianceStartVC.allianceListVC = this;
	}
	
	/// <summary>
	/// Refreshes the button state first, then asks the scroll view to re-fetch, which rebuilds the
	/// rows when the reply arrives.
	/// </summary>
	public void RequestToServer() {
		this.UpdateView();
		this.scroll_view.requestAllianceList();
	}
	
	public void OnTouchHelp() {
		
		if(this.gl != null) {
			this.gl.PlaySound_HelpButton();
		}
		
		Instantiate(Resources.Load<GameObject>("SubView/HelpVC"));
	}
	
	public void OnTouchBack() {
		
		if(this.gl != null) {
			this.gl.PlaySound_ClosingPage();
		}
		
		Destroy(this.gameObject);
	}
}
