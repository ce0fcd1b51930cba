/*
 * Shows a scrollable table of the companies flying one city pair and lets the player open a rival
 * company's data, mail its owner or ask it for a code share. Init builds a fixed pool of twelve
 * row objects. It then either asks the server for competitors or reuses the entries already held
 * in gl.CompetitorRoute. ResponseFromServer parses the backtick-separated reply into gl, then
 * ResetScrollList and UpdateScrollView fill the rows. While scrolling, rows that leave one end are
 * moved to the other end and renamed with their new data index, which UpdateScrollView reads back
 * from each object's name. request_idx records which request was sent last, so the single
 * ResponseFromServer callback knows how to parse the reply.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

using Etc.Classes.Lang;

/// <summary>
/// RequestToServer, showMessageBox, showDelayMessageBox and the overridden message and response
/// callbacks are not defined in this class, so they come from NetworkObject or its bases.
/// </summary>
public class CompetitorList : NetworkObject{

    /// <summary>
    /// Set just before each RequestToServer call; ResponseFromServer branches on it, so only the
    /// reply to the most recent request is parsed correctly.
    /// </summary>
    private enum REQUEST {
        GET_COMPETITOR,
        GET_OTHER_COMPANY_DATA,
        REQUEST_CODE_SHARE
    };

    /// <summary>
    /// Column headings, filled by updateText in order: company, plane, schedule, fare,
    /// satisfaction, occupancy, passenger or cargo, profit, alliance.
    /// </summary>
    public Text[] textTabs = new Text[9];

    public Text textTitle;
    public Text textCompanyText;
    public Text textPlaneText;
    public Text textScheduleText;
    public Text textFareText;
    public Text textSatisfactionText;
    public Text textOccupancyText;
    public Text textPassengerText;
    public Text textProfitText;
    public Text textAllianceText;
    public Text textViewText;
    public Text textMailText;
    public Image imageClass;
    public Sprite spritePassenger;
    public Sprite spriteCargo;

    public GameObject HelpFrame;

    public GameObject prefab_scroll_list;
    public GameObject scrolling_layer;
    public GameObject scroll_bar;

    /// <summary>
    /// Number of data rows, including the user's own row when one is added; it sets the scroll
    /// layer's height and the lower limit in scrollViewDidScroll.
    /// </summary>
    [HideInInspector] private int total_item_num;

    /// <summary>
    /// Pool of reusable row objects, kept in on-screen order so that unit_list[0] is always the row
    /// with the smallest data index; it stays null until Init runs.
    /// </summary>
    private List<GameObject> unit_list;

    /// <summary>
    /// Each pooled row is named this prefix plus its data index, and several methods recover the
    /// index with int.Parse after stripping the prefix, so any renaming must keep that exact
    /// format.
    /// </summary>
    private string prefab_name = "scroll_content_";
    /// <summary>
    /// Local position of the scroll layer at setup; ResetScrollList returns the layer here, and
    /// scrollViewDidScroll measures scrolled rows from it.
    /// </summary>
    private Vector3 begin_drag_position;
    private Vector2 touch_pos = Vector2.zero;
    private Vector2 past_touch_pos = Vector2.zero;
    /// <summary>
    /// Drag accumulated since the current touch began; TouchEnded treats a release as a click only
    /// while both components stay under touch_offset.
    /// </summary>
    private Vector2 touch_vec = Vector2.zero;
    private float touch_offset = 12;

    /// <summary>
    /// Pool size; lists longer than twelve rows are shown by recycling these objects.
    /// </summary>
    const int max_display_scroll_num = 12;
    /// <summary>
    /// Data index of the row held in unit_list[0]; scrollViewDidScroll updates it after each
    /// recycle.
    /// </summary>
    private int start_main_idx;
    /// <summary>
    /// Set by InitScrollList; until then UpdateScrollView only updates alliance_competitor and
    /// leaves the rows alone.
    /// </summary>
    private bool is_init_complete = false;
    /// <summary>
    /// Row height plus the ofs gap; it stays 0 until Init runs, and scrollViewDidScroll returns
    /// early on 0 so it never divides by it.
    /// </summary>
    private int scroll_item_distance;
    const int ofs = 4;

    /// <summary>
    /// Data index of the row whose code-share button was pressed, kept so closeMessageYes can build
    /// the request after the confirmation dialog.
    /// </summary>
    private int codeshare_idx;
    public Sprite spriteCodeShare;
    public Sprite spriteStopOver1;
    public Sprite spriteStopOver2;
    /// <summary>
    /// Increased in UpdateScrollView and ResponseFromServer for each entry whose alliance_id equals
    /// the user's positive alliance_id and whose cs is 0.
    /// </summary>
    private int alliance_competitor = 0;

    /// <summary>
    /// 0 shows the three class fares as raw numbers, 1 shows each as a ratio to the basic fare;
    /// Fare toggles between them.
    /// </summary>
    private int fare_type = 0;

    private REQUEST request_idx;

    /// <summary>
    /// Picks the class icon from gl.IsCargo, starts in raw-fare mode and hides help; the rest of
    /// setup runs in the Init coroutine.
    /// </summary>
    void Start () {
        if (gl.IsCargo == 0) {
            imageClass.sprite = spritePassenger;
        }
        else {
            imageClass.sprite = spriteCargo;
        }
        fare_type = 0;
        StartCoroutine(Init());

        HelpFrame.SetActive(false);
    }

    IEnumerator Init() {
        // Everything below runs only after this short wait, so during the first frames unit_list
        // is null and scroll_item_distance is 0; TouchEnded and scrollViewDidScroll check for
        // those values.
        yield return new WaitForSeconds(0.01f);

        unit_list = new List<GameObject>();
        begin_drag_position = scrolling_layer.GetComponent<RectTransform>().localPosition;
        // Rows are spaced one prefab height plus ofs apart; for example, a 60-pixel prefab gives
        // 64.
        scroll_item_distance = (int)prefab_scroll_list.GetComponent<RectTransform>().rect.height + ofs;

        // The pool has to exist before ResetScrollList can name and position it; at this point
        // total_item_num is still 0, so the first reset gives the layer zero height.
        InitScrollList();
        ResetScrollList();

        // Either fetch fresh competitors from the server or reuse the entries for gl.MakeRouteIdx
        // already loaded into gl.CompetitorRoute, whose stored count already includes any user
        // row.
        if (gl.IsViewCompetitorFromMakeRoute == false) {
            requestCompanyData();
        }
        else {
            total_item_num = gl.CompetitorRouteNum[gl.MakeRouteIdx];
            ResetScrollList();
            UpdateScrollView();
        }

        transform.FindChild("ImageFrame").GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-31);

        updateText();
    }

    /// <summary>
    /// Polls the three touch handlers every frame; each returns at once unless its own condition
    /// holds.
    /// </summary>
    void Update() {
        TouchBegan();
        TouchMoved();
        TouchEnded();
    }

    /// <summary>
    /// Only single-finger touches count; a new touch clears the accumulated drag so the next
    /// release is judged on this gesture alone.
    /// </summary>
    void TouchBegan() {
        if (Input.touchCount != 1) {
            return;
        }
        if (Input.GetTouch(0).phase != TouchPhase.Began) {
            return;
        }

        touch_pos = Input.GetTouch(0).position;
        touch_vec = Vector2.zero;
        past_touch_pos = touch_pos;
    }

    /// <summary>
    /// Adds the movement since the last sample to touch_vec; the reference point only advances when
    /// the running total is non-zero.
    /// </summary>
    void TouchMoved() {
        if (Input.touchCount != 1) {
            return;
        }
        if (Input.GetTouch(0).phase != TouchPhase.Moved) {
            return;
        }

        touch_pos = Input.GetTouch(0).position;
        touch_vec += (touch_pos - past_touch_pos);

        if (touch_vec.magnitude == 0) return;

        past_touch_pos = touch_pos;
    }

    void TouchEnded() {
        if (Input.GetButtonUp("Fire1")) {
            // 수평, 수직 방향 이동이 touch_offset 미만일 때만 클릭으로 간주
            if (Mathf.Abs(touch_vec.x) < touch_offset && Mathf.Abs(touch_vec.y) < touch_offset) {
                // Example with touch_offset 12: a drag of (5, -8) still counts as a click, while
                // (3, 15) does not. The button is then identified by the name of the selected UI
                // object, and nothing happens while the pool is not yet built.
                if (unit_list != null) {
                    if (EventSystem.current.currentSelectedGameObject != null) {
                        if (string.Compare("ButtonView", EventSystem.current.currentSelectedGameObject.name) == 0) {
                            SelectView();
                        }
                        else if (string.Compare("ButtonMail", EventSystem.current.currentSelectedGameObject.name) == 0) {
                            SelectMail();
                        }
                        else if (string.Compare("ButtonCodeShare", EventSystem.current.currentSelectedGameObject.name) == 0) {
                            SelectCodeShare();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads the language table for gl.Language and fills the title and headings; heading 6 reads
    /// passenger or cargo depending on gl.IsCargo, and nothing is done while gl is null.
    /// </summary>
    public void updateText() {
        if (gl == null) return;
        Lang competitor_lang = new Lang("language", "competitor_" + gl.Language);

        textTitle.text = competitor_lang.getString("title");

        textTabs[0].text = competitor_lang.getString("company");
        textTabs[1].text = competitor_lang.getString("plane");
        textTabs[2].text = competitor_lang.getString("schedule");
        textTabs[3].text = competitor_lang.getString("fare");
        textTabs[4].text = competitor_lang.getString("satisfaction");
        textTabs[5].text = competitor_lang.getString("occupancy");
        if (gl.IsCargo == 0) {
            textTabs[6].text = competitor_lang.getString("passenger");
        }
        else {
            textTabs[6].text = competitor_lang.getString("cargo");
        }
        textTabs[7].text = competitor_lang.getString("profit");
        textTabs[8].text = competitor_lang.getString("alliance");

    }

    /// <summary>
    /// Sends five "` "-separated fields to the server: the route class and two city ids (taken from
    /// the selected route, or for a new route from gl.IsCargo and gl.CityForRoute), then the
    /// credentials. The reply is parsed in the GET_COMPETITOR branch of ResponseFromServer.
    /// </summary>
    void requestCompanyData() {
        string datas;
        if (gl.IsNewRoute == false) {
            datas = string.Format("{0}` {1}` {2}` {3}` {4}",
                                  gl.Route[gl.CompanyIndex, gl.SelectedRoute].classify, 
                                  gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], 
                                  gl.UserID, gl.Passwd);
        }
        else {
            datas = string.Format("{0}` {1}` {2}` {3}` {4}",
                                  gl.IsCargo,
                                  gl.CityForRoute[0], gl.CityForRoute[1],
                                  gl.UserID, gl.Passwd);

        }
        
        request_idx = REQUEST.GET_COMPETITOR;
        RequestToServer("route/get_competitor_a.php", datas);
    }

    /// <summary>
    /// Creates twelve inactive copies of the row prefab; naming, parenting and placement happen in
    /// ResetScrollList. Without a prefab it returns before is_init_complete is set, so the rows are
    /// never filled.
    /// </summary>
    void InitScrollList() {
        if (prefab_scroll_list == null) return;

        for (int i = 0; i < max_display_scroll_num; ++i) {
            GameObject scroll_unit_obj = Instantiate(prefab_scroll_list) as GameObject;
            scroll_unit_obj.SetActive(false);
            unit_list.Add(scroll_unit_obj);
        }

        start_main_idx = 0;
        is_init_complete = true;
    }

    /// <summary>
    /// Puts the clicked row's company name into the AI slot of gl.CompanyName and requests that
    /// company's data. The reply fills the AI-owner slots of the global arrays and then closes this
    /// view.
    /// </summary>
    public void SelectView() {
        gl.PlaySound_ClickButton();

        GameObject curobj = EventSystem.current.currentSelectedGameObject;
        // The pressed button is a child of the row object that carries CompetitorListUnit, so the
        // row is reached through the button's parent.
        gl.CompanyName[(int)GameDefine.ePlaneOwnerType.AI] = curobj.transform.parent.GetComponent<CompetitorListUnit>().textCompany.text;

        string datas = gl.CompanyName[(int)GameDefine.ePlaneOwnerType.AI] + "` " + gl.UserID + "` " + gl.Passwd;

        request_idx = REQUEST.GET_OTHER_COMPANY_DATA;
        RequestToServer("info/get_other_company_data_1.php", datas);
    }

    public void Fare() {
        gl.PlaySound_SortingButton();
        // The increment followed by modulo 2 alternates fare_type between 0 and 1, and each press
        // redraws all rows.
        fare_type++;
        fare_type = fare_type % 2;
        UpdateScrollView();
    }

    public void SelectMail() {
        gl.PlaySound_ClickButton();

        GameObject curobj = EventSystem.current.currentSelectedGameObject;
        // The row's data index is recovered from its name; for example, "scroll_content_7" gives
        // 7.
        int scroll_idx = int.Parse(curobj.transform.parent.gameObject.name.Replace(prefab_name, string.Empty));

        string nickname;
        nickname = gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].nick_name;

        // Opens the message-sending view and passes it the competitor's nickname and "0" through
        // SendMessage("SetMessageInfo").
        GameObject tmpPrefabVC = Instantiate(Resources.Load("SubView/Message/SendMessageVC")) as GameObject;

        string[] single_message_info = new string[2];
        single_message_info[0] = nickname;
        single_message_info[1] = "0";

        tmpPrefabVC.SendMessage("SetMessageInfo", single_message_info);
    }

    /// <summary>
    /// Takes the clicked row's data index, then counts the user's own routes (company slot 0) by cs
    /// value to decide which dialog appears. Only dialog 143 leads to an actual request, through
    /// closeMessageYes.
    /// </summary>
    public void SelectCodeShare() {
        GameObject curobj = EventSystem.current.currentSelectedGameObject;
        codeshare_idx = int.Parse(curobj.transform.parent.gameObject.name.Replace(prefab_name, string.Empty));
        int int_cnt = 0;
        int nation_cs_cnt = 0;
        int intl_cnt = 0;
        float intlRate = 0f;


        // int_cnt counts routes with cs 1; nation_cs_cnt counts routes with cs 0, 3 or 4 that
        // carried passengers in slot 0; intl_cnt counts routes with cs 1 or 2.
        for(int i =0 ;i<gl.RouteNum[0];i++) {
            if (gl.Route[0,i].cs == 1) {
                int_cnt++;
            }
            if (gl.Route[0,i].cs == 0 || gl.Route[0,i].cs == 3 || gl.Route[0,i].cs==4)   {
                if(gl.Route[0,i].passenger[0]>0) {
                    nation_cs_cnt++;
                }
            }
            if (gl.Route[0,i].cs == 1 || gl.Route[0,i].cs ==2) {
                intl_cnt++;
            }



        }

        // For example, 2 code-share routes against 10 qualifying routes gives 0.2, which passes,
        // while 5 against 10 gives 0.5, which is refused. With no qualifying routes the rate is
        // set to 1, which always exceeds 0.4.
        if (nation_cs_cnt > 0) {
            intlRate = (float)intl_cnt / (float)nation_cs_cnt;
        } else {
            intlRate = 1f;
        }



        // The count limit is checked first and the ratio second; the confirmation dialog appears
        // only when both pass.
        if(int_cnt >= 5) {
            showMessageBox(2,199);
            return;
        } else if (intlRate > 0.4f) {
            showMessageBox(2,200);
            return;
        } else {
            showMessageBox(3, 143);
        }

    }

    /// <summary>
    /// Sizes the scroll layer to total_item_num rows, moves it back to its start position, renames
    /// the pooled rows 0 to 11 and stacks them downward from the layer's top. For example, with a
    /// spacing of 64, row 3 sits 192 units below row 0. start_main_idx is not changed here.
    /// </summary>
    void ResetScrollList() {
        RectTransform mainrt;
        mainrt = scrolling_layer.gameObject.GetComponent<RectTransform>();
        mainrt.sizeDelta = new Vector2(mainrt.rect.width, total_item_num * scroll_item_distance);
        mainrt.GetComponent<RectTransform>().localPosition = new Vector3(begin_drag_position.x, begin_drag_position.y, 0);

        Vector3 mainpos = scrolling_layer.GetComponent<RectTransform>().position;
        int main_cnt = 0;
        foreach (GameObject unit_obj in unit_list)
        {
            unit_obj.transform.name = prefab_name + main_cnt;
            unit_obj.transform.SetParent(scrolling_layer.transform);
            RectTransform rt;
            rt = unit_obj.GetComponent<RectTransform>();
            rt.localScale = Vector3.one;

            // Each row first takes the layer's world position, then is shifted down by its slot
            // times the row spacing in local space.
            rt.position = mainpos;
            rt.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y - main_cnt * scroll_item_distance, 0);
            main_cnt++;
        }
    }

    /// <summary>
    /// Redraws every pooled row from gl.CompetitorRoute[gl.MakeRouteIdx, index], where the index is
    /// parsed from the row's name. Rows whose index is at or past
    /// gl.CompetitorRouteNum[gl.MakeRouteIdx] are hidden. It runs after every data load, fare
    /// toggle and recycle.
    /// </summary>
    public void UpdateScrollView() {
        if (gl.IsViewCompetitorFromMakeRoute == true) {
            for (int i = 0; i < gl.CompetitorRouteNum[gl.MakeRouteIdx]; ++i) {
                if (gl.CompetitorRoute[gl.MakeRouteIdx, i].alliance_id == gl.User.alliance_id &&
                    gl.User.alliance_id > 0 && gl.CompetitorRoute[gl.MakeRouteIdx, i].cs == 0)
                    alliance_competitor++;
            }
        }

        if (is_init_complete == false) return;

        foreach (GameObject unit_obj in unit_list)
        {
            CompetitorListUnit unit_script = unit_obj.GetComponent<CompetitorListUnit>();

            if (gl != null) {
                int scroll_idx = int.Parse(unit_obj.transform.name.Replace(prefab_name, string.Empty));

                // For example, with 3 entries only the rows named 0 to 2 are shown and the other
                // nine pooled rows are deactivated.
                if (scroll_idx < gl.CompetitorRouteNum[gl.MakeRouteIdx]) {
                    // Set Active
                    unit_obj.SetActive(true);

                    // Set Data
                    unit_script.textCompany.text = gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].company_name;

                    // cs 2 or 4 shows the code-share icon. Otherwise stop_over 1 shows the first
                    // stopover icon, a larger value shows the second, and 0 hides the icon.
                    if (gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].cs == 2 || gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].cs == 4) {
                        unit_script.imageCodeShare.sprite = spriteCodeShare;
                        unit_script.imageCodeShare.gameObject.SetActive(true);
                    }
                    else {
                        if (gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].stop_over > 0) {
                            if (gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].stop_over == 1)
                                unit_script.imageCodeShare.sprite = spriteStopOver1;
                            else
                                unit_script.imageCodeShare.sprite = spriteStopOver2;
                            unit_script.imageCodeShare.gameObject.SetActive(true);
                        }
                        else {
                            unit_script.imageCodeShare.gameObject.SetActive(false);
                        }
                    }

                    // A model of -1 marks an empty plane slot. For models [12, 5, -1, 7, -1] the
                    // cell shows plane 12's name plus " + 2", counting the filled slots among 1 to
                    // 4; the suffix appears only when slot 1 is filled.
                    if (gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].model[0] >= 0) {
                        unit_script.textPlane.text = gl.PlaneInfo[gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].model[0]].name;
                        int plane_num = 0;
                        for (int i = 1; i < 5; ++i) {
                            if (gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].model[i] >= 0) {
                                plane_num++;
                            }
                        }

                        if (gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].model[1] >= 0) {
                            unit_script.textPlane.text += " + " + plane_num;
                        }
                    }
                    else {
                        // With no first plane the cell reads "No plane", except for cs 2 entries,
                        // where it is left blank.
                        if (gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].cs != 2)
                            unit_script.textPlane.text = "No plane";
                        else
                            unit_script.textPlane.text = string.Empty;
                    }

                    unit_script.textSchedule.text = gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].schedule.ToString();

                    int fare;
                    if (gl.IsNewRoute == false) {
                        // The basic fare for the city pair is the yardstick for ratio mode; when
                        // the first plane is model 94 it is tripled.
                        fare = gl.GetBasicFare(gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.IsCargo);
                    } else {
                        fare = gl.GetBasicFare(gl.CityForRoute[gl.MakeRouteIdx], gl.CityForRoute[gl.MakeRouteIdx + 1], gl.IsCargo);
                    }
                    if (gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].model[0] > 0 && gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].model[0] == 94)
                        fare = fare * 3;
                    // The classes are compared with 1, 2.5 and 5 times the basic fare. For
                    // example, with a base of 100 and fares 120/250/400, ratio mode shows
                    // "1.20/1.00/0.80", and a zero fare shows " - ".
                    float fare1 = (float)gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].fare[0] / (float)fare;
                    float fare2 = (float)gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].fare[1] / ((float)fare * 2.5f);
                    float fare3 = (float)gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].fare[2] / ((float)fare * 5.0f);
                    if (fare_type == 1) {
                        string fare1_str = fare1 == 0 ? " - " : string.Format("{0:0.00}", fare1);
                        string fare2_str = fare2 == 0 ? "/ - " : string.Format("/{0:0.00}", fare2);
                        string fare3_str = fare3 == 0 ? "/ - " : string.Format("/{0:0.00}", fare3);
                        unit_script.textFare.text = fare1_str + fare2_str + fare3_str;
                    }
                    else {
                        // Raw mode joins the three class fares with "/".
                        unit_script.textFare.text = gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].fare[0].ToString() + "/" +
                                                    gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].fare[1].ToString() + "/" +
                                                    gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].fare[2].ToString();
                    }
                    unit_script.textSatisfaction.text = gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].satisfaction.ToString();
                    unit_script.textOccupancy.text = gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].occupancy.ToString();
                    unit_script.textPassenger.text = gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].passenger.ToString();
                    unit_script.textProfit.text = "$" + Currency.currency(gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].profit);

                    // getAllianceArrayIndex gives -1 when there is no matching alliance, which
                    // hides the logo; otherwise the logo sprite is loaded from Resources using
                    // that alliance's logo_idx.
                    if (gl.getAllianceArrayIndex(gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].alliance_id) > -1) {
                        unit_script.imageAlliance.gameObject.SetActive(true);

                        unit_script.imageAlliance.GetComponent<Image>().sprite =
                            Resources.Load<Sprite>("Sprite/Logo/logo_alliance_" + gl.Alliance[gl.getAllianceArrayIndex(gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].alliance_id)].logo_idx);

                    } else {
                        unit_script.imageAlliance.gameObject.SetActive(false);
                    }

                    // Custom
                    unit_script.buttonView.gameObject.SetActive(true);
                    // All three row buttons start shown, and the checks below hide the ones that
                    // do not apply.
                    unit_script.buttonMail.gameObject.SetActive(true);
                    unit_script.buttonCodeShare.gameObject.SetActive(true);

                    // On an existing route that is not cs 1, row 0 is the user's own route,
                    // inserted first by ResponseFromServer. Its name gets one colour if the route
                    // started before this turn and another if it started this turn, in which case
                    // the stats are blanked. Its buttons are hidden, though the promo button can
                    // be turned back on below.
                    if (scroll_idx == 0 && gl.IsNewRoute == false && gl.Route[0, gl.SelectedRoute].cs != 1) {
                        if (gl.Route[0, gl.SelectedRoute].start_turn != gl.TurnNum) {
                            unit_script.textCompany.color = new Color(0.9490196f, 0.39607844f, 0.13333334f);
                        }
                        else {
                            unit_script.textCompany.color = new Color(0, 0.44705883f, 0.21176471f);
                            unit_script.textSatisfaction.text = "New";
                            unit_script.textOccupancy.text = string.Empty;
                            unit_script.textSatisfaction.text = string.Empty;
                            unit_script.textProfit.text = string.Empty;
                        }

                        unit_script.buttonView.gameObject.SetActive(false);
                        unit_script.buttonMail.gameObject.SetActive(false);
                        unit_script.buttonCodeShare.gameObject.SetActive(false);
                        unit_script.buttonPromo.gameObject.SetActive(false);
                    }

                    // The code-share button stays only for a cs 0 competitor in the user's own
                    // non-zero alliance, without a stopover, while a new route is being made from
                    // the make-route view; if any of these fails, the button is hidden.
                    if (gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].cs > 0 ||
                        gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].alliance_id != gl.User.alliance_id ||
                        gl.User.alliance_id == 0 ||
                        !gl.IsNewRoute ||
                        !gl.IsViewCompetitorFromMakeRoute ||
                        gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].stop_over > 0) {
                        unit_script.buttonCodeShare.gameObject.SetActive(false);
                    }

                    if(gl.IsNewRoute == true) {
                       // It is also hidden whenever a third route city is set, that is, when
                       // gl.CityForRoute[2] is above -1.
                       if(gl.CityForRoute[2] >-1) {
                            unit_script.buttonCodeShare.gameObject.SetActive(false);
                       }
                    }

                    // Show promo button
                    if(unit_script.buttonCodeShare.gameObject.activeSelf != true) {

                        // The promo button is considered only when the code-share button ended up
                        // hidden. For the user's own row it appears if either endpoint's slot-0
                        // airport has a promotion. The label names the other city when the first
                        // city has none, names the first city when the second has none, and reads
                        // "All" when both do.
                        if (scroll_idx == 0 && gl.IsNewRoute == false && gl.Route[0, gl.SelectedRoute].cs != 1) {
                            if (gl.UserAirport[gl.Route[0, gl.SelectedRoute].city[0], 0].promotion > 0 || gl.UserAirport[gl.Route[0, gl.SelectedRoute].city[1], 0].promotion > 0) {
                                unit_script.buttonPromo.gameObject.SetActive(true);
                                if (gl.UserAirport[gl.Route[0, gl.SelectedRoute].city[0], 0].promotion == 0) {
                                    unit_script.buttonPromoCity.transform.FindChild("Text").GetComponent<Text>().text = gl.City[gl.Route[0, gl.SelectedRoute].city[1]].name;
                                }
                                else if (gl.UserAirport[gl.Route[0, gl.SelectedRoute].city[1], 0].promotion == 0) {
                                    unit_script.buttonPromoCity.transform.FindChild("Text").GetComponent<Text>().text = gl.City[gl.Route[0, gl.SelectedRoute].city[0]].name;

                                }
                                else {
                                    unit_script.buttonPromoCity.transform.FindChild("Text").GetComponent<Text>().text = "All";
                                }
                            }
                            else {
                                unit_script.buttonPromo.gameObject.SetActive(false);
                            }
                        }
                        else {
                            Debug.Log("pro A : " + gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].promotion_city[0].ToString() + " / pro B : " + gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].promotion_city[1].ToString());

                            // For other rows, promotion_city values above 0 are city indices. The
                            // label shows the single promoted city, or "All" when both ends are
                            // promoted.
                            if (gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].promotion_city[0] > 0 || gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].promotion_city[1] > 0) {
                                unit_script.buttonPromo.gameObject.SetActive(true);
                                if (gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].promotion_city[0] <= 0) {
                                    unit_script.buttonPromoCity.transform.FindChild("Text").GetComponent<Text>().text = gl.City[gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].promotion_city[1]].name;
                                }
                                else if (gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].promotion_city[1] <= 0) {
                                    unit_script.buttonPromoCity.transform.FindChild("Text").GetComponent<Text>().text = gl.City[gl.CompetitorRoute[gl.MakeRouteIdx, scroll_idx].promotion_city[0]].name;

                                }
                                else {
                                    unit_script.buttonPromoCity.transform.FindChild("Text").GetComponent<Text>().text = "All";
                                }
                            }
                            else {
                                unit_script.buttonPromo.gameObject.SetActive(false);
                            }

                        }

                    } else {

                        Debug.Log("Promotion non Check");
                        // Rows that kept the code-share button never show the promo button.
                        unit_script.buttonPromo.gameObject.SetActive(false);
                    }
                }

                else {
                    // Set inActive
                    unit_obj.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Recycles one pooled row: the row at _first_idx is placed one spacing beyond the row at
    /// _last_idx (below it when moving down, above it when moving up), and its data index is
    /// shifted by twelve. For example, while scrolling down, row "scroll_content_0" moves under row
    /// 11 and becomes "scroll_content_12". Equal indices do nothing.
    /// </summary>
    void UpdateScrollList(int _first_idx, int _last_idx) {
        int dir;
        if (_first_idx < _last_idx)
            dir = 1;
        else if (_first_idx > _last_idx)
            dir = -1;
        else
            return;

        Vector3 pos = unit_list[_last_idx].GetComponent<RectTransform>().localPosition;
        unit_list[_first_idx].GetComponent<RectTransform>().localPosition = new Vector3(pos.x, pos.y - dir * scroll_item_distance, 0);

        string org_name = unit_list[_first_idx].transform.name;
        int org_idx = int.Parse(org_name.Replace(prefab_name, string.Empty));
        int new_idx = org_idx + dir * max_display_scroll_num;
        unit_list[_first_idx].transform.name = prefab_name + new_idx;

        GameObject item_obj = unit_list[_first_idx];
        // Moving the object to the end or the front keeps unit_list in top-to-bottom order, which
        // scrollViewDidScroll relies on when it reads unit_list[0].
        unit_list.RemoveAt(_first_idx);
        if (_first_idx < _last_idx) {
            unit_list.Add(item_obj);
        }
        else {
            unit_list.Insert(0, item_obj);
        }

        // Every recycle redraws all twelve rows, not just the moved one.
        UpdateScrollView();
    }

    /// <summary>
    /// Converts the layer offset into rows scrolled, y. For example, with begin_drag_position.y 0,
    /// a layer y of 200 and a spacing of 64, y is about 3.1.
    /// </summary>
    public void scrollViewDidScroll() {
        if (scroll_item_distance == 0) return;
        Vector3 pos = scrolling_layer.GetComponent<RectTransform>().localPosition;
        float y = (begin_drag_position.y + pos.y) / scroll_item_distance;

        // 아래로 스크롤 할 때,
        if (start_main_idx + max_display_scroll_num < total_item_num && y > start_main_idx + 1) {
            // Scrolling down, when more data lies below the pool and y has passed start_main_idx +
            // 1: with start 0 and y 3.1, three rows are recycled and start becomes 3. The loop
            // stops once the last data row is in the pool.
            int main_move_cnt = (int)y - start_main_idx;
            for (int i = 0; i < main_move_cnt; i++) {
                UpdateScrollList(0, max_display_scroll_num - 1);
                // The new top row's name, not a counter, is the source of truth for
                // start_main_idx.
                start_main_idx = int.Parse(unit_list[0].transform.name.Replace(prefab_name, string.Empty));
                if (start_main_idx + max_display_scroll_num >= total_item_num)
                    break;
            }
        }
        // 위로 스크롤 할 때,
        else if (start_main_idx > 0 && y < start_main_idx) {
            // Scrolling up: with start 5 and y 2.4, three rows move from the bottom to the top,
            // and the loop stops once row 0 is back at the top.
            int main_move_cnt = start_main_idx - (int)y;
            for (int i = 0; i < main_move_cnt; i++) {
                UpdateScrollList(max_display_scroll_num - 1, 0);
                start_main_idx = int.Parse(unit_list[0].transform.name.Replace(prefab_name, string.Empty));
                if (start_main_idx <= 0)
                    break;
            }
        }
    }

    /// <summary>
    /// Returns to the screen this view came from: the make-route view (the stopover variant when
    /// gl.CityForRoute[2] is set) or route management, each parented under the object tagged
    /// GameMain. It then clears the from-make-route flag and removes this view.
    /// </summary>
    public void Back() {
        gl.PlaySound_ClosingPage();
        if (gl.IsViewCompetitorFromMakeRoute == true) {
            if (gl.CityForRoute[2] == -1) {
                GameObject MakeRouteMainPrefab = Instantiate(Resources.Load("SubView/MakeRoute/MakeRouteVC")) as GameObject;
                MakeRouteMainPrefab.transform.SetParent(GameObject.FindWithTag("GameMain").GetComponent<Transform>());
            } else {
                GameObject MakeRouteMainPrefab = Instantiate(Resources.Load("SubView/MakeRoute/MakeRouteStopOverVC")) as GameObject;
                MakeRouteMainPrefab.transform.SetParent(GameObject.FindWithTag("GameMain").GetComponent<Transform>());
            }

        }
        else {
            GameObject RouteManagementPrefab = Instantiate(Resources.Load("SubView/MakeRoute/RouteManagementVC")) as GameObject;
            RouteManagementPrefab.transform.SetParent(GameObject.FindWithTag("GameMain").GetComponent<Transform>());
        }

        gl.IsViewCompetitorFromMakeRoute = false;
        StopCoroutine("Init");
        // Destroying the parent removes the whole view, this component included.
        Destroy(gameObject.transform.parent.gameObject);
    }

    /// <summary>
    /// After the base handling, only a "yes" to dialog 143, the code-share confirmation from
    /// SelectCodeShare, sends the request: competitor company name, two cities, cargo flag and
    /// credentials.
    /// </summary>
    override protected void closeMessageYes() {
        base.closeMessageYes();

        if (gl.MessageIndex == 143) {
            string datas = string.Format(
                "{0}` {1}` {2}` {3}` {4}` {5}",
                gl.CompetitorRoute[0, codeshare_idx].company_name,
                gl.CityForRoute[0], gl.CityForRoute[1],
                gl.IsCargo,
                gl.UserID, gl.Passwd);

            request_idx = REQUEST.REQUEST_CODE_SHARE;
            RequestToServer("alliance/request_code_share.php", datas);
        }

    }

    protected override void ChangeViewByMessageClose() {
        // Dialog 144 is the one shown after a successful code-share reply; closing it also closes
        // this view.
        if (gl.MessageIndex == 144) {
            gl.IsViewCompetitorFromMakeRoute = false;
            StopCoroutine("Init");
            Destroy(gameObject.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Every reply is split on "` ", and its last token must be the expected status word; otherwise
    /// the raw reply goes into gl.MessageAdd and dialog 15 is shown. Fields are read strictly in
    /// order through cnt, so one missing or extra token shifts every later field.
    /// </summary>
    override protected void ResponseFromServer(string content) {
        if (request_idx == REQUEST.GET_COMPETITOR) {
            int cnt = 0;

            string[] datas2 = Regex.Split(content, "` ");
            if (datas2[datas2.Length - 1].Equals("load_competitor_ok")) {
                int include_user = 0;

                // On an existing route that is not cs 1, the user's own route is copied into slot
                // 0 and include_user becomes 1, so server entries are stored starting at slot 1.
                if (gl.IsNewRoute == false) {
                    if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs != 1) { 
                       // Add user company route first
                       gl.CompetitorRoute[gl.MakeRouteIdx, 0].company_name = gl.CompanyName[(int)GameDefine.ePlaneOwnerType.USER];
                       gl.CompetitorRoute[gl.MakeRouteIdx, 0].cs = gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs;

                       // Each end's promotion city defaults to -1. It is set to the city when that
                       // airport's promotion is active and started within the last three turns:
                       // start < turn and start + 3 >= turn, so a start of turn 10 counts on turns
                       // 11 to 13.
                       gl.CompetitorRoute[gl.MakeRouteIdx, 0].promotion_city[0] = gl.CompetitorRoute[gl.MakeRouteIdx, 0].promotion_city[1] = -1;

                       if (gl.UserAirport[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[0]].promotion > 0
                        && gl.UserAirport[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[0]].promotion_start_turn < gl.TurnNum
                        && gl.UserAirport[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[0]].promotion_start_turn + 3 >= gl.TurnNum)
                       {
                           gl.CompetitorRoute[gl.MakeRouteIdx, 0].promotion_city[0] = gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0];
                       }
                       if (gl.UserAirport[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[1]].promotion > 0
                        && gl.UserAirport[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[1]].promotion_start_turn < gl.TurnNum
                        && gl.UserAirport[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[1]].promotion_start_turn + 3 >= gl.TurnNum)
                       {
                           gl.CompetitorRoute[gl.MakeRouteIdx, 0].promotion_city[1] = gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1];
                       }

                       // Filled plane slots are turned into model numbers through
                       // getPlaneArrayIndex; empty slots get -1, which UpdateScrollView treats as
                       // no plane.
                       for (int i = 0; i < 5; ++i) {
                           if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i] > 0)
                               gl.CompetitorRoute[gl.MakeRouteIdx, 0].model[i] = gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i])].model;
                           else
                               gl.CompetitorRoute[gl.MakeRouteIdx, 0].model[i] = -1;
                       }
                       gl.CompetitorRoute[gl.MakeRouteIdx, 0].schedule = gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;
                       for (int i = 0; i < 3; ++i) {
                           gl.CompetitorRoute[gl.MakeRouteIdx, 0].fare[i] = gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[i];
                       }
                       gl.CompetitorRoute[gl.MakeRouteIdx, 0].satisfaction = gl.Route[gl.CompanyIndex, gl.SelectedRoute].satisfaction;
                       // Only element 0 of the route's occupancy, passenger and profit arrays is
                       // copied.
                       gl.CompetitorRoute[gl.MakeRouteIdx, 0].occupancy = gl.Route[gl.CompanyIndex, gl.SelectedRoute].occupancy[0];
                       gl.CompetitorRoute[gl.MakeRouteIdx, 0].passenger = gl.Route[gl.CompanyIndex, gl.SelectedRoute].passenger[0];
                       gl.CompetitorRoute[gl.MakeRouteIdx, 0].profit = gl.Route[gl.CompanyIndex, gl.SelectedRoute].profit[0];
                       gl.CompetitorRoute[gl.MakeRouteIdx, 0].alliance_id = gl.User.alliance_id;
                       gl.CompetitorRoute[gl.MakeRouteIdx, 0].stop_over = gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over;

                       include_user = 1;
                    }
                }

                // The first token is the competitor count. Each competitor then takes 20 tokens:
                // name, nickname, alliance, cs, 2 promotion cities, 5 models, schedule, 3 fares,
                // satisfaction, occupancy, passenger, profit and stop_over.
                gl.CompetitorRouteNum[gl.MakeRouteIdx] = int.Parse(datas2[cnt++]);
                total_item_num = gl.CompetitorRouteNum[gl.MakeRouteIdx] + include_user;
                int total_schedule = 0;

                for (int i = 0; i < gl.CompetitorRouteNum[gl.MakeRouteIdx]; ++i) {
                    gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].company_name = datas2[cnt++];
                    gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].nick_name = datas2[cnt++];
                    gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].alliance_id = int.Parse(datas2[cnt++]);
                    gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].cs = int.Parse(datas2[cnt++]);

                    // promotion
                    for (int k = 0; k < 2; ++k) {
                        gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].promotion_city[k] = int.Parse(datas2[cnt++]);
                    }

                    for (int k = 0; k < 5; ++k) {
                        gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].model[k] = int.Parse(datas2[cnt++]);
                    }
                    gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].schedule = int.Parse(datas2[cnt++]);
                    for (int k = 0; k < 3; ++k) {
                        gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].fare[k] = int.Parse(datas2[cnt++]);
                    }
                    gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].satisfaction = int.Parse(datas2[cnt++]);
                    gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].occupancy = int.Parse(datas2[cnt++]);
                    gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].passenger = int.Parse(datas2[cnt++]);
                    gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].profit = int.Parse(datas2[cnt++]);
                    gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].stop_over = int.Parse(datas2[cnt++]);

                    if (gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].alliance_id == gl.User.alliance_id &&
                        gl.User.alliance_id > 0 && gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].cs == 0)
                        alliance_competitor++;

                    // Only competitors with cs 0, 3 or 4 add their schedule to the route total.
                    if(gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].cs == 0 
                    || gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].cs == 3 
                    || gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].cs == 4  )  {
                        total_schedule += gl.CompetitorRoute[gl.MakeRouteIdx, include_user + i].schedule;
                    }                   
                }
                
                // The reply has extra tokens only when the user's company is shown and the route
                // is cs 2. If the schedule token is 0 or more, three fares, cabin service and meal
                // follow and overwrite the user's route, and slot 0 is refreshed with them. A
                // negative value is followed by no further tokens.
                if (gl.CompanyIndex == 0 && gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs == 2) {
                    int today_schedule = int.Parse(datas2[cnt++]);

                    if (today_schedule >= 0) {
                        gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule = today_schedule;
                        for (int i = 0; i < 3; ++i) {
                            gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[i] = int.Parse(datas2[cnt++]);
                        }

                        gl.Route[gl.CompanyIndex, gl.SelectedRoute].cabin_service = int.Parse(datas2[cnt++]);
                        gl.Route[gl.CompanyIndex, gl.SelectedRoute].meal = long.Parse(datas2[cnt++]);

                        if (include_user == 1) {
                            gl.CompetitorRoute[gl.MakeRouteIdx, 0].schedule = gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;
                            for (int i = 0; i < 3; ++i) {
                                gl.CompetitorRoute[gl.MakeRouteIdx, 0].fare[i] = gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[i];
                            }
                        }
                    }
                }
                int city_a = gl.IsNewRoute ? gl.CityForRoute[0] : gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0];
                int city_b = gl.IsNewRoute ? gl.CityForRoute[1] : gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1];
                int user_schedule = gl.IsNewRoute ? 0 : gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;
                // For a cs 2 user route, its own schedule is taken out of the total before the
                // totals are stored.
                if (gl.IsNewRoute == false && gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs == 2) {
                    total_schedule -= gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;
                }
                // Both directions of the city pair get the same figures. RouteSum gets the
                // competitor count without the user row. RouteSumOrg, set after the count is
                // raised, includes the user row and adds the user's schedule. For example, 3 cs 0
                // competitors with schedules 7, 5 and 2, plus a user route with schedule 4, give
                // RouteSum 3 and 14, and RouteSumOrg 4 and 18.
                gl.RouteSum[gl.CompanyIndex, city_a, city_b].company_num[gl.IsCargo] = gl.CompetitorRouteNum[gl.MakeRouteIdx];
                gl.RouteSum[gl.CompanyIndex, city_b, city_a].company_num[gl.IsCargo] = gl.CompetitorRouteNum[gl.MakeRouteIdx];
                gl.RouteSum[gl.CompanyIndex, city_a, city_b].schedule_num[gl.IsCargo] = total_schedule;
                gl.RouteSum[gl.CompanyIndex, city_b, city_a].schedule_num[gl.IsCargo] = total_schedule;
                
                // From here on, the stored count equals the number of displayed rows, which is the
                // bound UpdateScrollView uses.
                gl.CompetitorRouteNum[gl.MakeRouteIdx] += include_user;

                gl.RouteSumOrg[city_a, city_b].company_num[gl.IsCargo] = gl.CompetitorRouteNum[gl.MakeRouteIdx];
                gl.RouteSumOrg[city_b, city_a].company_num[gl.IsCargo] = gl.CompetitorRouteNum[gl.MakeRouteIdx];
                gl.RouteSumOrg[city_a, city_b].schedule_num[gl.IsCargo] = total_schedule + user_schedule;
                gl.RouteSumOrg[city_b, city_a].schedule_num[gl.IsCargo] = total_schedule + user_schedule;

                ResetScrollList();
                UpdateScrollView();
            }
            else {
                gl.MessageAdd = string.Format("[{0}]", content);
                showMessageBox(2, 15);
            }
        }
        else if (request_idx == REQUEST.GET_OTHER_COMPANY_DATA) {
            // Fills the AI-owner slot of the company, route, plane and promotion arrays with the
            // chosen rival's data, in the fixed order sent by the server.
            int cnt = 0;

            string[] datas2 = Regex.Split(content, "` ");
            if (datas2[datas2.Length - 1].Equals("get_other_company_data_ok")) {
                // UserID
                gl.UserIDNum[(int)GameDefine.ePlaneOwnerType.AI] = int.Parse(datas2[cnt++]);

                // CompanyValue
                gl.CompanyValue[(int)GameDefine.ePlaneOwnerType.AI] = long.Parse(datas2[cnt++]);

                // Level
                gl.OtherUser.level = int.Parse(datas2[cnt++]);

                // Rank
                gl.OtherUser.rank = int.Parse(datas2[cnt++]);

                // LogoIndex
                gl.CompanyLogoIndex[(int)GameDefine.ePlaneOwnerType.AI] = int.Parse(datas2[cnt++]);

                // MainCity
                gl.MainCity[(int)GameDefine.ePlaneOwnerType.AI] = int.Parse(datas2[cnt++]);

                // PlaneColor
                int tmp;
                for (int i = 0; i < 8; ++i) {
                    tmp = int.Parse(datas2[cnt++]);
                    // Each of the eight colours arrives packed in one integer and is split into
                    // three components of 0 to 255: the lowest byte, the next byte and the third
                    // byte. For example, 197121 gives 1, 2 and 3.
                    gl.CompanyPlaneColor[(int)GameDefine.ePlaneOwnerType.AI, i, 0] = (tmp) % 256;
                    gl.CompanyPlaneColor[(int)GameDefine.ePlaneOwnerType.AI, i, 1] = (tmp / 256) % 256;
                    gl.CompanyPlaneColor[(int)GameDefine.ePlaneOwnerType.AI, i, 2] = (tmp / 256 / 256) % 256;
                }

                // CompanyNameValue
                for (int i = 0; i < 6; ++i) {
                    // Invariant culture makes "1.5" parse the same way whatever the device's
                    // locale decimal separator is.
                    gl.NameValue[((int)GameDefine.ePlaneOwnerType.AI), i] = float.Parse(datas2[cnt++], CultureInfo.InvariantCulture);
                }

                //ServiceLevel
                gl.ServiceLevel[(int)GameDefine.ePlaneOwnerType.AI] = float.Parse(datas2[cnt++], CultureInfo.InvariantCulture);

                // Other User Data
                gl.OtherUser.route_num = int.Parse(datas2[cnt++]);
                gl.OtherUser.passenger_num = int.Parse(datas2[cnt++]);
                gl.OtherUser.cargo_ton = int.Parse(datas2[cnt++]);

                // Route Data
                for (int i = 0; i < 4000; ++i) {
                    // All 4000 AI route slots get idx 0 first, so no entry from a previously
                    // viewed company keeps a non-zero idx beyond the new count.
                    gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].idx = 0;
                }
                gl.RouteNum[(int)GameDefine.ePlaneOwnerType.AI] = int.Parse(datas2[cnt++]);
                // Each route is read as idx, class, cs, stop_over, two city/airport pairs, 5 plane
                // indices, 3 fares, schedule, cabin service and meal. Then come the previous-state
                // fares, schedule, cabin service and meal for RoutePre, followed by service cost
                // and level, satisfaction, 3 class occupancies and three 13-entry arrays.
                for (int i = 0; i < gl.RouteNum[(int)GameDefine.ePlaneOwnerType.AI]; ++i) {
                    gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].idx = int.Parse(datas2[cnt++]);
                    gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].classify = int.Parse(datas2[cnt++]);
                    gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].cs = int.Parse(datas2[cnt++]);
                    gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].stop_over = int.Parse(datas2[cnt++]);

                    for (int j = 0; j < 2; ++j) {
                        gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].city[j] = int.Parse(datas2[cnt++]);
                        gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].airport[j] = int.Parse(datas2[cnt++]);
                    }
                    for (int j = 0; j < 5; ++j) {
                        gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].plane_idx[j] = int.Parse(datas2[cnt++]);
                    }
                    for (int j = 0; j < 3; ++j) {
                        gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].fare[j] = int.Parse(datas2[cnt++]);
                    }
                    gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].schedule = int.Parse(datas2[cnt++]);
                    gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].cabin_service = int.Parse(datas2[cnt++]);
                    gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].meal = long.Parse(datas2[cnt++]);

                    for (int j = 0; j < 3; ++j) {
                        gl.RoutePre[(int)GameDefine.ePlaneOwnerType.AI, i].fare[j] = int.Parse(datas2[cnt++]);
                    }
                    gl.RoutePre[(int)GameDefine.ePlaneOwnerType.AI, i].schedule = int.Parse(datas2[cnt++]);
                    gl.RoutePre[(int)GameDefine.ePlaneOwnerType.AI, i].cabin_service = int.Parse(datas2[cnt++]);
                    gl.RoutePre[(int)GameDefine.ePlaneOwnerType.AI, i].meal = long.Parse(datas2[cnt++]);

                    gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].service_cost = int.Parse(datas2[cnt++]);
                    gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].service_level = int.Parse(datas2[cnt++]);
                    gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].satisfaction = int.Parse(datas2[cnt++]);
                    for (int j = 0; j < 3; ++j) {
                        gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].occupancy_class[j] = int.Parse(datas2[cnt++]);
                    }
                    for (int j = 0; j < 13; ++j) {
                        gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].occupancy[j] = int.Parse(datas2[cnt++]);
                    }
                    for (int j = 0; j < 13; ++j) {
                        gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].passenger[j] = int.Parse(datas2[cnt++]);
                    }
                    for (int j = 0; j < 13; ++j) {
                        gl.Route[(int)GameDefine.ePlaneOwnerType.AI, i].profit[j] = int.Parse(datas2[cnt++]);
                    }
                }

                // Plane Data
                for (int i = 0; i < 6000; ++i) {
                    // All 6000 AI plane slots are cleared first, with route_idx -1 marking a plane
                    // not tied to a route.
                    gl.Plane[(int)GameDefine.ePlaneOwnerType.AI, i].idx = 0;
                    gl.Plane[(int)GameDefine.ePlaneOwnerType.AI, i].route_idx = -1;
                }
                gl.PlaneNum[(int)GameDefine.ePlaneOwnerType.AI] = int.Parse(datas2[cnt++]);
                for (int i = 0; i < gl.PlaneNum[(int)GameDefine.ePlaneOwnerType.AI]; ++i) {
                    gl.Plane[(int)GameDefine.ePlaneOwnerType.AI, i].idx = int.Parse(datas2[cnt++]);
                    gl.Plane[(int)GameDefine.ePlaneOwnerType.AI, i].model = int.Parse(datas2[cnt++]);
                    gl.Plane[(int)GameDefine.ePlaneOwnerType.AI, i].order_status = int.Parse(datas2[cnt++]);
                    gl.Plane[(int)GameDefine.ePlaneOwnerType.AI, i].value = int.Parse(datas2[cnt++]);
                    gl.Plane[(int)GameDefine.ePlaneOwnerType.AI, i].lifetime_left = int.Parse(datas2[cnt++]);
                    gl.Plane[(int)GameDefine.ePlaneOwnerType.AI, i].satisfaction = int.Parse(datas2[cnt++]);
                    gl.Plane[(int)GameDefine.ePlaneOwnerType.AI, i].engine = int.Parse(datas2[cnt++]);
                    gl.Plane[(int)GameDefine.ePlaneOwnerType.AI, i].coating = int.Parse(datas2[cnt++]);
                    gl.Plane[(int)GameDefine.ePlaneOwnerType.AI, i].speed = float.Parse(datas2[cnt++], CultureInfo.InvariantCulture);
                    gl.Plane[(int)GameDefine.ePlaneOwnerType.AI, i].flight_range = int.Parse(datas2[cnt++]);
                    gl.Plane[(int)GameDefine.ePlaneOwnerType.AI, i].fuel_efficiency = float.Parse(datas2[cnt++], CultureInfo.InvariantCulture);

                    for (int j = 0; j < 3; ++j) {
                        gl.Plane[(int)GameDefine.ePlaneOwnerType.AI, i].seat_num[j] = int.Parse(datas2[cnt++]);
                    }
                    for (int j = 0; j < 3; ++j) {
                        gl.Plane[(int)GameDefine.ePlaneOwnerType.AI, i].seat_pitch[j] = int.Parse(datas2[cnt++]);
                    }
                    for (int j = 0; j < 3; ++j) {
                        gl.Plane[(int)GameDefine.ePlaneOwnerType.AI, i].seat_classify[j] = int.Parse(datas2[cnt++]);
                    }

                    gl.Plane[(int)GameDefine.ePlaneOwnerType.AI, i].route_idx = int.Parse(datas2[cnt++]);
                }

                // Promotion Data
                for(int i = 0 ; i < 487;i++) {
                    // All 487 promotion entries are zeroed, then promo_cnt pairs of airport index
                    // and value are written into the table.
                    gl.OtherUserPromotion[i] = 0;
                }

                int promo_cnt = int.Parse(datas2[cnt++]);

                for (int i = 0; i < promo_cnt; ++i) {
                    int promo_airport = int.Parse(datas2[cnt++]);
                    gl.OtherUserPromotion[promo_airport] = int.Parse(datas2[cnt++]);
                }


                gl.OtherUser.is_mna_user = false;

                // With all AI data in place, the view hands over to the company switch and closes.
                CloseCompetitorListWithCompanyChange();
            }
            else {
                gl.MessageAdd = string.Format("[{0}]", content);
                showMessageBox(2, 15);
            }
        }
        else if (request_idx == REQUEST.REQUEST_CODE_SHARE) {
            // The first token is the partner's user index. A new code-share route (cs 1) is
            // appended to the user's list at slot RouteNum[0]. Its idx is one more than the last
            // route's idx, or 1 for the first route; it has no planes and zero fares and schedule,
            // and it starts this turn.
            string[] datas = Regex.Split(content, "` ");
            if (datas[datas.Length - 1].Equals("request_code_share_ok")) {
                int cs_with_user_idx = int.Parse(datas[0]);

                if (gl.RouteNum[0] == 0) {
                    gl.Route[0, gl.RouteNum[0]].idx = 1;
                }
                else {
                    gl.Route[0, gl.RouteNum[0]].idx = gl.Route[0, (gl.RouteNum[0] - 1)].idx + 1;
                }
                gl.Route[0, gl.RouteNum[0]].classify = gl.IsCargo;
                gl.Route[0, gl.RouteNum[0]].cs = 1;
                gl.Route[0, gl.RouteNum[0]].cs_user_idx = cs_with_user_idx;
                gl.Route[0, gl.RouteNum[0]].city[0] = gl.CityForRoute[0];
                gl.Route[0, gl.RouteNum[0]].city[1] = gl.CityForRoute[1];
                gl.Route[0, gl.RouteNum[0]].airport[0] = gl.AirportForRoute[0];
                gl.Route[0, gl.RouteNum[0]].airport[1] = gl.AirportForRoute[1];
                for (int i = 0; i < 5; ++i) {
                    gl.Route[0, gl.RouteNum[0]].plane_idx[i] = -1;
                }
                gl.Route[0, gl.RouteNum[0]].schedule = 0;
                gl.Route[0, gl.RouteNum[0]].fare[0] = 0;
                gl.Route[0, gl.RouteNum[0]].fare[1] = 0;
                gl.Route[0, gl.RouteNum[0]].fare[2] = 0;
                gl.Route[0, gl.RouteNum[0]].cabin_service = 0;
                gl.Route[0, gl.RouteNum[0]].meal = 0;
                gl.Route[0, gl.RouteNum[0]].start_turn = gl.TurnNum;
                // The route count is raised only after every field of the new slot is written.
                gl.RouteNum[0]++;

                gl.IsNewRoute = false;

                // The delayed dialog 144 closes this view when dismissed, through
                // ChangeViewByMessageClose.
                showDelayMessageBox(1, 144, 1);

            }
            else {
                gl.MessageAdd = string.Format("[{0}]", content);
                showDelayMessageBox(2, 15);
            }
        }
    }

    /// <summary>
    /// Toggles the help panel each time it is pressed.
    /// </summary>
    public void OnHelp() {
        gl.PlaySound_HelpButton();
        HelpFrame.SetActive(!HelpFrame.gameObject.activeSelf);
    }

    /// <summary>
    /// Shows the change-company button. If the AI company is already selected, it calls
    /// OnTouchChangeCompany; it then shows dialog 70 when gl exists and destroys this view in
    /// either case.
    /// </summary>
    void CloseCompetitorListWithCompanyChange() {
        SceneLoader.MainButtonMgr.button_change_company.gameObject.SetActive(true);

        if(gl != null)  {
            if(gl.CompanyIndex == (int)GameDefine.ePlaneOwnerType.AI) {
                SceneLoader.MainButtonMgr.OnTouchChangeCompany();
            }

            showMessageBox(1, 70);
            
        }

        StopCoroutine("Init");
        Destroy(gameObject.transform.parent.gameObject);
    }
}
