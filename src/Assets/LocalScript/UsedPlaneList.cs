/*
 * Shows the used-plane market list from the server with a pool of 16 reusable rows. Awake
 * localizes the labels, allocates the records and sends the request. ResponseFromServer parses the
 * reply, builds and fills the pool, then restores the saved scroll position. While scrolling, rows
 * move from one end of the pool to the other, and each row's name suffix is the data index it
 * shows. A tap stores the choice in Global and opens the detail view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Globalization;

public class UsedPlaneList : NetworkObject
{
	private enum REQUEST
	{
		GET_USED_PLANE_DATA
	}
	
	/// <summary>
	/// Size of the row pool; longer lists are shown by moving pooled rows, not by adding rows.
	/// </summary>
	private const int max_display_scroll_num = 16;
	private const int ofs = 6;
	
	Etc.Classes.Lang.Lang lang_mgr;

	public RectTransform frame;
	public Text textTitle;
	public Text textModel;
	public Text textCompany;
	public Text textClass;
	public Text textLifespan;
	public Text textValue;
	public Text textPrice;

	List<GameObject> unit_list = null;
	public GameObject prefab_scroll_list = null;
	public GameObject scrolling_layer = null;

	string prefab_name = "scroll_content_";

	bool is_init_complete = false;
	/// <summary>
	/// Plane count from the last valid reply; it bounds scrolling and hides rows past the end.
	/// </summary>
	int total_item_num = 0;

	/// <summary>
	/// Data index of the first row in unit_list, read back from that row's name.
	/// </summary>
	int start_main_idx = 0;
	int scroll_item_distance = 0;
	
	/// <summary>
	/// Data index to highlight once its row exists; -1 means none.
	/// </summary>
	int touched_idx = -1;
	Vector2 touch_pos = Vector2.zero;
	Vector2 past_touch_pos = Vector2.zero;
	Vector3 begin_drag_position = Vector3.zero;
	Vector2 touch_vec = Vector2.zero;
	/// <summary>
	/// Maximum movement in pixels, per axis, for a release to count as a tap.
	/// </summary>
	float touch_offset = 12f;
	
	GameObject selected_button = null;
	public Sprite[] spriteBar = new Sprite[2];
	Global.used_plane[] usedPlane;
	REQUEST request_idx;
	bool is_detail_opened = false;

	protected override void Awake()
	{
		base.Awake();

		frame.anchoredPosition = new Vector2(0f, -30f);

		lang_mgr = new Etc.Classes.Lang.Lang("language", "planelist_" + gl.Language);
		textTitle.text = lang_mgr.getString("airplane_detail");
		textModel.text = lang_mgr.getString("model");
		textCompany.text = lang_mgr.getString("owned_company");
		textClass.text = lang_mgr.getString("class");
		textLifespan.text = lang_mgr.getString("lifespan");
		textValue.text = lang_mgr.getString("value");
		textPrice.text = lang_mgr.getString("price");

		// The 100 records are allocated once and overwritten by each reply.
		usedPlane = new Global.used_plane[100];
		for (int i = 0; i < 100; ++i) {
			usedPlane[i] = new Global.used_plane();
			usedPlane[i].seat_num = new int[3];
		}
		RequestUsedPlaneData();
	}

	protected override void ResponseFromServer(string content)
	{
		if (request_idx == REQUEST.GET_USED_PLANE_DATA) {
			int i = 0;
			// Fields are separated by a backtick and a space. A valid reply starts with the plane
			// count, gives 16 fields per plane, and ends with used_plane_list_ok, so 2 planes make
			// 1 + 32 + 1 = 34 fields.
			string[] data = Regex.Split(content, "` ");
			if (string.Compare(data[data.Length - 1], "used_plane_list_ok") == 0) {
				total_item_num = int.Parse(data[i++]);
				for (int j = 0; j < total_item_num; ++j) {
					usedPlane[j].seller_id = int.Parse(data[i++]);
					usedPlane[j].company = data[i++];
					usedPlane[j].idx = int.Parse(data[i++]);
					usedPlane[j].model = int.Parse(data[i++]);
					usedPlane[j].value = int.Parse(data[i++]);
					usedPlane[j].lifetime_left = int.Parse(data[i++]);
					usedPlane[j].satisfaction = int.Parse(data[i++]);
					usedPlane[j].engine = int.Parse(data[i++]);
					usedPlane[j].coating = int.Parse(data[i++]);
					// The invariant culture makes a period the decimal separator on any device
					// locale.
					usedPlane[j].speed = float.Parse(data[i++], CultureInfo.InvariantCulture);
					usedPlane[j].flight_range = int.Parse(data[i++]);
					usedPlane[j].fuel_efficiency = float.Parse(data[i++], CultureInfo.InvariantCulture);
					for (int k = 0; k < 3; ++k) {
						usedPlane[j].seat_num[k] = int.Parse(data[i++]);
					}
					usedPlane[j].sell_price = int.Parse(data[i++]);
				}
				InitScrollList();
				UpdateView();
				
				// Restores the offset that SaveScrollOffset stored before the detail view opened;
				// Close resets it to zero.
				scrolling_layer.gameObject.GetComponent<RectTransform>().GetComponent<RectTransform>().localPosition = new Vector3(gl.SaveUsedPlaneListScrollOffSet.x, gl.SaveUsedPlaneListScrollOffSet.y, 0f);
			} else {
				// Any other reply is shown raw, in brackets, in a message box.
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);
			}
		}
	}
	
	// 중고매매 데이터 요청
	void RequestUsedPlaneData()
	{
		string data = gl.UserID + "` " + gl.Passwd;
		request_idx = REQUEST.GET_USED_PLANE_DATA;
		RequestToServer("plane/get_used_plane_list_1.php", data);
	}

	void Update()
	{
		this.TouchBegan();
		this.TouchMoved();
		this.TouchEnded();

		// Highlights the row for touched_idx when a pooled row with that suffix exists; this
		// repeats each frame until a row matches or a tap clears the index.
		if (touched_idx > -1 && selected_button == null && unit_list != null) {
			foreach (GameObject unit in unit_list) {
				if (int.Parse(unit.transform.name.Replace(prefab_name, string.Empty)) == touched_idx) {
					selected_button = unit.gameObject;
					selected_button.GetComponent<Image>().sprite = spriteBar[1];
					break;
				}
			}
		}
	}

	void TouchBegan()
	{
		if (Input.touchCount != 1)
			return;
		if (Input.GetTouch(0).phase != TouchPhase.Began)
			return;
		this.touch_pos = Input.GetTouch(0).position;

		// On press, the tapped row takes the highlight, and the previous row gets the normal
		// sprite back.
		if (Input.GetButtonDown("Fire1") && unit_list != null) {
			foreach (GameObject item in unit_list) {
				if (item.gameObject == EventSystem.current.currentSelectedGameObject) {
					if (this.selected_button != null) {
						this.selected_button.GetComponent<Image>().sprite = this.spriteBar[0];
					}
					this.selected_button = EventSystem.current.currentSelectedGameObject;
					this.selected_button.GetComponent<Image>().sprite = this.spriteBar[1];
					this.touched_idx = -1;
				}
			}
		}
		this.touch_vec = Vector2.zero;
		this.past_touch_pos = this.touch_pos;
	}
	
	void TouchMoved()
	{
		if (Input.touchCount != 1)
			return;
		if (Input.GetTouch(0).phase != TouchPhase.Moved)
			return;
		this.touch_pos = Input.GetTouch(0).position;
		// Sums every move of the gesture, for TouchEnded to compare with touch_offset.
		this.touch_vec += this.touch_pos - this.past_touch_pos;
		
		if (this.touch_vec.magnitude == 0f)
			return;
		this.past_touch_pos = this.touch_pos;
	}
	
	void TouchEnded()
	{
		// Counts as a tap only if the movement stays under 12 pixels on both axes; a 5 by 20 drag
		// is ignored.
		if (Input.GetButtonUp("Fire1") &&
		    Mathf.Abs(this.touch_vec.x) < this.touch_offset &&
		    Mathf.Abs(this.touch_vec.y) < this.touch_offset &&
		    unit_list != null && EventSystem.current.currentSelectedGameObject != null) {
			foreach (GameObject unit in unit_list) {
				if (unit.gameObject == EventSystem.current.currentSelectedGameObject) {
					// TabList can also be reached from the row's onClick; once it has opened the
					// detail view, is_detail_opened makes any later call return early.
					TabList();
				}
			}
		}
	}

	void InitScrollList()
	{
		if (prefab_scroll_list == null)
			return ;

		unit_list = new List<GameObject>();
		begin_drag_position = scrolling_layer.GetComponent<RectTransform>().localPosition;
		// Row spacing is the prefab height plus ofs, so an 80-pixel row gives 86.
		scroll_item_distance = (int)prefab_scroll_list.GetComponent<RectTransform>().rect.height + ofs;
		for (int i = 0; i < max_display_scroll_num; ++i) {
			GameObject item = Instantiate(prefab_scroll_list);
			item.GetComponent<Button>().onClick.AddListener(() => TabList());
			item.SetActive(true);
			unit_list.Add(item);
		}
		ResetScrollList();
	}
	
	void ResetScrollList()
	{
		RectTransform rect = this.scrolling_layer.gameObject.GetComponent<RectTransform>();
		// The content height covers every item, not just the pool, so 30 items at 86 give 2580.
		rect.sizeDelta = new Vector2(rect.rect.width, total_item_num * scroll_item_distance);
		Vector3 position = scrolling_layer.GetComponent<RectTransform>().position;
		
		int i = 0;
		foreach (GameObject unit in unit_list) {
			// The suffix carries the data index, and the rest of the class reads it back.
			unit.transform.name = prefab_name + i.ToString();
			unit.transform.SetParent(scrolling_layer.transform);
			RectTransform unit_rect = unit.GetComponent<RectTransform>();
			unit_rect.localScale = Vector3.one;
			unit_rect.position = position;
			// Rows start at the layer's position and step down one spacing each.
			unit_rect.localPosition = new Vector3(unit_rect.localPosition.x, unit_rect.localPosition.y - i * scroll_item_distance, 0f);
			++i;
		}
		
		start_main_idx = 0;
		is_init_complete = true;
	}

	void UpdateScrollList(int first_idx, int last_idx)
	{
		int flag;
		if (first_idx < last_idx) flag = 1;
		else if (first_idx > last_idx) flag = -1;
		else return;
		
		// Moves the row at first_idx one spacing past the row at last_idx: below it going forward,
		// above it going back.
		Vector3 position = unit_list[last_idx].GetComponent<RectTransform>().localPosition;
		unit_list[first_idx].GetComponent<RectTransform>().localPosition = new Vector3(position.x, position.y - flag * scroll_item_distance, 0);
		
		string name = unit_list[first_idx].transform.name;
		int index = int.Parse(name.Replace(prefab_name, string.Empty));
		// The moved row jumps a pool length in the data, so 0 becomes 16 going forward and 20
		// becomes 4 going back.
		int new_index = index + flag * max_display_scroll_num;
		unit_list[first_idx].transform.name = prefab_name + new_index.ToString();
		unit_list[first_idx].GetComponent<Image>().sprite = spriteBar[0];
		
		GameObject go = unit_list[first_idx];
		unit_list.RemoveAt(first_idx);
		// Keeps unit_list in order from top to bottom.
		if (first_idx < last_idx) unit_list.Add(go);
		else unit_list.Insert(0, go);
		
		UpdateView();
	}

	public void scrollViewDidScroll()
	{
		if (scroll_item_distance == 0)
			return ;
		Vector3 ofs = scrolling_layer.GetComponent<RectTransform>().localPosition;
		// Distance divided by spacing gives the data line now at the top, so 430 / 86 = 5.0.
		float distance = begin_drag_position.y + ofs.y;
		float next_main_line = distance / scroll_item_distance;
		
		if (start_main_idx + max_display_scroll_num < total_item_num && next_main_line > start_main_idx + 1) {
			int num = (int)next_main_line - start_main_idx;
			for (int i = 0; i < num; ++i) {
				UpdateScrollList(0, max_display_scroll_num - 1);
				start_main_idx = int.Parse(unit_list[0].transform.name.Replace(prefab_name, string.Empty));
				if (start_main_idx + max_display_scroll_num >= total_item_num)
					break;
			}
		} 
		else if (start_main_idx > 0 && next_main_line < start_main_idx) {
			int num = start_main_idx - (int)next_main_line;
			for (int i = 0; i < num; ++i) {
				UpdateScrollList(max_display_scroll_num - 1, 0);
				start_main_idx = int.Parse(unit_list[0].transform.name.Replace(prefab_name, string.Empty));
				if (start_main_idx <= 0)
					break;
			}
		}
	}

	void TabList()
	{
		if (is_detail_opened)
			return;
		gl.PlaySound_OpeningPage();
		int tabNum = int.Parse(((GameObject)EventSystem.current.currentSelectedGameObject).transform.name.Replace(prefab_name, string.Empty));
		gl.SaveUsedPlaneListStartIndex = tabNum;
		
		// The detail view opens only while turns remain.
		if (gl.TurnNum < gl.EndTurnNum) {
			gl.ItemOrderIndex = tabNum;
			gl.OrderMaxNum = total_item_num;
			
			gl.SelectedUsedPlane = usedPlane[tabNum];
			gl.IsPlaneDetailFromSelectPlanes = false;
			gl.IsUsedPlaneDetail = true;
			
			SaveScrollOffset();
			is_detail_opened = true;
			GameObject plane_detail_vc = Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC");
			Instantiate(plane_detail_vc);
			// Destroying the parent closes the list.
			Destroy(gameObject.transform.parent.gameObject);
		}
	}

	/******************************************************************
	 메소드명: Help
	 메소드 설명: 도움말 버튼을 클릭했을 때 도움말 화면을 띄우는 메소드
	 인자: 없음
	 반환값: 없음
	 작성일: 2012/08/01
	 *******************************************************************/
	public void Help ()
	{
		gl.PlaySound_HelpButton();
		gl.HelpNum = 16;
		Instantiate ((GameObject)Resources.Load ("SubView/HelpVC"));
	}
	
	/******************************************************************
	 메소드명: Back
	 메소드 설명: '뒤로가기' 버튼을 누를 때 commerce 화면으로 돌아가는 메소드
	 작성일: 2012/08/01
	 *******************************************************************/
	public void Back()
	{
		gl.PlaySound_BackButton();
		// Unlike Close, keeps the saved scroll offset.
		Destroy(gameObject.transform.parent.gameObject);
	}
	
	/******************************************************************
	 메소드명: Close
	 메소드 설명: 화면을 넘길때 출력했던 UI를 삭제하는 메소드.
	 작성일: 2012/08/01
	 *******************************************************************/
	public void Close()
	{
		gl.PlaySound_ClosingPage();
		gl.SaveUsedPlaneListScrollOffSet = Vector3.zero;
		Destroy(gameObject.transform.parent.gameObject);
	}

	/******************************************************************
	 메소드명: SetView
	 메소드 설명: 화면에 정해진 값들을 초기화해주는 메소드
	 작성일: 2012/07/23
	 *******************************************************************/
	public void SetView ()
	{
		touched_idx = gl.SaveUsedPlaneListStartIndex;
	}

	/******************************************************************
	 메소드명: SaveScrollOffset
	 메소드 설명: 스크롤의 현재 위치를 Global에 저장하는 함수
	 작성일: 2014/03/26
	 *******************************************************************/
	void SaveScrollOffset ()
	{
		gl.SaveUsedPlaneListScrollOffSet = scrolling_layer.GetComponent<RectTransform>().localPosition;
	}

	public void UpdateView ()
	{
		if (is_init_complete == false)
			return ;
		foreach (GameObject unit in unit_list) {
			UsedPlaneListUnit unit_view = unit.GetComponent<UsedPlaneListUnit>();
			if (gl != null) {
				int index = int.Parse(unit.transform.name.Replace(prefab_name, string.Empty));
				// Rows past the count are hidden, so with 10 planes, rows 10 to 15 are
				// deactivated.
				if (index < total_item_num) {
					unit_view.textModel.text = gl.PlaneInfo[usedPlane[index].model].name;
					unit_view.textCompany.text = usedPlane[index].company;
					// Class 0 shows as Cargo, any other as Passenger.
					if (gl.PlaneInfo[usedPlane[index].model].classnum == 0) {
						unit_view.textClass.text = "Cargo";
					} else {
						unit_view.textClass.text = "Passenger";
					}
					unit_view.textLifespan.text = usedPlane[index].lifetime_left + "m";
					unit_view.textValue.text = "$ " + Currency.currency(usedPlane[index].value);
					unit_view.textPrice.text = "$ " + Currency.currency(usedPlane[index].sell_price);
				} else {
					unit.SetActive(false);
				}
			}
		}
	}
}

/// <summary>
/// Per-row text fields that UpdateView fills on each pooled row.
/// </summary>
public class UsedPlaneListUnit : MonoBehaviour
{
	public Text textModel;
	public Text textCompany;
	public Text textClass;
	public Text textLifespan;
	public Text textValue;
	public Text textPrice;
}
