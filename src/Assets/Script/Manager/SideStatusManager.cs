/*
 * Runs a side panel of status rows for airport slot requests, one airport build and plane
 * deliveries. A coroutine polls countdown values once a second and shows or hides each row, while
 * the Update*Info methods fill its labels and button looks. Touch handlers either slide a row's
 * group panel in or out through ShowGroup, or store the selected slot or delivery time and open a
 * confirmation box. closeMessageYes then checks credit, sets request_idx and sends the request.
 * ResponseFromServer reads request_idx to choose how to parse the reply, so request_idx must be
 * set before every RequestToServer call.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using TGlib;
using System.Text.RegularExpressions;
using Etc.Classes.Date;

public class SideStatusManager : NetworkObject {
	public RectTransform[] group_status;				// 0 ~ 5 : slot request / 6: build airport / 7 ~ 8: plane delivery
	/// <summary>
	/// Example: airplane row 1 is group 8, so it hides at point 16 and shows at point 17.
	/// </summary>
	public RectTransform[] group_status_move_point;		// 2*idx: hide / 2*idx+1: show
	/// <summary>
	/// ShowGroup decides whether to slide a group in or out from this flag. ShutDownOtherGroup
	/// walks group_status.Length entries of it, so it must be at least as long as group_status.
	/// </summary>
	public bool[] group_status_show;

	public Button[] slot_button;
	public Image[] slot_button_symbol;
	public Sprite[] slot_button_sprite;                 // 0: normal / 1: disabled / 2: disabled_pressed
    public Button airport_button;

	public Button[] airplane_button;					// plane delivery
	public Image[] airplane_button_symbol;
	public Sprite[] airplane_button_sprite;				// 0: normal / 1: disabled / 2: disabled_pressed

	public Text[] slot_num;
	public Text[] slot_remain_time;
	public Text[] slot_code;
	public Text build_airport_code;
	public Text build_airport_status;
	public Text build_airport_remain_time;

	public Text[] delivery_airplane_model;
	public Text[] delivery_airplane_num;
    public Text[] delivery_airplane_remain_time;

	/// <summary>
	/// Set by the slot touch handlers and read again after confirmation and after the server reply,
	/// so it must not change in between.
	/// </summary>
	private int selected_slot_idx;
	/// <summary>
	/// A delivery time is the key for a group of planes ordered together; it is stored instead of a
	/// list index because list entries shift when an order is removed.
	/// </summary>
	private long selected_airplane_delivery_time;
	/// <summary>
	/// Computed when the urgent button is touched, checked against gl.Credit on confirmation and
	/// subtracted from it on success.
	/// </summary>
	private int credit_request_slot_change_express;
	private int credit_order_plane_urgent;
    private enum REQUEST { REQUEST_SLOT_URGENT, CANCEL_SLOT_REQUEST, EXPANE_SLOT_REQUEST, ORDER_PLANE_URGENT, CANCEL_PLANE_ORDER, EXPAND_PLANE_ORDER, CANCEL_AIRPORT_BUILD };
	/// <summary>
	/// Records the kind of the most recent request so that ResponseFromServer parses the reply the
	/// matching way.
	/// </summary>
	private REQUEST request_idx;
	/// <summary>
	/// Recomputed on every slot button touch: 50 when request_slot_max is 2, otherwise 100.
	/// </summary>
	private int slot_expand_credit = 50;
    private const int PLANE_ORDER_EXPAND_CREDIT = 100;

	void OnEnable() {
		// Deactivating the GameObject stops its coroutines, so the polling loop is restarted each
		// time the object is enabled.
		if(gl != null)
			StartCoroutine(update());
	}

	void Start () {
		// The polling loop manages slot rows 0 to 3 only, so rows 4 and 5 stay hidden from here
		// on.
		slot_num[4].gameObject.SetActive(false);
		slot_remain_time[4].gameObject.SetActive(false);
		slot_code[4].gameObject.SetActive(false);
		slot_button[4].gameObject.SetActive(false);

		slot_num[5].gameObject.SetActive(false);
		slot_remain_time[5].gameObject.SetActive(false);
		slot_code[5].gameObject.SetActive(false);
		slot_button[5].gameObject.SetActive(false);

		UpdateView();
	}

	IEnumerator update() {
		while(true) {
			// url request
			for(int i=0; i<4; ++i) {
				// An unlocked slot's row follows its countdown. UpdateSlotInfo runs only when a
				// row turns visible, not on every tick.
				if(i < gl.User.request_slot_max) {
					// 요청중일 경우
					if(gl.RemainSlotRequestSecond[i] > 0) {
						slot_remain_time[i].text = get_timer.getRemainTimer(gl.RemainSlotRequestSecond[i]);

						if(!slot_button[i].gameObject.activeSelf) {
							slot_button[i].gameObject.SetActive(true);
							slot_code[i].gameObject.SetActive(true);
							slot_num[i].gameObject.SetActive(true);
							slot_remain_time[i].gameObject.SetActive(true);
							UpdateSlotInfo();
						}
					} else if(gl.RemainSlotRequestSecond[i] <= 0) {
						// Hiding a row also snaps its group back to the hide point and clears its
						// flag, so the next touch slides it in instead of out.
						if(slot_button[i].gameObject.activeSelf) {
							slot_button[i].gameObject.SetActive(false);
							slot_code[i].gameObject.SetActive(false);
							slot_num[i].gameObject.SetActive(false);
							slot_remain_time[i].gameObject.SetActive(false);

							group_status_show[i] = false;
							group_status[i].anchoredPosition = group_status_move_point[i*2].anchoredPosition;
						}
					}
				}
				// 4칸으로 확장되지 않은 상태
				else {
					// 요청중만 보여줌
					if(countRemainSlotRequests() >= gl.User.request_slot_max) {
						// Every unlocked slot is busy, so the first locked slot is shown as the
						// expand button. The break leaves the later locked slots untouched in this
						// pass. Example: max 2 with both slots counting down shows row 2.
						slot_button[i].gameObject.SetActive(true);
						slot_code[i].gameObject.SetActive(true);
						slot_num[i].gameObject.SetActive(true);
						slot_remain_time[i].gameObject.SetActive(true);
						break;
					} else {
						// At least one unlocked slot is free, so each locked slot is hidden. The
						// loop continues so that all of them are hidden.
						slot_button[i].gameObject.SetActive(false);
						slot_code[i].gameObject.SetActive(false);
						slot_num[i].gameObject.SetActive(false);
						slot_remain_time[i].gameObject.SetActive(false);
					}
				}
			}

			// build airport
			if(gl.RemainAirportBuildSecond > 0) {
				// The airport row uses the same show and hide pattern as the slot rows, with group
				// 6 and hide point 12.
				build_airport_remain_time.text = get_timer.getRemainTimer(gl.RemainAirportBuildSecond);

				if(!airport_button.gameObject.activeSelf) {
					airport_button.gameObject.SetActive(true);
					build_airport_code.gameObject.SetActive(true);
					build_airport_status.gameObject.SetActive(true);
					build_airport_remain_time.gameObject.SetActive(true);
					UpdateAirportInfo();
				}
			} else if(gl.RemainAirportBuildSecond <= 0) {
				if(airport_button.gameObject.activeSelf) {
					airport_button.gameObject.SetActive(false);
					build_airport_code.gameObject.SetActive(false);
					build_airport_status.gameObject.SetActive(false);
					build_airport_remain_time.gameObject.SetActive(false);

					group_status_show[6] = false;
					group_status[6].anchoredPosition = group_status_move_point[12].anchoredPosition;
				}
			}

			// plane delivery
			for(int i=0; i<2; ++i) {
				// 요청중일 경우
				if(i < gl.User.order_plane_max) {
					// PlaneDeliverySecond is positional, so when entry 0 is removed, the order in
					// entry 1 moves up into row 0.
					if(i < gl.PlaneDeliverySecond.Count) {
						delivery_airplane_remain_time[i].text = get_timer.getRemainTimer(gl.PlaneDeliverySecond[i]);

						if(!airplane_button[i].gameObject.activeSelf) {
							airplane_button[i].gameObject.SetActive(true);
							delivery_airplane_model[i].gameObject.SetActive(true);
							delivery_airplane_num[i].gameObject.SetActive(true);
							delivery_airplane_remain_time[i].gameObject.SetActive(true);
							UpdateAirplaneInfo();
						}
					} else {
						if(airplane_button[i].gameObject.activeSelf) {
							airplane_button[i].gameObject.SetActive(false);
							delivery_airplane_model[i].gameObject.SetActive(false);
							delivery_airplane_num[i].gameObject.SetActive(false);
							delivery_airplane_remain_time[i].gameObject.SetActive(false);

							// Row 0 maps to group 7 and row 1 to group 8; their hide points are 14
							// and 16.
							group_status_show[i+1+6] = false;
							group_status[i+1+6].anchoredPosition = group_status_move_point[(i+1+6)*2].anchoredPosition;
						}
					}
				}
				// 2칸으로 확장되지 않은 상태
				else {
					// A locked delivery row is offered as the expand button only while row 0 is
					// showing and the tutorial is off.
					if(airplane_button[0].gameObject.activeSelf == false || gl.TutorialOn == true) {
						airplane_button[i].gameObject.SetActive(false);
						delivery_airplane_model[i].gameObject.SetActive(false);
						delivery_airplane_num[i].gameObject.SetActive(false);
						delivery_airplane_remain_time[i].gameObject.SetActive(false);
					} else {
						airplane_button[i].gameObject.SetActive(true);
						delivery_airplane_model[i].gameObject.SetActive(true);
						delivery_airplane_num[i].gameObject.SetActive(true);
						delivery_airplane_remain_time[i].gameObject.SetActive(true);
					}
				}
			}

			// Timer texts are refreshed from the remaining seconds on every pass, at one-second
			// intervals.
			yield return new WaitForSeconds(1);
		}
	}

	public void UpdateView() {
		// Returns early without gl, because each of the three fillers indexes into it.
		if(gl == null) return;

		UpdateAirportInfo();
		UpdateAirplaneInfo();
		UpdateSlotInfo();
	}

	/// <summary>
	/// Unlocked slots get the wide 110x54 look with a symbol and SpriteSwap. Locked slots get a
	/// square 59x59 button with ColorTint and the disabled sprites. The single SpriteState is
	/// reused, but both of its sprites are reassigned on every pass.
	/// </summary>
	private void UpdateSlotInfo() {
		SpriteState spriteState = new SpriteState();

		for(int i = 0; i < 4; i++) {
			RectTransform rt = slot_button[i].image.rectTransform;

			if(i < gl.User.request_slot_max) {
				spriteState.highlightedSprite = slot_button_sprite[0];
				spriteState.pressedSprite = slot_button_sprite[0];
				slot_button_symbol[i].enabled = true;
				slot_button[i].transition = Selectable.Transition.SpriteSwap;
				rt.sizeDelta = new Vector2(110f, 54f);
				rt.anchoredPosition = new Vector2(2f, rt.anchoredPosition.y);

				// The SlotRequestAirportIdx pair indexes both UserAirport and AirportInfo, giving
				// the requested slot count and that airport's code.
				slot_num[i].text = gl.UserAirport[gl.SlotRequestAirportIdx[i,0], gl.SlotRequestAirportIdx[i,1]].request_slot.ToString();
				slot_code[i].text = gl.AirportInfo[gl.SlotRequestAirportIdx[i,0], gl.SlotRequestAirportIdx[i,1]].code;
			} else {
				spriteState.highlightedSprite = slot_button_sprite[1];
				spriteState.pressedSprite = slot_button_sprite[2];
				slot_button_symbol[i].enabled = false;
				slot_button[i].transition = Selectable.Transition.ColorTint;
				slot_button[i].image.rectTransform.sizeDelta = new Vector2(59f, 59f);
				rt.anchoredPosition = new Vector2(-4f, rt.anchoredPosition.y);

				slot_num[i].text = string.Empty;
				slot_code[i].text = string.Empty;
			}

			// Cleared here; the polling loop writes the remaining time again on its next tick.
			slot_remain_time[i].text = string.Empty;
			slot_button[i].image.sprite = spriteState.highlightedSprite;
			slot_button[i].spriteState = spriteState;
		}
	}

	private void UpdateAirportInfo() {
		// A level of 0 or more shows "UP" and a negative level shows "NEW"; the airport build
		// cancel reply sets levels -2 and -3.
		build_airport_code.text = gl.AirportInfo[gl.AirportBuildCityIdx,gl.AirportBuildAirportIdx].code;
		if(gl.AirportInfo[gl.AirportBuildCityIdx,gl.AirportBuildAirportIdx].level >= 0) {
			build_airport_status.text = "UP";
		} else {
			build_airport_status.text = "NEW";
		}
	}

	private void UpdateAirplaneInfo() {
		// Only button 1 can be locked here. Its labels are cleared first and refilled by the loop
		// below if the slot is unlocked.
		SpriteState state = new SpriteState();

		if(gl.User.order_plane_max < 2) {
			state.highlightedSprite = airplane_button_sprite[1];
			state.pressedSprite = airplane_button_sprite[2];
			airplane_button_symbol[1].enabled = false;
			airplane_button[1].transition = Selectable.Transition.ColorTint;
			airplane_button[1].image.rectTransform.sizeDelta = new Vector2(60f, 60f);
		} else {
			state.highlightedSprite = airplane_button_sprite[0];
			state.pressedSprite = airplane_button_sprite[0];
			airplane_button_symbol[1].enabled = true;
			airplane_button[1].transition = Selectable.Transition.SpriteSwap;
			airplane_button[1].image.rectTransform.sizeDelta = new Vector2(120f, 54f);
		}

		airplane_button[1].image.sprite = state.highlightedSprite;
		airplane_button[1].spriteState = state;

		delivery_airplane_model[1].text = string.Empty;
		delivery_airplane_num[1].text = string.Empty;
		delivery_airplane_remain_time[1].text = string.Empty;

		for(int i = 0; i < gl.User.order_plane_max; i++) {
			if(i < gl.PlaneDeliveryTime.Count) {
				// Scans backward, so the model name comes from the highest-index plane whose
				// delivery_time matches this row's order.
				for(int j = gl.PlaneNum[0]-1; j >= 0; j--) {
					if(gl.PlaneDeliveryTime[i] == gl.Plane[0,j].delivery_time) {
						delivery_airplane_model[i].text = gl.PlaneInfo[gl.Plane[0,j].model].name;
						break;
					}
				}
			} else {
				delivery_airplane_model[i].text = string.Empty;
			}

			// Rows with no order get "0" from getDeliveryPlaneNum.
			delivery_airplane_num[i].text = getDeliveryPlaneNum(i);
		}
	}

	private bool isRequestingSlot() {
		// True if any unlocked slot's button is active; the loop stops at the first one found.
		bool b = false;
		for(int i = 0; i < gl.User.request_slot_max; i++) {
			if(slot_button[i].gameObject.activeSelf) {
				b = true;
				break;
			}
		}
		return b;
	}

	private int countRemainSlotRequests() {
		// Counts unlocked slots with time left. Example: max 2 with seconds [30, 0] gives 1.
		int num = 0;
		for(int i = 0; i < gl.User.request_slot_max; i++) {
			if(gl.RemainSlotRequestSecond[i] > 0) {
				num++;
			}
		}
		return num;
	}

	private string getDeliveryPlaneNum(int slot) {
		int num = 0;
		// Returns "0" when the row has no order or a non-positive delivery time; otherwise counts
		// planes sharing that time.
		if(slot < gl.PlaneDeliveryTime.Count && gl.PlaneDeliveryTime[slot] > 0) {
			for(int i = 0; i < gl.PlaneNum[0]; i++) {
				if(gl.PlaneDeliveryTime[slot] == gl.Plane[0,i].delivery_time) {
					num++;
				}
			}
		}
		return num.ToString();
	}

	public void OnTouchSlotButton(int idx) {
		int slot_num;
		if(gl == null) {
			slot_num = 6;
			slot_expand_credit = 50;
		} else {
			slot_num = gl.User.request_slot_max;
			if(gl.User.request_slot_max == 2) {
				slot_expand_credit = 50;
			} else {
				slot_expand_credit = 100;
			}
		}

		// A touch past the unlocked count offers expansion instead of opening a group. Example:
		// max 3 and idx 3 gives 4 > 3, so message 171 opens at 100 credits.
		if(idx+1 > slot_num) {
			gl.MessageAdd = slot_expand_credit.ToString();
			showMessageBox(3, 171);
		} else {
			ShowGroup(idx);
		}
	}

	public void OnTouchSlotUrgent(int idx) {
		if(gl == null) {
			return;
		}
		// Ignores touches on slots with no running request.
		if(gl.RemainSlotRequestSecond[idx] <= 0) {
			// invalid request
			return;
		}
		selected_slot_idx = idx;
		// Credit 조정
		if(gl.UserAirport[gl.SlotRequestAirportIdx[selected_slot_idx,0],gl.SlotRequestAirportIdx[selected_slot_idx,1]].request_slot <= 10) {
			credit_request_slot_change_express = gl.SlotRequestExpressCredit[0];	// ~ 10 slot 까지는 동일
		} else {
			credit_request_slot_change_express = gl.SlotRequestExpressCredit[1];
		}
		gl.MessageAdd = credit_request_slot_change_express.ToString();
		showMessageBox(3, 77);
	}

	public void OnTouchSlotCancel(int idx) {
		if(gl == null) {
			return;
		}
		if(gl.RemainSlotRequestSecond[idx] <= 0) {
			// invalid request
			return;
		}

		selected_slot_idx = idx;
		// Only records the slot; the cancel request is sent when message 172 is confirmed.
		showMessageBox(3, 172);
	}

	public void OnTouchAirportButton() {
       // Group 6 is the airport build panel.
       ShowGroup(6);
	}

	public void OnTouchAirportCancel() {
		if(gl == null) {
			return;
		}
		// Opens message 164 only while a build is counting down.
		if(gl.RemainAirportBuildSecond <= 0) {
			// invalid request
			return;
		}

		showMessageBox(3, 164);
	}

	public void OnTouchAirplaneButton(int slot_num) {
		int slot;
		if(gl == null) {
			slot = 2;
		} else {
			slot = gl.User.order_plane_max;
			// Plane delivery buttons do nothing during the tutorial.
			if(gl.TutorialOn) return;
		}
		// A touch past order_plane_max offers expansion through message 170; otherwise row 0
		// toggles group 7 and row 1 toggles group 8.
		if(slot_num + 1 > slot) {
			showMessageBox(3, 170);
		} else if(slot_num == 0) {
			ShowGroup(7);
		} else if(slot_num == 1) {
			ShowGroup(8);
		}
	}

	public void OnTouchAirplaneUrgent(int idx) {
		if(gl == null) {
			return;
		}
		// Only an empty list is caught here; idx is used as given.
		if(gl.PlaneDeliveryTime.Count == 0) {
			// nothing to do
			return;
		}

		selected_airplane_delivery_time = gl.PlaneDeliveryTime[idx];
		int price = 0;
		int num = 0;
		// price is overwritten on every match, so the last matching plane's price is used, times
		// the number of matches.
		for(int i = 0; i < gl.PlaneNum[0]; i++) {
			if(gl.PlaneDeliveryTime[idx] == gl.Plane[0,i].delivery_time) {
				price = gl.PlaneInfo[gl.Plane[0,i].model].price;
				num++;
			}
		}
		// Integer division truncates and the +1 keeps the result at 1 or more. Example: price
		// 250000 and 3 planes give 750000 / 100000 = 7, so the cost is 8 credits.
		credit_order_plane_urgent = price * num / 100000 + 1;
		gl.MessageAdd = credit_order_plane_urgent.ToString();
		showMessageBox(3, 63);
	}

	public void OnTouchAirplaneCancel(int idx) {
		if(gl == null) {
			return;
		}
		if(gl.PlaneDeliveryTime.Count == 0) {
			// nothing to do
			return;
		}
		
		selected_airplane_delivery_time = gl.PlaneDeliveryTime[idx];
		// The order is found again by this time on confirmation, so a shift in the list before
		// then does not pick the wrong order.
		showMessageBox(3, 50);
	}

	// 각 그룹 별로 UI가 나타남.
	// idx는 버튼을 클릭한 index가 아니라 show/hide할 group index
	private void ShowGroup(int idx) {
		switch(idx) {
		// -1 hides every open group, because ShutDownOtherGroup(-1) skips none of them.
		case -1:
			ShutDownOtherGroup(idx);
			break;
		default:
			if(group_status_show[idx] == false) {
				if (gl != null) gl.PlaySound_OptionMenu ();

				group_status_show[idx] = true;
				// Showing moves to the odd-numbered point, plays a sound and closes all other
				// groups; hiding moves to the even-numbered point. Only x is tweened, over 0.2 s
				// in world space.
				float x_pos = group_status_move_point[2*idx+1].position.x;
				iTween.MoveTo(group_status[idx].gameObject, iTween.Hash("x", x_pos, "time", 0.2f, "easetype", "Linear", "islocal", false));
				ShutDownOtherGroup(idx);
			} else {
				group_status_show[idx] = false;
				float x_pos = group_status_move_point[2*idx].position.x;
				iTween.MoveTo(group_status[idx].gameObject, iTween.Hash("x", x_pos, "time", 0.2f, "easetype", "Linear", "islocal", false));
			}
			break;
		}
	}

	private void ShutDownOtherGroup(int idx) {
		for(int i = 0; i < group_status.Length; i++) {
			if(idx == i)	continue;
			// Each open group goes through ShowGroup, and because its flag is true it takes the
			// hide branch, which never calls back here.
			if(group_status_show[i])		ShowGroup(i);
		}
	}

	override protected void closeMessageYes() {
		base.closeMessageYes();
		// Message 58 is the shortage prompt that the credit checks below open; confirming it calls
		// LoadInAppVC.
		if(gl.MessageIndex == 58) {
			LoadInAppVC();
		} else if(gl.MessageIndex == 77) {	// url slot request change express
			// Credit is checked again at confirmation; when it is short, message 58 is shown
			// through the delayed box instead of sending.
			if(gl.Credit < credit_request_slot_change_express) {
				showDelayMessageBox(3, 58);
				return;
			}
			// Fields are joined with "` ", which is also the separator ResponseFromServer splits
			// replies on.
			string post_data = gl.SlotRequestAirportIdx[selected_slot_idx,0] + "` "
							 + gl.SlotRequestAirportIdx[selected_slot_idx,1] + "` "
							 + gl.UserID + "` " + gl.Passwd;
			request_idx = REQUEST.REQUEST_SLOT_URGENT;
			RequestToServer("airport/request_slot_change_express_1.php", post_data);
		} else if(gl.MessageIndex == 172) {	// cancel slot request
			string post_data = gl.SlotRequestAirportIdx[selected_slot_idx,0] + "` "
							 + gl.SlotRequestAirportIdx[selected_slot_idx,1] + "` "
							 + gl.UserID + "` " + gl.Passwd;
			request_idx = REQUEST.CANCEL_SLOT_REQUEST;
			RequestToServer("airport/request_cancel_slot.php", post_data);
		} else if(gl.MessageIndex == 171) {	// 슬롯 증설 요청
			if(gl.Credit < slot_expand_credit) {
				showDelayMessageBox(3, 58);
				return;
			}
			string post_data = gl.UserID + "` " + gl.Passwd;
			request_idx = REQUEST.EXPANE_SLOT_REQUEST;
			RequestToServer("airport/expand_slot_request.php", post_data);
		} else if(gl.MessageIndex == 164) {	// cancel airport build
			string post_data = gl.UserID + "` " + gl.Passwd;
			request_idx = REQUEST.CANCEL_AIRPORT_BUILD;
			RequestToServer("airport/cancel_airport_build.php", post_data);
		} else if(gl.MessageIndex == 50) {	// cancel plane order
			// 어느 비행기 tier가 취소되는지 알기 위해 배달 시간 짝을 찾아 10자리 정수의 문자열을 구함
			for(int i = 0; i < gl.PlaneDeliveryTime.Count; i++) {
				// If the order has disappeared since the touch, no match is found and nothing is
				// sent.
				if(selected_airplane_delivery_time == gl.PlaneDeliveryTime[i]) {
					string post_data = gl.PlaneDeliveryTime[i] + "` "
									 + gl.UserID + "` " + gl.Passwd;
					request_idx = REQUEST.CANCEL_PLANE_ORDER;
					RequestToServer("plane/cancel_plane_order.php", post_data);
					break;
				}
			}
		} else if(gl.MessageIndex == 63) {	// change plane order express
			if(gl.Credit < credit_order_plane_urgent) {
				showDelayMessageBox(3, 58);
				return;
			}
			string post_data = selected_airplane_delivery_time.ToString() + "` "
							 + gl.UserID + "` " + gl.Passwd;
			request_idx = REQUEST.ORDER_PLANE_URGENT;
			RequestToServer("plane/order_change_express.php", post_data);
		} else if(gl.MessageIndex == 170) {
			// The price is fixed at 100 credits, so no value from a touch handler is needed here.
			if(gl.Credit < PLANE_ORDER_EXPAND_CREDIT) {
				showDelayMessageBox(3, 58);
				return;
			}
			string post_data = gl.UserID + "` " + gl.Passwd;
			request_idx = REQUEST.EXPAND_PLANE_ORDER;
			RequestToServer("plane/expand_order_slot.php", post_data);
		}
	}

	override protected void ResponseFromServer(string content) {
		if(request_idx == REQUEST.REQUEST_SLOT_URGENT) {
			// Replies carry their status token last. Here the first field is the credit actually
			// spent.
			string[] response = Regex.Split(content, "` ");
			if(response[response.Length-1].Equals("request_slot_change_express_ok")) {
				int credit_used = int.Parse(response[0]);
				gl.Credit -= credit_used;
				gl.SlotRequestTime[selected_slot_idx] = DateFunc.getTimeSince(gl.CurrentTime, 1);
				// Leaves one second on the countdown, along with the request time taken from
				// DateFunc.getTimeSince(gl.CurrentTime, 1).
				gl.RemainSlotRequestSecond[selected_slot_idx] = 1;
				UpdateMoneyView();
			} else {
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);
			}

		} else if(request_idx == REQUEST.CANCEL_SLOT_REQUEST) {
			if(content.Equals("request_cancel_ok")) {
				showMessageBox(1, 27);
				gl.SlotRequestTime[selected_slot_idx] = 0;
				gl.RemainSlotRequestSecond[selected_slot_idx] = 0;
				// The requested slots are released from the airport's used_slot before
				// request_slot is zeroed; in the reverse order 0 would be subtracted.
				gl.AirportInfo[gl.SlotRequestAirportIdx[selected_slot_idx,0],gl.SlotRequestAirportIdx[selected_slot_idx,1]].used_slot -= gl.UserAirport[gl.SlotRequestAirportIdx[selected_slot_idx,0],gl.SlotRequestAirportIdx[selected_slot_idx,1]].request_slot;
				gl.UserAirport[gl.SlotRequestAirportIdx[selected_slot_idx,0],gl.SlotRequestAirportIdx[selected_slot_idx,1]].request_slot = 0;
				UpdateSlotInfo();
				// Refreshes the city label, presumably to show the released slots.
				SceneLoader.Cmgr.SetCityLabel();
			} else {
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);
			}
		} else if(request_idx == REQUEST.EXPANE_SLOT_REQUEST) {
			if(content.Equals("expand_slot_request_ok")) {
				// The row at the old max index is the expand button that the polling loop showed.
				// It is hidden and its group reset before the increment turns it into an unlocked
				// slot. Example: max 2 hides row 2, then max becomes 3.
				slot_button[gl.User.request_slot_max].gameObject.SetActive(false);
				slot_code[gl.User.request_slot_max].gameObject.SetActive(false);
				slot_num[gl.User.request_slot_max].gameObject.SetActive(false);
				slot_remain_time[gl.User.request_slot_max].gameObject.SetActive(false);
				group_status_show[gl.User.request_slot_max] = false;
				group_status[gl.User.request_slot_max].anchoredPosition = group_status_move_point[gl.User.request_slot_max * 2].anchoredPosition;

				gl.User.request_slot_max++;
				gl.Credit -= slot_expand_credit;
				UpdateMoneyView();
				UpdateSlotInfo();
			} else {
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);
			}
		} else if(request_idx == REQUEST.CANCEL_AIRPORT_BUILD) {
			// Fields are read in order through i++: cash, credit, then name and code for a level
			// -2 airport, then level and background for airport index 0.
			int i = 0;
			string[] response = Regex.Split(content, "` ");
			if(response[response.Length-1].Equals("cancel_airport_build_ok")) {
				gl.CompanyCash = long.Parse(response[i++]);
				gl.Credit = int.Parse(response[i++]);
				gl.RemainAirportBuildSecond = 0;
				gl.AirportBuildTime = 0;
				// A level -2 airport reverts to "National". Index 0 takes its level from the reply
				// and clears the city's exist flag; other indices get level -3.
				if(gl.AirportInfo[gl.AirportBuildCityIdx,gl.AirportBuildAirportIdx].level == -2) {
					gl.AirportInfo[gl.AirportBuildCityIdx,gl.AirportBuildAirportIdx].own = 0;
					gl.AirportInfo[gl.AirportBuildCityIdx,gl.AirportBuildAirportIdx].owner = "National";
					gl.AirportInfo[gl.AirportBuildCityIdx,gl.AirportBuildAirportIdx].name = response[i++];
					gl.AirportInfo[gl.AirportBuildCityIdx,gl.AirportBuildAirportIdx].code = response[i++];
					if(gl.AirportBuildAirportIdx == 0) {
						gl.AirportInfo[gl.AirportBuildCityIdx,gl.AirportBuildAirportIdx].level = int.Parse(response[i++]);
						gl.AirportInfo[gl.AirportBuildCityIdx,gl.AirportBuildAirportIdx].background_img = int.Parse(response[i++]);
						gl.City[gl.AirportBuildCityIdx].exist = 0;
					} else {
						gl.AirportInfo[gl.AirportBuildCityIdx,gl.AirportBuildAirportIdx].level = -3;
					}
				}

				showDelayMessageBox(1, 165);
				UpdateMoneyView();
				UpdateAirportInfo();
			} else {
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);
			}
		} else if(request_idx == REQUEST.CANCEL_PLANE_ORDER) {
			string[] response = Regex.Split(content, "` ");
			if(response[response.Length-1].Equals("cancel_plane_order_ok")) {
				gl.CompanyCash = long.Parse(response[0]);
				gl.Credit = int.Parse(response[1]);

				for(int i=0; i<gl.PlaneDeliveryTime.Count; ++i) {
					if(selected_airplane_delivery_time == gl.PlaneDeliveryTime[i]) {
						int num = 0;
						// Compacts the plane array. Each match shifts all later entries down one
						// place, and j-- rechecks the same index. The bound shrinks by num because
						// the tail now holds stale copies. Example: with 5 planes matching at 1
						// and 2, both are removed and PlaneNum becomes 3.
						for(int j = 0; j < gl.PlaneNum[0] - num; j++) {
							if(gl.Plane[0,j].delivery_time == gl.PlaneDeliveryTime[i]) {
								// 같은 tier의 Plane 정보를 지움
								num++;
								for(int k = j; k < gl.PlaneNum[0]-1; k++) {
									gl.CopyPlaneData(k,k+1);
								}
								j--;
							}
						}
						gl.PlaneNum[0] -= num;
						// Both lists are trimmed at the same index so they stay parallel.
						gl.PlaneDeliveryTime.RemoveAt(i);
						gl.PlaneDeliverySecond.RemoveAt(i);
						break;
					}
				}
				showDelayMessageBox(1, 157);
				UpdateMoneyView();
				UpdateAirplaneInfo();
			} else {
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);
			}
		} else if(request_idx == REQUEST.ORDER_PLANE_URGENT) {
			if(content.Equals("order_change_express_ok")) {
				gl.Credit -= credit_order_plane_urgent;
				for(int i=0; i<gl.PlaneDeliveryTime.Count; ++i) {
					if(selected_airplane_delivery_time == gl.PlaneDeliveryTime[i]) {
						// The list entry and each plane that carried the old time get the new
						// time, so planes and list stay linked by delivery time.
						gl.PlaneDeliveryTime[i] = DateFunc.getTimeSince(gl.CurrentTime, 1);
						gl.PlaneDeliverySecond[i] = 1;
						for(int j = 0; j < gl.PlaneNum[0]; j++) {
							if(gl.Plane[0,j].delivery_time == selected_airplane_delivery_time) {
								gl.Plane[0,j].delivery_time = gl.PlaneDeliveryTime[i];
							}
						}
						break;
					}
				}
				UpdateMoneyView();
			} else {
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);
			}
		} else if(request_idx == SideStatusManager.REQUEST.EXPAND_PLANE_ORDER) {
			if(content.Equals("expand_order_slot_ok")) {
				// Same pattern as slot expansion: group order_plane_max+7 is reset before the
				// increment. Example: max 1 resets group 8 to point 16, then max becomes 2.
				airplane_button[gl.User.order_plane_max].gameObject.SetActive(false);
				delivery_airplane_model[gl.User.order_plane_max].gameObject.SetActive(false);
				delivery_airplane_num[gl.User.order_plane_max].gameObject.SetActive(false);
				delivery_airplane_remain_time[gl.User.order_plane_max].gameObject.SetActive(false);
				group_status_show[gl.User.order_plane_max+1+6] = false;
				group_status[gl.User.order_plane_max+1+6].anchoredPosition = group_status_move_point[(gl.User.order_plane_max+1+6) * 2].anchoredPosition;

				gl.User.order_plane_max++;
				gl.Credit -= PLANE_ORDER_EXPAND_CREDIT;
				UpdateMoneyView();
				UpdateAirplaneInfo();
			} else {
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);
			}
		}
	}
}
