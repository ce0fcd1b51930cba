/*
 * Lets the player change how many counters (facility 1), offices (facility 2) or fuel tanks
 * (facility 3) they hold at the chosen airport, and sends the new count to the server. Start
 * checks whether the player's passenger and cargo routes touch this airport and sums fuel tanks
 * across all airports. updateView then records the starting count and usage rate as a baseline.
 * While the minus or plus button is held, Update takes one step and starts a repeating coroutine,
 * and LateUpdate stops it on release. Every change passes through updateSetRequest, which projects
 * the new usage rate, shows the cost and enables or disables each button. Request is enabled only
 * while the count differs from its starting value. A successful reply writes the count and
 * projected rate back into gl.UserAirport.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Etc.Classes.Lang;

public class RequestSubManager : NetworkObject
{
    private AirportUIManager _AirportUIManager;

    public Image imageTitle;
    public Sprite spriteCounter;
    public Sprite spriteOffice;
    public Sprite spriteTank;

    public Text textTitle;
    public Text textMonthlyChargeText;
    public Text textMonthlyCharge;

    public Text textUsingCounterText;
    public Text textUsingCounter;
    public Button buttonMinus;
    public Button buttonPlus;

    public Text textUsingRateText;
    public Text textUsingRate;

    public Image imageIcon;
    public Sprite spriteCash;
    public Sprite spriteCredit;
    public Text textTotalMonthlyCostText;
    public Text textTotalMonthlyCost;
    public Text textMonthly;
    public Button buttonRequest;

    /// <summary>
    /// True while a held button repeats. It stops Update from starting a second coroutine and lets
    /// LateUpdate end the hold.
    /// </summary>
    bool _isButtonTouchState;

    /// <summary>
    /// Computed only for counters and offices. isOpenRoute covers routes with classify 0 and
    /// isCargoRoute covers classify 1.
    /// </summary>
    bool isOpenRoute;
    bool isCargoRoute;

    /// <summary>
    /// Sum of fuel tanks over every airport in gl.UserAirport, not just this one.
    /// </summary>
    int totalFuelTank;
    int monthlyCharge;

    /// <summary>
    /// setNum is the proposed count and newUsageRate its projected usage. preNum and preUsageRate
    /// are the baseline read in updateView.
    /// </summary>
    int setNum;
    float newUsageRate;

    int preNum;
    float preUsageRate;
    
    /// <summary>
    /// The default is replaced in Start by gl.FuelTankCredit, the credit cost of each added tank.
    /// </summary>
    int creditFacility = 6;

    /// <summary>
    /// The count when the panel opened. Request is enabled only when setNum differs from it.
    /// </summary>
    int tempNum;

    /// <summary>
    /// Hold time in seconds. Auto-repeat starts once it reaches 0.5.
    /// </summary>
    float buttonDelayTime;

    void Start()
    {
        _AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();
        creditFacility = gl.FuelTankCredit;

        if (gl.SelectedFacility == 1 || gl.SelectedFacility == 2)
        {
            isOpenRoute = false;
            isCargoRoute = false;
            
            for (int i = 0; i < gl.RouteNum[0]; i++)
            {
                // A route matches if either endpoint (index 0 or 1) is this city and airport. Only
                // cs values of 0 or above 2 count; routes with cs 1 or 2 are skipped.
                if ((gl.Route[0, i].city[0] == gl.SelectedCityforAirport && gl.Route[0, i].airport[0] == gl.SelectedAirportforAirport && gl.Route[0, i].classify == 0) || (gl.Route[0, i].city[1] == gl.SelectedCityforAirport && gl.Route[0, i].airport[1] == gl.SelectedAirportforAirport && gl.Route[0, i].classify == 0))
                {
                    if (gl.Route[0, i].cs == 0 || gl.Route[0, i].cs > 2)
                    {
                        isOpenRoute = true;
                        break;
                    }
                }
            }

            // The same scan as above, for routes with classify 1.
            for (int i = 0; i < gl.RouteNum[0]; i++)
            {
                if ((gl.Route[0, i].city[0] == gl.SelectedCityforAirport && gl.Route[0, i].airport[0] == gl.SelectedAirportforAirport && gl.Route[0, i].classify == 1) || (gl.Route[0, i].city[1] == gl.SelectedCityforAirport && gl.Route[0, i].airport[1] == gl.SelectedAirportforAirport && gl.Route[0, i].classify == 1))
                {
                    if (gl.Route[0, i].cs == 0 || gl.Route[0, i].cs > 2)
                    {
                        isCargoRoute = true;
                        break;
                    }
                }
            }
        }

        // The button starts disabled, and updateSetRequest re-enables it only on a change.
        // countFuelTank must run before updateView, which uses totalFuelTank.
        SetGui.SetButtonDisable(buttonRequest);
        countFuelTank();
        updateView();
        updateText();
    }

    void Update()
    {
        if (Input.GetButtonDown("Fire1") && !_isButtonTouchState)
        {
            Debug.Log("Begin");
            // The button pressed is found by which object the EventSystem has selected when the
            // press happens.
            if (buttonMinus.gameObject == EventSystem.current.currentSelectedGameObject)
            {
                // Resetting the timer makes each new hold wait 0.5 s again before repeating.
                buttonDelayTime = 0.0f;
                if (setNum > 0)
                {
                    if (gl.SelectedFacility == 3)
                    {
                        // The fuel held needs Ceil(HoldingFuel / 40) tanks. After one removal the
                        // total would be totalFuelTank minus this airport's tanks plus (setNum -
                        // 1). With HoldingFuel 130 (needs 4), total 5, 2 here and setNum 2: 5 - 2
                        // + 1 = 4, so removal is allowed; at setNum 1 it would be 3 and is
                        // refused.
                        if (Mathf.Ceil(gl.HoldingFuel / 40.0f) <= totalFuelTank - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank + (setNum - 1))
                        {
                            Minus();

                            _isButtonTouchState = true;
                            StartCoroutine("OnMinus");
                        }
                    }
                    else if (!isOpenRoute)
                    {
                        Minus();

                        _isButtonTouchState = true;
                        StartCoroutine("OnMinus");
                    }
                    else
                    {
                        // With an open route, at least one must remain and the projected rate must
                        // stay below 100; preNum 4, setNum 3, rate 40 gives 40 * (4 / 2) = 80, so
                        // the step is allowed.
                        if (((setNum - 1) > 0) && (preUsageRate * (preNum / (setNum - 1)) < 100f))
                        {
                            Minus();

                            _isButtonTouchState = true;
                            StartCoroutine("OnMinus");
                        }
                    }
                }
            }
            else if (buttonPlus.gameObject == EventSystem.current.currentSelectedGameObject)
            {
                buttonDelayTime = 0.0f;
                // Counters and offices may rise to three above the current count; fuel tanks are
                // capped at 3 in total.
                if ((((gl.SelectedFacility == 1 && setNum < gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter + 3)
                    || (gl.SelectedFacility == 2 && setNum < gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office + 3))
                    || (gl.SelectedFacility == 3 && setNum < 3)))
                {
                    Plus();

                    _isButtonTouchState = true;
                    StartCoroutine("OnPlus");
                }
            }
        }
    }

    void LateUpdate()
    {
        if (Input.GetButtonUp("Fire1") && _isButtonTouchState)
        {
            Debug.Log("END");
            stopChangeValue();
        }
    }

    /// <summary>
    /// Clearing the selected object makes the next press see a fresh selection. updateSetRequest
    /// also calls this when a limit is hit, which ends any hold.
    /// </summary>
    void stopChangeValue()
    {
        _isButtonTouchState = false;
        StopCoroutine("OnMinus");
        StopCoroutine("OnPlus");

        EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Repeats Update's checks because the coroutine calls it again and again while setNum keeps
    /// changing.
    /// </summary>
    void Minus()
    {
        if (setNum > 0)
        {
            if (gl.SelectedFacility == 3)
            {
                if (Mathf.Ceil(gl.HoldingFuel / 40.0f) <= totalFuelTank - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank + (setNum - 1))
                {
                    gl.PlaySound_PlusMinus();

                    setNum--;
                    updateSetRequest();
                }
            }
            else if (!isOpenRoute)
            {
                gl.PlaySound_PlusMinus();

                setNum--;
                updateSetRequest();
            }
            else
            {
                if (((setNum - 1) > 0) && (preUsageRate * (preNum / (setNum - 1)) < 100f))
                {
                    gl.PlaySound_PlusMinus();

                    setNum--;
                    updateSetRequest();
                }
            }
        }
    }

    void Plus()
    {
        if ((((gl.SelectedFacility == 1 && setNum < gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter + 3)
            || (gl.SelectedFacility == 2 && setNum < gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office + 3))
            || (gl.SelectedFacility == 3 && setNum < 3)))
        {
            gl.PlaySound_PlusMinus();

            setNum++;
            updateSetRequest();
        }
    }

    /// <summary>
    /// Ticks every 0.05 s. For the first 0.5 s (about ten ticks) it only adds to the timer, then
    /// steps once per tick. The first step was already taken by Update.
    /// </summary>
    IEnumerator OnMinus()
    {
        while (_isButtonTouchState)
        {
            yield return new WaitForSeconds(0.05f);

            if (buttonDelayTime < 0.5f)
            {
                buttonDelayTime += 0.05f;
            }
            else
            {
                Minus();
            }
        }
    }
    
    IEnumerator OnPlus()
    {
        while (_isButtonTouchState)
        {
            yield return new WaitForSeconds(0.05f);

            if (buttonDelayTime < 0.5f)
            {
                buttonDelayTime += 0.05f;
            }
            else
            {
                Plus();
            }
        }
    }

    void countFuelTank()
    {
        totalFuelTank = 0;
        // Walks a fixed 487 by 3 grid. It runs again after a fuel tank request succeeds, so the
        // total stays current.
        for (int i = 0; i < 487; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                totalFuelTank += gl.UserAirport[i,j].fuel_tank;
            }
        }
    }

    void updateView()
    {
        Lang lang = new Lang("language", "requestsub_" + gl.Language.ToString());

        textTitle.text = lang.getString("title_" + gl.SelectedFacility.ToString());

        if (gl.SelectedFacility == 1)
        {
            imageTitle.sprite = spriteCounter;

            textUsingCounterText.text = lang.getString("usingcounter");

            imageIcon.sprite = spriteCash;
            // The charge for one unit; updateSetRequest multiplies it by setNum.
            monthlyCharge = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_cost;
            textMonthlyCharge.text = "$" + Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_cost) + "K";

            setNum = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter;
            preNum = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter;
            preUsageRate = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage;
            // A zero rate is shown as "0%" rather than as a formatted "0.0%".
            if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage == 0)
            {
                textUsingRate.text = "0%";
            }
            else
            {
                textUsingRate.text = string.Format("{0:f1}", gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage) + "%";
            }

            textTotalMonthlyCostText.text = lang.getString("totalcost");
        }
        else if (gl.SelectedFacility == 2)
        {
            imageTitle.sprite = spriteOffice;

            textUsingCounterText.text = lang.getString("usingoffice");

            imageIcon.sprite = spriteCash;
            monthlyCharge = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_cost;
            textMonthlyCharge.text = "$" + Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_cost) + "K";

            setNum = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office;
            preNum = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office;
            preUsageRate = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage;
            if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage == 0)
            {
                textUsingRate.text = "0%";
            }
            else
            {
                textUsingRate.text = string.Format("{0:f1}", gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage) + "%";
            }

            textTotalMonthlyCostText.text = lang.getString("totalcost");
        }
        else if (gl.SelectedFacility == 3)
        {
            imageTitle.sprite = spriteTank;

            textUsingCounterText.text = lang.getString("usingtank");

            // Fuel tanks are paid in credit, so the credit icon and the "buildcost" label are used
            // instead of monthly cash.
            imageIcon.sprite = spriteCredit;
            monthlyCharge = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fueltank_cost;
            textMonthlyCharge.text = "$" + Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fueltank_cost) + "K";

            setNum = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank;
            if (totalFuelTank > 0)
            {
                // Each tank counts as 40 units of capacity, summed over all airports.
                textUsingRate.text = string.Format("{0:f1}", gl.HoldingFuel / (40 * totalFuelTank) * 100f) + "%";
            }
            else
            {
                textUsingRate.text = "0%";
            }

            preNum = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank;
            preUsageRate = gl.HoldingFuel / (40 * totalFuelTank) * 100f;

            textTotalMonthlyCostText.text = lang.getString("buildcost");
        }

        // tempNum must be set before updateSetRequest so that Request starts disabled.
        tempNum = setNum;
        updateSetRequest();
    }

    public void updateText()
    {
        if (gl == null) { return; }

        Lang lang = new Lang("language", "requestsub_" + gl.Language.ToString());
        textMonthlyChargeText.text = lang.getString("monthlycharge");
        textUsingRateText.text = lang.getString("usingrate");
        buttonRequest.transform.FindChild("Text").GetComponent<Text>().text = lang.getString("request");
    }

    void updateSetRequest()
    {
        Lang lang = new Lang("language", "requestsub_" + gl.Language.ToString());
        textUsingCounter.text = setNum.ToString();

        // The default cost text is monthlyCharge * setNum; a charge of 150 with 3 units shows 450
        // formatted plus the month label. It is replaced below for fuel tanks.
        textTotalMonthlyCost.text = Currency.currency(monthlyCharge * setNum) + "K" + lang.getString("month");

        if (gl.SelectedFacility == 3)
        {
            if (setNum > gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank)
            {
                // Only tanks above the current count cost credit; with 1 owned, setNum 3 and
                // creditFacility 6 this shows "X 12".
                textTotalMonthlyCost.text = "X " + ((setNum - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank) * creditFacility).ToString();
                imageIcon.gameObject.SetActive(true);
            }
            else
            {
                textTotalMonthlyCost.text = string.Empty;
                imageIcon.gameObject.SetActive(false);
            }

            // The baseline rate is scaled by preNum / (preNum - current + setNum). preNum equals
            // the current count until the reply, so this is preNum / setNum; 60% with 2 tanks
            // becomes 40% at 3.
            if ((preUsageRate * ((float)preNum / (float)(preNum - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank + setNum))) > 0)
            {
                textUsingRate.text = string.Format("{0:f1}", (preUsageRate * ((float)preNum / (float)(preNum - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank + setNum)))) + "%";
                newUsageRate = preUsageRate * ((float)preNum / (float)(preNum - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank + setNum));
            }
            else
            {
                textUsingRate.text = "0%";
                newUsageRate = 0;
            }

            // At the cap of 3, plus is disabled and any hold is stopped.
            if (setNum == 3)
            {
                SetGui.SetButtonDisable(buttonPlus);
                stopChangeValue();
            }
            else
            {
                SetGui.SetButtonEnable(buttonPlus);
            }

            // Minus is disabled at zero or when the fuel check used by Minus would refuse the next
            // step.
            if (setNum == 0 || Mathf.Ceil(gl.HoldingFuel / 40.0f) > totalFuelTank - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank + (setNum - 1))
            {
                SetGui.SetButtonDisable(buttonMinus);
                stopChangeValue();
            }
            else
            {
                SetGui.SetButtonEnable(buttonMinus);
            }
        }
        else
        {
            if (gl.SelectedFacility == 1)
            {
                // The plus cap for counters and offices is the current count plus 3.
                if (setNum == gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter + 3)
                {
                    SetGui.SetButtonDisable(buttonPlus);
                    stopChangeValue();
                }
                else
                {
                    SetGui.SetButtonEnable(buttonPlus);
                }
            }
            else if (gl.SelectedFacility == 2)
            {
                if (setNum == gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office + 3)
                {
                    SetGui.SetButtonDisable(buttonPlus);
                    stopChangeValue();
                }
                else
                {
                    SetGui.SetButtonEnable(buttonPlus);
                }
            }

            if (setNum > 0)
            {
                // The baseline rate is scaled by preNum / setNum; 80% with 2 counters becomes 40%
                // at 4.
                textUsingRate.text = string.Format("{0:f1}", (preUsageRate * (preNum / (float)setNum))) + "%";
                newUsageRate = preUsageRate * (preNum / (float)setNum);
            }
            else
            {
                textUsingRate.text = "0%";
                newUsageRate = 0;
            }

            if (!isOpenRoute)
            {
                // With only a cargo route, the counter minus stays enabled at 1 but the office
                // minus is disabled. Above 1, minus is disabled once one fewer would push the rate
                // over 100.
                if (isCargoRoute)
                {
                    if (setNum == 1)
                    {
                        if (gl.SelectedFacility == 1)
                        {
                            SetGui.SetButtonEnable(buttonMinus);
                        }
                        else if (gl.SelectedFacility == 2)
                        {
                            SetGui.SetButtonDisable(buttonMinus);
                        }

                        stopChangeValue();
                    }
                    else if (setNum > 1)
                    {
                        if ((preUsageRate * (preNum / (float)(setNum - 1))) > 100)
                        {
                            SetGui.SetButtonDisable(buttonMinus);
                            stopChangeValue();
                        }
                        else
                        {
                            SetGui.SetButtonEnable(buttonMinus);
                        }
                    }
                    else
                    {
                        SetGui.SetButtonEnable(buttonMinus);
                    }
                }
                else
                {
                    // With no route touching the airport, minus stays enabled; the zero check
                    // below still applies.
                    SetGui.SetButtonEnable(buttonMinus);
                }
            }
            else
            {
                textUsingRate.text = string.Format("{0:f1}", (preUsageRate * (preNum / (float)setNum))) + "%";
                newUsageRate = preUsageRate * (preNum / (float)setNum);

                // With an open route the count cannot go below 1.
                if (setNum == 1)
                {
                    SetGui.SetButtonDisable(buttonMinus);
                    stopChangeValue();
                }
                else if (setNum > 1)
                {
                    if ((preUsageRate * (preNum / (float)(setNum - 1))) > 100)
                    {
                        SetGui.SetButtonDisable(buttonMinus);
                        stopChangeValue();
                    }
                    else
                    {
                        SetGui.SetButtonEnable(buttonMinus);
                    }
                }
                else
                {
                    SetGui.SetButtonEnable(buttonMinus);
                }
            }

            // Comes last so that at zero it overrides any enable set above.
            if (setNum == 0)
            {
                SetGui.SetButtonDisable(buttonMinus);
                stopChangeValue();
            }
        }


        if (setNum != tempNum)
        {
            SetGui.SetButtonEnable(buttonRequest);
        }
        else
        {
            SetGui.SetButtonDisable(buttonRequest);
        }
    }

    public void RequestSub()
    {
        if (gl.SelectedFacility == 3)
        {
            // A reduction gives a negative cost and always passes. Adding 2 tanks at 6 credit each
            // needs 12 credit.
            if (((setNum - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank) * creditFacility) <= gl.Credit)
            {
                Debug.Log("Credit : " + ((setNum - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank) * creditFacility));
                // The fourth field is the new total count, not the difference.
                string postData = gl.SelectedCityforAirport.ToString() + "` " + gl.SelectedAirportforAirport.ToString() + "` " + gl.SelectedFacility.ToString() + "` " + setNum + "` " + gl.UserID + "` " + gl.Passwd;

                request_idx = REQUEST.REQUEST_FACILITY;
                RequestToServer("airport/request_facility_1.php", postData);
            }
            else
            {
                // Message 58; confirming it in closeMessageYes calls LoadInAppVC.
                showMessageBox(3, 58);
            }
        }
        else
        {
            string postData = gl.SelectedCityforAirport.ToString() + "` " + gl.SelectedAirportforAirport.ToString() + "` " + gl.SelectedFacility.ToString() + "` " + setNum + "` " + gl.UserID + "` " + gl.Passwd;

            request_idx = REQUEST.REQUEST_FACILITY;
            RequestToServer("airport/request_facility_1.php", postData);
        }
    }

    protected override void closeMessageYes()
    {
        base.closeMessageYes();

        switch (gl.MessageIndex)
        {
            case 58:
                LoadInAppVC();
                break;
        }
    }

    public void Close()
    {
        gl.PlaySound_ClosingPage();

        stopChangeValue();
        gl.IsAirportSubView = false;

        Destroy(transform.parent.gameObject);
    }

    protected override void ResponseFromServer(string content)
    {
        switch (request_idx)
        {
            case REQUEST.REQUEST_FACILITY:
                string[] data = Regex.Split(content, "` ");
                
                // Success is marked by the last field of the reply.
                if (data[data.Length - 1].Equals("request_ok"))
                {
                    if (gl.SelectedFacility == 1)
                    {
                        gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter = setNum;
                        // Stores the projected rate computed by updateSetRequest as the new usage.
                        gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage = newUsageRate;
                    }
                    else if (gl.SelectedFacility == 2)
                    {
                        gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office = setNum;
                        gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage = newUsageRate;
                    }
                    else if (gl.SelectedFacility == 3)
                    {
                        if (setNum > gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank)
                        {
                            // The credit deducted is read from field 0 of the reply, not from the
                            // local creditFacility calculation.
                            int changeCredit = int.Parse(data[0]);
                            gl.Credit -= changeCredit;
                            gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank = setNum;

                            UpdateMoneyView();
                        }
                        else
                        {
                            gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank = setNum;
                        }

                        // Recounts so totalFuelTank includes the new tank count.
                        countFuelTank();
                    }

                    showMessageBox(1, 26);
                    _AirportUIManager.updateTotalView();
                    Close();
                }
                else
                {
                    gl.MessageAdd = string.Format("[{0}]", content);
                    showMessageBox(2, 15);
                }
                break;
        }
    }

    #region NETWORK

    /// <summary>
    /// Set before each RequestToServer so ResponseFromServer picks the matching branch.
    /// </summary>
    REQUEST request_idx;

    enum REQUEST
    {
        REQUEST_FACILITY,
    }

    #endregion
}
