/*
 * Lists the airports owned by the current company in a scroll view that reuses a fixed set of 14
 * row objects. Init waits briefly, builds the rows, restores the saved sort key, direction and
 * scroll index from Global, then ranks the airports with GetOrder, lays out the rows and fills
 * them. GetOrder writes a rank into gl.ItemOrder at each owned airport's slot (city*3 + airport),
 * and every row is named with the rank it shows. UpdateScrollView and SelectUnit turn a row's name
 * back into a slot by searching ItemOrder for that rank. As the content scrolls,
 * scrollViewDidScroll moves rows from one end of the list to the other and renames them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Etc.Classes.Lang;

public class UserAirportList : MonoBehaviour {
	Global gl;

	public Text textTitle;
	public Text textAirportNameText;
	public Text textTotalSlotText;
	public Text textUsedSlotText;
	public Button[] buttonSorts = new Button[3];
	public Text[] textSorts = new Text[6];
	
	public GameObject HelpFrame;


	public Sprite spriteListUnit;
	public Sprite spriteListUnitDn;
	public Sprite spriteListTab;
	public Sprite spriteListTabDn;


	/// <summary>
	/// The rows are recycled, so this is also the number of row objects that ever exist, whatever
	/// total_item_num is.
	/// </summary>
	private const int max_display_scroll_num = 14;	// maximum number = 14
	private const int ofs = 6;						// offset of item

	public GameObject prefab_scroll_list;
	public GameObject scrolling_layer;
	public GameObject scroll_bar;
	
	[HideInInspector]
	private int total_item_num;						// total item number

	/// <summary>
	/// Kept in on-screen order from top to bottom; UpdateScrollList rotates entries between the
	/// ends as rows are recycled.
	/// </summary>
	private List<GameObject> unit_list;

	/// <summary>
	/// Local position of the content at Init; ResetScrollList returns the content here, and
	/// scrollViewDidScroll measures the scroll from it.
	/// </summary>
	private Vector3 begin_drag_position = Vector3.zero;
	/// <summary>
	/// Rank shown in the top row; after recycling it is read back from the name of unit_list[0].
	/// </summary>
	private int start_main_idx = 0;
	private bool is_init_complete = false;
	/// <summary>
	/// Row pitch in pixels, set in Init; it stays 0 until then, which scrollViewDidScroll checks
	/// before dividing.
	/// </summary>
	private int scroll_item_distance = 0;

	// prefab name
	private string prefab_name = "scroll_content_";

	GameObject selected_button = null;
	/// <summary>
	/// Both the Button onClick listener and TouchEnded can call SelectUnit on the same release;
	/// storing the frame lets only the first call run.
	/// </summary>
	private int last_select_frame = -1;

	Vector2 touch_pos		= Vector2.zero;
	Vector2 past_touch_pos	= Vector2.zero;
	/// <summary>
	/// Movement summed since the touch began; a release counts as a tap only if both axes stay
	/// under touch_offset.
	/// </summary>
	Vector2 touch_vec		= Vector2.zero;
	float touch_offset = 12.0f;

	/// <summary>
	/// Set at the end of Init so that OnEnable refreshes only once the rows and ranking exist.
	/// </summary>
	bool isInit = false;

	void Awake() {
		gl = GameObject.FindWithTag("Global").GetComponent<Global>();
		StartCoroutine(Init());
		HelpFrame.SetActive(false);
	}

	IEnumerator Init() {
		// All setup runs after this short delay, so Update, UpdateScrollView and updateText guard
		// against fields that are still empty.
		yield return new WaitForSeconds(0.01f);
		unit_list = new List<GameObject>();	// unit list init

		begin_drag_position = scrolling_layer.GetComponent<RectTransform>().localPosition;

		// Row height plus a 6-pixel gap, e.g. an 80-pixel prefab gives a pitch of 86.
		scroll_item_distance = (int)prefab_scroll_list.GetComponent<RectTransform>().rect.height + 6;

		InitScrollList();

		// A saved key of 0 is treated as unset and becomes 1 (city); updateView indexes
		// buttonSorts[SortBy - 1], so the key must stay in 1..3.
		if(gl.SaveUserAirportListSortBy == 0) {
			gl.SaveUserAirportListSortBy = 1;
		}

		start_main_idx = gl.SaveUserAirportListScrollStartIndex;

		gl.UserAirportListSortBy = gl.SaveUserAirportListSortBy;
		gl.UserAirportListSortUp = gl.SaveUserAirportListSortUp;

		// GetOrder has to run before ResetScrollList, which sizes the content from the
		// total_item_num that GetOrder counts.
		GetOrder(gl.UserAirportListSortBy);
		ResetScrollList();
		// tab button init
		updateView();

		// text init
		updateText();

		UpdateScrollView();

		transform.FindChild("ImageFrame").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -30);
		isInit = true;
	}

	void OnEnable() {
		if(isInit) {
			updateView();
			updateText();
			UpdateScrollView();
		}
	}

	void Update() {
		TouchBegan();
		TouchMoved();
		TouchEnded();
	}
	
	void TouchBegan() {
		if(Input.touchCount != 1) return;										// terminal touch or single touch
		if(Input.GetTouch(0).phase != TouchPhase.Began) return;					// check touch began
		
		touch_pos = Input.GetTouch(0).position;									// update touch position
		
		// check clicked item
		foreach(GameObject go in unit_list) {
			// Gives the pressed row the "down" sprite and puts the previously pressed row back to
			// normal.
			if(go.gameObject == EventSystem.current.currentSelectedGameObject) {
				if(selected_button != null)
					selected_button.GetComponent<Image>().sprite = spriteListUnit;

				selected_button = EventSystem.current.currentSelectedGameObject;
				selected_button.GetComponent<Image>().sprite = spriteListUnitDn;
			}
		}

		// init
		touch_vec		= Vector2.zero;
		past_touch_pos	= touch_pos;
	}
	
	void TouchMoved() {
		if(Input.touchCount != 1) return;										// terminal touch or single touch
		if(Input.GetTouch(0).phase != TouchPhase.Moved) return;					// check touch moved
		
		touch_pos = Input.GetTouch(0).position;									// update touch position
		touch_vec = touch_vec + (touch_pos - past_touch_pos);
		
		if(touch_vec.magnitude == 0.0f) return;									// ignore when vec.length is 0
		
		past_touch_pos = touch_pos;
	}
	
	void TouchEnded() {
		if(Input.GetButtonUp ("Fire1")) {
			// With touch_offset 12, a drag of (5, 15) is not a tap, while (5, 8) is.
			if(Mathf.Abs(touch_vec.x) < touch_offset && Mathf.Abs(touch_vec.y) < touch_offset) {
				if(unit_list != null && EventSystem.current.currentSelectedGameObject != null) {
					foreach(GameObject go in unit_list) {
						if(go.gameObject == EventSystem.current.currentSelectedGameObject) {
							SelectUnit();
						}
					}
				}

			}
		}
	}

	/// <summary>
	/// Resets all three tabs to the normal sprite and white text, then marks the active tab with
	/// the down sprite and dark grey text.
	/// </summary>
	void updateView() {
		for(int i = 0; i < 3; i++) {
			buttonSorts[i].image.sprite = spriteListTab;
			buttonSorts[i].transform.FindChild("Text").GetComponent<Text>().color = new Color(1.0f ,1.0f ,1.0f);
		}
		print("idx : " + gl.UserAirportListSortBy);
		buttonSorts[gl.UserAirportListSortBy - 1].image.sprite = spriteListTabDn;
		buttonSorts[gl.UserAirportListSortBy - 1].transform.FindChild("Text").GetComponent<Text>().color = new Color(65/255f, 65/255f, 65/255f);
	}

	public void updateText() {
		if(gl == null) {
			return;
		}
		Lang l = new Lang("language", "userairportlist_" + gl.Language);
		textTitle.text = l.getString("title");
		textSorts[0].text = l.getString("city");
		textSorts[1].text = l.getString("airportname");
		textSorts[2].text = l.getString("level");
		textSorts[3].text = l.getString("total");
		textSorts[4].text = l.getString("used");
		textSorts[5].text = l.getString("profit");
	}

	public void SortUnit() {
		gl.PlaySound_SortingButton();
		// The sort key comes from the clicked button's tag, which has to parse as an integer from
		// 1 to 3.
		int sort_by = int.Parse(EventSystem.current.currentSelectedGameObject.tag);
		gl.UserAirportListSortBy = sort_by;
		// Each press flips the direction, including a press that switches to a different key.
		gl.UserAirportListSortUp = !gl.UserAirportListSortUp;
		GetOrder(sort_by);
		ResetScrollList();
		UpdateScrollView();
	}

	/// <summary>
	/// Ranks the owned airports by pairwise comparison. Each pair of owned slots gives one
	/// increment to the member that orders later, with ties going to the higher slot, so the ranks
	/// form 0..n-1 with no repeats. Example for levels 2, 0, 1 at slots 0, 3, 6: slot 0 wins both
	/// of its pairs and gets 2, slot 6 beats slot 3 and gets 1, and slot 3 gets 0.
	/// </summary>
	void GetOrder(int sort_by) {
		total_item_num = 0;
		// -1 marks slots that are not owned; every later step skips them.
		for(int i = 0; i < 6000; i++) {
			gl.ItemOrder[i] = -1;
		}

		for(int i = 0; i < 487; i++) {
			for(int j = 0; j < 3; j++) {
				// Ownership means the airport's owner equals the user id of the current company.
				if(gl.AirportInfo[i,j].own == gl.UserIDNum[gl.CompanyIndex]) {
					total_item_num += 1;
					gl.ItemOrder[i*3+j] = 0;
				}
			}
		}
		print("Total : " + total_item_num);
		if(sort_by == 1) {
			// City names rank ascending, so rank 0 is the alphabetically first city. Each city's
			// three airports share its name, so the slot index breaks the tie.
			for(int i = 0; i < 1460; i++) {
				for(int j = i+1; j < 1461; j++) {
					if(!(gl.ItemOrder[i] == -1) && !(gl.ItemOrder[j] == -1)){
						if(gl.City[i/3].name.CompareTo(gl.City[j/3].name) == 1) {
							gl.ItemOrder[i]++;
						} else {
							gl.ItemOrder[j]++;
						}
					}
				}
			}
		} else if(sort_by == 2) {
			for(int i = 0; i < 1460; i++) {
				for(int j = i+1; j < 1461; j++) {
					if(!(gl.ItemOrder[i] == -1) && !(gl.ItemOrder[j] == -1)){
						// Levels rank ascending, so the lowest level comes first.
						if(gl.AirportInfo[i/3,i%3].level+1 > gl.AirportInfo[j/3,j%3].level+1) {
							gl.ItemOrder[i]++;
						} else {
							gl.ItemOrder[j]++;
						}
					}
				}
			}
		}else if(sort_by == 3) {
			for(int i = 0; i < 1460; i++) {
				if(gl.AirportInfo[i/3,i%3].own == gl.UserIDNum[gl.CompanyIndex]) {
					int a = gl.AirportInfo[i/3,i%3].slot_income+gl.AirportInfo[i/3,i%3].counter_income+gl.AirportInfo[i/3,i%3].office_income
						+gl.AirportInfo[i/3,i%3].lounge_income+gl.AirportInfo[i/3,i%3].fueltank_income+gl.AirportInfo[i/3,i%3].maintenance_income
							+gl.AirportInfo[i/3,i%3].storage_income+gl.AirportInfo[i/3,i%3].tax_income;
					for(int j = i+1; j < 1461; j++) {
						if(gl.AirportInfo[j/3,j%3].own == gl.UserIDNum[gl.CompanyIndex]) {
							int b = gl.AirportInfo[j/3,j%3].slot_income+gl.AirportInfo[j/3,j%3].counter_income+gl.AirportInfo[j/3,j%3].office_income
								+gl.AirportInfo[j/3,j%3].lounge_income+gl.AirportInfo[j/3,j%3].fueltank_income+gl.AirportInfo[j/3,j%3].maintenance_income
									+gl.AirportInfo[j/3,j%3].storage_income+gl.AirportInfo[j/3,j%3].tax_income;
							if(gl.CompanyIndex > 0) {
								a = gl.AirportInfo[i/3,i%3].total_income;
								b = gl.AirportInfo[j/3,j%3].total_income;
							}
							if(!(gl.ItemOrder[i] == -1) && !(gl.ItemOrder[j] == -1)){
								// Here the smaller income adds to the other slot, so rank 0 is the
								// highest income. For companies other than index 0, the stored
								// total_income replaces the summed parts.
								if(a < b) {
									gl.ItemOrder[i]++;
								} else {
									gl.ItemOrder[j]++;
								}
							}
						}
					}
				}
			}
		}
		// Reverses the ranking: rank r becomes n-1-r, e.g. with 3 airports rank 2 becomes 0.
		if(gl.UserAirportListSortUp) {
			int[] my_order = new int[1461];
			for(int i = 0; i < 1461; i ++) {
				my_order[i] = gl.ItemOrder[i];
			}
			for(int i = 0; i < 1461; i++) {
				if(gl.ItemOrder[i] != -1) {
					gl.ItemOrder[i] = (total_item_num - my_order[i] - 1);
				}
			}
		}
		// Saves the key and direction so the next Init restores them.
		gl.SaveUserAirportListSortBy = gl.UserAirportListSortBy;
		gl.SaveUserAirportListSortUp = gl.UserAirportListSortUp;
		updateView();
	}
	
	// Scroll List
	// init scroll_list
	void InitScrollList() {
		// Without a prefab no rows are built and is_init_complete stays false, so UpdateScrollView
		// then does nothing.
		if( prefab_scroll_list == null ) return;
		
		for(int i = 0; i < max_display_scroll_num; i++) {
			GameObject new_obj = Instantiate(prefab_scroll_list) as GameObject;
			new_obj.GetComponent<Button>().onClick.AddListener(() => SelectUnit());
			new_obj.SetActive(true);

			unit_list.Add(new_obj);
		}

		// start index of scroll view is 0
		start_main_idx = 0;
		is_init_complete = true;
	}

	/// <summary>
	/// Opens the airport screen for the tapped row. This happens only for company index 0 while the
	/// turn has not ended, and only if the airport's level is 0 or higher.
	/// </summary>
	public void SelectUnit() {
		if(last_select_frame == Time.frameCount) return;
		last_select_frame = Time.frameCount;
		if(gl.CompanyIndex==0 && !gl.IsEndTurn) {
			gl.PlaySound_SortingButton();
			GameObject go		= EventSystem.current.currentSelectedGameObject;
			// The row name's suffix is the rank it shows; the loop finds the slot holding that
			// rank. If no slot matches, idx stays 0.
			int select_num	= int.Parse(go.gameObject.name.Replace(prefab_name, string.Empty));
			
			// find idx
			int idx = 0;
			for(int i = 0; i < 1461; i++) {
				if(gl.ItemOrder[i] == select_num) {
					idx = i;
					break;
				}
			}
			// The slot splits back into city and airport, e.g. slot 1000 gives city 333 and
			// airport 1.
			gl.SelectedCityforAirport = idx/3;
			gl.SelectedAirportforAirport = idx%3;
			if(gl.AirportInfo[gl.SelectedCityforAirport,gl.SelectedAirportforAirport].level >= 0) {
				gl.IsAirportView = true;
				SceneLoader.GameMainScene.SetGameMainObject(transform.parent.gameObject);
				SceneLoader.AirportScene.SetAirportObject(true);

				// Stops the frame's animation and sets its scale back to 1.
				transform.FindChild("ImageFrame").GetComponent<Animator>().enabled = false;
				transform.FindChild("ImageFrame").GetComponent<RectTransform>().localScale = new Vector3(1.0f,1.0f,1.0f);
			}
		}
	}

	// reset scroll_list
	void ResetScrollList() {
		RectTransform content_box = scrolling_layer.gameObject.GetComponent<RectTransform>();
		
		// The content is as tall as all the ranked items, e.g. 20 items at a pitch of 86 give 1720
		// pixels.
		content_box.sizeDelta = new Vector2(content_box.rect.width, total_item_num * scroll_item_distance);
		content_box.GetComponent<RectTransform>().localPosition = new Vector3(begin_drag_position.x, begin_drag_position.y);
		start_main_idx = 0;
		
		Vector3 position	= scrolling_layer.GetComponent<RectTransform>().position;	// save
		int start_num		= 0;													// scroll start number
		
		foreach(GameObject go in unit_list) {
			// name setting
			go.transform.name = prefab_name + start_num;
			go.transform.SetParent(scrolling_layer.transform);
			
			// position reset
			RectTransform trans = go.GetComponent<RectTransform>();
			trans.localScale = Vector3.one;
			// Each row is placed at the content's position, then moved down by its index times the
			// pitch in local space.
			trans.position = position;
			trans.localPosition = new Vector3(trans.localPosition.x , trans.localPosition.y - (start_num * scroll_item_distance));
			
			start_num++;
		}
	}

	// update
	public void UpdateScrollView() {
		if(!is_init_complete) return;
		foreach(GameObject go in unit_list) {
			UserAirportListUnit item_info = go.GetComponent<UserAirportListUnit>();
			if(gl != null) {
				int select_num	= int.Parse(go.transform.name.Replace(prefab_name, string.Empty));
				if(select_num < total_item_num){
					go.SetActive(true);
					// find idx
					int idx = 0;
					for(int i = 0; i < 1461; i++) {
						if(gl.ItemOrder[i] == select_num) {
							idx = i;
							break;
						}
					}
					// The superscript marks which of the city's three airports the row is.
					string[] alpha = new string[3]{"¹","²","³"};

					item_info.textCity.text = gl.City[idx/3].name+alpha[idx%3];
					item_info.textAirport.text = gl.AirportInfo[idx/3,idx%3].name;
					if(gl.UserAirport[idx/3,idx%3].owned_slot == 0) {
						item_info.textTotalSlot.text = "-";
					}else{
						item_info.textTotalSlot.text = gl.UserAirport[idx/3,idx%3].owned_slot.ToString();
					}
					if(gl.UserAirport[idx/3,idx%3].owned_slot - gl.UserAirport[idx/3,idx%3].used_slot == 0) {
						item_info.textUsedSlot.text = "-";
					}else{
						item_info.textUsedSlot.text = (gl.UserAirport[idx/3,idx%3].owned_slot - gl.UserAirport[idx/3,idx%3].used_slot).ToString();
					}
					
					if(gl.UserAirport[idx/3,idx%3].request_slot == 0) {
						item_info.textProfit.text = "-";
					}else{
						item_info.textProfit.text = gl.UserAirport[idx/3,idx%3].request_slot.ToString();
					}

					// reset
					// level
					if(gl.RemainAirportBuildSecond > 0 && gl.AirportBuildCityIdx == idx/3 && gl.AirportBuildAirportIdx == idx%3){
						if((gl.AirportInfo[idx/3,idx%3].level+1) < 1){
							item_info.textLevel.text = "Build";
						}else{
							item_info.textLevel.text = (gl.AirportInfo[idx/3,idx%3].level+1).ToString()+" (UP)";
						}
						item_info.textLevel.color = new Color(0, 114/255f, 54/255f);
					}else{
						item_info.textLevel.text = (gl.AirportInfo[idx/3,idx%3].level+1).ToString();
						item_info.textLevel.color = new Color(65/255f, 65/255f, 65/255f);
					}

					// total_slot
					item_info.textTotalSlot.text = gl.AirportInfo[idx/3,idx%3].total_slot.ToString();

					// used_slot
					if(gl.AirportInfo[idx/3,idx%3].used_slot == 0) {
						item_info.textUsedSlot.color = new Color(65/255f, 65/255f, 65/255f);
						item_info.textUsedSlot.text = "-";
					}else{
						// Usage share picks the colour: 18/20 = 0.9 gives red, 15/20 = 0.75 gives
						// amber, and anything lower gives grey.
						if((((gl.AirportInfo[idx/3,idx%3].used_slot*1f)/(gl.AirportInfo[idx/3,idx%3].total_slot*1f))) >= 0.9f) {
							item_info.textUsedSlot.color = gl.Red;
						}else if((((gl.AirportInfo[idx/3,idx%3].used_slot*1f)/(gl.AirportInfo[idx/3,idx%3].total_slot*1f))) >= 0.7f) {
							item_info.textUsedSlot.color = new Color(0.78f, 0.66f, 0.04f, 1.0f);
						}else{
							item_info.textUsedSlot.color = new Color(65/255f, 65/255f, 65/255f);
						}
						item_info.textUsedSlot.text = gl.AirportInfo[idx/3,idx%3].used_slot.ToString();
					}

					// Income uses the same rule as sort key 3: the summed parts for company index
					// 0, and total_income for other companies.
					int total_income = gl.AirportInfo[idx/3,idx%3].slot_income+gl.AirportInfo[idx/3,idx%3].counter_income+gl.AirportInfo[idx/3,idx%3].office_income
						+gl.AirportInfo[idx/3,idx%3].lounge_income+gl.AirportInfo[idx/3,idx%3].fueltank_income+gl.AirportInfo[idx/3,idx%3].maintenance_income
							+gl.AirportInfo[idx/3,idx%3].storage_income+gl.AirportInfo[idx/3,idx%3].tax_income;
					if(gl.CompanyIndex > 0) {
						total_income = gl.AirportInfo[idx/3,idx%3].total_income;
					}

					if(total_income == 0){
						item_info.textProfit.color = new Color(65/255f, 65/255f, 65/255f);
						item_info.textProfit.text = "-";
					}else{
						item_info.textProfit.color = new Color(65/255f, 65/255f, 65/255f);
						item_info.textProfit.text = "$"+Currency.currency(total_income)+"K";
					}
				}else{
					go.SetActive(false);
				}
			}
		}
	}
	
	// update scroll_list
	void UpdateScrollList(int first_idx, int last_idx) {
		int alpha = 0;
		if(first_idx < last_idx) alpha = 1;
		else if(first_idx > last_idx) alpha = -1;
		else return;

		Vector3 position = unit_list[last_idx].GetComponent<RectTransform>().localPosition;
		unit_list[first_idx].GetComponent<RectTransform>().localPosition = new Vector3(position.x, position.y - (alpha * scroll_item_distance));
		
		// change
		string name	= unit_list[first_idx].transform.name;
		int number	= int.Parse(name.Replace(prefab_name, string.Empty));
		
		int next_num = (number + (alpha * max_display_scroll_num));
		unit_list[first_idx].transform.name = prefab_name + next_num;
		// The recycled row now shows another airport, so its pressed highlight is cleared.
		unit_list[first_idx].GetComponent<Image>().sprite = spriteListUnit;

		
		GameObject update_obj = unit_list[first_idx];
		// Keeps unit_list in screen order: a row moved down goes to the end and a row moved up
		// goes to the front.
		unit_list.RemoveAt(first_idx);
		if(first_idx < last_idx) {
			unit_list.Add(update_obj);
		}else{
			unit_list.Insert(0, update_obj);
		}


		UpdateScrollView();
	}
	
	// Scroll View
	public void scrollViewDidScroll() {
		if(scroll_item_distance == 0) return;
		
		Vector3 n_position	= scrolling_layer.GetComponent<RectTransform>().localPosition;	// now position
		// Scroll offset in rows, e.g. 430 pixels at a pitch of 86 gives 5.0.
		float position		= (begin_drag_position.y + n_position.y) / scroll_item_distance;
		
		// next position
		if(start_main_idx + max_display_scroll_num < total_item_num				// end point check
		   && position > start_main_idx + 1) 									// start point
		{
			// Recycles one row for each whole row scrolled past the window, e.g. start 0 at
			// position 3.4 moves three rows and start becomes 3. It stops once the window reaches
			// the last item.
			int num = (int)position - start_main_idx;
			for(int i = 0; i < num; i++) {
				UpdateScrollList(0, max_display_scroll_num-1);
				start_main_idx = int.Parse(unit_list[0].transform.name.Replace(prefab_name, string.Empty));
				if(start_main_idx + max_display_scroll_num >= total_item_num) break;
			}
		} 
		
		// previous position
		else if(start_main_idx > 0 												// end point check
		        && position < start_main_idx)									// start point
		{
			// Same steps in the upward direction, stopping when the top row's rank reaches 0.
			int num = start_main_idx - (int)position;
			for(int i = 0; i < num; i++) {
				UpdateScrollList(max_display_scroll_num-1, 0);
				start_main_idx = int.Parse(unit_list[0].transform.name.Replace(prefab_name, string.Empty));
				if(start_main_idx <= 0) break;
			}
		}
	}
	/// <summary>
	/// Stores the top row's rank so that Init can read it back on the next visit.
	/// </summary>
	public void SaveScrollOffset() {
		gl.SaveUserAirportListScrollStartIndex = start_main_idx;
	}

	public void OnHelp() {
		gl.PlaySound_HelpButton();
		HelpFrame.SetActive(!HelpFrame.gameObject.activeSelf);
	}
	public void CloseUserAirportList() {
		StopCoroutine("Init");
		gl.PlaySound_ClosingPage();
		GameObject ob = transform.parent.gameObject;
		// Destroying the parent object removes this list along with it.
		Destroy(ob);
	}
}
