/*
 * Edits one bulk change of fares, weekly schedule and an occupancy range for every listed route,
 * sends it to the server and, on success, applies the same change to the local route data. Start
 * sets the labels and defaults. Each plus/minus press goes to MinusPlus once from Update, then
 * repeatedly from the OnMinusPlus coroutine while held, until LateUpdate sees the release. Confirm
 * may first show warning 155; its close chains to confirmation 36, and answering yes sends the
 * request. ResponseFromServer then filters gl.Route, clamps fares and schedules, and adjusts slot
 * and route tallies. In fare_change_percent, values 10000 to 10002 select the Min, Default or Max
 * fare instead of a change amount.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Etc.Classes.Lang;

public class SetAllRoute : NetworkObject {
	/// <summary>
	/// Records which request is outstanding so that ResponseFromServer knows how to read the reply.
	/// </summary>
	private enum REQUEST {
		CHANGE_FARE_SCHEDULE_ALL
	};

	/// <summary>
	/// Language codes 0, 2 and 3 get this larger size; every other language uses UNICODE_FONT_SIZE.
	/// </summary>
	private const int ASCII_FONT_SIZE = 30;
	private const int UNICODE_FONT_SIZE = 25;

	private Lang lang_mgr;

	public RectTransform frame;
	public Text textTitle;
	public Text textSchedule;
	public Text textFare;
	public Text textScheduleValue;
	/// <summary>
	/// Indexed by fare class 0 to 2; in cargo mode only index 0 stays visible.
	/// </summary>
	public Image[] imageClass = new Image[3];
	public Text[] textClassFareValue = new Text[3];
	public Text[] textOccupancy = new Text[3];
	/// <summary>
	/// Tab index is fare_class + 1, so tab 0 stands for fare_class -1 (all classes).
	/// </summary>
	public Button[] buttonTab = new Button[4];
	/// <summary>
	/// Layout: 0-2 lower the fare of classes 0-2, 3-5 raise it, 6 lowers the minimum occupancy, 7
	/// lowers the maximum, 8 raises the minimum, 9 raises the maximum, 10 and 11 lower and raise
	/// the schedule.
	/// </summary>
	public Button[] buttonPlusMinus = new Button[12];
	/// <summary>
	/// Index is class * 3 + level, with level 0 Min, 1 Default, 2 Max, matching FareChangeLevel's
	/// sender.
	/// </summary>
	public Button[] buttonMinMax = new Button[9];
	public Sprite[] spriteTab = new Sprite[2];
	public Button buttonBack;
	public Button buttonConfirm;
	public Sprite spriteCargo;
	
	private int font_size;
	/// <summary>
	/// With is_fare_percent 0 this is a percent from -50 to 50. With 1 it is an amount added to the
	/// fare in steps of 5, bounded by ±300 * (class + 1). Values of 10000 or more encode a
	/// Min/Default/Max choice.
	/// </summary>
	private int[] fare_change_percent = new int[3];
	/// <summary>
	/// Ranges from -50 to 50; a percent when is_schedule_percent is 0, an absolute count when it is
	/// 1.
	/// </summary>
	private int schedule_change_percent;
	/// <summary>
	/// The minimum stays within 0..99 and the maximum within 1..100, and MinusPlus keeps the
	/// minimum below the maximum.
	/// </summary>
	private int min_occupancy;
	private int max_occupancy;
	/// <summary>
	/// -1 filters routes by overall occupancy; 0 to 2 filter by that class's occupancy.
	/// </summary>
	private int fare_class;
	private int is_schedule_percent;
	private int is_fare_percent;
	private int changed_schedule;
	/// <summary>
	/// Holds the numeric change a class had before a level preset replaced it, so the next
	/// plus/minus step resumes from it.
	/// </summary>
	private int[] pre_fare = new int[3];
	private int[] changed_fare = new int[3];
	private string[] change_level = new string[3];
	/// <summary>
	/// True while a plus/minus button is held; it keeps the OnMinusPlus loop running.
	/// </summary>
	private bool _isButtonTouchState = false;
	/// <summary>
	/// Counts up before auto-repeat starts, giving a short pause after the first step.
	/// </summary>
	private float buttonDelayTime = 0.0f;
	
	private REQUEST request_idx;
	
	void Start() {
		lang_mgr = new Lang("language", "routelist_" + gl.Language);
		font_size = SetAllRoute.UNICODE_FONT_SIZE;
		if (gl.Language == 0 || gl.Language == 2 || gl.Language == 3)
			font_size = SetAllRoute.ASCII_FONT_SIZE;
		
		textTitle.text = lang_mgr.getString("set_all_route");
		textSchedule.text = lang_mgr.getString("schedules_in_a_week");
		
		if (gl.IsCargo == 0)
			textFare.text = lang_mgr.getString("class_fare");
		else
			textFare.text = lang_mgr.getString("cargo_fare");
		textOccupancy[1].text = lang_mgr.getString("occupancy");

		buttonConfirm.transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("confirm");

		for (int i = 0; i < 4; i++) {
			buttonTab[i].transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("tab_" + i);
			buttonTab[i].transform.FindChild("Text").GetComponent<Text>().fontSize = font_size;
		}
		
		textOccupancy[1].fontSize = font_size;
		textSchedule.fontSize = font_size;
		textFare.fontSize = font_size;
		
		change_level[0] = "Min";
		change_level[1] = "Default";
		change_level[2] = "Max";
		
		// fare_class -1 highlights tab 0 on the first UpdateView.
		schedule_change_percent = 0;
		fare_class = -1;
		for (int i = 0; i < 3; i++) {
			fare_change_percent[i] = 0;
		}
		min_occupancy = 0;
		max_occupancy = 100;
		
		UpdateView();

		// Cargo has a single fare, so the class tabs and every class 1 and 2 widget are hidden.
		if (gl.IsCargo == 1) {
			for (int i = 0; i < 4; i++) {
				buttonTab[i].gameObject.SetActive(false);
			}

			imageClass[0].sprite = spriteCargo;

			for (int i = 1; i < 3; i++) {
				imageClass[i].gameObject.SetActive(false);
				textClassFareValue[i].gameObject.SetActive(false);
				buttonPlusMinus[i].gameObject.SetActive(false);
				buttonPlusMinus[i + 3].gameObject.SetActive(false);
				buttonMinMax[i * 3].gameObject.SetActive(false);
				buttonMinMax[i * 3 + 1].gameObject.SetActive(false);
				buttonMinMax[i * 3 + 2].gameObject.SetActive(false);
			}
		}
	}

	// Update is called once per frame
	void Update() {
		// Matches the selected UI object against the plus/minus buttons, applies one step
		// immediately and starts the repeat loop. The state flag stops a second loop from starting
		// while the button is held.
		if (Input.GetButtonDown("Fire1") && !_isButtonTouchState) {
			for (int i = 0; i < buttonPlusMinus.Length; i++) {
				if (buttonPlusMinus[i].gameObject == EventSystem.current.currentSelectedGameObject) {
					buttonDelayTime = 0.0f;
					MinusPlus (i);
					_isButtonTouchState = true;
					StartCoroutine (OnMinusPlus(i));
					break;
				}
			}
		}
	}
	
	
	void LateUpdate() {
		if (Input.GetButtonUp("Fire1") && _isButtonTouchState) {
			Debug.Log("END");
			stopChangeValue();
		}
	}
	
	/// <summary>
	/// Clearing the flag is what ends the OnMinusPlus loop at its next pass. Clearing the selection
	/// makes the next press select a button again.
	/// </summary>
	private void stopChangeValue() {
		_isButtonTouchState = false;
		for (int i = 0; i < buttonPlusMinus.Length; i++) {
			StopCoroutine(OnMinusPlus(i));
		}
		EventSystem.current.SetSelectedGameObject(null);
	}
	
	/// <summary>
	/// Adds 0.05 per 0.025 s wait until the delay reaches 0.5, about ten waits, then steps the
	/// value on every wait while held.
	/// </summary>
	IEnumerator OnMinusPlus(int btn_idx) {
		while (_isButtonTouchState) {
			yield return new WaitForSeconds(0.025f);
			if (buttonDelayTime < 0.5f) {
				buttonDelayTime += 0.05f;
			} else {
				MinusPlus(btn_idx);
			}
		}
	}
	
	public void MinusPlus(int btn_idx) {
		Debug.Log("btn_idx :" + btn_idx);
		if (btn_idx < 6) {
			// Fare buttons 0-2 and 3-5 map to classes 0-2, so buttons 0 and 3 both act on class 0.
			int class_num = btn_idx % 3;
			// A level preset is replaced by the saved numeric change before stepping, so
			// plus/minus resumes from the number.
			if (fare_change_percent [class_num] >= 10000) {
				fare_change_percent [class_num] = pre_fare [class_num];
			}
			if (btn_idx < 3) {
				if (is_fare_percent == 1) {
					// Here btn_idx equals the class, so the floor is -300, -600 or -900 for
					// classes 0, 1 and 2.
					if (fare_change_percent [class_num] > -300 * (btn_idx + 1)) {
						gl.PlaySound_PlusMinus();
						fare_change_percent [class_num] -= 5;
					}
				} else {
					if (fare_change_percent [class_num] > -50) {
						gl.PlaySound_PlusMinus();
						fare_change_percent [class_num]--;
					}
				}
			} else {
				if (is_fare_percent == 1) {
					// btn_idx 3, 4 and 5 give ceilings of 300, 600 and 900.
					if (fare_change_percent [class_num] < 300 * (btn_idx - 2)) {
						gl.PlaySound_PlusMinus();
						fare_change_percent [class_num] += 5;
					}
				} else {
					if (fare_change_percent [class_num] < 50) {
						gl.PlaySound_PlusMinus();
						fare_change_percent [class_num]++;
					}
				}
			}
		} else if (btn_idx == 6) {
			if (min_occupancy > 0) {
				gl.PlaySound_PlusMinus();
				min_occupancy--;
			}
		} else if (btn_idx == 7) {
			if (max_occupancy > 1) {
				gl.PlaySound_PlusMinus();
				
				// Lowering the maximum onto the minimum pulls the minimum down too; for example
				// min 40 and max 41 become 39 and 40.
				if (max_occupancy - 1 <= min_occupancy)
					min_occupancy--;
				max_occupancy--;
			}
		} else if (btn_idx == 8) {
			if (min_occupancy < 99) {
				gl.PlaySound_PlusMinus();
				
				// Raising the minimum onto the maximum pushes the maximum up; for example min 59
				// and max 60 become 60 and 61.
				if (min_occupancy + 1 >= max_occupancy)
					max_occupancy++;
				
				min_occupancy++;
			}
		} else if (btn_idx == 9) {
			if (max_occupancy < 100) {
				gl.PlaySound_PlusMinus();
				max_occupancy++;
			}
		} else if (btn_idx == 10) {
			if (schedule_change_percent > -50) {
				gl.PlaySound_PlusMinus();
				schedule_change_percent--;
			}
		} else if (btn_idx == 11) {
			if (schedule_change_percent < 50) {
				gl.PlaySound_PlusMinus();
				schedule_change_percent++;
			}
		}
		UpdateView();
	}

	public void ScheduleType() {
		gl.PlaySound_ClickButton();
		// Unlike FareType, the schedule value is kept when its unit flips.
		is_schedule_percent = (is_schedule_percent + 1) % 2;
		UpdateView();
	}

	public void FareType() {
		gl.PlaySound_ClickButton();
		// Fare changes are cleared because an amount and a percent are not interchangeable; this
		// also drops any level preset.
		for (int i = 0; i < 3; i++) {
			fare_change_percent [i] = 0;
		}
		is_fare_percent = (is_fare_percent + 1) % 2;
		UpdateView();
	}

	public void FareClass(int sender) {
		gl.PlaySound_ClickButton();
		fare_class = sender;
		UpdateView();
	}

	/// <summary>
	/// For example, sender 5 gives class 1 and level 2, stored as 10002 (Max). The number is saved
	/// only when no preset is set yet, so switching between presets keeps the original value.
	/// </summary>
	public void FareChangeLevel(int sender) {
		gl.PlaySound_ClickButton();
		int class_num = sender / 3;
		if (fare_change_percent [class_num] < 10000) {
			pre_fare [class_num] = fare_change_percent [class_num];
		}
		fare_change_percent [class_num] = 10000 + (sender % 3);
		UpdateView();
	}

	public void Confirm() {
		// Reducing schedules first shows warning 155; ChangeViewByMessageClose then shows
		// confirmation 36.
		if (schedule_change_percent < 0)
			showDelayMessageBox(1, 155, 1);
		else
			showMessageBox(3, 36);
	}

	public void Back() {
		gl.PlaySound_BackButton();
		GameObject RCViewController_instant = Instantiate(Resources.Load<GameObject>("SubView/RouteListVC"));
		GameObject RouteListView = RCViewController_instant.transform.FindChild("RouteList").gameObject;
		RouteListView.SendMessage("SetView", SendMessageOptions.DontRequireReceiver);
		RouteListView.GetComponent<Animator>().enabled = false; // to not play Enter animation
		Destroy(base.gameObject.transform.parent.gameObject);
	}

	private void UpdateView() {
		for (int i = 0; i < 4; i++) {
			buttonTab[i].image.sprite = spriteTab[0];
		}
		// fare_class -1 maps to tab 0.
		buttonTab[fare_class+1].image.sprite = spriteTab[1];

		if (is_schedule_percent == 1)
			textScheduleValue.text = "" + schedule_change_percent;
		else
			textScheduleValue.text = schedule_change_percent + "%";
		
		for (int i = 0; i < 3; i++) {
			if (fare_change_percent[i] >= 10000)
				textClassFareValue[i].text = change_level[fare_change_percent[i] - 10000];
			else if (is_fare_percent == 1)
				textClassFareValue[i].text = "" + fare_change_percent[i];
			else
				textClassFareValue[i].text = fare_change_percent[i] + "%";
		}
		
		textOccupancy[0].text = min_occupancy + "%";
		textOccupancy[2].text = max_occupancy + "%";


		// Mirrors MinusPlus's fare bounds. A button is disabled only at an exact bound, so a
		// preset value of 10000 or more leaves both buttons enabled.
		int[] min_fare = new int[3];
		for (int c = 0; c < 3; c++) {
			if (is_fare_percent == 1)
				min_fare [c] = 300 * (c + 1);
			else
				min_fare [c] = 50;

			if (fare_change_percent [c] == min_fare [c] * (-1)) {
				SetGui.SetButtonDisable(buttonPlusMinus[c]);
			} else {
				SetGui.SetButtonEnable(buttonPlusMinus[c]);
			}
			
			if (fare_change_percent [c] == min_fare [c]) {
				SetGui.SetButtonDisable(buttonPlusMinus[c + 3]);
			} else {
				SetGui.SetButtonEnable(buttonPlusMinus[c + 3]);
			}
		}
		
		if (min_occupancy == 0) {
			SetGui.SetButtonDisable(buttonPlusMinus[6]);
		} else {
			SetGui.SetButtonEnable(buttonPlusMinus[6]);
		}
		if (min_occupancy == 99) {
			SetGui.SetButtonDisable(buttonPlusMinus[8]);
		} else {
			SetGui.SetButtonEnable(buttonPlusMinus[8]);
		}
		if (max_occupancy == 1) {
			SetGui.SetButtonDisable(buttonPlusMinus[7]);
		} else {
			SetGui.SetButtonEnable(buttonPlusMinus[7]);
		}
		if (max_occupancy == 100) {
			SetGui.SetButtonDisable(buttonPlusMinus[9]);
		} else {
			SetGui.SetButtonEnable(buttonPlusMinus[9]);
		}
		
		if (schedule_change_percent == -50) {
			SetGui.SetButtonDisable(buttonPlusMinus[10]);
		} else {
			SetGui.SetButtonEnable(buttonPlusMinus[10]);
		}
		if (schedule_change_percent == 50) {
			SetGui.SetButtonDisable(buttonPlusMinus[11]);
		} else {
			SetGui.SetButtonEnable(buttonPlusMinus[11]);
		}
		
		// Occupancy alone does not enable Confirm; a schedule or fare change is needed, and a
		// preset counts as one.
		if (schedule_change_percent == 0 && fare_change_percent[0] == 0 && fare_change_percent[1] == 0 && fare_change_percent[2] == 0) {
			SetGui.SetButtonDisable (buttonConfirm);
		} else {
			SetGui.SetButtonEnable(buttonConfirm);
		}
	}
	
	protected override void ChangeViewByMessageClose() {
		base.ChangeViewByMessageClose();
		if (gl.MessageIndex == 155) {
			showDelayMessageBox(3, 36);
		}
	}
	
	protected override void closeMessageYes() {
		base.closeMessageYes();
		if (gl.MessageIndex == 36) {
			// Joins 13 fields with a backtick and space; their order sets each field's position in
			// the request, ending with the user id and password.
			string strParam = string.Format("{0}` {1}` {2}` {3}` {4}` {5}` {6}` {7}` {8}` {9}` {10}` {11}` {12}",
			                                gl.IsCargo, fare_change_percent[0], fare_change_percent[1], fare_change_percent[2],
			                                schedule_change_percent, gl.RouteListType, min_occupancy, max_occupancy, fare_class,
			                                is_schedule_percent, is_fare_percent, gl.UserID, gl.Passwd);
			// Set before sending so that the reply is read as this request.
			request_idx = REQUEST.CHANGE_FARE_SCHEDULE_ALL;
			RequestToServer("route/change_fare_schedule_all.php", strParam);
		}
	}

	protected override void ResponseFromServer(string content) {
		switch (request_idx) {
		case REQUEST.CHANGE_FARE_SCHEDULE_ALL :
			// Any other reply is shown as error message 15 with the reply in brackets, and no
			// local data changes.
			if (content.Equals("change_fare_schedule_all_ok")) {
				// Walks row 0 of gl.Route and applies to each matching route the same change the
				// server made.
				for (int i = 0; i < gl.RouteNum[0]; i++) {
					int is_my_route = gl.RouteSum [gl.CompanyIndex, gl.Route [0, i].city [0], gl.Route [0, i].city [1]].company_num [gl.IsCargo];
					
					if (gl.Route [0, i].classify != gl.IsCargo)
						continue;
					if (gl.Route [0, i].cs == 1 || gl.Route [0, i].cs == 2)
						continue;
					
					// The range excludes the minimum and includes the maximum: with min 0 and max
					// 100, a route at 0% is skipped and one at 100% is kept.
					if (fare_class == -1 && (gl.Route [0, i].occupancy [0] <= min_occupancy || gl.Route [0, i].occupancy [0] > max_occupancy))
						continue;
					if (fare_class > -1 && (gl.Route [0, i].occupancy_class [fare_class] <= min_occupancy || gl.Route [0, i].occupancy_class [fare_class] > max_occupancy))
						continue;
					
					if (gl.RouteListType == 1 && is_my_route <= 1 && !(is_my_route == 1 && (gl.Route [0, i].cs == 0 || gl.Route [0, i].cs == 3)))
						continue;
					
					if (gl.RouteListType == 2 && is_my_route > 0 && !(is_my_route == 1 && (gl.Route [0, i].cs == 4)))
						continue;
					
					if (gl.RouteListType == 3 && !(gl.Route [0, i].cs == 4))
						continue;
					
					if (gl.RouteListType == 4 && (gl.Route [0, i].stop_over == 0))
						continue;
					
					// Class 1 costs 2.5x and class 2 5x the basic fare, and each may range over
					// 0.4x to 1.6x, truncated. For example, basic 1000 gives a class 1 range of
					// 1000 to 4000.
					int[] basic_fare = new int[3];
					int[] max_fare = new int[3];
					int[] min_fare = new int[3];
					
					basic_fare [0] = gl.GetBasicFare(gl.Route [0, i].city [0], gl.Route [0, i].city [1], gl.Route [0, i].classify);
					
					if (gl.Route [0, i].plane_idx [0] > 0 && gl.Plane [0, gl.getPlaneArrayIndex(gl.Route [0, i].plane_idx [0])].model == 94)
						basic_fare [0] *= 3;
					
					basic_fare [1] = (int)(basic_fare [0] * 2.5f);
					basic_fare [2] = basic_fare [0] * 5;
					
					for (int j = 0; j < 3; j++) {
						max_fare [j] = (int)(basic_fare [j] * 1.6f);
						min_fare [j] = (int)(basic_fare [j] * 0.4f);
					}

					for (int j = 0; j < 3; j++) {
						changed_fare[j] = 0;
						// A class whose current fare is 0 stays 0.
						if (gl.Route [0, i].fare [j] > 0) {
							if (fare_change_percent[j] < 10000) {
								if (is_fare_percent > 0) {
									changed_fare [j] = gl.Route [0, i].fare [j] + fare_change_percent[j];
								} else {
									// Mathf.Ceil rounds the change up: fare 1234 at +10% gives
									// ceil(123.4) = 124, so 1358; at -10% it gives ceil(-123.4) =
									// -123, so 1111.
									changed_fare [j] = (int)(gl.Route [0, i].fare [j] + Mathf.Ceil (gl.Route [0, i].fare [j] * (fare_change_percent[j] / 100.0f)));
								}
								if (changed_fare [j] > max_fare [j]) {
									changed_fare [j] = max_fare [j];
								} else if (changed_fare[j] < min_fare[j]) {
									changed_fare[j] = min_fare[j];
								}
							} else if (fare_change_percent[j] == 10000) {
								changed_fare[j] = min_fare[j];
							} else if (fare_change_percent[j] == 10001) {
								changed_fare[j] = basic_fare[j];
							} else if (fare_change_percent[j] == 10002) {
								changed_fare[j] = max_fare[j];
							}
						}
					}
					
					for (int j = 0; j < 3; j++) {
						gl.Route [0, i].fare [j] = changed_fare [j];
					}
					// Schedules change only on routes whose stop_over is 0.
					if (gl.Route [0, i].stop_over == 0) {
						int slot_remain = 0;
						
						// Takes the smaller free-slot count of the two airports and adds this
						// route's own schedule, since those slots are reassigned. For example,
						// free 3 and 5 with schedule 7 gives 10.
						if ((gl.UserAirport [gl.Route [0, i].city [0], gl.Route [0, i].airport [0]].owned_slot - gl.UserAirport [gl.Route [0, i].city [0], gl.Route [0, i].airport [0]].used_slot) < (gl.UserAirport [gl.Route [0, i].city [1], gl.Route [0, i].airport [1]].owned_slot - gl.UserAirport [gl.Route [0, i].city [1], gl.Route [0, i].airport [1]].used_slot))
							slot_remain = gl.UserAirport [gl.Route [0, i].city [0], gl.Route [0, i].airport [0]].owned_slot - gl.UserAirport [gl.Route [0, i].city [0], gl.Route [0, i].airport [0]].used_slot;
						else
							slot_remain = gl.UserAirport [gl.Route [0, i].city [1], gl.Route [0, i].airport [1]].owned_slot - gl.UserAirport [gl.Route [0, i].city [1], gl.Route [0, i].airport [1]].used_slot;
						
						slot_remain += gl.Route [0, i].schedule;
						
						// Overwrites the shared gl.SelectedPlanes and gl.SelectedPlaneNum for up
						// to five planes.
						gl.SelectedPlaneNum = 0;
						for (int j = 0; j < 5; j++) {
							if (gl.Route [0, i].plane_idx [j] > 0) {
								gl.SelectedPlanes [j] = gl.getPlaneArrayIndex(gl.Route [0, i].plane_idx [j]);
								gl.SelectedPlaneNum++;
							} else {
								gl.SelectedPlanes [j] = -1;
							}
						}
						
						int total_max_schedule = 0;
						for (int j = 0; j < gl.SelectedPlaneNum; j++) {
							if (gl.SelectedPlanes [j] >= 0)
								total_max_schedule += gl.GetMaxSchedule (gl.Route [0, i].city [0], gl.Route [0, i].city [1], gl.Plane [0, gl.SelectedPlanes [j]].speed);
						}
						
						int max_schedule;
						if (slot_remain < total_max_schedule)
							max_schedule = slot_remain;
						else
							max_schedule = total_max_schedule;
						
						if (is_schedule_percent > 0) {
							changed_schedule = gl.Route [0, i].schedule + schedule_change_percent;
						} else {
							// Small schedules can resist cuts: schedule 7 at -10% gives ceil(-0.7)
							// = 0, which stays 7, while +10% gives ceil(0.7) = 1, which makes 8.
							changed_schedule = (int)(gl.Route [0, i].schedule + Mathf.Ceil (gl.Route [0, i].schedule * (schedule_change_percent / 100.0f)));
						}
						
						// The ceiling is checked first, so with no free slots max_schedule can
						// push the result below 1.
						if (changed_schedule > max_schedule) {
							changed_schedule = max_schedule;
						} else if (changed_schedule < 1) {
							changed_schedule = 1;
						}
						
						if (total_max_schedule == 0) {
							changed_schedule = 0;
						}
						
						int cur_schedule = gl.Route[0, i].schedule;
						
						// The company count changes only when the route turns on or off. cs 4
						// routes change RouteSumOrg twice and also RouteSum row 0.
						if (changed_schedule == 0 && cur_schedule > 0) {
							gl.RouteSumOrg [gl.Route [0, i].city [0], gl.Route [0, i].city [1]].company_num [gl.IsCargo]--;
							gl.RouteSumOrg [gl.Route [0, i].city [1], gl.Route [0, i].city [0]].company_num [gl.IsCargo]--;
							if (gl.Route [0, i].cs == 4) {
								gl.RouteSumOrg [gl.Route [0, i].city [0], gl.Route [0, i].city [1]].company_num [gl.IsCargo]--;
								gl.RouteSumOrg [gl.Route [0, i].city [1], gl.Route [0, i].city [0]].company_num [gl.IsCargo]--;
								
								gl.RouteSum[0, gl.Route [0, i].city [0], gl.Route [0, i].city [1]].company_num [gl.IsCargo]--;
								gl.RouteSum[0, gl.Route [0, i].city [1], gl.Route [0, i].city [0]].company_num [gl.IsCargo]--;
							}
						} else if (changed_schedule > 0 && cur_schedule == 0) {
							gl.RouteSumOrg [gl.Route [0, i].city [0], gl.Route [0, i].city [1]].company_num [gl.IsCargo]++;
							gl.RouteSumOrg [gl.Route [0, i].city [1], gl.Route [0, i].city [0]].company_num [gl.IsCargo]++;
							if (gl.Route [0, i].cs == 4) {
								gl.RouteSumOrg [gl.Route [0, i].city [0], gl.Route [0, i].city [1]].company_num [gl.IsCargo]++;
								gl.RouteSumOrg [gl.Route [0, i].city [1], gl.Route [0, i].city [0]].company_num [gl.IsCargo]++;
								
								gl.RouteSum[0, gl.Route [0, i].city [0], gl.Route [0, i].city [1]].company_num [gl.IsCargo]++;
								gl.RouteSum[0, gl.Route [0, i].city [1], gl.Route [0, i].city [0]].company_num [gl.IsCargo]++;
							}
						}
						
						gl.RouteSumOrg [gl.Route [0, i].city [0], gl.Route [0, i].city [1]].schedule_num [gl.IsCargo] += changed_schedule - cur_schedule;
						gl.RouteSumOrg [gl.Route [0, i].city [1], gl.Route [0, i].city [0]].schedule_num [gl.IsCargo] += changed_schedule - cur_schedule;
						// Reads the old schedule, so the assignment below must stay last.
						gl.UserAirport [gl.Route [0, i].city [0], gl.Route [0, i].airport [0]].used_slot += changed_schedule - gl.Route [0, i].schedule;
						gl.UserAirport [gl.Route [0, i].city [1], gl.Route [0, i].airport [1]].used_slot += changed_schedule - gl.Route [0, i].schedule;
						gl.Route [0, i].schedule = changed_schedule;
					}
				}
				// Shown once after every route has been updated.
				showDelayMessageBox(1, 37);
			}
			else {
				gl.MessageAdd = string.Format ("[{0}]", content);
				showMessageBox (2, 15);
			}
			break;
		}
	}
}
