/*
 * Shows a scrolling, sortable table of the city airport entries the player holds anything at
 * (owned or requested slots, counters or offices), reusing a fixed set of row objects instead of
 * one per entry. GetOrder writes a rank for every city/airport pair into the shared gl.ItemOrder
 * array (-1 means not listed). Each row's name ends in the rank it shows, and UpdateScrollView
 * looks up the pair holding that rank. scrollViewDidScroll moves rows from one end of the list to
 * the other as the content moves. Sort key, direction, business tab and scroll index live on
 * Global so they survive closing and reopening the list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
public class AirportList : MonoBehaviour
{
    /// <summary>
    /// Number of row objects created once and recycled. However many entries exist, at most this
    /// many rows are ever alive.
    /// </summary>
    const int max_display_scroll_num = 14;
    /// <summary>
    /// Row names are this prefix plus the rank they display. Several methods parse the suffix back
    /// with int.Parse, so a row's name must always be prefix followed by an integer.
    /// </summary>
    string prefab_name = "scroll_content_";
    /// <summary>
    /// Used both as the pixel gap added to the row height in scroll_item_distance and as the count
    /// of plain sort tabs that updateView resets.
    /// </summary>
    const int ofs = 6;
    /// <summary>
    /// Indices 0 to 5 are the sort tabs for sort keys 1 to 6. Index 6 is the business-type toggle,
    /// whose child image shows which icon group is active.
    /// </summary>
    public Button[] buttonSorts = new Button[7];
    public Text[] textSorts = new Text[7];
    Global gl;
    public Text textTitle;
    public Text textAirportNameText;
    public GameObject HelpFrame;
    public Sprite spriteListUnit;
    public Sprite spriteListUnitDn;
    public Sprite spriteListTab;
    public Sprite spriteListTabDn;
    public Sprite spriteBusinessTab1;
    public Sprite spriteBusinessTab2;
    public Sprite[] spriteBusinessTab1Icons = new Sprite[3];
    public Sprite[] spriteBusinessTab2Icons = new Sprite[3];
    public GameObject prefab_scroll_list;
    public GameObject scrolling_layer;
    public GameObject scroll_bar;
    /// <summary>
    /// Touch state: touch_vec sums the movement since the touch began. A release counts as a tap
    /// only while both of its components stay under touch_offset.
    /// </summary>
    Vector2 touch_pos = Vector2.zero;
    Vector2 past_touch_pos = Vector2.zero;
    Vector2 touch_vec = Vector2.zero;
    float touch_offset = 12;


    [HideInInspector]
    private int total_item_num = 0;

    /// <summary>
    /// Kept in screen order, so index 0 is always the topmost row. UpdateScrollList reorders the
    /// list when it moves a row.
    /// </summary>
    List<GameObject> unit_list;
    /// <summary>
    /// Local position of the content layer at start. It is the origin that ResetScrollList returns
    /// to and that scrollViewDidScroll measures from.
    /// </summary>
    Vector3 begin_drag_position;
    /// <summary>
    /// Rank shown in the top row.
    /// </summary>
    int start_main_idx;
    bool is_init_complete;
    /// <summary>
    /// Row height plus ofs. It stays 0 until Init runs, and scrollViewDidScroll returns early in
    /// that case.
    /// </summary>
    int scroll_item_distance;
    /// <summary>
    /// Row currently drawn with the pressed sprite. The previous one is reset when another is
    /// touched.
    /// </summary>
    GameObject selected_button;
    bool isInit;
    
    /// <summary>
    /// Init is started as a coroutine, so it finishes after Awake. The other entry points check
    /// isInit, is_init_complete or scroll_item_distance before they touch the list.
    /// </summary>
    void Awake()
    {
        gl = GameObject.FindWithTag("Global").GetComponent<Global>();
        StartCoroutine(Init());

        HelpFrame.SetActive(false);
    }
    IEnumerator Init()
    {
        // Sizes and positions are read from the RectTransforms only after this short wait.
        yield return new WaitForSeconds(0.01f);
        unit_list = new List<GameObject>();
        begin_drag_position = scrolling_layer.GetComponent<RectTransform>().localPosition;
        scroll_item_distance = (int)prefab_scroll_list.GetComponent<RectTransform>().rect.height + ofs;
        InitScrollList();
        // A sort key of 0 is treated as unset and becomes 1 (city name), because updateView
        // indexes buttonSorts with key - 1.
        if (gl.SaveAirportListSortBy == 0)
        {
            gl.SaveAirportListSortBy = 1;
        }
        start_main_idx = gl.SaveAirportListScrollStartIndex;
        gl.AirportListSortBy = gl.SaveAirportListSortBy;
        gl.AirportListSortUp = gl.SaveAirportListSortUp;
        // Order matters: GetOrder sets total_item_num, which ResetScrollList uses for the content
        // height, and ItemOrder, which UpdateScrollView reads.
        GetOrder(gl.AirportListSortBy);
        ResetScrollList();
        updateView();
        updateText();
        UpdateScrollView();
        this.transform.FindChild("ImageFrame").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -30);
        isInit = true;

    }
    /// <summary>
    /// The first enable happens before Init completes, so the refresh runs only on later
    /// re-enables.
    /// </summary>
    void OnEnable()
    {
        if(isInit)
        {
            updateView();
            updateText();
            UpdateScrollView();
        }
    }
    /// <summary>
    /// All three handlers are polled every frame. Begin and move react to a single touch only,
    /// while the end check uses the Fire1 button-up.
    /// </summary>
    void Update()
    {
        TouchBegan();
        TouchMoved();
        TouchEnded();
    }
    void TouchBegan()
    {
        if (Input.touchCount != 1) return;
        if (Input.GetTouch(0).phase != TouchPhase.Began) return;
        touch_pos = Input.GetTouch(0).position;

        // If the touched object is one of the rows, the previous highlighted row is given the
        // normal sprite back and this one gets the pressed sprite.
        foreach (GameObject go in unit_list)
        {
            if (go.gameObject == UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject)
            {
                if (selected_button != null)
                {
                    selected_button.GetComponent<Image>().sprite = spriteListUnit;
                }
                selected_button = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
                selected_button.GetComponent<Image>().sprite = spriteListUnitDn;
            }
        }
        // A new touch starts a fresh drag sum.
        touch_vec = Vector2.zero;
        past_touch_pos = touch_pos;
    }
    void TouchMoved()
    {
        if (Input.touchCount != 1) return;
        if (Input.GetTouch(0).phase != TouchPhase.Moved) return;
        touch_pos = Input.GetTouch(0).position;
        // Movement accumulates: steps of (5,3) then (4,-2) give (9,1), still under 12 on both
        // axes, so the release still counts as a tap.
        touch_vec = touch_vec + (touch_pos - past_touch_pos);
        if (touch_vec.magnitude == 0) return;
        past_touch_pos = touch_pos;
    }
    void TouchEnded()
    {
        // A tap is a Fire1 release whose summed drag is below touch_offset (12) on both axes. Only
        // rows in unit_list open the airport view.
        if (Input.GetButtonUp("Fire1") && Mathf.Abs(touch_vec.x) < touch_offset && Mathf.Abs(touch_vec.y) < touch_offset)
        {
            if (unit_list != null)
            {
                if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
                {
                    foreach (GameObject go in unit_list)
                    {
                        if (go.gameObject == UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject)
                        {
                            SelectUnit();
                        }
                    }
                }
            }
        }
    }





    /// <summary>
    /// Resets tabs 0 to 5 to the normal sprite with white text, then marks the active key's tab
    /// (key 1 is index 0) pressed with dark grey text. The toggle tab's image follows
    /// SaveAirportListSubBizType.
    /// </summary>
    void updateView()
    {
        for (int i = 0; i < ofs; ++i)
        {
            buttonSorts[i].image.sprite = spriteListTab;
            buttonSorts[i].transform.FindChild("Text").GetComponent<Text>().color = new Color(1, 1, 1);
        }

        buttonSorts[gl.AirportListSortBy - 1].image.sprite = spriteListTabDn;
        buttonSorts[gl.AirportListSortBy - 1].transform.FindChild("Text").GetComponent<Text>().color = new Color(64 / 255.0f, 64 / 255.0f, 64 / 255.0f);

        if (gl.SaveAirportListSubBizType == 0)
        {
            buttonSorts[6].transform.FindChild("Image").GetComponent<Image>().sprite = spriteBusinessTab1;
        }
        else
        {
            buttonSorts[6].transform.FindChild("Image").GetComponent<Image>().sprite = spriteBusinessTab2;
        }
    }
    public void updateText()
    {
        if (gl == null)
        {
            return;
        }
        // Labels come from a language table whose name is "airportlist_" followed by gl.Language.
        Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang("language", "airportlist_" + gl.Language);
        textTitle.text = lang.getString("airportlist");
        textSorts[0].text = lang.getString("city");
        textSorts[1].text = lang.getString("airportname");
        textSorts[2].text = lang.getString("owned");
        textSorts[3].text = lang.getString("unused");
        textSorts[4].text = lang.getString("request");
        textSorts[5].text = lang.getString("counter");
        textSorts[6].text = lang.getString("office");
    }
    /// <summary>
    /// The sort key is the integer tag of the pressed button. The direction flips on every press,
    /// including a press that switches to another key.
    /// </summary>
    public void SortUnit()
    {
        gl.PlaySound_SortingButton();
        int t = int.Parse(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.tag);
        gl.AirportListSortBy = t;
        gl.AirportListSortUp = !gl.AirportListSortUp;
        GetOrder(t);
        ResetScrollList();
        UpdateScrollView();
    }
    /// <summary>
    /// Ranks the listed entries by counting wins in pairwise comparisons. Entry (city c, airport o)
    /// sits at slot c*3+o. For each pair i&lt;j of listed slots, i gets a point if its key is
    /// greater, otherwise j does, so on a tie the later slot wins. Each listed entry ends with a
    /// distinct rank from 0 to total_item_num-1, and the largest key gets the highest rank.
    /// Example: owned slots 5, 2, 8 give ranks 1, 0, 2.
    /// </summary>
    void GetOrder(int sort_by)
    {
        total_item_num = 0;
        // Every slot is cleared to -1 first, so any slot not marked below, including the extra
        // slot 3*487 reached by the inner loops, is skipped in comparisons and never shown.
        for (int i=0; i<6000; ++i)
        {
            gl.ItemOrder[i] = -1;
        }

        for (int c = 0; c < 487; ++c)
        {
            for (int o = 0; o < 3; ++o)
            {
                // An entry is listed when it has any owned or requested slot, counter or office.
                // Marked slots start at 0 and the count becomes total_item_num.
                if (gl.UserAirport[c,o].owned_slot > 0 || gl.UserAirport[c,o].request_slot > 0 || gl.UserAirport[c, o].counter > 0 || gl.UserAirport[c, o].office > 0)
                {
                    ++total_item_num;
                    gl.ItemOrder[(c * 3) + o] = 0;
                }
            }
        }

        // The pairwise pass compares every pair of the 1462 slots. Its elapsed time is written to
        // the log.
        Stopwatch watch = Stopwatch.StartNew();
        if (sort_by == 1)
        {
            for (int i = 0; i < 3 * 487; ++i)
            {
                for (int j = i + 1; j < 3 * 487 + 1; ++j)
                {
                    if (gl.ItemOrder[i] != -1 && gl.ItemOrder[j] != -1)
                        if (gl.City[i / 3].name.CompareTo(gl.City[j / 3].name) == 1)
                        {
                            ++gl.ItemOrder[i];
                        }
                        else
                        {
                            ++gl.ItemOrder[j];
                        }
                }
            }
        }

        else if (sort_by == 2)
        {
            for (int i = 0; i < 3 * 487; ++i)
            {
                for (int j = i + 1; j < 3 * 487 + 1; ++j)
                {
                    if (gl.ItemOrder[i] != -1 && gl.ItemOrder[j] != -1)
                        if (gl.UserAirport[i / 3, i % 3].owned_slot > gl.UserAirport[j / 3, j % 3].owned_slot)
                        {
                            ++gl.ItemOrder[i];
                        }
                        else
                        {
                            ++gl.ItemOrder[j];
                        }
                }
            }
        }

        else if (sort_by == 3)
        {
            for (int i = 0; i < 3 * 487; ++i)
            {
                for (int j = i + 1; j < 3 * 487 + 1; ++j)
                {
                    if (gl.ItemOrder[i] != -1 && gl.ItemOrder[j] != -1)
                        if (gl.UserAirport[i / 3, i % 3].owned_slot - gl.UserAirport[i / 3, i % 3].used_slot > gl.UserAirport[j / 3, j % 3].owned_slot - gl.UserAirport[j / 3, j % 3].used_slot)
                        {
                            ++gl.ItemOrder[i];
                        }
                        else
                        {
                            ++gl.ItemOrder[j];
                        }
                }
            }
        }

        else if (sort_by == 4)
        {
            for (int i = 0; i < 3 * 487; ++i)
            {
                for (int j = i + 1; j < 3 * 487 + 1; ++j)
                {
                    if (gl.ItemOrder[i] != -1 && gl.ItemOrder[j] != -1)
                        if (gl.UserAirport[i / 3, i % 3].request_slot > gl.UserAirport[j / 3, j % 3].request_slot)
                        {
                            ++gl.ItemOrder[i];
                        }
                        else
                        {
                            ++gl.ItemOrder[j];
                        }
                }
            }
        }
        else if (sort_by == 5)
        {
            for (int i = 0; i < 3 * 487; ++i)
            {
                for (int j = i + 1; j < 3 * 487 + 1; ++j)
                {
                    if (gl.ItemOrder[i] != -1 && gl.ItemOrder[j] != -1)
                        if (gl.UserAirport[i / 3, i % 3].counter_usage > gl.UserAirport[j / 3, j % 3].counter_usage)
                        {
                            ++gl.ItemOrder[i];
                        }
                        else
                        {
                            ++gl.ItemOrder[j];
                        }
                }
            }
        }
        else if (sort_by == 6)
        {
            for (int i = 0; i < 3 * 487; ++i)
            {
                for (int j = i + 1; j < 3 * 487 + 1; ++j)
                {
                    if (gl.ItemOrder[i] != -1 && gl.ItemOrder[j] != -1)
                        if (gl.UserAirport[i / 3, i % 3].office_usage > gl.UserAirport[j / 3, j % 3].office_usage)
                        {
                            ++gl.ItemOrder[i];
                        }
                        else
                        {
                            ++gl.ItemOrder[j];
                        }
                }
            }
        }
        string msg = "Sorting Time : ";
        UnityEngine.Debug.Log(msg + watch.Elapsed);

        // Rank 0 is drawn at the top, so the plain order is ascending. When the direction is
        // flipped, rank r becomes total-1-r. Example: ranks 1, 0, 2 of three entries become 1, 2,
        // 0. The copy keeps the original ranks while the array is rewritten.
        if (gl.AirportListSortUp)
        {
            int[] new_item_order = new int[3*487+1];
            for (int i=0; i<3*487+1; ++i)
            {
                new_item_order[i] = gl.ItemOrder[i];
            }
            for (int i=0; i<3*487+1; ++i)
            {
                if (gl.ItemOrder[i] != -1)
                {
                    gl.ItemOrder[i] = (total_item_num - new_item_order[i] - 1);
                }
            }
        }
        // Stored so the next Init restores the same key and direction.
        gl.SaveAirportListSortBy = gl.AirportListSortBy;
        gl.SaveAirportListSortUp = gl.AirportListSortUp;

        updateView();
    }
    /// <summary>
    /// Toggles between 0 and 1 (1 + 1 = 2, and 2 % 2 = 0). Only icons and the tab image change, and
    /// no re-sort happens.
    /// </summary>
    public void SortBusinessType()
    {
        
        gl.SaveAirportListSubBizType += 1;
        gl.SaveAirportListSubBizType = gl.SaveAirportListSubBizType % 2;
        
        updateView();
        UpdateScrollView();
    }
    #region Scroll
    /// <summary>
    /// Creates the row objects. They are parented and positioned later by ResetScrollList.
    /// </summary>
    void InitScrollList()
    {
        if (prefab_scroll_list == null)
        {
            return;
        }
        for (int i = 0; i < max_display_scroll_num; ++i)
        {
            GameObject go = Instantiate(prefab_scroll_list) as GameObject;
            go.SetActive(true);
            unit_list.Add(go);
        }
        start_main_idx = 0;
        is_init_complete = true;
    }
    /// <summary>
    /// Acts only when CompanyIndex is 0 and IsEndTurn is false. The row name's suffix is a rank,
    /// and a linear search finds the slot that holds it. The slot divided by 3 gives the city and
    /// the remainder gives the airport. If no slot matches, ind stays 0.
    /// </summary>
    public void SelectUnit()
    {
        if (gl.CompanyIndex == 0 && !gl.IsEndTurn)
        {

            GameObject b = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
            int v = int.Parse(b.gameObject.name.Replace(prefab_name, string.Empty));
            int ind = 0;
            for (int i=0; i< 3 * 487 + 1; ++i)
            {
                if (gl.ItemOrder[i] == v)
                {
                    ind = i;
                    break;
                }
            }
            gl.SelectedCityforAirport = ind / 3;
            gl.SelectedAirportforAirport = ind % 3;

            gl.IsAirportView = true;

            // Hands the parent object to the main scene and opens the airport view. The frame's
            // animator is stopped and its scale reset to 1.
            SceneLoader.GameMainScene.SetGameMainObject(gameObject.transform.parent.gameObject);
            SceneLoader.AirportScene.SetAirportObject(true);
            transform.FindChild("ImageFrame").GetComponent<Animator>().enabled = false;
            transform.FindChild("ImageFrame").GetComponent<RectTransform>().localScale = new Vector3(1,1,1);

        }
    }
    /// <summary>
    /// Sizes the content to fit every entry, e.g. 20 entries with 60 px rows plus 6 give 20 * 66 =
    /// 1320. It then returns the content to its start and renames the rows 0 to 13 from top to
    /// bottom.
    /// </summary>
    void ResetScrollList()
    {
        RectTransform rt = scrolling_layer.gameObject.GetComponent<RectTransform>();

        rt.sizeDelta = new Vector2(rt.rect.width, total_item_num * scroll_item_distance);
        rt.GetComponent<RectTransform>().localPosition = new Vector3(begin_drag_position.x, begin_drag_position.y, 0);
        start_main_idx = 0;
        Vector3 start_draw_pos = scrolling_layer.GetComponent<RectTransform>().position;

        int i = 0;
        foreach (GameObject go in unit_list)
        {
            go.transform.name = prefab_name + i;
            go.transform.SetParent(scrolling_layer.transform);
            RectTransform rect = go.GetComponent<RectTransform>();
            rect.localScale = Vector3.one;
            // The world position is copied from the content first, then each row is shifted down
            // by i row distances in local space.
            rect.position = start_draw_pos;
            rect.localPosition = new Vector3(rect.localPosition.x, rect.localPosition.y - i * scroll_item_distance, 0);
            ++i;
        }
    }
    /// <summary>
    /// Fills each row from the entry whose rank equals the row's name suffix. Rows whose rank is at
    /// or beyond total_item_num are hidden, so short lists show fewer rows.
    /// </summary>
    public void UpdateScrollView()
    {
        if (is_init_complete == false)
        {
            return;
        }
        foreach (GameObject go in unit_list)
        {
            AirportListUnit alu = go.GetComponent<AirportListUnit>();
            if (gl != null)
            {
                int v = int.Parse(go.transform.name.Replace(prefab_name, string.Empty));
                if (v < total_item_num)
                {
                    go.SetActive(true);
                    int ind = 0;
                    for (int i = 0; i < 3 * 487 + 1; ++i)
                    {
                        if (gl.ItemOrder[i] == v)
                        {
                            ind = i;
                            break;
                        }
                    }
                    // The superscript 1, 2 or 3 after the city name is the airport number within
                    // the city (slot % 3).
                    string[] temp = new string[3] { "¹", "²", "³" };
                    alu.textCity.text = gl.City[ind / 3].name + temp[ind % 3];
                    alu.textAirport.text = gl.AirportInfo[ind/3, ind%3].name;
                    // Zero values are shown as "-" in the owned, unused and request columns.
                    if (gl.UserAirport[ind / 3, ind % 3].owned_slot == 0)
                    {
                        alu.textOwned.text = "-";
                    }
                    else
                    {
                        alu.textOwned.text = gl.UserAirport[ind / 3, ind % 3].owned_slot.ToString();
                    }
                    if (gl.UserAirport[ind / 3, ind % 3].owned_slot - gl.UserAirport[ind / 3, ind % 3].used_slot == 0)
                    {
                        alu.textUnused.text = "-";
                    }
                    else
                    {
                        alu.textUnused.text = (gl.UserAirport[ind / 3, ind % 3].owned_slot - gl.UserAirport[ind / 3, ind % 3].used_slot).ToString();
                    }
                    if (gl.UserAirport[ind / 3, ind % 3].request_slot == 0)
                    {
                        alu.textRequest.text = "-";
                    }
                    else
                    {
                        alu.textRequest.text = gl.UserAirport[ind / 3, ind % 3].request_slot.ToString();
                    }
                    // Usage above EmployeeRate*5+80 is drawn red. For example, with EmployeeRate 2
                    // the limit is 90, so 91.5 is red. The text shows the truncated usage and the
                    // count, e.g. "91% (3)".
                    if(gl.UserAirport[ind / 3, ind % 3].counter_usage > gl.EmployeeRate * 5 + 80)
                    {
                        alu.textCounter.color = gl.Red;
                    }
                    else
                    {
                        alu.textCounter.color = new Color(64 / 255.0f, 64 / 255.0f, 64 / 255.0f);
                    }
                    alu.textCounter.text = ((int)(gl.UserAirport[ind / 3, ind % 3].counter_usage)).ToString() + "% (" + gl.UserAirport[ind / 3, ind % 3].counter.ToString() + ")";
                    if (gl.UserAirport[ind / 3, ind % 3].office_usage > gl.EmployeeRate * 5 + 80)
                    {
                        alu.textOffice.color = gl.Red;
                    }
                    else
                    {
                        alu.textOffice.color = new Color(64 / 255.0f, 64 / 255.0f, 64 / 255.0f);
                    }
                    alu.textOffice.text = ((int)(gl.UserAirport[ind / 3, ind % 3].office_usage)).ToString() + "% (" + gl.UserAirport[ind / 3, ind % 3].office.ToString() + ")";



                    // Tab 0 shows fuel tank, maintenance depot and lounge icons. Tab 1 shows
                    // hotel, limousine and travel agency icons. Fuel tank and hotel need a value
                    // above 0, while the others need exactly 1.
                    if (gl.SaveAirportListSubBizType == 0)
                    {
                        if (gl.UserAirport[ind / 3, ind % 3].fuel_tank > 0)
                        {
                            alu.imageIcons[0].sprite = spriteBusinessTab1Icons[0];
                            alu.imageIcons[0].gameObject.SetActive(true);
                        }
                        else
                        {
                            alu.imageIcons[0].gameObject.SetActive(false);
                        }
                        if (gl.UserAirport[ind / 3, ind % 3].mnt_depot == 1)
                        {
                            alu.imageIcons[1].sprite = spriteBusinessTab1Icons[1];
                            alu.imageIcons[1].gameObject.SetActive(true);
                        }
                        else
                        {
                            alu.imageIcons[1].gameObject.SetActive(false);
                        }
                        if (gl.UserAirport[ind / 3, ind % 3].lounge == 1)
                        {
                            alu.imageIcons[2].sprite = spriteBusinessTab1Icons[2];
                            alu.imageIcons[2].gameObject.SetActive(true);
                        }
                        else
                        {
                            alu.imageIcons[2].gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (gl.UserAirport[ind / 3, ind % 3].hotel > 0)
                        {
                            alu.imageIcons[0].sprite = spriteBusinessTab2Icons[0];
                            alu.imageIcons[0].gameObject.SetActive(true);
                        }
                        else
                        {
                            alu.imageIcons[0].gameObject.SetActive(false);
                        }
                        if (gl.UserAirport[ind / 3, ind % 3].limousine == 1)
                        {
                            alu.imageIcons[1].sprite = spriteBusinessTab2Icons[1];
                            alu.imageIcons[1].gameObject.SetActive(true);
                        }
                        else
                        {
                            alu.imageIcons[1].gameObject.SetActive(false);
                        }
                        if (gl.UserAirport[ind / 3, ind % 3].travel_agency == 1)
                        {
                            alu.imageIcons[2].sprite = spriteBusinessTab2Icons[2];
                            alu.imageIcons[2].gameObject.SetActive(true);
                        }
                        else
                        {
                            alu.imageIcons[2].gameObject.SetActive(false);
                        }
                    }

                }
                else
                {
                    go.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Moves the row at first_idx to the far end of the list. It is placed one row distance past
    /// the row at last_idx, its rank is shifted by 14, and its sprite is reset so no highlight
    /// carries over. Example: with dir 1, top row "scroll_content_0" moves below the last row as
    /// "scroll_content_14". Equal indices do nothing.
    /// </summary>
    private void UpdateScrollList(int first_idx, int last_idx)
    {
        int dir = 0;
        if (first_idx < last_idx)
        {
            dir = 1;
        }
        else if (first_idx > last_idx)
        {
            dir = -1;
        }
        else
        {
            return;
        }
        Vector3 num = unit_list[last_idx].GetComponent<RectTransform>().localPosition;
        unit_list[first_idx].GetComponent<RectTransform>().localPosition = new Vector3(num.x, num.y - dir * scroll_item_distance, 0);
        string name = unit_list[first_idx].transform.name;
        int val = int.Parse(name.Replace(prefab_name, string.Empty));
        int
            newNumber = val + dir * max_display_scroll_num;
        unit_list[first_idx].transform.name = prefab_name + newNumber;
        unit_list[first_idx].GetComponent<Image>().sprite = spriteListUnit;
        GameObject obj = unit_list[first_idx];
        // unit_list is reordered so that index 0 stays the top row. scrollViewDidScroll relies on
        // this when it reads start_main_idx.
        unit_list.RemoveAt(first_idx);

        if (first_idx < last_idx)
        {
            unit_list.Add(obj);
        }
        else
        {
            unit_list.Insert(0, obj);
        }
        UpdateScrollView();
    }
    /// <summary>
    /// val is the scroll offset in rows, taken from begin_drag_position.y plus the content's
    /// current y. Forward: start 0 and val 3.4 recycle 3 rows, so start becomes 3. Backward: start
    /// 5 and val 2.7 recycle 3 rows, so start becomes 2. Both loops stop early at the list's ends.
    /// </summary>
    public void scrollViewDidScroll()
    {
        if (scroll_item_distance == 0)
        {
            return;
        }
        Vector3 num = scrolling_layer.GetComponent<RectTransform>().localPosition;
        float val = (begin_drag_position.y + num.y) / scroll_item_distance;
        if (start_main_idx + max_display_scroll_num < total_item_num && val > start_main_idx + 1)
        {
            for (int i = (int)val - start_main_idx, j = 0; j < i; ++j)
            {
                UpdateScrollList(0, max_display_scroll_num - 1);
                // The start index is read back from the new top row's name, so it always matches
                // what is displayed.
                start_main_idx = int.Parse(unit_list[0].transform.name.Replace(prefab_name, string.Empty));
                if (start_main_idx + max_display_scroll_num >= total_item_num)
                {
                    break;
                }
            }
        }
        else if (start_main_idx > 0 && val < start_main_idx)
        {
            for (int i = start_main_idx - (int)val, j = 0; j < i; ++j)
            {
                UpdateScrollList(max_display_scroll_num - 1, 0);
                start_main_idx = int.Parse(unit_list[0].transform.name.Replace(prefab_name, string.Empty));
                if (start_main_idx <= 0)
                {
                    break;
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// Stores the top row's rank in Global, where Init reads it back.
    /// </summary>
    public void SaveScrollOffset()
    {
        gl.SaveAirportListScrollStartIndex = start_main_idx;
    }
    public void OnHelp()
    {
        gl.PlaySound_HelpButton();
        HelpFrame.SetActive(!HelpFrame.gameObject.activeSelf);
    }
    /// <summary>
    /// Destroys the parent object, which carries this component, so the whole list is removed with
    /// it.
    /// </summary>
    public void CloseAirportList()
    {
        StopCoroutine("Init");
        gl.PlaySound_ClosingPage();
        var MainObject = transform.parent.gameObject;
        Destroy(MainObject);
    }
}
