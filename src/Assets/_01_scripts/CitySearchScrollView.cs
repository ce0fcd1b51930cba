/*
 * Shows search results as a recycled list: the item objects in item_list are reused while
 * scrolling, and each stores the result index it shows in its name as "ButtonCity"+N.
 * ResetScrollList lays the items out and fills their labels through UpdateView. When the layer
 * passes row boundaries, the drag handlers move items from one end to the other through
 * UpdateScrollList. OnTouchButton parses the tapped item's name back into a result and turns the
 * camera to that city. search_index_list holds CitySearch's results, whose meaning depends on
 * search_category.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class CitySearchScrollView : BaseObject, IBeginDragHandler,IDragHandler, IEndDragHandler {
	const float SCROLL_VIEW_WIDTH = 200f;
	public enum SEARCH_CATEGORY {
		SEARCH_AIRPORT_NAME		= 0,
		SEARCH_AIRPORT_CODE		= 1
	}

	private string prefab_name = "ButtonCity";

	public RectTransform _rectTransform;
	public GameObject scrolling_layer;
	public List<GameObject> item_list;

	private List<int> search_index_list;

	private Vector2 begin_scroll_view_rect;
	private Vector3 begin_drag_position;

	private int total_item_num;
	/// <summary>
	/// Step by which an item's index changes when it is recycled to the other end of the list.
	/// </summary>
	private int max_display_scroll_num = 17;

	/// <summary>
	/// Row height in pixels; layer height and drag offsets are measured in these units.
	/// </summary>
	private int scroll_item_distance = 34;
	private int ofs = 0;

	private int start_main_idx;

	private int search_category;
	public int SearchCategory {
		get { return search_category;}
		set { search_category = value;}
	}

	protected override void Awake() {
		base.Awake();

		// Rest position of the scrolling layer; ResetScrollList returns the layer here and OnDrag
		// measures scroll distance from it.
		begin_drag_position = scrolling_layer.GetComponent< RectTransform>().localPosition;
		
		begin_scroll_view_rect = new Vector2( SCROLL_VIEW_WIDTH, 500f);
	}

	public void ResetScrollList( int item_num, List<int> idx_list) {
		total_item_num = item_num;
		search_index_list = idx_list;

		RectTransform layer_rt = scrolling_layer.GetComponent< RectTransform>();

		// Layer height is result count times row height, e.g. 20 results give 680 pixels.
		layer_rt.sizeDelta = new Vector2( SCROLL_VIEW_WIDTH, total_item_num * scroll_item_distance);
		layer_rt.localPosition = new Vector3(begin_drag_position.x, begin_drag_position.y, 0);
		layer_rt.anchoredPosition = new Vector2( 100f, layer_rt.anchoredPosition.y);

		Vector3 position = scrolling_layer.GetComponent< RectTransform>().position;

		int temp_num = 0;
		foreach ( GameObject _item in item_list) {
			// Renames the items back to ButtonCity0, ButtonCity1 and so on, so each shows the
			// result at its row from the top.
			_item.transform.name = prefab_name + temp_num.ToString();
			_item.transform.SetParent( scrolling_layer.transform);
			RectTransform _rt = _item.GetComponent< RectTransform>();
			_rt.localScale = Vector3.one;
			_rt.position = position;
			_rt.localPosition = new Vector3( layer_rt.localPosition.x, _rt.localPosition.y - ofs - ( temp_num * scroll_item_distance), 0);
			_rt.anchoredPosition = new Vector2( 100f, _rt.anchoredPosition.y);

			temp_num++;
		}

		start_main_idx = 0;

		for( int i = 0; i < item_list.Count; ++i) {
			item_list[i].SetActive( true);
		}

		// With 14 or fewer results everything fits: scrolling is off, unused items are hidden and
		// the view shrinks to the content height. Otherwise the view keeps its fixed 200 by 500
		// size.
		if( total_item_num <= (max_display_scroll_num - 3)) {
			GetComponent< ScrollRect>().enabled = false;
			for ( int i = total_item_num; i < item_list.Count; ++i) {
				item_list[i].SetActive( false);
			}
			_rectTransform.sizeDelta = new Vector2( begin_scroll_view_rect.x, layer_rt.rect.height);
		}
		else {
			GetComponent< ScrollRect>().enabled = true;
			_rectTransform.sizeDelta = begin_scroll_view_rect;
		}

		UpdateView();
	}

	void UpdateView() {
		int idx = 0;
		foreach ( GameObject _item in item_list) {
			if( gl == null) {
				break;
			}

			// Stops at the first hidden item, since ResetScrollList hides only the tail of the
			// list.
			if( _item.activeSelf == false) {
				break;
			}

			if( idx >= total_item_num) {
				break;
			}
			
			// The number after the prefix is the position in search_index_list.
			int _item_idx = int.Parse( _item.name.Replace( prefab_name, string.Empty));

			if( search_category == (int)SEARCH_CATEGORY.SEARCH_AIRPORT_NAME) {
				_item.GetComponent< CitySearchContentPointer>().nation_name.text = "  " + gl.City[search_index_list[_item_idx]].name;
			}
			else if( search_category == (int)SEARCH_CATEGORY.SEARCH_AIRPORT_CODE) {
				// Code-mode entries are city*10+slot, e.g. 422 reads AirportInfo[42, 2].
				_item.GetComponent< CitySearchContentPointer>().nation_name.text = "  " + gl.AirportInfo[ search_index_list[_item_idx] / 10, search_index_list[_item_idx] % 10].code;
			}

			idx++;
		}
	}

	void UpdateScrollList( int first_idx, int last_idx) {
		int distance;

		if( first_idx < last_idx) {
			distance = 1;
		}
		else if( first_idx > last_idx) {
			distance = -1;
		}
		else {
			return;
		}

		// Places the moved item one row beyond the item at last_idx: below it when moving forward,
		// above it when moving back.
		Vector3 position = item_list[ last_idx].GetComponent< RectTransform>().localPosition;
		item_list[ first_idx].GetComponent< RectTransform>().localPosition = new Vector3( position.x, position.y - ( distance * scroll_item_distance), 0f);


		string str = item_list[ first_idx].transform.name;

		int idx = int.Parse( str.Replace( prefab_name, string.Empty));
		// The item jumps a whole display length, e.g. ButtonCity0 moved to the bottom becomes
		// ButtonCity17.
		int changed_idx = idx + ( distance * max_display_scroll_num);

		item_list[ first_idx].transform.name = prefab_name + changed_idx.ToString();

		GameObject temp_obj = item_list[ first_idx];
		item_list.RemoveAt( first_idx);

		// Keeps item_list ordered top to bottom, so item_list[0] is the topmost row that OnDrag
		// reads.
		if( first_idx < last_idx) {
			item_list.Add( temp_obj);
		}
		else {
			item_list.Insert( 0, temp_obj);
		}

		UpdateView();
	}

	#region INTERFACE_METHODS
	public void OnBeginDrag( PointerEventData ev) {
		if( total_item_num <= max_display_scroll_num) {
			return;
		}

		// Records the result index shown in the top item when the drag starts.
		start_main_idx = int.Parse( item_list[0].transform.name.Replace( prefab_name, string.Empty));
	}

	public void OnDrag( PointerEventData ev) {
		if (scroll_item_distance == 0) {
			return;
		}

		if( total_item_num <= max_display_scroll_num) {
			return;
		}

		Vector3 position = scrolling_layer.GetComponent<RectTransform>().localPosition;
		// Scroll offset in rows, e.g. a 70 pixel upward move gives about 2.06.
		float move_item = ( position.y - begin_drag_position.y) / scroll_item_distance;

		// bottom to top
		if ((start_main_idx + max_display_scroll_num < total_item_num) && move_item > (start_main_idx + 1)) {
			// Number of rows to recycle, e.g. start 0 and offset 2.06 give 2; the loop stops early
			// once the last result is reached.
			int temp_check = ((int)move_item - start_main_idx);

			// 한번에 여러개 옮겨질 경우 for문 수행.
			for ( int i = 0; i < temp_check; ++i) {
				UpdateScrollList( 0, max_display_scroll_num - 1);
				start_main_idx = int.Parse( item_list[0].transform.name.Replace( prefab_name, string.Empty));

				if( start_main_idx + max_display_scroll_num >= total_item_num) {
					break;
				}
			}
		}
		else if( start_main_idx > 0 && move_item < start_main_idx) {
			// Scrolling back works the same way, e.g. start 3 and offset 1.5 move 2 rows from the
			// bottom to the top, stopping once the first result shows again.
			int temp_check = start_main_idx - (int)move_item;

			for ( int i = 0; i < temp_check; ++i) {
				UpdateScrollList( max_display_scroll_num - 1, 0);
				start_main_idx = int.Parse( item_list[0].transform.name.Replace( prefab_name, string.Empty));

				if( start_main_idx <= 0) {
					break;
				}
			}
		}
	}

	public void OnEndDrag( PointerEventData ev) {
		if( total_item_num <= max_display_scroll_num) {
			return;
		}

		// Runs one more recycle pass for the layer position at release.
		OnDrag( ev);
	}
	#endregion

	#region BUTTON_METHODS
	public void OnTouchButton() {
		// The tapped button's name gives its position in search_index_list.
		int my_collider_number = int.Parse( UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name.Replace( prefab_name, string.Empty));
		int result_city_num = 0;

		if( search_category == (int)SEARCH_CATEGORY.SEARCH_AIRPORT_NAME) {
			result_city_num = search_index_list[my_collider_number];
		}
		else if( search_category == (int)SEARCH_CATEGORY.SEARCH_AIRPORT_CODE) {
			result_city_num = search_index_list[my_collider_number] / 10;
		}

		if( gl.SelectedCity != result_city_num) {
			gl.PlaySound_SelectCity();

			Vector3 city_position = SceneLoader.Pmgr.GetCityPostion( result_city_num);
			
			// The angle to the city is divided by 5 and clamped to 0.8–2, e.g. an angle of 20
			// gives 4, clamped to 2.
			float rotation_ratio = Vector3.Angle( Quaternion.LookRotation( -city_position).eulerAngles, SceneLoader.Cmgr.transform.eulerAngles) / 5f;
			rotation_ratio = Mathf.Clamp( rotation_ratio, 0.8f, 2f);
			SceneLoader.Cmgr.SetRotateAnimation( result_city_num, rotation_ratio);
			
			// The zoom alternates between field of view 5 and 6, passing 6/rotation_ratio, e.g. 3
			// at ratio 2.
			if( (int)Camera.main.fieldOfView == 5) {
				SceneLoader.Cmgr.SetFieldOfViewAnimation( 6f, 6f / rotation_ratio);
			}
			else {
				SceneLoader.Cmgr.SetFieldOfViewAnimation( 5f, 6f / rotation_ratio);
			}

			if( gl.CompanyIndex == 0) {
				SceneLoader.Pmgr.TouchCitySymbol( result_city_num);

				if( search_category == (int)SEARCH_CATEGORY.SEARCH_AIRPORT_CODE) {
					// The slot part of the packed code, e.g. 2 from 422, opens that airport's
					// panel.
					SceneLoader.Pmgr.OnTouchAirportInfoPanel( search_index_list[my_collider_number] % 10);
				}
			}
		}

		// The list hides after any tap, even when the city was already selected.
		gameObject.SetActive( false);
	}
	#endregion
}
