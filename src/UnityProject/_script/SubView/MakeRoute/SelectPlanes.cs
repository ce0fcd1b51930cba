/*
 * Drives the plane selection screen used both when creating a route and when changing the planes
 * on an existing one. InitData fills the shared gl route state and builds available_plane_list,
 * which maps each list row to a gl.Plane array index; Start then fills the detail pane, and the
 * Init coroutine builds a pool of 15 row objects that scrollViewDidScroll moves and renames as the
 * list scrolls. Row taps go through TabList and CheckPlane, which edit gl.SelectedPlanes and
 * refresh the detail pane, header and rows. In new-route mode Next passes the selection on to the
 * schedule and fare screen; in edit mode Back works out a schedule and fares and sends them to the
 * server, and on success ResponseFromServer writes them into the route, plane, airport-slot and
 * route-summary data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

using Etc.Classes.Lang;

public class SelectPlanes : NetworkObject {
	/// <summary>
	/// Tags the pending server request so ResponseFromServer knows how to read the reply;
	/// CHANGE_PLANE is the only request, set just before the call in Back.
	/// </summary>
	enum REQUEST { CHANGE_PLANE };

	/// <summary>
	/// Size of the row pool: only this many row objects exist however many planes are listed, and
	/// scrolling reuses them.
	/// </summary>
	private const int max_display_scroll_num = 15;
	/// <summary>
	/// Gap in pixels added to the row prefab's height to get the row pitch, scroll_item_distance.
	/// </summary>
	private const int ofs = 4;
	
	/// <summary>
	/// Each pooled row is named this prefix plus the data index it shows, e.g. "scroll_content_17";
	/// the number is parsed back out to find the row's data and the first visible index.
	/// </summary>
	string prefab_name = "scroll_content_";
	Etc.Classes.Lang.Lang lang_mgr = null;

	public RectTransform frame;
	public Image imageIcon;
	public Sprite[] spriteIcon = new Sprite[3];
	public Image imageEconomy;
	public Image imageBusiness;
	public Image imageFirst;
	public Image imagePayload;
	public Text textTitle;
	public Text textRoute;
	public Text textName;
	public Text textLeased;
	public Text textLifespanValue;
	public Text textSpeedValue;
	public Text textRangeValue;
	public Text textSatisfactionValue;
	public Text textFuelEfficiencyValue;
	public Text textTotalSeatsValue;
	public Text textEconomyValue;
	public Text textBusinessValue;
	public Text textFirstValue;
	public Text textUpgradeValue0;
	public Text textUpgradeValue1;
	public Sprite[] spriteStopOver = new Sprite[2];
	public Button buttonBack;
	public Button buttonNext;
	public Button buttonClose;
	public Button buttonHelp;
	public Button buttonView;
	public GameObject prefab_scroll_list;
	public GameObject scrolling_layer;
	public Sprite[] spriteCheckbox = new Sprite[2];
	public Sprite[] spritePayload = new Sprite[2];

	[HideInInspector] private int total_item_num = 0;
	/// <summary>
	/// Pooled rows in on-screen order from top to bottom; UpdateScrollList keeps that order as rows
	/// move.
	/// </summary>
	private List<GameObject> unit_list = null;
	/// <summary>
	/// Layer position captured in Init, used as the zero point when converting the scroll offset
	/// into a row index.
	/// </summary>
	private Vector3 begin_drag_position = Vector3.zero;

	/// <summary>
	/// Data index shown by the top pooled row, i.e. the number in unit_list[0]'s name.
	/// </summary>
	private int start_main_idx = 0;
	/// <summary>
	/// Set once ResetScrollList has placed the rows; until then UpdateScrollView does nothing.
	/// </summary>
	private bool is_init_complete = false;
	/// <summary>
	/// Row pitch in pixels, set in Init; while it is 0 scrollViewDidScroll returns early, so it
	/// also avoids a division by zero.
	/// </summary>
	private int scroll_item_distance = 0;

	/// <summary>
	/// Scratch value while filtering: 0 for a model with passenger classes, 1 for one without,
	/// compared against gl.IsCargo.
	/// </summary>
	private int plane_type = 0;
	private int available_planes = 0;
	/// <summary>
	/// True while the selection holds model 94; CheckPlane keeps that model from being mixed with
	/// other models.
	/// </summary>
	private bool selected_concorde = false;

	/// <summary>
	/// Whether at least one plane is selected; UpdateView enables the Next button from it.
	/// </summary>
	private bool check_plane = false;

	private GameObject model_plane = null;
	/// <summary>
	/// Data index of the highlighted row, which drives the detail pane and is saved by Next for the
	/// return trip.
	/// </summary>
	private int touched_idx = 0;

	/// <summary>
	/// Maps a list row to an index into gl.Plane; only the first available_planes entries are
	/// valid, and filling stops at 500.
	/// </summary>
	private int[] available_plane_list = new int[500];
	/// <summary>
	/// Fares per class worked out in Back and written into the route by ResponseFromServer, so Back
	/// must run before the reply arrives.
	/// </summary>
	private int[] class_fare = new int[3];

	/// <summary>
	/// Schedule worked out in Back and applied in ResponseFromServer after the server confirms.
	/// </summary>
	private int changed_schedule = 0;

	private bool check_change_selected_planes = false;
	/// <summary>
	/// Snapshot of gl.SelectedPlanes taken in InitData in edit mode; Back compares against it to
	/// tell whether the selection changed.
	/// </summary>
	private int[] past_selected_planes = new int[Gl.AIRPLANE_MAX_NUM];

	private REQUEST request_idx;

	/// <summary>
	/// InitData must run before UpdatePlaneInfo and UpdateView, because both read
	/// available_plane_list and the route cities it sets up.
	/// </summary>
	void Start() {
		lang_mgr = new Etc.Classes.Lang.Lang( "language", "makeroute_" +  gl.Language);

		textTitle.text = lang_mgr.getString( "airplane_selection");
		textLeased.text = lang_mgr.getString( "leased");

		gl.HelpNum = 3;

		// At tutorial step 23 the tutorial moves on, and closing or opening the plane view is
		// blocked so the player stays on the guided path.
		if ( gl.TutorialOn && gl.TutorialIdx == 23) {
			SceneLoader.tutorialMgr.Next();
			buttonClose.interactable = false;
			buttonView.interactable = false;
		}

		InitData();
		UpdatePlaneInfo( touched_idx);
		UpdateView();

		StartCoroutine( Init());
	}

	/// <summary>
	/// Waits a moment before reading rect sizes, presumably so the layout has been laid out and the
	/// prefab height used for the row pitch is real.
	/// </summary>
	IEnumerator Init() {
		yield return new WaitForSeconds( 0.01f);

		frame.anchoredPosition = new Vector2( 0.0f, -30.0f);

		unit_list = new List<GameObject> ();
		begin_drag_position = (scrolling_layer.GetComponent<RectTransform>().localPosition);
		// Row pitch is prefab height plus the gap; a 60 px row gives 64.
		scroll_item_distance = (int)prefab_scroll_list.GetComponent<RectTransform>().rect.height + ofs;
		// In new-route mode this restores the highlighted row and scroll offset that Next saved,
		// so coming back from the schedule screen returns to the same place.
		if ( gl.IsNewRoute) {
			touched_idx = gl.SaveSelectPlanesScrollStartIndex;
			scrolling_layer.gameObject.GetComponent<RectTransform>().localPosition = new Vector3( gl.SaveSelectPlanesScrollOffset.x, gl.SaveSelectPlanesScrollOffset.y, 0.0f);
		}

		InitScrollList();
		UpdateScrollView();
	}

	/// <summary>
	/// Sets up the route being worked on in gl and builds available_plane_list. In edit mode it
	/// loads the route's current planes and cities; in new-route mode it reserves the next route
	/// idx and either keeps the earlier selection (when MakeRouteChanged[0] is set by Next) or
	/// clears it.
	/// </summary>
	public void InitData() {
		selected_concorde = false;
		// Coming from route management: the route's plane_idx holds plane ids, with values above 0
		// meaning a filled slot; they are turned into gl.Plane array indexes and counted.
		if ( gl.IsNewRoute == false) {	// 노선 변경 화면에서 들어온 경우
			gl.SelectedPlaneNum = 0;
			for ( int i = 0; i < Gl.AIRPLANE_MAX_NUM; i++) {
				if ( gl.Route[0, gl.SelectedRoute].plane_idx[i] > 0) {
					gl.SelectedPlanes[i] = gl.getPlaneArrayIndex( gl.Route[0, gl.SelectedRoute].plane_idx[i]);
					if ( gl.Plane[0, gl.SelectedPlanes[i]].model == 94) {
						selected_concorde = true;
					}
					gl.SelectedPlaneNum++;
				} else {
					gl.SelectedPlanes[i] = -1;
				}
				// Keeps the starting selection so Back can tell whether anything changed.
				past_selected_planes[i] = gl.SelectedPlanes[i];
			}
			gl.IsCargo = gl.Route[0, gl.SelectedRoute].classify;
			// A stop_over of 0 is a direct route; 1 is the first leg of a stop-over pair, whose
			// final city is the next route's destination; any other value is the second leg, whose
			// origin is the previous route's origin. CityForRoute[2] is -1 when there is no third
			// city.
			if ( gl.Route[0, gl.SelectedRoute].stop_over == 0) {
				gl.CityForRoute[0] = gl.Route[0, gl.SelectedRoute].city[0];
				gl.CityForRoute[1] = gl.Route[0, gl.SelectedRoute].city[1];
				gl.CityForRoute[2] = -1;
				gl.AirportForRoute[0] = gl.Route[0, gl.SelectedRoute].airport[0];
				gl.AirportForRoute[1] = gl.Route[0, gl.SelectedRoute].airport[1];
				gl.AirportForRoute[2] = -1;
			} else if ( gl.Route[0, gl.SelectedRoute].stop_over == 1) {	// 뉴욕 - 파리 - 런던
				gl.CityForRoute[0] = gl.Route[0, gl.SelectedRoute].city[0];
				gl.CityForRoute[1] = gl.Route[0, gl.SelectedRoute].city[1];
				gl.CityForRoute[2] = gl.Route[0, gl.SelectedRoute + 1].city[1];
				gl.AirportForRoute[0] = gl.Route[0, gl.SelectedRoute].airport[0];
				gl.AirportForRoute[1] = gl.Route[0, gl.SelectedRoute].airport[1];
				gl.AirportForRoute[2] = gl.Route[0, gl.SelectedRoute + 1].airport[1];
			} else {	// 파일 스탑 오버의 후자
				gl.CityForRoute[0] = gl.Route[0, gl.SelectedRoute - 1].city[0];
				gl.CityForRoute[1] = gl.Route[0, gl.SelectedRoute].city[0];
				gl.CityForRoute[2] = gl.Route[0, gl.SelectedRoute].city[1];
				gl.AirportForRoute[0] = gl.Route[0, gl.SelectedRoute - 1].airport[0];
				gl.AirportForRoute[1] = gl.Route[0, gl.SelectedRoute].airport[0];
				gl.AirportForRoute[2] = gl.Route[0, gl.SelectedRoute].airport[1];
			}
		} else {	// 새로운 노선을 생성하는 화면에서 들어온 경우
			// The new route's idx is one more than the last route's, or 1 for the first route.
			if ( gl.RouteNum[0] == 0) {
				gl.Route[0, gl.RouteNum[0]].idx = 1;
			} else {
				gl.Route[0, gl.RouteNum[0]].idx = gl.Route[0, gl.RouteNum[0] - 1].idx + 1;
			}
			gl.SelectedRoute = gl.RouteNum[0];

			// MakeRouteChanged[0] is set by Next, meaning the user came back from the schedule
			// screen and the selection in gl.SelectedPlanes is kept.
			if ( gl.MakeRouteChanged[0]) {
				check_plane = true;
			} else {
				gl.SelectedPlaneNum = 0;
				check_plane = false;
				for ( int j = 0; j < Gl.AIRPLANE_MAX_NUM; j++) {
					gl.SelectedPlanes[j] = -1;
				}
			}
		}

		// Lists the planes already assigned to this route first, so they stay visible and can be
		// deselected; only planes matching the route's cargo or passenger type are taken.
		for ( int j = 0; j < gl.PlaneNum[0]; j++) {
			if ( gl.Plane[0, j].route_idx == gl.Route[0, gl.SelectedRoute].idx) {
				if ( gl.PlaneInfo[gl.Plane[0, j].model].classnum > 0) {
					plane_type = 0;
				} else {
					plane_type = 1;
				}
				if ( plane_type == gl.IsCargo) {
					available_plane_list[available_planes] = j;
					available_planes++;
					if ( available_planes == Gl.AIRPLANE_MAX_NUM) {
						break;
					}
				}
			}
		}

		// Required range is the longer leg; for example legs of 5000 and 7000 km give 7000.
		int distance = gl.GetDistance( gl.CityForRoute[0], gl.CityForRoute[1]);
		if ( gl.CityForRoute[2] > -1 && distance < gl.GetDistance( gl.CityForRoute[1], gl.CityForRoute[2])) {
			distance = gl.GetDistance( gl.CityForRoute[1], gl.CityForRoute[2]);
		}

		// Then adds free planes: enough range for the longest leg, on no route (route_idx -1),
		// order_status 0 and lifetime left.
		for ( int i = 0; i < gl.PlaneNum[0]; i++) {
			if ( gl.Plane[0, i].flight_range >= distance && gl.Plane[0, i].route_idx == -1 && gl.Plane[0, i].order_status == 0 && gl.Plane[0, i].lifetime_left > 0) {
				// On a three-city route, models whose catalog range is under 9800 are skipped even
				// if this plane's own range passes.
				if ( gl.CityForRoute[2] > -1 && gl.PlaneInfo[gl.Plane[0, i].model].flight_range < 9800) {
					continue;
				}
				if ( gl.PlaneInfo[gl.Plane[0, i].model].classnum > 0) {
					plane_type = 0;
				} else {
					plane_type = 1;
				}
				if ( plane_type == gl.IsCargo) {
					available_plane_list[available_planes] = i;
					available_planes++;
					if ( available_planes == 500) {
						break;
					}
				}
			}
		}

		// The row count used for the scroll content height and for hiding unused pooled rows.
		total_item_num = available_planes;
	}
	
	/// <summary>
	/// Builds the pool of 15 rows. Tapping a row calls TabList to highlight it; its ButtonCheck
	/// child calls CheckPlane to toggle selection.
	/// </summary>
	void InitScrollList() {
		if ( prefab_scroll_list == null) {
			return;
		}
		for ( int i = 0; i < max_display_scroll_num; i++) {
			GameObject iter = Instantiate( prefab_scroll_list);
			iter.GetComponent<Button>().onClick.AddListener( TabList);
			iter.transform.FindChild( "ButtonCheck").GetComponent<Button>().onClick.AddListener( CheckPlane);
			iter.SetActive( true);
			unit_list.Add( iter);
		}

		ResetScrollList();
	}

	/// <summary>
	/// Sizes the scroll content to fit every item, e.g. 20 items at a 64 px pitch is 1280 px tall,
	/// then stacks the pooled rows one pitch apart from the top and names them 0 to 14.
	/// </summary>
	void ResetScrollList() {
		RectTransform rc_frame = scrolling_layer.gameObject.GetComponent<RectTransform>();
		rc_frame.sizeDelta = new Vector2( rc_frame.rect.width, total_item_num * scroll_item_distance);

		Vector3 o_position = scrolling_layer.GetComponent<RectTransform>().position;
		int offset_count = 0;
		foreach ( GameObject iter in unit_list) {
			iter.name = prefab_name + offset_count;
			iter.transform.SetParent( scrolling_layer.transform);

			RectTransform rc = iter.GetComponent<RectTransform>();
			rc.localScale = Vector3.one;
			// Setting the world position first lines the row up with the layer origin; the next
			// line then steps it down by its offset in local space.
			rc.position = o_position;
			rc.localPosition = new Vector3( rc.localPosition.x, rc.localPosition.y - offset_count*scroll_item_distance, 0.0f);

			offset_count++;
		}
		
		// Only now can UpdateScrollView use the rows, since their names carry valid indexes.
		is_init_complete = true;
	}

	/// <summary>
	/// Moves one pooled row from one end of the list to the other. With (0, 14) the top row goes
	/// one pitch below the bottom row and its index rises by 15, e.g. "scroll_content_0" becomes
	/// "scroll_content_15"; with (14, 0) the bottom row goes one pitch above the top row and its
	/// index drops by 15. Equal indexes do nothing.
	/// </summary>
	void UpdateScrollList(int first_idx, int last_idx) {
		int direction = 0;
		if ( first_idx < last_idx) {
			direction = 1;
		} else if ( first_idx > last_idx) {
			direction = -1;
		} else {
			return;
		}

		// unit 중에 맨위에 있는 것의 위치는 유지한 상태에서 이름을 업데이트 한다.
		Vector3 last_position = unit_list[last_idx].GetComponent<RectTransform>().localPosition;
		// Direction 1 places the row below the last row (smaller y); -1 places it above.
		unit_list[first_idx].GetComponent<RectTransform>().localPosition = new Vector3( last_position.x, last_position.y - (direction)*scroll_item_distance, 0.0f);

		// 문자열로 된 이름에서 인덱스 부분을 제거하고 비교시에 활용하기 위해서 int 값으로 변경한다.
		string changed_first_name = unit_list[first_idx].transform.name;
		int i_changed_first_name = int.Parse( changed_first_name.Replace( prefab_name, string.Empty));
		int i_changed_last_name = i_changed_first_name + direction*max_display_scroll_num;;

		// 이름을 모든 작업이 끝난 후에 변경한다.
		unit_list[first_idx].transform.name = prefab_name + i_changed_last_name;

		// list 자체의 순서도 변경한다.
		GameObject temp = unit_list[first_idx];
		// Keeps unit_list in on-screen order so unit_list[0] is always the top row.
		unit_list.RemoveAt( first_idx);
		if ( first_idx < last_idx) {
			unit_list.Add( temp);
		} else {
			unit_list.Insert( 0, temp);
		}

		// Refreshes the contents of every row, so the moved row shows the data for its new index.
		UpdateScrollView();
	}

	/// <summary>
	/// Scroll callback that recycles rows to follow the scroll offset. The offset over the pitch
	/// gives the row index at the top; for example, an offset of 200 at a 64 px pitch gives 3.125,
	/// and with start_main_idx 0 that moves three rows from top to bottom.
	/// </summary>
	public void scrollViewDidScroll() {
		if ( scroll_item_distance == 0) {
			return;
		}
		Vector3 position = scrolling_layer.GetComponent<RectTransform>().localPosition;
		float current_idx = (begin_drag_position.y + position.y) / scroll_item_distance;
		// Scrolling down only recycles while rows remain below the pool, and only once the view is
		// more than one row past start_main_idx.
		if ( start_main_idx + max_display_scroll_num < total_item_num && current_idx > start_main_idx + 1) {
			int repeat_num = (int)current_idx - start_main_idx;
			for ( int i = 0; i < repeat_num; i++) {
				UpdateScrollList( 0, max_display_scroll_num-1);
				start_main_idx = int.Parse( unit_list[0].transform.name.Replace( prefab_name, string.Empty));
				// Stops when the pool already covers the last item, so no row is given an index
				// past the list.
				if ( start_main_idx + max_display_scroll_num >= total_item_num) {
					break;
				}
			}
		} else if ( start_main_idx > 0 && current_idx < start_main_idx) {
			int repeat_num = start_main_idx - (int)current_idx;
			for ( int i = 0; i < repeat_num; i++) {
				UpdateScrollList( max_display_scroll_num-1, 0);
				start_main_idx = int.Parse( unit_list[0].transform.name.Replace( prefab_name, string.Empty));
				if ( start_main_idx <= 0) {
					break;
				}
			}
		}
	}

	/// <summary>
	/// Fills each pooled row from the index in its name: rows past total_item_num are hidden, the
	/// highlighted row gets an opaque background, and the checkbox sprite shows whether that plane
	/// is in gl.SelectedPlanes.
	/// </summary>
	public void UpdateScrollView() {
		if ( !is_init_complete) {
			return;
		}
		foreach ( GameObject iter in unit_list) {
			SelectPlanesUnit spu_iter = iter.GetComponent<SelectPlanesUnit>();
			if ( gl != null) {
				int offset_count = int.Parse( iter.transform.name.Replace( prefab_name, string.Empty));
				if ( offset_count < total_item_num) {
					iter.SetActive( true);
					if ( touched_idx == offset_count) {
						spu_iter.imageBg.color = new Color32(255, 255, 255, 255);
					} else {
						spu_iter.imageBg.color = new Color32(255, 255, 255, 0);
					}

					spu_iter.textModel.text = gl.PlaneInfo[gl.Plane[0, available_plane_list[offset_count]].model].name;
					if ( CheckPlaneSelected( offset_count) == true) {
						spu_iter.buttonCheck.GetComponent<Image>().sprite = spriteCheckbox[1];
					} else {
						spu_iter.buttonCheck.GetComponent<Image>().sprite = spriteCheckbox[0];
					}
				} else {
					iter.SetActive( false);
				}
			}
		}
	}

	/// <summary>
	/// Refreshes the header and buttons: plane name, the route text with two or three cities, and
	/// the icon (index 2 when there is a stop-over, else by cargo type). New-route mode shows Close
	/// and Next, edit mode shows Back.
	/// </summary>
	public void UpdateView() {
		textName.text = gl.PlaneInfo[gl.Plane[0, available_plane_list[touched_idx]].model].name;
		textRoute.gameObject.SetActive( true);
		if ( gl.CityForRoute[2] == -1) {
 			imageIcon.sprite = spriteIcon[gl.IsCargo];
			textRoute.text = gl.City[gl.CityForRoute[0]].name + " - " + gl.City[gl.CityForRoute[1]].name;
		} else {
			imageIcon.sprite = spriteIcon[2];
			textRoute.text = gl.City[gl.CityForRoute[0]].name + " - " + gl.City[gl.CityForRoute[1]].name + " - " + gl.City[gl.CityForRoute[2]].name;
		}
		if ( !gl.IsNewRoute) {
			SetGui.SetButtonDisable( buttonNext);
			buttonClose.gameObject.SetActive( false);
			buttonNext.gameObject.SetActive( false);
			buttonBack.gameObject.SetActive( true);
		} else {
			SetGui.SetButtonEnable( buttonNext);
			buttonNext.gameObject.SetActive( true);
			buttonClose.gameObject.SetActive( true);
			buttonBack.gameObject.SetActive( false);
		}
		// Cargo routes have no passenger classes, so the per-class seat widgets are hidden and the
		// payload sprite is shown.
		if ( gl.IsCargo == 1) {
			imagePayload.sprite = spritePayload[1];
			imageEconomy.gameObject.SetActive( false);
			imageBusiness.gameObject.SetActive( false);
			imageFirst.gameObject.SetActive( false);
			textEconomyValue.gameObject.SetActive( false);
			textBusinessValue.gameObject.SetActive( false);
			textFirstValue.gameObject.SetActive( false);
		}
		// Runs last, so the final enabled state of Next depends only on whether any plane is
		// selected, whatever the mode branch set above.
		if ( check_plane) {
			SetGui.SetButtonEnable( buttonNext);
		}
		else {
			SetGui.SetButtonDisable( buttonNext);
		}
	}

	/// <summary>
	/// Fills the detail pane for list row idx; out-of-range indexes skip the details. After
	/// filling, it tells the ModelPlane child to load its model, or clears every field when the
	/// list is empty.
	/// </summary>
	void UpdatePlaneInfo( int idx) {
		if ( idx < available_planes && idx >= 0) {
			if ( gl.Plane[0, available_plane_list[idx]].lifetime_left <= 0) {
				// Lifetime is stored in months: 30 shows as "2 Year 6 Mon".
				textLifespanValue.text = gl.Plane[0, available_plane_list[idx]].lifetime_left / 12 + " Year " + gl.Plane[0, available_plane_list[idx]].lifetime_left % 12 + " Mon";
				textLifespanValue.color = gl.Red;
			} else {
				textLifespanValue.text = gl.Plane[0, available_plane_list[idx]].lifetime_left / 12 + " Year " + gl.Plane[0, available_plane_list[idx]].lifetime_left % 12 + " Mon";
				textLifespanValue.color = Color.white;
			}

			// A plane value of 0 marks it as leased.
			if ( gl.Plane[0, available_plane_list[idx]].value == 0) {
				textLeased.gameObject.SetActive( true);
			} else {
				textLeased.gameObject.SetActive( false);
			}

			textSpeedValue.text = string.Format("{0:0.00}", gl.Plane[0, available_plane_list[idx]].speed) + " mach";
			if ( gl.DistanceUnits == 0) {
				textRangeValue.text = Currency.currency(gl.Plane[0, available_plane_list[idx]].flight_range) + "km";
			} else {
				textRangeValue.text = Currency.currency(gl.Kilometers2Miles(gl.Plane[0, available_plane_list[idx]].flight_range)) + "mi";
			}
			// Satisfaction is kept at ten times the percent; 875 shows as "87%".
			textSatisfactionValue.text = gl.Plane[0, available_plane_list[idx]].satisfaction / 10 + "%";
			textFuelEfficiencyValue.text = "" + string.Format("{0:0.0}", gl.Plane[0, available_plane_list[idx]].fuel_efficiency);
			
			// Passenger planes show total and per-class seats; cargo planes show the model's max
			// payload in the seats field.
			if ( gl.IsCargo == 0) {
				int total_seats = gl.Plane[0, available_plane_list[idx]].seat_num[(int)Gl.UserClass.ECONOMY] + gl.Plane[0, available_plane_list[idx]].seat_num[(int)Gl.UserClass.BUSINESS] + gl.Plane[0, available_plane_list[idx]].seat_num[(int)Gl.UserClass.FIRST];
				textTotalSeatsValue.text = "" + total_seats;
				textEconomyValue.text = "" + gl.Plane[0, available_plane_list[idx]].seat_num[(int)Gl.UserClass.ECONOMY];
				textBusinessValue.text = "" + gl.Plane[0, available_plane_list[idx]].seat_num[(int)Gl.UserClass.BUSINESS];
				textFirstValue.text = "" + gl.Plane[0, available_plane_list[idx]].seat_num[(int)Gl.UserClass.FIRST];
			} else {
				textTotalSeatsValue.text = "" + gl.PlaneInfo[gl.Plane[0, available_plane_list[idx]].model].max_payload;
			}

			// Engine levels 1 to 3 map to their upgrade labels; when there is also a coating, a
			// comma is appended and the coating label goes on the second line.
			if ( gl.Plane[0, available_plane_list[idx]].engine == 0 && gl.Plane[0, available_plane_list[idx]].coating == 0) {
				textUpgradeValue0.text = lang_mgr.getString( "no");
				textUpgradeValue1.text = string.Empty;
			} else if ( gl.Plane[0, available_plane_list[idx]].engine > 0) {
				if ( gl.Plane[0, available_plane_list[idx]].engine == 1) {
					textUpgradeValue0.text = lang_mgr.getString( "fuel_efficient");
				} else if ( gl.Plane[0, available_plane_list[idx]].engine == 2) {
					textUpgradeValue0.text = lang_mgr.getString( "power_up");
				} else if ( gl.Plane[0, available_plane_list[idx]].engine == 3) {
					textUpgradeValue0.text = lang_mgr.getString( "super");
				}
				if ( gl.Plane[0, available_plane_list[idx]].coating > 0) {
					textUpgradeValue0.text = textUpgradeValue0.text + ",";
					textUpgradeValue1.text = lang_mgr.getString( "coating");
				} else {
					textUpgradeValue1.text = string.Empty;
				}
			} else {
				textUpgradeValue0.text = lang_mgr.getString( "coating");
			}
			// Uses touched_idx rather than idx; every caller passes touched_idx, so both point at
			// the same plane.
			gl.SelectedPlaneIndex = available_plane_list[touched_idx];
		}
		if ( total_item_num > 0) {
			// SendMessage with DontRequireReceiver does not fail if the child has no
			// LoadModelPlane handler.
			transform.FindChild( "ModelPlane").SendMessage( "LoadModelPlane", SendMessageOptions.DontRequireReceiver);
		} else {
			textLifespanValue.text = string.Empty;
			textSpeedValue.text = string.Empty;
			textRangeValue.text = string.Empty;
			textSatisfactionValue.text = string.Empty;
			textFuelEfficiencyValue.text = string.Empty;
			textTotalSeatsValue.text = string.Empty;
			textEconomyValue.text = string.Empty;
			textBusinessValue.text = string.Empty;
			textFirstValue.text = string.Empty;
			textUpgradeValue0.text = string.Empty;
			textUpgradeValue1.text = string.Empty;
			textLeased.text = string.Empty;
		}
	}

	/// <summary>
	/// Searches gl.SelectedPlanes for the gl.Plane index behind list row list_idx; the empty slots
	/// hold -1 and so never match.
	/// </summary>
	bool CheckPlaneSelected( int list_idx) {
		bool check = false;

		for ( int i = 0; i < Gl.AIRPLANE_MAX_NUM; i++) {
			if ( gl.SelectedPlanes[i] == available_plane_list[list_idx]) {
				check = true;
				break;
			}
		}

		return check;
	}

	/// <summary>
	/// Removes the plane behind list_idx from gl.SelectedPlanes and shifts later entries left,
	/// keeping the selected entries packed at the front with -1 at the end; the caller decrements
	/// gl.SelectedPlaneNum. CheckPlane only calls it after CheckPlaneSelected has found the plane.
	/// </summary>
	void RemoveSelectPlanes( int list_idx) {
		int idx = 0;
		for ( int i = 0; i < Gl.AIRPLANE_MAX_NUM; i++) {
			if ( gl.SelectedPlanes[i] == available_plane_list[list_idx]) {
				idx = i;
				break;
			}
		}

		for ( int i = idx; i < Gl.AIRPLANE_MAX_NUM-1; i++) {
			gl.SelectedPlanes[i] = gl.SelectedPlanes[i + 1];
		}

		gl.SelectedPlanes[Gl.AIRPLANE_MAX_NUM-1] = -1;
	}

	/// <summary>
	/// Toggles selection for the row whose checkbox was tapped. Outside the tutorial it always
	/// runs; inside, only at step 24, which it then moves past.
	/// </summary>
	void CheckPlane() {
		if ( !gl.TutorialOn || gl.TutorialIdx == 24) {
			GameObject eventCurrentSelected = EventSystem.current.currentSelectedGameObject;
			// The tapped checkbox is a child of the row, so the row index comes from the parent's
			// name.
			touched_idx = int.Parse( eventCurrentSelected.transform.parent.gameObject.name.Replace( prefab_name, string.Empty));

			// Adding needs a free slot. Model 94 and other models are never mixed: picking one
			// kind while the other is selected clears the selection first, with a message if
			// anything was dropped.
			if ( !CheckPlaneSelected( touched_idx) && gl.SelectedPlaneNum < Gl.AIRPLANE_MAX_NUM) {
				gl.PlaySound_ClickButton();
				if ( !selected_concorde) {
					if ( gl.Plane[0, available_plane_list[touched_idx]].model == 94) {
						if ( gl.SelectedPlaneNum != 0) {
							showMessageBox( 1, 102);
						}
						for ( int i = 0; i < Gl.AIRPLANE_MAX_NUM; i++) {
							gl.SelectedPlanes[i] = -1;
						}
						gl.SelectedPlaneNum = 0;
						selected_concorde = true;
					}
				} else {
					if ( gl.Plane[0, available_plane_list[touched_idx]].model != 94) {
						if ( gl.SelectedPlaneNum != 0) {
							showMessageBox( 1, 103);
						}
						for ( int i = 0; i < Gl.AIRPLANE_MAX_NUM; i++) {
							gl.SelectedPlanes[i] = -1;
						}
						gl.SelectedPlaneNum = 0;
						selected_concorde = false;
					}
				}
		
				// Appending at position SelectedPlaneNum works because RemoveSelectPlanes keeps
				// the selected entries packed at the front.
				gl.SelectedPlanes[gl.SelectedPlaneNum] = available_plane_list[touched_idx];
				gl.SelectedPlaneNum++;
				
				check_plane = true;
			} else if ( CheckPlaneSelected( touched_idx)) {
				gl.PlaySound_ClickButton();
			
				RemoveSelectPlanes( touched_idx);
				gl.SelectedPlaneNum--;
		
				if ( gl.SelectedPlaneNum == 0) {
					check_plane = false;
				}
			}
			UpdatePlaneInfo( touched_idx);
			UpdateView();
			UpdateScrollView();

			if ( gl.TutorialOn && gl.TutorialIdx == 24) {
				SceneLoader.tutorialMgr.Next();
			}
		}
	}

	/// <summary>
	/// Saved so Init can restore the scroll position when this screen is opened again for the same
	/// new route.
	/// </summary>
	void SaveScrollOffset() {
		gl.SaveSelectPlanesScrollOffset = scrolling_layer.GetComponent<RectTransform>().localPosition;
	}

	/// <summary>
	/// In new-route mode it returns to the route creation screen. In edit mode it compares the
	/// selection with the route; if it changed, it works out the new schedule and fares and sends
	/// them to the server, and the screen stays open until ResponseFromServer handles the reply.
	/// </summary>
	public void Back() {
		if ( gl.IsNewRoute) {
			gl.PlaySound_BackButton();

			GameObject popupVC = Resources.Load<GameObject>( "SubView/MakeRoute/MakeRouteVC");
			Instantiate( popupVC);

			Destroy( gameObject.transform.parent.gameObject);
		} else {
			gl.IsSeatConfigurationFromPlaneDetail = false;

			// Turns selected gl.Plane array indexes into plane ids, the form stored in the route's
			// plane_idx, with -1 for empty slots.
			int[] new_plane_idx = new int[Gl.AIRPLANE_MAX_NUM];
			for ( int i = 0; i < Gl.AIRPLANE_MAX_NUM; i++) {
				if ( gl.SelectedPlanes[i] >= 0) {
					new_plane_idx[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].idx;
				} else {
					new_plane_idx[i] = -1;
				}
			}

			int changePlaneFlag = 0;
			for ( int i = 0; i < Gl.AIRPLANE_MAX_NUM; i++) {
				if ( new_plane_idx[i] != gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i]) {
					changePlaneFlag = 1;
				}
			}

			int total_max_schedule = 0;
			int[] slot_num = new int[3];
			int remain_slot_num = 0;

			// Free slots at each airport are owned minus used; the route can use only the smaller
			// of the two endpoint values.
			slot_num[0] = gl.UserAirport[gl.CityForRoute[0], gl.AirportForRoute[0]].owned_slot - gl.UserAirport[gl.CityForRoute[0], gl.AirportForRoute[0]].used_slot;
			slot_num[1] = gl.UserAirport[gl.CityForRoute[1], gl.AirportForRoute[1]].owned_slot - gl.UserAirport[gl.CityForRoute[1], gl.AirportForRoute[1]].used_slot;
			if ( slot_num[0] < slot_num[1]) {
				remain_slot_num = slot_num[0];
			} else {
				remain_slot_num = slot_num[1];
			}

			// Sums the most flights each selected plane can fly on these cities at its speed;
			// stop-over routes use the three-city variant for the leg pair.
			if ( gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 0) { // 왕복 운항
				for ( int i = 0; i < Gl.AIRPLANE_MAX_NUM; i++) {
					if ( gl.SelectedPlanes[i] >= 0) {
						total_max_schedule += gl.GetMaxSchedule( gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].speed);
					}
				}
			} else {	// 스탑 오버 운항
				// With a stop-over the third airport also limits the free slots, and the middle
				// airport is counted twice, so half of its free slots is the cap; for example,
				// free slots 10, 8 and 6 give min 8, then 6, then 8 < 12 makes it 4.
				slot_num[2] = gl.UserAirport[gl.CityForRoute[2], gl.AirportForRoute[2]].owned_slot - gl.UserAirport[gl.CityForRoute[2], gl.AirportForRoute[2]].used_slot;
				if ( slot_num[2] < remain_slot_num) {
					remain_slot_num = slot_num[2];
				}
				if ( slot_num[1] < remain_slot_num*2) {
					remain_slot_num = slot_num[1]/2;
				}

				if ( gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 1) {
					for ( int i = 0; i < Gl.AIRPLANE_MAX_NUM; i++) {
						if ( gl.SelectedPlanes[i] >= 0) {
							total_max_schedule += gl.GetMaxScheduleStopOver( gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Route[gl.CompanyIndex, gl.SelectedRoute+1].city[1], gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].speed);
						}
					}
				} else {
					for ( int i = 0; i < Gl.AIRPLANE_MAX_NUM; i++) {
						if ( gl.SelectedPlanes[i] >= 0) {
							total_max_schedule += gl.GetMaxScheduleStopOver( gl.Route[gl.CompanyIndex, gl.SelectedRoute-1].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].speed);
						}
					}
				}
			}
			
			if ( !gl.IsNewRoute) {
				// Always true in this branch; the route's current schedule is added back because
				// those slots are already its own.
				remain_slot_num += gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;
			}

			check_change_selected_planes = false;
			for ( int i = 0; i < Gl.AIRPLANE_MAX_NUM; i++) {
				if ( past_selected_planes[i] != gl.SelectedPlanes[i]) {
					check_change_selected_planes = true;
					break;
				}
			}

			// Only a changed selection sets a new schedule, the smaller of the free slots and the
			// planes' capacity; otherwise the current schedule is kept.
			if ( check_change_selected_planes) {
				if ( remain_slot_num < total_max_schedule) {
					changed_schedule = remain_slot_num;
				} else {
					changed_schedule = total_max_schedule;
				}
			} else {
				changed_schedule = gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;
			}
			bool[] check_seat = new bool[3];		//항공기가 클래스 별로 최소 한개이상의 시트를 가지는지
			int basic_fare;
			basic_fare = gl.GetBasicFare( gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.IsCargo);
	
			// The basic fare is tripled when the first selected plane is model 94; a basic fare of
			// 100 becomes 300.
			if ( gl.SelectedPlanes[0] >= 0 && gl.Plane[0, gl.SelectedPlanes[0]].model == 94)
				basic_fare *=3;	//For conocorde
	
			for ( int i = 0; i < 3; i++) {
				check_seat[i] = false;
				class_fare[i] = 0;
			}
	
			// A class counts as offered if any selected plane has at least one seat in it; classes
			// with no seats get a fare of 0.
			for ( int j = 0; j < 3; j++) {
				for ( int i = 0; i < Gl.AIRPLANE_MAX_NUM; i++) {
					if ( check_seat[j] == true) {
						break;
					}
					if ( (gl.SelectedPlanes[i] >= 0) && (gl.Plane[0, gl.SelectedPlanes[i]].seat_num[j] > 0))
						check_seat[j] = true;
				}
			}
	
			// Each class uses the route's current fare if set, otherwise the stored RoutePre fare,
			// otherwise a default from the basic fare: 1x economy, 2.5x business, 5x first; a
			// basic 300 gives 300, 750 and 1500.
			if ( check_seat[(int)Gl.UserClass.ECONOMY]) {
				if (gl.Route[0, gl.SelectedRoute].fare[(int)Gl.UserClass.ECONOMY] == 0) {	//fare가 변화한 적이 없으면 error 방지용
					if (gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[(int)Gl.UserClass.ECONOMY] == 0) {	//주변정보를 통해 fare 계산
						class_fare[(int)Gl.UserClass.ECONOMY] = basic_fare;
					} else {
						class_fare[(int)Gl.UserClass.ECONOMY] = gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[(int)Gl.UserClass.ECONOMY];
					}
				} else {
					class_fare[(int)Gl.UserClass.ECONOMY] = gl.Route[0, gl.SelectedRoute].fare[(int)Gl.UserClass.ECONOMY];
				}
			} else {
				class_fare[(int)Gl.UserClass.ECONOMY] = 0;
			}

			if ( check_seat[(int)Gl.UserClass.BUSINESS]) {
				if (gl.Route[0, gl.SelectedRoute].fare[(int)Gl.UserClass.BUSINESS] == 0) {	//fare가 변화한 적이 없으면 error 방지용
					if (gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[(int)Gl.UserClass.BUSINESS] == 0) {	//주변정보를 통해 fare 계산
						class_fare[(int)Gl.UserClass.BUSINESS] = (int)(basic_fare * 2.5f);
					} else {
						class_fare[(int)Gl.UserClass.BUSINESS] = gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[(int)Gl.UserClass.BUSINESS];
					}
				} else {
					class_fare[(int)Gl.UserClass.BUSINESS] = gl.Route[0, gl.SelectedRoute].fare[(int)Gl.UserClass.BUSINESS];
				}
			} else {
				class_fare[(int)Gl.UserClass.BUSINESS] = 0;
			}
			
			if ( check_seat[(int)Gl.UserClass.FIRST]) {
				if (gl.Route[0, gl.SelectedRoute].fare[(int)Gl.UserClass.FIRST] == 0) {
					if (gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[(int)Gl.UserClass.FIRST] == 0) {
						class_fare[(int)Gl.UserClass.FIRST] = basic_fare * 5; // default fare = 500% of economy
					} else {
						class_fare[(int)Gl.UserClass.FIRST] = gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[(int)Gl.UserClass.FIRST];
					}
				} else {
					class_fare[(int)Gl.UserClass.FIRST] = gl.Route[0, gl.SelectedRoute].fare[(int)Gl.UserClass.FIRST];
				}
			} else {
				class_fare[(int)Gl.UserClass.FIRST] = 0;
			}

			// Sends twelve fields separated by a backtick and a space: route idx, five plane ids,
			// schedule, three class fares, user ID and password. If the plane ids match the
			// route's, no request is made and the screen goes straight back to route management.
			if ( changePlaneFlag == 1) {
				string data = string.Format( "{0}` {1}` {2}` {3}` {4}` {5}` {6}` {7}` {8}` {9}` {10}` {11}",
					gl.Route[gl.CompanyIndex, gl.SelectedRoute].idx,
					new_plane_idx[0],
					new_plane_idx[1],
					new_plane_idx[2],
					new_plane_idx[3],
					new_plane_idx[4],
					changed_schedule,
					class_fare[(int)Gl.UserClass.ECONOMY],
					class_fare[(int)Gl.UserClass.BUSINESS],
					class_fare[(int)Gl.UserClass.FIRST],
					gl.UserID,
					gl.Passwd
				);
				request_idx = REQUEST.CHANGE_PLANE;
				RequestToServer( "route/change_plane_1.php", data);
			} else {
				gl.PlaySound_BackButton();

				GameObject prefabVC = Resources.Load<GameObject>( "SubView/MakeRoute/RouteManagementVC");
				GameObject instantiatedVC = Instantiate( prefabVC);
				// The route management screen is placed under the GameMain-tagged object before
				// this screen's parent is destroyed.
				instantiatedVC.transform.SetParent( GameObject.FindWithTag( "GameMain").GetComponent<Transform>());
				instantiatedVC = null;

				Destroy( gameObject.transform.parent.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Keeps the selection for the schedule and fare screen: MakeRouteChanged[0] tells InitData to
	/// keep it on return, and the highlighted row and scroll offset are saved for Init.
	/// </summary>
	public void Next() {
		gl.PlaySound_OpeningPage();
		gl.IsSeatConfigurationFromPlaneDetail = false;
		gl.MakeRouteChanged[0] = true;
		gl.SaveSelectPlanesScrollStartIndex = touched_idx;
		SaveScrollOffset();

		GameObject prefabVC = Resources.Load<GameObject>( "SubView/MakeRoute/ScheduleFareVC");
		Instantiate( prefabVC);

		Destroy( gameObject.transform.parent.gameObject);
	}
	
	/// <summary>
	/// Not allowed during the tutorial. It clears the MakeRouteChanged flags so a later visit
	/// starts with an empty selection, then asks for confirmation; closeMessageYes destroys the
	/// screen.
	/// </summary>
	public void Close() {
		if ( gl.TutorialOn == true) {
			return;
		}
		for ( int i = 0; i < Gl.AIRPLANE_MAX_NUM; i++) {
			gl.MakeRouteChanged[i] = false;
		}

		showMessageBox( 3, 191);
	}
	
	public void Help() {
		gl.PlaySound_HelpButton();
		GameObject help_vc = Resources.Load<GameObject>( "SubView/HelpVC");
		Instantiate( help_vc);
	}

	public void PlaneDetail() {
		gl.PlaySound_OpeningPage();

		gl.IsPlaneDetailFromSelectPlanes = true;
		GameObject prefabVC = Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC");
		Instantiate(prefabVC);
		
		Destroy(gameObject.transform.parent.gameObject);
	}

	/// <summary>
	/// The tapped row's own name holds its data index; it becomes the highlighted row and the
	/// detail pane follows it.
	/// </summary>
	void TabList() {
		gl.PlaySound_ClickButton();
		GameObject eventCurrentSelected = EventSystem.current.currentSelectedGameObject;
		touched_idx = int.Parse( eventCurrentSelected.gameObject.name.Replace( prefab_name, string.Empty));

		UpdatePlaneInfo( touched_idx);
		UpdateView();
		UpdateScrollView();
	}
	
	protected override void closeMessageYes() {
		base.closeMessageYes();
	
		Destroy( gameObject.transform.parent.gameObject);
	}

	/// <summary>
	/// On "change_plane_ok" it applies the change worked out in Back to the local data; any other
	/// reply is shown as an error message with the reply text.
	/// </summary>
	protected override void ResponseFromServer (string content) {
		if ( request_idx == REQUEST.CHANGE_PLANE) {
			if ( content.Equals( "change_plane_ok")) {
				int returnIdx = 0;
				// A stop-over route is a pair of route entries: the first leg (stop_over 1) pairs
				// with the next entry, the second leg with the previous one, and both get the same
				// planes and schedule.
				if ( gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 1) {
					returnIdx = gl.SelectedRoute + 1;
				} else if ( gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over > 1) {
					returnIdx = gl.SelectedRoute - 1;
				}
				// Old planes are released (route_idx -1) before the new ones are assigned, so a
				// plane kept on the route ends up assigned again.
				for ( int i = 0; i < Gl.AIRPLANE_MAX_NUM; i++) {
					if ( gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i] > 0) {
						gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex( gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i])].route_idx = -1;
					}
				}
				for ( int i = 0; i < Gl.AIRPLANE_MAX_NUM; i++) {
					if ( gl.SelectedPlanes[i] >= 0) {
						gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].idx;
						gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].route_idx = gl.Route[gl.CompanyIndex, gl.SelectedRoute].idx;
						if ( gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over > 0) {
							gl.Route[gl.CompanyIndex, returnIdx].plane_idx[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].idx;
						}
					} else {
						gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i] = -1;
						if ( gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over > 0) {
							gl.Route[gl.CompanyIndex, returnIdx].plane_idx[i] = -1;
						}
					}
				}
				for ( int i = 0; i < 3; i++) {
					gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[i] = class_fare[i];
				}

				// Updates the route summaries for each leg (two legs with a stop-over): a schedule
				// dropping to 0 takes the company off the city pair, one rising from 0 adds it,
				// and the schedule count moves by the difference. When cs is 4, the company count
				// also changes in RouteSumOrg a second time and in RouteSum.
				if ( changed_schedule != gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule) {
					int repeat = 1;
					if ( gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over > 0) {
						repeat = 2;
					}

					for ( int i = 0; i < repeat; i++) {
						int origin_schedule = gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;
						if ( changed_schedule == 0 && origin_schedule > 0) {
							gl.RouteSumOrg[gl.CityForRoute[i], gl.CityForRoute[i+1]].company_num[gl.IsCargo]--;
							gl.RouteSumOrg[gl.CityForRoute[i+1], gl.CityForRoute[i]].company_num[gl.IsCargo]--;
							if ( gl.Route[0, gl.SelectedRoute].cs == 4) {
								gl.RouteSumOrg[gl.CityForRoute[i], gl.CityForRoute[i + 1]].company_num[gl.IsCargo]--;
								gl.RouteSumOrg[gl.CityForRoute[i + 1], gl.CityForRoute[i]].company_num[gl.IsCargo]--;
								gl.RouteSum[0 , gl.CityForRoute[i], gl.CityForRoute[i + 1]].company_num[gl.IsCargo]--;
								gl.RouteSum[0, gl.CityForRoute[i + 1], gl.CityForRoute[i]].company_num[gl.IsCargo]--;
							}
						} else if ( changed_schedule > 0 && origin_schedule == 0) {
							gl.RouteSumOrg[gl.CityForRoute[i], gl.CityForRoute[i+1]].company_num[gl.IsCargo]++;
							gl.RouteSumOrg[gl.CityForRoute[i+1], gl.CityForRoute[i]].company_num[gl.IsCargo]++;
							if ( gl.Route[0, gl.SelectedRoute].cs == 4) {
								gl.RouteSumOrg[gl.CityForRoute[i], gl.CityForRoute[i + 1]].company_num[gl.IsCargo]++;
								gl.RouteSumOrg[gl.CityForRoute[i + 1], gl.CityForRoute[i]].company_num[gl.IsCargo]++;
								gl.RouteSum[0, gl.CityForRoute[i], gl.CityForRoute[i + 1]].company_num[gl.IsCargo]++;
								gl.RouteSum[0, gl.CityForRoute[i + 1], gl.CityForRoute[i]].company_num[gl.IsCargo]++;
							}
						}
						gl.RouteSumOrg[gl.CityForRoute[i], gl.CityForRoute[i+1]].schedule_num[gl.IsCargo] += changed_schedule - origin_schedule;
						gl.RouteSumOrg[gl.CityForRoute[i+1], gl.CityForRoute[i]].schedule_num[gl.IsCargo] += changed_schedule - origin_schedule;
					}

					// Used slots move by the schedule change: going from 6 to 4 frees 2 slots at
					// each endpoint. The route's schedule is written only after this, since the
					// difference needs the old value.
					gl.UserAirport[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[0]].used_slot -= gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule - changed_schedule;
					gl.UserAirport[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[1]].used_slot -= gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule - changed_schedule;
					gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule = changed_schedule;

					if ( gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over > 0) {
						// The paired leg adjusts its airports by its own old schedule before
						// taking the new one.
						gl.UserAirport[gl.Route[gl.CompanyIndex, returnIdx].city[0], gl.Route[gl.CompanyIndex, returnIdx].airport[0]].used_slot -= gl.Route[gl.CompanyIndex, returnIdx].schedule - changed_schedule;
						gl.UserAirport[gl.Route[gl.CompanyIndex, returnIdx].city[1], gl.Route[gl.CompanyIndex, returnIdx].airport[1]].used_slot -= gl.Route[gl.CompanyIndex, returnIdx].schedule - changed_schedule;
						gl.Route[gl.CompanyIndex, returnIdx].schedule = changed_schedule;
					}
				}

				gl.PlaySound_BackButton();
				GameObject prefabVC = Resources.Load<GameObject>( "SubView/MakeRoute/RouteManagementVC");
				GameObject instantiatedVC = Instantiate( prefabVC);
				instantiatedVC.transform.SetParent( GameObject.FindWithTag( "GameMain").GetComponent<Transform>());
				instantiatedVC = null;

				Destroy( gameObject.transform.parent.gameObject);	
			} else {
				gl.MessageAdd = "[" + content + "]";
				showMessageBox( 2, max_display_scroll_num);
			}
		}
	}
}
