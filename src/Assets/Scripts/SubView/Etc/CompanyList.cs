/*
 * Shows the companies at the selected airport in a scroll list of 15 recycled rows, and lets the
 * player open another company or start a mail to it. Start sets localized labels and sends the
 * airport user request. ResponseFromServer chooses how to parse the reply by request_idx, which
 * records the last request sent. A user-list reply builds, lays out and fills the rows. A
 * company-data reply fills slot 1 of the shared gl arrays and switches to the main view. Each
 * row's name ends in the data index it shows, which the scrolling code and UpdateScrollView parse
 * back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;

public class CompanyList : NetworkObject {
	public Text textTitle;
	public Text textCompanyText;
	public Text textNickNameText;
	public Text textOwnedSlotText;
	public Text textUsedSlotText;
	public Text textViewText;
	public Text textMailText;
	public GameObject prefab_scroll_list;
	public GameObject scrolling_layer;
	public GameObject scroll_bar;
	/// <summary>
	/// Number of row objects created. Lists longer than this reuse the same rows as they scroll.
	/// </summary>
	private const int max_display_scroll_num = 15;
	/// <summary>
	/// Gap in pixels added to the row height to get the row spacing.
	/// </summary>
	private const int ofs = 4;
	
	[HideInInspector] private int total_item_num;
	/// <summary>
	/// Row objects in on-screen order; index 0 is the topmost row.
	/// </summary>
	List<GameObject> unit_list;
	private string prefab_name = "scroll_content_";
	/// <summary>
	/// Content's starting local position, used to reset the list and as the origin for the
	/// scroll-index maths.
	/// </summary>
	private Vector3 begin_drag_position;
	/// <summary>
	/// Data index currently shown by the top row.
	/// </summary>
	private int start_main_idx = 0;
	private bool is_init_complete = false;
	private Vector2 touch_pos = Vector2.zero;
	Vector2 past_touch_pos = Vector2.zero;
	Vector2 touch_vec = Vector2.zero;
	/// <summary>
	/// A release counts as a tap only if the total drag stays under 12 px on both axes.
	/// </summary>
	float touch_offset = 12.0f;
	/// <summary>
	/// Button onClick and TouchEnded can both fire a selection in the same frame; this frame stamp
	/// lets only the first one act.
	/// </summary>
	private int last_select_frame = -1;
	private int scroll_item_distance;
	List<company_str> airport_company;
	class company_str {
		public string company_name;
		public string nick_name;
		public int owned_slot;
		public int used_slot;
	}
	enum REQUEST {
		GET_AIRPORT_USER,
		GET_OTHER_COMPANY_DATA,
	};
	private REQUEST request_idx = REQUEST.GET_AIRPORT_USER;
	
	protected override void Awake () {
		base.Awake ();
		airport_company = new List<company_str>();
		unit_list = new List<GameObject> ();
		
		begin_drag_position = scrolling_layer.GetComponent<RectTransform>().localPosition;
		// For example, a 60 px row gives a spacing of 64.
		scroll_item_distance = (int)prefab_scroll_list.GetComponent<RectTransform>().rect.height + ofs;		
	}

	// Use this for initialization
	void Start () {
		updateText();
		requestCompanyData();
	}
	
	void Update () {
		TouchBegan ();
		TouchMoved ();
		TouchEnded ();
	}
	
	void TouchBegan() {
		if (Input.touchCount != 1)	return;
		if (Input.GetTouch(0).phase != TouchPhase.Began)	return;
		
		touch_pos = Input.GetTouch(0).position;
		touch_vec = Vector2.zero;
		past_touch_pos = touch_pos;
	}
	
	void TouchMoved() {
		if (Input.touchCount != 1)	return;
		if (Input.GetTouch(0).phase != TouchPhase.Moved)	return;
		
		touch_pos = Input.GetTouch(0).position;
		// Unlike the camera, this adds up the whole drag since touch-down, so the tap test in
		// TouchEnded sees the total movement.
		touch_vec += touch_pos - past_touch_pos;
		if (touch_vec.magnitude == 0)	return;
		past_touch_pos = touch_pos;
	}
	
	void TouchEnded() {
		// On release, a tap is dispatched by the name of the currently selected UI object.
		if (Input.GetButtonUp("Fire1") && Mathf.Abs(touch_vec.x) < touch_offset && Mathf.Abs(touch_vec.y) < touch_offset) {		//Fire1=touch
			if (unit_list != null && EventSystem.current.currentSelectedGameObject != null) {
				if (string.Compare ("ButtonView", EventSystem.current.currentSelectedGameObject.name) == 0) {
					SelectView();
				} else if (string.Compare ("ButtonMail", EventSystem.current.currentSelectedGameObject.name) == 0) {
					SelectMail();
				}
			}
		}
	}

	public void updateText() {
		if (gl == null)	return;
		// Strings come from the "companylist_" table for the current language.
		Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang("language", "companylist_" + gl.Language.ToString());
		
		textTitle.text = lang.getString ("title");
		textCompanyText.text = lang.getString ("companyname");
		textNickNameText.text = lang.getString ("nickname");
		textOwnedSlotText.text = lang.getString ("owned");
		textUsedSlotText.text = lang.getString ("used");
		textViewText.text = lang.getString ("view");
		textMailText.text = lang.getString ("mail");
	}
	
	
	private void InitScrollList() {
		if (prefab_scroll_list == null)	return;
		for (int i = 0; i < max_display_scroll_num; i++) {
			GameObject clone = (GameObject)Instantiate (prefab_scroll_list);
			// Each row's own buttons are wired too. The same-frame guard keeps this path and
			// TouchEnded from both acting.
			clone.transform.FindChild ("ButtonView").GetComponent<Button> ().onClick.AddListener(() => SelectView ());
			clone.transform.FindChild ("ButtonMail").GetComponent<Button> ().onClick.AddListener(() => SelectMail ());
			clone.SetActive (true);
			
			unit_list.Add (clone);
		}
		start_main_idx = 0;
		is_init_complete = true;
	}
	
	public void SelectView() {
		if (last_select_frame == Time.frameCount)	return;
		last_select_frame = Time.frameCount;
		gl.PlaySound_ClickButton ();
		
		GameObject activeObject = EventSystem.current.currentSelectedGameObject;
		// The company name comes from the row that owns the selected button and goes into slot 1,
		// then is sent with the user ID and password, separated by "` ".
		gl.CompanyName [1] = activeObject.transform.parent.GetComponent<CompanyListUnit> ().textCompany.text;
		string info = gl.CompanyName [1] + "` " + gl.UserID + "` " + gl.Passwd;
		request_idx = REQUEST.GET_OTHER_COMPANY_DATA;
		RequestToServer ("info/get_other_company_data_1.php", info);
	}
	
	public void SelectMail() {
		if (last_select_frame == Time.frameCount)	return;
		last_select_frame = Time.frameCount;
		gl.PlaySound_ClickButton ();
		
		GameObject activeObject = EventSystem.current.currentSelectedGameObject;
		
		string nickname = activeObject.transform.parent.GetComponent<CompanyListUnit> ().textNickname.text;
		// Opens the send-message view and passes it the row's nickname and "0" through
		// SetMessageInfo.
		GameObject go = (GameObject)Instantiate (Resources.Load <GameObject> ("SubView/Message/SendMessageVC"));
		string[] strArray = { nickname, "0" };
		go.SendMessage ("SetMessageInfo", strArray);
	}
	
	private void ResetScrollList() {
		RectTransform rt = scrolling_layer.gameObject.GetComponent<RectTransform> ();
		// Content height covers every company, not just the 15 rows: 40 companies × 64 gives 2560.
		rt.sizeDelta = new Vector2 (rt.rect.width, total_item_num * scroll_item_distance);
		((RectTransform)rt).localPosition = new Vector3 (begin_drag_position.x, begin_drag_position.y, 0);
		
		Vector3 top_position = scrolling_layer.GetComponent<RectTransform> ().position;
		
		int i = 0;
		foreach (GameObject object_obj in unit_list) {
			object_obj.name = prefab_name + i;
			object_obj.transform.SetParent (scrolling_layer.transform);
			RectTransform object_rt = object_obj.GetComponent<RectTransform> ();
			object_rt.localScale = Vector3.one;
			object_rt.position = top_position;
			// Each row is placed at the top and shifted down i spacings, and its name is set to
			// its data index.
			object_rt.localPosition = new Vector3 (object_rt.localPosition.x, object_rt.localPosition.y - i * scroll_item_distance, 0);
			i++;
		}
	}
	
	public void UpdateScrollView() {
		if (is_init_complete == false)	return;
		foreach (GameObject obj in unit_list) {
			CompanyListUnit unit = obj.GetComponent<CompanyListUnit>();
			if (gl != null) {
				// The data index is parsed from the row name. With 5 companies, rows 5–14 are
				// hidden.
				int object_idx = int.Parse (obj.transform.name.Replace (prefab_name, string.Empty));
				if (object_idx < total_item_num) {
					
					obj.SetActive (true);
					
					unit.textCompany.text = airport_company[object_idx].company_name;
					unit.textNickname.text = airport_company[object_idx].nick_name;
					unit.textOwnedSlot.text = airport_company[object_idx].owned_slot.ToString();
					unit.textUsedSlot.text = airport_company[object_idx].used_slot.ToString();
					// The player's own company (slot 0) gets no View or Mail buttons.
					if (gl.CompanyName[0] == airport_company[object_idx].company_name) {
						unit.buttonView.gameObject.SetActive(false);
						unit.buttonMail.gameObject.SetActive(false);
					} else {
						unit.buttonView.gameObject.SetActive(true);
						unit.buttonMail.gameObject.SetActive(true);
					}
				} else {
					obj.SetActive (false);
				}
			}
		}
	}
	
	/// <summary>
	/// Moves row first_idx to the far side of row last_idx and adds or subtracts 15 from its data
	/// index. For example, scrolling down with (0, 14) moves the top row "scroll_content_3" below
	/// the bottom row as "scroll_content_18" and appends it, then all rows are refilled.
	/// </summary>
	private void UpdateScrollList(int first_idx, int last_idx) {
		int bar_direction;
		if (first_idx < last_idx) {
			bar_direction = 1;
		} else if (first_idx > last_idx) {
			bar_direction = -1;
		} else
			return;
		
		Vector3 first_position = unit_list [last_idx].GetComponent<RectTransform> ().localPosition;
		unit_list [first_idx].GetComponent<RectTransform> ().localPosition = new Vector3 (first_position.x, first_position.y - bar_direction * scroll_item_distance, 0);
		
		string first_object_name = unit_list [first_idx].transform.name;
		int first_object_idx = int.Parse (first_object_name.Replace (prefab_name, string.Empty));
		
		int new_object_idx = first_object_idx + bar_direction * max_display_scroll_num;
		unit_list [first_idx].transform.name = prefab_name + new_object_idx;
		
		GameObject temp_unit = unit_list [first_idx];
		unit_list.RemoveAt (first_idx);
		if (first_idx < last_idx) {
			unit_list.Add (temp_unit);
		} else {
			unit_list.Insert (0, temp_unit);
		}
		
		UpdateScrollView ();
	}
	
	public void scrollViewDidScroll() {
		if (scroll_item_distance == 0)	return;
		
		Vector3 current_position = scrolling_layer.GetComponent<RectTransform> ().localPosition;
		// Converts the content offset into a fractional row index. With a start y of 0, a content
		// y of 200 and a spacing of 64, it gives 3.125.
		float current_idx = (begin_drag_position.y + current_position.y) / scroll_item_distance;
		
		// Rows are recycled downward only while data remains below the last row and the view is
		// more than one row past the top row. For example, start 0 and index 3.1 recycle 3 rows,
		// giving start 3. The loop stops once the last data row is reached.
		if ((start_main_idx + max_display_scroll_num) < total_item_num && current_idx > (start_main_idx + 1)) {
			int timing = (int)current_idx - start_main_idx;
			for (int i = 0; i < timing; i ++) {
				UpdateScrollList (0, max_display_scroll_num - 1);
				start_main_idx = int.Parse (unit_list [0].transform.name.Replace (prefab_name, string.Empty));
				if ((start_main_idx + max_display_scroll_num) >= total_item_num) {
					break;
				}
			}
		} else if (start_main_idx > 0 && current_idx < start_main_idx) {
			int timing = start_main_idx - (int)current_idx;
			for (int i = 0; i < timing; i ++) {
				UpdateScrollList (max_display_scroll_num - 1, 0);
				start_main_idx = int.Parse (unit_list [0].transform.name.Replace (prefab_name, string.Empty));
				if (start_main_idx <= 0) {
					break;
				}
			}
		}
	}
	
	private void requestCompanyData() {
		// City, airport, user ID and password, joined with "` ".
		string info = gl.SelectedCityforAirport.ToString () + "` " + gl.SelectedAirportforAirport.ToString () + "` " + gl.UserID + "` " + gl.Passwd;
		request_idx = REQUEST.GET_AIRPORT_USER;
		RequestToServer ("airport/get_airport_users.php", info);
	}
	
	protected override void ResponseFromServer(string content) {
		if (request_idx == REQUEST.GET_AIRPORT_USER) {
			int i = 0;
			// The reply is split on "` ", and its last token is the status word.
			string[] strArray = Regex.Split (content, "` ");
			if (string.Compare (strArray [strArray.Length - 1], "get_airport_users_ok") == 0) {
				airport_company.Clear();
				// The list layout is a count followed by four tokens per company, in the order
				// nickname, company name, owned slots, used slots.
				total_item_num = int.Parse(strArray[i++]);
				for (int y = 0; y < total_item_num; y++) {
					company_str comp = new company_str();
					comp.nick_name = strArray[i++];
					comp.company_name = strArray[i++];
					comp.owned_slot = int.Parse(strArray[i++]);
					comp.used_slot = int.Parse(strArray[i++]);
					airport_company.Add(comp);
				}
				// Rows must exist and be named before they can be filled, hence this order.
				InitScrollList ();
				ResetScrollList ();
				UpdateScrollView ();
			} else {
				// On failure, the raw reply is shown in brackets through gl.MessageAdd.
				gl.MessageAdd = String.Format ("[{0}]", content);
				showMessageBox (2, max_display_scroll_num);
			}
		} else if (request_idx == REQUEST.GET_OTHER_COMPANY_DATA) {
			int i = 0;
			string[] strArray = Regex.Split (content, "` ");
			
			if (strArray [strArray.Length - 1].Equals ("get_other_company_data_ok")) {
				// Tokens are read strictly in order. One missing or extra field shifts every later
				// read, and int.Parse throws on text it cannot parse.
				gl.UserIDNum[1] = int.Parse(strArray[i++]);
				gl.CompanyValue[1] = long.Parse(strArray[i++]);
				gl.OtherUser.level = int.Parse(strArray[i++]);
				gl.OtherUser.rank = int.Parse(strArray[i++]);
				gl.CompanyLogoIndex[1] = int.Parse(strArray[i++]);
				gl.MainCity[1] = int.Parse(strArray[i++]);
				for(int y = 0; y < 8; y++)		{
					int aCompanyColor = int.Parse(strArray[i++]);
					// Each colour integer packs three bytes. For example, 1193046 gives 86, 52 and
					// 18.
					gl.CompanyPlaneColor[1, y, 0] = aCompanyColor % 256;
					gl.CompanyPlaneColor[1, y, 1] = aCompanyColor / 256 % 256;
					gl.CompanyPlaneColor[1, y, 2] = aCompanyColor / 65536 % 256;
				}				
				for(int y = 0; y < 6; y++)		gl.NameValue[1, y] = float.Parse(strArray[i++], CultureInfo.InvariantCulture);
				gl.ServiceLevel[1] = float.Parse(strArray[i++], CultureInfo.InvariantCulture);
				gl.OtherUser.route_num = int.Parse(strArray[i++]);
				gl.OtherUser.passenger_num = int.Parse(strArray[i++]);
				gl.OtherUser.cargo_ton = int.Parse(strArray[i++]);
				
				// All 4000 route slots are cleared first so routes from an earlier company do not
				// remain. A count outside 0–4000 stops parsing with an error box.
				for(int y = 0; y < 4000; y++)  gl.Route[1, y].idx = 0;
				int routeNum = int.Parse(strArray[i++]);
				if (routeNum < 0 || routeNum > 4000) {
					gl.MessageAdd = String.Format ("[{0}]", content);
					showMessageBox (2, max_display_scroll_num);
					return;
				}
				gl.RouteNum[1] = routeNum;
				// Each route takes 70 tokens.
				for(int y = 0; y < gl.RouteNum[1]; y++) {
					gl.Route[1, y].idx = int.Parse(strArray[i++]);
					gl.Route[1, y].classify = int.Parse(strArray[i++]);
					gl.Route[1, y].cs = int.Parse(strArray[i++]);
					gl.Route[1, y].stop_over = int.Parse(strArray[i++]);
					for(int z = 0; z < 2; z++) {
						gl.Route[1, y].city[z] = int.Parse(strArray[i++]);
						gl.Route[1, y].airport[z] = int.Parse(strArray[i++]);
					}
					for(int z = 0; z < 5; z++) gl.Route[1, y].plane_idx[z] = int.Parse(strArray[i++]);
					for(int z = 0; z < 3; z++) gl.Route[1, y].fare[z] = int.Parse(strArray[i++]);
					gl.Route[1, y].schedule = int.Parse(strArray[i++]);
					gl.Route[1, y].cabin_service = int.Parse(strArray[i++]);
					gl.Route[1, y].meal = long.Parse(strArray[i++]);
					for (int z = 0; z < 3; z++)	gl.RoutePre[1, y].fare[z] = int.Parse(strArray[i++]);
					gl.RoutePre[1, y].schedule = int.Parse(strArray[i++]);
					gl.RoutePre[1, y].cabin_service = int.Parse(strArray[i++]);
					gl.RoutePre[1, y].meal = long.Parse(strArray[i++]);
					gl.Route[1, y].service_cost = int.Parse(strArray[i++]);
					gl.Route[1, y].service_level = int.Parse(strArray[i++]);
					gl.Route[1, y].satisfaction = int.Parse(strArray[i++]);
					
					for(int z = 0; z < 3; z++) gl.Route[1, y].occupancy_class[z] = int.Parse(strArray[i++]);
					for (int z = 0; z < 13; z++) {
						gl.Route[1, y].occupancy[z] = int.Parse(strArray[i++]);
					}
					for(int z = 0; z < 13; z++) gl.Route[1, y].passenger[z] = int.Parse(strArray[i++]);
					for(int z = 0; z < 13; z++) gl.Route[1, y].profit[z] = int.Parse(strArray[i++]);
				}
				
				// Plane slots are reset to index 0 with no route (−1); each plane then takes 21
				// tokens.
				for(int y = 0; y < 6000; y++) {
					gl.Plane[1, y].idx = 0;
					gl.Plane[1, y].route_idx = -1;
				}
				int planeNum = int.Parse(strArray[i++]);
				if (planeNum < 0 || planeNum > 6000) {
					gl.MessageAdd = String.Format ("[{0}]", content);
					showMessageBox (2, max_display_scroll_num);
					return;
				}
				gl.PlaneNum[1] = planeNum;
				for(int y = 0; y < gl.PlaneNum[1]; y++) {
					gl.Plane[1, y].idx = int.Parse(strArray[i++]);
					gl.Plane[1, y].model = int.Parse(strArray[i++]);
					gl.Plane[1, y].order_status	= int.Parse(strArray[i++]);
					gl.Plane[1, y].value = int.Parse(strArray[i++]);
					gl.Plane[1, y].lifetime_left = int.Parse(strArray[i++]);
					gl.Plane[1, y].satisfaction = int.Parse(strArray[i++]);
					gl.Plane[1, y].engine = int.Parse(strArray[i++]);
					gl.Plane[1, y].coating = int.Parse(strArray[i++]);
					gl.Plane[1, y].speed = float.Parse(strArray[i++], CultureInfo.InvariantCulture);
					gl.Plane[1, y].flight_range = int.Parse(strArray[i++]);
					gl.Plane[1, y].fuel_efficiency = float.Parse(strArray[i++], CultureInfo.InvariantCulture);
					for(int z = 0; z < 3; z++)  gl.Plane[1, y].seat_num[z] = int.Parse(strArray[i++]);
					for(int z = 0; z < 3; z++)  gl.Plane[1, y].seat_pitch[z] = int.Parse(strArray[i++]);
					for(int z = 0; z < 3; z++)  gl.Plane[1, y].seat_classify[z] = int.Parse(strArray[i++]);
					gl.Plane[1, y].route_idx = int.Parse(strArray[i++]);
				}
				
				// Promotions arrive as id/value pairs. Ids outside 0–486 are read but dropped.
				for(int y = 0; y < 487; y++)  gl.OtherUserPromotion[y] = 0;
				int num = int.Parse(strArray[i++]);
				for(int y = 0; y < num; y++) {
					int id = int.Parse(strArray[i++]);
					int promotion = int.Parse(strArray[i++]);
					if (id >= 0 && id < 487) {
						gl.OtherUserPromotion[id] = promotion;
					}
				}
				gl.OtherUser.is_mna_user = false;
				CloseCompanyListWithChangeCompany();
			} else {
				gl.MessageAdd = String.Format ("[{0}]", content);
				showMessageBox (2, max_display_scroll_num);
			}
		}
	}
	
	/// <summary>
	/// Leaves the airport view, shows the main game objects and the change-company button, and
	/// calls OnTouchChangeCompany when gl.CompanyIndex is 1. It then shows a message and closes the
	/// list.
	/// </summary>
	private void CloseCompanyListWithChangeCompany () {
		gl.IsAirportSubView = false;
		gl.IsAirportView = false;
		SceneLoader.AirportScene.SetAirportObject(false);
		SceneLoader.GameMainScene.SetGameMainObject(true, true);
		SceneLoader.MainButtonMgr.button_change_company.gameObject.SetActive (true);
		if (gl != null) {
			if (gl.CompanyIndex == 1) {
				SceneLoader.MainButtonMgr.OnTouchChangeCompany ();
			}
			showMessageBox (1, 70);
		}
		CloseCompanyList ();
	}
	
	/// <summary>
	/// Destroys the parent container, not just this component. Clearing the subview flag lets
	/// CameraControl read touches again.
	/// </summary>
	public void CloseCompanyList() {
		gl.PlaySound_ClosingPage ();
		
		gl.IsAirportSubView = false;
		GameObject obj = transform.parent.gameObject;
		Destroy (obj);
	}
}
