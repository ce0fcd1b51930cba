/*
 * Runs the store screen, which has three tabs: buying credit packs through the platform store,
 * exchanging credits for cash, and buying promotion cards with credits. Start fills the pack sizes
 * and texts, disables the buy buttons, shows a connecting overlay, attaches AndroidInApp to
 * request prices, and asks the server for cash and credit data. Every server call sets request_idx
 * just before RequestToServer, because ResponseFromServer picks its branch from that value, so
 * only the latest request kind is remembered. A purchase runs from OnBuyCredit to the platform
 * BuyItem, then a save_try_to_buy request, then receipt verification with retries, then a refresh
 * of cash and credits. Messages and replies use "` " as the field separator.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Etc.Classes.Lang;
using InAppPlugin.Android;
using InAppPlugin.iOS;

public class InApp : NetworkObject {
    /// <summary>
    /// Tells ResponseFromServer which kind of reply it is handling.
    /// </summary>
    private enum REQUEST : int {
        GET_CASH_CREDIT_INFO,
        SAVE_TRY_TO_BUY,
        VERIFY_RECEIPT,
        EXCHANGE_CREDIT,
        BUY_PROMOTION_CARD
    }

    private const int item_num = 5;
    private const int Max_Promotion_Card = 4;
    /// <summary>
    /// Credits charged for each promotion card.
    /// </summary>
    private int one_card_credit = 10;

    // control panel
    public GameObject[] frameInApp;
    public Image[] imageTap;
    public Text[] textTap;
    public Sprite spriteTapOn;
    public Sprite spriteTapOff;

    // in-app purchase
    public Text[] textCost;
    public Text[] textCredit;
    public Text[] textBonusCredit;
    public Button[] buttonBuys;

    public Button buttonMinus;
    public Button buttonPlus;
    public Button buttonExchange;

    public Text textExchange;
    public Text textExchangeButton;
    public Text textExchangeCredit;
    public Text textExchangeCash;
    public Text textExchangeRate;
    public Text textExchangeRateValue;
    public Text textMaxChangeCredit;
    public Text textBonusCreditDescription;

    public GameObject bonusCreditDescription;
    public GameObject bonusCredits;

    // promotion card
    public Button buttonMinusCard;
    public Button buttonPlusCard;
    public Button buttonBuyCard;
    public Text textBuyCard;
    public Text textTotalPromotionCard;
    public Text textOneCardCredit;
    public Text textOwnedCard;
    public Text textBuyingCardValue;
    public Text textTotalCardCredit;
    public Text textTotalCardCreditValue;
        
    private GameObject local_connecting_vc;

    /// <summary>
    /// Credits in each of the five packs, with the same index as the store product passed to
    /// BuyItem.
    /// </summary>
    private int[] credit_num;
    /// <summary>
    /// Credits chosen for exchange; plus and minus change it in steps of 2.
    /// </summary>
    private int credit_use;
    /// <summary>
    /// The remaining exchange allowance is max_exchange_credit minus exchanged_creidt; both come
    /// from the server.
    /// </summary>
    private int exchanged_creidt;
    private int max_exchange_credit;
    private int cash_per_credit;

    private int bonus_credit_percent;
    /// <summary>
    /// Counts receipt-verification retries and is reset on each new save request.
    /// </summary>
    private int verify_cnt;
    /// <summary>
    /// Pack index of the last purchase started, sent to the server when the attempt is saved.
    /// </summary>
    private int chk_iap_idx;
    private string receipt;
    private int in_app_sum;

    private string signature;
    private string signed_data;
    private string payload;

    private int buying_card;
    private int total_card_credit;

    /// <summary>
    /// Hold-to-repeat state for the exchange buttons: type 1 means minus, 2 means plus, and 0 means
    /// none.
    /// </summary>
    private bool btn_repeating;
    private float btn_repeat_inteval;
    private int btn_repeat_type;

    private Lang lang;

    private REQUEST request_idx; 

    protected override void Awake() {
        base.Awake();
        // iOSInApp.GetInstance finds this object by this exact name.
        gameObject.name = "InAppVC";
    }

    private void Start() {
        credit_use = 0;
        buying_card = 0;
        credit_num = new int[item_num];
        credit_num[0] = 150;
        credit_num[1] = 330;
        credit_num[2] = 750;
        credit_num[3] = 2100;
        credit_num[4] = 4800;
          
        lang = new Lang("language", "inapp_" + gl.Language);
        
        textTap[0].text = lang.getString("inapp_purchase");
        textTap[1].text = lang.getString("exchange_credit");
        textTap[2].text = lang.getString("promotion_card");
        textExchange.text = lang.getString("exchange");
        textExchangeButton.text = lang.getString("exchange");
        textTotalPromotionCard.text = lang.getString("total_promotion_card");
        textTotalCardCredit.text = lang.getString("total_credit");
        textBuyCard.text = lang.getString("buy");
        
        // Disabling the buy buttons also sets gl.IsInAppPurchase until prices arrive.
        enableBuyButton(false);
        loadLocalConnectingVC();

        // AndroidInApp's Start requests prices, and its callbacks reach this component through
        // SendMessage because both sit on the same GameObject.
        gameObject.AddComponent<AndroidInApp>();

        // false because the local connecting overlay is already showing.
        getCashCreditInfo(false);
    }

    private void Update() {
        touchBegan();
        touchEnded();
    }
    private void OnDestroy() {
        // Clears the purchase flag so it does not outlive the screen.
        gl.IsInAppPurchase = false;
    }

    private void touchBegan() {
        // A repeat starts only when a single touch begins while the exchange minus or plus button
        // is the selected object.
        if(Input.touchCount != 1) return;
        if(Input.GetTouch(0).phase != TouchPhase.Began) return;
        if(buttonMinus.gameObject == EventSystem.current.currentSelectedGameObject) {
            btn_repeat_type = 1;
            StartCoroutine("RepeatButton");
        }
        else if(buttonPlus.gameObject == EventSystem.current.currentSelectedGameObject) {
            btn_repeat_type = 2;
            StartCoroutine("RepeatButton");
        }
    }
    private void touchEnded() {
        // Any ending first touch stops the repeat.
        if(Input.touchCount < 1) return;
        if(Input.GetTouch(0).phase != TouchPhase.Ended) return;
        repeatOff();
    }
    /// <summary>
    /// The first step runs at once, the second after 0.5 s, then one every 0.05 s until repeatOff
    /// clears btn_repeating.
    /// </summary>
    private IEnumerator RepeatButton() {
        btn_repeating = true;
        btn_repeat_inteval = 0.5f;
        while(btn_repeating) {
            repeatMinusPlus();
            yield return new WaitForSeconds(btn_repeat_inteval);
            btn_repeat_inteval = 0.05f;
        }
    }
    private void repeatOff() {
        StopCoroutine("RepeatButton");
        btn_repeat_type = 0;
        btn_repeating = false;
    }
    private void repeatMinusPlus() {
        if(btn_repeat_type == 1) {
            minusCredit();
        }
        else if(btn_repeat_type == 2) {
            plusCredit();
        }
    }
    private void updateView() {
        for(int i = 0; i < 5; ++i) {
            // Bonus = credits × percent / 100, rounded half up. For example, 150 credits at 15%
            // gives 22.5 + 0.5, truncated to 23.
            textCredit[i].text = string.Format("{0} ", Currency.currency(credit_num[i])) + lang.getString("credits");
            if(bonus_credit_percent > 0) {
                textBonusCredit[i].text = string.Format("+{0} ", Currency.currency((int)(credit_num[i] * bonus_credit_percent * 0.01f + 0.5f))) + lang.getString("credits");
            }
            else {
                textBonusCredit[i].text = string.Empty;
            }
        }
        textMaxChangeCredit.text = string.Format(lang.getString("max_exchange"), max_exchange_credit);
        textExchangeRate.text = "1 " + lang.getString("credits") + " = ";
        textExchangeRateValue.text = string.Format("$ {0}K", Currency.currency(cash_per_credit));
        textExchangeCredit.text = credit_use.ToString();
        textExchangeCash.text = string.Format("$ {0}K", Currency.currency(cash_per_credit * credit_use));

        if(credit_use == 0) {
            SetGui.SetButtonDisable(buttonMinus);
            SetGui.SetButtonDisable(buttonExchange);
        }
        else {
            SetGui.SetButtonEnable(buttonMinus);
            SetGui.SetButtonEnable(buttonExchange);
        }
        // For whole numbers this matches plusCredit's guard (credit_use + 2 must fit in the
        // allowance and in gl.Credit). For example, with an allowance of 10, credit_use 8 keeps
        // plus enabled, while 10 gives 11 ≥ 10 and disables it.
        if(((credit_use + 1) >= (max_exchange_credit - exchanged_creidt)) || (gl.Credit <= (credit_use + 1))) {
            SetGui.SetButtonDisable(buttonPlus);
        }
        else {
            SetGui.SetButtonEnable(buttonPlus);
        }

        if(bonus_credit_percent > 0) {
            bonusCreditDescription.SetActive(true);
            bonusCredits.SetActive(true);
            // in_app_sum 0 selects the first-purchase bonus text.
            if(in_app_sum == 0) {
                textBonusCreditDescription.text = string.Format(lang.getString("first_purchase"), bonus_credit_percent);
            }
            else {
                textBonusCreditDescription.text = string.Format(lang.getString("more_credit"), bonus_credit_percent);
            }
        }
        else {
            bonusCreditDescription.SetActive(false);
            bonusCredits.SetActive(false);
            textBonusCreditDescription.text = string.Empty;
        }

        textOwnedCard.text = gl.PromotionCard.ToString();
        textOneCardCredit.text = one_card_credit.ToString() + " " + lang.getString("credits");
        textBuyingCardValue.text = buying_card.ToString();
        textTotalCardCreditValue.text = (buying_card * one_card_credit).ToString();

        if(buying_card <= 0) {
            SetGui.SetButtonDisable(buttonMinusCard);
            SetGui.SetButtonDisable(buttonBuyCard);
        }
        else {
            SetGui.SetButtonEnable(buttonMinusCard);
            SetGui.SetButtonEnable(buttonBuyCard);
        }

        // Owned plus pending cards may not pass Max_Promotion_Card (4).
        if((gl.PromotionCard + buying_card) >= Max_Promotion_Card) {
            SetGui.SetButtonDisable(buttonPlusCard);
        }
        else {
            SetGui.SetButtonEnable(buttonPlusCard);
        }
    }
    private void enableBuyButton(bool enable) {
        if(enable) {
            for(int i = 0; i < buttonBuys.Length; ++i)
                SetGui.SetButtonEnable(buttonBuys[i]);
        }
        else {
            for(int i = 0; i < buttonBuys.Length; ++i)
                SetGui.SetButtonDisable(buttonBuys[i]);
        }
        // gl.IsInAppPurchase is true exactly while the buy buttons are disabled.
        gl.IsInAppPurchase = !enable;
    }

// iOS
    public void localFailedInAppInit() {
        // Only the overlay is closed here, so the buy buttons stay disabled.
        closeLocalConnectingVC();
    }
    public void updatePrice(string products) {
        closeLocalConnectingVC();
        
        // The reply must split into item_num + 1 = 6 fields; fields 1 to 5 are the prices, and the
        // first is not shown. Any other count returns with the buttons still disabled.
        string[] result = Regex.Split(products, "` ");
        if(result.Length != (item_num + 1)) {
            return;
        }
        
        for(int i = 0; i < item_num; ++i)
            textCost[i].text = result[i + 1];

        enableBuyButton(true);
    }
    public void localTimerFired() {
        closeLocalConnectingVC();

        // After this timeout the buy buttons remain disabled.
        gl.MessageAdd = "Sorry. No response from Google in-app server. Please try it later.";
        showMessageBox(2, -1);
    }
    public void localFailedTransaction() {
        closeLocalConnectingVC();
        enableBuyButton(true);
        showDelayMessageBox(1, 84); //84 "Purchase failed."
    }
    
    public void saveTryToBuy(string receipt) {
        // The reply goes through the same SAVE_TRY_TO_BUY branch as the Android path.
        this.receipt = receipt; 
        verify_cnt = 0;
        string content = chk_iap_idx.ToString() + "` " 
                + gl.UserID;
        request_idx = REQUEST.SAVE_TRY_TO_BUY;
        RequestToServer("in_app/save_try_to_buy.php", content);
    }

// Android

    public void saveTryToBuyAndroid(string data){
        // Expects exactly "signature` signed_data` payload"; any other shape returns without
        // closing the overlay or re-enabling the buttons.
        string[] result = Regex.Split(data, "` ");
        
        if(result.Length != 3) {
            return;
        }
        
        signature = result[0];
        signed_data = result[1];
        payload = result[2];
        
        verify_cnt = 0;
        string content = chk_iap_idx.ToString() + "` " 
                + gl.UserID;
        request_idx = REQUEST.SAVE_TRY_TO_BUY;
        RequestToServer("in_app/save_try_to_buy_android.php", content);
    }
    
    private void verifyReceipt() {
        // The server answers "0" on success; ResponseFromServer retries on any other reply.
        request_idx = REQUEST.VERIFY_RECEIPT;
        string content = signature + "` "
                + signed_data + "` "
                + payload + "` "
                + gl.UserID + "` "
                + gl.Passwd;
        RequestToServer("in_app/verify_receipt_android.php", content);
    }
    private void getCashCreditInfo(bool showConnectingVC) {
        // Sends only the stored credentials; the reply fields are parsed in a fixed order in
        // ResponseFromServer.
        string content = gl.UserID + "` "
                + gl.Passwd;
        request_idx = REQUEST.GET_CASH_CREDIT_INFO;
        RequestToServer("in_app/get_cash_credit.php", content, showConnectingVC);
    }

// interface

    public void OnTabFrame(int frame) {
        gl.PlaySound_ClickButton();
        // Exactly three tabs: the chosen one gets the "on" sprite and black text, the others get
        // the "off" sprite and white text.
        for(int i = 0; i < 3; ++i) {
            if(i == frame) {
                frameInApp[i].SetActive(true);
                imageTap[i].sprite = spriteTapOn;
                textTap[i].color = Color.black;
            }
            else {
                frameInApp[i].SetActive(false);
                imageTap[i].sprite = spriteTapOff;
                textTap[i].color = Color.white;
            }
        }
    }
    public void OnBuyCredit(int item) {
        gl.PlaySound_CreditPurchase();
        // The pack index is stored before the store call so the later save request can report it.
        chk_iap_idx = item;
        loadLocalConnectingVC();
        enableBuyButton(false);
        // Reaches any BuyItem on this GameObject, such as AndroidInApp's.
        gameObject.SendMessage("BuyItem", item, SendMessageOptions.DontRequireReceiver);
    }
    private void minusCredit() {
        if(credit_use > 0) {
            gl.PlaySound_PlusMinus();
            // Steps of 2 match plusCredit, so the value stays even and reaches 0 exactly.
            credit_use -= 2;
            updateView();
        }
    }
    private void plusCredit() {
        if(((credit_use + 2) <= (max_exchange_credit - exchanged_creidt)) && (gl.Credit >= (credit_use + 2))) {
            gl.PlaySound_PlusMinus();
            credit_use += 2;
            updateView();
        }
    }
    public void OnExchange() {
        gl.PlaySound_ClickButton();
        // The server decides whether the exchange is allowed; credit_use is reset only after it
        // answers "exchange_ok".
        string content = credit_use.ToString() + "` "
            + gl.UserID + "` "
            + gl.Passwd;
        request_idx = REQUEST.EXCHANGE_CREDIT;
        RequestToServer("in_app/exchange_credit.php", content);
    }
    public void OnMinusCard() {
        if(buying_card > 0) {
            gl.PlaySound_PlusMinus();
            buying_card--;
            updateView();
        }
    }
    public void OnPlusCard() {
        if((gl.PromotionCard + buying_card) < Max_Promotion_Card) {
            gl.PlaySound_PlusMinus();
            buying_card++;
            updateView();
        }
    }
    public void OnBuyPromotionCard() {
        // Only the total price is checked here; 58 and 185 are message indexes, and confirming 185
        // sends the purchase in closeMessageYes.
        if((buying_card * one_card_credit) > gl.Credit) {
            showMessageBox(3, 58); // 58 "credit not enough"
        }
        else { // 185 "did you want to... %d credit... continue?"
            showMessageBox(3, 185);
        }
    }
    public void OnClose() {
        gl.PlaySound_ClosingPage();
        Destroy(gameObject);
    }

    protected override void closeMessageYes() {
        base.closeMessageYes();
        // Confirming the "not enough credit" message switches to the purchase tab; confirming any
        // other message sends the card purchase request.
        if(gl.MessageIndex == 58) { // not enough credit
            OnTabFrame(0);
        }
        else {
            string content = buying_card.ToString() + "` "
                + gl.UserID + "` "
                + gl.Passwd;
            request_idx = REQUEST.BUY_PROMOTION_CARD;
            RequestToServer("airport/buy_promotion_card.php", content);
        }
    }
    
    protected override void ResponseFromServer(string content) {
        if(request_idx == REQUEST.GET_CASH_CREDIT_INFO) {
            int i = 0;
            string[] result = Regex.Split(content, "` ");
            // Success is marked by the last field; the earlier fields are read in a fixed order,
            // and Int32/Int64.Parse throws on malformed values.
            if(result[result.Length - 1].Equals("get_cash_credit_ok") == true) {
                gl.CompanyCash = System.Int32.Parse(result[i++]);
                gl.Credit = System.Int32.Parse(result[i++]);
                exchanged_creidt = System.Int32.Parse(result[i++]);
                cash_per_credit = System.Int32.Parse(result[i++]);
                max_exchange_credit = System.Int32.Parse(result[i++]);
                bonus_credit_percent = System.Int32.Parse(result[i++]);
                in_app_sum = System.Int32.Parse(result[i++]);
                gl.CompanyValue[0] = System.Int64.Parse(result[i++]);
                updateView();
                UpdateMoneyView();
            }
            else {
                gl.MessageAdd = string.Format("[{0}]", content);
                showMessageBox(2, 15);
            }
        }
        else if(request_idx == REQUEST.SAVE_TRY_TO_BUY) {
            // The save reply's content is not checked; the flow always moves on to verification.
            verifyReceipt();
        }
        else if(request_idx == REQUEST.VERIFY_RECEIPT) {
            if(content.Equals("0")) {
                // The refresh after success shows the shared connecting overlay, so the local one
                // is closed.
                getCashCreditInfo(true);
                showDelayMessageBox(1, 82); // 82, "Thank you for purchasing!"
                closeLocalConnectingVC();
                enableBuyButton(true);
            }
            else {
                // Retries up to three more times, four attempts in all, before showing message 85
                // and re-enabling the buttons.
                if(verify_cnt < 3) {
                    verify_cnt++;
                    verifyReceipt();
                }
                else {
                    showDelayMessageBox(2, 85); // 85 "verifying failed"
                    closeLocalConnectingVC();
                    enableBuyButton(true);
                }
            }
        }
        else if(request_idx == REQUEST.EXCHANGE_CREDIT) {
            if(content.Equals("exchange_ok")) {
                credit_use = 0;
                getCashCreditInfo(true);
                showMessageBox(1, 66);
            }
            else {
                gl.MessageAdd = string.Format("[{0}]", content);
                showMessageBox(2, 15);
            }
        }
        else if(request_idx == REQUEST.BUY_PROMOTION_CARD) {
            if(content.Equals("buy_promotion_card_ok")) {
                // Applies the purchase to local totals directly instead of asking the server
                // again.
                gl.PromotionCard += buying_card;
                gl.Credit -= (buying_card * one_card_credit);
                buying_card = 0;
                updateView();
                UpdateMoneyView();
                SceneLoader.MainButtonMgr.UpdatePromotionButton();
                showDelayMessageBox(1, 26); // 26. "successfully purchased."
            }
            else {
                gl.MessageAdd = string.Format("[{0}]", content);
                showMessageBox(2, 15);
            }
        }
    }

    /// <summary>
    /// Keeps at most one overlay; closeLocalConnectingVC nulls the field so a later call can create
    /// a new one.
    /// </summary>
    private void loadLocalConnectingVC() {
        if(local_connecting_vc == null) {
            local_connecting_vc = Instantiate(Resources.Load("Prefabs/Misc/ConnectingVC")) as GameObject;
        }
    }

    private void closeLocalConnectingVC() {
        if(local_connecting_vc != null) {
            Destroy(local_connecting_vc);
            local_connecting_vc = null;
        }
    }
}
