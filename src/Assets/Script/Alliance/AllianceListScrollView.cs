/*
 * Fetches the alliance list from the server, parses it into gl.Alliance, and orders it with
 * alliances of 4 or more members first. It then shows the list through at most 18 pooled row
 * objects that are reused while scrolling. Each row's object name, "scroll_content_N", carries its
 * logical row number N, which is parsed back to decide which alliance it shows. unit_list is kept
 * in top-to-bottom order, and scrolling moves rows between its two ends while renaming them by
 * plus or minus 18.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

[RequireComponent (typeof(UnityEngine.UI.ScrollRect))]
public class AllianceListScrollView : NetworkObject, IBeginDragHandler {
	/// <summary>
	/// Alliances with fewer than 4 members are labeled "New" in green instead of getting a rank
	/// number.
	/// </summary>
	private const int NEW_MEMBER_CONDITION = 4;
	
	// 화면에 보이는 스크롤 아이템의 갯수
	private const int max_display_scroll_num = 18;
	
	// 스크롤 아이템의 y축 간격
	private const int ofs = 6;
	
	public GameObject prefab_scroll_list;
	public RectTransform scrolling_layer;
	
	/// <summary>
	/// Pooled row objects in on-screen order; index 0 is always the topmost row.
	/// </summary>
	private List<GameObject> unit_list;
	
	/// <summary>
	/// The layer's resting position, captured once in Start; scroll offsets are measured from it.
	/// </summary>
	private Vector3 begin_drag_position;
	
	private Color gray_color;
	private Color green_color;
	
	// 스크롤 뷰의 첫번째 유닛 번호
	private int start_main_idx;
	
	/// <summary>
	/// Row names are this prefix followed by the row number, and every int.Parse in this class
	/// depends on that format.
	/// </summary>
	private string prefab_name = "scroll_content_";
	
	// 스크롤 아이템의 총 갯수
	private int total_item_num;
	
	// 스크롤 아이템의 y축 간격: unit height + ofs
	private int scroll_item_distance;
	
	private enum REQUEST { GET_ALLIANCE_LIST };
	private REQUEST request_idx;
	
	/// <summary>
	/// Maps a display row number to an index in gl.Alliance.
	/// </summary>
	private List<int> order_alliance_list;

	// Use this for initialization
	void Start () {
		
		// Row pitch is the prefab height plus 6; for example, a 100-high prefab gives 106.
		this.scroll_item_distance = (int)(this.prefab_scroll_list.GetComponent<RectTransform>().rect.height + AllianceListScrollView.ofs);
		
		this.unit_list = new List<GameObject>();
		
		this.begin_drag_position = this.scrolling_layer.localPosition;
		
		this.order_alliance_list = new List<int>();
		
		this.gray_color = new Color(65f / 255f, 65f / 255f, 65f / 255f);
		this.green_color = new Color(0f, 150f / 255f, 0f);
		
		// Without gl, 30 placeholder rows are laid out, but UpdateScrollView returns early, so the
		// rows keep their prefab contents.
		if(this.gl == null) {
			this.total_item_num = 30;
			this.InitScrollList();
		}
		else {
			this.total_item_num = this.gl.AllianceNum;
			// Seeded from the cached count; the count is replaced once the server reply is parsed.
			this.requestAllianceList();
		}
	}
	
	private void InitScrollList() {
		
		if(this.prefab_scroll_list == null) {
			return;
		}
		
		// Destroys the rows from any earlier reply so that each reply rebuilds the pool from
		// scratch.
		for(int i=0; i<this.unit_list.Count; i++) {
			Destroy (this.unit_list[i]);
		}		
		this.unit_list.Clear();
		
		// Creates min(18, total) rows; 5 alliances give 5 rows.
		for(int i=0; i<AllianceListScrollView.max_display_scroll_num; i++) {
			
			if(i >= this.total_item_num) {
				break;
			}
			
			GameObject item = Instantiate(this.prefab_scroll_list) as GameObject;
			this.unit_list.Add(item);
		}
		
		this.ResetScrollList();
	}
	
	/// <summary>
	/// Sizes the content to total rows times the pitch (30 rows at 106 give a height of 3180, with
	/// a fixed width of 1180), returns the layer to its resting position, names and stacks the
	/// rows, and refills them starting from row 0.
	/// </summary>
	private void ResetScrollList() {
		
		// 스크롤 사이즈 값 초기화
		this.scrolling_layer.sizeDelta = new Vector2(1180, this.total_item_num * this.scroll_item_distance);
		// 스크롤 레이어 첫번째 유닛 위치 초기화 = 스크롤 뷰의 첫번째 유닛 위치
		this.scrolling_layer.localPosition = new Vector3(this.begin_drag_position.x, this.begin_drag_position.y, 0);
		
		// Each row is first placed at the layer origin and then moved down by i times the pitch,
		// so with a pitch of 106 row 2 sits 212 below row 0.
		Vector3 ploc = this.scrolling_layer.position;
		
		int i=0;
		foreach(GameObject item in unit_list) {
			item.transform.name = this.prefab_name + i;
			item.transform.SetParent(this.scrolling_layer.transform);
			
			RectTransform rt = item.GetComponent<RectTransform>();
			rt.localScale = Vector3.one;
			rt.position = ploc;
			rt.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y - (i * this.scroll_item_distance), 0);
			i++;
		}
		
		this.start_main_idx = 0;
		this.UpdateScrollView();
	}			
	
	private void UpdateScrollView() {
		
		if(this.gl == null) {
			return;
		}
		
		foreach(GameObject item in this.unit_list) {
			// Recovers the logical row number from the object's name.
			int main_idx = int.Parse(item.name.Replace(this.prefab_name, string.Empty));
			AllianceListContentPointer pointer = item.GetComponent<AllianceListContentPointer>();

			if(this.gl.Alliance[this.order_alliance_list[main_idx]].member_num < AllianceListScrollView.NEW_MEMBER_CONDITION) {
				pointer.alliance_rank.text = "New";
				pointer.alliance_rank.color = this.green_color;
				pointer.alliance_name.color = this.green_color;
			}
			else {
				// The rank is the position in the ordered list plus 1. Because the "New" alliances
				// are ordered last, the numbers count only established alliances.
				pointer.alliance_rank.text = (main_idx+1).ToString();
				pointer.alliance_rank.color = Color.black;
				pointer.alliance_name.color = this.gray_color;
			}
			
			int logo_idx = this.gl.Alliance[this.order_alliance_list[main_idx]].logo_idx;
			
			pointer.allianceArrayIdx = this.order_alliance_list[main_idx];
			pointer.alliance_logo.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_alliance_" + logo_idx.ToString());
			pointer.alliance_name.text = this.gl.Alliance[this.order_alliance_list[main_idx]].name;
			pointer.alliance_company_num.text = this.gl.Alliance[this.order_alliance_list[main_idx]].member_num.ToString();
			pointer.alliance_passenger_num.text = Currency.currency(this.gl.Alliance[this.order_alliance_list[main_idx]].passenger);
			pointer.alliance_cargo_num.text = Currency.currency(this.gl.Alliance[this.order_alliance_list[main_idx]].cargo_ton);
		}
		
	}	
	
	// 스크롤뷰의 첫째 아이템 인덱스(first_idx)를 마지막 스크롤 레이어의 인덱스(last_idx)로 변경(swap)
	private void UpdateScrollList(int first_idx, int last_idx) {
		
		// update됐는지 확인
		int updated;
		
		// 위로 스크롤
		if(first_idx < last_idx) {
			// Moving the top row below the bottom row means scrolling further down the list.
			updated = 1;
		}
		// 아래로 스크롤
		else if(first_idx > last_idx) {
			updated = -1;
		}
		else {
			// Equal indices mean there is nothing to swap.
			return;
		}
		
		// 마지막 스크롤 레이어
		Vector3 oldloc = this.unit_list[last_idx].GetComponent<RectTransform>().localPosition;
		
		// 스크롤뷰의 첫번째 아이템 => 마지막 스크롤 레이어로 이동
		this.unit_list[first_idx].GetComponent<RectTransform>().localPosition = new Vector3(oldloc.x, oldloc.y - updated * this.scroll_item_distance, 0);
		
		// 첫번째 아이템의 이름(first_key) 획득
		string first_key = this.unit_list[first_idx].transform.name;			
		// 첫번째 아이템의 번호(first_key_idx) 획득
		int first_key_idx = int.Parse(first_key.Replace(this.prefab_name, string.Empty));
		// 첫번째 아이템의 변경된 번호(first_key_idx) 획득
		int next_key_idx = first_key_idx + updated * AllianceListScrollView.max_display_scroll_num;
		// 첫번째 아이템의 이름 변경 = content_0 -> content_18
		this.unit_list[first_idx].transform.name = this.prefab_name + next_key_idx;
		
		// unit_list에서 스크롤뷰의 첫째 아이템 제거
		GameObject go = this.unit_list[first_idx];
		// The moved row is re-added at the opposite end so unit_list stays in top-to-bottom order.
		// For example, "scroll_content_0" goes below row 17 and becomes "scroll_content_18".
		this.unit_list.RemoveAt(first_idx);
		
		// 스크롤 뷰의 첫째 아이템을 마지막 스크롤 레이어로 이동(swap)시킨 경우
		// 스크롤 뷰의 첫째 아이템을 unit_list의 마지막 요소로 추가
		if(first_idx < last_idx) {
			this.unit_list.Add(go);
		}
		// 마지막 스크롤 레이어를 스크롤뷰의 첫째 아이템으로 이동(swap)시킨 경우
		// 마지막 스크롤 레이어를 unit_list의 첫째 요소로 추가
		else {
			// When scrolling up, the bottom row, for example "scroll_content_25", is placed above
			// the top row and renamed "scroll_content_7".
			this.unit_list.Insert(0, go);
		}
		
		// Refills every row after each swap, because the row names have changed.
		this.UpdateScrollView();
	}
	
	public void OnBeginDrag(PointerEventData ev) {
		
		// When all rows fit, no recycling happens, so there is no start row to record.
		if(this.total_item_num <= AllianceListScrollView.max_display_scroll_num) {
			return;
		}
		
		this.start_main_idx = int.Parse(this.unit_list[0].transform.name.Replace(this.prefab_name, string.Empty));
	}
	
	/// <summary>
	/// Converts the layer's offset into a count of rows scrolled and swaps rows until
	/// start_main_idx matches. For example, an offset of 350 with a pitch of 106 gives 3.3, so
	/// starting from 0 the top row is moved to the bottom 3 times.
	/// </summary>
	public void scrollViewDidScroll() {
		
		// 예외 처리
		if(this.scroll_item_distance == 0) {
			// Guards the division below for calls that arrive before Start has set the pitch.
			return;
		}
		
		// 스크롤 레이어의 첫 유닛 위치 갱신
		Vector3 curloc = this.scrolling_layer.localPosition;
		
		// 스크롤 레이어의 첫 유닛이 이동한 유닛의 갯수
		float main_idx = (curloc.y - this.begin_drag_position.y) / this.scroll_item_distance;
		
		// down scroll
		if(this.start_main_idx + AllianceListScrollView.max_display_scroll_num < this.total_item_num && main_idx > this.start_main_idx + 1) {
			
			// main_idx를 정수화
			int scroll_num = (int)main_idx - this.start_main_idx;
			
			// Recycling moves down only while rows remain below the pool; it needs more than one
			// row of travel before it starts.
			for(int i=0; i<scroll_num; i++) {
				this.UpdateScrollList(0, AllianceListScrollView.max_display_scroll_num-1);
				
				// 스크롤 레이어의 첫 스크롤 뷰 인덱스 갱신
				this.start_main_idx = int.Parse(this.unit_list[0].transform.name.Replace(this.prefab_name, string.Empty));
				// Stops once the pool's last row reaches the end of the list.
				if(this.start_main_idx + AllianceListScrollView.max_display_scroll_num >= this.total_item_num) {
					break;
				}
			}
		}
		// up scroll
		else if(this.start_main_idx > 0 && main_idx < this.start_main_idx) {
			
			// start_main_idx - main_idx가 정수화된 결과
			int scroll_num = this.start_main_idx - (int)main_idx;
			
			// For example, with start 5 and an offset of 2.7 rows, 5 - 2 = 3 bottom rows are moved
			// to the top.
			for(int i=0; i<scroll_num; i++) {
				this.UpdateScrollList(AllianceListScrollView.max_display_scroll_num-1, 0);
				
				// 스크롤 레이어의 첫 스크롤 뷰 인덱스 갱신
				this.start_main_idx = int.Parse(this.unit_list[0].transform.name.Replace(this.prefab_name, string.Empty));
				// Stops at the first row so the row numbers never become negative.
				if(this.start_main_idx <= 0) {
					break;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Reads gl without a check, so it must only be called when gl is set.
	/// </summary>
	public void requestAllianceList() {
		
		string strContent = this.gl.UserID + "` " + this.gl.Passwd;
		this.request_idx = REQUEST.GET_ALLIANCE_LIST;
		this.RequestToServer("alliance/get_alliance_list.php", strContent);
	}	
	
	protected override void ResponseFromServer(string content) {
		if(this.request_idx == REQUEST.GET_ALLIANCE_LIST) {
			int idx = 0;
			// Tokens are separated by "` " and the last token must be the ok marker. Layout: a
			// count, then 11 fields per alliance (idx, name, logo_idx, master_id, master_company,
			// member_num, passenger, cargo_ton and three options), so 2 alliances give 24 tokens.
			string[] words = Regex.Split(content, "` ");
			if(words[ words.Length-1 ].Equals("get_alliance_list_ok")) {
				// The new count updates both the global cache and this view's row total.
				this.gl.AllianceNum = this.total_item_num = int.Parse(words[idx++]);
				for(int i=0; i<this.total_item_num; i++) {
					this.gl.Alliance[i].idx = int.Parse(words[idx++]);
					this.gl.Alliance[i].name = words[idx++];
					this.gl.Alliance[i].logo_idx = int.Parse(words[idx++]);
					this.gl.Alliance[i].master_id = int.Parse(words[idx++]);
					this.gl.Alliance[i].master_company = words[idx++];
					this.gl.Alliance[i].member_num = int.Parse(words[idx++]);
					this.gl.Alliance[i].passenger = int.Parse(words[idx++]);
					this.gl.Alliance[i].cargo_ton = int.Parse(words[idx++]);
					for(int j=0; j<3; j++) {
						this.gl.Alliance[i].option[j] = int.Parse(words[idx++]);
					}
				}
				
				// 정렬
				this.OrderAllianceList();
				// Ordering must come first, because filling the rows indexes through
				// order_alliance_list.
				this.InitScrollList();
			}
			else {
				this.gl.MessageAdd = string.Format("[{0}]", content);
				this.showMessageBox(MessageType.NORMAL, 15);
			}
		}
	}
	
	/// <summary>
	/// Two passes keep the server order within each group; member counts [5,2,7,3] give the order
	/// [0,2,1,3].
	/// </summary>
	private void OrderAllianceList() {
		
		this.order_alliance_list.Clear();
		
		for(int i = 0; i < this.gl.AllianceNum; i++) {
			if(this.gl.Alliance[i].member_num >= 4) {
				this.order_alliance_list.Add(i);
			}
		}
		
		for(int i = 0; i < this.gl.AllianceNum; i++) {
			if(this.gl.Alliance[i].member_num < 4) {
				this.order_alliance_list.Add(i);
			}
		}
	}
}
