/*
 * Runs the end-of-game screen. Start slides the main button bar and the money bar away, fills the
 * company summary (logo, name, cash, value, rank and a rank-based bonus) and builds a pool of 26
 * reusable list rows, each numbered by the suffix of its object name. ScrollingView fades a panel
 * in, switches the game to the airport view of the first main city behind it, fades the panel
 * partly out and then scrolls the route list upward. While it scrolls, scrollViewDidScroll moves
 * rows from one end of the pool to the other through UpdateScrollList, and UpdateScrollView
 * refills each row's route text from its number. CloseEnding undoes the scene switch and destroys
 * the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Ending : MonoBehaviour
{
	/// <summary>
	/// Size of the row pool: only this many row objects exist, however many routes there are.
	/// UpdateScrollList renumbers a recycled row by this amount, and the literal 25 passed in
	/// scrollViewDidScroll is the pool's last index.
	/// </summary>
	private const int max_display_scroll_num = 26;

    /// <summary>
    /// Gap in pixels added under each row's height; it sets the spacing used for both the list
    /// length and row placement.
    /// </summary>
    private const int ofs = 4;

	public Image imagePanel;

    public Image imageTextComplete;

    public Image imageMan;

    public Transform planeModel;

    public Image imageCompanyLogo;

    public Text textCompanyName;

    public Text textCash;

    public Text textValue;

    public Text textRank;

    public Text textBonus;

    public Image imageTGL;

    public GameObject scrollView;

	public GameObject prefab_scroll_list;

	public GameObject scrolling_layer;

	public GameObject scroll_bar;

	/// <summary>
	/// Number of rows the list shows, taken from the route count of company slot 0. Rows numbered
	/// at or past it are hidden.
	/// </summary>
	[HideInInspector]
	private int total_item_num;

	/// <summary>
	/// Prefix of each pooled row's object name. The number after it is the row's list position,
	/// which is parsed back with int.Parse whenever rows are refreshed or recycled.
	/// </summary>
	private string prefab_name = "scroll_content_";

	/// <summary>
	/// Pool of row objects kept in top-to-bottom screen order, so index 0 is the topmost row and
	/// the last index is the bottom one.
	/// </summary>
	private List<GameObject> unit_list;

	private Vector3 begin_drag_position;

	/// <summary>
	/// List number of the topmost pooled row, read back from the name of unit_list[0] after each
	/// recycle.
	/// </summary>
	private int start_main_idx;

	private bool is_init_complete;

	/// <summary>
	/// Vertical step between rows: prefab height plus ofs. When it is zero, scrollViewDidScroll
	/// does nothing.
	/// </summary>
	private int scroll_item_distance;

    /// <summary>
    /// Height given to the scrolling layer: one step per route plus two screen heights.
    /// ScrollingView stops when the layer has moved this minus one screen height. For example, 10
    /// routes, step 44 and height 720 give 440 + 1440 = 1880, with a stop at 1160.
    /// </summary>
    private float endingLength;

    private float scrollUpSpeed = 3f;

    private bool isScroll;

    /// <summary>
    /// False while the panel fades in. It is set once the panel is opaque and the airport view has
    /// been opened; after that, ScrollingView fades the panel and scrolls instead.
    /// </summary>
    private bool isAirportView;

    /// <summary>
    /// Screen height in a space scaled so that the width is 1280. For example, a 1920x1080 screen
    /// gives 1280 / 1920 * 1080 = 720.
    /// </summary>
    private float screenSizeHeight;

    // Model

    private GameObject modelling;

    /// <summary>
    /// Eight body-part material instances that are recolored with the company's plane colors,
    /// indexed in the order matched in SetAirplaneModel. Slots not found on the model stay null.
    /// </summary>
    private Material[] partMaterial;

    private Material modelLogo;

    // Use this for initialization
    void Start ()
    {
        // Sets IsEndTurn and slides the main buttons and the money bar in opposite directions.
        // CloseEnding runs the same two slides with the signs swapped.
        SceneLoader.gl.IsEndTurn = true;
        SceneLoader.MainButtonMgr.StartSlideUICoroutine(-1);
        SceneLoader.MoneyVCmgr.StartSlideUICoroutine(1);

        screenSizeHeight = 1280.0f / Screen.width * Screen.height;
        Debug.Log("Screen : " + Screen.width + " * " + Screen.height + "    /  Fix Size H : " + screenSizeHeight);

        // Must be computed before ResetScrollList, which sizes the scrolling layer from it.
        endingLength = SceneLoader.gl.RouteNum[0] * ((int)prefab_scroll_list.GetComponent<RectTransform>().rect.height + ofs) + 2 * screenSizeHeight;

        this.total_item_num = SceneLoader.gl.RouteNum[0];

        // Fills ItemOrder with the identity order 0, 1, 2, …, so UpdateScrollView's lookup for row
        // number idx finds route idx.
        int num = 0;
        for (int i = 0; i < SceneLoader.gl.RouteNum[SceneLoader.gl.CompanyIndex]; i++)
        {
            SceneLoader.gl.ItemOrder[i] = num;
            num++;
        }

        this.unit_list = new List<GameObject>();

        // Remembers the layer's starting x with y 0. ResetScrollList returns the layer there, and
        // scrollViewDidScroll measures scrolling from that y.
        begin_drag_position = new Vector3(this.scrolling_layer.GetComponent<RectTransform>().anchoredPosition.x, 0, 0);
        this.scroll_item_distance = (int)prefab_scroll_list.GetComponent<RectTransform>().rect.height + ofs;

        // Order matters: the pool must exist before ResetScrollList names and places its rows, and
        // scroll_item_distance and endingLength must already be set.
        this.InitScrollList();
        this.ResetScrollList();
        updateView();

        // The list stays hidden until StartScroll shows it.
        scrollView.SetActive(false);
    }

    /// <summary>
    /// Fills the summary from company slot 0. The bonus is a rank-tier base of 1000, 500, 300, 200
    /// or 100 divided by Reward. For example, rank 7 falls in the 4-10 tier, so with Reward 10 it
    /// shows "X 30". Ranks above 50 clear the text, and ranks below 1 match no branch and leave it
    /// unchanged.
    /// </summary>
    void updateView()
    {
        imageCompanyLogo.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_" + SceneLoader.gl.CompanyLogoIndex[0]);

        textCompanyName.text = SceneLoader.gl.CompanyName[0];

        textCash.text = Currency.currencyL(SceneLoader.gl.CompanyCash);

        textValue.text = Currency.currencyL(SceneLoader.gl.CompanyValue[0]);

        textRank.text = SceneLoader.gl.User.my_rank[0].ToString();

        if (SceneLoader.gl.User.my_rank[0] == 1)
        {
            textBonus.text = "X " + (1000 / SceneLoader.gl.Reward).ToString();
        }
        else if (SceneLoader.gl.User.my_rank[0] == 2 || SceneLoader.gl.User.my_rank[0] == 3)
        {
            textBonus.text = "X " + (500 / SceneLoader.gl.Reward).ToString();
        }
        else if(SceneLoader.gl.User.my_rank[0] >= 4 && SceneLoader.gl.User.my_rank[0] <= 10)
        {
            textBonus.text = "X " + (300 / SceneLoader.gl.Reward).ToString();
        }
        else if (SceneLoader.gl.User.my_rank[0] >= 11 && SceneLoader.gl.User.my_rank[0] <= 20)
        {
            textBonus.text = "X " + (200 / SceneLoader.gl.Reward).ToString();
        }
        else if (SceneLoader.gl.User.my_rank[0] >= 21 && SceneLoader.gl.User.my_rank[0] <= 50)
        {
            textBonus.text = "X " + (100 / SceneLoader.gl.Reward).ToString();
        }
        else if (SceneLoader.gl.User.my_rank[0] > 50)
        {
            textBonus.text = string.Empty;
        }
    }

    /// <summary>
    /// Destroys the holder object itself, together with any model parented under it.
    /// </summary>
    public void DisableAirplaneModel()
    {
        Destroy(planeModel.gameObject);
    }

    public void SetAirplaneModel()
    {
        // Does nothing when company slot 0 owns no planes.
        if (SceneLoader.gl.PlaneNum[0] <= 0)
            return;

        // Always shows the plane at index 0 of the current company.
        SceneLoader.gl.SelectedPlaneIndex = 0;

        // Replaces any model left from an earlier call.
        if (modelling != null)
            Destroy(modelling);

        modelling = Instantiate(Resources.Load<GameObject>("Airplane/Modelling/" + SceneLoader.gl.PlaneInfo[SceneLoader.gl.Plane[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedPlaneIndex].model].name)) as GameObject;
        modelling.transform.SetParent(planeModel.transform);
        modelling.transform.localPosition = Vector3.zero;
        modelling.transform.localEulerAngles = Vector3.zero;
        // Scales uniformly by 62 over the model's length, so planes show at about the same size.
        // For example, length 31 gives scale 2.
        modelling.transform.localScale = new Vector3(62 / SceneLoader.gl.PlaneInfo[SceneLoader.gl.Plane[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedPlaneIndex].model].length, 62 / SceneLoader.gl.PlaneInfo[SceneLoader.gl.Plane[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedPlaneIndex].model].length, 62 / SceneLoader.gl.PlaneInfo[SceneLoader.gl.Plane[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedPlaneIndex].model].length);
        modelling.layer = LayerMask.NameToLayer("UI");

        PlaneRotate tempScript = planeModel.gameObject.GetComponent<PlaneRotate>();
        // Hands the model's transform to the holder's PlaneRotate component by message name.
        tempScript.SendMessage("setModelling", modelling.transform);

        partMaterial = new Material[8];
        for (int i = 0; i < 8; i++)
            partMaterial[i] = null;

        // Renderer.materials returns per-renderer material copies, whose names carry the "
        // (Instance)" suffix matched below. Recoloring them affects only this model.
        Material[] materials = modelling.GetComponent<Renderer>().materials;
        for (int i = 0; i < materials.Length; i++)
        {
            if (materials[i].name.Equals("body_1 (Instance)")) partMaterial[0] = materials[i];
            else if (materials[i].name.Equals("body_2 (Instance)")) partMaterial[1] = materials[i];
            else if (materials[i].name.Equals("body_3 (Instance)")) partMaterial[2] = materials[i];
            else if (materials[i].name.Equals("wingTop (Instance)")) partMaterial[3] = materials[i];
            else if (materials[i].name.Equals("enginebody (Instance)")) partMaterial[4] = materials[i];
            else if (materials[i].name.Equals("backwing_1 (Instance)")) partMaterial[5] = materials[i];
            else if (materials[i].name.Equals("backwing_2 (Instance)")) partMaterial[6] = materials[i];
            else if (materials[i].name.Equals("body_4 (Instance)")) partMaterial[7] = materials[i];
            else if (materials[i].name.Equals("logo (Instance)")) modelLogo = materials[i];
        }

        // Colors each found part from CompanyPlaneColor[0, part, channel], where channels are
        // stored as 0-255 and scaled to 0-1. For example, 255, 128, 0 becomes 1, about 0.5, 0.
        for (int i = 0; i < 8; i++)
        {
            if (partMaterial[i] != null)
                partMaterial[i].color = new Color(SceneLoader.gl.CompanyPlaneColor[0, i, 0] / 255.0f, SceneLoader.gl.CompanyPlaneColor[0, i, 1] / 255.0f, SceneLoader.gl.CompanyPlaneColor[0, i, 2] / 255.0f);
        }

        // A negative logo index gives the logo material the placeholder texture and makes it fully
        // transparent. Otherwise it gets the company logo at full opacity.
        if (SceneLoader.gl.CompanyLogoIndex[0] < 0)
        {
            modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);

            Color tempColor = modelLogo.color;
            tempColor.a = 0;
            modelLogo.color = tempColor;
        }
        else if (SceneLoader.gl.CompanyLogoIndex[0] >= 0)
        {
            modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + SceneLoader.gl.CompanyLogoIndex[0].ToString()).texture);

            Color tempColor = modelLogo.color;
            tempColor.a = 1;
            modelLogo.color = tempColor;
        }
    }

    /// <summary>
    /// Undoes Start and the airport switch made in ScrollingView: it clears the airport flags,
    /// hides the airport, restores the main game objects, slides the bars back with the signs
    /// opposite to Start and then destroys this screen. Clearing isScroll lets the scrolling loop
    /// end at its next check.
    /// </summary>
    public void CloseEnding()
    {
        isScroll = false;
        SceneLoader.gl.IsAirportSubView = false;
        SceneLoader.gl.IsAirportView = false;
        SceneLoader.AirportScene.SetAirportObject(false);
        SceneLoader.GameMainScene.SetGameMainObject(true, true);
        StopCoroutine("ScrollingView");
        SceneLoader.MoneyVCmgr.StartSlideUICoroutine(-1);
        SceneLoader.MainButtonMgr.StartSlideUICoroutine(1);
        SceneLoader.MoneyVCmgr.FreezeButtonForEnding();
        SceneLoader.MainButtonMgr.FreezeButtonForEnding();
        Destroy(gameObject);
    }

    /// <summary>
    /// isScroll must be set before the coroutine starts, or ScrollingView exits at once.
    /// </summary>
    private void StartScroll()
    {
        isScroll = true;
        scrollView.SetActive(true);
        StartCoroutine(ScrollingView());
    }

    /// <summary>
    /// Runs every 0.02 s in two phases. First it raises the panel alpha by 0.02 per tick (50 ticks
    /// from 0 to 1), and once the panel is opaque it opens the airport of main city 0 behind it.
    /// Then it lowers the alpha back to 0.8 and moves the layer up by scrollUpSpeed (3) per tick,
    /// recycling and refreshing rows each step, until the layer's y reaches endingLength minus one
    /// screen height.
    /// </summary>
    IEnumerator ScrollingView()
    {
        while (isScroll)
        {
            yield return new WaitForSeconds(0.02f);
            if (!isAirportView)
            {
                imagePanel.color = new Color(imagePanel.color.r, imagePanel.color.g, imagePanel.color.b, imagePanel.color.a + 0.02f);
                if (imagePanel.color.a >= 1.0f)
                {
                    isAirportView = true;
                    // The scene switch happens while the panel is fully opaque, so it is hidden
                    // behind it.
                    SceneLoader.gl.SelectedCityforAirport = SceneLoader.gl.MainCity[0];
                    SceneLoader.gl.SelectedAirportforAirport = 0;
                    SceneLoader.gl.IsAirportView = false;
                    SceneLoader.GameMainScene.SetGameMainObject(false, false);
                    SceneLoader.AirportScene.SetAirportObject(true);
                    if(SceneLoader.gl.CityInfoOn)
                        SceneLoader.Pmgr.OnTouchRouteInfoClear(0);
                }    
            }
            else
            {
                if (imagePanel.color.a > 0.8f)
                {
                    imagePanel.color = new Color(imagePanel.color.r, imagePanel.color.g, imagePanel.color.b, imagePanel.color.a - 0.02f);
                }
                else
                {
                    if (scrolling_layer.GetComponent<RectTransform>().anchoredPosition.y < endingLength - screenSizeHeight)
                    {
                        scrolling_layer.GetComponent<RectTransform>().anchoredPosition = new Vector3(scrolling_layer.GetComponent<RectTransform>().anchoredPosition.x, scrolling_layer.GetComponent<RectTransform>().anchoredPosition.y + scrollUpSpeed, 0);
                        // scrollViewDidScroll recycles rows when needed; UpdateScrollView then
                        // refreshes all rows even on steps where none were moved.
                        this.scrollViewDidScroll();
                        this.UpdateScrollView();
                    }
                    else
                    {
                        isScroll = false;
                    }
                }
            }
        }
    }

	/// <summary> 최초 유닛을 생성한다.
	/// </summary>
	void InitScrollList()
	{
		// Without a prefab, nothing is created and is_init_complete stays false, so
		// UpdateScrollView does nothing.
		if (this.prefab_scroll_list == null)
			return;
		
		for (int i = 0; i < max_display_scroll_num; i++)
		{
			GameObject clone = Instantiate(this.prefab_scroll_list);
			// Rows start inactive; UpdateScrollView turns on only those numbered below
			// total_item_num.
			clone.SetActive(false);
			this.unit_list.Add(clone);
		}
		
		this.start_main_idx = 0;
		
		this.is_init_complete = true;
	}

	/// <summary> 스크롤 유닛의 기준 위치를 설정한다.
	/// </summary>
	void ResetScrollList()
	{		// 기준 위치 초기화
		RectTransform rt_scrolling_layer = this.scrolling_layer.gameObject.GetComponent<RectTransform>();
		// Gives the layer the full list height so that it can be moved that far.
		rt_scrolling_layer.sizeDelta = new Vector2(rt_scrolling_layer.rect.width, endingLength);
		
		rt_scrolling_layer.GetComponent<RectTransform>().localPosition = new Vector3(begin_drag_position.x, begin_drag_position.y, 0);
		
		// World position of the layer, used as the common origin for every row.
		Vector3 first_item_pos = scrolling_layer.GetComponent<RectTransform>().position;
		
		int item_idx = 0;
		foreach(var each in this.unit_list)
		{
			// The row number is kept in the name, which later code parses back.
			each.transform.name = this.prefab_name + item_idx.ToString();
			each.transform.SetParent(this.scrolling_layer.transform);
			
			RectTransform rt = each.GetComponent<RectTransform>();
			rt.localScale = Vector3.one;
			rt.position = first_item_pos;
			// Stacks the rows downward one step apart, starting one screen height below the origin
			// so the list scrolls in from below. For example, with step 44 and height 720, row 3
			// sits 852 below the origin.
			rt.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y - item_idx * scroll_item_distance - screenSizeHeight, 0);
			
			item_idx++;
		}

        // Places the TGL image half a screen above the layer origin.
        imageTGL.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, screenSizeHeight / 2, 0);
	}
	
	
	/// <summary> 스크롤뷰 위치에 따라 유닛들을 업데이트
	/// </summary>
	public void UpdateScrollView()
	{
		// Refreshes every pooled row from the number in its name. Rows within total_item_num are
		// shown with their route text, and the others are hidden.
		if (this.is_init_complete == false)
			return;
		
		foreach (GameObject obj in this.unit_list)
		{
			// Ui Update
			EndingUnit unit= obj.GetComponent<EndingUnit>();
			
			if (SceneLoader.gl != null)
			{
				int idx = int.Parse(obj.transform.name.Replace(this.prefab_name, string.Empty));
				if (idx < this.total_item_num)
				{
					obj.SetActive(true);
					
					// 원하는 아이템의 index는 scroll_item_list의 몇번째 index의 item일까..
					int order = 0;
					// Maps the row number to a route index through ItemOrder. If no entry matches,
					// route 0 is used.
					for (int i = 0; i < SceneLoader.gl.RouteNum[SceneLoader.gl.CompanyIndex]; i++)
					{
						if (SceneLoader.gl.ItemOrder[i] == idx)
						{
							order = i;
							break;
						}
					}

                    // The label names the plane in the route's first slot, or "No plane" when that
                    // slot is not positive. Planes in slots 1-4 are counted, but the count is
                    // added only when slot 1 is positive. For example, slots {7, 3, 0, 5, 0} give
                    // "<model> + 2", while {7, 0, 4, 0, 0} give just the model name.
                    string tempPname;
                    if (SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, order].plane_idx[0] > 0)
                        tempPname = SceneLoader.gl.PlaneInfo[SceneLoader.gl.Plane[SceneLoader.gl.CompanyIndex, SceneLoader.gl.getPlaneArrayIndex(SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, order].plane_idx[0])].model].name;
                    else
                        tempPname = "No plane";
                    int tempNum = 0;
                    for (int i = 1; i < 5; i++)
                    {
                        if (SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, order].plane_idx[i] > 0)
                            tempNum += 1;
                    }
                    if (SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, order].plane_idx[1] > 0)
                        tempPname += " + " + tempNum;

					// The text reads "<first city> - <second city>  [<plane label>]".
					unit.textRoute.text = SceneLoader.gl.City[SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, order].city[0]].name + " - " + SceneLoader.gl.City[SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, order].city[1]].name + "  [" + tempPname + "]";
                }
				else
				{
					obj.SetActive(false);
				}

			}
		}
	}

	/// <summary> 스크롤 리스트 갱신
	/// </summary>
	/// <param name="first_idx">first_idx index</param>
	/// <param name="last_idx">last_idx index</param>
	void UpdateScrollList(int first_idx, int last_idx)
	{
		// Recycles one row from one end of the pool to the other. With (0, 25), the top row moves
		// one step below the bottom row, its number grows by 26 and it goes to the end of
		// unit_list. With (25, 0), the bottom row moves one step above the top row, its number
		// drops by 26 and it goes to the front. For example, with rows 0-25, (0, 25) turns row 0
		// into row 26 under row 25. Equal indices do nothing.
		int dir;
		if(first_idx < last_idx)
		{
			dir = 1;
		}
		else if(first_idx > last_idx)
		{
			dir = -1;
		}
		else
		{
			return;
		}
		
		// The position is read from the row at last_idx before the list is reordered.
		Vector3 last_pos = unit_list[last_idx].GetComponent<RectTransform>().localPosition;
		unit_list[first_idx].GetComponent<RectTransform>().localPosition = new Vector3(last_pos.x, last_pos.y - (dir * scroll_item_distance), 0);
		
		string first_name = unit_list[first_idx].transform.name;
		int first_num = int.Parse(first_name.Replace(this.prefab_name, string.Empty));
		int last_num = first_num + (dir * max_display_scroll_num);
		
		unit_list[first_idx].transform.name = this.prefab_name + last_num.ToString();
		
		GameObject item = unit_list[first_idx];
		
		unit_list.RemoveAt(first_idx);
		
		if(first_idx < last_idx)
		{
			unit_list.Add(item);
		}
		else
		{
			unit_list.Insert(0, item);
		}
		
		
		// Refreshes all rows so the recycled one shows its new route.
		this.UpdateScrollView();
	}
	
	public void scrollViewDidScroll()
	{		// 0으로 나누어진 경우 처리
		// Works out how many row steps the layer has scrolled past the point where row 0 enters,
		// then recycles until the pool's top row matches. For example, y 1000, height 720 and step
		// 44 give a gap of 6.36, so from start 0 it recycles 6 rows forward and start_main_idx
		// becomes 6.
		if (0 == scroll_item_distance)
			return;
		
		Vector3 scroll_rect_pos = scrolling_layer.GetComponent<RectTransform>().anchoredPosition;
		float gap = (begin_drag_position.y - screenSizeHeight + scroll_rect_pos.y) / scroll_item_distance;
		
		// Recycles forward only while rows remain beyond the pool and the scroll is more than one
		// step past the top row. It stops once the pool's bottom reaches the last row.
		if (this.start_main_idx + max_display_scroll_num < this.total_item_num
		    && gap > this.start_main_idx + 1)
		{
			int count = (int)gap - this.start_main_idx;
			
			for (int i = 0; i < count; i++)
			{
				// Moves the top row (index 0) below the bottom one (index 25).
				this.UpdateScrollList(0, 25);
				this.start_main_idx = int.Parse(this.unit_list[0].transform.name.Replace(this.prefab_name, string.Empty));
				
				if (start_main_idx + max_display_scroll_num >= this.total_item_num)
					break;
			}
		}
		else if (this.start_main_idx > 0 && gap < this.start_main_idx)
		{
			int count = this.start_main_idx - (int)gap;
			
			for (int i = 0; i < count; i++)
			{
				this.UpdateScrollList(25, 0);
				this.start_main_idx = int.Parse(this.unit_list[0].transform.name.Replace(this.prefab_name, string.Empty));
				
				if (start_main_idx <= 0)
					break;
			}
		}
	}
}
