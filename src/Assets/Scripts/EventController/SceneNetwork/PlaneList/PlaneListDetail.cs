/*
 * Shows a scrollable, sortable list of one company's planes, filtered to either all passenger or
 * all cargo planes, or to a single selected model, and lets the player open a plane's detail page
 * or renovate planes in bulk. Awake localizes the texts and starts Init, which counts the matching
 * planes, ranks them into gl.ItemOrder through GetOrder, builds a pool of sixteen reusable rows
 * and fills them. Each row's name carries its display rank: scrollViewDidScroll moves rows from
 * one end of the pool to the other and renames them, and UpdateScrollView maps each rank back to a
 * plane. Bulk renovation goes through message boxes to a server request, and ResponseFromServer
 * then applies the values from CalcPlanePriceSatisfaction locally.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Etc.Classes.Lang;

public class PlaneListDetail : NetworkObject
{
    /// <summary>
    /// Size of the row pool: only this many row objects are ever created, whatever total_item_num
    /// is, and they are recycled while scrolling.
    /// </summary>
    private const int max_display_scroll_num = 16;
    /// <summary>
    /// Vertical gap in pixels added to the prefab height to get the spacing between rows.
    /// </summary>
    private const int ofs = 6;
    private const int ASCII_FONT_SIZE = 30; // 영어 폰트 사이즈
    private const int UNICODE_FONT_SIZE = 25; //유니코드 폰트 사이즈
    private Lang lang_mgr;

    /// <summary>
    /// Records which server request is pending, so ResponseFromServer knows how to read the reply.
    /// </summary>
    private enum REQUEST {
        RENOVATE_PLANE_MULTI
    };

    public RectTransform frame;
    public GameObject buttonRenovationAll;
    public GameObject buttonBack;
    public GameObject groupTooltip;
    /// <summary>
    /// Help lays these out left to right, each placed after the previous one's text width; Awake
    /// fills textTooltip[0..5].
    /// </summary>
    public GameObject[] imageTooltip = new GameObject[7];
    public Text[] textTooltip = new Text[6];
    public Text textTitle;
    public Text textPayload;
    /// <summary>
    /// Indexed by sort key minus one in UpdateView, so sort key 0 has no tab of its own.
    /// </summary>
    public Button[] buttonSort = new Button[6];
    /// <summary>
    /// Each two-sprite array holds the normal look at index 0 and the highlighted look at index 1;
    /// spritePayload is indexed by gl.IsCargo.
    /// </summary>
    public Sprite[] spriteTab = new Sprite[2];
    public Sprite[] spriteBar = new Sprite[2];
    public Sprite[] spritePayload = new Sprite[2];
    public Button buttonPayload;
    /// <summary>
    /// Pooled rows in top-to-bottom screen order; index 0 is the top row, and its name gives
    /// start_main_idx.
    /// </summary>
    private List<GameObject> unit_list;
    public GameObject prefab_scroll_list;
    public GameObject scrolling_layer;
    /// <summary>
    /// Stays false until ResetScrollList has placed the pool, so UpdateScrollView does nothing
    /// before then.
    /// </summary>
    private bool is_init_complete = false;
    /// <summary>
    /// Number of planes that pass the current filter; ranks run from 0 to this value minus one, and
    /// rows with a higher rank are hidden.
    /// </summary>
    private int total_item_num;
    /// <summary>
    /// Display rank of the row at the top of the pool, used by scrollViewDidScroll to decide how
    /// many rows to recycle.
    /// </summary>
    private int start_main_idx = 0;
    /// <summary>
    /// Row height plus ofs. Zero until InitData runs, which scrollViewDidScroll checks before it
    /// divides.
    /// </summary>
    private int scroll_item_distance;
    /// <summary>
    /// Rows are named this prefix plus their rank, and several methods parse the rank back with
    /// Int32.Parse, so names must keep exactly this form.
    /// </summary>
    private string prefab_name = "scroll_content_";
    /// <summary>
    /// Local position of the scrolling layer before any scrolling. It is the origin for the scroll
    /// index and the position restored by ResetScrollList.
    /// </summary>
    private Vector3 begin_drag_position;
    /// <summary>
    /// Rank whose row Update highlights once it is found in the pool; -1 means no pending
    /// highlight.
    /// </summary>
    private int touched_idx = -1;
    private Vector2 touch_pos = Vector2.zero;
    private Vector2 past_touch_pos = Vector2.zero;
    /// <summary>
    /// Movement summed over the current touch. TouchEnded treats the touch as a tap only while both
    /// axes stay under touch_offset (12 px).
    /// </summary>
    private Vector2 touch_vec = Vector2.zero;
    private float touch_offset = 12.0f;
    /// <summary>
    /// Frame number of the last TabList run, so a row's onClick listener and TouchEnded cannot both
    /// open the detail page in the same frame.
    /// </summary>
    private int tab_list_frame = -1;

    private int font_size;
    private GameObject selected_button;
    /// <summary>
    /// Output of CalcPlanePriceSatisfaction, overwritten on every call, so callers read it right
    /// after the call.
    /// </summary>
    private int renovation_cost;
    private int total_renovation_price = 0;
    /// <summary>
    /// Second output of CalcPlanePriceSatisfaction, in the same tenths-of-a-percent scale as a
    /// plane's satisfaction field.
    /// </summary>
    private float plane_satisfaction;
    private bool tooltip = false;
    /// <summary>
    /// Set at the end of Init; Update ignores input until the row pool and ranks exist.
    /// </summary>
    private bool isInit = false;
    /// <summary>
    /// Set by SetView. Init then restores the saved scroll offset and highlight instead of starting
    /// at the top.
    /// </summary>
    private bool is_set_view = false;
    private REQUEST request_idx;

    /// <summary>
    /// Fills the localized labels and sort tooltips, picks the font size, and keeps the renovation
    /// button and tooltip hidden until Init decides whether the button applies, then starts Init.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // The string table is chosen by the numeric language index appended to the file name.
        lang_mgr = new Lang (
            "language",
            "planelist_" + gl.Language
        );

        // 영어나 스페인, 독어는 ACII 폰트 사이즈 적용. 그 외는 유니코드 폰트 사이즈 적용
        font_size = UNICODE_FONT_SIZE;

        if (gl.Language == 0 || gl.Language == 2 || gl.Language == 3)
        {
            font_size = ASCII_FONT_SIZE;
        }

        textTitle.text = lang_mgr.getString("airplane_detail_list");
        textPayload.text = lang_mgr.getString("payload");

        buttonRenovationAll.transform.FindChild("Text").GetComponent<Text>().fontSize = font_size;

        for (int i = 0; i < 6; i++)
        {
            textTooltip[i].text = lang_mgr.getString("button_sort_" + i);
        }

        // Hidden here so the button never shows before Init has applied its visibility rules.
        buttonRenovationAll.gameObject.SetActive(false);
        groupTooltip.gameObject.SetActive(false);
        UpdateView();
        StartCoroutine(Init());
    }

    /// <summary>
    /// Builds the list after a short wait, so a SetView call made right after this page is
    /// instantiated is already reflected in is_set_view.
    /// </summary>
    private IEnumerator Init()
    {
        yield return new WaitForSeconds(0.01f);

        frame.anchoredPosition = new Vector2(0.0f, -26.0f);

        // InitData must run first: it creates unit_list and sets total_item_num and the saved sort
        // settings, which GetOrder and InitScrollList rely on.
        InitData();

        GetOrder(gl.PlaneListSortBy);

        InitScrollList();
        // Runs after InitScrollList because ResetScrollList moves the layer back to
        // begin_drag_position; calling it earlier would lose the restored offset.
        if (is_set_view) SetScrollViewPos();
        UpdateScrollView();

        if (gl.IsPlaneListDetailFromAlarm)
        {
            buttonBack.SetActive(false);
        }

        buttonRenovationAll.gameObject.SetActive(true);

        // A model index other than -1 means the list shows one model, so the button renovates by
        // model; otherwise it renovates the whole fleet.
        if (gl.SelectedModelIndex != -1)
        {
            buttonRenovationAll.transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("renovation_by_model");
            // Hidden when the model has classnum 0, the turn has ended, no plane is listed, or the
            // company index is 1.
            if (gl.PlaneInfo[gl.SelectedModelIndex].classnum == 0 || gl.IsEndTurn || total_item_num == 0 || gl.CompanyIndex == 1)
            {
                buttonRenovationAll.gameObject.SetActive(false);
            }
        }
        else
        {
            buttonRenovationAll.transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("renovation_all");
            // In fleet mode the button is also hidden while the cargo list is shown.
            if (gl.IsEndTurn || total_item_num == 0 || gl.CompanyIndex == 1 || gl.IsCargo == 1)
            {
                buttonRenovationAll.gameObject.SetActive(false);
            }
        }

        isInit = true;
    }

    /// <summary>
    /// Handles touch input every frame once Init has finished, then applies any pending highlight
    /// from touched_idx.
    /// </summary>
    void Update()
    {
        if (!isInit) return;

        TouchBegan();
        TouchMoved();
        TouchEnded();

        // Looks for the pooled row whose name carries the pending rank and highlights it. If no
        // pooled row has that rank yet, the search repeats on later frames until selected_button
        // is set.
        if (touched_idx > -1 && selected_button == null)
        {
            foreach (GameObject go in unit_list)
            {
                int unit_idx = System.Int32.Parse(go.transform.name.Replace(prefab_name, string.Empty));

                if (unit_idx == touched_idx)
                {
                    selected_button = go.gameObject;
                    selected_button.GetComponent<Image>().sprite = spriteBar[1];
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Starts a single-finger touch: records the start point and, when the touched object is one of
    /// the rows, moves the highlight to that row.
    /// </summary>
    private void TouchBegan()
    {
        if (Input.touchCount != 1) return;
        if (Input.GetTouch(0).phase != TouchPhase.Began) return;

        touch_pos = Input.GetTouch(0).position;

        if (Input.GetButtonDown("Fire1"))
        {
            foreach (GameObject go in unit_list)
            {
                if (go.gameObject != EventSystem.current.currentSelectedGameObject) continue;

                if (selected_button != null) selected_button.GetComponent<Image>().sprite = spriteBar[0];
                selected_button = EventSystem.current.currentSelectedGameObject;
                selected_button.GetComponent<Image>().sprite = spriteBar[1];
                // Clears any restored highlight rank so Update does not override the player's own
                // choice.
                touched_idx = -1;
            }
        }

        // Starts each touch with zero movement, so the tap test in TouchEnded measures only this
        // touch.
        touch_vec = Vector2.zero;
        past_touch_pos = touch_pos;

    }

    /// <summary>
    /// Adds each move of the single touch to touch_vec, comparing against the previous sample.
    /// </summary>
    private void TouchMoved()
    {
        if (Input.touchCount != 1) return;
        if (Input.GetTouch(0).phase != TouchPhase.Moved) return;
        touch_pos = Input.GetTouch(0).position;
        touch_vec += touch_pos - past_touch_pos;

        if (touch_vec.magnitude == 0.0f) return;

        past_touch_pos = touch_pos;
    }

    /// <summary>
    /// Treats a release as a tap when the touch moved less than touch_offset on both axes and the
    /// selected object is a row, and then opens that row's plane through TabList.
    /// </summary>
    private void TouchEnded()
    {
        if (Input.GetButtonUp("Fire1") && Mathf.Abs(touch_vec.x) < touch_offset && Mathf.Abs(touch_vec.y) < touch_offset && unit_list != null && EventSystem.current.currentSelectedGameObject != null)
        {
            foreach (GameObject go in unit_list)
            {
                if (go.gameObject != EventSystem.current.currentSelectedGameObject) continue;

                TabList();
            }
        }
    }

    /// <summary>
    /// Counts the planes that pass the list filter, prepares the pool container and row spacing,
    /// and restores the saved sort settings.
    /// </summary>
    private void InitData()
    {
        total_item_num = 0;

        unit_list = new List<GameObject>();
        // Taken before any scrolling, so it serves as the fixed origin for scroll calculations and
        // resets.
        begin_drag_position = scrolling_layer.GetComponent<RectTransform>().localPosition;

        // For example, a prefab 80 px tall gives a spacing of 80 + 6 = 86 px.
        scroll_item_distance = (int)prefab_scroll_list.GetComponent<RectTransform>().rect.height + ofs;

        // Fleet mode lists passenger models (classnum > 0) when IsCargo is 0 and cargo models
        // (classnum 0) when IsCargo is 1; model mode lists every plane of SelectedModelIndex.
        if (gl.IsAllPlaneDetail)
        {
            for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++)
            {
                if ((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum == 0 && gl.IsCargo == 1))
                {
                    total_item_num++;
                }
            }
        }
        else
        {
            total_item_num = 0;

            for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++)
            {
                if (gl.Plane[gl.CompanyIndex, i].model == gl.SelectedModelIndex)
                {
                    total_item_num++;
                }
            }
        }

        // GetOrder writes these values back to the saved fields at its end, so the chosen sort
        // persists between visits to this page.
        gl.PlaneListSortBy = gl.SavePlaneListSortBy;
        gl.PlaneListSortUp = gl.SavePlaneListSortUp;

		Debug.Log ("total_item_num = " + total_item_num);
    }

    //오름차순, 내림차순을 바꿔주는 코드 여기에...
    public void SortItem(int tag)
    {
        gl.PlaySound_SortingButton();

        if (gl.PlaneListSortBy == tag) gl.PlaneListSortUp = !gl.PlaneListSortUp;
        gl.PlaneListSortBy = tag;

        GetOrder(gl.PlaneListSortBy);
        UpdateScrollView();
    }

    //스크롤리스트를 초기화 하는 코드 여기에...
    private void InitScrollList()
    {
        if (prefab_scroll_list == null)
        {
            return;
        }

        for (int i = 0; i < max_display_scroll_num; i++)
        {
            GameObject go = (GameObject)Object.Instantiate(prefab_scroll_list);
            Button btn = go.GetComponent<Button>();
            // Each row's click opens its plane through TabList, which reads the rank from the
            // clicked row's name.
            btn.onClick.AddListener(TabList);
            go.SetActive(true);

            unit_list.Add(go);
        }

        ResetScrollList();
    }

    /// <summary>
    /// Sizes the scrolling layer to fit every item, puts the layer back at its origin, and stacks
    /// the pool rows with ranks 0 up to the pool size.
    /// </summary>
    private void ResetScrollList()
    {
        RectTransform layer_rect = scrolling_layer.gameObject.GetComponent<RectTransform>();
        // The height covers all items, not just the pool. For example, 40 planes at 86 px gives a
        // 3440 px scroll range.
        layer_rect.sizeDelta = new Vector2(layer_rect.rect.width, total_item_num * scroll_item_distance);

        layer_rect.GetComponent<RectTransform>().localPosition = new Vector3(begin_drag_position.x, begin_drag_position.y, 0);

        Vector3 render_transform = scrolling_layer.GetComponent<RectTransform>().position;

        int i = 0;

        foreach (GameObject go in unit_list)
        {
            go.transform.name = prefab_name + i.ToString();
            go.transform.SetParent(scrolling_layer.transform);

            RectTransform rtrans = go.GetComponent<RectTransform>();
            rtrans.localScale = Vector3.one;
            // Each row first snaps to the layer's world position and is then shifted down locally
            // by its rank times the row spacing, so row 3 sits 258 px below row 0 at an 86 px
            // spacing.
            rtrans.position = render_transform;
            rtrans.localPosition = new Vector3(rtrans.localPosition.x, (rtrans.localPosition.y - (i * scroll_item_distance)), 0);
            ++i;
        }

        start_main_idx = 0;
        is_init_complete = true;
    }

    //아이템을 선택해서 상세 리스트 페이지로 넘어가는 코드 여기에...
    private void TabList()
    {
        // A row click can reach here both through its onClick listener and through TouchEnded; the
        // frame check makes the second call in the same frame do nothing.
        if (tab_list_frame == Time.frameCount) return;
        tab_list_frame = Time.frameCount;

        gl.PlaySound_OpeningPage();

        GameObject go = EventSystem.current.currentSelectedGameObject;

        int plane_num = System.Int32.Parse(go.gameObject.name.Replace(prefab_name, string.Empty));

        if (gl.IsEndTurn == false && gl.CompanyIndex == 0)
        {
            gl.IsPlaneDetailFromSelectPlanes = false;
            gl.SavePlaneListDetailStartIndex = plane_num;
            gl.SavePlaneListDetailScrollOffSet = scrolling_layer.GetComponent<RectTransform>().localPosition;
            // The detail page gets the display rank and the item count, so it can step through
            // planes in this list's order.
            gl.ItemOrderIndex = plane_num;
            gl.OrderMaxNum = total_item_num;

            GameObject popupObj = Resources.Load<GameObject> ("SubView/PlaneList/PlaneDetailVC");
            Instantiate (popupObj);
            Destroy(gameObject.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Recycles one row: the row at first_idx moves just past the row at last_idx, its rank shifts
    /// by the pool size, and it moves to that end of unit_list. For example, with ranks 0..15 shown
    /// while scrolling down, row 0 goes 86 px below row 15, becomes rank 16, and the list reads
    /// 1..16. Scrolling up with ranks 4..19, rank 19 moves above rank 4 and becomes 3.
    /// </summary>
    private void UpdateScrollList(int first_idx, int last_idx)
    {
        int sign;

        if (first_idx < last_idx)
        {
            sign = 1;
        }
        else if (first_idx > last_idx)
        {
            sign = -1;
        }
        else
        {
            return;
        }

        Vector3 next_pos = unit_list[last_idx].GetComponent<RectTransform>().localPosition;
        unit_list[first_idx].GetComponent<RectTransform>().localPosition = new Vector3(next_pos.x, next_pos.y - (sign * scroll_item_distance), 0);

        string name_str = unit_list[first_idx].transform.name;
        int cur_idx = System.Int32.Parse(name_str.Replace(prefab_name, string.Empty));

        int pass_idx = cur_idx + sign * max_display_scroll_num;
        unit_list[first_idx].transform.name = prefab_name + pass_idx.ToString();
        // The recycled row now shows another plane, so its highlight is cleared.
        unit_list[first_idx].GetComponent<Image>().sprite = spriteBar[0];

        GameObject tmp = unit_list[first_idx];

        unit_list.RemoveAt(first_idx);

        if (first_idx < last_idx)
        {
            unit_list.Add(tmp);
        }
        else
        {
            unit_list.Insert(0, tmp);
        }

        // Refreshes every row, not only the moved one, so each row's content matches its new rank.
        UpdateScrollView();         //스크롤 갱신
    }

    /// <summary>
    /// Works out which rank should be at the top from the layer's position and recycles rows until
    /// the pool covers it. For example, with an origin y of 0, a layer y of 430 and an 86 px
    /// spacing, the index is 5.0; from start 0 that means five downward recyclings, so start
    /// becomes 5 if at least 21 items exist.
    /// </summary>
    public void scrollViewDidScroll()
    {
        if (scroll_item_distance == 0) return;

        Vector3 pos = scrolling_layer.GetComponent<RectTransform>().localPosition;

        float main_plan_idx = (begin_drag_position.y + pos.y) / scroll_item_distance;

        // Downward recycling only starts once the view is more than one row past the pool's top,
        // and only while items remain beyond the pool.
        if (start_main_idx + max_display_scroll_num < total_item_num && main_plan_idx > start_main_idx + 1)
        {
            int diff_idx = (int)main_plan_idx - start_main_idx;

            for (int i = 0; i < diff_idx; ++i)
            {
                UpdateScrollList(0, max_display_scroll_num - 1);

                // The top row's rank is read back from its name after each move; the loop stops
                // once the pool reaches the last item.
                start_main_idx = System.Int32.Parse(unit_list[0].transform.name.Replace(prefab_name, ""));

                if (start_main_idx + max_display_scroll_num >= total_item_num)
                {
                    break;
                }
            }
        }
        else if (start_main_idx > 0 && main_plan_idx < start_main_idx)
        {
            int diff_idx = start_main_idx - (int)main_plan_idx;

            for (int i = 0; i < diff_idx; i++)
            {
                UpdateScrollList(max_display_scroll_num - 1, 0);

                start_main_idx = System.Int32.Parse(unit_list[0].transform.name.Replace(prefab_name, ""));

                if (start_main_idx <= 0)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Stores in gl.SelectedPlaneIndex the first plane in array order that passes the list filter;
    /// a model match alone is enough for the condition to hold.
    /// </summary>
    private void GetPlaneIndex()
    {
        for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++)
        {
            if (gl.IsAllPlaneDetail == true && (((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum == 0 && gl.IsCargo == 1))) || gl.Plane[gl.CompanyIndex, i].model == gl.SelectedModelIndex)
            {
                gl.SelectedPlaneIndex = i;
                break;
            }
        }
    }
    /// <summary>
    /// Computes each listed plane's display rank into gl.ItemOrder. Keys 0 and 2 assign ranks in
    /// scan order; the other keys count pairwise comparisons, with each pair adding one to the rank
    /// of the member that sorts later. Example for key 3 with ranges 500, 800 and 300: the pairs
    /// give ranks 1, 0 and 2, that is 800, 500, 300. Sort-up then flips them to 1, 2, 0, that is
    /// 300, 500, 800.
    /// </summary>
    private void GetOrder(int sort_by)
    {
        // Unlisted planes keep rank 0 and collide with the real rank 0, which is why
        // UpdateScrollView checks the filter again when it looks up a rank.
        for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++) gl.ItemOrder[i] = 0;

        //Model = first
        if (sort_by == 0)
        {
            int order = 0;

            // In model mode the outer loop only matches at i equal to SelectedModelIndex, so the
            // ranks follow array order; fleet mode numbers listed planes in array order directly.
            if (gl.IsAllPlaneDetail == false)
            {
                for (int i = 0; i < 155; i++)
                {
                    for (int j = 0; j < gl.PlaneNum[gl.CompanyIndex]; j++)
                    {
                        if (gl.Plane[gl.CompanyIndex, j].model == i && gl.Plane[gl.CompanyIndex, j].model == gl.SelectedModelIndex)
                        {
                            gl.ItemOrder[j] = order;
                            ++order;
                        }
                    }
                }
            }

            else
            {
                for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++)
                {
                    if ((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum == 0 && gl.IsCargo == 1))
                    {
                        gl.ItemOrder[i] = order;
                        ++order;
                    }
                }
            }
        }

        //Model = name
        else if (sort_by == 1)
        {
            // Model mode uses the same array-order numbering as key 0.
            if (gl.IsAllPlaneDetail == false)
            {
                int order = 0;

                for (int i = 0; i < 155; i++)
                {
                    for (int j = 0; j < gl.PlaneNum[gl.CompanyIndex]; j++)
                    {
                        if (gl.Plane[gl.CompanyIndex, j].model == i && gl.Plane[gl.CompanyIndex, j].model == gl.SelectedModelIndex)
                        {
                            gl.ItemOrder[j] = order;
                            ++order;
                        }
                    }
                }
            }

            else
            {
                for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex] - 1; i++)
                {
                    for (int j = i + 1; j < gl.PlaneNum[gl.CompanyIndex]; j++)
                    {
                        int m_i = gl.Plane[gl.CompanyIndex, i].model;
                        int m_j = gl.Plane[gl.CompanyIndex, j].model;

                        if ((gl.PlaneInfo[m_i].classnum > 0 && gl.PlaneInfo[m_j].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo[m_i].classnum == 0 && gl.PlaneInfo[m_j].classnum == 0 && gl.IsCargo == 1))
                        {
                            // An ordinal name comparison puts the larger name later, so names rank
                            // in ascending ordinal order; on equal names, the plane with the
                            // higher array index ranks later.
                            if (string.CompareOrdinal(gl.PlaneInfo[m_i].name, gl.PlaneInfo[m_j].name) > 0)
                            {
                                gl.ItemOrder[i]++;
                            }

                            else
                            {
                                gl.ItemOrder[j]++;
                            }
                        }
                    }
                }
            }
        }
        else if (sort_by == 2)            //Route = first
        {
            // Ranks ordered planes (order_status > 0) first, then planes on sale (< 0), then
            // unused planes (no route and status 0), each group in array order. Routed planes all
            // start at the next free rank and are then spread by city-name comparison; for
            // example, two ordered, one on sale and one unused plane make routed planes start at
            // rank 4.
            int order = 0;

            for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++)
            {
                if (gl.Plane[gl.CompanyIndex, i].order_status > 0)
                {
                    if ((gl.IsAllPlaneDetail == true && (((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum == 0 && gl.IsCargo == 1)))) || (gl.Plane[gl.CompanyIndex, i].model == gl.SelectedModelIndex))
                    {
                        gl.ItemOrder[i] = order;
                        ++order;
                    }
                }
            }

            for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++)
            {
                if (gl.Plane[gl.CompanyIndex, i].order_status < 0)
                {
                    if ((gl.IsAllPlaneDetail == true && (((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum == 0 && gl.IsCargo == 1)))) || (gl.Plane[gl.CompanyIndex, i].model == gl.SelectedModelIndex))
                    {
                        gl.ItemOrder[i] = order;
                        ++order;
                    }
                }
            }

            for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++)
            {
                if (gl.Plane[gl.CompanyIndex, i].route_idx == -1 && gl.Plane[gl.CompanyIndex, i].order_status == 0)
                {
                    if ((gl.IsAllPlaneDetail == true && (((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum == 0 && gl.IsCargo == 1)))) || (gl.Plane[gl.CompanyIndex, i].model == gl.SelectedModelIndex))
                    {
                        gl.ItemOrder[i] = order;
                        ++order;
                    }
                }
            }

            for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++)
            {
                if (gl.Plane[gl.CompanyIndex, i].route_idx > 0)
                {
                    if ((gl.IsAllPlaneDetail == true && (((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum == 0 && gl.IsCargo == 1)))) || (gl.Plane[gl.CompanyIndex, i].model == gl.SelectedModelIndex))
                    {
                        gl.ItemOrder[i] = order;
                    }
                }
            }

            // Caches the route array index of each j during the first qualifying outer pass (flag
            // 0); later passes read the cache instead of calling getRouteArrayIndex again.
            int[] tmp_index_j = new int[6000];
            int flag = 0;

            for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex] - 1; i++)
            {
                int Index0_i = gl.getRouteArrayIndex(gl.Plane[gl.CompanyIndex, i].route_idx);

                int City1_i = gl.Route[gl.CompanyIndex, Index0_i].city[0];
                int City2_i = gl.Route[gl.CompanyIndex, Index0_i].city[1];

                if (gl.Plane[gl.CompanyIndex, i].route_idx > 0)
                {
                    if ((gl.IsAllPlaneDetail == true && (((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum == 0 && gl.IsCargo == 1)))) || (gl.Plane[gl.CompanyIndex, i].model == gl.SelectedModelIndex))
                    {
                        for (int j = i + 1; j < gl.PlaneNum[gl.CompanyIndex]; j++)
                        {
                            if (gl.Plane[gl.CompanyIndex, j].route_idx > 0)
                            {
                                if ((gl.IsAllPlaneDetail == true && (((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, j].model].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, j].model].classnum == 0 && gl.IsCargo == 1)))) || (gl.Plane[gl.CompanyIndex, j].model == gl.SelectedModelIndex))
                                {
                                    if (flag == 0)
                                    {
                                        tmp_index_j[j] = gl.getRouteArrayIndex(gl.Plane[gl.CompanyIndex, j].route_idx);
                                    }

                                    int City1_j = gl.Route[gl.CompanyIndex, tmp_index_j[j]].city[0];
                                    int City2_j = gl.Route[gl.CompanyIndex, tmp_index_j[j]].city[1];

                                    // Compares the first city names, then the second city names
                                    // when the first ones match; when both match, the plane with
                                    // the higher array index ranks later.
                                    if (string.CompareOrdinal(gl.City[City1_i].name, gl.City[City1_j].name) > 0)
                                    {
                                        gl.ItemOrder[i] += 1;
                                    }
                                    else if (string.CompareOrdinal(gl.City[City1_i].name, gl.City[City1_j].name) < 0)
                                    {
                                        gl.ItemOrder[j] += 1;
                                    }
                                    else if (string.CompareOrdinal(gl.City[City2_i].name, gl.City[City2_j].name) > 0)
                                    {
                                        gl.ItemOrder[i] += 1;
                                    }
                                    else
                                    {
                                        gl.ItemOrder[j] += 1;
                                    }
                                }
                            }
                        }

                        flag = 1;
                    }
                }
            }
        }

        else if (sort_by == 3)           //Range = min
        {
            for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex] - 1; i++)
            {
                for (int j = i + 1; j < gl.PlaneNum[gl.CompanyIndex]; j++)
                {
                    if ((gl.IsAllPlaneDetail == true && (((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum > 0 && gl.PlaneInfo[gl.Plane[gl.CompanyIndex, j].model].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum == 0 && gl.PlaneInfo[gl.Plane[gl.CompanyIndex, j].model].classnum == 0 && gl.IsCargo == 1)))) || (gl.Plane[gl.CompanyIndex, i].model == gl.SelectedModelIndex && gl.Plane[gl.CompanyIndex, j].model == gl.SelectedModelIndex))
                    {
                        if (gl.Plane[gl.CompanyIndex, i].flight_range < gl.Plane[gl.CompanyIndex, j].flight_range)
                        {
                            gl.ItemOrder[i]++;
                        }
                        else
                        {
                            gl.ItemOrder[j]++;
                        }
                    }
                }
            }
        }

        else if (sort_by == 4)           //Life = min
        {
            for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex] - 1; i++)
            {
                for (int j = i + 1; j < gl.PlaneNum[gl.CompanyIndex]; j++)
                {
                    if ((gl.IsAllPlaneDetail == true && (((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum > 0 && gl.PlaneInfo[gl.Plane[gl.CompanyIndex, j].model].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum == 0 && gl.PlaneInfo[gl.Plane[gl.CompanyIndex, j].model].classnum == 0 && gl.IsCargo == 1)))) || (gl.Plane[gl.CompanyIndex, i].model == gl.SelectedModelIndex && gl.Plane[gl.CompanyIndex, j].model == gl.SelectedModelIndex))
                    {
                        if (gl.Plane[gl.CompanyIndex, i].lifetime_left < gl.Plane[gl.CompanyIndex, j].lifetime_left)
                        {
                            gl.ItemOrder[i]++;
                        }
                        else
                        {
                            gl.ItemOrder[j]++;
                        }
                    }
                }
            }
        }

        else if (sort_by == 5)           //Value = min
        {
            for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex] - 1; i++)
            {
                for (int j = i + 1; j < gl.PlaneNum[gl.CompanyIndex]; j++)
                {
                    if ((gl.IsAllPlaneDetail == true && (((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum > 0 && gl.PlaneInfo[gl.Plane[gl.CompanyIndex, j].model].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum == 0 && gl.PlaneInfo[gl.Plane[gl.CompanyIndex, j].model].classnum == 0 && gl.IsCargo == 1)))) || (gl.Plane[gl.CompanyIndex, i].model == gl.SelectedModelIndex && gl.Plane[gl.CompanyIndex, j].model == gl.SelectedModelIndex))
                    {
                        if (gl.Plane[gl.CompanyIndex, i].value < gl.Plane[gl.CompanyIndex, j].value)
                        {
                            gl.ItemOrder[i]++;
                        }
                        else
                        {
                            gl.ItemOrder[j]++;
                        }
                    }
                }
            }
        }

        else if (sort_by == 6)           //Satisfaction = min
        {
            for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex] - 1; i++)
            {
                for (int j = i + 1; j < gl.PlaneNum[gl.CompanyIndex]; j++)
                {
                    if ((gl.IsAllPlaneDetail == true && (((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum > 0 && gl.PlaneInfo[gl.Plane[gl.CompanyIndex, j].model].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum == 0 && gl.PlaneInfo[gl.Plane[gl.CompanyIndex, j].model].classnum == 0 && gl.IsCargo == 1)))) || (gl.Plane[gl.CompanyIndex, i].model == gl.SelectedModelIndex && gl.Plane[gl.CompanyIndex, j].model == gl.SelectedModelIndex))
                    {
                        if (gl.Plane[gl.CompanyIndex, i].satisfaction < gl.Plane[gl.CompanyIndex, j].satisfaction)
                        {
                            gl.ItemOrder[i]++;
                        }
                        else
                        {
                            gl.ItemOrder[j]++;
                        }
                    }
                }
            }
        }

        // Reverses the ranks of listed planes only. It needs total_item_num from InitData, so it
        // must not run before InitData.
        if (gl.PlaneListSortUp == true)
        {
            for (int i = 0; i < 6000; i++)
            {
                if ((gl.IsAllPlaneDetail == true && (((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum == 0 && gl.IsCargo == 1)))) || (gl.Plane[gl.CompanyIndex, i].model == gl.SelectedModelIndex))
                {
                    gl.ItemOrder[i] = total_item_num - gl.ItemOrder[i] - 1;
                }
            }
        }
        // Saving here lets InitData restore this sort the next time the page opens.
        gl.SavePlaneListSortBy = gl.PlaneListSortBy;
        gl.SavePlaneListSortUp = gl.PlaneListSortUp;
    }

    //게이지값, 가치값을 가져오는 함수
    private void CalcPlanePriceSatisfaction (int plane_idx) {
        renovation_cost = 0;
        plane_satisfaction = 0;
        int total_seat_cost = 0;

        // Weight of each of the four seat options, with one row for each of the three seat
        // classes.
        float[,] satisf_ratio = new float[3, 4] {
            {1.0f, 0.3f, 1.6f, 2.4f},
            {1.4f, 0.3f, 2.4f, 2.4f},
            {1.8f, 0.3f, 3.6f, 2.4f}
        };

        int[] seat_num = new int[3];
        int[] seat_pitch = new int[3];
        int[] seat_level = new int[3];
        int[,] seat_option = new int[3, 4];
        float[] pitch_ratio = new float[3];

        for (int i=0; i < 3; ++i) {
            seat_num[i] = gl.Plane[gl.CompanyIndex, plane_idx].seat_num[i];
            seat_pitch[i] = gl.Plane[gl.CompanyIndex, plane_idx].seat_pitch[i];
        }

        for (int i = 0; i < 3; ++i) {
            // seat_classify packs the seat level in the low three bits and the four option flags
            // above them. For example, 75 gives level 3, option 0 set (8) and option 3 set (64).
            seat_level[i] = gl.Plane[gl.CompanyIndex, plane_idx].seat_classify[i] % 8;
            seat_option[i, 3] = gl.Plane[gl.CompanyIndex, plane_idx].seat_classify[i] / 64;
            seat_option[i, 2] = gl.Plane[gl.CompanyIndex, plane_idx].seat_classify[i] % 64 / 32;
            seat_option[i, 1] = gl.Plane[gl.CompanyIndex, plane_idx].seat_classify[i] % 64 % 32 / 16;
            seat_option[i, 0] = gl.Plane[gl.CompanyIndex, plane_idx].seat_classify[i] % 64 % 32 % 16 / 8;
        }

        for (int i = 0; i < 3; ++i) {
            // Each class's share of payload, scaled by how far its pitch exceeds the minimum, is
            // used to weight that class's pitch bonus below.
            pitch_ratio[i] = seat_num[i] * gl.SeatRatio[i] * ((float)seat_pitch[i] / (float)gl.MinSeatPitch[i]) / gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].max_payload;
        }

        // Single-class models weight the first class fully and ignore the others; two-class models
        // ignore the third class.
        if (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].classnum == 1) {
            pitch_ratio[0] = 1.0f;
            pitch_ratio[1] = pitch_ratio[2] = 0.0f;
        }
        else if (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].classnum == 2) {
            pitch_ratio[2] = 0.0f;
        }

        // The base cost is 10% of the model price minus its max payload. For example, a price of
        // 50000 and a payload of 300 give 4700.
        renovation_cost = (int)(gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].price * 0.1f) - gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].max_payload;

        for (int i = 0; i < 3; ++i) {
            // Seat cost is seats × seat price × (1 + 0.3 × level). For example, 200 seats at price
            // 10 with level 2 cost 3200. It goes into both the cost and the seat spend used for
            // satisfaction.
            renovation_cost += (int)((float)seat_num[i] * (float)gl.SeatPrice[i] * ((float)seat_level[i] * 0.3f + 1.0f));
            total_seat_cost += (int)((float)seat_num[i] * (float)gl.SeatPrice[i] * ((float)seat_level[i] * 0.3f + 1.0f));
        }

        for (int i = 0; i < 3; ++i) {
            for (int j = 0; j < 4; ++j) {
                // Each enabled option adds seats × option weight, so 200 first-class seats with
                // option 2 add 200 × 1.6 = 320.
                renovation_cost += (int)(((float)gl.Plane[gl.CompanyIndex, plane_idx].seat_num[i] * (float)seat_option[i, j]) * satisf_ratio[i, j]);
                total_seat_cost += (int)(((float)gl.Plane[gl.CompanyIndex, plane_idx].seat_num[i] * (float)seat_option[i, j]) * satisf_ratio[i, j]);
            }
        }

        // The model's preference counts for less as turns pass. For example, preference 60 at turn
        // 120 gives 60 × 1000 / (10 + 40) = 1200.
        plane_satisfaction = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].preference * 1000.0f / ((float)gl.TurnNum / 12 + 40);
        // Each class adds 1000 × weight for every unit its pitch ratio sits above 1.2, and loses
        // the same amount below it.
        plane_satisfaction += ((((float)seat_pitch[0] / (float)gl.MinSeatPitch[0]) - 1.2f) * (1000.0f) * pitch_ratio[0]) + (((float)seat_pitch[1] / (float)gl.MinSeatPitch[1]) - 1.2f) * (1000.0f) * pitch_ratio[1] + (((float)seat_pitch[2] / (float)gl.MinSeatPitch[2]) - 1.2f) * (1000.0f) * pitch_ratio[2] + (1.0f);
        // Seat spending relative to the model price adds up to 5000 per full price spent.
        plane_satisfaction += (((float)total_seat_cost) / ((float)gl.PlaneInfo[gl.Plane[gl.CompanyIndex, plane_idx].model].price)) * 5000;

        // Age factor from lifetime left, kept between 0.85 and 1. For example, 120 gives 144 / 240
        // = 0.6, raised to 0.85; 216 or more gives 1.
        float satisfac = (float)(gl.Plane[0, plane_idx].lifetime_left + 24) / 240;

        if (satisfac > 1)
        {
            satisfac = 1;
        }
        else if (satisfac < 0.85f)
        {
            satisfac = 0.85f;
        }

        plane_satisfaction = plane_satisfaction * satisfac;

        // Planes with more than 180 lifetime left pay 40% of the cost.
        if (gl.Plane[0, plane_idx].lifetime_left > 180)
        {
            renovation_cost = (int)(renovation_cost * 0.4f);
        }
    }

    //레노베이션 버튼을 누를 경우 팝업창 띄우는 코드 여기에...
    public void RenovationAll()
    {
        showMessageBox(3, 119);
    }

    //되돌아가는 코드 여기에...
    public void Back()
    {
        gl.PlaySound_BackButton();

        string strObj = string.Empty;

        GameObject popupObj;
        strObj = "SubView/PlaneListVC";

        popupObj = Instantiate(Resources.Load<GameObject>(strObj));
        GameObject hud = popupObj.transform.FindChild("PlaneList").gameObject;
        hud.GetComponent<Animator>().enabled = false;
        hud.SendMessage("SetView", SendMessageOptions.DontRequireReceiver);

        Destroy(gameObject.transform.parent.gameObject);
    }

    //헬프창 On/Off
    public void Help()
    {
        gl.PlaySound_HelpButton();

        tooltip = tooltip ? false : true;
        groupTooltip.SetActive(tooltip);

        for (int i = 1; i < 7; i++)
        {
            if (imageTooltip[i].GetComponent<RectTransform>().localPosition.x < imageTooltip[i - 1].GetComponent<RectTransform>().localPosition.x + imageTooltip[i - 1].GetComponent<Text>().preferredWidth + 20)
            {
                imageTooltip[i].GetComponent<RectTransform>().localPosition = new Vector3(imageTooltip[i - 1].GetComponent<RectTransform>().localPosition.x + imageTooltip[i - 1].GetComponent<Text>().preferredWidth + 20, imageTooltip[i].GetComponent<RectTransform>().localPosition.y, imageTooltip[i].GetComponent<RectTransform>().localPosition.z);
            }
        }
    }

    //닫기 버튼을 누른 경우 종료하는 코드 여기에...
    public void Close()
    {
        gl.PlaySound_ClosingPage();
        gl.IsPlaneListDetailFromAlarm = false;

        Destroy(gameObject.transform.parent.gameObject);
    }

    //레노베이션 세트 화면으로 넘어가는 코드 여기에...
    public void OKFromSetRenovation()
    {
        bool exist = false;

        total_renovation_price = 0;

        for (int i = 0; i < gl.PlaneNum[0]; i++)
        {
            if (gl.SelectedModelIndex == -1)
            {
                // A plane qualifies with order_status 0, lifetime and value above zero, a model
                // with classnum other than 0, and a satisfaction at or below the threshold.
                // Satisfaction is kept in tenths of a percent, so a threshold of 70 means 700.
                if (gl.Plane[gl.CompanyIndex, i].order_status == 0 && gl.Plane[gl.CompanyIndex, i].lifetime_left > 0 && gl.Plane[gl.CompanyIndex, i].value > 0 && gl.Plane[gl.CompanyIndex, i].satisfaction <= (gl.SetRenovationPercent * 10) && gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum != 0)
                {
                    exist = true;
                    break;
                }
            }

            else if (gl.Plane[gl.CompanyIndex, i].model == gl.SelectedModelIndex && gl.Plane[gl.CompanyIndex, i].order_status == 0 && gl.Plane[gl.CompanyIndex, i].lifetime_left > 0 && gl.Plane[gl.CompanyIndex, i].value > 0 && gl.Plane[gl.CompanyIndex, i].satisfaction <= (gl.SetRenovationPercent * 10) && gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum != 0)
            {
                exist = true;
                break;
            }
        }

        if (exist)
        {
            // This pass sums renovation_cost for every qualifying plane; the total is shown to the
            // player and later sent to the server and deducted from cash.
            for (int i = 0; i < gl.PlaneNum[0]; i++)
            {
                if (gl.SelectedModelIndex == -1)
                {
                    if (gl.Plane[gl.CompanyIndex, i].order_status == 0 && gl.Plane[gl.CompanyIndex, i].lifetime_left > 0 && gl.Plane[gl.CompanyIndex, i].value > 0 && gl.Plane[gl.CompanyIndex, i].satisfaction <= (gl.SetRenovationPercent * 10) && gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum != 0)
                    {
                        CalcPlanePriceSatisfaction(i);
                        total_renovation_price += renovation_cost;
                    }
                }

                else if (gl.Plane[gl.CompanyIndex, i].model == gl.SelectedModelIndex && gl.Plane[gl.CompanyIndex, i].order_status == 0 && gl.Plane[gl.CompanyIndex, i].lifetime_left > 0 && gl.Plane[gl.CompanyIndex, i].value > 0 && gl.Plane[gl.CompanyIndex, i].satisfaction <= (gl.SetRenovationPercent * 10) && gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum != 0)
                {
                    CalcPlanePriceSatisfaction(i);
                    total_renovation_price += renovation_cost;
                }
            }

            if (gl.SelectedModelIndex == -1)
            {
                gl.MessageAdd = "Total Cost: $" + Currency.currency(total_renovation_price) + "";
                showMessageBox(3, 121);
            }

            else
            {
                gl.OrderMaxNum = total_item_num;
                // Picks the model's first plane as the template whose seat layout the
                // configuration page starts from.
                GetPlaneIndex();

                gl.IsRenovation = true;
                gl.IsSelectSeatFromPlaneDetail = false;
                gl.BuyPlaneIdx = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model;

                for (int i = 0; i < 3; i++)
                {
                    gl.BuyPlaneSeatNum[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_num[i];
                    gl.BuyPlanePitch[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_pitch[i];
                    gl.BuyPlaneSeat[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_classify[i];
                }

                for (int i = 0; i < 3; i++)
                {
                    // Unpacks the seat level and four option flags the same way
                    // CalcPlanePriceSatisfaction does.
                    gl.BuyPlaneSeatType[i] = gl.BuyPlaneSeat[i] % 8;
                    gl.BuyPlaneSeatOption[i, 3] = gl.BuyPlaneSeat[i] / 64 == 0 ? false : true;
                    gl.BuyPlaneSeatOption[i, 2] = gl.BuyPlaneSeat[i] % 64 / 32 == 0 ? false : true;
                    gl.BuyPlaneSeatOption[i, 1] = gl.BuyPlaneSeat[i] % 64 % 32 / 16 == 0 ? false : true;
                    gl.BuyPlaneSeatOption[i, 0] = gl.BuyPlaneSeat[i] % 64 % 32 % 16 / 8 == 0 ? false : true;
                }

                gl.PlaySound_OpeningPage();

                GameObject popupObj;
                popupObj = Resources.Load<GameObject>("SubView/BuyPlane/SeatConfigurationVC");
                Instantiate(popupObj);
                Destroy(gameObject.transform.parent.gameObject);
            }
        }
        else
        {
            // Reached when no plane meets the conditions.
            showMessageBox(2, 120);
        }
    }

    //SetView
    public void SetView()
    {
        is_set_view = true;
    }

    /// <summary>
    /// Restores the scroll offset and highlight rank that TabList saved before the detail page
    /// opened.
    /// </summary>
    private void SetScrollViewPos() {
        RectTransform layer_rect = scrolling_layer.gameObject.GetComponent<RectTransform>();
        layer_rect.GetComponent<RectTransform>().localPosition = new Vector3(gl.SavePlaneListDetailScrollOffSet.x, gl.SavePlaneListDetailScrollOffSet.y, 0);
        touched_idx = gl.SavePlaneListDetailStartIndex;
    }

    //보유한 기체 리스트를 갱신하는 코드 여기에...
    public void UpdateScrollView()
    {
        if (!is_init_complete) return;

        foreach (GameObject go in unit_list)
        {
            PlaneListDetailUnit button = go.GetComponent<PlaneListDetailUnit>();

            if (gl == null) continue;

            int item_order = System.Int32.Parse(go.transform.name.Replace(prefab_name, string.Empty));
            int j = 0;

            for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++)
            {
                // Rechecking the filter skips unlisted planes, which keep rank 0 from GetOrder; if
                // nothing matches, j stays 0.
                if (gl.ItemOrder[i] == item_order && ((gl.IsAllPlaneDetail == true && (((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum == 0 && gl.IsCargo == 1)))) || (gl.Plane[gl.CompanyIndex, i].model == gl.SelectedModelIndex)))
                {
                    j = i;
                    break;
                }
            }

            if (item_order < total_item_num)
            {
                go.SetActive(true);
                button.textRoute.fontSize = font_size;
                button.textModel.text = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, j].model].name;

                // Alpha 0 hides the stop-over icon by default; only routed planes with a stop-over
                // make it visible below.
                button.imageStopOver.color = new Color(255, 255, 255, 0);

                // Ordered planes show only that status and leave life and satisfaction blank;
                // other planes show their sale status, their unused status or the city pair of
                // their route.
                if (gl.Plane[gl.CompanyIndex, j].order_status > 0)
                {
                    button.textRoute.color = gl.Gray;
                    button.textRoute.text = lang_mgr.getString("ordered");
                    button.textLife.text = "";
                    button.textSatisfaction.text = "";
                }
                else
                {
                    if (gl.Plane[gl.CompanyIndex, j].order_status < 0)
                    {
                        button.textRoute.color = gl.Cyan;
                        button.textRoute.text = lang_mgr.getString("on_sale");
                    }
                    else if (gl.Plane[gl.CompanyIndex, j].route_idx == -1)
                    {
                        button.textRoute.color = gl.Red;
                        button.textRoute.text = lang_mgr.getString("unused_plane");
                    }
                    else
                    {
                        button.textRoute.color = gl.Gray;
                        button.textRoute.text = gl.City[gl.Route[gl.CompanyIndex, gl.getRouteArrayIndex(gl.Plane[gl.CompanyIndex, j].route_idx)].city[0]].name + " - " + gl.City[gl.Route[gl.CompanyIndex, gl.getRouteArrayIndex(gl.Plane[gl.CompanyIndex, j].route_idx)].city[1]].name;
                        if (gl.Route[gl.CompanyIndex, gl.getRouteArrayIndex(gl.Plane[gl.CompanyIndex, j].route_idx)].stop_over > 0)
                        {
                            button.imageStopOver.color = new Color(255, 255, 255, 255);
                        }
                    }
                    if (gl.Plane[gl.CompanyIndex, j].lifetime_left <= 0)
                    {
                        button.textLife.text = gl.Plane[gl.CompanyIndex, j].lifetime_left + "m";
                        button.textLife.color = gl.Red;
                    }
                    else
                    {
                        button.textLife.text = gl.Plane[gl.CompanyIndex, j].lifetime_left + "m";
                        button.textLife.color = gl.Gray;
                    }
                    // Satisfaction is stored in tenths of a percent and integer division drops the
                    // fraction, so 735 shows as 73%.
                    button.textSatisfaction.text = gl.Plane[gl.CompanyIndex, j].satisfaction / 10 + "%";
                }

                if (gl.DistanceUnits == 0)
                {
                    button.textRange.text = gl.Plane[gl.CompanyIndex, j].flight_range.ToString() + "km";
                }
                else
                {
                    button.textRange.text = gl.Kilometers2Miles(gl.Plane[gl.CompanyIndex, j].flight_range).ToString() + "mi";
                }

                // Passenger models show the seats of all three classes; cargo models show the
                // first seat count as tons.
                if (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, j].model].classnum > 0)
                {
                    button.textPayload.text = gl.Plane[gl.CompanyIndex, j].seat_num[0] + "/" + gl.Plane[gl.CompanyIndex, j].seat_num[1] + "/" + gl.Plane[gl.CompanyIndex, j].seat_num[2];
                }
                else
                {
                    button.textPayload.text = gl.Plane[gl.CompanyIndex, j].seat_num[0] + " ton";
                }

                // A value of 0 marks a leased plane.
                if (gl.Plane[gl.CompanyIndex, j].value == 0)
                {
                    button.textValue.text = lang_mgr.getString("leased");
                }
                else
                {
                    button.textValue.text = "$ " + Currency.currency(gl.Plane[gl.CompanyIndex, j].value) + "K";
                }
            }

            else
            {
                go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Resets all six sort tabs, highlights the tab of the current key (key 0 highlights none), and
    /// sets the passenger or cargo payload icon from gl.IsCargo.
    /// </summary>
    public void UpdateView()
    {
        for (int i = 0; i < 6; i++)
        {
            buttonSort[i].image.sprite = spriteTab[0];
            buttonSort[i].transform.FindChild("Text").GetComponent<Text>().color = Color.white;
        }

        if (gl.PlaneListSortBy > 0)
        {
            buttonSort[gl.PlaneListSortBy - 1].image.sprite = spriteTab[1];
            buttonSort[gl.PlaneListSortBy - 1].transform.FindChild("Text").GetComponent<Text>().color = gl.Gray;
        }

        buttonPayload.transform.FindChild("Image").GetComponent<Image>().sprite = spritePayload[gl.IsCargo];
    }

    /// <summary>
    /// Handles a confirmed message: 119 opens the renovation settings page and passes this page's
    /// GameObject to it; 121 sends the bulk renovation request.
    /// </summary>
    protected override void closeMessageYes()
    {
        base.closeMessageYes();

        if (gl.MessageIndex == 119)
        {
            gl.IsRenovation = true;
            GameObject popupObj = Instantiate(Resources.Load<GameObject> ("SubView/PlaneList/SetRenovationVC"));

            GameObject hud = popupObj.transform.FindChild("SetRenovation").gameObject;
            hud.SendMessage("SetView", gameObject, SendMessageOptions.DontRequireReceiver);
        }
        else if (gl.MessageIndex == 121)
        {
            // Fields are separated by a backtick and a space: model index (-1 for the whole
            // fleet), satisfaction threshold in tenths, total price, and the user's credentials.
            string content = string.Format("{0}` {1}` {2}` {3}` {4}", gl.SelectedModelIndex, gl.SetRenovationPercent * 10, total_renovation_price, gl.UserID, gl.Passwd);

            // Set before sending so ResponseFromServer treats the reply as a bulk renovation
            // result.
            request_idx = REQUEST.RENOVATE_PLANE_MULTI;

            RequestToServer("plane/renovate_plane_multi.php", content);
        }
    }

    /// <summary>
    /// On success, applies the renovation locally with the same conditions OKFromSetRenovation
    /// used: each qualifying plane gets its new satisfaction, half its cost added to its value and
    /// the current turn as its renovation turn. The summed price is then deducted from cash and the
    /// views are refreshed.
    /// </summary>
    protected override void ResponseFromServer(string content)
    {
        if (request_idx == REQUEST.RENOVATE_PLANE_MULTI)
        {
            if (content.Equals("renovate_multi_ok"))
            {
                if (gl.SelectedModelIndex == -1)
                {
                    for (int i = 0; i < gl.PlaneNum[0]; i++)
                    {
                        if (gl.Plane[0, i].order_status == 0 && gl.Plane[0, i].lifetime_left > 0 && gl.Plane[0, i].value > 0 && gl.Plane[0, i].satisfaction <= (gl.SetRenovationPercent * 10) && gl.PlaneInfo[gl.Plane[0, i].model].classnum != 0)
                        {
                            CalcPlanePriceSatisfaction(i);

							Debug.Log ("plane_satisfaction = " + plane_satisfaction);
                            gl.Plane[0, i].satisfaction = (int)plane_satisfaction;
                            // Half the cost goes into the plane's value; for example, a cost of
                            // 4700 adds 2350.
                            gl.Plane[0, i].value += renovation_cost / 2;
                            gl.Plane[0, i].renovated_turn = gl.TurnNum;
                        }
                    }
                }

                else
                {
                    for (int i = 0; i < gl.PlaneNum[0]; i++)
                    {
                        if (gl.Plane[0, i].model == gl.SelectedModelIndex && gl.Plane[0, i].order_status == 0 && gl.Plane[0, i].lifetime_left > 0 && gl.Plane[0, i].value > 0 && gl.Plane[0, i].satisfaction <= (gl.SetRenovationPercent * 10) && gl.PlaneInfo[gl.Plane[0, i].model].classnum != 0)
                        {
                            CalcPlanePriceSatisfaction(i);

                            gl.Plane[0, i].satisfaction = (int)plane_satisfaction;
                            gl.Plane[0, i].value += renovation_cost / 2;
                            gl.Plane[0, i].renovated_turn = gl.TurnNum;
                       }
                    }
                }

                // Deducts the total from OKFromSetRenovation rather than a new sum, so the two
                // must cover the same planes.
                gl.CompanyCash -= total_renovation_price;

                showDelayMessageBox(1, 163);

                UpdateView();
                UpdateScrollView();
                UpdateMoneyView();
            }
            else
            {
                // Any other reply is shown to the player in brackets.
                gl.MessageAdd = string.Format("[{0}]", content);
                showMessageBox(2, 15);
            }
        }
    }
}
