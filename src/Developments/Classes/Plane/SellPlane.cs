/*
 * Drives the sell-plane dialog for the plane at gl.SelectedPlaneIndex, offering either an instant
 * sale or a listing on the used market. An instant sale opens an option panel whose checkbox
 * toggles between selling just this plane and selling every idle plane with no more lifetime left
 * than it, then posts to the server. A listing first opens a SetSellPrice dialog, which calls back
 * OkFromSetSellPrice once the chosen price is in gl.SellPriceOnUsedMarket. request_idx records
 * which request is pending, so ResponseFromServer knows how to apply the reply to the shared gl
 * fleet, cash and order data.
 */
using UnityEngine;
using UnityEngine.UI;

public class SellPlane : NetworkObject {
	private const int ASCII_FONT_SIZE	= 30;
	private const int UNICODE_FONT_SIZE	= 25;
	private Etc.Classes.Lang.Lang lang_mgr	= null;

	private enum REQUEST {
		SELL_PLANE_INSTANT,
		REGISTER_USED_PLANE
	}

	public RectTransform frame;
	
	public GameObject plane_detail_vc;
	public GameObject sell_now_option_vc;

	public Sprite[] spriteCheck;

	public Button buttonOption;
	
	public Text textTitle;
	public Text textMessage;
	public Text textSellNowValue;
	public Text textSellNowCost;
	public Text textUsedPlaneValue;
	public Text textSellNowMessage;
	public Text textSellNowOption;
	public Button buttonSellNow;
	public Button buttonRegist;

	private int font_size;
	/// <summary>
	/// 0 sells only the selected plane and 1 also sells the matching idle planes;
	/// SellNowOptionSelect toggles it, and it also indexes spriteCheck.
	/// </summary>
	private int option;

	/// <summary>
	/// Set just before each RequestToServer call so that ResponseFromServer can tell which reply it
	/// is reading.
	/// </summary>
	private REQUEST request_idx	= REQUEST.SELL_PLANE_INSTANT;
	// Use this for initialization
	void Start () 
	{
		frame.anchoredPosition	= new Vector2(0, -20);
		
		lang_mgr	= new Etc.Classes.Lang.Lang("language", "planelist_" + gl.Language.ToString());

		font_size = UNICODE_FONT_SIZE;
		if (gl.Language == Language.ENGLISH || gl.Language == Language.PORTUGAL ||
		    gl.Language == Language.SPAIN) {
					font_size = ASCII_FONT_SIZE;		    		
		}
			
		textTitle.text 				= lang_mgr.getString ("sell_plane");
		textMessage.text			= lang_mgr.getString ("please_select");
		textSellNowValue.text		= lang_mgr.getString ("sell_now_value");
		textUsedPlaneValue.text		= lang_mgr.getString ("sell_plane");
		textSellNowMessage.text		= lang_mgr.getString ("sell_now_message");
		textSellNowOption.text		= lang_mgr.getString ("sell_now_option");
		textMessage.fontSize		= font_size;
		textSellNowValue.fontSize 	= font_size;
		textUsedPlaneValue.fontSize	= font_size;
		textSellNowMessage.fontSize	= font_size;
		textSellNowOption.fontSize	= font_size;
		buttonSellNow.transform.FindChild ("Text").GetComponent<Text> ().text = lang_mgr.getString("sell_now");
		buttonRegist.transform.FindChild ("Text").GetComponent<Text> ().text = lang_mgr.getString("register");

		// An instant sale pays 60% of value: a value of 1000 shows 600K.
		textSellNowCost.text 	= Currency.currency((int) (gl.Plane [0, gl.SelectedPlaneIndex].value * 0.6)) + "K";

		sell_now_option_vc.SetActive (false);
		
		// Planes with under 36 lifetime left cannot be listed on the used market, so the register
		// button starts disabled.
		if (gl.Plane[0, gl.SelectedPlaneIndex].lifetime_left < 36) {
			SetGui.SetButtonDisable (buttonRegist);
		}
	}

	public void SellNow()
	{
		sell_now_option_vc.SetActive (true);
	}

	public void RegisterOnMarket()
	{
		// Above 180 lifetime left, listing is refused with a message instead of opening the price
		// dialog.
		if(gl.Plane[0, gl.SelectedPlaneIndex].lifetime_left > 180) {
			showMessageBox (2, 79);
			return;
		}
			
		GameObject obj_1	= Instantiate( Resources.Load<GameObject>( "SubView/PlaneList/SetSellPriceVC" )) as GameObject;
		GameObject set_sell_price_vc	= obj_1.transform.FindChild("SetSellPrice").gameObject;
		// Hands this object to the price dialog so that its OK button can message back
		// OkFromSetSellPrice.
		set_sell_price_vc.SendMessage("SetView", this.gameObject, SendMessageOptions.DontRequireReceiver);
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage ();		
		Destroy (transform.parent.gameObject);
	}

	public void OkFromSetSellPrice()
	{
		// Fields are joined with a backtick and a space: plane idx, asking price, user id,
		// password.
		string send		= gl.Plane [0, gl.SelectedPlaneIndex].idx.ToString () + "` "
						+ gl.SellPriceOnUsedMarket.ToString() + "` " 
						+ gl.UserID + "` "
						+ gl.Passwd;

		request_idx		= REQUEST.REGISTER_USED_PLANE;
		RequestToServer ("plane/register_used_plane.php", send);
	}

	public void SellNowOptionCancel()
	{
		sell_now_option_vc.SetActive (false);
	}

	public void SellNowOptionOK()
	{
		sell_now_option_vc.SetActive (false);

		string send				= string.Format ("{0}` {1}` {2}` {3}", 
								gl.Plane [0, gl.SelectedPlaneIndex].idx, option, 
								gl.UserID, gl.Passwd);
			
		request_idx				= REQUEST.SELL_PLANE_INSTANT;
		RequestToServer ("plane/sell_plane_1.php", send);
	}

	public void SellNowOptionSelect()
	{
		// Flips option between 0 and 1 and shows the matching check sprite.
		option					= (option + 1) % 2;
		buttonOption.GetComponent<Image>().sprite = spriteCheck [option];
	}

	protected override void closeMessageYes ()
	{
		base.closeMessageYes ();
	}

	protected override void ChangeViewByMessageClose ()
	{
		GameObject obj			= GameObject.Find ("PlaneDetail").gameObject;
		
		// 45 and 46 are the success messages queued in ResponseFromServer. Closing either one
		// sends Back to PlaneDetail and closes this dialog, while other messages leave it open.
		if (gl.MessageIndex == 45) {
			if (obj != null) {
				obj.SendMessage ("Back", this.gameObject, SendMessageOptions.DontRequireReceiver);
			}

			Destroy (transform.parent.gameObject);
		} else if (gl.MessageIndex == 46) {
			if(obj != null) {
				obj.SendMessage("Back", this.gameObject, SendMessageOptions.DontRequireReceiver);
			}

			Destroy(transform.parent.gameObject);
		}
	}

	protected override void ResponseFromServer (string content)
	{
		if (request_idx == REQUEST.SELL_PLANE_INSTANT) {
			if (content.Equals ("sell_plane_ok")) {
				showDelayMessageBox (1, 45, 1);

				if(option == 1) {
					// The threshold is read once, before any removal, so shifting entries cannot
					// change it mid-loop.
					int lifetime_left		= gl.Plane [0, gl.SelectedPlaneIndex].lifetime_left;
					int sum					= 0;

					// Walks from the last plane down, so removing entry i only shifts entries that
					// were already visited.
					for(int i = gl.PlaneNum[0] - 1; i >= 0; i--) {
						// Sells idle planes (route_idx -1) that have a value and no more lifetime
						// left than the selected plane; the selected plane passes the lifetime
						// test itself.
						if(gl.Plane[0, i].lifetime_left <= lifetime_left
						   && gl.Plane[0, i].route_idx == -1
						   && gl.Plane[0, i].value > 0) {
							sum	+= gl.Plane[0, i].value;

							// Closes the gap in ItemOrder numbering that the removed plane leaves.
							for(int j = 0; j < gl.PlaneNum[0]; j++) {
								if(gl.ItemOrder[j] > gl.ItemOrder[i]) {
									gl.ItemOrder[j]--;
								}
							}
			
							for(int j = i; j < gl.PlaneNum[0]; j++) {
								gl.CopyPlaneData(j, j + 1);
								gl.ItemOrder[j]		= gl.ItemOrder[j + 1];
							}
				 
							gl.PlaneNum[0]--;
							gl.OrderMaxNum--;	
						}
					}
					
					// Cash gets 60% of the summed value and company value drops by the other 40%:
					// a sum of 2000 adds 1200 cash and subtracts 800.
					gl.CompanyCash			+= (int)(sum * 0.6f);
					gl.CompanyValue[0]		-= (int)(sum * 0.4f);
				} else {
					gl.CompanyCash			+= (int)(gl.Plane [0, gl.SelectedPlaneIndex].value * 0.6f);
					gl.CompanyValue[0]		-= (int)(gl.Plane [0, gl.SelectedPlaneIndex].value * 0.4f);
		
					for(int i = 0;  i < gl.PlaneNum[0]; i++) {
						if(gl.ItemOrder[i] > gl.ItemOrder[gl.SelectedPlaneIndex]) {
							gl.ItemOrder[i]--;
						}
					}
			
					// Shifts later planes and their order numbers down one slot over the removed
					// one.
					for(int i = gl.SelectedPlaneIndex; i < gl.PlaneNum[0] - 1; i++) {
						gl.CopyPlaneData(i, i + 1);
						gl.ItemOrder[i]		= gl.ItemOrder[i + 1];
					}
				 
					gl.PlaneNum[0]--;
					gl.OrderMaxNum--;				
				}

				// Keeps ItemOrderIndex within the reduced count of ordered items.
				if(gl.ItemOrderIndex >= gl.OrderMaxNum) {
					gl.ItemOrderIndex	= 0;
				}
					
				UpdateMoneyView ();				
			}
			else {
				// Unexpected replies are shown inside brackets with message 15.
				gl.MessageAdd		= string.Format("[{0}]", content);
				showMessageBox( 2, 15 );
			}
		} else if (request_idx == REQUEST.REGISTER_USED_PLANE) {
			if (content.Equals ("register_used_plane_ok")) {
				showDelayMessageBox (1, 46, 1);

				// Sets the plane's order_status to -12 locally once the server confirms the
				// listing.
				gl.Plane [0, gl.SelectedPlaneIndex].order_status = -12;
			}
			else {
				gl.MessageAdd		= string.Format("[{0}]", content);
				showMessageBox( 2, 15 );
			}
		}
	}
}
