/*
 * Shows the news list as a horizontal scroller that reuses at most five row objects for gl.NewsNum
 * items spaced 300 units apart. Start records the layer's starting position, and after a short
 * delay the rows are created and laid out. Each row's name ends with the news index it shows, and
 * UpdateScrollView reads that index to fill the row. As the layer scrolls, scrollViewDidScroll
 * compares the scrolled distance with start_main_idx, the leftmost row's index. UpdateScrollList
 * then moves a row from one end to the other and renames it five indices further along.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;


[RequireComponent(typeof(ScrollRect))]
public class NewsScrollView : MonoBehaviour, IBeginDragHandler {
	private const int max_display_scroll_num = 5;	// 한 화면에서 보이는 최대 scroll 개수
	/// <summary>
	/// With five rows this is 4, the last index of unit_list. Recycling uses it only when more than
	/// five items exist, so the list is full at that point.
	/// </summary>
	private const int ofs = max_display_scroll_num - 1;					// 움직이는 방향이 가려지는 개수

	public GameObject prefab_scroll_list;		// 반복되는 화면
	public RectTransform scrolling_layer;

	public Text textNoNews;

	string prefab_name = "scroll_content_";
	/// <summary>
	/// Also the divisor that turns scrolled distance into a count of items.
	/// </summary>
	int scroll_item_distance = 300;			// scroll 되는 content의 간격 <- 상수로 간주한다

	List<GameObject>	unit_list;				// 화면에 표시되는 리스트
	Vector3	begin_drag_position;				// scroll 시작 위치 저장 <- Vector2로 처리할 때 일부 값이 잘려나가는 문제 있음
	/// <summary>
	/// Index of the news item in the leftmost row, updated after each recycle.
	/// </summary>
	int		start_main_idx;						// 최초 화면에 뜬 index
	bool	is_init_complete;					// 초기화 완료 포지션

	int total_item_num;
	

	void Start () {
		unit_list = new List<GameObject>();
		begin_drag_position = scrolling_layer.localPosition;		// 드래그 시작점 저장
		// Without gl the list starts empty and shows textNoNews.
		if( null == SceneLoader.gl )	total_item_num = 0;
		else							total_item_num = SceneLoader.gl.NewsNum;
		StartCoroutine(InitScrollList());
	}

	IEnumerator InitScrollList() {
		yield return new WaitForSeconds(0.01f);		// 다른 Awake 끝난 이후에 Init 한다.

		// Creates min(5, total_item_num) rows, so 3 items give 3 rows and 12 items give 5.
		for(int i=0; i<max_display_scroll_num; ++i) {
			// 화면에 보여지는 내용만 Prefab으로 생성하여 관리한다
			if(i >= total_item_num)	break;
			GameObject scroll_list = (GameObject)Object.Instantiate(prefab_scroll_list);
			unit_list.Add (scroll_list);
		}

		ResetScrollList();
	}

	void ResetScrollList() {
		if( total_item_num == 0 )	textNoNews.enabled = true;
		else						textNoNews.enabled = false;

		// The content width covers every item, not just the rows. With 12 items it is 3600 wide,
		// so the ScrollRect can scroll through the whole list.
		scrolling_layer.sizeDelta = new Vector2( total_item_num*scroll_item_distance, 420 );
		// Puts the layer back at the recorded origin, which is the zero point for
		// scrollViewDidScroll.
		scrolling_layer.localPosition = new Vector3(begin_drag_position.x, begin_drag_position.y,0);
		Vector3 screen_position = scrolling_layer.position;
		int j = 0;
		foreach(GameObject unit in unit_list) {
			unit.transform.name = string.Format("{0}{1}", prefab_name, j);
			unit.transform.SetParent( scrolling_layer.transform );
			RectTransform rectPos = unit.GetComponent<RectTransform>();
			rectPos.localScale = Vector3.one;
			// Each row is first moved to the layer's world position and then shifted right by
			// j*300 in local space, so row j sits 300j from the first.
			rectPos.position = screen_position;
			rectPos.localPosition = new Vector3(rectPos.localPosition.x + j*scroll_item_distance, rectPos.localPosition.y, 0);
			++j;
		}

		start_main_idx = 0;
		is_init_complete = true;
		UpdateScrollView();
	}

	void UpdateScrollView() {
		// 화면에 보여지는 뉴스정보를 갱신
		if( !is_init_complete )	return;

		foreach(GameObject unit in unit_list) {
			NewsUnit news_unit = unit.GetComponent<NewsUnit>();
			// The news index is parsed from the row name, so scroll_content_7 shows gl.News[7].
			int idx = int.Parse(unit.name.Replace(prefab_name, string.Empty));
			int message_index = SceneLoader.gl.News[idx].msg_index;

			// An item is marked new when its turn is not earlier than the current turn.
			if( SceneLoader.gl.News[idx].turn >= SceneLoader.gl.TurnNum ) {
				news_unit.newMark.enabled = true;
			}
			else {
				news_unit.newMark.enabled = false;
			}
			
			// Uses the same month formula as the news panel, so turn 25 shows 1962.02.
			news_unit.textNewsDate.text = string.Format("{0}.{1:00}", (1960+SceneLoader.gl.News[idx].turn/12), (SceneLoader.gl.News[idx].turn%12)+1);
			news_unit.textNewsTitle.text = SceneLoader.gl.NewsTitle[message_index];
			// Groups of message indices read different arguments: arg[0] may be a plane, city or
			// alliance id, and arg[1] a city, month or airport. A message index outside these
			// groups changes none of the row's fields.
			if(message_index==0 || message_index==1 || message_index==2) {
				// Plane messages insert the model name. Index 2 hides the airplane picture, while
				// 0 and 1 load it by that name.
				news_unit.textNewsText.text = string.Format(SceneLoader.gl.NewsContent[message_index], SceneLoader.gl.PlaneInfo[SceneLoader.gl.News[idx].arg[0]].name);
				if(message_index==2) {
					news_unit.imageAirplane.enabled = false;
				}
				else {
					news_unit.imageAirplane.enabled = true;
					news_unit.imageAirplane.sprite = Resources.Load<Sprite>(string.Format("Sprite/Airplane/{0}", SceneLoader.gl.PlaneInfo[SceneLoader.gl.News[idx].arg[0]].name));
				}
				news_unit.imageNews.sprite = Resources.Load<Sprite>(string.Format("Sprite/News/news{0}", message_index));
			}
			else if(message_index==4 || message_index==5 || message_index==6 || message_index==7) {
				// arg[1] % 12 picks the month name, so 14 gives MonthName[2].
				news_unit.textNewsText.text = string.Format(SceneLoader.gl.NewsContent[message_index], SceneLoader.gl.City[SceneLoader.gl.News[idx].arg[0]].name, SceneLoader.gl.CountryName[SceneLoader.gl.City[SceneLoader.gl.News[idx].arg[0]].country], SceneLoader.gl.MonthName[(SceneLoader.gl.News[idx].arg[1]%12)]);
				news_unit.imageAirplane.enabled = false;
				news_unit.imageNews.sprite = Resources.Load<Sprite>(string.Format("Sprite/News/news{0}", message_index));
			}
			else if(message_index==8 || message_index==9 || message_index==10 || message_index==11) {
				news_unit.textNewsText.text = SceneLoader.gl.NewsContent[message_index];
				news_unit.imageAirplane.enabled = false;
				news_unit.imageNews.sprite = Resources.Load<Sprite>(string.Format("Sprite/News/news{0}", message_index));
			}
			else if(message_index==12) {
				news_unit.textNewsText.text = string.Format(SceneLoader.gl.NewsContent[message_index], SceneLoader.gl.City[SceneLoader.gl.News[idx].arg[0]].name, SceneLoader.gl.CountryName[SceneLoader.gl.City[SceneLoader.gl.News[idx].arg[0]].country]);
				news_unit.imageAirplane.enabled = false;
				news_unit.imageNews.sprite = Resources.Load<Sprite>(string.Format("Sprite/News/news{0}", message_index));
			}
			else if(message_index==13) {
				news_unit.textNewsText.text = string.Format(SceneLoader.gl.NewsContent[message_index], SceneLoader.gl.City[SceneLoader.gl.News[idx].arg[0]].name, SceneLoader.gl.CountryName[SceneLoader.gl.City[SceneLoader.gl.News[idx].arg[0]].country]);
				news_unit.imageAirplane.enabled = false;
				// The picture name adds the airport level, for example news13_2 for level 2.
				news_unit.imageNews.sprite = Resources.Load<Sprite>(string.Format("Sprite/News/news{0}_{1}", message_index, SceneLoader.gl.AirportInfo[SceneLoader.gl.News[idx].arg[0],SceneLoader.gl.News[idx].arg[1]].level));
			}
			else if(message_index==14) {
				news_unit.textNewsText.text = string.Format(SceneLoader.gl.NewsContent[message_index], SceneLoader.gl.City[SceneLoader.gl.News[idx].arg[0]].name, SceneLoader.gl.AirportInfo[SceneLoader.gl.News[idx].arg[0],SceneLoader.gl.News[idx].arg[1]].name);
				news_unit.imageAirplane.enabled = false;
				news_unit.imageNews.sprite = Resources.Load<Sprite>(string.Format("Sprite/News/news{0}_{1}", message_index, SceneLoader.gl.AirportInfo[SceneLoader.gl.News[idx].arg[0],SceneLoader.gl.News[idx].arg[1]].level));
			}
			else if(message_index==15) {
				int alliance_idx = SceneLoader.gl.getAllianceArrayIndex( SceneLoader.gl.News[idx].arg[0] );
				// An alliance id with no array entry shows "???" instead of formatted text.
				if( alliance_idx <= -1 ){
					news_unit.textNewsText.text = "???";
				} else{
					news_unit.textNewsText.text = string.Format(SceneLoader.gl.NewsContent[message_index], SceneLoader.gl.Alliance[alliance_idx].name);
				}
				news_unit.imageAirplane.enabled = false;
				news_unit.imageNews.sprite = Resources.Load<Sprite>(string.Format("Sprite/News/news{0}", message_index));
			}
			else if(message_index==16 || message_index==17) {
				// arg_str is the first format argument, followed by two city names.
				news_unit.textNewsText.text = string.Format(SceneLoader.gl.NewsContent[message_index], SceneLoader.gl.News[idx].arg_str, SceneLoader.gl.City[SceneLoader.gl.News[idx].arg[0]].name, SceneLoader.gl.City[SceneLoader.gl.News[idx].arg[1]].name);
				news_unit.imageAirplane.enabled = false;
				news_unit.imageNews.sprite = Resources.Load<Sprite>(string.Format("Sprite/News/news{0}", message_index));
			}
			else if(message_index==18 || message_index==19 || message_index==20) {
				news_unit.textNewsText.text = string.Format(SceneLoader.gl.NewsContent[message_index], SceneLoader.gl.City[SceneLoader.gl.News[idx].arg[0]].name, SceneLoader.gl.City[SceneLoader.gl.News[idx].arg[1]].name);
				news_unit.imageAirplane.enabled = false;
				news_unit.imageNews.sprite = Resources.Load<Sprite>(string.Format("Sprite/News/news{0}", message_index));
			}
		}
	}

	void UpdateScrollList(int first_idx, int last_idx) {
		// 움직이는 방향은 현재 정렬된 상태에서 +- 1만 증가하는 형태만 있음
		int sign;
		if(first_idx < last_idx)		sign = 1;
		else if(first_idx > last_idx)	sign = -1;
		else							return;

		// The moved row is placed one spacing beyond the row at last_idx: after the rightmost row
		// when moving forward, before the leftmost row when moving back.
		Vector3 prev_position = unit_list[last_idx].GetComponent<RectTransform>().localPosition;
		unit_list[first_idx].GetComponent<RectTransform>().localPosition = new Vector3(prev_position.x + sign*scroll_item_distance, prev_position.y, 0);

		// Element Swap
		string name = unit_list[first_idx].transform.name;
		int idx = int.Parse(name.Replace(prefab_name, string.Empty));
		// Its index jumps by five, so row 0 moved forward becomes 5 and row 6 moved back becomes
		// 1.
		int change_idx = idx + sign*max_display_scroll_num;
		unit_list[first_idx].transform.name = string.Format("{0}{1}", prefab_name, change_idx);
		GameObject temp = unit_list[first_idx];
		// The row goes to the end when moving forward and to the front when moving back. This
		// keeps unit_list sorted by index, with unit_list[0] as the leftmost item.
		unit_list.RemoveAt(first_idx);
		// 삭제 후에는 한 항목이 삭제되었으므로 순서를 하나씩 땡겨서 생각해야 한다.
		if(first_idx < last_idx)	unit_list.Add(temp);
		else						unit_list.Insert(0, temp);

		// All rows are refreshed, not only the moved one.
		UpdateScrollView();
	}

	/// <summary>
	/// Short lists never recycle, so start_main_idx stays 0 for them.
	/// </summary>
	public void OnBeginDrag(PointerEventData ev) {
		// 항목 수가 적으면 그냥 처리
		if( total_item_num <= max_display_scroll_num )	return;

		// 드래그 시작
		start_main_idx = int.Parse( unit_list[0].transform.name.Replace(prefab_name, string.Empty) );
	}

	public void scrollViewDidScroll() {
		// Guards the division below.
		if( scroll_item_distance == 0 )	return;

		//ScrollView의 DidScroll EventTrigger를 래핑하여 구현한 함수이다.
		Vector3 current_position = scrolling_layer.localPosition;	// 현재 스크롤 위치
		// cur_scroll counts the item widths scrolled from the origin; a layer moved 690 left of it
		// gives 2.3.
		float cur_scroll = ((float)(begin_drag_position.x - current_position.x)/scroll_item_distance);	// 연산을 편하게 하기 위해서 swap해서 쓴다.

		// 스크롤되면 구성요소를 추가하는 형태로 표시한다
		if(start_main_idx+max_display_scroll_num<total_item_num && cur_scroll>start_main_idx+1) {
			// 아래로 레이아웃이 넘어가면 구성요소 갱신
			int loop = (int)cur_scroll-start_main_idx;
			// Forward recycling starts only beyond start_main_idx + 1 and runs once per whole
			// width passed. With 8 items, start 0 and cur_scroll 2.3, rows 0 and 1 become 5 and 6,
			// and start_main_idx ends at 2.
			for(int i=0; i<loop; ++i) {
				UpdateScrollList(0, ofs);
				start_main_idx = int.Parse( unit_list[0].transform.name.Replace(prefab_name, string.Empty) );
				if(start_main_idx+max_display_scroll_num >= total_item_num)	break;	// 좀 거칠지만 막기 위해서 추가..
			}
		}
		else if(start_main_idx > 0 && cur_scroll < start_main_idx) {
			// 위로 레이아웃이 넘어가면 구성요소 갱신
			int loop = start_main_idx-(int)cur_scroll;
			// Backward recycling starts as soon as cur_scroll drops below start_main_idx, one
			// width earlier than the forward trigger. With start 2 and cur_scroll 0.5, rows 6 and
			// 5 become 1 and 0.
			for(int i=0; i<loop; ++i) {
				UpdateScrollList(ofs, 0);
				start_main_idx = int.Parse( unit_list[0].transform.name.Replace(prefab_name, string.Empty) );
				if(start_main_idx <= 0)	break;	// 좀 거칠지만 막기 위해서 추가..
			}
		}
	}
}
