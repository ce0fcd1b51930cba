/*
 * Shows one company's routes as a sortable, filterable list that recycles a fixed pool of row
 * objects while scrolling. Awake fills the route index array (SetRouteArray), ranks it into
 * gl.ItemOrder (GetOrder) and sets the header texts; the Init coroutine then builds and lays out
 * the pooled rows, can restore a saved scroll position, and only then lets Update handle touches.
 * Each row's GameObject name carries its display position, scrolling renames and moves rows
 * (scrollViewDidScroll, UpdateScrollList), and UpdateScrollView maps every position back through
 * gl.ItemOrder and route to a gl.Route entry to fill the row. Tab, type and sort buttons rebuild
 * or re-rank the same arrays through ReInit or GetOrder, a tap on a row opens the route management
 * view, and the favorite button goes through a server request whose reply flips the stored flag.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Diagnostics;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.EventSystems;


public class RouteList : NetworkObject {
	private Etc.Classes.Lang.Lang lang_mgr;
	/// <summary>
	/// It is also the pool size: InitScrollList creates exactly this many rows, and
	/// UpdateScrollList shifts a recycled row's position by this amount.
	/// </summary>
	private const int max_display_scroll_num = 16; // 한 화면(프레임)에 보여지는 컨텐츠 갯수
	private const int ofs = 6; // 프리팹 간의 간격

	private const int ASCII_FONT_SIZE = 25;
	private const int UNICODE_FONT_SIZE = 22;

	public RectTransform frame;
	public GameObject groupTooltip;
    public GameObject[] imageTooltip = new GameObject[9];

	public Text textTitle;
	public Text textRouteListType;
	public Text[] textTooltip = new Text[7];
	public Text textRouteType;
	public Text textRouteNum;
	public Text textSchedule;
	public Text textFare;

	public Button buttonAllRouteSet;
	public Button[] buttonSort = new Button[7];
	public Button buttonPassenger;
	public Button buttonCargo;
	public Button buttonFare;
	public Button buttonSchedule;

	public Sprite[] spriteTab = new Sprite [2];
	public Sprite[] spriteUpDown;
	public Sprite[] spriteStopOver = new Sprite[3];
	public Sprite[] spriteBar = new Sprite [2];
	public Sprite[] spritePassenger;
	public Sprite[] spriteCargo;
	public Sprite[] spriteClassify = new Sprite[2];
	public Sprite[] spriteFavorite = new Sprite[2];

	private List<GameObject> unit_list;
	public GameObject prefab_scroll_list; // 스크롤 리스트에 들어간 프리팹
	public GameObject scrolling_layer; // 스크롤 레이어 - 스크롤 하게 되면 컨텐츠가 움직이는 곳

	/// <summary>
	/// A row's name is this prefix plus its display position, and Update, TabList, TabFavorite and
	/// UpdateScrollView all get the position back by stripping the prefix and calling int.Parse, so
	/// any renaming must keep exactly this format.
	/// </summary>
	private string prefab_name = "scroll_content_"; // 프리팹의 이름
	private bool is_init_complete = false;
	private int total_item_num;
	/// <summary>
	/// Re-read from the name of unit_list[0] after each recycle step, so it always matches the
	/// topmost pooled row.
	/// </summary>
	private int start_main_idx = 0; // 프레임에 처음으로 보여지는 아이템의 인덱스번호
	private int scroll_item_distance = 0; // 스크롤 아이템의 간격
	private Vector3 begin_drag_position; // 스크롤 리스트에 들어간 렌더 오브젝트의 처음위치

	private int font_size;

	GameObject selected_button = null;
	/// <summary>
	/// SetScrollViewPos fills this from the saved start index; Update then highlights the row with
	/// that position, and TouchBegan clears it to -1 once the user picks a row.
	/// </summary>
	private int touched_idx = -1; // 리스트에서 현재 선택된 아이템의 인덱스 번호
	bool tooltip = false;
	/// <summary>
	/// Holds indices into gl.Route for the current company; only the first total_item_num entries
	/// are valid, and GetOrder and UpdateScrollView reach routes only through this array.
	/// </summary>
	private int[] route = new int[4000];
	/// <summary>
	/// 0 shows raw fares, 1 shows each fare as a ratio of the basic fare; the value is kept in
	/// PlayerPrefs under "FARE_TYPE".
	/// </summary>
	private int fare_type;
	/// <summary>
	/// Counts listed routes with cs == 2 while list type 3 is active; UpdateView disables the
	/// set-all button when this equals total_item_num.
	/// </summary>
	int codeshare_slave_num = 0;

	bool isInit = false;
	/// <summary>
	/// Must be set through SetView before the Init coroutine runs, or the saved scroll offset is
	/// not applied.
	/// </summary>
	bool is_set_view = false;

	/// <summary>
	/// Kept between TabFavorite and ResponseFromServer so the reply flips the flag on the same
	/// route the request named.
	/// </summary>
	int selected_route;
	private enum REQUEST
	{
		CHANGE_FAVORITE = 0,
	}
	REQUEST request_idx;

	#region input_control
	private Vector2 touch_pos = Vector2.zero; // 현재 터치 위치
	private Vector2 past_touch_pos = Vector2.zero; // 이전 터치 위치
	private Vector2 touch_vec = Vector2.zero; // 터치 강도
	/// <summary>
	/// A press whose summed drag stays under this many pixels on both axes counts as a tap rather
	/// than a scroll.
	/// </summary>
	private float touch_offset = 12.0f; // 움직임을 검출하기 위한 대기범위
	#endregion
	
    protected override void Awake () {
		base.Awake ();

		// The string table is picked by language number, so every key used below must exist in
		// each routelist_ table.
		lang_mgr = new Etc.Classes.Lang.Lang("language", "routelist_" + gl.Language.ToString());

		font_size = UNICODE_FONT_SIZE; // 기본 사이즈 자소단위 언어일경우

		// Languages 0, 2 and 3 get the larger font size of 25; all others keep 22, and
		// ResetScrollList applies this size to both city labels of every row.
		if (gl.Language == 0 || gl.Language == 2 || gl.Language == 3)
		{
			font_size = ASCII_FONT_SIZE;
		}

		textTitle.text = lang_mgr.getString("route_list");
		textSchedule.text = lang_mgr.getString("schedule");
		textFare.text = lang_mgr.getString("fare");
		for (int a = 0; a < 7; a++)
		{
			textTooltip[a].text = lang_mgr.getString("button_sort_"+a);
		}

		buttonPassenger.transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("cargo_type_0");
		buttonCargo.transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("cargo_type_1");

		// GetInt gives 0 when the key was never saved, so the raw-fare view is the default.
		fare_type = PlayerPrefs.GetInt("FARE_TYPE");
		groupTooltip.gameObject.SetActive(false);

		// When the list is opened for one airport the set-all button is hidden entirely, not just
		// disabled.
		if (gl.IsRouteListFromAirport)
		{
			buttonAllRouteSet.gameObject.SetActive(false);
		}
        
		// SetRouteArray must run before GetOrder and UpdateView, since both read route and
		// total_item_num, which it rebuilds.
		SetRouteArray ();
		// 여객순
		GetOrder(gl.RouteListSortBy);

		//texttooltip 초기화
		UpdateView();

        // Row creation and layout happen in Init rather than here; until it finishes, isInit is
        // false and Update does nothing.
        StartCoroutine(Init());
	}


    IEnumerator Init()
    {
        // Every RectTransform position and size read below is taken after this short wait, not
        // during Awake.
        yield return new WaitForSeconds(0.01f);

        // 프레임의 앵귤러포지션?
        frame.anchoredPosition = new Vector2(0f, -26.0f);
        
        // Until this list exists, TouchEnded's null check and the isInit gate in Update keep the
        // touch code away from it.
        unit_list = new List<GameObject>();

        // 처음 렌더 오브젝트의 위치
        begin_drag_position = scrolling_layer.GetComponent<RectTransform>().localPosition;

        // 간격 (프리팹의 높이 + 간격)
        scroll_item_distance = (int)prefab_scroll_list.GetComponent<RectTransform>().rect.height + ofs;

        
        // Awake already ranked the list by the value of gl.RouteListSortBy at that time; these
        // lines only carry the saved sort over to later calls such as SortItem and ReInit.
        gl.RouteListSortBy = gl.SaveRouteListSortBy;
        gl.RouteListSortUp = gl.SaveRouteListSortUp;

        InitScrollList();

        if (is_set_view)
        {
            // Moves the content to the stored offset and puts the stored row index into
            // touched_idx for the highlight in Update.
            SetScrollViewPos();
        }

        UpdateScrollView();

        isInit = true;
    }

	
	void Update ()
	{
		if (!isInit)
		{
			return;
		}

		TouchBegan();
		TouchMoved();
		TouchEnded();
		
		
		// Finds the visible row whose name matches touched_idx and highlights it; because
		// selected_button is then non-null, the search runs only once.
		if (touched_idx > -1 && selected_button == null)
		{
			foreach (GameObject g in unit_list)
			{
				if (int.Parse(g.transform.name.Replace(prefab_name, string.Empty)) == touched_idx)
				{
					selected_button = g.gameObject;
					selected_button.GetComponent<Image>().sprite = spriteBar[1];

					break;
				}
			}
		}
	}
	
	void TouchBegan()
	{
		if (Input.touchCount != 1)
		{
			return;
		}
		
		if (Input.GetTouch(0).phase != TouchPhase.Began)
		{
			return;
		}

		touch_pos = Input.GetTouch(0).position;

		// Only a press that this frame selected one of the pooled rows moves the highlight: the
		// old row gets the plain bar, the new one the selected bar, and touched_idx is cleared so
		// Update will not override the choice.
		if (Input.GetButtonDown("Fire1"))
		{
			foreach (GameObject g in unit_list)
			{
				if (g.gameObject == EventSystem.current.currentSelectedGameObject)
				{
					if (selected_button != null)
					{
						selected_button.GetComponent<Image>().sprite = spriteBar[0];
					}

					selected_button = EventSystem.current.currentSelectedGameObject;
					selected_button.GetComponent<Image>().sprite = spriteBar[1];

					touched_idx = -1;
				}
			}
		}

		// Each new touch starts a fresh drag total, so TouchEnded judges only the current press.
		touch_vec = Vector2.zero;
		past_touch_pos = touch_pos;
	}
	
	void TouchMoved()
	{
		if (Input.touchCount != 1)
		{
			return;
		}
		
		if (Input.GetTouch(0).phase != TouchPhase.Moved)
		{
			return;
		}

		touch_pos = Input.GetTouch(0).position;

		// 터치 강도만 계산함
		touch_vec += touch_pos - past_touch_pos;

		if (touch_vec.magnitude == 0.0f)
		{
			return;
		}

		past_touch_pos = touch_pos;
	}
	
	void TouchEnded()
	{
		if (Input.GetButtonUp("Fire1"))
		{
			// For example, a summed drag of (5, -8) counts as a tap and can open the route, while
			// (0, 15) is treated as a scroll and opens nothing.
			if (Mathf.Abs(touch_vec.x) < touch_offset && Mathf.Abs(touch_vec.y) < touch_offset)
			{
				if (unit_list != null)
				{
					if (EventSystem.current.currentSelectedGameObject != null)
					{
						foreach (GameObject g in unit_list)
						{
							if (g.gameObject == EventSystem.current.currentSelectedGameObject)
							{
								// TabList reads EventSystem.current.currentSelectedGameObject
								// again, so it acts on the same row matched here.
								TabList ();
							}
						}
					}
				}
			}
		}
	}

	// 노선 리스트 만들기
	void SetRouteArray()
	{
		// The list is rebuilt from scratch each call: only routes whose classify equals gl.IsCargo
		// are considered, and each one that passes the list-type filter is appended to route in
		// gl.Route order.
		total_item_num = 0;
		codeshare_slave_num = 0; // 코드쉐어에는 두가지 종류가 있는데, 마스터가 있고 슬레이브가 있다.
		for (int a = 0; a < gl.RouteNum[gl.CompanyIndex]; a++)
		{
			int city1 = gl.Route [gl.CompanyIndex, a].city [0];
			int city2 = gl.Route [gl.CompanyIndex, a].city [1];
			int airport1 = gl.Route [gl.CompanyIndex, a].airport [0];
			int airport2 = gl.Route [gl.CompanyIndex, a].airport [1];
            
			// 항공기 유무 확인
			int direction0_num = 0;
			int direction1_num = 0;

			if (gl.Route [gl.CompanyIndex, a].classify == gl.IsCargo) // gl.IsCargo = 객실/화물 탭의 on off를 결정함. 0이면 여객 1이면 화물
			{
				// 정기편 유무 확인(현재 운영중인 정기편 수)
				direction0_num = gl.RouteSum [gl.CompanyIndex, city1, city2].company_num [gl.IsCargo];

				// 기점 도착시 경유기 여부
				if (direction0_num == 0)
				{ // 정기편 유무를 확인할 노선의 정기편 수가 0이면, 아래 조건문을 진행한다.
					// With no regular flight on this city pair, a route with stop_over 1 takes its
					// second count from the next gl.Route entry, and one with stop_over 2 from the
					// previous entry.
					if (gl.Route [gl.CompanyIndex, a].stop_over == 1)
					{
						direction1_num = gl.RouteSum [gl.CompanyIndex, gl.Route [gl.CompanyIndex, a + 1].city [0], gl.Route [
							gl.CompanyIndex, a + 1].city [1]].company_num [
							gl.IsCargo];
					
					} else if (gl.Route [gl.CompanyIndex, a].stop_over == 2) {
						direction1_num = gl.RouteSum [gl.CompanyIndex, gl.Route [gl.CompanyIndex, a - 1].city [0], gl.Route [
							gl.CompanyIndex, a - 1].city [1]].company_num [
							gl.IsCargo];
					}
				}
				
				// 도시지점
				if (!gl.IsRouteListFromAirport)
				{
					// Filter by list type: 0 takes every route; 1 takes more than one regular
					// flight, none here but some on the adjacent leg, or exactly one with cs 0 or
					// 3; 2 takes none on either count, or exactly one with cs 1, 2 or 4; 3 takes
					// cs 2 or 4; 4 takes any stop_over above 0; 5 takes favorite == 1.
					if (gl.RouteListType == 0
					    || (gl.RouteListType == 1 && (direction0_num > 1 || (direction0_num == 0 && direction1_num > 0))) // 정기편 운영 노선!
					    || (gl.RouteListType == 1 && direction0_num == 1 && (gl.Route [gl.CompanyIndex, a].cs == 0 || gl.Route [gl.CompanyIndex, a].cs == 3))
					    
					    || (gl.RouteListType == 2 && direction0_num == 0 && direction1_num == 0) // 정기편 미운영 노선!
					    || (gl.RouteListType == 2 && direction0_num == 1 && (gl.Route [gl.CompanyIndex, a].cs == 1 || gl.Route [gl.CompanyIndex, a].cs == 2 || gl.Route [gl.CompanyIndex, a].cs == 4))
					    
					    || (gl.RouteListType == 3 && (gl.Route [gl.CompanyIndex, a].cs == 2 || gl.Route [gl.CompanyIndex, a].cs == 4))

					    || (gl.RouteListType == 4 && gl.Route [gl.CompanyIndex, a].stop_over > 0)
					    ||  (gl.RouteListType == 5 && gl.Route [gl.CompanyIndex, a].favorite == 1))
					{
						route [total_item_num] = a;
						total_item_num++;
						if (gl.RouteListType == 3 && gl.Route [gl.CompanyIndex, a].cs == 2)
						{
							codeshare_slave_num++;
						}
					}
				} 
				else if (city1 == gl.SelectedCityforAirport && airport1 == gl.SelectedAirportforAirport
				         || city2 == gl.SelectedCityforAirport && airport2 == gl.SelectedAirportforAirport)
				{
					// Same type filter as the city branch above, applied only to routes that touch
					// the selected airport.
					if (gl.RouteListType == 0 // 공항 지점 - 공항 지점에서 진입했을 때 여정 리스트
					    || (gl.RouteListType == 1 && (direction0_num > 1 || (direction0_num == 0 && direction1_num > 0)))
					    || (gl.RouteListType == 1 && direction0_num == 1 && (gl.Route [gl.CompanyIndex, a].cs == 0 || gl.Route [gl.CompanyIndex, a].cs == 3))
					    
					    || (gl.RouteListType == 2 && direction0_num == 0 && direction1_num == 0)
					    || (gl.RouteListType == 2 && direction0_num == 1 && (gl.Route [gl.CompanyIndex, a].cs == 1 || gl.Route [gl.CompanyIndex, a].cs == 2 || gl.Route [gl.CompanyIndex, a].cs == 4))
					    
					    || (gl.RouteListType == 3 && (gl.Route [gl.CompanyIndex, a].cs == 2 || gl.Route [gl.CompanyIndex, a].cs == 4))
					    
					    || (gl.RouteListType == 4 && gl.Route [gl.CompanyIndex, a].stop_over > 0)
					    || (gl.RouteListType == 5 && gl.Route [gl.CompanyIndex, a].favorite == 1))
					{
						route [total_item_num] = a;
						total_item_num++;
						if (gl.RouteListType == 3 && gl.Route[gl.CompanyIndex, a].cs == 2)
						{
							codeshare_slave_num++;
						}
					}
				}
			}
		}
	}

    

	/// <summary>
	/// Order matters: rebuild the array, re-rank it, put the pooled rows back at positions 0 to 15
	/// at the top, then refresh the header and rows; any highlighted row is drawn unselected
	/// afterwards.
	/// </summary>
	public void ReInit() {
		SetRouteArray ();
		GetOrder(gl.RouteListSortBy);

        ResetScrollList();
		UpdateView ();
		UpdateScrollView ();

        if (selected_button != null)
        {
            selected_button.GetComponent<Image>().sprite = spriteBar[0];
        }
	}

	/// <summary>
	/// Without a prefab the method returns before ResetScrollList, so is_init_complete stays false
	/// and UpdateScrollView never draws anything.
	/// </summary>
	void InitScrollList()
	{
		if (prefab_scroll_list == null) {
			return;
		}

		for (int i = 0; i < max_display_scroll_num; ++i) {
			
			// 프리팹의 랜더 오브젝트.
			GameObject unit = Instantiate (prefab_scroll_list) as GameObject;
			var evt_fav_press = unit.transform.FindChild("ButtonFavorite").GetComponent<Button>().onClick;
			// The favorite button of each row is wired to TabFavorite once here; recycled rows
			// keep the listener.
			evt_fav_press.AddListener(TabFavorite);
			unit.SetActive(true);

			// 리스트에 넣는다.
			unit_list.Add (unit);
		}

		ResetScrollList();
	}

    void ResetScrollList()
    {   // scrolling layer (content)
        RectTransform content_rect = scrolling_layer.gameObject.GetComponent<RectTransform>();

		// 프레임 안에서, 스크롤링 레이어의 사이즈 조정.
        content_rect.sizeDelta = new Vector2(content_rect.rect.width, total_item_num * scroll_item_distance); //여정 리스트 전체 높이
		content_rect.localPosition = new Vector3(begin_drag_position.x, begin_drag_position.y, 0.0f);

		Vector3 pos = scrolling_layer.GetComponent<RectTransform>().position;
		// 컨텐츠를 초기화
		int i = 0;
		// Row i is named prefix + i and placed i row pitches below the top of the content, so the
		// pool always restarts as positions 0 to 15.
		foreach (GameObject g in unit_list) {
			g.transform.name = prefab_name + i;
			g.transform.SetParent (scrolling_layer.transform);

			g.GetComponent<RouteListUnit>().textCity0.fontSize = font_size;
			g.GetComponent<RouteListUnit>().textCity1.fontSize = font_size;
			RectTransform rt = g.GetComponent<RectTransform> ();
			rt.localScale = Vector3.one;
			rt.position = pos;
			rt.localPosition = new Vector3 (rt.localPosition.x, rt.localPosition.y - (i * scroll_item_distance), 0.0f);

			i++;
		}

		// Resetting this together with the content position keeps scrollViewDidScroll's row math
		// in step with the rows.
		start_main_idx = 0;
		is_init_complete = true;
	}
	
	/// <summary>
	/// Moves one pooled row from one end of the window to the other. first_idx below last_idx means
	/// scrolling down: unit_list[0] goes one pitch below the last row; the reverse moves the last
	/// row above the first.
	/// </summary>
	void UpdateScrollList(int first_idx, int last_idx) {
            int idx = 0;
            if (first_idx < last_idx)
            {	// 아래로 스크롤시
                idx = 1;
            }
            else if (first_idx > last_idx)
            {	// 위로 스크롤시
                idx = -1;
            }
            else
            {
                return;
            }

            // 현재 위치 정보.
            Vector3 last_pos = unit_list[last_idx].GetComponent<RectTransform>().localPosition;

            unit_list[first_idx].GetComponent<RectTransform>().localPosition = new Vector3(last_pos.x, last_pos.y - (idx * scroll_item_distance), 0.0f);

            string name_str = unit_list[first_idx].transform.name;
            int num = int.Parse(name_str.Replace(prefab_name, string.Empty));
            // The moved row's position jumps by a whole pool: scrolling down, the row named 3
            // becomes 19 (3 + 16); scrolling up, 19 becomes 3.
            int last = num + (idx * max_display_scroll_num);
            unit_list[first_idx].transform.name = prefab_name + last;
			unit_list[first_idx].GetComponent<Image>().sprite = spriteBar[0];

            GameObject go = unit_list[first_idx];
            // The row is moved within unit_list too, so the list stays in display order and
            // unit_list[0] is always the topmost row.
            unit_list.RemoveAt(first_idx);

            if (first_idx < last_idx) {
                unit_list.Add(go);
            } else {
                unit_list.Insert(0, go);
            }

            // Every single step redraws all pooled rows, so a jump of several rows redraws the
            // pool several times.
            UpdateScrollView();
	}

    public void scrollViewDidScroll() {
		// Returns while the row pitch is still 0, which is the case before Init has measured the
		// prefab.
		if (scroll_item_distance == 0) {
			return;
		}

		Vector3 current_pos = scrolling_layer.GetComponent<RectTransform>().localPosition;

        // Turns the content offset into the row index at the top of the view: with begin y 0,
        // current y 530 and a 106 pitch, fIdx is 5.
        float fIdx = (begin_drag_position.y + current_pos.y) / scroll_item_distance;

		// Scrolls down only when rows remain below the window and the view is more than one row
		// past start_main_idx; with start 0 and fIdx 5, five rows are recycled, stopping early
		// once the window reaches the last route.
		if (start_main_idx + max_display_scroll_num < total_item_num
		    && fIdx > start_main_idx + 1) {

			int cnt = (int)fIdx - start_main_idx;
            UnityEngine.Debug.Log("cnt1 : " + cnt);
			// 스크롤 할 때
            for (int i = 0; i < cnt; i++)
			{
				UpdateScrollList(0, max_display_scroll_num - 1);
				
				// 첫 번째 아이템 인덱스 번호로 값을 넣는다.
				start_main_idx = int.Parse(unit_list[0].transform.name.Replace(prefab_name, string.Empty));
				
				if (start_main_idx + max_display_scroll_num >= total_item_num)
				{
					break;
				}
			}
		} else if (start_main_idx > 0 && fIdx < start_main_idx) {
			int cnt = start_main_idx - (int)fIdx;
            UnityEngine.Debug.Log("cnt2 : " + cnt);
			for (int i = 0; i < cnt; i++)
			{
				UpdateScrollList(max_display_scroll_num - 1, 0);
				
				// 첫 번째 아이템 인덱스 번호로 값을 넣는다.
				start_main_idx = int.Parse(unit_list[0].transform.name.Replace(prefab_name, string.Empty));
				
				if (start_main_idx <= 0)
				{
					break;
				}
			}
		}
	}

	void SaveScrollOffset() { // 현재 노선 리스트의 위치 정보를 저장
		gl.SaveRouteListScrollOffSet = scrolling_layer.GetComponent<RectTransform>().localPosition;
	}
	
	/// <summary>
	/// The row name gives the display position, not a route index; it and the total count go into
	/// shared state, and the route management view is expected to map it back.
	/// </summary>
	void TabList()
	{
		gl.PlaySound_ClickButton();
		
		GameObject g = EventSystem.current.currentSelectedGameObject;
		int itemIdx = int.Parse(g.gameObject.name.Replace (prefab_name, string.Empty));
		
			// While gl.IsEndTurn is set a tap only plays the click sound and nothing opens.
			if (!gl.IsEndTurn) {
				gl.ItemOrderIndex = itemIdx;
                gl.OrderMaxNum = total_item_num;
			
				gl.IsRouteDetailFromPlaneDetail = false;
				gl.IsRouteDetailFromGameMain = false;
				gl.IsRouteDetailFromAllianceMail = false;
				gl.IsNewRoute = false;
				
				// The start index and offset saved here are what SetScrollViewPos restores when a
				// later list is opened with SetView.
				gl.SaveRouteListScrollStartIndex = itemIdx;
				gl.SaveRouteListScrollOffSet = scrolling_layer.GetComponent<RectTransform>().localPosition;
				
				// The new view is parented to the main scene first, then this list's parent object
				// is destroyed, closing the list.
				GameObject objMakeRoute = Instantiate (Resources.Load<GameObject> ("SubView/MakeRoute/RouteManagementVC")) as GameObject;
				objMakeRoute.transform.SetParent(SceneLoader.GameMainScene.transform);
				objMakeRoute = null;

				Destroy(gameObject.transform .parent.gameObject);
			}
		
	}
	
	void TabFavorite()
	{
		GameObject g = EventSystem.current.currentSelectedGameObject;
		// The favorite button is a child of the row, so the position comes from the parent's name.
		int itemIdx = int.Parse(g.transform.parent.name.Replace (prefab_name, string.Empty));
		
		int itemOrderIdx = 0;
		// Reverses the ranking: finds the route-array slot whose rank equals the row's position,
		// the same lookup UpdateScrollView uses; if none matches, slot 0 is used.
		for (int a = 0; a < total_item_num; a++)
		{
			if (gl.ItemOrder[a] == itemIdx)
			{
				itemOrderIdx = a;
				break;
			}
		}
		
		selected_route = route [itemOrderIdx];
		int favorite;
		if (gl.Route [gl.CompanyIndex, selected_route].favorite == 0) {
			favorite = 1;
		} else {
			favorite = 0;
		}
		
		// Fields are joined with a backtick and a space; the requested value is the opposite of
		// the current flag, but gl.Route is changed only in ResponseFromServer after the server
		// confirms.
		string sendMsg = string.Format(
			"{0}` {1}` {2}` {3}", 
			/* 0 */gl.Route [gl.CompanyIndex, selected_route].idx, 
			/* 1 */favorite,
			/* 2 */gl.UserID,
			/* 3 */gl.Passwd);
		
		request_idx = REQUEST.CHANGE_FAVORITE;
		RequestToServer("route/change_favorite.php", sendMsg);
	}
	
	/// <summary>
	/// Writes a rank for each listed route into gl.ItemOrder: entry i becomes the display position
	/// of route[i]. The cases compare every pair and add one to whichever of the two should come
	/// later, so n routes get ranks 0 to n-1, each used once.
	/// </summary>
	void GetOrder(int sort_by) {
		for (int idx = 0; idx < total_item_num; idx++) {
			gl.ItemOrder[idx] = 0;
		}

		Stopwatch sw = Stopwatch.StartNew();

		switch (sort_by) {
		// 기점
		case 0:
			// Case 0 keeps the order in which SetRouteArray found the routes.
			for (int idx = 0; idx < total_item_num; idx++) {
				gl.ItemOrder[idx] = idx;
			}
			break;
		// 노선
		case 1:
			// Sorts by first city name, then first airport number, then second city name, all
			// ascending; full ties add one to the later entry, so earlier entries stay first.
			for (int idx0 = 0; idx0 < total_item_num - 1; idx0++) {
				string city_name0 = gl.City[gl.Route[gl.CompanyIndex, route[idx0]].city[0]].name;				
				string city_name1 = gl.City[gl.Route[gl.CompanyIndex, route[idx0]].city[1]].name;

				for (int idx1 = idx0 + 1; idx1 < total_item_num; idx1++) {
					string s0_city_name0 = gl.City[gl.Route[gl.CompanyIndex, route[idx1]].city[0]].name;
					string s0_city_name1 = gl.City[gl.Route[gl.CompanyIndex, route[idx1]].city[1]].name;

					if (String.CompareOrdinal(city_name0, s0_city_name0) > 0) {
						gl.ItemOrder[idx0]++;
					} else if (String.CompareOrdinal(city_name0, s0_city_name0) < 0) {
						gl.ItemOrder[idx1]++;
					} else if (gl.Route[gl.CompanyIndex, route[idx0]].airport[0] > gl.Route[gl.CompanyIndex, route[idx1]].airport[0]) {
						gl.ItemOrder[idx0]++;
					} else if (gl.Route[gl.CompanyIndex, route[idx0]].airport[0] < gl.Route[gl.CompanyIndex, route[idx1]].airport[0]) {
						gl.ItemOrder[idx1]++;
					} else if (String.CompareOrdinal(city_name1, s0_city_name1) > 0) {
						gl.ItemOrder[idx0]++;
					} else {
						gl.ItemOrder[idx1]++;
					}
				}
			}

			// Each route with stop_over 2 is moved to the rank right after route[idx - 1],
			// shifting the ranks in between by one. For example, with the previous entry at rank 2
			// and this one at 7, ranks 3 to 6 move up one and this becomes 3; with previous at 4
			// and this at 1, ranks 2 and 3 drop one, the previous becomes 3 and this one 4.
			for (int idx = 1; idx < total_item_num; idx++) {
				int idx2 = 0;
				if (gl.Route[gl.CompanyIndex, route[idx]].stop_over == 2) {
					idx2 = gl.ItemOrder[idx];

					if (gl.ItemOrder[idx] < gl.ItemOrder[idx - 1]) {
						gl.ItemOrder[idx] = gl.ItemOrder[idx - 1];

						for (int idx0 = 0; idx0 < total_item_num; idx0++) {
							if (gl.ItemOrder[idx0] > idx2 && gl.ItemOrder[idx0] < gl.ItemOrder[idx]) {
								gl.ItemOrder[idx0]--;
							}
						}

						gl.ItemOrder[idx - 1]--;
					} else {
						for (int idx0 = 0; idx0 < total_item_num; idx0++) {
							if (gl.ItemOrder[idx0] > gl.ItemOrder[idx - 1] && gl.ItemOrder[idx0] < idx2) {
								gl.ItemOrder[idx0]++;
							}
						}

						gl.ItemOrder[idx] = gl.ItemOrder[idx - 1] + 1;
					}
				}
			}
			break;
		// 거리
		case 2:
			// Distances are worked out only on the first outer pass (flag 0) and reused after
			// that; slot 0 is never needed, because entry 0 is only ever the outer item.
			int[] route_distance = new int[4000];

			int flag = 0;

			for (int idx0 = 0; idx0 < total_item_num - 1; idx0++) {
				int idx0_value = gl.GetDistance(gl.Route[gl.CompanyIndex, route[idx0]].city[0], gl.Route[gl.CompanyIndex, route[idx0]].city[1]);

				for (int idx1 = idx0 + 1; idx1 < total_item_num; idx1++) {
					if (flag == 0) {
						route_distance[idx1] = gl.GetDistance(gl.Route[gl.CompanyIndex, route[idx1]].city[0], gl.Route[gl.CompanyIndex, route[idx1]].city[1]);
					}
					
					// The shorter route gets the later rank, so distances come out longest first.
					// With distances 300, 100 and 200, the ranks end up 0, 2 and 1.
					if (idx0_value < route_distance[idx1]) {
						gl.ItemOrder[idx0]++;
					} else {
						gl.ItemOrder[idx1]++;
					}
				}

				flag = 1;
			}
			break;
        // 기종
        case 3:
			// Cached like the distances above; an index of -1 from getPlaneArrayIndex leaves the
			// plane name empty for the comparison.
			int[] plane_array_index = new int[6000];
			int list_flag = 0;
			for (int idx0 = 0; idx0 < total_item_num - 1; idx0++) {
				int plane0_array_index = gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, route[idx0]].plane_idx[0]);
				for (int idx1 = idx0 + 1; idx1 < total_item_num; idx1++) {
					if (list_flag == 0) {
						plane_array_index[idx1] = gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, route[idx1]].plane_idx[0]);
					}

					string plane0_name = string.Empty;
					string plane1_name = string.Empty;
					if (plane0_array_index > -1) {
						plane0_name = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane0_array_index].model].name;
					}
					if (plane_array_index[idx1] > -1) {
						plane1_name = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_array_index[idx1]].model].name;
					}

					// The ordinally smaller name gets the later rank, so plane names come out in
					// descending order.
					if (String.CompareOrdinal(plane0_name, plane1_name) < 0) {
						gl.ItemOrder[idx0]++;
					} else {
						gl.ItemOrder[idx1]++;
					}
				}
				list_flag = 1;
			}
			break;
        // 상태
        case 4:
			// 상태 표시
			for (int idx0 = 0; idx0 < total_item_num - 1; idx0++) {
				for (int idx1 = idx0 + 1; idx1 < total_item_num; idx1++) {
					int satisfactionInfo0 = gl.Route[gl.CompanyIndex, route[idx0]].satisfaction;
					int satisfactionInfo1 = gl.Route[gl.CompanyIndex, route[idx1]].satisfaction;

					// Cases 4 to 6 give the later rank to the smaller value, so satisfaction,
					// passengers and occupancy list highest first, using index 0 of each array.
					if (satisfactionInfo0 < satisfactionInfo1) {
						gl.ItemOrder[idx0]++;
					} else {
						gl.ItemOrder[idx1]++;
					}
				}
			}
			break;
        // 여객 숫자
        case 5:
			// 여객 숫자
			for (int idx0 = 0; idx0 < total_item_num - 1; idx0++) {
				for (int idx1 = idx0 + 1; idx1 < total_item_num; idx1++) {
					int passengerInfo0 = gl.Route[gl.CompanyIndex, route[idx0]].passenger[0];
					int passengerInfo1 = gl.Route[gl.CompanyIndex, route[idx1]].passenger[0];
					
					if (passengerInfo0 < passengerInfo1) {
						gl.ItemOrder[idx0]++;
					} else {
						gl.ItemOrder[idx1]++;
					}
				}
			}
			break;
        // 좌석/톤 점유율
        case 6:
			// 좌석/톤 점유율
			for (int idx0 = 0; idx0 < total_item_num - 1; idx0++) {
				for (int idx1 = idx0 + 1; idx1 < total_item_num; idx1++) {
					int occupancyInfo0 = gl.Route[gl.CompanyIndex, route[idx0]].occupancy[0];
					int occupancyInfo1 = gl.Route[gl.CompanyIndex, route[idx1]].occupancy[0];
					
					if (occupancyInfo0 < occupancyInfo1) {
						gl.ItemOrder[idx0]++;
					} else {
						gl.ItemOrder[idx1]++;
					}
				}
			}
			break;
        // 수익
        case 7:
			// 수익
			for (int idx0 = 0; idx0 < total_item_num - 1; idx0++) {
				for (int idx1 = idx0 + 1; idx1 < total_item_num; idx1++) {
					int profitInfo0 = gl.Route[gl.CompanyIndex, route[idx0]].profit[0];
					int profitInfo1 = gl.Route[gl.CompanyIndex, route[idx1]].profit[0];
					
					// Here the larger profit gets the later rank, so profit lists lowest first in
					// the default direction.
					if (profitInfo0 > profitInfo1) {
						gl.ItemOrder[idx0]++;
					} else {
						gl.ItemOrder[idx1]++;
					}
				}
			}
			break;
        }

		string msg = "Sorting Time : ";
		UnityEngine.Debug.Log(msg + sw.Elapsed.ToString());

		// Reverses the ranking: rank r becomes n - 1 - r, so with 5 routes 0 becomes 4 and 4
		// becomes 0.
		if (gl.RouteListSortUp) {
			int[] tmpOrder = new int[total_item_num];
			for (int i = 0; i < total_item_num; i++) {
				tmpOrder[i] = gl.ItemOrder[i];
			}
			for (int i = 0; i < total_item_num; i++) {
				gl.ItemOrder[i] = (total_item_num - tmpOrder[i]) - 1;
			}

			// For the route sort, where a stop_over 1 leg sat just before its stop_over 2 leg at
			// ranks r and r+1, reversal puts them at n-1-r and n-2-r; the -1 and +1 here give
			// n-2-r and n-1-r, so the stop_over 2 leg again follows.
			if (sort_by == 1) {
				for (int a = 0; a < total_item_num; a++) {
					if (gl.Route [gl.CompanyIndex, route[a]].stop_over == 1) {
						gl.ItemOrder [a]--;
					} else if (gl.Route [gl.CompanyIndex, route[a]].stop_over == 2) {
						gl.ItemOrder [a]++;
					}
				}
			}
		}

		// Remembers the settings used for this ranking, which Init copies back into the live
		// settings.
		gl.SaveRouteListSortBy = gl.RouteListSortBy;
		gl.SaveRouteListSortUp = gl.RouteListSortUp;
	}

	/// <summary>
	/// Pressing the active sort again flips the direction; a different sort keeps the current
	/// direction. Rows are redrawn where they are, without resetting the scroll position.
	/// </summary>
	public void SortItem(int tag) {
		gl.PlaySound_SortingButton();
		
		// 이전 정렬과 동일하면, 오름/내림 을 토글시킨다.
		if (gl.RouteListSortBy == tag) {
			gl.RouteListSortUp = !gl.RouteListSortUp;
		}
		
		gl.RouteListSortBy = tag;
		GetOrder(gl.RouteListSortBy);
		// 컨텐츠의 위치 정보 갱신 & 뷰 갱신

		UpdateScrollView();

        if (selected_button != null)
        {
            selected_button.GetComponent<Image>().sprite = spriteBar[0];
        }
	}
	
	/// <summary>
	/// Switching between passenger and cargo changes which routes pass SetRouteArray's classify
	/// check, so the whole list is rebuilt.
	/// </summary>
	public void Passenger() { // '객실' 클릭시 리스트 갱신
		gl.PlaySound_ClickButton();
		gl.IsCargo = 0;

		ReInit();
	}
	
	public void Cargo() { // '화물' 클릭시 리스트 갱신
		gl.PlaySound_ClickButton();
		gl.IsCargo = 1;

		ReInit();
	}

	// 좌우 슬라이딩 버튼.
	public void Previous() { // 이전 버튼
		gl.PlaySound_NextButton();
		
		// Steps back through list types 0 to 5 and wraps from 0 to 5. Types 1 and 2 are skipped
		// when gl.OtherUser.is_mna_user is set and CompanyIndex is 1, and type 4 is skipped when
		// it lists no routes. Landing on 5 by wrapping stops at once.
		bool is_loop = true;
		
		while (is_loop) {
			gl.RouteListType--;
			if (gl.RouteListType < 0)
			{
				gl.RouteListType = 5;
				is_loop = false;
			}
			else if (gl.RouteListType == 1 || gl.RouteListType == 2)
			{
				if (gl.OtherUser.is_mna_user && gl.CompanyIndex == 1) {
					is_loop = true;
				} else {
					is_loop = false;
				}
			}
			else if (gl.RouteListType == 4)
			{
				// RouteListType is already 4 here, so this call counts the stop-over routes and
				// the loop moves on if there are none.
				SetRouteArray();
				if (total_item_num <= 0)
				{
					is_loop = true;
				}
				else
				{
					is_loop = false;
				}
			}
			else
			{
				is_loop = false;
			}
		}
		
		// The chosen type is stored so the list can open on it again.
		gl.SaveRouteListType = gl.RouteListType;
		
		ReInit();
	}
	
	public void Next() { // 다음 버튼
		gl.PlaySound_NextButton();
		
		// Same rules as Previous in the other direction: after 5 the type wraps to 0 and stops
		// there.
		bool is_loop = true;
		
		while (is_loop) {
			gl.RouteListType++;
			if (gl.RouteListType > 5)
			{
				gl.RouteListType = 0;
				is_loop = false;
			}
			else if (gl.RouteListType == 1 || gl.RouteListType == 2)
			{
				if (gl.OtherUser.is_mna_user && gl.CompanyIndex == 1) {
					is_loop = true;
				} else {
					is_loop = false;
				}
			}
			else if (gl.RouteListType == 4)
			{
				SetRouteArray();
				if (total_item_num <= 0)
				{
					is_loop = true;
				}
				else
				{
					is_loop = false;
				}
			}
			else
			{
				is_loop = false;
			}
		}
		
		gl.SaveRouteListType = gl.RouteListType;
		ReInit();
	}
	
	public void SetAllRoute() { // '전체 여정 설정'
		gl.PlaySound_OpeningSubMenu();
				
		// Opens the set-all view under the main scene and closes this list the same way TabList
		// does.
		GameObject openSetAllRouteView = Instantiate(Resources.Load<GameObject>("SubView/RouteList/SetAllRouteVC")) as GameObject;
		openSetAllRouteView.transform.SetParent(SceneLoader.GameMainScene.transform);
		openSetAllRouteView = null;
		Destroy(gameObject.transform.parent.gameObject);
	}
	
	public void Help() {
		gl.PlaySound_HelpButton();
		
		// Each press toggles the tooltip group. The loop moves each of labels 1 to 8 right when
		// needed, so it starts at least 20 units after the end of the previous label's text:
		// previous at x 100 with width 80 pushes the next to at least 200.
		tooltip = tooltip == true ? false : true;
        groupTooltip.SetActive(tooltip); 

        #region 말풍선?의 위치 조정
        for (int i = 1; i < 9; i++)
        {
            RectTransform current_tooltip_localpos = imageTooltip[i].GetComponent<RectTransform>();
            RectTransform prev_tooltip_localpos = imageTooltip[i - 1].GetComponent<RectTransform>();

            if (imageTooltip[i].GetComponent<RectTransform>().localPosition.x < imageTooltip[i - 1].GetComponent<RectTransform>().localPosition.x + imageTooltip[i-1].GetComponent<Text>().preferredWidth + 20.0f)
            {
                current_tooltip_localpos.localPosition = new Vector3(prev_tooltip_localpos.localPosition.x + imageTooltip[i - 1].GetComponent<Text>().preferredWidth + 20.0f, current_tooltip_localpos.localPosition.y, current_tooltip_localpos.localPosition.z);
            }
        }
        #endregion
      

    }
	
	public void Back() {
		gl.PlaySound_ClosingPage();

		// Clearing the saved offset and the airport flag means the next list starts at the top and
		// in the city view.
		gl.SaveRouteListScrollOffSet = Vector2.zero;
		gl.IsRouteListFromAirport = false;

		Destroy(gameObject.transform.parent.gameObject);
	}

	
	public void Fare() { // 노선리스트의 운임 토글 
		gl.PlaySound_ClickButton();
		// Alternates between 0 and 1 and saves the choice before re-ranking and redrawing.
		fare_type++;
		fare_type %= 2;

		PlayerPrefs.SetInt("FARE_TYPE", fare_type);
		GetOrder(gl.RouteListSortBy);
        UpdateView();
		UpdateScrollView();
	}
	
	public void SetView() {
		is_set_view = true;
	}

	/// <summary>
	/// Moves the content to the saved offset but leaves the pooled rows named 0 to 15; touched_idx
	/// lets Update highlight the saved row once it is visible.
	/// </summary>
	void SetScrollViewPos() {
		scrolling_layer.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(gl.SaveRouteListScrollOffSet.x, gl.SaveRouteListScrollOffSet.y, 0.0f);
		touched_idx = gl.SaveRouteListScrollStartIndex;
	}

    public void UpdateScrollView() {
        // Does nothing until ResetScrollList has named and placed the pooled rows.
        if (!is_init_complete)
        {
            return;
        }

		Color selected_color = new Color(255.0f, 255.0f, 255.0f, 255.0f);
		Color not_selected_color = new Color(255.0f, 255.0f, 255.0f, 0.0f);
		
		int company_idx = gl.CompanyIndex;

        foreach (GameObject unit in unit_list)
        {
            RouteListUnit component = unit.GetComponent<RouteListUnit>();

			int itemIdx = 0;
            if (gl != null)
            {
				int num = int.Parse(unit.transform.name.Replace(prefab_name, string.Empty));
                
			    // Rows whose position falls outside 0 to total_item_num-1 are hidden; this is how
			    // a list shorter than the pool shows fewer rows.
			    if (num < total_item_num && num > -1)
			    {
                		unit.SetActive(true);
                		itemIdx = 0;
                		// Reverse rank lookup, as in TabFavorite: itemIdx is the slot in route
                		// whose rank equals this row's position, and it stays 0 if none matches.
                		for (int a = 0; a < total_item_num; a++)
                		{
                			if (gl.ItemOrder[a] == num)
                			{
                				itemIdx = a;
                				break;
                			}
                		}

                // Appended after each city name, picked by the route's airport number 0, 1 or 2.
                string[] airport = new string[] { "¹", "²", "³" };

                int plane_idx = gl.Route [company_idx, route [itemIdx]].plane_idx [0];

				component.textCity0.text = gl.City [gl.Route [company_idx, route [itemIdx]].city [0]].name + airport[gl.Route [company_idx, route [itemIdx]].airport [0]] + " - ";
				component.textCity1.text = " " + gl.City [gl.Route [company_idx, route [itemIdx]].city [1]].name + airport[gl.Route [company_idx, route [itemIdx]].airport [1]];

				int companies_num = gl.RouteSum [company_idx, gl.Route [company_idx, route [itemIdx]].city [0], gl.Route [company_idx, route [itemIdx]].city [1]].company_num [gl.IsCargo];
				// City label colors: grey whenever gl.OtherUser.is_mna_user is set for company 1;
				// otherwise green when the city pair has no regular flight, or exactly one with cs
				// other than 0 or 3; red in every other case.
				if (company_idx == 1 && gl.OtherUser.is_mna_user) {
					component.textCity0.color = new Color(65.0f / 255.0f, 65.0f / 255.0f, 65.0f / 255.0f);
					component.textCity1.color = new Color(65.0f / 255.0f, 65.0f / 255.0f, 65.0f / 255.0f);
				} else if (companies_num < 1) {
					component.textCity0.color = new Color(0, 114.0f / 255.0f, 54.0f / 255.0f);
					component.textCity1.color = new Color(0, 114.0f / 255.0f, 54.0f / 255.0f);
				} else if (companies_num == 1) {
					if (gl.Route [company_idx, route [itemIdx]].cs == 0 || gl.Route [company_idx, route [itemIdx]].cs == 3) {
						component.textCity0.color = new Color(170.0f / 255.0f, 0, 0);
						component.textCity1.color = new Color(170.0f / 255.0f, 0, 0);
					} else {
						component.textCity0.color = new Color(0, 114.0f / 255.0f, 54.0f / 255.0f);
						component.textCity1.color = new Color(0, 114.0f / 255.0f, 54.0f / 255.0f);
					}
				} else {
					component.textCity0.color = new Color(170.0f / 255.0f, 0, 0);
					component.textCity1.color = new Color(170.0f / 255.0f, 0, 0);
				}
				
				RectTransform rt0 = component.textCity0.rectTransform;
				RectTransform rt1 = component.textCity1.rectTransform;
				RectTransform rt2 = component.imagePromotion0.rectTransform;
				RectTransform rt3 = component.imagePromotion1.rectTransform;
				
				// Labels are sized to their text so the second city label can start where the
				// first one ends.
				rt0.sizeDelta = new Vector2(component.textCity0.preferredWidth, 50.0f);
				rt1.sizeDelta = new Vector2(component.textCity1.preferredWidth, 50.0f);
				
				// A promotion at the origin shifts the first label right by the promotion image
				// width from the base x of -570 and centers the image in that gap.
				if (gl.UserAirport[gl.Route[company_idx ,route[itemIdx]].city[0], 0].promotion > 0)
				{
					rt0.localPosition = new Vector3(-570.0f + component.imagePromotion0.preferredWidth, rt0.localPosition.y, rt0.localPosition.z);
					component.imagePromotion0.gameObject.SetActive(true);
					rt2.localPosition = new Vector3(-570.0f + component.imagePromotion0.preferredWidth / 2.0f, rt2.localPosition.y, rt2.localPosition.z);
				}
				else
				{
					rt0.localPosition = new Vector3(-570.0f, rt0.localPosition.y, rt0.localPosition.z);
					component.imagePromotion0.gameObject.SetActive(false);
				}
				
				if (gl.UserAirport[gl.Route[company_idx, route[itemIdx]].city[1], 0].promotion > 0)
				{
					// The second label follows the first label's width plus the width of
					// imagePromotion0, and the second promotion image is shown or hidden through
					// its alpha rather than SetActive.
					rt1.localPosition = new Vector3(rt0.localPosition.x + component.textCity0.preferredWidth + component.imagePromotion0.preferredWidth, rt1.localPosition.y, rt1.localPosition.z);
					component.imagePromotion1.color = selected_color;
					rt3.localPosition = new Vector3(rt0.localPosition.x + component.textCity0.preferredWidth + component.imagePromotion0.preferredWidth / 2.0f + 6.0f, rt3.localPosition.y, rt3.localPosition.z);
				}
				else
				{
					rt1.localPosition = new Vector3(rt0.localPosition.x + component.textCity0.preferredWidth, rt1.localPosition.y, rt1.localPosition.z);
					component.imagePromotion1.color = not_selected_color;
				}
				
				// DistanceUnits 0 shows kilometers; any other value converts the same distance to
				// miles.
				if (gl.DistanceUnits == 0)
				{
					component.textDistance.text = Currency.currency(gl.GetDistance(gl.Route[company_idx, route[itemIdx]].city[0], gl.Route[company_idx, route[itemIdx]].city[1])) + "km";
				}
				else
				{
					component.textDistance.text = Currency.currency(gl.Kilometers2Miles(gl.GetDistance(gl.Route[company_idx, route[itemIdx]].city[0], gl.Route[company_idx, route[itemIdx]].city[1]))) + "mi";
				}
                
                component.textPlane.color = new Color(65.0f / 255.0f, 65.0f / 255.0f, 65.0f / 255.0f);
                if (plane_idx > 0)
                {
				
					// Counts extra planes among slots 1 to 4 with an id above 0; a route with two
					// extra planes shows the first plane's model name followed by " +2".
					int plane_num = 0;
					for (int a = 1; a < 5; a++)
					{
						if (gl.Route[company_idx, route[itemIdx]].plane_idx[a] > 0)
						{
							plane_num++;
						}
					}
					
					if (gl.Route[company_idx, route[itemIdx]].stop_over == 2)
					{
						component.textPlane.text = "";
					}
					else if (gl.Route[company_idx, route[itemIdx]].plane_idx[1] > 0)
					{
						component.textPlane.text = gl.PlaneInfo[gl.Plane[company_idx, gl.getPlaneArrayIndex(plane_idx)].model].name + " +" + plane_num;
					}
					else
					{
						component.textPlane.text = gl.PlaneInfo[gl.Plane[company_idx, gl.getPlaneArrayIndex(plane_idx)].model].name;
					}
				}
				else
				{
					// Without a plane in slot 0, routes with cs 2 show nothing and all others show
					// "No plane" in red.
					if (gl.Route[company_idx, route[itemIdx]].cs == 2)
					{
						component.textPlane.text = "";
					}
					else
					{
						component.textPlane.text = "No plane";
						component.textPlane.color = new Color(170.0f / 255.0f, 0.0f, 0.0f);
					}
				}
				
				component.textSchedule.text = "" + gl.Route[company_idx, route[itemIdx]].schedule;
				
				int max_schedule = 0;
				// Adds the maximum schedule for every slot with plane_idx >= 0. A plain route uses
				// its own two cities; a stop_over 1 route also uses the destination of the next
				// gl.Route entry, and any other stop_over value uses the origin of the previous
				// entry.
				if (gl.Route[company_idx, route[itemIdx]].stop_over == 0)
				{
					for (int a = 0; a < 5; a++)
					{
						if (gl.Route[company_idx, route[itemIdx]].plane_idx[a] >= 0) // '-1': 항공기 없음, '0' : 경유기, '1 이상' : 운항기
						{
							max_schedule += gl.GetMaxSchedule(gl.Route[company_idx, route[itemIdx]].city[0], gl.Route[company_idx, route[itemIdx]].city[1], gl.Plane[company_idx, gl.getPlaneArrayIndex(gl.Route[company_idx, route[itemIdx]].plane_idx[a])].speed);
						}
					}
				} // 기경유 노선의 경우 . stop_over = 1
				else if (gl.Route[company_idx, route[itemIdx]].stop_over == 1)
				{
					for (int a = 0; a < 5; a++)
					{
						if (gl.Route[company_idx, route[itemIdx]].plane_idx[a] >= 0)
						{
							max_schedule += gl.GetMaxScheduleStopOver(gl.Route[company_idx, route[itemIdx]].city[0], gl.Route[company_idx, route[itemIdx]].city[1], gl.Route[company_idx, route[itemIdx] + 1].city[1], gl.Plane[company_idx, gl.getPlaneArrayIndex(gl.Route[company_idx, route[itemIdx]].plane_idx[a])].speed);
						}
					}
				}
				else
				{
					for (int a = 0; a < 5; a++)
					{
						if (gl.Route[company_idx, route[itemIdx]].plane_idx[a] >= 0)
						{
							max_schedule += gl.GetMaxScheduleStopOver(gl.Route[company_idx, route[itemIdx] - 1].city[0], gl.Route[company_idx, route[itemIdx]].city[0], gl.Route[company_idx, route[itemIdx]].city[1], gl.Plane[company_idx, gl.getPlaneArrayIndex(gl.Route[company_idx, route[itemIdx]].plane_idx[a])].speed);
						}
					}
				}
				
				// The schedule turns green only when it is positive and reaches the computed
				// maximum; a zero schedule stays grey even if the maximum is 0.
				if (gl.Route[company_idx, route[itemIdx]].schedule >= max_schedule && gl.Route[company_idx, route[itemIdx]].schedule > 0)
				{					
					component.textSchedule.color = new Color(0, 164.0f / 255.0f, 54.0f / 255.0f);
				}
				else {
					component.textSchedule.color = new Color(65.0f / 255.0f, 65.0f / 255.0f, 65.0f / 255.0f);
				}
				
				// For each of the three classes, if no plane on the route has seats in it, that
				// fare is set to 0 in gl.Route itself, not only on screen.
				for (int a = 0; a < 3; a++)
				{
					bool plane_using = false;
					for (int b = 0; b < 5; b++)
					{
						if (gl.Route[company_idx, route[itemIdx]].plane_idx[b] > 0 && gl.Plane[company_idx, gl.getPlaneArrayIndex(gl.Route[company_idx, route[itemIdx]].plane_idx[b])].seat_num[a] > 0)
						{
							plane_using = true;
							break;
						}
					}
					
					if (!plane_using)
					{
						gl.Route[company_idx, route[itemIdx]].fare[a] = 0;
					}
				}
				
				int basic_fare = gl.GetBasicFare(gl.Route[company_idx, route[itemIdx]].city[0], gl.Route[company_idx, route[itemIdx]].city[1], gl.IsCargo);
				
				// The plane in slot 0 is looked up in company 0's plane table; model 94 triples
				// the basic fare.
				if (gl.Route[company_idx, route[itemIdx]].plane_idx[0] > 0 && gl.Plane[0, gl.getPlaneArrayIndex(gl.Route[company_idx, route[itemIdx]].plane_idx[0])].model == 94) {
					basic_fare *= 3;
				}
				
				// Each class is compared to its own base: class 0 to the basic fare, class 1 to
				// 2.5 times it, class 2 to 5 times it. With basic 200 and fares 300/750/1000 the
				// ratio view shows 1.50/1.50/1.00.
				float fare0 = (float)gl.Route[company_idx, route[itemIdx]].fare[0] / (float)basic_fare;
				float fare1 = (float)gl.Route[company_idx, route[itemIdx]].fare[1] / ((float)basic_fare * 2.5f);
				float fare2 = (float)gl.Route[company_idx, route[itemIdx]].fare[2] / ((float)basic_fare * 5.0f);
				
				if (fare_type == 1)
				{
					if (gl.IsCargo == 1)
					{
						if (fare0 == 0.0f) {
							// The format string has no placeholder, so this always yields "-".
							component.textFare.text = string.Format("-", fare0);
						} else {
							component.textFare.text = string.Format("{0:0.00}", fare0);
						}
					}
					else
					{
						string fare0_str;
						string fare1_str;
						string fare2_str;
						if (fare0 == 0.0f) {
							fare0_str = " - ";
						} else {
							fare0_str = string.Format("{0:0.00}", fare0);
						}
						if (fare1 == 0.0f) {
							fare1_str = "/ - ";
						} else {
							fare1_str = string.Format("/{0:0.00}", fare1);
						}
						if (fare2 == 0.0f) {
							fare2_str = "/ - ";
						} else {
							fare2_str = string.Format("/{0:0.00}", fare2);
						}
						
						component.textFare.text = fare0_str + fare1_str + fare2_str;
					}
				}
				else
				{
					if (gl.IsCargo == 1)
					{
						component.textFare.text = "" + gl.Route[company_idx, route[itemIdx]].fare[0];
					}
					else
					{
						component.textFare.text = gl.Route[company_idx, route[itemIdx]].fare[0] + "/" + gl.Route[company_idx, route[itemIdx]].fare[1] + "/" + gl.Route[company_idx, route[itemIdx]].fare[2];
					}
				}
				
				component.textSatisfaction.text = gl.Route[company_idx, route[itemIdx]].satisfaction + "%";
				component.textPassenger.text = "" + Currency.currency(gl.Route[company_idx, route[itemIdx]].passenger[0]);
				component.textOccupancy.text = gl.Route[company_idx, route[itemIdx]].occupancy[0] + "%";
				component.textProfit.text = "$" + Currency.currency(gl.Route[company_idx, route[itemIdx]].profit[0]) + "K";
				
				component.imageCodeshare.color = new Color(255.0f, 255.0f, 255.0f, 255.0f);
				
				if (gl.Route[company_idx, route[itemIdx]].cs == 2 || gl.Route[company_idx, route[itemIdx]].cs == 4)
				{
					component.imageCodeshare.sprite = spriteStopOver[0];
				}
				else if (gl.Route[company_idx, route[itemIdx]].stop_over == 1)
				{
					component.imageCodeshare.sprite = spriteStopOver[1];
				}
				else if (gl.Route[company_idx, route[itemIdx]].stop_over == 2)
				{
					component.imageCodeshare.sprite = spriteStopOver[2];
				}
				else
				{
					component.imageCodeshare.color = new Color(255.0f, 255.0f, 255.0f, 0.0f);
				}

				// Change arrows compare index 0 of each history array with index 1 or 12, chosen
				// by SceneLoader.gl.IncrementRoutes; sprite 0 marks a drop, 1 a rise, 2 no change.
				int increment_num = 0;

				if (SceneLoader.gl.IncrementRoutes == 0)
				{
					increment_num = 1;
				}
				else
				{
					increment_num = 12;
				}
				
				//여객
				if (gl.Route[company_idx, route[itemIdx]].passenger[0] - gl.Route[company_idx, route[itemIdx]].passenger[increment_num] < 0)
				{ // UP & DOWN 이미지
					component.imagePassengerVariation.sprite = spriteUpDown[0];
				}
				else if (gl.Route[company_idx, route[itemIdx]].passenger[0] - gl.Route[company_idx, route[itemIdx]].passenger[increment_num] > 0)
				{
					component.imagePassengerVariation.sprite = spriteUpDown[1];
				}
				else
				{
					component.imagePassengerVariation.sprite = spriteUpDown[2];
				}
				//점유
				if (gl.Route[company_idx, route[itemIdx]].occupancy[0] - gl.Route[company_idx, route[itemIdx]].occupancy[increment_num] < 0)
				{
					component.imageOccupancyVariation.sprite = spriteUpDown[0];
				}
				else if (gl.Route[company_idx, route[itemIdx]].occupancy[0] - gl.Route[company_idx, route[itemIdx]].occupancy[increment_num] > 0)
				{
					component.imageOccupancyVariation.sprite = spriteUpDown[1];
				}
				else
				{
					component.imageOccupancyVariation.sprite = spriteUpDown[2];
				}
				//수익
				if (gl.Route[company_idx, route[itemIdx]].profit[0] - gl.Route[company_idx, route[itemIdx]].profit[increment_num] < 0)
				{
					component.imageProfitVariation.sprite = spriteUpDown[0];
				}
				else if (gl.Route[company_idx, route[itemIdx]].profit[0] - gl.Route[company_idx, route[itemIdx]].profit[increment_num] > 0)
				{
					component.imageProfitVariation.sprite = spriteUpDown[1];
				}
				else
				{
					component.imageProfitVariation.sprite = spriteUpDown[2];
				}

                // Only company 0 gets the favorite button; its icon is picked by the favorite
                // flag, 0 or 1.
                if (company_idx == 0)
                {
                    component.buttonFavorite.gameObject.SetActive(true);
                    component.buttonFavorite.transform.FindChild("ImageFavorite").GetComponent<Image>().sprite = spriteFavorite[gl.Route[company_idx, route[itemIdx]].favorite];
                }
                else
                {
                    component.buttonFavorite.gameObject.SetActive(false);
                }
				
				component.imagePassengerVariation.color = new Color(255.0f, 255.0f, 255.0f, 255.0f);
				component.imageOccupancyVariation.color = new Color(255.0f, 255.0f, 255.0f, 255.0f);
				component.imageProfitVariation.color = new Color(255.0f, 255.0f, 255.0f, 255.0f);
				
				component.textSatisfaction.color = new Color(65.0f / 255.0f, 65.0f / 255.0f, 65.0f / 255.0f);
				// A route started this turn shows "New" in green, with passenger, occupancy and
				// profit text cleared and the change arrows hidden.
				if (gl.Route[company_idx, route[itemIdx]].start_turn == gl.TurnNum)
				{
					component.textSatisfaction.color = new Color(0, 114.0f / 255.0f, 54.0f / 255.0f);
					component.textSatisfaction.text = "New";
					component.textPassenger.text = "";
					component.textOccupancy.text = "";
					component.textProfit.text = "";
					
					component.imagePassengerVariation.color = new Color(255.0f, 255.0f, 255.0f, 0.0f);
					component.imageOccupancyVariation.color = new Color(255.0f, 255.0f, 255.0f, 0.0f);
					component.imageProfitVariation.color = new Color(255.0f, 255.0f, 255.0f, 0.0f);
				}	
				
				// A route with cs == 1 overrides everything set above with the waiting-approval
				// text and blanks the other fields.
				if (gl.Route[company_idx, route[itemIdx]].cs == 1)
				{
					component.textCity0.text = lang_mgr.getString("waiting_approval");
					component.textCity0.color = new Color(0, 114.0f / 255.0f, 54.0f / 255.0f);
					component.textCity1.text = "";
					component.textPlane.text = "";
					component.textDistance.text = "";
					component.textFare.text = "";
					component.textSchedule.text = "";
					component.textSatisfaction.text = "";
					component.textPassenger.text = "";
					component.imagePassengerVariation.color = new Color(255.0f, 255.0f, 255.0f, 0.0f);
					component.textOccupancy.text = "";
					component.imageOccupancyVariation.color = new Color(255.0f, 255.0f, 255.0f, 0.0f);
					component.textProfit.text = "";
					component.imageProfitVariation.color = new Color(255.0f, 255.0f, 255.0f, 0.0f);
					component.imagePromotion0.color = new Color(255.0f, 255.0f, 255.0f, 0.0f);
					component.imagePromotion1.color = new Color(255.0f, 255.0f, 255.0f, 0.0f);
				}
			    }
                else
                {
                    unit.SetActive(false);
                }
            }
        }


    }
	
	public void UpdateView() {
		
		textRouteType.text = lang_mgr.getString("route_list_type_"+gl.RouteListType);
		textRouteNum.text = total_item_num + " Routes";
		// The set-all button is disabled for other companies, at end of turn, or when every listed
		// route was counted as cs 2; an empty list also disables it, since both counts are then 0.
		if (codeshare_slave_num == total_item_num || gl.CompanyIndex != 0 || gl.IsEndTurn) {
			SetGui.SetButtonDisable(buttonAllRouteSet);
		} else {
			SetGui.SetButtonEnable(buttonAllRouteSet);
		}

        // Sort value 0 has no tab, so every tab is drawn plain first and only values 1 to 7 light
        // tab value - 1.
        for (int a = 0; a < 7; a++)
        {
            buttonSort [a].image.sprite = spriteTab [0];
        }
        if (gl.RouteListSortBy > 0) {
            buttonSort[gl.RouteListSortBy - 1].image.sprite = spriteTab [1];
        }

        // The icon of the fifth sort tab and the fifth tooltip text follow the passenger or cargo
        // setting.
        buttonSort [4].transform.FindChild ("Image").GetComponent<Image> ().sprite = spriteClassify [gl.IsCargo];
        //tooltip
		if (gl.IsCargo == 0)
		{
        	buttonPassenger.image.sprite = spritePassenger[1];
        	buttonCargo.image.sprite = spriteCargo[0];
			//캡션 변화 - 여객 -> 객실
			textTooltip[4].text = lang_mgr.getString("cargo_type_0");
		}
		else
		{
        	buttonPassenger.image.sprite = spritePassenger[0];
        	buttonCargo.image.sprite = spriteCargo[1];
			textTooltip[4].text = lang_mgr.getString("cargo_type_1");
		}
    }
	
	protected override void ResponseFromServer(string content) {
		if (request_idx == REQUEST.CHANGE_FAVORITE) {
			// Only "change_favorite_ok" flips the local flag on selected_route and redraws; any
			// other reply is shown to the user inside brackets and the flag stays as it was.
			if (content.Equals("change_favorite_ok"))
			{
				if (gl.Route [gl.CompanyIndex, selected_route].favorite == 0) {
					gl.Route [gl.CompanyIndex, selected_route].favorite = 1;
				} else {
					gl.Route [gl.CompanyIndex, selected_route].favorite = 0;
				}

				UpdateScrollView();
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);
			}
		}
	}
}
