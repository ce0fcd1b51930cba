/*
 * Shows a per-continent advertising panel for the current company. On Start it builds a base
 * monthly cost for each of the six continents from the company's routes, slots and airports, then
 * lets the player move an advertising level between 0 and 7 per continent in gl.InvestAdv,
 * recomputing each continent's cost and the total. CalcAdvExpBasic must run before InitView and
 * UpdateView because both read invest_adv_exp_basic to decide which continents are usable. Closing
 * asks the parent view, if one was set, to refresh through SendMessage("UpdateView") and then
 * destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Etc.Classes.Lang;
using InAppPlugin.Android;


public class AdvertisementVC : MonoBehaviour {
    private Global              gl;
    private Lang                lang_mgr;
    /// <summary>
    /// Set through SetParentVC; OnTouchClose sends it "UpdateView" only when it is non-null.
    /// </summary>
    private GameObject          parent_vc;

    public RectTransform        frame;
    public GameObject[]         controlPanel;
    public Text                 AdvertisementTitle;
    public Text[]               continentName;
    public Image[]              nameValueCircle;
    public Text[]               nameValue;
    public Text[]               level;
    public Text[]               exp;
    public Text                 AdvertisementTotalCost;
    public Text                 totalCost;
    public Button[]             advMinusButton;
    public Button[]             advPlusButton;

    /// <summary>
    /// Base advertising cost per continent, indexed by continent number and filled by
    /// CalcAdvExpBasic; zero means the company has no presence there.
    /// </summary>
    private int[]               invest_adv_exp_basic;
    /// <summary>
    /// Monthly cost per continent at the current level, recomputed from scratch on every
    /// UpdateView.
    /// </summary>
    private long[]              invest_adv_exp;

    public void SetParentVC(GameObject parent_vc) {
        this.parent_vc = parent_vc;
    }

    private void Start() {
        // CalcAdvExpBasic reads gl without a null check, so gl has to be fetched before it runs.
        gl = GameObject.FindWithTag("Global").GetComponent<Global>();
        invest_adv_exp_basic = new int[6];
        invest_adv_exp = new long[6];
        CalcAdvExpBasic();
        InitView();
        UpdateView();
        StartCoroutine(DelayInit());
    }
    private IEnumerator DelayInit() {
        // The frame position is set after a short wait instead of directly in Start.
        yield return new WaitForSeconds(0.01f);
        frame.anchoredPosition = new Vector2(0f, -26f);
    }

    private void InitView() {
        if(gl == null) {
            return;
        }

        // 대륙별 수치 세팅
        for(int i = 0; i < 6; ++i) {
            // A continent with no base cost has its controls hidden and its name, value and circle
            // drawn at half alpha.
            if(invest_adv_exp_basic[i] <= 0) {
                controlPanel[i].SetActive(false);
                continentName[i].color = new Color(continentName[i].color.r, continentName[i].color.g, continentName[i].color.b, 0.5f);
                nameValue[i].color = new Color(nameValue[i].color.r, nameValue[i].color.g, nameValue[i].color.b, 0.5f);
                nameValueCircle[i].color = new Color(nameValueCircle[i].color.r, nameValueCircle[i].color.g, nameValueCircle[i].color.b, 0.5f);
            }
        }

        // 언어 세팅
        lang_mgr = new Lang("language", "advertisement_" + gl.Language);
        for(int i = 0; i < continentName.Length; ++i) {
            continentName[i].text = gl.ContinentName[i];
        }
        AdvertisementTitle.text = lang_mgr.getString("title");
        AdvertisementTotalCost.text = lang_mgr.getString("expense");
    }

    private void UpdateView() {
        if(gl == null) {
            return;
        }

        // 버튼 세팅
        for(int i = 0; i < 6; ++i) {
            // Only the button at a limit is changed in the first two branches: at level 0 the plus
            // button keeps whatever state it had, and at level 7 so does the minus button.
            if(gl.InvestAdv[i] == 0) {
                SetGui.SetButtonDisable(advMinusButton[i]);
            }
            else if(gl.InvestAdv[i] == 7) {
                SetGui.SetButtonDisable(advPlusButton[i]);
            }
            else {
                SetGui.SetButtonEnable(advMinusButton[i]);
                SetGui.SetButtonEnable(advPlusButton[i]);
            }
        }

        long sum = 0;
        for(int i = 0; i < invest_adv_exp.Length; ++i) {
            invest_adv_exp[i] = 0;
        }
        for(int i = 0; i < 6; ++i) {
            if(invest_adv_exp_basic[i] <= 0) {
                // Levels of continents with no base cost are forced to 0, so hidden continents
                // always add nothing to the total.
                gl.InvestAdv[i] = 0;
            }
            nameValue[i].text = CustomCurrency("", gl.NameValue[gl.CompanyIndex, i], "");
            level[i].text = gl.InvestAdv[i].ToString();
            // Cost = base × level^1.5 × 0.5, truncated to a whole number. For example, base 64 at
            // level 4 gives 64 × 8 × 0.5 = 256, and any base at level 0 gives 0.
            invest_adv_exp[i] = (long)(invest_adv_exp_basic[i] * Mathf.Pow(gl.InvestAdv[i], 1.5f) * 0.5f);
            exp[i].text = Currency.currencyL(invest_adv_exp[i]) + "/" + lang_mgr.getString("month");
            sum += invest_adv_exp[i];
        }
        totalCost.text = Currency.currencyL(sum) + "/" + lang_mgr.getString("month");
    }

    /// <summary>
    /// Each route adds 12 to the continent of each endpoint city, so a route inside one continent
    /// adds 24 there. Each city/airport pair with owned slots adds 20, and each airport owned by
    /// the company adds (level + 1) × 30. For example, one domestic route plus one owned level-1
    /// airport in the same continent gives 12 + 12 + 60 = 84.
    /// </summary>
    private void CalcAdvExpBasic() { // 6대륙에서 각각 홍보액 계산 (6대륙 리스트 참조)
        for(int i = 0; i < invest_adv_exp_basic.Length; ++i) {
            invest_adv_exp_basic[i] = 0;
        }
        for(int i = 0; i < gl.RouteNum[gl.CompanyIndex]; ++i) {
            // The continent is found through the chain route endpoint city, then that city's
            // country, then the country's continent.
            invest_adv_exp_basic[gl.CountryContinent[gl.City[gl.Route[gl.CompanyIndex, i].city[0]].country]] += 12;
            invest_adv_exp_basic[gl.CountryContinent[gl.City[gl.Route[gl.CompanyIndex, i].city[1]].country]] += 12;
        }
        // Scans 487 cities with 3 airport slots each.
        for(int i = 0; i < 487; ++i) {
            for(int j = 0; j < 3; ++j) {
                if(gl.UserAirport[i, j].owned_slot > 0) {
                    invest_adv_exp_basic[gl.CountryContinent[gl.City[i].country]] += 20;
                }
            }
        }
        for(int i = 0; i < 487; ++i) {
            for(int j = 0; j < 3; ++j) {
                if(gl.AirportInfo[i, j].own == gl.UserIDNum[gl.CompanyIndex]) {
                    invest_adv_exp_basic[gl.CountryContinent[gl.City[i].country]] += (gl.AirportInfo[i, j].level + 1) * 30;
                }
            }
        }
    }

/* methods for control panel of adv */
    public void OnTouchMinusButton(int index) {
        if(gl == null) {
            return;
        }

        // At or below 0 the level is clamped to 0 and the method returns without sound or refresh;
        // 153 does the same at the upper limit of 7.
        if(gl.InvestAdv[index] <= 0) {
            gl.InvestAdv[index] = 0;
            return;
        }
        gl.PlaySound_PlusMinus();
        --gl.InvestAdv[index];

        UpdateView();
    }

    public void OnTouchPlusButton(int index) {
        if(gl == null) {
            return;
        }

        if(gl.InvestAdv[index] >= 7) {
            gl.InvestAdv[index] = 7;
            return;
        }
        gl.PlaySound_PlusMinus();
        ++gl.InvestAdv[index];

        UpdateView();
    }
    public void OnTouchClose() {
        if(parent_vc != null) {
            // DontRequireReceiver lets a parent without an UpdateView method be notified without
            // error.
            parent_vc.SendMessage("UpdateView", SendMessageOptions.DontRequireReceiver);
        }
        gl.PlaySound_BackButton();
        Destroy(gameObject);
    }

    ///<summary>
    ///formatting currency
    ///</summary>
    private string CustomCurrency(string head, float value, string tail) {
        // Head and tail text are spliced into a custom numeric format; the float version shows two
        // decimals.
        return string.Format("{0:" + head + ",#,0.00" + tail + "}", value);
    }
    ///<summary>
    ///formatting currency
    ///</summary>
    private string CustomCurrency(string head, long value, string tail) {
        // With an empty head and tail, 1234567 formats as "1,234,567", using the current culture's
        // group separator.
        return string.Format("{0:" + head + "#,0" + tail + "}", value);
    }
    ///<summary>
    ///formatting currency
    ///</summary>
    private string CustomCurrency(string head, int value, string tail) {
        return string.Format("{0:" + head + "#,0" + tail + "}", value);
    }

    public void OnTouchDebug() {
        if(gl == null) {
            return;
        }

        Debug.Log("#\tD E B U G\t#");
        Debug.Log("");
        // Logs only the company cash, between marker lines.
        Debug.Log(gl.CompanyCash);
        Debug.Log("");
        Debug.Log("################");
    }
}
