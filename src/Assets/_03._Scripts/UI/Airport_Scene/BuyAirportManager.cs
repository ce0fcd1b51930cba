/*
 * Runs the panel for buying the airport chosen by gl.SelectedCityforAirport and
 * gl.SelectedAirportforAirport. Start shows the image for the next level and asks the server for
 * the price. The reply fills buyCash and buyCredit, and updateView enables Buy only when the
 * company has enough of both. Confirming the purchase message sends the buy request. request_idx
 * records which request is waiting, so ResponseFromServer knows how to read the reply. On success
 * the cost is taken from local cash and credit, the airport record is updated and the panel
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using Etc.Classes.Lang;

public class BuyAirportManager : NetworkObject
{
    private AirportUIManager _AirportUIManager;

    public Text textTitle;
    public Image imageAirport;
    public Text textCash;
    public Text textCredit;
    public Button buttonBuy;

    /// <summary>
    /// The price from the server. Both stay zero until the GET_AIRPORT_INFO reply has been parsed.
    /// </summary>
    int buyCash;
    int buyCredit;

    void Start()
    {
        _AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();

        // The sprite name uses the level after the current one; for example, level 2 loads
        // "Sprite/Airport/airport_up3".
        imageAirport.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Airport/airport_up" + (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level + 1).ToString());

        // Left blank until the price arrives, so no stale amounts are shown.
        textCash.text = string.Empty;
        textCredit.text = string.Empty;

        updateText();

        // Fields are joined with "` ", the same separator ResponseFromServer splits on. The order
        // is city, airport, a literal 0, user id, password.
        string postData = gl.SelectedCityforAirport.ToString() + "` " + gl.SelectedAirportforAirport.ToString() + "` 0` " + gl.UserID + "` " + gl.Passwd;

        // Must be set before the request so the reply reaches the GET_AIRPORT_INFO branch.
        request_idx = REQUEST.GET_AIRPORT_INFO;
        RequestToServer("airport/get_airport_info.php", postData);
    }

    void updateView()
    {
        textCash.text = Currency.currency(buyCash) + "K";
        textCredit.text = buyCredit.ToString();

        // Both limits must hold; with cash 500 and buyCash 600 the button is greyed even if credit
        // is enough.
        if (gl.CompanyCash >= buyCash && gl.Credit >= buyCredit)
        {
            buttonBuy.interactable = true;
            buttonBuy.image.color = Color.white;
        }
        else
        {
            buttonBuy.interactable = false;
            buttonBuy.image.color = Color.gray;
        }
    }

    public void updateText()
    {
        if (gl == null) { return; }

        Lang lang = new Lang("language", "buyairport_" + gl.Language.ToString());

        textTitle.text = lang.getString("title");
        buttonBuy.transform.FindChild("Text").GetComponent<Text>().text = lang.getString("buy");
    }

    /// <summary>
    /// Cash is checked before credit. Only when both suffice does it show message 124 with the
    /// airport name in MessageAdd. The request itself is sent from closeMessageYes.
    /// </summary>
    public void BuyAirport()
    {
        if (gl.CompanyCash < buyCash)
        {
            showMessageBox(2, 44);
        }
        else if (gl.Credit < buyCredit)
        {
            showMessageBox(3, 58);
        }
        else
        {
            gl.MessageAdd = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].name;
            showMessageBox(3, 124);
        }
    }

    public void Close()
    {
        gl.PlaySound_ClosingPage();

        gl.IsAirportSubView = false;
        // Destroys the parent object, so the whole panel this script sits under is removed.
        Destroy(transform.parent.gameObject);
    }

    protected override void closeMessageYes()
    {
        base.closeMessageYes();

        // 58 is the message BuyAirport shows when credit is short, and confirming it calls
        // LoadInAppVC. 124 is the purchase confirmation.
        switch (gl.MessageIndex)
        {
            case 58:
                LoadInAppVC();
                break;

            case 124:
                string postData = gl.SelectedCityforAirport.ToString() + "` " + gl.SelectedAirportforAirport.ToString() + "` " + gl.UserID + "` " + gl.Passwd;
                request_idx = REQUEST.BUY_AIRPORT;
                RequestToServer("airport/buy_airport.php", postData);
                break;
        }
    }

    protected override void ResponseFromServer(string content)
    {
        switch (request_idx)
        {
            case REQUEST.GET_AIRPORT_INFO:
                string[] data = Regex.Split(content, "` ");

                // Success is marked by the last field. The cash price is field 0 and the credit
                // price is field 3.
                if (data[data.Length - 1].Equals("get_airport_info_ok"))
                {
                    buyCash = int.Parse(data[0]);
                    buyCredit = int.Parse(data[3]);
                    
                    updateView();
                }
                else
                {
                    // On failure the raw reply is shown in brackets with message 15.
                    gl.MessageAdd = string.Format("[{0}]", content);
                    showMessageBox(2, 15);
                }
                break;

            case REQUEST.BUY_AIRPORT:
                string[] data2 = Regex.Split(content, "` ");

                // Success is the whole reply. Otherwise, a last field of "holding_by_user" carries
                // the owner id in field 0 and the owner name in field 1.
                if (content.Equals("buy_airport_ok"))
                {
                    // Deducts the prices fetched when the panel opened; the reply carries no new
                    // amounts.
                    gl.CompanyCash -= buyCash;
                    gl.Credit -= buyCredit;

                    gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].own = gl.UserIDNum[0];
                    gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owner = gl.CompanyName[0];
                    // After purchase, each *_next cost is set equal to its current cost.
                    gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_cost_next = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_cost;
                    gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_cost_next = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_cost;
                    gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_cost_next = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_cost;
                    gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_cost_next = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_cost;
                    gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse_cost_next = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse_cost;

                    UpdateMoneyView();
                    _AirportUIManager.updateTotalView();
                    Close();
                }
                else if (data2[data2.Length - 1].Equals("holding_by_user"))
                {
                    // Another company holds the airport, so the local record takes the owner from
                    // the reply before the panel closes.
                    gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].own = int.Parse(data2[0]);
                    gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owner = data2[1];

                    showDelayMessageBox(2, 190);
                    _AirportUIManager.updateTotalView();
                    Close();
                }
                else
                {
                    gl.MessageAdd = string.Format("[{0}]", content);
                    showDelayMessageBox(2, 15);
                }
                break;
        }
    }

    #region NETWORK

    REQUEST request_idx;

    enum REQUEST
    {
        GET_AIRPORT_INFO,
        BUY_AIRPORT,
    }

    #endregion
}
