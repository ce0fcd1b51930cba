/*
 * Shows a two-tab panel: a scrolling list of game alarms and a paged, wrap-around carousel of
 * announcements, both filled from data held on gl. Start sets the localized labels, then DelayInit
 * runs InitData, initScrollList, updateScrollList, drawScrollList and InitView in that order,
 * because each step reads counts, sizes or pooled objects set by the steps before it. The alarm
 * list reuses a fixed pool of row objects while scrolling. Deleting alarms is a server request;
 * ResponseFromServer trims the local list and gl.Alarm together once the server confirms. While
 * gl.IsEndTurn is set, every alarm-list step returns early and only the notice tab can be shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using Etc.Classes.Lang;

/// <summary>
/// 알람 화면 스크립트(AlarmVC.cs)
/// </summary>
public class AlarmVC : NetworkObject
{

    // UI relevant variable

    // RectTransform of the main frame
	public RectTransform frame;

    /// <summary>
    /// Number of pooled alarm row objects; scrolling reuses them by taking data index modulo this
    /// count. InitView also uses it as the number of page-point slots it checks.
    /// </summary>
    private const int total_alarm_obj_num = 10;
    private const int total_notice_obj_num = 10;

    /// <summary>
    /// Built in Start from the "alarmvc_" table for the current gl.Language, and used only to fill
    /// the four label texts.
    /// </summary>
    private Lang lang_mgr;

    /// <summary>
    /// Removes any Animator left on the frame and puts the alpha and frame position back to the
    /// same resting values DelayInit uses, so the panel does not reappear mid-animation.
    /// </summary>
    void OnDisable()
    {
        if (frame.GetComponent<Animator>() != null)
        {
            Destroy(frame.GetComponent<Animator>());
        }
        GetComponent<CanvasGroup>().alpha = 1.0f;
        frame.anchoredPosition = new Vector2(0, -26.0f);

    }

    public void OnTouchTest()
    {

    }

    /// <summary>
    /// Go button when certain alarm click
    /// </summary>
    public void OnGoAlarm()
    {
        // The pressed button is a child of an alarm row, and that row's name is "alarm" plus the
        // data index set in updateScrollListItem, so "alarm7" parses to 7.
        gl.PlaySound_ClickButton();
        GameObject item = EventSystem.current.currentSelectedGameObject;
        int idx = int.Parse(item.gameObject.transform.parent.gameObject.name.Replace(alarm_pref_name, string.Empty));
        goAlarm(idx);
    }

    /// <summary>
    /// When certain alarm clicked, move according to alarm kind
    /// </summary>
    /// <param name="idx">Index.</param>
    public void goAlarm(int idx)
    {
        // The switch uses the alarm kind (msg_index copied into alarm_list), while arg values are
        // read from gl.Alarm at the same position; the two lists stay aligned because
        // ResponseFromServer removes from both at the same index. These cases match the kinds that
        // updateScrollListItem gives a visible go button.
        switch (alarm_list[idx].idx)
        {
            case 2: // Plane lifespan over
                Debug.Log("인덱스 " + idx + "번, 항공기 수명 끝 !");

                // arg[0] for this kind is the plane index, the same value InitData uses to look up
                // the plane name.
                gl.SelectedModelIndex = gl.Alarm[idx].arg[0];

                gl.SavePlaneListSortBy = 4;
                gl.SavePlaneListSortUp = true;

                // These three flags tell the detail view it was opened from an alarm, not from
                // plane selection or the full list.
                gl.IsPlaneListDetailFromAlarm = true;
                gl.IsPlaneDetailFromSelectPlanes = false;
                gl.IsAllPlaneDetail = false;

                Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneListDetailVC"));
                break;
            case 7: // Airport counter lack 
                Debug.Log("인덱스 " + idx + "번, 공항 카운터 부족");

                // For kinds 7 and 8, arg[0] is the city index and arg[1] the airport index within
                // that city, the same pair used for the AirportInfo lookup in InitData.
                gl.SelectedCityforAirport = gl.Alarm[idx].arg[0];
                gl.SelectedAirportforAirport = gl.Alarm[idx].arg[1];
                gl.IsAirportView = true;

                // The main scene is handed this object before the airport scene is switched on.
                SceneLoader.GameMainScene.SetGameMainObject(this.gameObject);
                SceneLoader.AirportScene.SetAirportObject(true);
                break;
            case 8: // Airport office lack 
                Debug.Log("인덱스 " + idx + "번, 공항 오피스 부족");

                gl.SelectedCityforAirport = gl.Alarm[idx].arg[0];
                gl.SelectedAirportforAirport = gl.Alarm[idx].arg[1];
                gl.IsAirportView = true;
                
                SceneLoader.GameMainScene.SetGameMainObject(this.gameObject);
                SceneLoader.AirportScene.SetAirportObject(true);
                break;
            case 10: // Pilot satisfaction low
                Debug.Log("인덱스 " + idx + "번, 급여 불만족");
				Instantiate(Resources.Load<GameObject>("SubView/Investment/HumanVC"));
                break;
            case 12: // Oil lack 
                Debug.Log("인덱스 " + idx + "번, 유류 모두 소진");
                Instantiate(Resources.Load<GameObject>("SubView/Investment/FuelTradeVC"));
                break;
            default:
                Debug.Log("미적용");
                break;
        }
    }
    public void OnDeleteAlarm()
    {
        gl.PlaySound_ClickButton();
        GameObject item = EventSystem.current.currentSelectedGameObject;
        int idx = int.Parse(item.gameObject.transform.parent.gameObject.name.Replace(alarm_pref_name, string.Empty));
        deleteAlarm(idx);
    }

    public void deleteAlarm(int idx)
    {
        Debug.Log("Alarm Delete "+idx);
        // Remembered so ResponseFromServer knows which entry to drop; removeAll uses -1 for "all".
        selected_alarm = idx;

        // Fields are joined with a backtick and a space: the alarm kind of that entry, the user
        // id, then the password.
        string message = gl.Alarm[selected_alarm].idx.ToString() + "` " + gl.UserID + "` " + gl.Passwd;
        request_idx = REQUEST.REMOVE_ALARM;
        
        RequestToServer("info/remove_alarm.php", message);
    }

    public void OnRemoveAll()
    {
        // Only opens a confirm box; the request is sent from closeMessageYes when message 53 is
        // confirmed.
        showMessageBox(3, 53);
    }

    public void removeAll()
    {
        selected_alarm = -1;

        // The -1 in the first field asks the server to remove every alarm, and selected_alarm is
        // set to -1 so the response clears both lists.
        string message = "-1` " + gl.UserID + "` " + gl.Passwd;
        request_idx = REQUEST.REMOVE_ALARM;
                
        RequestToServer("info/remove_alarm.php", message);
    }

    protected override void closeMessageYes()
    {
        base.closeMessageYes();
        // Several message boxes share this handler, so the message index selects the remove-all
        // confirmation.
        if (gl.MessageIndex == 53)
        {
            removeAll();
        }
    }

    /// <summary>
    /// One display row: alarm kind, formatted message and year-month label.
    /// </summary>
    private class alarm_unit
    {
        public int idx;
        public string msg;
        public string date;
    }
    /// <summary>
    /// One announcement: its text and the timestamp InitView compares with gl.CurrentTime to decide
    /// the new mark.
    /// </summary>
    private class notice_unit
    {
        public long time;
        public string msg;
    }

    /// <summary>
    /// Rebuilt by InitData; its order matches gl.Alarm so a row's data index is also its index in
    /// gl.Alarm.
    /// </summary>
    private List<alarm_unit> alarm_list;
    private List<notice_unit> notice_list;

    /// <summary>
    /// Datas of alarm and annoucement are loaded from gl(Global singleton class)
    /// </summary>
    public void InitData()
    {
        if (gl == null) // No log in state
            return;

        // Both tab sizes are captured from their current layout before SelectTab first swaps them,
        // so the on size must be what rt_tab[0] starts with.
        on_tab_size = rt_tab[0].sizeDelta;
        off_tab_size = rt_tab[1].sizeDelta;

        // Announcements are rebuilt on every call, including during an end turn; the alarm part
        // below is skipped in that case.
        notice_list = new List<notice_unit>();
        notice_item_num = gl.AnnounceNum;
        for (int i = 0; i < notice_item_num; i++)
        {
            notice_unit notice = new notice_unit();
            notice.msg = gl.AnnounceContent[i];
            notice.time = gl.AnnounceTime[i];
            notice_list.Add(notice);
        }

        if (gl.IsEndTurn)
            return;

        // The pool is created once, so calls from updateView reuse the row objects made by
        // initScrollList rather than dropping them.
        if (alarm_obj_list == null)
            alarm_obj_list = new List<GameObject>();
        alarm_list = new List<alarm_unit>();
        alarm_item_num = gl.AlarmNum;
        for (int i = 0; i < alarm_item_num; i++)
        {
            alarm_unit alarm = new alarm_unit();
            alarm.idx = gl.Alarm[i].msg_index;
            // A turn is counted in months from 1960: turn 25 gives year 1960 + 2 = 1962 and month
            // 25 % 12 + 1 = 2, shown as "1962. 02".
            alarm.date = string.Format("{0:#}. {1:00}", 1960 + gl.Alarm[i].turn / 12, (gl.Alarm[i].turn % 12) + 1);
            if (gl.Alarm[i].msg_index == 0 || gl.Alarm[i].msg_index == 1 || gl.Alarm[i].msg_index == 2 ||
                gl.Alarm[i].msg_index == 3 || gl.Alarm[i].msg_index == 4 || gl.Alarm[i].msg_index == 5 || gl.Alarm[i].msg_index == 6)
            { // Plane in-built(0, 1, 2, 3), used(4, 5, 6) 
                // Kinds 0 to 6 take one argument, the plane name found through arg[0].
                alarm.msg = string.Format(gl.AlarmContent[gl.Alarm[i].msg_index], gl.PlaneInfo[gl.Alarm[i].arg[0]].name);
            }
            else if (gl.Alarm[i].msg_index == 7 || gl.Alarm[i].msg_index == 8)
            { // City or Airport
                // Kinds 7 and 8 fill the airport name, its city name and that city's country name,
                // all reached from the arg[0], arg[1] pair.
                alarm.msg = string.Format(gl.AlarmContent[gl.Alarm[i].msg_index], gl.AirportInfo[gl.Alarm[i].arg[0], gl.Alarm[i].arg[1]].name, 
                    gl.City[gl.Alarm[i].arg[0]].name, gl.CountryName[gl.City[gl.Alarm[i].arg[0]].country]);
            }
            else if (gl.Alarm[i].msg_index == 10 || gl.Alarm[i].msg_index == 12)
            { // Pilot satisfaction, Oil consumtion
                alarm.msg = string.Format(gl.AlarmContent[gl.Alarm[i].msg_index]);
            }
            else if (gl.Alarm[i].msg_index == 13) // Plane arrived successly
            {
                // arg[0] packs two city indices as first * 1000 + second, so 12034 gives city 12
                // and city 34; arg[1] is the plane index.
                alarm.msg = string.Format(gl.AlarmContent[gl.Alarm[i].msg_index], 
                    gl.City[gl.Alarm[i].arg[0] / 1000].name, gl.City[gl.Alarm[i].arg[0] % 1000].name, gl.PlaneInfo[gl.Alarm[i].arg[1]].name);
            }
            else if (gl.Alarm[i].msg_index == 14) // Charger
            {
                // Same packing as kind 13, plus an amount in arg[2] formatted by
                // Currency.currencyL and prefixed with "$ ".
                alarm.msg = string.Format(gl.AlarmContent[gl.Alarm[i].msg_index], gl.City[gl.Alarm[i].arg[0] / 1000].name, gl.City[gl.Alarm[i].arg[0] % 1000].name, gl.PlaneInfo[gl.Alarm[i].arg[1]].name, "$ " + Currency.currencyL(gl.Alarm[i].arg[2]));
            }
            else if (gl.Alarm[i].msg_index == 15 || gl.Alarm[i].msg_index == 16) // My airport slot release (Counter, Office)
            {
                alarm.msg = string.Format(gl.AlarmContent[gl.Alarm[i].msg_index], gl.City[gl.Alarm[i].arg[0]].name, gl.AirportInfo[gl.Alarm[i].arg[0], gl.Alarm[i].arg[1]].name);
            }
            alarm_list.Add(alarm);
        }
    }

    /// <summary>
    /// Re-reads gl and refreshes the existing alarm rows in place; notice pages built by InitView
    /// are not recreated here.
    /// </summary>
    public void updateView()
    {
        // Alarm & Announce day & contents update
        InitData();
        updateScrollList();
        drawScrollList();
        // When game processing(with alarm message up), stay alarm record
        if (gl.IsEndTurn)
            SelectTab(1);
    }

    // Variables related with Scroll listview

private enum REQUEST
{
    REMOVE_ALARM = 0
}

    // Index of clcked tabbutton
    private int now_tab = -1;
    /// <summary>
    /// One-based position in the notice carousel: 1 to notice count are real pages, 0 and count + 1
    /// are the wrap-around copies.
    /// </summary>
    private int notice_index = 1;
    /// <summary>
    /// Index in alarm_list and gl.Alarm of the pending delete, or -1 when all alarms are being
    /// removed.
    /// </summary>
    private int selected_alarm = 0;

    // Pref object
    private string alarm_pref_name = "alarm";
    /// <summary>
    /// Real notice pages are named with this prefix and their index; the two wrap copies get
    /// "_prev" and "_next" suffixes.
    /// </summary>
    private string notice_pref_name = "notice";

    // UI rectTransform
    private RectTransform rt_alarm;
    private RectTransform rt_notice;

    // Etc boolean, variables
    private bool is_init = false;
    /// <summary>
    /// Sizes swapped between the two tab rects by SelectTab to show which tab is active.
    /// </summary>
    private Vector2 on_tab_size;
    private Vector2 off_tab_size;
    /// <summary>
    /// Cached counts; ResponseFromServer lowers alarm_item_num without calling InitData again.
    /// </summary>
    private int alarm_item_num;
    private int notice_item_num;
    private Coroutine co_focus;
    /// <summary>
    /// Last horizontal touch movement above the swipe threshold, or 0, set by OnValueChanged and
    /// read by OnEndDrag.
    /// </summary>
    private float delta_x;

    // GameObject
    public Transform panelAlarm;
    public Transform panelNotice;

    public Text alarmvcTitle;
    public Text alarmvcAlarmTab;
    public Text alarmvcNoticeTab;
    
    public Text alarmvcNoAlarm;

    public RectTransform[] rt_tab;
    public Button[] tabBtn;
    public Sprite[] tabImg;
    public Image[] tabIconImg;
    public Image[] tabNewMark;

    public GameObject noticeBg;

    public Text[] noMsg;
    /// <summary>
    /// Pool of row objects; the object in slot i shows data index main_idx where main_idx %
    /// total_alarm_obj_num == i.
    /// </summary>
    private List<GameObject> alarm_obj_list;

    // Alarm prefobj & layer
    public RectTransform alarmScrollLayer;
    public GameObject pref_alarm_item;
    /// <summary>
    /// Data index of the first row currently kept in the pool; rows start_main_idx to
    /// start_main_idx + 9 are the ones that can be filled.
    /// </summary>
    private int start_main_idx;
    /// <summary>
    /// Visible height of the alarm viewport, read once from the scroll layer's parent.
    /// </summary>
    private float scroll_view_height;

    // Notice scrollview container component
    public RectTransform noticeScrollLayer;

    // Notice prefobj & layer
    public GameObject pref_notice_item;

    // Pagepoint panel
    public RectTransform pagePanel;
    public Image[] pointImg;
    public Button preBtn;
    public Button nextBtn;

    // Pagepoint Color
    private Color off_icon_color = new Color(0.6f, 0.6f, 0.6f, 1.0f);
    private Color half_color = new Color(1, 1, 1, 0.5f);
    private Color full_color = new Color(1, 1, 1, 1);

    /// <summary>
    /// Tells ResponseFromServer which request the reply belongs to; removing alarms is the only
    /// kind.
    /// </summary>
    private REQUEST request_idx;

    void Start()
    {
        // gl is used here with no null check, unlike InitData and InitView, which return early
        // when it is null.
        this.lang_mgr = new Lang("language", "alarmvc_" + gl.Language.ToString());

        this.alarmvcTitle.text = this.lang_mgr.getString("title");
        this.alarmvcAlarmTab.text = this.lang_mgr.getString("tabalarm");
        this.alarmvcNoticeTab.text = this.lang_mgr.getString("tabnotice");
        this.alarmvcNoAlarm.text = this.lang_mgr.getString("noalarm");

        StartCoroutine(DelayInit());
    }

    IEnumerator DelayInit()
    {
        // The short wait delays layout reads such as the viewport height until after the first
        // frame.
        yield return new WaitForSeconds(0.01f);
        frame.anchoredPosition = new Vector2(0, -26.0f);

        InitData();
        initScrollList();
        updateScrollList();
        drawScrollList();
        InitView();

        // Initialization of tab, when notice or alarm is(are) new record(s)
        int start_tab = 0;
        // Both new or only notices new open the notice tab; only alarms new opens the alarm tab;
        // with neither new, an empty alarm list falls back to notices.
        if (gl.IsNewAlarm && gl.IsNewAnnounce)
            start_tab = 1;
        else if (gl.IsNewAlarm && !gl.IsNewAnnounce)
            start_tab = 0;
        else if (!gl.IsNewAlarm && gl.IsNewAnnounce)
            start_tab = 1;
        else if (alarm_item_num == 0) //When alarm record is empty, show notice
            start_tab = 1;
        // When game processing(with alarm message up), stay alarm record
        if (gl.IsEndTurn)
            start_tab = 1;

        // is_init is still false here, so this first tab selection plays no click sound.
        SelectTab(start_tab);
        is_init = true;
    }

    /// <summary>
    /// Initialiization of alarm record
    /// </summary>
    void initScrollList()
    {
        if (gl.IsEndTurn)
            return;

        start_main_idx = 0;
        // Content height is row height times alarm count, so 25 rows of 100 units make a 2500-unit
        // scroll area even though only ten objects exist.
        scroll_view_height = alarmScrollLayer.transform.parent.GetComponent<RectTransform>().rect.height;
        rt_alarm = pref_alarm_item.GetComponent<RectTransform>();
        alarmScrollLayer.sizeDelta = new Vector2(alarmScrollLayer.sizeDelta.x, rt_alarm.sizeDelta.y * alarm_item_num);
        for (int i = 0; i < total_alarm_obj_num; i++)
        {
            GameObject alarm = Instantiate(pref_alarm_item);
            AlarmItem item_component = alarm.GetComponent<AlarmItem>();

            // Every pooled row shares the same two handlers; which alarm was pressed is found
            // later from the row's name, not from the listener.
            item_component.deleteBtn.onClick.AddListener(() => OnDeleteAlarm());
            item_component.goBtn.onClick.AddListener(() => OnGoAlarm());
            alarm.transform.SetParent(alarmScrollLayer.transform);
            alarm.transform.localScale = Vector3.one;

            alarm_obj_list.Add(alarm);
        }

        if (alarm_item_num == 0)
            noMsg[0].gameObject.SetActive(true);
    }

    /// <summary>
    /// update alarm item and alarm scrollview layer
    /// </summary>
    void updateScrollList()
    {
        if (gl.IsEndTurn)
            return;

        // new alarm tab is exist, or not
        if (alarm_item_num == 0)
        {
            noMsg[0].gameObject.SetActive(true);
            tabNewMark[0].enabled = false;
        }
        else if (alarm_item_num > 0)
        {
            bool is_new = false;
            // An alarm counts as new when it was created on the previous turn, gl.TurnNum - 1.
            for (int i = 0; i < alarm_item_num; i++)
            {
                if (gl.Alarm[i].turn == gl.TurnNum - 1)
                    is_new = true;
            }
            tabNewMark[0].enabled = is_new;
        }

        for (int i = 0; i < total_alarm_obj_num; i++)
        {
            // With start_main_idx 3, data index 12 goes to slot 2 and data index 3 to slot 3, so
            // each slot keeps one data row.
            int main_idx = i + start_main_idx;
            int idx = main_idx % total_alarm_obj_num; // Value to left to share update function with drawScrollList()
            updateScrollListItem(idx, main_idx);
        }
        alarmScrollLayer.sizeDelta = new Vector2(alarmScrollLayer.sizeDelta.x, alarm_item_num * rt_alarm.sizeDelta.y);
    }

    /// <summary>
    /// update alarm item
    /// </summary>
    void updateScrollListItem(int idx, int main_idx)
    {
        if (gl.IsEndTurn)
            return;

        // Slots with no data behind them are hidden instead of removed, so they can be reused if
        // the list grows.
        if (main_idx < alarm_item_num)
        {
            alarm_obj_list[idx].SetActive(true);
            // This name is what OnGoAlarm, OnDeleteAlarm and drawScrollList parse back into the
            // data index.
            alarm_obj_list[idx].name = alarm_pref_name + main_idx;
            AlarmItem item_component = alarm_obj_list[idx].GetComponent<AlarmItem>();
            // The icon sprite is loaded by the alarm kind number, "Sprite/Alarm/alarm_" followed
            // by the kind.
            item_component.alarmIcon.sprite = Resources.Load<Sprite>("Sprite/Alarm/alarm_" + alarm_list[main_idx].idx);
            item_component.alarmMsg.text = alarm_list[main_idx].msg.ToString();
            item_component.alarmDate.text = alarm_list[main_idx].date.ToString();
            if (alarm_list[main_idx].idx == 2 || alarm_list[main_idx].idx == 7 || alarm_list[main_idx].idx == 8 ||
                alarm_list[main_idx].idx == 10 || alarm_list[main_idx].idx == 12)
            { // Plane lifespan(0, 4) over, Airport counter lack(1, 0), Airport office lack(1, 1), Pilot satisfaction low, Oil consumtion(50)
                item_component.goBtn.gameObject.SetActive(true);
            }
            else
                item_component.goBtn.gameObject.SetActive(false);
        }
        else
            alarm_obj_list[idx].SetActive(false);
    }

    /// <summary>
    /// update pivot of alarm item
    /// </summary>
    void drawScrollList()
    {
        if (gl.IsEndTurn)
            return;

        // Positions come from each object's name, so pool order doesn't matter; each row sits one
        // row height lower per data index.
        int idx = 0;
		foreach (GameObject item in alarm_obj_list)
        {
            if (idx < alarm_item_num)
            {
                int main_idx = int.Parse(item.name.Replace(alarm_pref_name, string.Empty));
                item.transform.localPosition = new Vector3(0.0f, -rt_alarm.sizeDelta.y * main_idx, 0.0f);
				idx++;
            }
            else
                return;
        }
    }

    /// <summary>
    /// Launched when alarm scroll is moved
    /// </summary>
    public void scrollViewDidScroll()
    {
        if (gl.IsEndTurn)
            return;

        // pos is the scroll offset shifted up by half the viewport height; both checks below
        // divide it by row height to get a row position.
        float pos = alarmScrollLayer.localPosition.y - scroll_view_height / 2;

        // 아래방향으로 갈때, 아래쪽 업데이트
        if (start_main_idx + total_alarm_obj_num < alarm_item_num)
        {
            // Recycles once the lower edge passes the middle of the last pooled row. With row
            // height 100, viewport 600 and start 0: pos 400 gives 1000 / 100 = 10 > 9.5, and
            // item_num = (int)(10 - 9.5) + 1 = 1 row.
            if ((pos + scroll_view_height) / rt_alarm.sizeDelta.y > start_main_idx + total_alarm_obj_num - 0.5f)
            {
                int item_num = (int)((pos + scroll_view_height) / rt_alarm.sizeDelta.y - (start_main_idx + total_alarm_obj_num - 0.5f)) + 1;
                for (int i = 0; i < item_num; i++)
                {
                    // The top slot, start_main_idx % 10, is refilled with data index
                    // start_main_idx + 10 before the start moves down by one.
                    updateScrollListItem(start_main_idx % total_alarm_obj_num, start_main_idx + total_alarm_obj_num);
                    start_main_idx++;

                    if (start_main_idx == alarm_item_num - 1)
                        break;
                }
                drawScrollList();
                return;
            }
        }

        // 위쪽 방향으로 갈때, 위쪽 업데이트
        if (start_main_idx > 0)
        {
            // Mirrors the downward case: once the top edge goes above the middle of the first
            // pooled row, rows are refilled from above.
            if (pos / rt_alarm.sizeDelta.y < start_main_idx + 0.5f)
            {
                int item_num = (int)(start_main_idx + 0.5f - pos / rt_alarm.sizeDelta.y) + 1;
                for (int i = 0; i < item_num; i++)
                {
                    start_main_idx--;
                    // Decrementing first means the slot refilled is the one that will show the new
                    // first row.
                    updateScrollListItem(start_main_idx % total_alarm_obj_num, start_main_idx);

                    if (start_main_idx == 0)
                        break;
                }
                drawScrollList();
            }
        }
    }

    /// <summary>
    /// Select alarm tab or announce tab
    /// </summary>
    /// <param name="tab_num">Tab number.</param>
    public void SelectTab(int tab_num)
    {
        // Selecting the current tab does nothing; the alarm tab is refused during an end turn
        // because its row pool was never built.
        if (now_tab == tab_num) return;
        if (tab_num == 0 && gl.IsEndTurn) return;

        // The click sound is skipped during DelayInit's first tab selection.
        if(is_init)
            gl.PlaySound_ClickButton();

        now_tab = tab_num;
        if (now_tab == 0) // Alarm Tab
        {
            noticeBg.SetActive(false);
            panelAlarm.gameObject.SetActive(true);
            panelNotice.gameObject.SetActive(false);

            // Sprite image
            tabBtn[0].image.sprite = tabImg[0];
            tabBtn[1].image.sprite = tabImg[1];

            // Icon image
            tabIconImg[0].color = full_color;
            tabIconImg[1].color = off_icon_color;

            // Tab button transition
            rt_tab[0].sizeDelta = on_tab_size;
            rt_tab[1].sizeDelta = off_tab_size;
            // The active tab is made non-interactable and loses its color tint, so it can't be
            // pressed again.
            tabBtn[0].transition = Selectable.Transition.None;
            tabBtn[1].transition = Selectable.Transition.ColorTint;
            tabBtn[0].interactable = false;
            tabBtn[1].interactable = true;

			// initializing alarm mark
			gl.IsNewAlarm = false;
        }
        else if (now_tab == 1) // Announce Tab
        {
            noticeBg.SetActive(true);

            panelAlarm.gameObject.SetActive(false);
            panelNotice.gameObject.SetActive(true);

            tabBtn[0].image.sprite = tabImg[1];
            tabBtn[1].image.sprite = tabImg[0];

            tabIconImg[0].color = off_icon_color;
            tabIconImg[1].color = full_color;

            // Tab button transition
            rt_tab[0].sizeDelta = off_tab_size;
            rt_tab[1].sizeDelta = on_tab_size;
            tabBtn[0].transition = Selectable.Transition.ColorTint;
            tabBtn[1].transition = Selectable.Transition.None;
            tabBtn[0].interactable = true;
            tabBtn[1].interactable = false;

            // The newest announcement time is stored so the new-announcement state can be checked
            // against it later.
            PlayerPrefs.SetString("ANNOUNCE_TIME", gl.AnnounceTime[0].ToString());
			gl.IsNewAnnounce = false;

            NoticeButtonUpdate();
        }
    }

    /// <summary>
    /// Initialization of announcement
    /// </summary>
    void InitView()
    {
        if (gl == null) // No log in state
            return;

        rt_notice = pref_notice_item.GetComponent<RectTransform>();
        // Width holds the notices plus one copy at each end; the layer is then moved left one page
        // so the first real notice sits in view.
        noticeScrollLayer.sizeDelta = new Vector2(rt_notice.sizeDelta.x * (notice_item_num + 2), noticeScrollLayer.rect.height);
        noticeScrollLayer.localPosition = new Vector2(noticeScrollLayer.localPosition.x - rt_notice.sizeDelta.x, noticeScrollLayer.localPosition.y);
        for (int i = 0; i < notice_item_num; i++)
        {
            GameObject notice = Instantiate(pref_notice_item);
            notice.transform.SetParent(noticeScrollLayer.transform);
            // Real notice i sits at page i + 1, leaving page 0 for the copy of the last notice.
            notice.transform.localPosition = new Vector3(rt_notice.localPosition.x + rt_notice.sizeDelta.x * (i + 1), rt_notice.localPosition.y, 0);
            notice.transform.localScale = Vector3.one;          
                
            notice.name = notice_pref_name + i;
            NoticeItem item_component = notice.GetComponent<NoticeItem>();
            item_component.noticeMsg.text = notice_list[i].msg;
            // A notice is marked new when getTimeInterval reports less than 24 * 60 * 60 between
            // its time and gl.CurrentTime.
            if (Etc.Classes.Date.DateFunc.getTimeInterval(notice_list[i].time, gl.CurrentTime) < 24 * 60 * 60)
                item_component.newMark.enabled = true;
            else
                item_component.newMark.enabled = false;
        }

        // For infinite scroll, prev, next notice page
        if (notice_item_num > 1)
        {
            // Prev notice
            GameObject notice = null;
            // Page 0 shows the last notice so paging left from the first notice shows the same
            // content before the jump back to the real page.
            notice = Instantiate(pref_notice_item);
            notice.transform.SetParent(noticeScrollLayer.transform);
            notice.transform.localPosition = new Vector3(rt_notice.localPosition.x + rt_notice.sizeDelta.x * 0, rt_notice.localPosition.y, 0);
            notice.transform.localScale = Vector3.one;
            notice.name = notice_pref_name + "_prev";
            NoticeItem item_component = notice.GetComponent<NoticeItem>();
            item_component.noticeMsg.text = notice_list[notice_item_num - 1].msg;
            if (Etc.Classes.Date.DateFunc.getTimeInterval(notice_list[notice_item_num - 1].time, gl.CurrentTime) < 24 * 60 * 60)
                item_component.newMark.enabled = true;
            else
                item_component.newMark.enabled = false;

            // Next notice
            notice = Instantiate(pref_notice_item);
            notice.transform.SetParent(noticeScrollLayer.transform);
            notice.transform.localPosition = new Vector3(rt_notice.localPosition.x + rt_notice.sizeDelta.x * (notice_item_num + 1), rt_notice.localPosition.y, 0);
            notice.transform.localScale = Vector3.one;
            notice.name = notice_pref_name + "_next";
            item_component = notice.GetComponent<NoticeItem>();
            item_component.noticeMsg.text = notice_list[0].msg;
            if (Etc.Classes.Date.DateFunc.getTimeInterval(notice_list[0].time, gl.CurrentTime) < 24 * 60 * 60)
                item_component.newMark.enabled = true;
            else
                item_component.newMark.enabled = false;
        }

        // Pagepoint panel resize
        pagePanel.sizeDelta = new Vector2(50.0f * notice_item_num, 50.0f);
        // Page points past the notice count are destroyed, leaving one 50-unit point per notice to
        // match the panel width above.
        for (int i = 0; i < total_alarm_obj_num; i++)
        {
            if (i < notice_item_num)
                continue;
            else
                Destroy(pointImg[i].transform.parent.gameObject);
        }

        if (notice_item_num == 0)
            noMsg[1].gameObject.SetActive(true);

        // New mark
        tabNewMark[0].enabled = gl.IsNewAlarm;
        tabNewMark[1].enabled = gl.IsNewAnnounce;
    }

    /// <summary>
    /// PagePoint & Button update
    /// </summary>
    public void NoticeButtonUpdate()
    {
        if (now_tab == 0) // Alarm view state 
        {

        }
        else if (now_tab == 1) // Announce view state
        {     
	        if (notice_item_num == 0)
	        {
	            SetGui.SetButtonDisable(preBtn);
	            SetGui.SetButtonDisable(nextBtn);
	        }
	        else
	        {
	            SetGui.SetButtonEnable(preBtn);
	            SetGui.SetButtonEnable(nextBtn);
	        }
	
	        for (int i = 0; i < notice_item_num; i++)
	        {
	            // notice_index is one-based, so index 1 lights point 0.
	            if (i == notice_index - 1)
	                pointImg[i].color = full_color;
	            else
	                pointImg[i].color = half_color;
	        }
	        // Prev notice
	        if (notice_index == 0)
	            pointImg[notice_item_num - 1].color = full_color;
	        // Next notice
	        if (notice_index == notice_item_num + 1)
	                pointImg[0].color = full_color; 
        }
    }

    /// <summary>
    /// Set the index of announcement
    /// </summary>
    /// <param name="index">Index.</param>
    public void SetNoticeIndex(int index)
    {
        Debug.Log("Notice Index is = " + index);

        // The points are updated at once; the movement follows through the coroutine.
        NoticeButtonUpdate();

        // Started by name so the Stop calls elsewhere, which also use the name, can cancel it.
        co_focus = StartCoroutine("ScrollLayerFocus", index);
    }

    /// <summary>
    /// Layer move to announcement idx
    /// </summary>
    /// <returns>The layer focus.</returns>
    /// <param name="index">Index.</param>
    IEnumerator ScrollLayerFocus(int index)
    {
        Debug.Log(noticeScrollLayer.localPosition.x + " -> " + (-rt_notice.sizeDelta.x / 2 - rt_notice.sizeDelta.x * index));
        // Position
        float gap = (-rt_notice.sizeDelta.x / 2 - rt_notice.sizeDelta.x * index) - noticeScrollLayer.localPosition.x;
        for (int i = 0; i < 5; i++)
        {
            // The y and z positions are reset to 0 on every step.
            noticeScrollLayer.localPosition = new Vector3(noticeScrollLayer.localPosition.x + gap / 5, 0, 0);

            yield return new WaitForSeconds(0.01f);
        }

        co_focus = null;
    }

    /// <summary>
    /// Return to previous announcement view
    /// </summary>
    public void OnTouchPre()
    {
        gl.PlaySound_NextButton();

        // A running slide is stopped first so two coroutines never move the layer at once.
        if (co_focus != null)
        {
            StopCoroutine("ScrollLayerFocus");
            co_focus = null;
        }

        // From the first notice the layer jumps left by count pages onto the copy of the first
        // notice, which looks the same, then slides one page to the real last notice.
        if (notice_index <= 1)
        {
            notice_index = notice_item_num;

            noticeScrollLayer.localPosition = new Vector2(noticeScrollLayer.localPosition.x - notice_index * rt_notice.sizeDelta.x, noticeScrollLayer.localPosition.y);
            SetNoticeIndex(notice_index);
        }
        else
        {
            notice_index--;
            SetNoticeIndex(notice_index);
        }
    }

    /// <summary>
    /// Go to next announcement view
    /// </summary>
    public void OnTouchNext()
    {
        gl.PlaySound_NextButton();

        if (co_focus != null)
        {
            StopCoroutine("ScrollLayerFocus");
            co_focus = null;
        }

        // From the last notice the layer jumps right by count pages onto the copy of the last
        // notice at page 0, then slides one page to the real first notice.
        if (notice_index >= notice_item_num)
        {
            notice_index = 1;

            noticeScrollLayer.localPosition = new Vector2(noticeScrollLayer.localPosition.x + notice_item_num * rt_notice.sizeDelta.x, noticeScrollLayer.localPosition.y);
            SetNoticeIndex(notice_index);
        }
        else
        {
            notice_index++;
            SetNoticeIndex(notice_index);
        }
    }

    /// <summary>
    /// Launched when announce scroll is end draging
    /// </summary>
    public void OnEndDrag()
    {
        if (co_focus != null)
        {
            StopCoroutine("ScrollLayerFocus");
            co_focus = null;
        }

        // The page under the layer is the truncated number of pages scrolled, and remain_x is how
        // far into the next page it is: x -1000 with 600-unit pages gives index 1 and remain 400.
        notice_index = (int) (noticeScrollLayer.localPosition.x / rt_notice.sizeDelta.x * -1);
        float remain_x = noticeScrollLayer.localPosition.x * -1 - notice_index * rt_notice.sizeDelta.x;

        // A strong positive swipe with less than half a page of remainder steps back one page,
        // wrapping from 0 to the last real page.
        if (delta_x > 50.0f)
        {
            if (remain_x < rt_notice.sizeDelta.x / 2)
            {
                notice_index--;
                if (notice_index == 0)
                {
                    notice_index = notice_item_num;
                    noticeScrollLayer.localPosition = new Vector2(noticeScrollLayer.localPosition.x - notice_index * rt_notice.sizeDelta.x, noticeScrollLayer.localPosition.y);
                }
                SetNoticeIndex(notice_index);
                return;
            }
        }
        else if (delta_x < -50.0f)
        {
            // A strong negative swipe with more than half a page of remainder steps forward,
            // wrapping from count + 1 to page 1.
            if (remain_x > rt_notice.sizeDelta.x / 2)
            {
                notice_index++;
                if (notice_index == notice_item_num + 1)
                {
                    notice_index = 1;
                    noticeScrollLayer.localPosition = new Vector2(noticeScrollLayer.localPosition.x + notice_item_num * rt_notice.sizeDelta.x, noticeScrollLayer.localPosition.y);
                }
                SetNoticeIndex(notice_index);
                return;
            }
        }

        // Without a strong swipe the layer settles on the truncated page, moving off either copy
        // onto its matching real page first.
        if (notice_index == 0)
        {
            notice_index = notice_item_num;
            noticeScrollLayer.localPosition = new Vector2(noticeScrollLayer.localPosition.x - notice_index * rt_notice.sizeDelta.x, noticeScrollLayer.localPosition.y);
        }
        else if (notice_index == notice_item_num + 1)
        {
            notice_index = 1;
            noticeScrollLayer.localPosition = new Vector2(noticeScrollLayer.localPosition.x + notice_item_num * rt_notice.sizeDelta.x, noticeScrollLayer.localPosition.y);
        }
        SetNoticeIndex(notice_index);
    }

    /// <summary>
    /// Go to selected announcment
    /// </summary>
    /// <param name="index">Index.</param>
    public void OnTouchPoint(int index)
    {
        gl.PlaySound_ClickButton();

        Debug.Log("Point " + index + " Click ! ");

        if (co_focus != null)
        {
            StopCoroutine("ScrollLayerFocus");
            co_focus = null;
        }

        // Point buttons pass a zero-based index, while notice_index is one-based.
        notice_index = index + 1;
        SetNoticeIndex(notice_index);
    }

    // Measure delta x value of announcement swipe
    public void OnValueChanged()
    {
        if (gl == null) // No log in state
            return;

        // Calculation of delta, notice
        if (now_tab == 0)
        {

        }
        else if (now_tab == 1)
        {
            // Calculation of swipe gap
            if (Input.touchCount > 0)
            {
                // Only a single-frame move of more than 50 units either way counts as a swipe;
                // anything smaller resets delta_x to 0 so OnEndDrag just snaps to the nearest
                // page.
                if (Input.GetTouch(0).deltaPosition.x < -50.0f || Input.GetTouch(0).deltaPosition.x > 50.0f)
                {
                    delta_x = Input.GetTouch(0).deltaPosition.x;
                    Debug.Log("Delta_x = " + delta_x);
                    return;
                }
            }
            delta_x = 0.0f;
        }
    }

    /// <summary>
    /// Tips page open
    /// </summary>
    public void OnTips()
    {
        string url = "http://manual.example:8081/Tips/ato_manual_";
        // Language codes 1, 4, 5 and 6 pick their own page suffix; every other code gets the "en"
        // page.
        if (gl.Language == 1)
            url += "ko";
        else if (gl.Language == 4)
            url += "cht";
        else if (gl.Language == 5)
            url += "jp";
        else if (gl.Language == 6)
            url += "chs";
        else
            url += "en";
        url += ".html";
        GameObject gameManager = GameObject.FindWithTag("GameManager");
        // The URL is passed by message to the object tagged "GameManager"; with no such object or
        // receiver, nothing happens.
        if (gameManager != null)
            gameManager.SendMessage("openURL", url, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// When alarm close
    /// </summary>
    public void OnTouchClose()
    {
		// The new-alarm mark elsewhere is refreshed before this panel is destroyed, after
		// SelectTab may have cleared gl.IsNewAlarm.
		SceneLoader.MoneyVCmgr.UpdateNewAlarmMark();

        gl.PlaySound_ClosingPage();
        Destroy(this.gameObject);
    }

    protected override void ResponseFromServer(string content)
    {
        if (request_idx == REQUEST.REMOVE_ALARM)
        {
            // Any reply other than "remove_alarm_ok" is shown in brackets in message box 15, and
            // the lists stay unchanged.
            if (content.Equals("remove_alarm_ok"))
            {
                if (selected_alarm == -1)
                {
                    alarm_list.Clear();
                    alarm_item_num = 0;

                    gl.Alarm.Clear();
                    gl.AlarmNum = 0;
                }
                else
                {
                    // The same position is removed from alarm_list and gl.Alarm, keeping row data
                    // index and gl.Alarm index equal for later go and delete actions.
                    alarm_list.RemoveAt(selected_alarm);
                    alarm_item_num--;

                    gl.Alarm.RemoveAt(selected_alarm);
                    gl.AlarmNum--;
                }
                // Rows are refilled and repositioned from the shortened list; slots past the new
                // count are hidden.
                updateScrollList();
                drawScrollList();
            }
            else
            {
                gl.MessageAdd = string.Format("[{0}]", content);
                showMessageBox(2, 15);
            }
        }
    }
}
