/*
 * Lets the player pick a renovation satisfaction percentage in gl.SetRenovationPercent, from 5 to
 * 60 in steps of 5, starting at 60 each time the dialog opens. Plus and Minus step the value, and
 * UpdateView refreshes the label and disables whichever button has reached its bound. OK messages
 * OKFromSetRenovation to the object given by SetView, which reads the shared value, and then
 * destroys the dialog, so SetView must be called before OK.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetRenovation : NetworkObject
{
	private const int ASCII_FONT_SIZE	= 30;
	private const int UNICODE_FONT_SIZE	= 25;
	private Etc.Classes.Lang.Lang lang_mgr	= null;
	
	public RectTransform frame;

	GameObject plane_list_detail_vc;

	public Text textTitle;        
	public Text textMessageTop;
	public Text textMessageBottom;
	public Text textRenovation;
	public Button buttonCancel;
	public Button buttonOK;
	public Button[] buttonPlusMinus = new Button[2];

	private int font_size;	
	
	void Start () 
	{
		frame.anchoredPosition	= new Vector2(0, -20);
		
		lang_mgr				= new Etc.Classes.Lang.Lang("language", "planelist_" + gl.Language.ToString());

		font_size = UNICODE_FONT_SIZE;
		if (gl.Language == Language.ENGLISH || gl.Language == Language.PORTUGAL ||
		    gl.Language == Language.SPAIN) {
					font_size = ASCII_FONT_SIZE;		    		
		}
		
		textTitle.text					= lang_mgr.getString ("set_renovation");	
		textMessageTop.text				= lang_mgr.getString ("set_standard_satisfaction");
		textMessageBottom.text			= lang_mgr.getString ("renovation_will_be_started");
		textMessageTop.fontSize			= font_size;
		textMessageBottom.fontSize		= font_size;
		buttonCancel.transform.FindChild ("Text").GetComponent<Text> ().text = lang_mgr.getString ("cancel");
		buttonOK.transform.FindChild ("Text").GetComponent<Text> ().text = lang_mgr.getString ("ok");

		gl.SetRenovationPercent 	= 60;
		UpdateView ();
	}

	private void UpdateView()
	{
		textRenovation.text 	= gl.SetRenovationPercent + "%";

		// Minus is disabled at the 5% floor and plus at the 60% ceiling.
		if (gl.SetRenovationPercent == 5) {
			SetGui.SetButtonDisable (buttonPlusMinus [0]);
		} else {
			SetGui.SetButtonEnable (buttonPlusMinus[0]);
		}
		
		if (gl.SetRenovationPercent == 60) {
			SetGui.SetButtonDisable (buttonPlusMinus [1]);
		} else {
			SetGui.SetButtonEnable (buttonPlusMinus [1]);
		}
	}

	public void Minus()
	{
		gl.PlaySound_PlusMinus ();

		// Stays at 5 rather than dropping below it; the sound still plays.
		if (gl.SetRenovationPercent - 5 >= 5) {
			gl.SetRenovationPercent -= 5;
		}

		UpdateView ();
	}

	public void Plus()
	{
		gl.PlaySound_PlusMinus ();

		if (gl.SetRenovationPercent + 5 <= 60) {
			gl.SetRenovationPercent += 5;
		}

		UpdateView ();
	}

	public void Cancel()
	{
		gl.PlaySound_ClickButton ();
		// Cancel leaves gl.SetRenovationPercent at the last chosen value and sends nothing.
		Destroy (transform.parent.gameObject);
	}
	
	public void OK()
	{
		plane_list_detail_vc.SendMessage ("OKFromSetRenovation", SendMessageOptions.DontRequireReceiver);
		Destroy (transform.parent.gameObject);
	}

	public void SetView(GameObject obj)
	{
		plane_list_detail_vc	= obj;	
	}
}
