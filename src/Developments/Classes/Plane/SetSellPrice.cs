/*
 * Lets the player set an asking price for the selected plane in gl.SellPriceOnUsedMarket, bounded
 * between 60% and 80% of its value and moved in steps of 100. Start sets the price to the 80%
 * ceiling, Plus and Minus step it only when the result stays in bounds, and UpdateView refreshes
 * the label and button states. OK messages OkFromSetSellPrice to the object passed to SetView,
 * which builds its request from the shared price.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetSellPrice : NetworkObject {
	private const int ASCII_FONT_SIZE	= 30;
	private const int UNICODE_FONT_SIZE	= 25;
	private Etc.Classes.Lang.Lang lang_mgr	= null;

	public RectTransform frame;
	
	public Text textTitle;        
	public Text textMessage;
	public Text textNotice;
	public Text textCose;
	public Button buttonCancel;
	public Button buttonOK;
	public Button buttonPlus;
	public Button buttonMinus;

	GameObject sell_plane_vc;

	int font_size;
	void Start () 
	{
		frame.anchoredPosition	= new Vector2(0, -20);
		
		lang_mgr				= new Etc.Classes.Lang.Lang("language", "planelist_" + gl.Language.ToString());

		font_size = UNICODE_FONT_SIZE;
		if (gl.Language == Language.ENGLISH || gl.Language == Language.PORTUGAL ||
		    gl.Language == Language.SPAIN) {
					font_size = ASCII_FONT_SIZE;		    		
		}

		textTitle.text					= lang_mgr.getString ("set_sell_price");	
		textMessage.text				= lang_mgr.getString ("message");
		textNotice.text					= lang_mgr.getString ("notice");
		buttonCancel.transform.FindChild ("Text").GetComponent<Text> ().text = lang_mgr.getString ("cancel");
		buttonOK.transform.FindChild ("Text").GetComponent<Text> ().text = lang_mgr.getString ("ok");
		textMessage.fontSize	= font_size;
		textNotice.fontSize		= font_size;

		// Starts at the ceiling, so Plus is disabled at first: a value of 1000 gives 800.
		gl.SellPriceOnUsedMarket 		= (int) (gl.Plane [0, gl.SelectedPlaneIndex].value * 0.8);
		UpdateView ();
	}
	
	void UpdateView()
	{
		textCose.text					= Currency.currency (gl.SellPriceOnUsedMarket) + "K";

		// 가격 설정 버튼 컨트롤
		if (gl.SellPriceOnUsedMarket + 100 <= (int) (gl.Plane [0, gl.SelectedPlaneIndex].value * 0.8)) {
			buttonPlus.interactable = true;
		} else {
			buttonPlus.interactable = false;
		}
			
		// With a value of 1000 the price can drop 800, 700, 600; at 600 the next step to 500 is
		// under the floor, so Minus turns off.
		if (gl.SellPriceOnUsedMarket - 100 >= (int) (gl.Plane [0, gl.SelectedPlaneIndex].value * 0.6)) {
			buttonMinus.interactable = true;
		} else {   	
			buttonMinus.interactable = false;
		}
	}

	public void Cancel()
	{
		gl.PlaySound_ClickButton ();
		Destroy (transform.parent.gameObject);
	}

	public void OK()
	{
		sell_plane_vc.SendMessage ("OkFromSetSellPrice", SendMessageOptions.DontRequireReceiver);
		Destroy (transform.parent.gameObject);
	}

	public void SetView(GameObject sell_plane)
	{
		sell_plane_vc	= sell_plane;
	}

	public void Plus()
	{
		gl.PlaySound_PlusMinus ();

		// Uses the same bound test as UpdateView, so a press that would cross the ceiling changes
		// nothing.
		if (gl.SellPriceOnUsedMarket + 100 <= (int) (gl.Plane [0, gl.SelectedPlaneIndex].value * 0.8)) {
			gl.SellPriceOnUsedMarket	+= 100;
			UpdateView ();
		}
	}

	public void Minus()
	{
		gl.PlaySound_PlusMinus ();

		if (gl.SellPriceOnUsedMarket - 100 >= (int) (gl.Plane [0, gl.SelectedPlaneIndex].value * 0.6)) {
			gl.SellPriceOnUsedMarket	-= 100;
			UpdateView ();
		}
	}
}
