/*
 * Runs the slot-request panel for the airport picked by gl.SelectedCityforAirport and
 * gl.SelectedAirportforAirport. The player sets a requested slot count (setNum) with minus, plus
 * and max buttons, where a held button repeats, and ticks up to three sub-options. The player then
 * sends a normal request, an urgent request after a credit confirmation, or a cancel of a pending
 * request to the server. Start must call viewDidLoad before updateView, because viewDidLoad loads
 * setNum that updateView draws. Each send sets request_idx first, so ResponseFromServer picks the
 * matching branch, updates the airport and timer data, refreshes other views and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Etc;
using Etc.Classes;
using Etc.Classes.Date;
using Etc.Classes.Lang;

using System;

public class SlotManager : NetworkObject {
    /// <summary>
    /// Caps the spare slots: plus only steps while setNum + owned_slot - used_slot stays below 50.
    /// Example: owned 30, used 5, setNum 24 gives 49, so one more step to 25 is allowed, and
    /// updateView then disables plus at 50.
    /// </summary>
    private const int marginSlot = 50;
    private AirportUIManager _AirportUIManager;

    public Text textTitle;
    public Text textRequestSlotText;
    public Text textRequestSlotNum;

    public Button buttonMinus;
    public Button buttonPlus;
    public Button buttonMax;
    public Button buttonClose;
    public Button buttonCloseFrame;

    public Image imageMessage;
    public Text textMessage;

    public GameObject imageRequestSubFrame;
    public Text textRequestSubText;
    public Button[] buttonRequestSub = new Button[3];
    /// <summary>
    /// Local copies of the three sub-option toggles. Index 0 is the counter, 1 the office and 2 the
    /// warehouse, as updateSubRequest and ResponseFromServer use them.
    /// </summary>
    private bool[] checkRequestSub = new bool[3];
    public Sprite spriteCheck;
    public Sprite spriteUnCheck;

    public Text textTotalSlotsText;
    public Text textTotalSlots;
    public Text textMonthlyCostText;
    public Text textMonthlyCost;
    public Button buttonRequest;
    public Button buttonUrgentRequest;

    /// <summary>
    /// True while a plus or minus press is held. The repeat coroutines loop on it, Update ignores
    /// new presses while it is set, and only stopChangeValue clears it.
    /// </summary>
    private bool _isButtonTouchState;
    private int ownedSlot;
    /// <summary>
    /// Requested change in slots. It can go negative, because minus is allowed while setNum +
    /// owned_slot - used_slot stays above zero.
    /// </summary>
    private int setNum;

    /// <summary>
    /// 0 for a normal request, 1 for an express one. It decides how ResponseFromServer reads
    /// result[0].
    /// </summary>
    private int slot_request_type;
    /// <summary>
    /// Grows by 0.05 per coroutine tick until it reaches 0.5, which gives a hold delay of about
    /// half a second before auto-repeat starts.
    /// </summary>
    private float buttonDelayTime;

    private enum REQUEST {
        REQUEST_SLOT,
        REQUEST_CANCEL_SLOT,
    }

    /// <summary>
    /// Set just before each RequestToServer call, so the response is parsed for the request that
    /// was actually sent.
    /// </summary>
    private REQUEST request_idx;

    #region UnityScript event methods.
    void Start() {
        _AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();
        viewDidLoad();

        // The tutorial forces a request of 20 with the first two sub-options, replacing the value
        // viewDidLoad loaded. updateView runs after this so the display shows the forced value.
        if (gl.TutorialOn) {
            setNum = 20;
            gl.CheckSlotRequestSub[0] = true;
            gl.CheckSlotRequestSub[1] = true;
        }

        updateView();
        updateText();

        // Copied after the tutorial override so the local toggles match the gl values.
        for (int i = 0; i < 3; i++) {
            checkRequestSub[i] = gl.CheckSlotRequestSub[i];
        }
        // The sub-option frame is shown only when no slots are owned here and no request is
        // pending. Its activeSelf later decides whether the sub-options are sent and applied.
        if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot <= 0) {
            if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].request_slot != 0)
                imageRequestSubFrame.SetActive(false);
            else
                imageRequestSubFrame.SetActive(true);

            for (int i = 0; i < 3; i++) {
                if (checkRequestSub[i]) {
                    buttonRequestSub[i].image.sprite = spriteCheck;
                } else {
                    buttonRequestSub[i].image.sprite = spriteUnCheck;
                }
            }
        } else {
            imageRequestSubFrame.SetActive(false);
        }
    }

    void Update() {
        // Handles the first step of a press. The minus test keeps the value above zero before
        // stepping. Example: owned 10, used 8, setNum 0 gives 2, so setNum goes to -1, then -2,
        // and at 0 updateView disables minus.
        if (Input.GetButtonDown("Fire1") && !_isButtonTouchState && !gl.TutorialOn) {
            Debug.Log("Begin");
            if (buttonMinus.gameObject == EventSystem.current.currentSelectedGameObject
            && setNum + gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot > 0) {
                buttonDelayTime = 0f;
                gl.PlaySound_PlusMinus();
                setNum--;
                updateView();

                // The coroutine is started by name so that stopChangeValue can stop it by the same
                // string.
                _isButtonTouchState = true;
                StartCoroutine("OnMinus");
            } else if (buttonPlus.gameObject == EventSystem.current.currentSelectedGameObject
                && setNum < (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot
                - gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot) && setNum < 20) {
                if (setNum + gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot < marginSlot) {
                    buttonDelayTime = 0f;
                    gl.PlaySound_PlusMinus();
                    setNum++;
                    updateView();

                    _isButtonTouchState = true;
                    StartCoroutine("OnPlus");
                } else {
                    // Reaching the margin ends the hold instead of stepping.
                    stopChangeValue();
                }
            }
        }
    }

    void LateUpdate() {
        // Releasing the button ends any hold that Update started.
        if (Input.GetButtonUp("Fire1")
        && _isButtonTouchState == true) {
            stopChangeValue();
        }
    }
    #endregion

    private void stopChangeValue() {
        _isButtonTouchState = false;
        StopCoroutine("OnMinus");
        StopCoroutine("OnPlus");
        // Clearing the selection means a later press does not match a button in Update until that
        // button is selected again.
        EventSystem.current.SetSelectedGameObject(null);
    }

    #region button action method.
    /// <summary>
    /// Ticks every 0.05 s. The first ticks only build up buttonDelayTime, then each tick steps down
    /// once, about twenty steps a second, while the same floor as in Update holds.
    /// </summary>
    private IEnumerator OnMinus() {
        while (_isButtonTouchState) {
            yield return new WaitForSeconds(0.05f);

            if (buttonDelayTime < 0.5f) {
                buttonDelayTime += 0.05f;
                continue;
            }
            if (setNum + gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot > 0) {
                gl.PlaySound_PlusMinus();
                setNum--;
                updateView();
            }
        }
    }

    /// <summary>
    /// Repeats the Update plus checks each tick. At the free-slot or 20 limit it simply skips the
    /// step, since updateView already stops the hold at those values.
    /// </summary>
    private IEnumerator OnPlus() {
        while (_isButtonTouchState) {
            yield return new WaitForSeconds(0.05f);

            if (buttonDelayTime < 0.5f) {
                buttonDelayTime += 0.05f;
                continue;
            }
            if (setNum < (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot
                - gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot)
                && setNum < 20) {
                if (setNum + gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot < marginSlot) {
                    gl.PlaySound_PlusMinus();
                    setNum++;
                    updateView();
                } else {
                    stopChangeValue();
                }
            }
        }
    }
    #endregion
    #region View methods.
    /// <summary>
    /// Reloads setNum and the owned count from the airport data, then redraws.
    /// </summary>
    public void updateTotalView() {
        viewDidLoad();
        updateView();
    }

    /// <summary>
    /// A nonzero request_slot means a request is pending. The main button then becomes cancel and
    /// the steppers and the urgent button are hidden. Otherwise the panel is set up for a new
    /// request with the request button disabled.
    /// </summary>
    private void viewDidLoad() {
        ownedSlot = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot;

        setNum = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].request_slot;
        Debug.Log("Set Num : " + setNum);

        Lang lang = new Lang("language", "requestslot_" + gl.Language.ToString());
        if (setNum != 0) {
            gl.CheckRequestSlot = true;

            buttonRequest.transform.FindChild("Text").GetComponent<Text>().text = lang.getString("cancel");

            this.buttonMinus.gameObject.SetActive(false);
            this.buttonPlus.gameObject.SetActive(false);
            this.buttonMax.gameObject.SetActive(false);
        } else {
            gl.CheckRequestSlot = false;

            buttonRequest.transform.FindChild("Text").GetComponent<Text>().text = lang.getString("request");

            this.buttonMinus.gameObject.SetActive(true);
            this.buttonPlus.gameObject.SetActive(true);
            this.buttonMax.gameObject.SetActive(true);

            SetGui.SetButtonDisable(buttonRequest);

            // used_slot - owned_slot >= setNum is the same as setNum + owned - used <= 0, so there
            // is no room to step down. Example: used 12, owned 10, setNum 0 disables minus.
            if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot >= setNum) {
                SetGui.SetButtonDisable(buttonMinus);
            } else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot - gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot <= setNum) {
                SetGui.SetButtonDisable(buttonPlus);
                SetGui.SetButtonDisable(buttonMax);
            }
        }

        if (!gl.CheckRequestSlot) {
            buttonUrgentRequest.gameObject.SetActive(true);
        } else {
            buttonUrgentRequest.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Redraws the count, total and cost, and sets which buttons are enabled for the current
    /// setNum.
    /// </summary>
    private void updateView() {
        int SlotRemain = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot - gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot;
        if (SlotRemain < 0)
            SlotRemain = 0;

        textRequestSlotNum.text = setNum.ToString();

        // Shows the warning once the request would take all of the airport's remaining slots.
        // Example: total 100, used 95, setNum 5 gives 0, so the warning shows.
        if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot - gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot - setNum <= 0) {
            imageMessage.gameObject.SetActive(true);
        } else {
            imageMessage.gameObject.SetActive(false);
        }

        textTotalSlots.text = (ownedSlot + setNum).ToString();
        // Cost covers owned plus requested slots. Example: owned 10, setNum 5, slot_cost 200
        // passes 3000 to Currency.currency.
        textMonthlyCost.text = Currency.currency((ownedSlot + setNum) * gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_cost);

        // A request of zero cannot be sent. Negative requests can be sent normally, but only
        // positive ones can be urgent.
        if (setNum == 0) {
            SetGui.SetButtonDisable(buttonRequest);
            SetGui.SetButtonDisable(buttonUrgentRequest);
        } else {
            SetGui.SetButtonEnable(buttonRequest);
            if (setNum < 0) {
                SetGui.SetButtonDisable(buttonUrgentRequest);
            } else {
                SetGui.SetButtonEnable(buttonUrgentRequest);
            }
        }

        // Plus and max are disabled at any of three caps: 20, all free airport slots, or the
        // margin. Reaching a cap also ends a held press.
        if (setNum == 20 || setNum == (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot
            - gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot)
            || setNum + gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot >= marginSlot) {
            SetGui.SetButtonDisable(buttonPlus);
            SetGui.SetButtonDisable(buttonMax);
            stopChangeValue();
        } else {
            SetGui.SetButtonEnable(buttonPlus);
            SetGui.SetButtonEnable(buttonMax);
        }

        // Minus stops where owned plus requested equals used.
        if (setNum + gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot == 0) {
            SetGui.SetButtonDisable(buttonMinus);
            stopChangeValue();
        } else {
            SetGui.SetButtonEnable(buttonMinus);
        }

        // At tutorial step 20 everything is locked except the request button, including the frame
        // close area.
        if (gl.TutorialOn && gl.TutorialIdx == 20) {
            SetGui.SetButtonDisable(buttonMax);
            SetGui.SetButtonDisable(buttonUrgentRequest);
            SetGui.SetButtonDisable(buttonMax);
            SetGui.SetButtonDisable(buttonMinus);
            SetGui.SetButtonDisable(buttonPlus);
            SetGui.SetButtonDisable(buttonClose);
            for (int i = 0; i < 3; i++) {
                SetGui.SetButtonDisable(buttonRequestSub[i]);
            }
            buttonCloseFrame.interactable = false;
        }
    }

    /// <summary>
    /// Flips one toggle, mirrors it into gl and PlayerPrefs, and swaps its sprite. Index 0 writes
    /// the counter key, 1 the office key and any other index the cargo key.
    /// </summary>
    public void updateSubRequest(int button) {
        checkRequestSub[button] = !checkRequestSub[button];
        gl.CheckSlotRequestSub[button] = checkRequestSub[button];

        if (button == 0) {
            if (gl.CheckSlotRequestSub[button]) {
                PlayerPrefs.SetInt("SLOT_SUB_COUNTER", 1);
            } else {
                PlayerPrefs.SetInt("SLOT_SUB_COUNTER", 0);
            }
        } else if (button == 1) {
            if (gl.CheckSlotRequestSub[button]) {
                PlayerPrefs.SetInt("SLOT_SUB_OFFICE", 1);
            } else {
                PlayerPrefs.SetInt("SLOT_SUB_OFFICE", 0);
            }
        } else {
            if (gl.CheckSlotRequestSub[button]) {
                PlayerPrefs.SetInt("SLOT_SUB_CARGO", 1);
            } else {
                PlayerPrefs.SetInt("SLOT_SUB_CARGO", 0);
            }
        }

        if (checkRequestSub[button]) {
            buttonRequestSub[button].image.sprite = spriteCheck;
        } else {
            buttonRequestSub[button].image.sprite = spriteUnCheck;
        }
    }
    #endregion
    #region lang content update
    public void updateText() {
        // Fills the labels from the "requestslot_" language table for gl.Language. It does nothing
        // when gl is null.
        if (gl == null) return;
        Lang lang = new Lang("language", "requestslot_" + gl.Language.ToString());
        this.textTitle.text = lang.getString("title");
        this.textRequestSlotText.text = lang.getString("requestslottext");
        this.textMessage.text = lang.getString("message");
        this.textTotalSlotsText.text = lang.getString("totalslot");
        this.textMonthlyCostText.text = lang.getString("totalcost");
        this.buttonUrgentRequest.transform.FindChild("Text").GetComponent<Text>().text = lang.getString("urgentrequest");
    }
    #endregion
    #region Button Action
    /// <summary>
    /// Counts i from 0 to 19 while i is below the free airport slots and i + owned - used stays
    /// under the margin. setNum is assigned inside the loop, so a break on the first pass leaves
    /// setNum as it was. Example: 7 free slots and nothing owned or used passes i 0 to 6, giving
    /// setNum 7.
    /// </summary>
    public void MaxSlot() {
        int result = 0;

        for (int i = 0; i < 20; i++) {
            if (i < (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot
                - gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot)
                && i < 20) {
                if (i + gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot - gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot < marginSlot) {
                    result++;
                } else { break; }
            } else break;
            setNum = result;
        }
        gl.PlaySound_ClickButton();
        updateView();

    }

    /// <summary>
    /// With no pending request it sends a new one. Otherwise it sends a cancel with only the
    /// airport indexes and user credentials.
    /// </summary>
    public void RequestSlot() {
        if (!gl.CheckRequestSlot) {
            int[] is_route = new int[3];
            for (int i = 0; i < 3; i++) {
                // Sub-option flags are sent as 1 only when their frame is visible, so an owning
                // player always sends zeros.
                if (this.imageRequestSubFrame.activeSelf && gl.CheckSlotRequestSub[i] == true) {
                    is_route[i] = 1;
                } else {
                    is_route[i] = 0;
                }
            }

            slot_request_type = 0;

            // Fields are joined by a backtick plus space, the same separator ResponseFromServer
            // splits on.
            string param = string.Format("{0}` {1}` {2}` {3}` {4}` {5}` {6}` {7}", gl.SelectedCityforAirport, gl.SelectedAirportforAirport, setNum, is_route[0], is_route[1], is_route[2], gl.UserID, gl.Passwd);

            request_idx = REQUEST.REQUEST_SLOT;
            RequestToServer("airport/request_slot_2.php", param);
        } else {
            string param = gl.SelectedCityforAirport.ToString() + "` " + gl.SelectedAirportforAirport.ToString() + "` "
                + gl.UserID + "` " + gl.Passwd;

            request_idx = REQUEST.REQUEST_CANCEL_SLOT;
            RequestToServer("airport/request_cancel_slot.php", param);
        }
    }

    /// <summary>
    /// Picks the credit price tier: the first entry for up to 10 slots, the second above that. It
    /// only asks for confirmation with message 77, and closeMessageYes sends the request.
    /// </summary>
    public void UrgentRequestSlot() {
        int Credit;
        if (setNum <= 10) {
            Credit = gl.SlotRequestExpressCredit[0];
        } else {
            Credit = gl.SlotRequestExpressCredit[1];
        }
        gl.MessageAdd = Credit.ToString();
        showMessageBox(3, 77);
    }

    public void Close() {
        gl.PlaySound_ClosingPage();
        stopChangeValue();

        gl.IsAirportSubView = false;

        Destroy(this.transform.parent.gameObject);
    }
    #endregion

    /// <summary>
    /// For each timer entry with a nonzero time, it stores the remaining seconds when they are
    /// positive and otherwise zeroes the entry.
    /// </summary>
    private void searchSlotRequest() {
        for (int i = 0; i < gl.User.request_slot_max; i++) {
            if (gl.SlotRequestTime[i] > 0) {
                if (DateFunc.getTimeInterval(gl.CurrentTime, gl.SlotRequestTime[i]) > 0) {
                    gl.RemainSlotRequestSecond[i] = (int)DateFunc.getTimeInterval(gl.CurrentTime, gl.SlotRequestTime[i]);
                } else {
                    gl.SlotRequestTime[i] = 0;
                }
            }
        }
    }

    #region Server api pass response method

    /// <summary>
    /// Message 58 leads to the in-app screen. Message 77 repeats the price tier choice from
    /// UrgentRequestSlot, so the same price is checked against gl.Credit. When credit is short it
    /// shows message 58, otherwise it sends the express request with type 1.
    /// </summary>
    protected override void closeMessageYes() {
        base.closeMessageYes();

        if (gl.MessageIndex == 58) {
            LoadInAppVC();
        }

        if (gl.MessageIndex == 77) {
            int Credit;
            if (setNum <= 10) {
                Credit = gl.SlotRequestExpressCredit[0];
            } else {
                Credit = gl.SlotRequestExpressCredit[1];
            }

            if (gl.Credit < Credit) {
                showDelayMessageBox(3, 58);
            } else {
                int[] is_route = new int[3];
                for (int i = 0; i < 3; i++) {
                    if (this.imageRequestSubFrame.activeSelf && gl.CheckSlotRequestSub[i] == true) {
                        is_route[i] = 1;
                    } else {
                        is_route[i] = 0;
                    }
                }

                slot_request_type = 1;

                string param = string.Format("{0}` {1}` {2}` {3}` {4}` {5}` {6}` {7}", gl.SelectedCityforAirport, gl.SelectedAirportforAirport, setNum, is_route[0], is_route[1], is_route[2], gl.UserID, gl.Passwd);

                request_idx = REQUEST.REQUEST_SLOT;
                RequestToServer("airport/request_slot_express_2.php", param);
            }
        }
    }

    /// <summary>
    /// Splits the reply on "` ". The last token is the status and result[0] carries a value that
    /// depends on the request.
    /// </summary>
    protected override void ResponseFromServer(string content) {
        if (request_idx == REQUEST.REQUEST_SLOT) {
            string[] result = Regex.Split(content, "` ");
            if (result[result.Length - 1].Equals("request_ok")) {
                // On success it records the request and adds it to the airport's used count. A
                // negative setNum therefore lowers used_slot.
                gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].request_slot = setNum;
                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot += setNum;

                if (slot_request_type != 1 && setNum > 0 && !gl.TutorialOn) {
                    showMessageBox(1, 26);
                }

                // Only the first free timer entry (time 0) is filled, and with none free no timer
                // is recorded. An express request deducts result[0] credits and uses 1. A normal
                // positive request uses result[0] as the week count for getTimeSince. A zero or
                // negative request uses 1.
                for (int i = 0; i < gl.User.request_slot_max; i++) {
                    if (gl.SlotRequestTime[i] == 0) {
                        gl.SlotRequestTime[i] = gl.CurrentTime;
                        if (setNum > 0) {
                            if (slot_request_type == 1) {
                                int Credit = int.Parse(result[0]);
                                gl.Credit -= Credit;
                                gl.SlotRequestTime[i] = DateFunc.getTimeSince(gl.SlotRequestTime[i], 1);
                            } else {
                                int week = int.Parse(result[0]);
                                gl.SlotRequestTime[i] = DateFunc.getTimeSince(gl.SlotRequestTime[i], week);
                            }
                        } else {
                            gl.SlotRequestTime[i] = DateFunc.getTimeSince(gl.SlotRequestTime[i], 1);
                        }

                        gl.SlotRequestAirportIdx[i, 0] = gl.SelectedCityforAirport;
                        gl.SlotRequestAirportIdx[i, 1] = gl.SelectedAirportforAirport;
                        break;
                    }
                }
                searchSlotRequest();

                gl.CheckRequestSlot = true;
                UpdateMoneyView();

                // Sub-options are applied only when their frame was shown, which matches what was
                // sent.
                if (imageRequestSubFrame.activeSelf) {
                    if (gl.CheckSlotRequestSub[0]) {
                        gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter = 1;
                        gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage = 0;
                    }

                    if (gl.CheckSlotRequestSub[1]) {
                        gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office = 1;
                        gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage = 0;
                    }

                    if (gl.CheckSlotRequestSub[2]) {
                        gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse = 1;
                    }
                }

                if (gl.TutorialOn == true && gl.TutorialIdx == 20) {
                    SceneLoader.tutorialMgr.Next();
                }

                _AirportUIManager.updateTotalView();
                // Close destroys the panel's parent, but Unity performs Destroy at the end of the
                // frame, so the lines after it still run.
                this.Close();
                SideStatusManager _SideStatusManager = SceneLoader.MainButtonMgr.gameObject.GetComponent<SideStatusManager>();
                _SideStatusManager.UpdateView();

                SceneLoader.Cmgr.SetCityLabel();

                // Remembers which station entry shows the highlight sprite [2], rebuilds the city
                // panel, then puts the highlight back on that entry.
                if (gl.CityInfoOn && gl.SelectedCity >= 0) {
                    int check_station_num = -1;
                    for (int i = 0; i < SceneLoader.Pmgr.airport_info_background.Length; i++) {
                        if (SceneLoader.Pmgr.airport_info_background[i].sprite == SceneLoader.Pmgr.airport_info_background_sprite[2]) {
                            check_station_num = i;
                            break;
                        }
                    }

                    SceneLoader.Pmgr.UpdateCityInfo(gl.SelectedCity);

                    if (check_station_num > -1) {
                        SceneLoader.Pmgr.airport_info_background[check_station_num].sprite = SceneLoader.Pmgr.airport_info_background_sprite[2];
                        SceneLoader.Pmgr.airport_info_slot_symbol[check_station_num].color = Color.white;
                    }
                }

            } else if (result[result.Length - 1].Equals("lack_of_slot")) {
                // The server reports its used count in result[0], and the panel redraws with it
                // before showing the message.
                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot = int.Parse(result[0]);
                _AirportUIManager.updateTotalView();
                showDelayMessageBox(2, 97);
            } else {
                // Any other reply is shown raw in brackets with message 15.
                gl.MessageAdd = string.Format("[{0}]", content);
                showDelayMessageBox(2, 15);
            }
        } else if (request_idx == REQUEST.REQUEST_CANCEL_SLOT) {
            // A cancel succeeds only when the whole reply equals "request_cancel_ok".
            if (string.Compare(content, "request_cancel_ok") == 0) {
                showMessageBox(1, 26);

                // Clears every timer entry that belongs to this airport, not just the first one
                // found.
                for (int i = 0; i < gl.User.request_slot_max; i++) {
                    if (gl.SlotRequestAirportIdx[i, 0] == gl.SelectedCityforAirport && gl.SlotRequestAirportIdx[i, 1] == gl.SelectedAirportforAirport) {
                        gl.SlotRequestTime[i] = 0;
                        gl.RemainSlotRequestSecond[i] = 0;
                    }
                }
                // Subtracts the pending request from used_slot before zeroing request_slot, so
                // this order must stay.
                gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot -= gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].request_slot;
                gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].request_slot = 0;
                gl.CheckRequestSlot = false;
                _AirportUIManager.updateTotalView();
                this.Close();

                SceneLoader.Cmgr.SetCityLabel();
            } else {
                gl.MessageAdd = string.Format("[{0}]", content);
                showDelayMessageBox(2, 15);
            }
        }
    }
    #endregion
}
