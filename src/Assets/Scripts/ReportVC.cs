/*
 * Builds a two-tab report screen from the game state held in gl. The management tab shows company
 * assets, facilities, routes, planes and market indicators, and the financial tab shows income,
 * expense and tax lines with change indicators. Start runs the steps in a fixed order: it finds
 * the Global component, registers itself on SceneLoader, aggregates counts and totals in initData,
 * fills localized captions in initView, writes every value in updateView and then shows the first
 * tab. Each change figure follows one pattern: the sign of a [1] entry picks an arrow sprite and a
 * colour, the absolute value becomes the text, and the label's width is clamped to a cap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Etc.Classes.Util;
using Etc.Classes.Lang;

/// <summary>
/// Methods other than Start read gl and the fields that initData fills, so they depend on Start
/// having run first.
/// </summary>
public class ReportVC : BaseObject
{
    /// <summary>
    /// Panel whose anchored position DelayInit sets shortly after Start.
    /// </summary>
    public RectTransform frame;

    /// <summary>
    /// Background and content objects for the two tabs; selectTab activates one pair and
    /// deactivates the other.
    /// </summary>
    public GameObject managementBg;
    public GameObject financialBg;
    public GameObject managementReport;
    public GameObject financialReport;

    /// <summary>
    /// In all three arrays index 0 belongs to the management tab and index 1 to the financial tab,
    /// except tabImg, where 0 is the selected look and 1 the unselected look.
    /// </summary>
    public RectTransform[] rt_tab;
    public Button[] tabBtn;
    public Sprite[] tabImg;

    /// <summary>
    /// Arrow sprites chosen by sign in updateView: 0 for a rise and 1 for a fall on income-like
    /// values, 2 for a fall and 3 for a rise on cost-like values and fuel price, and 4 when the
    /// change is zero.
    /// </summary>
    public Sprite[] ChangeSprites;

    /// <summary>
    /// Created in initView from a resource named after gl.Language; every caption string is looked
    /// up through it.
    /// </summary>
    Lang lang_mgr;

    /// <summary>
    /// Caption labels for the management tab, filled once by initView from lang_mgr keys.
    /// </summary>
    public Text reportTitle;
    public Text reportDate;
    public Text reportManagementReport;
    public Text reportCompanySummary;
    public Text reportCurrentCash;
    public Text reportAirplaneVaule;
    public Text reportSubBusinessValue;
    public Text reportAirportValue;
    public Text reportFuelValue;
    public Text reportCompanyValue;
    public Text reportFuelTank;
    public Text reportHoldingFuelTank;
    public Text reportFuelExpenseSavings;
    public Text reportMaintenance;
    public Text reportHoldingMaintenanceDepot;
    public Text reportMaintenanceExpenseSavings;
    public Text reportPassenger;
    public Text reportPassengerRoutes;
    public Text reportPassengerPlanes;
    public Text reportCargo;
    public Text reportCargoRoutes;
    public Text reportCargoPlanes;
    public Text reportFuelPrice;
    public Text reportWorldTravelerIndex;

    /// <summary>
    /// Value labels for the management tab, rewritten on each updateView call; each Image and
    /// Change pair shows the direction and size of a change.
    /// </summary>
    public Text currentCash;
    public Text airplaneVaule;
    public Text subBusinessValue;
    public Text airportValue;
    public Text fuelValue;
    public Text companyValue;
    public Text holdingFuelTank;
    public Text fuelExpenseSavings;
    public Text holdingMaintenanceDepot;
    public Text maintenanceExpenseSavings;
    public Text passenger;
    public Text passengerRoutes;
    public Text passengerPlanes;
    public Text cargo;
    public Text cargoRoutes;
    public Text cargoPlanes;
    public Text fuelPrice;
    public Image fuelPriceChangeImage;
    public Text fuelPriceChange;
    public Text worldTravelerIndex;
    public Image worldTravelerIndexChangeImage;
    public Text worldTravelerIndexChange;

    /// <summary>
    /// Caption labels for the financial tab, also filled once by initView.
    /// </summary>
    public Text reportFinancialReport;
    public Text reportNetProfit;
    public Text reportNetProfitTax;
    public Text reportIncome;
    public Text reportPassengerIncome;
    public Text reportCargoIncome;
    public Text reportSubBusinessProfit;
    public Text reportAirportProfit;
    public Text reportTotalIncome;
    public Text reportAirplane;
    public Text reportAirplaneSalesIncome;
    public Text reportAirplanePurchase;
    public Text reportAirplaneDepreciation;
    public Text reportExpense;
    public Text reportPersonnelExpense;
    public Text reportFuelExpense;
    public Text reportInvestmentExpense;
    public Text reportInsurancePremium;
    public Text reportSlotExpense;
    public Text reportOfficeExpense;
    public Text reportFacilityExpense;
    public Text reportMaintenanceExpense;
    public Text reportAirplaneLeaseExpense;
    public Text reportAllianceExpense;
    public Text reportTotalExpense;

    /// <summary>
    /// Financial value labels; each ChangeImage and Change pair is set from the matching [1] entry
    /// in updateView.
    /// </summary>
    public Text netProfit;
    public Image netProfitChangeImage;
    public Text netProfitChange;
    public Text netProfitTax;
    public Image netProfitTaxChangeImage;
    public Text netProfitTaxChange;
    public Text passengerIncome;
    public Image passengerIncomeChangeImage;
    public Text passengerIncomeChange;
    public Text cargoIncome;
    public Image cargoIncomeChangeImage;
    public Text cargoIncomeChange;
    public Text subBusinessProfit;
    public Image subBusinessProfitChangeImage;
    public Text subBusinessProfitChange;
    public Text airportProfit;
    public Image airportProfitChangeImage;
    public Text airportProfitChange;
    public Text totalIncome;
    public Image totalIncomeChangeImage;
    public Text totalIncomeChange;
    public Text airplaneSalesIncome;
    public Text airplanePurchase;
    public Text airplaneDepreciation;
    public Text personnelExpense;
    public Image personnelExpenseChangeImage;
    public Text personnelExpenseChange;
    public Text fuelExpense;
    public Image fuelExpenseChangeImage;
    public Text fuelExpenseChange;
    public Text investmentExpense;
    public Image investmentExpenseChangeImage;
    public Text investmentExpenseChange;
    public Text insurancePremium;
    public Image insurancePremiumChangeImage;
    public Text insurancePremiumChange;
    public Text slotExpense;
    public Image slotExpenseChangeImage;
    public Text slotExpenseChange;
    public Text officeExpense;
    public Image officeExpenseChangeImage;
    public Text officeExpenseChange;
    public Text facilityExpense;
    public Image facilityExpenseChangeImage;
    public Text facilityExpenseChange;
    public Text maintenanceExpense;
    public Image maintenanceExpenseChangeImage;
    public Text maintenanceExpenseChange;
    public Text airplaneLeaseExpense;
    public Image airplaneLeaseExpenseChangeImage;
    public Text airplaneLeaseExpenseChange;
    public Text allianceExpense;
    public Image allianceExpenseChangeImage;
    public Text allianceExpenseChange;
    public Text totalExpense;
    public Image totalExpenseChangeImage;
    public Text totalExpenseChange;

    /// <summary>
    /// Captured in initData from the tabs' initial sizes: the first tab's size becomes the selected
    /// size and the second tab's the unselected size. The scene must therefore start with the first
    /// tab laid out as selected.
    /// </summary>
    Vector2 on_tab_size;
    Vector2 off_tab_size;

    /// <summary>
    /// Aggregates filled by initData; updateView only reads them, so they reflect the state at
    /// Start even when updateView runs again later, while the values it reads straight from gl are
    /// current.
    /// </summary>
    int total_oil_storage;
    int total_maintenance;
    int total_airplane_value;
    int total_subbis_value;
    int cargo_planes;
    int passenger_planes;
    int cargo_route;
    int passenger_route;
    /// <summary>
    /// total_profit and total_expense sum the current [0] entries; the _dif pair are the same sums
    /// over the [1] entries, which updateView shows as change amounts.
    /// </summary>
    int total_profit;
    int total_expense;
    int total_profit_dif;
    int total_expense_dif;

    /// <summary>
    /// red_color comes from gl.Red; green_color is the bright green used for fuel price, traveler
    /// index, net profit, tax and the two totals, and green_color2 the darker green used for the
    /// individual income and expense lines.
    /// </summary>
    Color red_color;
    Color green_color;
    Color green_color2;

	/// <summary>
	/// Starts at -1 so that the first selectTab(0) in Start is not skipped by the same-tab check.
	/// </summary>
	int now_tab = -1;

    /// <summary>
    /// Set at the end of Start; selectTab plays the click sound only when it is true, so the screen
    /// opens without that sound.
    /// </summary>
    bool isStarted;
    /// <summary>
    /// Widest a change label may become; net profit and its change use their own caps of 120 and
    /// 140 instead.
    /// </summary>
    float max_value_width = 70.0f;
    
    /// <summary>
    /// Debug handler that logs the difference between FuelPriceHistory[0] and [1] with the ".#"
    /// custom format.
    /// </summary>
    public void OnTouchTest()
    {
        Debug.Log("#####\t\t\tD E B U G\t\t\t#####");
        Debug.Log(string.Format("{0:.#}", (gl.FuelPriceHistory[0] - gl.FuelPriceHistory[1])));
    }
    
    /// <summary>
    /// The call order matters: initData needs gl, updateView needs the colours and totals initData
    /// sets, and selectTab needs the tab sizes initData captures. isStarted is set after
    /// selectTab(0), so that first call plays no sound.
    /// </summary>
    void Start ()
    {
        // If no active object carries the Global tag, FindWithTag returns null and this line
        // throws before any other setup runs.
        gl = GameObject.FindWithTag("Global").GetComponent<Global>();
        // Registers this instance; OnTouchClose sets the reference back to null.
        SceneLoader.iReportVC = this;

        initData();
        initView();
        updateView();
        selectTab(0);
        
        isStarted = true;

        // The coroutine continues after Start returns, so the frame is moved on a later frame than
        // the rest of the setup.
        StartCoroutine(DelayInit());
    }

    /// <summary>
    /// Waits at least 0.01 s, which resumes on a later frame, then places frame at (0, -26).
    /// </summary>
    IEnumerator DelayInit()
    {
        yield return new WaitForSeconds(0.01f);

        frame.anchoredPosition = new Vector2(0.0f, -26.0f);
    }

    /// <summary>
    /// Walks gl's airport slots and the planes and routes in row 0 to build the counts shown on the
    /// management tab. It also sums the current and change entries of every income and expense
    /// category for the financial tab.
    /// </summary>
    void initData()
    {
        // Must run before any selectTab call changes the sizes; otherwise the on and off sizes
        // would be read from a switched layout.
        on_tab_size = rt_tab[0].sizeDelta;
        off_tab_size = rt_tab[1].sizeDelta;

        // Reset before the loops, so a repeated call does not add onto earlier totals.
        total_oil_storage = 0;
        total_maintenance = 0;
        total_airplane_value = 0;
        total_subbis_value = 0;
        cargo_planes = 0;
        passenger_planes = 0;
        cargo_route = 0;
        passenger_route = 0;

        // Each index i pairs row i of gl.UserAirport with gl.City[i], and each row has three slots
        // j.
        for (int i = 0; i < 487; ++i)
        {
            // Counts hotels once per index: the first slot with hotel above zero adds
            // City[i].hotel_price, and break ends the scan. For example, hotels in slots 0 and 2
            // of the same index add hotel_price only once.
            for (int j = 0; j < 3; ++j)
            {
                if (gl.UserAirport[i, j].hotel > 0)
                {
                    total_subbis_value += gl.City[i].hotel_price;
                    break;
                }
            }
            
            // Same once-per-index rule for limousines, adding City[i].limousine_price.
            for (int j = 0; j < 3; ++j)
            {
                if (gl.UserAirport[i, j].limousine > 0)
                {
                    total_subbis_value += gl.City[i].limousine_price;
                    break;
                }
            }
            
            // Same once-per-index rule for travel agencies, adding City[i].travel_agency_price.
            for (int j = 0; j < 3; ++j)
            {
                if (gl.UserAirport[i, j].travel_agency > 0)
                {
                    total_subbis_value += gl.City[i].travel_agency_price;
                    break;
                }
            }

            // Unlike the loops above, this one visits every slot. fuel_tank values are summed as
            // they are, while mnt_depot only counts whether it is above zero. Example: fuel_tank
            // 2, 0, 5 with mnt_depot 1, 0, 2 give 7 storage and 2 depots.
            for (int j = 0; j < 3; j++)
            {
                total_oil_storage += gl.UserAirport[i, j].fuel_tank;
                if (gl.UserAirport[i, j].mnt_depot > 0) total_maintenance ++;
            }
        }

        // Only row 0 of gl.Plane is read, up to gl.PlaneNum[0] entries.
        for (int i = 0; i < gl.PlaneNum[0]; i++)
        {
            // A plane counts as a passenger plane when its model's classnum is above zero, and as
            // cargo for any other value, including zero.
            if (gl.PlaneInfo[gl.Plane[0, i].model].classnum > 0)
                passenger_planes ++;
            else
                cargo_planes ++;

            // Plane values are summed into an int and shown as the airplane value.
            total_airplane_value += gl.Plane[0, i].value;
        }

        // Routes in row 0 whose cs equals 1 are left out of both counts; among the rest, classify
        // 0 counts as passenger and any other value as cargo.
        for (int i = 0; i < gl.RouteNum[0]; i++)
        {
            if (gl.Route[0, i].cs != 1)
            {
                if (gl.Route[0, i].classify == 0)
                    passenger_route ++;
                else
                    cargo_route ++;
            }
        }

        total_profit = 0;
        total_expense = 0;
        total_profit_dif = 0;
        total_expense_dif = 0;

        // Colours have to be set here, before updateView runs, because an unset Color field is
        // transparent black.
        red_color = gl.Red;
        green_color = new Color(160.0f / 255.0f, 255.0f / 255.0f, 10.0f / 255.0f, 1.0f);
        green_color2 = new Color(0.0f, 0.6f, 0.0f);

        // The income total sums the current entries of the four income categories. Tax is in
        // neither this total nor total_expense, because updateView subtracts it separately for net
        // profit. Aircraft sales, purchases and depreciation are in neither total.
        total_profit = gl.User.passenger_income[0] + gl.User.cargo_income[0] + gl.User.subbiz_income[0] + gl.User.airport_income[0];
        // Sums the [0] entries of ten expense categories; updateView also shows each of these ten
        // as its own line.
        total_expense = gl.User.personal_exp[0] + gl.User.fuel_exp[0] + gl.User.invest_exp[0] + gl.User.slot_exp[0] + gl.User.office_exp[0] + gl.User.facility_exp[0] + gl.User.maintenance_exp[0] + gl.User.lease_exp[0] + gl.User.alliance_exp[0] + gl.User.insurance_exp[0];
        // The same sums over the [1] entries. Example: [1] incomes of 100, -40, 0 and 10 give a
        // total_profit_dif of 70, which is shown as a rise.
        total_profit_dif = gl.User.passenger_income[1] + gl.User.cargo_income[1] + gl.User.subbiz_income[1] + gl.User.airport_income[1];
        total_expense_dif = gl.User.personal_exp[1] + gl.User.fuel_exp[1] + gl.User.invest_exp[1] + gl.User.slot_exp[1] + gl.User.office_exp[1] + gl.User.facility_exp[1] + gl.User.maintenance_exp[1] + gl.User.lease_exp[1] + gl.User.alliance_exp[1] + gl.User.insurance_exp[1];
    }

    /// <summary>
    /// Fills every caption once; the numbers are written separately by updateView, so this does not
    /// need to rerun when values change.
    /// </summary>
    void initView()
    {
        // The resource name is "report_" followed by gl.Language's string form; each key below is
        // looked up in that resource.
        lang_mgr = new Lang("language", "report" + "_" + gl.Language.ToString());

        reportTitle.text = lang_mgr.getString("title");
        reportManagementReport.text = lang_mgr.getString("managementreport");
        reportCompanySummary.text = lang_mgr.getString("companysummary");
        reportCurrentCash.text = lang_mgr.getString("currentcash");
        reportAirplaneVaule.text = lang_mgr.getString("airplanevalue");
        reportSubBusinessValue.text = lang_mgr.getString("subbisvalue");
        reportAirportValue.text = lang_mgr.getString("airportvalue");
        reportFuelValue.text = lang_mgr.getString("fuelvalue");
        reportCompanyValue.text = lang_mgr.getString("companyvalue");
        reportFuelTank.text = lang_mgr.getString("fueltank");
        reportHoldingFuelTank.text = lang_mgr.getString("holdingfueltank");
        reportFuelExpenseSavings.text = lang_mgr.getString("fuelexpensereduction");
        reportMaintenance.text = lang_mgr.getString("maintenence");
        reportHoldingMaintenanceDepot.text = lang_mgr.getString("holdingmaintenancedepot");
        reportMaintenanceExpenseSavings.text = lang_mgr.getString("maintenanceexpensereduction");
        reportPassenger.text = lang_mgr.getString("passengernumber");
        reportPassengerRoutes.text = lang_mgr.getString("passengerroutes");
        reportPassengerPlanes.text = lang_mgr.getString("passengerplanes");
        reportCargo.text = lang_mgr.getString("cargo");
        reportCargoRoutes.text = lang_mgr.getString("cargoroutes");
        reportCargoPlanes.text = lang_mgr.getString("cargoplanes");
        reportFuelPrice.text = lang_mgr.getString("fuelprice");
        reportWorldTravelerIndex.text = lang_mgr.getString("worldtravelerindex");    
        
        reportFinancialReport.text = lang_mgr.getString("financialreport");
        reportNetProfit.text = lang_mgr.getString("netprofit");
        reportNetProfitTax.text = lang_mgr.getString("tax");
        reportIncome.text = lang_mgr.getString("income");
        reportPassengerIncome.text = lang_mgr.getString("passengerincome");
        reportCargoIncome.text = lang_mgr.getString("cargoincome");
        reportSubBusinessProfit.text = lang_mgr.getString("subbusinessprofit");
        reportAirportProfit.text = lang_mgr.getString("airportprofit");
        reportTotalIncome.text = lang_mgr.getString("totalincome");
        reportAirplane.text = lang_mgr.getString("airplane");
        reportAirplaneSalesIncome.text = lang_mgr.getString("airplanesalesincome");
        reportAirplanePurchase.text = lang_mgr.getString("airplanepurchase");
        reportAirplaneDepreciation.text = lang_mgr.getString("airplanedepreciation");
        reportExpense.text = lang_mgr.getString("expense");
        reportPersonnelExpense.text = lang_mgr.getString("personnelexpense");
        reportFuelExpense.text = lang_mgr.getString("fuelexpense");
        reportInvestmentExpense.text = lang_mgr.getString("investmentexpense");
        reportInsurancePremium.text = lang_mgr.getString("insurancepremium");
        reportSlotExpense.text = lang_mgr.getString("slotexpense");
        reportOfficeExpense.text = lang_mgr.getString("officeexpense");
        reportFacilityExpense.text = lang_mgr.getString("facilityexpense");
        reportMaintenanceExpense.text = lang_mgr.getString("maintenanceexpense");
        reportAirplaneLeaseExpense.text = lang_mgr.getString("airplaneleasexpense");
        reportAllianceExpense.text = lang_mgr.getString("alliancexpense");
        reportTotalExpense.text = lang_mgr.getString("totalexpense");
    }

    /// <summary>
    /// Debug handler that logs both alliance expense entries.
    /// </summary>
    public void TextSizeTest()
    {
        Debug.Log(gl.User.alliance_exp[0] + ", " + gl.User.alliance_exp[1]);
    }

    /// <summary>
    /// Writes every value label from initData's aggregates and from gl values read at call time.
    /// For each change, the sign picks the sprite, the text gets the absolute value (the negative
    /// case multiplies by -1), and the colour is green or red depending on whether the change is
    /// favourable. For a zero change the text is cleared and the colour is left as it was.
    /// </summary>
    public void updateView()
    {
        // A TurnNum of zero or below gives an empty date.
        if (gl.TurnNum > 0)
        {
            // Turn n maps to year 1960 + (n-1)/12 and month (n-1)%12 + 1. For turn 14, 13/12 = 1
            // and 13%12+1 = 2, giving "1961.2"; turns 1 and 12 give "1960.1" and "1960.12".
            reportDate.text = string.Format("{0}.{1}", 1960 + ((gl.TurnNum - 1) / 12), (gl.TurnNum - 1) % 12 + 1);
        }
        else
        {
            reportDate.text = string.Empty;
        }

        // Money labels use Currency.currencyL with a "$ " prefix, and counts use Currency.currency
        // without one.
        currentCash.text = "$ " + Currency.currencyL(gl.CompanyCash);
        airplaneVaule.text = "$ " + Currency.currencyL(total_airplane_value);
        subBusinessValue.text = "$ " + Currency.currencyL(total_subbis_value);
        airportValue.text = "$ " + Currency.currencyL(gl.User.airport_value);
        // Average price times held fuel, truncated toward zero by the int cast; for example, 2.5 ×
        // 3 = 7.5 is shown as 7.
        fuelValue.text = "$ " + Currency.currencyL((int)(gl.AveFuelPrice * gl.HoldingFuel));
        companyValue.text = "$ " + Currency.currencyL(gl.CompanyValue[0]);
        // holdingFuelTank shows the summed fuel_tank values, and holdingMaintenanceDepot shows the
        // number of slots that have a depot.
        holdingFuelTank.text = Currency.currency(total_oil_storage);
        fuelExpenseSavings.text = "$ " + Currency.currencyL(gl.User.fuel_exp_save);
        holdingMaintenanceDepot.text = Currency.currency(total_maintenance);
        maintenanceExpenseSavings.text = "$ " + Currency.currencyL(gl.User.maintenance_exp_save);
        // Only the current [0] entries of the passenger and cargo histories are shown.
        passenger.text = Currency.currency(gl.User.passenger_history[0]);
        passengerRoutes.text = Currency.currency(passenger_route);
        passengerPlanes.text = Currency.currency(passenger_planes);
        cargo.text = Currency.currency(gl.User.cargo_history[0]) + " ton";
        cargoRoutes.text = Currency.currency(cargo_route);
        cargoPlanes.text = Currency.currency(cargo_planes);

        // Which CustomCurrency overload runs depends on the element type of FuelPriceHistory; the
        // float overload adds one decimal.
        fuelPrice.text = CustomCurrency("$ ", gl.FuelPriceHistory[0], " K");

        // For fuel price a fall is favourable, so a drop gets sprite 2 and green and a rise gets
        // sprite 3 and red. The drop is negated so the text carries no minus sign; for example,
        // 4.2 falling to 3.9 shows 0.3.
        if (gl.FuelPriceHistory[0] - gl.FuelPriceHistory[1] < 0.0f)
        {
            fuelPriceChangeImage.sprite = ChangeSprites[2];
            fuelPriceChange.text = CustomCurrency(string.Empty, (gl.FuelPriceHistory[0] - gl.FuelPriceHistory[1]) * -1, string.Empty);
            fuelPriceChange.color = green_color;
        }
        else if (gl.FuelPriceHistory[0] - gl.FuelPriceHistory[1] > 0.0f)
        {
            fuelPriceChangeImage.sprite = ChangeSprites[3];
            fuelPriceChange.text = CustomCurrency(string.Empty, gl.FuelPriceHistory[0] - gl.FuelPriceHistory[1], string.Empty);
            fuelPriceChange.color = red_color;
        }
        else
        {
            fuelPriceChangeImage.sprite = ChangeSprites[4];
            fuelPriceChange.text = string.Empty;
        }

        // The change label's width follows its text, capped at max_value_width; for example, a
        // preferred width of 90 is cut to 70, while 40 is kept.
        if (fuelPriceChange.preferredWidth >= max_value_width)
        {
            fuelPriceChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, fuelPriceChange.rectTransform.sizeDelta.y);
        }
        else
        {
            fuelPriceChange.GetComponent<RectTransform>().sizeDelta = new Vector2(fuelPriceChange.preferredWidth, fuelPriceChange.rectTransform.sizeDelta.y);
        }

        // For the traveler index a rise is favourable, so the mapping is the reverse of fuel
        // price: sprite 0 and green for a rise, sprite 1 and red for a fall.
        worldTravelerIndex.text = CustomCurrency(string.Empty, gl.TravelerHistory[0], string.Empty);
        if (gl.TravelerHistory[0] - gl.TravelerHistory[1] > 0)
        {
            worldTravelerIndexChangeImage.sprite = ChangeSprites[0];
            worldTravelerIndexChange.text = CustomCurrency(string.Empty, gl.TravelerHistory[0] - gl.TravelerHistory[1], string.Empty);
            worldTravelerIndexChange.color = green_color;
        }
        else if (gl.TravelerHistory[0] - gl.TravelerHistory[1] < 0)
        {
            worldTravelerIndexChangeImage.sprite = ChangeSprites[1];
            worldTravelerIndexChange.text = CustomCurrency(string.Empty, (gl.TravelerHistory[0] - gl.TravelerHistory[1]) * -1, string.Empty);
            worldTravelerIndexChange.color = red_color;
        }
        else
        {
            worldTravelerIndexChangeImage.sprite = ChangeSprites[4];
            worldTravelerIndexChange.text = string.Empty;
        }

        if (worldTravelerIndexChange.preferredWidth >= max_value_width)
        {
            worldTravelerIndexChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, worldTravelerIndexChange.rectTransform.sizeDelta.y);
        }
        else
        {
            worldTravelerIndexChange.GetComponent<RectTransform>().sizeDelta = new Vector2(worldTravelerIndexChange.preferredWidth, worldTravelerIndexChange.rectTransform.sizeDelta.y);
        }

        //financial report
        netProfit.text = Currency.currencyL(total_profit - total_expense - gl.User.tax_exp[0]);
        // The label above shows income minus expense minus tax_exp[0]; for example, 500 - 300 - 50
        // = 150. Its change is built the same way from the [1] entries: 70 - 20 - 10 = 40 gives
        // sprite 0 and green, while -15 gives sprite 1, red and the text 15.
        if (total_profit_dif - total_expense_dif - gl.User.tax_exp[1] > 0)
        {
            netProfitChangeImage.sprite = ChangeSprites[0];
            netProfitChange.text = Currency.currency(total_profit_dif - total_expense_dif - gl.User.tax_exp[1]);
            netProfitChange.color = green_color;
        }
        else if (total_profit_dif - total_expense_dif - gl.User.tax_exp[1] < 0)
        {
            netProfitChangeImage.sprite = ChangeSprites[1];
            netProfitChange.text = Currency.currency((total_profit_dif - total_expense_dif - gl.User.tax_exp[1]) * -1);
            netProfitChange.color = red_color;
        }
        else
        {
            netProfitChangeImage.sprite = ChangeSprites[4];
            netProfitChange.text = string.Empty;
        }

        // Net profit and its change have their own caps, 120 and 140, instead of max_value_width.
        if (netProfit.preferredWidth >= 120.0f)
        {
            netProfit.GetComponent<RectTransform>().sizeDelta = new Vector2(120.0f, netProfit.rectTransform.sizeDelta.y);
        }
        else
        {
            netProfit.GetComponent<RectTransform>().sizeDelta = new Vector2(netProfit.preferredWidth, netProfit.rectTransform.sizeDelta.y);
        }

        if (netProfitChange.preferredWidth >= 140.0f)
        {
            netProfitChange.GetComponent<RectTransform>().sizeDelta = new Vector2(140.0f, netProfitChange.rectTransform.sizeDelta.y);
        }
        else
        {
            netProfitChange.GetComponent<RectTransform>().sizeDelta = new Vector2(netProfitChange.preferredWidth, netProfitChange.rectTransform.sizeDelta.y);
        }

        netProfitTax.text = "$ " + Currency.currencyL(gl.User.tax_exp[0]);
        // Tax is treated as a cost: a fall gets sprite 2 and green, and a rise gets sprite 3 and
        // red.
        if (gl.User.tax_exp[1] < 0)
        {
            netProfitTaxChangeImage.sprite = ChangeSprites[2];
            netProfitTaxChange.text = Currency.currency(gl.User.tax_exp[1] * -1);
            netProfitTaxChange.color = green_color;
        }
        else if (gl.User.tax_exp[1] > 0)
        {
            netProfitTaxChangeImage.sprite = ChangeSprites[3];
            netProfitTaxChange.text = Currency.currency(gl.User.tax_exp[1]);
            netProfitTaxChange.color = red_color;
        }
        else
        {
            netProfitTaxChangeImage.sprite = ChangeSprites[4];
            netProfitTaxChange.text = string.Empty;
        }


        if (netProfitTaxChange.preferredWidth >= max_value_width)
        {
            netProfitTaxChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, netProfitChange.rectTransform.sizeDelta.y);
        }
        else
        {
            netProfitTaxChange.GetComponent<RectTransform>().sizeDelta = new Vector2(netProfitTaxChange.preferredWidth, netProfitChange.rectTransform.sizeDelta.y);
        }

        // Income lines use sprite 0 with the darker green for a rise and sprite 1 with red for a
        // fall; the [1] entry is the change and is shown without a sign.
        passengerIncome.text = "$ " + Currency.currencyL(gl.User.passenger_income[0]);
        if (gl.User.passenger_income[1] > 0)
        {
            passengerIncomeChangeImage.sprite = ChangeSprites[0];
            passengerIncomeChange.text = Currency.currency(gl.User.passenger_income[1]);
            passengerIncomeChange.color = green_color2;
        }
        else if (gl.User.passenger_income[1] < 0)
        {
            passengerIncomeChangeImage.sprite = ChangeSprites[1];
            passengerIncomeChange.text = Currency.currency(gl.User.passenger_income[1] * -1);
            passengerIncomeChange.color = red_color;
        }
        else
        {
            passengerIncomeChangeImage.sprite = ChangeSprites[4];
            passengerIncomeChange.text = string.Empty;
        }

        if (passengerIncomeChange.preferredWidth >= max_value_width)
        {
            passengerIncomeChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, passengerIncomeChange.rectTransform.sizeDelta.y);
        }
        else
        {
            passengerIncomeChange.GetComponent<RectTransform>().sizeDelta = new Vector2(passengerIncomeChange.preferredWidth, passengerIncomeChange.rectTransform.sizeDelta.y);
        }

        // Same income pattern for cargo income.
        cargoIncome.text = "$ " + Currency.currencyL(gl.User.cargo_income[0]);
        if (gl.User.cargo_income[1] > 0)
        {
            cargoIncomeChangeImage.sprite = ChangeSprites[0];
            cargoIncomeChange.text = Currency.currency(gl.User.cargo_income[1]);
            cargoIncomeChange.color = green_color2;
        }
        else if (gl.User.cargo_income[1] < 0)
        {
            cargoIncomeChangeImage.sprite = ChangeSprites[1];
            cargoIncomeChange.text = Currency.currency(gl.User.cargo_income[1] * -1);
            cargoIncomeChange.color = red_color;
        }
        else
        {
            cargoIncomeChangeImage.sprite = ChangeSprites[4];
            cargoIncomeChange.text = string.Empty;
        }

        if (cargoIncomeChange.preferredWidth >= max_value_width)
        {
            cargoIncomeChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, cargoIncomeChange.rectTransform.sizeDelta.y);
        }
        else
        {
            cargoIncomeChange.GetComponent<RectTransform>().sizeDelta = new Vector2(cargoIncomeChange.preferredWidth, cargoIncomeChange.rectTransform.sizeDelta.y);
        }

        // Same income pattern for sub-business profit.
        subBusinessProfit.text = "$ " + Currency.currencyL(gl.User.subbiz_income[0]);
        if (gl.User.subbiz_income[1] > 0)
        {
            subBusinessProfitChangeImage.sprite = ChangeSprites[0];
            subBusinessProfitChange.text = Currency.currency(gl.User.subbiz_income[1]);
            subBusinessProfitChange.color = green_color2;
        }
        else if (gl.User.subbiz_income[1] < 0)
        {
            subBusinessProfitChangeImage.sprite = ChangeSprites[1];
            subBusinessProfitChange.text = Currency.currency(gl.User.subbiz_income[1] * -1);
            subBusinessProfitChange.color = red_color;
        }
        else
        {
            subBusinessProfitChangeImage.sprite = ChangeSprites[4];
            subBusinessProfitChange.text = string.Empty;
        }

        if (subBusinessProfitChange.preferredWidth >= max_value_width)
        {
            subBusinessProfitChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, subBusinessProfitChange.rectTransform.sizeDelta.y);
        }
        else
        {
            subBusinessProfitChange.GetComponent<RectTransform>().sizeDelta = new Vector2(subBusinessProfitChange.preferredWidth, subBusinessProfitChange.rectTransform.sizeDelta.y);
        }

        // Same income pattern for airport profit.
        airportProfit.text = "$ " + Currency.currencyL(gl.User.airport_income[0]);
        if (gl.User.airport_income[1] > 0)
        {
            airportProfitChangeImage.sprite = ChangeSprites[0];
            airportProfitChange.text = Currency.currency(gl.User.airport_income[1]);
            airportProfitChange.color = green_color2;
        }
        else if (gl.User.airport_income[1] < 0)
        {
            airportProfitChangeImage.sprite = ChangeSprites[1];
            airportProfitChange.text = Currency.currency(gl.User.airport_income[1] * -1);
            airportProfitChange.color = red_color;
        }
        else
        {
            airportProfitChangeImage.sprite = ChangeSprites[4];
            airportProfitChange.text = string.Empty;
        }

        if (airportProfitChange.preferredWidth >= max_value_width)
        {
            airportProfitChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, airportProfitChange.rectTransform.sizeDelta.y);
        }
        else
        {
            airportProfitChange.GetComponent<RectTransform>().sizeDelta = new Vector2(airportProfitChange.preferredWidth, airportProfitChange.rectTransform.sizeDelta.y);
        }

        // Total income uses the bright green rather than the darker one, and reads total_profit
        // and total_profit_dif from initData.
        totalIncome.text = "$ " + Currency.currencyL(total_profit);
        if (total_profit_dif > 0)
        {
            totalIncomeChangeImage.sprite = ChangeSprites[0];
            totalIncomeChange.text = Currency.currency(total_profit_dif);
            totalIncomeChange.color = green_color;
        }
        else if (total_profit_dif < 0)
        {
            totalIncomeChangeImage.sprite = ChangeSprites[1];
            totalIncomeChange.text = Currency.currency(total_profit_dif * -1);
            totalIncomeChange.color = red_color;
        }
        else
        {
            totalIncomeChangeImage.sprite = ChangeSprites[4];
            totalIncomeChange.text = string.Empty;
        }

        if (totalIncomeChange.preferredWidth >= max_value_width)
        {
            totalIncomeChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, totalIncomeChange.rectTransform.sizeDelta.y);
        }
        else
        {
            totalIncomeChange.GetComponent<RectTransform>().sizeDelta = new Vector2(totalIncomeChange.preferredWidth, totalIncomeChange.rectTransform.sizeDelta.y);
        }

        // Aircraft sales, purchases and depreciation are single values without a change indicator,
        // and none of them enters net profit or the totals.
        airplaneSalesIncome.text = "$ " + Currency.currencyL(gl.User.sellplane_income);
        airplanePurchase.text = "$ " + Currency.currencyL(gl.User.buyplane_exp);
        airplaneDepreciation.text = "$ " + Currency.currencyL(gl.User.depreciation);

        // Expense lines reverse the income mapping: a fall in cost gets sprite 2 and the darker
        // green, and a rise gets sprite 3 and red.
        personnelExpense.text = "$ " + Currency.currencyL(gl.User.personal_exp[0]);
        if (gl.User.personal_exp[1] < 0)
        {
            personnelExpenseChangeImage.sprite = ChangeSprites[2];
            personnelExpenseChange.text = Currency.currency(gl.User.personal_exp[1] * -1);
            personnelExpenseChange.color = green_color2;
        }
        else if (gl.User.personal_exp[1] > 0)
        {
            personnelExpenseChangeImage.sprite = ChangeSprites[3];
            personnelExpenseChange.text = Currency.currency(gl.User.personal_exp[1]);
            personnelExpenseChange.color = red_color;
        }
        else
        {
            personnelExpenseChangeImage.sprite = ChangeSprites[4];
            personnelExpenseChange.text = string.Empty;
        }

        if (personnelExpenseChange.preferredWidth >= max_value_width)
        {
            personnelExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, personnelExpenseChange.rectTransform.sizeDelta.y);
        }
        else
        {
            personnelExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(personnelExpenseChange.preferredWidth, personnelExpenseChange.rectTransform.sizeDelta.y);
        }

        // Same cost pattern for fuel expense.
        fuelExpense.text = "$ " + Currency.currencyL(gl.User.fuel_exp[0]);
        if (gl.User.fuel_exp[1] < 0)
        {
            fuelExpenseChangeImage.sprite = ChangeSprites[2];
            fuelExpenseChange.text = Currency.currency(gl.User.fuel_exp[1] * -1);
            fuelExpenseChange.color = green_color2;
        }
        else if (gl.User.fuel_exp[1] > 0)
        {
            fuelExpenseChangeImage.sprite = ChangeSprites[3];
            fuelExpenseChange.text = Currency.currency(gl.User.fuel_exp[1]);
            fuelExpenseChange.color = red_color;
        }
        else
        {
            fuelExpenseChangeImage.sprite = ChangeSprites[4];
            fuelExpenseChange.text = string.Empty;
        }

        if (fuelExpenseChange.preferredWidth >= max_value_width)
        {
            fuelExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, fuelExpenseChange.rectTransform.sizeDelta.y);
        }
        else
        {
            fuelExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(fuelExpenseChange.preferredWidth, fuelExpenseChange.rectTransform.sizeDelta.y);
        }

        // Same cost pattern for investment expense.
        investmentExpense.text = "$ " + Currency.currencyL(gl.User.invest_exp[0]);
        if (gl.User.invest_exp[1] < 0)
        {
            investmentExpenseChangeImage.sprite = ChangeSprites[2];
            investmentExpenseChange.text = Currency.currency(gl.User.invest_exp[1] * -1);
            investmentExpenseChange.color = green_color2;
        }
        else if (gl.User.invest_exp[1] > 0)
        {
            investmentExpenseChangeImage.sprite = ChangeSprites[3];
            investmentExpenseChange.text = Currency.currency(gl.User.invest_exp[1]);
            investmentExpenseChange.color = red_color;
        }
        else
        {
            investmentExpenseChangeImage.sprite = ChangeSprites[4];
            investmentExpenseChange.text = string.Empty;
        }

        if (investmentExpenseChange.preferredWidth >= max_value_width)
        {
            investmentExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, investmentExpenseChange.rectTransform.sizeDelta.y);
        }
        else
        {
            investmentExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(investmentExpenseChange.preferredWidth, investmentExpenseChange.rectTransform.sizeDelta.y);
        }

        // Same cost pattern for insurance premiums.
        insurancePremium.text = "$ " + Currency.currencyL(gl.User.insurance_exp[0]);
        if (gl.User.insurance_exp[1] < 0)
        {
            insurancePremiumChangeImage.sprite = ChangeSprites[2];
            insurancePremiumChange.text = Currency.currency(gl.User.insurance_exp[1] * -1);
            insurancePremiumChange.color = green_color2;
        }
        else if (gl.User.insurance_exp[1] > 0)
        {
            insurancePremiumChangeImage.sprite = ChangeSprites[3];
            insurancePremiumChange.text = Currency.currency(gl.User.insurance_exp[1]);
            insurancePremiumChange.color = red_color;
        }
        else
        {
            insurancePremiumChangeImage.sprite = ChangeSprites[4];
            insurancePremiumChange.text = string.Empty;
        }

        if (insurancePremiumChange.preferredWidth >= max_value_width)
        {
            insurancePremiumChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, insurancePremiumChange.rectTransform.sizeDelta.y);
        }
        else
        {
            insurancePremiumChange.GetComponent<RectTransform>().sizeDelta = new Vector2(insurancePremiumChange.preferredWidth, insurancePremiumChange.rectTransform.sizeDelta.y);
        }

        // Same cost pattern for slot expense.
        slotExpense.text = "$ " + Currency.currencyL(gl.User.slot_exp[0]);
        if (gl.User.slot_exp[1] < 0)
        {
            slotExpenseChangeImage.sprite = ChangeSprites[2];
            slotExpenseChange.text = Currency.currency(gl.User.slot_exp[1] * -1);
            slotExpenseChange.color = green_color2;
        }
        else if (gl.User.slot_exp[1] > 0)
        {
            slotExpenseChangeImage.sprite = ChangeSprites[3];
            slotExpenseChange.text = Currency.currency(gl.User.slot_exp[1]);
            slotExpenseChange.color = red_color;
        }
        else
        {
            slotExpenseChangeImage.sprite = ChangeSprites[4];
            slotExpenseChange.text = string.Empty;
        }

        if (slotExpenseChange.preferredWidth >= max_value_width)
        {
            slotExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, slotExpenseChange.rectTransform.sizeDelta.y);
        }
        else
        {
            slotExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(slotExpenseChange.preferredWidth, slotExpenseChange.rectTransform.sizeDelta.y);
        }

        // Same cost pattern for office expense.
        officeExpense.text = "$ " + Currency.currencyL(gl.User.office_exp[0]);
        if (gl.User.office_exp[1] < 0)
        {
            officeExpenseChangeImage.sprite = ChangeSprites[2];
            officeExpenseChange.text = Currency.currency(gl.User.office_exp[1] * -1);
            officeExpenseChange.color = green_color2;
        }
        else if (gl.User.office_exp[1] > 0)
        {
            officeExpenseChangeImage.sprite = ChangeSprites[3];
            officeExpenseChange.text = Currency.currency(gl.User.office_exp[1]);
            officeExpenseChange.color = red_color;
        }
        else
        {
            officeExpenseChangeImage.sprite = ChangeSprites[4];
            officeExpenseChange.text = string.Empty;
        }

        if (officeExpenseChange.preferredWidth >= max_value_width)
        {
            officeExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, officeExpenseChange.rectTransform.sizeDelta.y);
        }
        else
        {
            officeExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(officeExpenseChange.preferredWidth, officeExpenseChange.rectTransform.sizeDelta.y);
        }

        // Same cost pattern for facility expense.
        facilityExpense.text = "$ " + Currency.currencyL(gl.User.facility_exp[0]);
        if (gl.User.facility_exp[1] < 0)
        {
            facilityExpenseChangeImage.sprite = ChangeSprites[2];
            facilityExpenseChange.text = Currency.currency(gl.User.facility_exp[1] * -1);
            facilityExpenseChange.color = green_color2;
        }
        else if (gl.User.facility_exp[1] > 0)
        {
            facilityExpenseChangeImage.sprite = ChangeSprites[3];
            facilityExpenseChange.text = Currency.currency(gl.User.facility_exp[1]);
            facilityExpenseChange.color = red_color;
        }
        else
        {
            facilityExpenseChangeImage.sprite = ChangeSprites[4];
            facilityExpenseChange.text = string.Empty;
        }

        if (facilityExpenseChange.preferredWidth >= max_value_width)
        {
            facilityExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, facilityExpenseChange.rectTransform.sizeDelta.y);
        }
        else
        {
            facilityExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(facilityExpenseChange.preferredWidth, facilityExpenseChange.rectTransform.sizeDelta.y);
        }

        // Same cost pattern for maintenance expense.
        maintenanceExpense.text = "$ " + Currency.currencyL(gl.User.maintenance_exp[0]);
        if (gl.User.maintenance_exp[1] < 0)
        {
            maintenanceExpenseChangeImage.sprite = ChangeSprites[2];
            maintenanceExpenseChange.text = Currency.currency(gl.User.maintenance_exp[1] * -1);
            maintenanceExpenseChange.color = green_color2;
        }
        else if (gl.User.maintenance_exp[1] > 0)
        {
            maintenanceExpenseChangeImage.sprite = ChangeSprites[3];
            maintenanceExpenseChange.text = Currency.currency(gl.User.maintenance_exp[1]);
            maintenanceExpenseChange.color = red_color;
        }
        else
        {
            maintenanceExpenseChangeImage.sprite = ChangeSprites[4];
            maintenanceExpenseChange.text = string.Empty;
        }
        if (maintenanceExpenseChange.preferredWidth >= max_value_width)
        {
            maintenanceExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, maintenanceExpenseChange.rectTransform.sizeDelta.y);
        }
        else
        {
            maintenanceExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(maintenanceExpenseChange.preferredWidth, maintenanceExpenseChange.rectTransform.sizeDelta.y);
        }

        // Same cost pattern for airplane lease expense.
        airplaneLeaseExpense.text = "$ " + Currency.currencyL(gl.User.lease_exp[0]);
        if (gl.User.lease_exp[1] < 0)
        {
            airplaneLeaseExpenseChangeImage.sprite = ChangeSprites[2];
            airplaneLeaseExpenseChange.text = Currency.currency(gl.User.lease_exp[1] * -1);
            airplaneLeaseExpenseChange.color = green_color2;
        }
        else if (gl.User.lease_exp[1] > 0)
        {
            airplaneLeaseExpenseChangeImage.sprite = ChangeSprites[3];
            airplaneLeaseExpenseChange.text = Currency.currency(gl.User.lease_exp[1]);
            airplaneLeaseExpenseChange.color = red_color;
        }
        else
        {
            airplaneLeaseExpenseChangeImage.sprite = ChangeSprites[4];
            airplaneLeaseExpenseChange.text = string.Empty;
        }

        if (airplaneLeaseExpenseChange.preferredWidth >= max_value_width)
        {
            airplaneLeaseExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, airplaneLeaseExpenseChange.rectTransform.sizeDelta.y);
        }
        else
        {
            airplaneLeaseExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(airplaneLeaseExpenseChange.preferredWidth, airplaneLeaseExpenseChange.rectTransform.sizeDelta.y);
        }

        // Same cost pattern for alliance expense.
        allianceExpense.text = "$ " + Currency.currencyL(gl.User.alliance_exp[0]);
        if (gl.User.alliance_exp[1] < 0)
        {
            allianceExpenseChangeImage.sprite = ChangeSprites[2];
            allianceExpenseChange.text = Currency.currency(gl.User.alliance_exp[1] * -1);
            allianceExpenseChange.color = green_color2;
        }
        else if (gl.User.alliance_exp[1] > 0)
        {
            allianceExpenseChangeImage.sprite = ChangeSprites[3];
            allianceExpenseChange.text = Currency.currency(gl.User.alliance_exp[1]);
            allianceExpenseChange.color = red_color;
        }
        else
        {
            allianceExpenseChangeImage.sprite = ChangeSprites[4];
            allianceExpenseChange.text = string.Empty;
        }

        if (allianceExpenseChange.preferredWidth >= max_value_width)
        {
            allianceExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, allianceExpenseChange.rectTransform.sizeDelta.y);
        }
        else
        {
            allianceExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(allianceExpenseChange.preferredWidth, allianceExpenseChange.rectTransform.sizeDelta.y);
        }

        // Total expense uses the bright green for a fall, and its figures come from initData's
        // sums over the ten categories.
        totalExpense.text = "$ " + Currency.currencyL(total_expense);
        if (total_expense_dif < 0)
        {
            totalExpenseChangeImage.sprite = ChangeSprites[2];
            totalExpenseChange.text = Currency.currency(total_expense_dif * -1);
            totalExpenseChange.color = green_color;
        }
        else if (total_expense_dif > 0)
        {
            totalExpenseChangeImage.sprite = ChangeSprites[3];
            totalExpenseChange.text = Currency.currency(total_expense_dif);
            totalExpenseChange.color = red_color;
        }
        else
        {
            totalExpenseChangeImage.sprite = ChangeSprites[4];
            totalExpenseChange.text = string.Empty;
        }

        if (totalExpenseChange.preferredWidth >= max_value_width)
        {
            totalExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(max_value_width, totalExpenseChange.rectTransform.sizeDelta.y);
        }
        else
        {
            totalExpenseChange.GetComponent<RectTransform>().sizeDelta = new Vector2(totalExpenseChange.preferredWidth, totalExpenseChange.rectTransform.sizeDelta.y);
        }
    }
    
    /// <summary>
    /// The chosen tab gets tabImg[0], the selected size and no transition, and is made
    /// non-interactable so it cannot be pressed again. The other tab gets tabImg[1], the unselected
    /// size and a colour-tint transition, and is made interactable. Any index other than 0 or 1 is
    /// stored in now_tab without changing the view.
    /// </summary>
    public void selectTab(int tab_num)
    {
        // Selecting the tab that is already current returns before the sound plays.
        if (now_tab == tab_num) return;
        if (isStarted) gl.PlaySound_ClickButton();

        now_tab = tab_num;

        if (now_tab == 0)
        {
            managementBg.SetActive(true);
            financialBg.SetActive(false);

            managementReport.SetActive(true);
            financialReport.SetActive(false);

            tabBtn[0].image.sprite = tabImg[0];
            tabBtn[1].image.sprite = tabImg[1];

            rt_tab[0].sizeDelta = on_tab_size;
            rt_tab[1].sizeDelta = off_tab_size;

            tabBtn[0].transition = Selectable.Transition.None;
            tabBtn[1].transition = Selectable.Transition.ColorTint;

            tabBtn[0].interactable = false;
            tabBtn[1].interactable = true;

        }
        else if (now_tab == 1)
        {
            managementBg.SetActive(false);
            financialBg.SetActive(true);

            managementReport.SetActive(false);
            financialReport.SetActive(true);

            tabBtn[0].image.sprite = tabImg[1];
            tabBtn[1].image.sprite = tabImg[0];

            rt_tab[0].sizeDelta = off_tab_size;
            rt_tab[1].sizeDelta = on_tab_size;

            tabBtn[0].transition = Selectable.Transition.ColorTint;
            tabBtn[1].transition = Selectable.Transition.None;

            tabBtn[0].interactable = true;
            tabBtn[1].interactable = false;
        }
    }

    /// <summary>
    /// Stores the index on gl before Instantiate, so it is already set when the new object's
    /// scripts start, then plays the page sound.
    /// </summary>
    public void OnTouchGraph(int graphIndex)
    {
        gl.GraphIndex = graphIndex;
        gl.PlaySound_OpeningPage();
        // Resources.Load returns null when no prefab exists at this path, and Instantiate then
        // throws.
        Instantiate(Resources.Load("SubView/Report/GraphVC") as GameObject);
    }

    /// <summary>
    /// Sets gl.HelpNum to 17 before the help prefab is created.
    /// </summary>
    public void OnTouchHelp ()
    {
        if(gl != null) gl.HelpNum = 17;

        gl.PlaySound_HelpButton();
        Instantiate(Resources.Load("SubView/HelpVC") as GameObject);
    }
    
    /// <summary>
    /// Clears the SceneLoader registration before destroying the object, so SceneLoader no longer
    /// points at a destroyed view.
    /// </summary>
    public void OnTouchClose()
    {
        if(gl != null) gl.PlaySound_ClosingPage();

        SceneLoader.iReportVC = null;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Inserts head and tail into a custom numeric format around a grouped pattern with one rounded
    /// decimal; for example, 3.14 with empty head and tail gives "3.1". Characters in head or tail
    /// that the format syntax treats specially, such as 0, #, . or %, are interpreted rather than
    /// copied.
    /// </summary>
    string CustomCurrency(string head, float value, string tail)
    {
        string temp;
        temp = string.Format("{0:" + head + ",#,0.0" + tail + "}", value);

        return temp;
    }

    /// <summary>
    /// Long overload: whole numbers with group separators and no decimals. For example, 1234567
    /// with empty head and tail gives "1,234,567" under a culture that groups with commas.
    /// </summary>
    string CustomCurrency(string head, long value, string tail)
    {
        string temp;
        temp = string.Format("{0:" + head + "#,0" + tail + "}", value);

        return temp;
    }

    /// <summary>
    /// Int overload with the same format as the long one; the argument's compile-time type decides
    /// between these and the one-decimal float version.
    /// </summary>
    string CustomCurrency(string head, int value, string tail)
    {
        string temp;
        temp = string.Format("{0:" + head + "#,0" + tail + "}", value);

        return temp;
    }
}
