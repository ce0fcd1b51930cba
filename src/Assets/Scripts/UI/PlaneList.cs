/*
 * Shows the company's airplanes grouped by model as a scrolling list, split by a passenger/cargo
 * toggle held in gl.IsCargo. GetData builds one inventory row per model, and a fixed pool of
 * sixteen row objects is recycled while scrolling. Each pooled object's name carries the data row
 * it shows, and UpdateScrollView fills or hides it from that index. Setup runs in the Init
 * coroutine after a short wait, and Update only handles touches once it finishes. Tapping a row,
 * or choosing Detail All, stores the selection in globals and opens the detail view while
 * destroying this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlaneList : NetworkObject
{
	/// <summary>
	/// Size of the recycled row pool; scrollViewDidScroll passes 15, the last pool index, and so
	/// relies on this value.
	/// </summary>
	private const int max_display_scroll_num = 16;
	
	private Etc.Classes.Lang.Lang lang_mgr;

	public RectTransform frame;

	public Text textTitle;
	
	public Button buttonPassenger, buttonCargo, buttonDetail;
	
	public Text[] text_sort = new Text[5];
	
	private List<GameObject> unit_list = null;

	public GameObject prefab_scroll_list;
	public GameObject scrolling_layer;
	
	private bool is_init_complete = false;
	private int total_item_num = 0;
	private int start_main_idx = 0;
	private int scroll_item_distance = 0;
	
	private const int ofs = 6;
	
	private Vector3 begin_drag_position;
	
	private int font_size = 25;
	private const int ASCII_FONT_SIZE = 30;
	private const int UNICODE_FONT_SIZE = 25;
	
	private GameObject selected_button;
	
	public Sprite[] spritePassenger = new Sprite[2];
	public Sprite[] spriteCargo = new Sprite[2];
	public Sprite[] spriteBar = new Sprite[2];

	private bool isInit = false;
	private bool is_set_view = false;

	private string prefab_name = "scroll_content_";
	/// <summary>
	/// One row per distinct model: column 0 is the model, 1 is the delivered count, 2 is delivered
	/// planes with no route, 3 is planes still on order, and 4 is planes with value 0. The 155 rows
	/// cap the number of distinct models.
	/// </summary>
	private int[,] inventory = new int[155, 5];
	
	private int touched_idx = -1;
	private Vector2 touch_pos = Vector2.zero;
	private Vector2 past_touch_pos = Vector2.zero;
	private Vector2 touch_vec = Vector2.zero;
	/// <summary>
	/// Taps that move 12 units or more in either axis count as drags and do not open a row.
	/// </summary>
	private float touch_offset = 12.0f;
	
	protected override void Awake()
	{
		base.Awake ();
		lang_mgr = new Etc.Classes.Lang.Lang("language", "planelist_" + gl.Language.ToString());
		
		font_size = UNICODE_FONT_SIZE;
		// Language codes 0, 2 and 3 use the larger font size; all others use 25.
		if(gl.Language == 0 || gl.Language == 2 || gl.Language == 3)
			font_size = ASCII_FONT_SIZE;
		
		textTitle.text = lang_mgr.getString("airplane_inventory");
		buttonPassenger.transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("cargo_type_0");
		buttonCargo.transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("cargo_type_1");
		buttonDetail.transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("detail_all");
		buttonDetail.transform.FindChild("Text").GetComponent<Text>().fontSize = font_size;
		
		for(int i=0; i<5; i++)
		{
			text_sort[i].text = lang_mgr.getString("text_sort_" + i);
			text_sort[i].fontSize = font_size;
		}
		
		UpdateView();
		
		StartCoroutine(Init());
	}
	
	private IEnumerator Init()
	{
		// Layout work waits this short delay after Awake, which also gives a caller time to call
		// SetView before is_set_view is read.
		yield return new WaitForSeconds(0.01f);

		frame.anchoredPosition = new Vector2 (0.0f, -26.0f);
		
		unit_list = new List<GameObject> ();

		begin_drag_position = scrolling_layer.GetComponent<RectTransform>().localPosition;
		
		// Row pitch is the prefab height plus a 6-unit gap; scrollViewDidScroll returns early
		// while this is still 0.
		scroll_item_distance = (int)prefab_scroll_list.GetComponent<RectTransform>().rect.height + ofs;
		
		GetData ();
		
		InitScrollList ();
		
		// Restoring the saved offset after ResetScrollList is what lets a returning list keep its
		// old scroll position.
		if (is_set_view)
		{
			SetScrollViewPos ();
		}
		
		UpdateScrollView ();
		
		isInit = true;
	}
	
	private void Update()
	{
		if(!isInit) return;

		TouchBegan ();
		TouchMoved ();
		TouchEnded ();

		// touched_idx is only set from the saved start index. It is used once to highlight the
		// pooled row whose name index matches, after which selected_button blocks further
		// matching.
		if(touched_idx > -1 && selected_button == null)
		{
			foreach(GameObject item in unit_list)
			{
				if(int.Parse(item.transform.name.Replace (prefab_name, string.Empty)) == touched_idx)
				{
					selected_button = item.gameObject;
					
					selected_button.GetComponent<Image>().sprite = spriteBar[1];
					
					break;
				}
			}
		}
	}

	void TouchBegan()
	{
		if( Input.touchCount != 1 ) return;
		if( Input.GetTouch(0).phase != TouchPhase.Began ) return;
		
		touch_pos = Input.GetTouch(0).position;
		
		// A single-touch press on a pooled row moves the highlight sprite from the previous row to
		// this one.
		if (Input.GetButtonDown ("Fire1")) 
		{
			foreach(GameObject item in unit_list)
			{
				if (item.gameObject == EventSystem.current.currentSelectedGameObject) 
				{
					if(selected_button != null)
					{
						selected_button.GetComponent<Image>().sprite = spriteBar[0];
					}
					
					selected_button = EventSystem.current.currentSelectedGameObject;
					
					selected_button.GetComponent<Image>().sprite = spriteBar[1];

					touched_idx = -1;
				}
			}
		}
		
		// Each new touch restarts the drag accumulation that TouchEnded measures.
		touch_vec = Vector2.zero;
		past_touch_pos = touch_pos;
	}

	void TouchMoved()
	{
		if( Input.touchCount != 1 ) return;
		if( Input.GetTouch(0).phase != TouchPhase.Moved ) return;

		touch_pos = Input.GetTouch(0).position;
		touch_vec += touch_pos - past_touch_pos;
		
		if(touch_vec.magnitude == 0 ) return;
		
		past_touch_pos = touch_pos;
	}

	void TouchEnded ()
	{
		if (Input.GetButtonUp ("Fire1")) 
		{
			// Opens a row only when the press barely moved and the selected UI object belongs to
			// this list's pool.
			if(Mathf.Abs(touch_vec.x) < touch_offset && Mathf.Abs(touch_vec.y) < touch_offset)
			{
				if(unit_list != null)
				{
					if (EventSystem.current.currentSelectedGameObject != null)
					{
						foreach (GameObject item in unit_list) 
						{
							if (item.gameObject == EventSystem.current.currentSelectedGameObject) 
							{
								TabList();
							}
						}
					}
				}
			}
		}
	}
	
	void GetData()
	{
		for (int i = 0; i < 155; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				inventory[i, j] = 0;
			}
		}
		total_item_num = 0;
		for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++) 
		{
			gl.ItemOrder[i] = 0;
		}
		// Gives each plane its rank by model, then by index: for each pair, the larger gets one
		// point. For example, models [5, 2, 5] give ranks [1, 0, 2], so planes are visited in the
		// order 1, 0, 2, and the ranks always form 0..n-1.
		for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]-1; i++) 
		{
			for (int j = i+1; j < gl.PlaneNum[gl.CompanyIndex]; j++) 
			{
				if (gl.Plane [gl.CompanyIndex, i].model > gl.Plane [gl.CompanyIndex, j].model)
					gl.ItemOrder [i]++;
				else
					gl.ItemOrder [j]++;
			}
		}
		int idx = 0;
		int order = 0;
		for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++) 
		{
			int idx2 = total_item_num;
			for(int j = 0; j < gl.PlaneNum[gl.CompanyIndex]; j++)
			{
				if(gl.ItemOrder[j] == order)
				{
					idx = j;
					break;
				}
			}
			// Passenger mode keeps models with seat classes, while cargo mode keeps models with
			// classnum 0.
			if ((gl.PlaneInfo [gl.Plane [gl.CompanyIndex, idx].model].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo [gl.Plane [gl.CompanyIndex, idx].model].classnum == 0 && gl.IsCargo == 1)) 
			{
				// Reuses the row for this model if one exists. Otherwise idx2 stays at
				// total_item_num, which appends a new row.
				for (int j = 0; j < total_item_num; j++) 
				{
					if (inventory [j, 0] == gl.Plane [gl.CompanyIndex, idx].model) 
					{
						idx2 = j;
						break;
					}
				}
				
				inventory [idx2, 0] = gl.Plane [gl.CompanyIndex, idx].model;
				
				// Delivered planes are those with order_status 0 or less and count toward the
				// total; the rest count as on order.
				if (gl.Plane [gl.CompanyIndex, idx].order_status <= 0) 
				{
					inventory [idx2, 0] = gl.Plane [gl.CompanyIndex, idx].model;
					inventory [idx2, 1]++;
					if (gl.Plane [gl.CompanyIndex, idx].route_idx == -1) 
					{
						inventory [idx2, 2]++;
					}
				} 
				else 
				{
					inventory [idx2, 3]++;
				}
				if (gl.Plane [gl.CompanyIndex, idx].value == 0) {
					inventory [idx2, 4]++;
				}
				// The row count grows only when a new row was appended.
				if (idx2 == total_item_num) {
					total_item_num++;
				}
			}
			order++;
		}
	}
	
	public void SetView()
	{
		is_set_view = true;
	}
	
	void SetScrollViewPos()
	{
		scrolling_layer.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(gl.SavePlaneListScrollOffSet.x, gl.SavePlaneListScrollOffSet.y, 0);
		
		// The restored index is matched against row names in Update to highlight the last tapped
		// row.
		touched_idx = gl.SavePlaneListScrollStartIndex;
	}
	
	void InitScrollList ()
	{
		if (prefab_scroll_list == null)
			return;
		
		for (int i = 0; i < max_display_scroll_num; i++)
		{
			GameObject unit = Instantiate (prefab_scroll_list) as GameObject;
			
			unit.SetActive (true);
			
			unit_list.Add (unit);
		}
		
		ResetScrollList ();
	}
	
	void ResetScrollList ()
	{
		RectTransform rectTransform = scrolling_layer.gameObject.GetComponent<RectTransform>();
		
		// Content height is the row count times the pitch, so 10 rows at pitch 106 gives a height
		// of 1060.
		rectTransform.sizeDelta = new Vector2(rectTransform.rect.width, total_item_num * scroll_item_distance);
		
		rectTransform.GetComponent<RectTransform>().localPosition = new Vector3(begin_drag_position.x, begin_drag_position.y, 0);

		Vector3 pos = scrolling_layer.GetComponent<RectTransform>().position;
		int idx = 0;

		foreach(GameObject item in unit_list) 
		{		
			item.transform.name = prefab_name + idx;
			
			item.transform.SetParent(scrolling_layer.transform);
			
			RectTransform itemRectTransform = item.GetComponent<RectTransform>();

			itemRectTransform.localScale = Vector3.one;
			
			itemRectTransform.position = pos;

			// Pool item k sits k pitches below the layer origin and is named with data index k.
			itemRectTransform.localPosition = new Vector3 (itemRectTransform.localPosition.x, itemRectTransform.localPosition.y - idx * scroll_item_distance, 0);
			
			++idx;
		}

		start_main_idx = 0;

		is_init_complete = true;
	}
	
	
	void UpdateScrollList (int first_idx, int last_idx)		// first_idx는 갱신될 object, last_idx는 list상의 last index
	{
		int order = 0;
		
		if (first_idx < last_idx) 
		{
			order = 1;
		} 
		else if (first_idx > last_idx) 
		{
			order = -1;
		} 
		else 
		{
			return;
		}
		
		// Moves the object at first_idx to one pitch beyond the object at last_idx. It goes below
		// when scrolling forward (order 1) and above when scrolling back (order -1).
		Vector3 last_item_position = unit_list[last_idx].GetComponent<RectTransform>().localPosition;

		unit_list[first_idx].GetComponent<RectTransform>().localPosition = new Vector3 (last_item_position.x, last_item_position.y - (order * scroll_item_distance), 0);
		
		string item_name = (((unit_list[first_idx]).transform)).name;
		
		int item_num = int.Parse(item_name.Replace(prefab_name, string.Empty));
		
		// A recycled row jumps a whole pool length; moving forward, row 3 becomes row 19.
		int idx = item_num + max_display_scroll_num * order;
		
		((unit_list[first_idx].transform)).name = prefab_name + idx.ToString ();
		
		unit_list[first_idx].GetComponent<Image>().sprite = spriteBar[0];
		
		GameObject temp = unit_list[first_idx];
		
		unit_list.RemoveAt (first_idx);
		
		// Keeps unit_list in on-screen order so index 0 is always the top row and index 15 the
		// bottom.
		if (first_idx < last_idx)
			unit_list.Add (temp);
		else
			unit_list.Insert (0, temp);
		
		
		UpdateScrollView ();
	}
	
	public void scrollViewDidScroll ()
	{
		if (scroll_item_distance == 0)
			return;
		
		Vector3 offset = scrolling_layer.GetComponent<RectTransform>().localPosition;
		
		// Converts the scroll offset into a row count; for example, 350 units at pitch 100 gives
		// 3.5.
		float distance = (begin_drag_position.y + offset.y) / scroll_item_distance;
		
		if (start_main_idx + max_display_scroll_num < total_item_num && distance > (start_main_idx + 1)) 
		{
			// With start at 0 and distance 3.5, the loop runs three times. Each pass moves the top
			// row to the bottom, leaving start_main_idx at 3. The loop stops early once the pool
			// reaches the last data row.
			int loop_num = (int)distance - start_main_idx;
			
			for (int i = 0; i < loop_num; i++) 
			{
				UpdateScrollList (0, 15);
				
				start_main_idx = int.Parse((((unit_list [0].transform)).name).Replace (prefab_name, string.Empty));
				
				if (start_main_idx + max_display_scroll_num >= total_item_num)
					break;
			}
		} 
		else if (start_main_idx > 0 && distance < start_main_idx) 
		{
			// Scrolling back works the same way in reverse, moving bottom rows to the top until
			// start_main_idx reaches the scrolled position or 0.
			int loop_num = start_main_idx - (int)distance;
			
			for (int i = 0; i < loop_num; i++) 
			{
				UpdateScrollList (15, 0);
				
				start_main_idx = int.Parse((((unit_list [0].transform)).name).Replace (prefab_name, string.Empty));
				
				if (start_main_idx <= 0)
					break;
			}
		}
	}

	public void SaveScrollOffset()
	{
		gl.SavePlaneListScrollOffSet = scrolling_layer.GetComponent<RectTransform>().localPosition;
	}
	
	void TabList()
	{
		gl.PlaySound_OpeningPage();
		
		int idx;
		
		// The tapped row's name gives its inventory row, which selects the model opened in the
		// detail view.
		idx = int.Parse (EventSystem.current.currentSelectedGameObject.name.Replace (prefab_name, string.Empty));
		
		gl.IsNewRoute = false;						// 루트 수정 상태가 아님
		gl.SavePlaneListScrollStartIndex = idx;
		gl.IsAllPlaneDetail = false;
		gl.SelectedModelIndex = inventory [idx, 0];
		
		SaveScrollOffset();

		GameObject prefObj = Resources.Load( "SubView/PlaneList/PlaneListDetailVC") as GameObject;
		Instantiate(prefObj);
		
		Destroy(gameObject.transform.parent.gameObject);
	}
	
	public void UpdateScrollView()
	{
		if (is_init_complete == false) 
		{
			return;
		}
		
		foreach(GameObject item in unit_list) 
		{
			PlaneListUnit plane_list = item.GetComponent<PlaneListUnit>();
			
			if (gl != null) 
			{
				int num = int.Parse(item.transform.name.Replace(prefab_name, string.Empty));
				
				// Pooled rows whose index falls outside the current data are hidden, so short
				// lists show only real rows.
				if (num < total_item_num && num > -1)
				{
					item.SetActive (true);
					
					plane_list.textModel.text = gl.PlaneInfo[inventory[num, 0]].name;	
					plane_list.textTotal.text = "" + inventory[num, 1];
					// Used is the delivered count minus the delivered planes with no route.
					plane_list.textUsed.text = "" + (inventory[num, 1] - inventory[num, 2]);
					plane_list.textUnused.text = "" + inventory[num, 2];
					plane_list.textOrder.text = "" + inventory[num, 3];
					plane_list.textLease.text = "" + inventory[num, 4];
				}
				else 
				{
					item.SetActive (false);
				}
			}
		}
	}
	
	public void UpdateView()
	{
		if (gl.IsCargo == 0) 
		{
			buttonPassenger.image.sprite = spritePassenger[1];
			buttonCargo.image.sprite = spriteCargo[0];
		} 
		else 
		{
			buttonPassenger.image.sprite = spritePassenger[0];
			buttonCargo.image.sprite = spriteCargo[1];
		}
	}
	
	public void Passenger()
	{
		gl.PlaySound_ClickButton();
		
		gl.IsCargo = 0;
		
		GetData();
		
		// Rebuilding the rows means the list scrolls back to its starting position whenever the
		// category changes.
		ResetScrollList();
		// initialize and set
		
		UpdateView();
		
		UpdateScrollView();
	}
	
	public void Cargo()
	{
		gl.PlaySound_ClickButton();
		
		gl.IsCargo = 1;
		
		GetData();
		
		ResetScrollList();
		// initialize and set
		
		UpdateView();
		
		UpdateScrollView();
	}
	
	public void DetailAll()
	{
		gl.PlaySound_OpeningPage();
		
		gl.IsAllPlaneDetail = true;
		gl.SelectedModelIndex = -1;	// -1이면 전체 다 보여줬다는 뜻.
		
		GameObject prefObj = Resources.Load( "SubView/PlaneList/PlaneListDetailVC") as GameObject;
		Instantiate(prefObj);
		
		Destroy(gameObject.transform.parent.gameObject);
	}
	
	public void Back() 
	{
		gl.PlaySound_BackButton();
		
		Destroy(gameObject.transform.parent.gameObject);
	}
	
	public void Close() 
	{
		gl.PlaySound_ClosingPage();
		
		Destroy(gameObject.transform.parent.gameObject);
	}
}
