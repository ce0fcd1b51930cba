/*
 * Runs the alliance management screen: it fills localized column headers, shows the current
 * alliance's name, logo and option state, and enables the master-only buttons. Member rows call
 * AcceptMember, BanMember, ViewOtherCompany and MailToMember, which store the chosen row index and
 * either open a confirmation box or send a request directly. closeMessageYes and closeMessageNo
 * pick a server request by gl.MessageIndex and set request_idx before sending it.
 * ResponseFromServer uses request_idx to decide how to read the reply and updates shared state in
 * gl before it refreshes or closes the screen. request_idx and selected_member_index are single
 * fields, so each reply is read against whichever request and row were stored last.
 */
using UnityEngine;

using System;
using System.Text.RegularExpressions;
using System.Globalization;

using UnityEngine.UI;

using Etc.Classes.Lang;

/// <summary>
/// The screen is destroyed by OnTouchBack, which CloseAllianceManageWithCompanyChange and the
/// message-close handler also reach.
/// </summary>
public class AllianceManage : NetworkObject {

    public Image alliance_logo;
    public Text alliance_name;
    public Button button_withdraw;

    public Button button_config;
    public Button button_option0;
    public Sprite[] sprite_option0;

    public RectTransform[] language_rect;
    public Text[] language_label;

    public AllianceManageScrollView scroll_view;

    /// <summary>
    /// OnTouchConfig flips this flag, and it is true while ban buttons are shown on member rows.
    /// </summary>
    private bool is_config_pressed;
    public bool isConfigPressed
    {
        get { return is_config_pressed; }
        set { is_config_pressed = value; }
    }
    /// <summary>
    /// Position of the user's alliance in gl.Alliance, resolved from gl.AllianceIdx. It stays -1
    /// until UpdateView or a touch handler sets it, and OnTouchOption0 ignores taps while it is -1.
    /// </summary>
    private int alliance_array_index = -1;
    /// <summary>
    /// Row index into gl.AllianceMember set by the last row action. The confirm callbacks and the
    /// response handler read it later, so it must still point at the same member when the reply
    /// arrives.
    /// </summary>
    private int selected_member_index = -1;

    /// <summary>
    /// Marks which request is in flight. It is assigned just before each RequestToServer call so
    /// that ResponseFromServer knows which success token and parsing to expect.
    /// </summary>
    private enum REQUEST
    {
        SET_ALLIANCE_OPTION = 0,
        APPROVE_ALLIANCE_NEW_MEMBER,
        DENY_ALLIANCE_NEW_MEMBER,
        REMOVE_JOIN_MESSAGE,
        BAN_ALLIANCE_MEMBER,
        WITHDRAW_ALLIANCE,
        CLOSE_ALLIANCE,
        GET_OTHER_COMPANY_DATA,
    }
    private REQUEST request_idx;

    // Use this for initialization
    void Start () {
        // Headers are sized first, and then the alliance data fills the view.
        UpdateText();
        UpdateView();
    }
	
	void UpdateText () {
        if (gl == null) return;
        // The string table name combines a prefix with the current language, such as "alliance_"
        // followed by gl.Language.
        Lang language = new Lang("language", string.Format("alliance_{0}", gl.Language));
        language_label[0].text = language.getString("company");
        language_label[1].text = language.getString("nickname");
        language_label[2].text = language.getString("rank");
        language_label[3].text = language.getString("value");
        language_label[4].text = language.getString("passenger");
        language_label[5].text = language.getString("cargo");
        language_label[6].text = language.getString("allowtoopen");
        // Each header width is the label's preferred width plus 20, clamped to the range 0 to 180.
        // For example, a width of 100 gives 120, and a width of 200 gives 180. The loop runs to
        // language_rect.Length but also indexes language_label, so language_label needs at least
        // as many entries.
        for (int i = 0; i < language_rect.Length; i++)
            language_rect[i].sizeDelta = new Vector2(Mathf.Clamp(language_label[i].preferredWidth + 20f, 0f, 180f), language_rect[i].rect.height);
    }

    void UpdateView()
    {
        if (gl == null) return;

        // The index is looked up again from gl.AllianceIdx on every refresh rather than reusing
        // the stored value.
        alliance_array_index = gl.getAllianceArrayIndex(gl.AllianceIdx);
        int logo_index = gl.Alliance[alliance_array_index].logo_idx;

        alliance_name.text = gl.Alliance[alliance_array_index].name;
        alliance_logo.sprite = Resources.Load<Sprite>(string.Format("Sprite/Logo/logo_alliance_{0}", logo_index));
        // An option[0] value of exactly 1 selects the second sprite, and any other value selects
        // the first.
        if (gl.Alliance[alliance_array_index].option[0] == 1)
            button_option0.image.sprite = sprite_option0[1];
        else
            button_option0.image.sprite = sprite_option0[0];

        // A master gets the option and config buttons, and can withdraw only while member_num is 1
        // or less. For example, with 3 members the withdraw button is disabled. A non-master can
        // only withdraw.
        if (IsMaster(alliance_array_index))
        {
            SetGui.SetButton(button_option0, true);
            SetGui.SetButton(button_config, true);
            if (gl.Alliance[alliance_array_index].member_num > 1)
                SetGui.SetButton(button_withdraw, false);
            else
                SetGui.SetButton(button_withdraw, true);
        }
        else
        {
            SetGui.SetButton(button_option0, false);
            SetGui.SetButton(button_config, false);
            SetGui.SetButton(button_withdraw, true);
        }
    }

    /// <summary>
    /// The user is the master when the alliance's master_id equals gl.UserIDNum[0]. When gl is null
    /// the method reports true.
    /// </summary>
    bool IsMaster(int alliance_array_idx)
    {
        if (gl == null) return true;
        if (gl.Alliance[alliance_array_idx].master_id == gl.UserIDNum[0]) return true;
        else return false;
    }

    /// <summary>
    /// Only a member whose alliance_id is negative gets confirmation box 131, and a successful
    /// approval later negates that value to positive. For any other member the index is stored but
    /// no box appears.
    /// </summary>
    public void AcceptMember(int idx)
    {
        if (gl == null) return;
        selected_member_index = idx;
        Debug.Log(gl.AllianceMember[selected_member_index].company_name + " Ready to accept");

        if (gl.AllianceMember[idx].alliance_id < 0)
            showMessageBox(3, 131);
    }

    /// <summary>
    /// Only a member with a positive alliance_id gets the ban confirmation box 166, which leads to
    /// the ban request in closeMessageYes.
    /// </summary>
    public void BanMember(int idx)
    {
        if (gl == null) return;
        selected_member_index = idx;
        Debug.Log(gl.AllianceMember[selected_member_index].company_name + " Ready to Ban");

        if (gl.AllianceMember[idx].alliance_id > 0)
            showMessageBox(3, 166);
    }

    /// <summary>
    /// The request is sent with no confirmation box. The member's company name is written into slot
    /// 1 of gl.CompanyName before sending. Request fields are joined with "` ", the same separator
    /// used to split the reply.
    /// </summary>
    public void ViewOtherCompany(int idx)
    {
        if (gl == null) return;
        selected_member_index = idx;
        gl.CompanyName[1] = gl.AllianceMember[selected_member_index].company_name;

        string param = gl.CompanyName[1] + "` " + gl.UserID + "` " + gl.Passwd;
        request_idx = REQUEST.GET_OTHER_COMPANY_DATA;
        RequestToServer("info/get_other_company_data_1.php", param);
    }

    /// <summary>
    /// The nickname and the string "1" are passed to the new send-message view through
    /// SendMessage("SetMessageInfo").
    /// </summary>
    public void MailToMember(int idx)
    {
        if (gl == null) return;
        gl.PlaySound_OpeningSubMenu();
        GameObject messageVC = Instantiate(Resources.Load<GameObject>("SubView/Message/SendMessageVC"));
        string[] msgArray = { gl.AllianceMember[idx].nick_name, (1).ToString() };
        messageVC.SendMessage("SetMessageInfo", msgArray);
    }

    /// <summary>
    /// The scroll view reloads the member rows, so the lists there pick up local changes made by
    /// the response handlers.
    /// </summary>
    void requestAllianceMemberData()
    {
        scroll_view.requestAllianceMemberData();
    }

    /// <summary>
    /// A non-master hears the click but nothing toggles. Each row's GameObject name is parsed as
    /// its member index. When the flag turns on, a ban button appears only for a member with a
    /// positive alliance_id who is not the user. When the flag turns off, every row's ban button is
    /// hidden.
    /// </summary>
    public void OnTouchConfig()
    {
        if (gl == null) return;
        gl.PlaySound_ClickButton();
        alliance_array_index = gl.getAllianceArrayIndex(gl.AllianceIdx);
        if (!IsMaster(alliance_array_index)) return;
        isConfigPressed = !isConfigPressed;

        if (isConfigPressed)
        {
            for (int i = 0; i < scroll_view.unit_list.Count; i++)
            {
                int idx = int.Parse(scroll_view.unit_list[i].name);

                if (gl != null)
                {
                    AllianceManageContentPointer pointer = scroll_view.unit_list[i].GetComponent<AllianceManageContentPointer>();
                    if(gl.AllianceMember[idx].alliance_id > 0 && gl.AllianceMember[idx].idx != gl.UserIDNum[0])
                        pointer.ban_button.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            for (int i = 0; i < scroll_view.unit_list.Count; i++)
            {
                AllianceManageContentPointer pointer = scroll_view.unit_list[i].GetComponent<AllianceManageContentPointer>();
                pointer.ban_button.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A master confirms through box 132, which leads to close_alliance. Other members confirm
    /// through box 130, which leads to join_alliance with a 0 flag.
    /// </summary>
    public void OnTouchWithdraw()
    {
        if (gl == null) return;
        alliance_array_index = gl.getAllianceArrayIndex(gl.AllianceIdx);
        if (IsMaster(alliance_array_index))
            showMessageBox(3, 132);
        else
            showMessageBox(3, 130);
    }

    /// <summary>
    /// option[1] holds a turn number. Once gl.TurnNum reaches it, box 158 offers to toggle the
    /// option. Before that, only an information box is shown.
    /// </summary>
    public void OnTouchOption0()
    {
        if (alliance_array_index == -1) return;

        if (gl.TurnNum >= gl.Alliance[alliance_array_index].option[1])
            showMessageBox(3, 158);
        else
            showMessageBox(2, 159);
    }

    public void OnTouchBack()
    {
        if (gl != null) gl.PlaySound_ClosingPage();
        Destroy(gameObject);
    }

    /// <summary>
    /// The base handler runs first, and then the message index that was answered selects the
    /// request. For 131, approval sends the nickname with flag 1. For 130, the user's own
    /// alliance_id is sent with flag 0.
    /// </summary>
    protected override void closeMessageYes()
    {
        base.closeMessageYes();
        if (gl.MessageIndex == 131)
        {
            string param = gl.AllianceMember[selected_member_index].nick_name.ToString() + "` 1` " + gl.UserID
                + "` " + gl.Passwd;
            request_idx = REQUEST.APPROVE_ALLIANCE_NEW_MEMBER;
            RequestToServer("alliance/approve_alliance_new_member.php", param);
        }
        else if (gl.MessageIndex == 130)
        {
            string param = gl.User.alliance_id + "` 0` " + gl.UserID + "` " + gl.Passwd;
            request_idx = REQUEST.WITHDRAW_ALLIANCE;
            RequestToServer("alliance/join_alliance.php", param);
        }
        else if (gl.MessageIndex == 132)
        {
            string param = gl.UserID + "` " + gl.Passwd;
            request_idx = REQUEST.CLOSE_ALLIANCE;
            RequestToServer("alliance/close_alliance.php", param);
        }
        else if (gl.MessageIndex == 166)
        {
            string param = gl.AllianceMember[selected_member_index].idx.ToString() + "` " + gl.UserID + "` " + gl.Passwd;
            request_idx = REQUEST.BAN_ALLIANCE_MEMBER;
            RequestToServer("alliance/ban_alliance_member.php", param);
        }
        else if (gl.MessageIndex == 158)
        {
            int[] option_arr = new int[3];
            // Subtracting from 1 toggles the option, so 0 becomes 1 and 1 becomes 0. The next
            // allowed turn is 60 turns ahead; for example, turn 100 gives 160. The third value is
            // always 0.
            option_arr[0] = 1 - gl.Alliance[alliance_array_index].option[0];
            option_arr[1] = gl.TurnNum + 60;
            option_arr[2] = 0;
            string param = option_arr[0].ToString() + "` " + option_arr[1].ToString()
                + "` " + option_arr[2].ToString() + "` " + gl.UserID + "` " + gl.Passwd;
            request_idx = REQUEST.SET_ALLIANCE_OPTION;
            RequestToServer("alliance/set_alliance_option.php", param);
        }
    }

    /// <summary>
    /// Only box 131 reacts to "No". It sends the same approve endpoint with flag 0 to reject the
    /// applicant.
    /// </summary>
    protected override void closeMessageNo()
    {
        base.closeMessageNo();
        if (gl.MessageIndex == 131)
        {
            string param = gl.AllianceMember[selected_member_index].nick_name + "` 0` " + gl.UserID
                + "` " + gl.Passwd;
            request_idx = REQUEST.DENY_ALLIANCE_NEW_MEMBER;
            RequestToServer("alliance/approve_alliance_new_member.php", param);
        }
    }

    /// <summary>
    /// Boxes 136 and 138 are shown after a successful withdraw or close, and dismissing either one
    /// destroys this screen.
    /// </summary>
    protected override void ChangeViewByMessageClose()
    {
        base.ChangeViewByMessageClose();
        if (gl.MessageIndex == 136 || gl.MessageIndex == 138)
            Destroy(gameObject);
    }

    /// <summary>
    /// Each branch compares the reply with one exact success token. Any other reply is wrapped in
    /// brackets into gl.MessageAdd and shown with box 15.
    /// </summary>
    protected override void ResponseFromServer(string content)
    {
        if (request_idx == REQUEST.SET_ALLIANCE_OPTION)
        {
            if (content.Equals("set_alliance_option_ok"))
            {
                // The local option data is updated with the same values that were sent, so the
                // view matches the server without a reload.
                gl.Alliance[alliance_array_index].option[0] = 1 - gl.Alliance[alliance_array_index].option[0];
                gl.Alliance[alliance_array_index].option[1] = gl.TurnNum + 60;
                requestAllianceMemberData();
                UpdateView();
            }
            else
            {
                gl.MessageAdd = string.Format("[{0}]", content);
                showMessageBox(2, 15);
            }
        }
        else if (request_idx == REQUEST.APPROVE_ALLIANCE_NEW_MEMBER)
        {
            if (content.Equals("approve_alliance_new_member_ok"))
            {
                // Negating a pending member's negative alliance_id makes it positive; for example,
                // -5 becomes 5. The member can then be banned and is no longer offered for
                // acceptance.
                gl.AllianceMember[selected_member_index].alliance_id *= -1;
                showDelayMessageBox(2, 137);
                requestAllianceMemberData();
                UpdateView();
            }
            else
            {
                gl.MessageAdd = string.Format("[{0}]", content);
                showMessageBox(2, 15);
            }
        }
        else if (request_idx == REQUEST.DENY_ALLIANCE_NEW_MEMBER)
        {
            // Denial goes through the approve endpoint, so its success token is the same string.
            if (content.Equals("approve_alliance_new_member_ok"))
            {
                showDelayMessageBox(2, 139);
                requestAllianceMemberData();
                UpdateView();
            }
            else
            {
                gl.MessageAdd = string.Format("[{0}]", content);
                showMessageBox(2, 15);
            }
        }
        else if (request_idx == REQUEST.WITHDRAW_ALLIANCE)
        {
            if (content.Equals("join_alliance_ok"))
            {
                // member_num is read before it is decremented below. The 20 credit is granted when
                // the alliance had fewer than 4 members or when the user's own alliance_id is
                // negative.
                if (gl.Alliance[alliance_array_index].member_num < 4 || gl.User.alliance_id < 0)
                {
                    gl.Credit += 20;
                    UpdateMoneyView();
                }

                // The first pass adjusts route counts and must read cs before cs is reset. Routes
                // with cs 2 or 4 and a positive schedule remove one company from RouteSumOrg in
                // both directions for their classify. Routes with cs 4 also do this in
                // RouteSum[0]. If the reset ran first, cs 4 routes would already be 0 and would
                // skip these decrements.
                for (int i = 0; i < gl.RouteNum[0]; i++)
                {
                    if (gl.Route[0, i].cs == 2 || gl.Route[0, i].cs == 4)
                    {
                        if (gl.Route[0, i].schedule > 0)
                        {
                            gl.RouteSumOrg[gl.Route[0, i].city[0], gl.Route[0, i].city[1]].company_num[gl.Route[0, i].classify]--;
                            gl.RouteSumOrg[gl.Route[0, i].city[1], gl.Route[0, i].city[0]].company_num[gl.Route[0, i].classify]--;
                            if (gl.Route[0, i].cs == 4)
                            {
                                gl.RouteSum[0, gl.Route[0, i].city[0], gl.Route[0, i].city[1]].company_num[gl.Route[0, i].classify]--;
                                gl.RouteSum[0, gl.Route[0, i].city[1], gl.Route[0, i].city[0]].company_num[gl.Route[0, i].classify]--;
                            }
                        }
                    }

                    if (gl.Route[0, i].cs == 3 || gl.Route[0, i].cs == 4)
                    {
                        gl.Route[0, i].cs = 0;
                        gl.Route[0, i].cs_route_idx = 0;
                        gl.Route[0, i].cs_user_idx = 0;
                    }
                }

                // The second pass deletes cs 1 and cs 2 routes by shifting later entries down one
                // place. r is not advanced after a deletion, so the shifted-in route is checked
                // too. For example, cs values [1,0,2] become [0,2] with r still at 0, and then
                // [0].
                int r = 0;
                while (r < gl.RouteNum[0])
                {
                    if (gl.Route[0, r].cs == 1 || gl.Route[0, r].cs == 2)
                    {
                        for (int j = r; j < gl.RouteNum[0] - 1; j++)
                        {
                            gl.CopyRouteData(j, j + 1);
                            gl.CopyRoutePreData(j, j + 1);
                        }
                        gl.RouteNum[0]--;
                    }
                    else
                        r++;
                }

                // The local counters are cleared before the redraw. Box 136 is then shown, and
                // closing it destroys the screen.
                gl.Alliance[alliance_array_index].member_num--;
                gl.AllianceMemberNum--;
                gl.IsNewAllianceMail = false;
                gl.User.alliance_id = 0;
                SceneLoader.Pmgr.ReDrawCurve();
                showDelayMessageBox(1, 136, 1);
            }
            else
            {
                gl.MessageAdd = string.Format("[{0}]", content);
                showDelayMessageBox(2, 15);
            }
        }
        else if (request_idx == REQUEST.CLOSE_ALLIANCE)
        {
            // The user's alliance link is cleared, and the 40 credit is added and shown before the
            // final box 138.
            if (content.Equals("close_alliance_ok"))
            {
                gl.User.alliance_id = 0;
                gl.Credit += 40;
                gl.IsNewAllianceMail = false;
                UpdateMoneyView();
                showDelayMessageBox(1, 138, 1);
            }
            else
            {
                gl.MessageAdd = string.Format("[{0}]", content);
                showDelayMessageBox(2, 15);
            }
        }
        else if (request_idx == REQUEST.BAN_ALLIANCE_MEMBER)
        {
            if (content.Equals("ban_alliance_member_ok"))
            {
                // These are the same two route passes as in withdrawal, limited to routes whose
                // cs_user_idx matches the banned member. They must run before the member list is
                // shifted, because they read gl.AllianceMember[selected_member_index], which
                // afterwards holds the next member.
                for (int i = 0; i < gl.RouteNum[0]; i++)
                {
                    if ((gl.Route[0, i].cs == 2 || gl.Route[0, i].cs == 4) && gl.Route[0, i].cs_user_idx == gl.AllianceMember[selected_member_index].idx)
                    {
                        if (gl.Route[0, i].schedule > 0)
                        {
                            gl.RouteSumOrg[gl.Route[0, i].city[0], gl.Route[0, i].city[1]].company_num[gl.Route[0, i].classify]--;
                            gl.RouteSumOrg[gl.Route[0, i].city[1], gl.Route[0, i].city[0]].company_num[gl.Route[0, i].classify]--;
                            if (gl.Route[0, i].cs == 4)
                            {
                                gl.RouteSum[0, gl.Route[0, i].city[0], gl.Route[0, i].city[1]].company_num[gl.Route[0, i].classify]--;
                                gl.RouteSum[0, gl.Route[0, i].city[1], gl.Route[0, i].city[0]].company_num[gl.Route[0, i].classify]--;
                            }
                        }
                    }

                    if (gl.Route[0, i].cs_user_idx == gl.AllianceMember[selected_member_index].idx)
                    {
                        if (gl.Route[0, i].cs == 3 || gl.Route[0, i].cs == 4)
                        {
                            gl.Route[0, i].cs = 0;
                            gl.Route[0, i].cs_route_idx = 0;
                            gl.Route[0, i].cs_user_idx = 0;
                        }
                    }
                }

                // continue skips r++, so the entry that moves into slot r after a deletion is
                // checked as well.
                int r = 0;
                while (r < gl.RouteNum[0])
                {
                    if (gl.Route[0, r].cs_user_idx == gl.AllianceMember[selected_member_index].idx)
                    {
                        if (gl.Route[0, r].cs == 1 || gl.Route[0, r].cs == 2)
                        {
                            for (int j = r; j < gl.RouteNum[0] - 1; j++)
                            {
                                gl.CopyRouteData(j, j + 1);
                                gl.CopyRoutePreData(j, j + 1);
                            }
                            gl.RouteNum[0]--;
                            continue;
                        }
                    }
                    r++;
                }

                // Later members are moved down one slot, field by field, to close the gap. Only
                // the listed fields are copied, and the last slot is left as it was but falls
                // outside the decremented AllianceMemberNum.
                for (int i = selected_member_index; i < gl.AllianceMemberNum - 1; i++)
                {
                    gl.AllianceMember[i].idx = gl.AllianceMember[i + 1].idx;
                    gl.AllianceMember[i].company_name = gl.AllianceMember[i + 1].company_name;
                    gl.AllianceMember[i].nick_name = gl.AllianceMember[i + 1].nick_name;
                    gl.AllianceMember[i].rank = gl.AllianceMember[i + 1].rank;
                    gl.AllianceMember[i].value = gl.AllianceMember[i + 1].value;
                    gl.AllianceMember[i].alliance_id = gl.AllianceMember[i + 1].alliance_id;
                    gl.AllianceMember[i].passenger = gl.AllianceMember[i + 1].passenger;
                    gl.AllianceMember[i].cargo = gl.AllianceMember[i + 1].cargo;
                }

                gl.Alliance[alliance_array_index].member_num--;
                gl.AllianceMemberNum--;
                requestAllianceMemberData();
                UpdateView();

                SceneLoader.Pmgr.ReDrawCurve();
                showDelayMessageBox(1, 167);
            }
            else
            {
                gl.MessageAdd = string.Format("[{0}]", content);
                showDelayMessageBox(2, 15);
            }
        }
        else if (request_idx == REQUEST.GET_OTHER_COMPANY_DATA)
        {
            // The reply is split on "` ", and its last token must be the success token. Fields are
            // read strictly in order through idx++, so each count below sets how many tokens the
            // next loop takes, and the order must match the sender's.
            int idx = 0;
            string[] contentArray = Regex.Split(content, "` ");
            if (contentArray[contentArray.Length - 1].Equals("get_other_company_data_ok"))
            {
                gl.UserIDNum[1] = int.Parse(contentArray[idx++]);
                gl.CompanyValue[1] = long.Parse(contentArray[idx++]);
                gl.OtherUser.level = int.Parse(contentArray[idx++]);
                gl.OtherUser.rank = int.Parse(contentArray[idx++]);
                gl.CompanyLogoIndex[1] = int.Parse(contentArray[idx++]);
                gl.MainCity[1] = int.Parse(contentArray[idx++]);
                for (int j = 0; j < 8; j++)
                {
                    // Each packed integer is split into three components, from the low byte to the
                    // high byte. For example, 197121 gives 1, 2 and 3.
                    int tmpColor = int.Parse(contentArray[idx++]);
                    gl.CompanyPlaneColor[1, j, 0] = tmpColor % 256;
                    gl.CompanyPlaneColor[1, j, 1] = (tmpColor / 256) % 256;
                    gl.CompanyPlaneColor[1, j, 2] = (tmpColor / 65536) % 256;
                }
                for (int j = 0; j < 6; j++)
                    gl.NameValue[1, j] = float.Parse(contentArray[idx++], CultureInfo.InvariantCulture);
                gl.ServiceLevel[1] = float.Parse(contentArray[idx++], CultureInfo.InvariantCulture);

                gl.OtherUser.route_num = int.Parse(contentArray[idx++]);
                gl.OtherUser.passenger_num = int.Parse(contentArray[idx++]);
                gl.OtherUser.cargo_ton = int.Parse(contentArray[idx++]);

                // All 4000 slot-1 route entries are cleared before RouteNum[1] routes are
                // refilled, so stale idx values from a previously viewed company do not remain.
                for (int i = 0; i < 4000; i++)
                    gl.Route[1, i].idx = 0;
                gl.RouteNum[1] = int.Parse(contentArray[idx++]);
                for (int i = 0; i < gl.RouteNum[1]; i++)
                {
                    gl.Route[1, i].idx = int.Parse(contentArray[idx++]);
                    gl.Route[1, i].classify = int.Parse(contentArray[idx++]);
                    gl.Route[1, i].cs = int.Parse(contentArray[idx++]);
                    gl.Route[1, i].stop_over = int.Parse(contentArray[idx++]);
                    for (int j = 0; j < 2; j++)
                    {
                        gl.Route[1, i].city[j] = int.Parse(contentArray[idx++]);
                        gl.Route[1, i].airport[j] = int.Parse(contentArray[idx++]);
                    }
                    for (int j = 0; j < 5; j++)
                        gl.Route[1, i].plane_idx[j] = int.Parse(contentArray[idx++]);
                    for (int j = 0; j < 3; j++)
                        gl.Route[1, i].fare[j] = int.Parse(contentArray[idx++]);
                    gl.Route[1, i].schedule = int.Parse(contentArray[idx++]);
                    gl.Route[1, i].cabin_service = int.Parse(contentArray[idx++]);
                    gl.Route[1, i].meal = long.Parse(contentArray[idx++]);
                    for (int j = 0; j < 3; j++)
                        gl.RoutePre[1, i].fare[j] = int.Parse(contentArray[idx++]);
                    gl.RoutePre[1, i].schedule = int.Parse(contentArray[idx++]);
                    gl.RoutePre[1, i].cabin_service = int.Parse(contentArray[idx++]);
                    gl.RoutePre[1, i].meal = long.Parse(contentArray[idx++]);
                    gl.Route[1, i].service_cost = int.Parse(contentArray[idx++]);
                    gl.Route[1, i].service_level = int.Parse(contentArray[idx++]);
                    gl.Route[1, i].satisfaction = int.Parse(contentArray[idx++]);
                    for (int j = 0; j < 3; j++)
                        gl.Route[1, i].occupancy_class[j] = int.Parse(contentArray[idx++]);
                    for (int j = 0; j < 13; j++)
                        gl.Route[1, i].occupancy[j] = int.Parse(contentArray[idx++]);
                    for (int j = 0; j < 13; j++)
                        gl.Route[1, i].passenger[j] = int.Parse(contentArray[idx++]);
                    for (int j = 0; j < 13; j++)
                        gl.Route[1, i].profit[j] = int.Parse(contentArray[idx++]);
                }

                // All 6000 slot-1 planes are reset to idx 0 and route_idx -1 before PlaneNum[1]
                // entries are loaded.
                for (int i = 0; i < 6000; i++)
                {
                    gl.Plane[1, i].idx = 0;
                    gl.Plane[1, i].route_idx = -1;
                }
                gl.PlaneNum[1] = int.Parse(contentArray[idx++]);
                for (int i = 0; i < gl.PlaneNum[1]; i++)
                {
                    gl.Plane[1, i].idx = int.Parse(contentArray[idx++]);
                    gl.Plane[1, i].model = int.Parse(contentArray[idx++]);
                    gl.Plane[1, i].order_status = int.Parse(contentArray[idx++]);
                    gl.Plane[1, i].value = int.Parse(contentArray[idx++]);
                    gl.Plane[1, i].lifetime_left = int.Parse(contentArray[idx++]);
                    gl.Plane[1, i].satisfaction = int.Parse(contentArray[idx++]);
                    gl.Plane[1, i].engine = int.Parse(contentArray[idx++]);
                    gl.Plane[1, i].coating = int.Parse(contentArray[idx++]);
                    gl.Plane[1, i].speed = float.Parse(contentArray[idx++], CultureInfo.InvariantCulture);
                    gl.Plane[1, i].flight_range = int.Parse(contentArray[idx++]);
                    gl.Plane[1, i].fuel_efficiency = float.Parse(contentArray[idx++], CultureInfo.InvariantCulture);
                    for (int j = 0; j < 3; j++)
                        gl.Plane[1, i].seat_num[j] = int.Parse(contentArray[idx++]);
                    for (int j = 0; j < 3; j++)
                        gl.Plane[1, i].seat_pitch[j] = int.Parse(contentArray[idx++]);
                    for (int j = 0; j < 3; j++)
                        gl.Plane[1, i].seat_classify[j] = int.Parse(contentArray[idx++]);
                    gl.Plane[1, i].route_idx = int.Parse(contentArray[idx++]);
                }

                // Promotion
                for (int i = 0; i < 487; i++)
                    gl.OtherUserPromotion[i] = 0;
                // Promotions arrive as index and value pairs. The index is used directly as a
                // position in OtherUserPromotion, after all 487 entries are zeroed.
                int promotionTotalNum = int.Parse(contentArray[idx++]);
                for (int i = 0; i < promotionTotalNum; i++)
                {
                    int tmpPromotionIndex = int.Parse(contentArray[idx++]);
                    gl.OtherUserPromotion[tmpPromotionIndex] = int.Parse(contentArray[idx++]);
                }

                gl.OtherUser.is_mna_user = false;

                // Slot 1 of gl now holds the viewed company, and the screen hands over to the
                // company view.
                CloseAllianceManageWithCompanyChange();
            }
            else
            {
                gl.MessageAdd = string.Format("[{0}]", content);
                showMessageBox(2, 15);
            }
        }
    }

    /// <summary>
    /// The change-company button is shown. When gl.CompanyIndex is already 1, OnTouchChangeCompany
    /// is called. Box 70 is shown, and the screen is then destroyed through OnTouchBack.
    /// </summary>
    void CloseAllianceManageWithCompanyChange()
    {
        SceneLoader.MainButtonMgr.button_change_company.gameObject.SetActive(true);

        if(gl != null)
        {
            if (gl.CompanyIndex == 1)
                SceneLoader.MainButtonMgr.OnTouchChangeCompany();
            showMessageBox(1, 70);
        }
        OnTouchBack();
    }
}
