/*
 * Each member row's buttons forward taps to AllianceManage. The row's GameObject name holds its
 * member index, which is parsed with int.Parse and passed to the matching handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class AllianceManageContentPointer : MonoBehaviour {

    public Button view_button;
    public Button mail_button;
    public Button ban_button;
    public Button accept_button;
    public Image master_badge;
    public Text company_name;
    public Text nick_name;
    public Text rank;
    public Text company_value;
    public Text passenger;
    public Text cargo;

    /// <summary>
    /// Set by whatever builds the rows. While it is null, every tap handler returns without doing
    /// anything.
    /// </summary>
    private AllianceManage alliance_manage;
    public AllianceManage allianceManage
    {
        get { return alliance_manage; }
        set { alliance_manage = value; }
    }

    public void OnTouchAccept()
    {
        if (alliance_manage == null) return;
        // int.Parse throws if the GameObject's name is not a plain integer.
        int idx = int.Parse(this.gameObject.name);
        alliance_manage.AcceptMember(idx);
    }

    public void OnTouchBan()
    {
        if (alliance_manage == null) return;
        int idx = int.Parse(this.gameObject.name);
        alliance_manage.BanMember(idx);
    }

    public void OnTouchView()
    {
        if (alliance_manage == null) return;
        int idx = int.Parse(this.gameObject.name);
        alliance_manage.ViewOtherCompany(idx);
    }

    public void OnTouchMail()
    {
        if (alliance_manage == null) return;
        int idx = int.Parse(this.gameObject.name);
        alliance_manage.MailToMember(idx);
    }
}
