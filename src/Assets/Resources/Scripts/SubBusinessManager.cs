/*
 * Shows whether the selected airport's hotel, limousine and travel agency are owned, and lets the
 * player buy or sell one of them. The Set handlers record the chosen business and whether it is
 * owned. SelectItem then shows a priced confirmation, and closeMessageYes sends the buy or sell
 * request. ResponseFromServer applies a successful result to every airport of the city, adjusts
 * cash and redraws. selected_sub_biz, sub_biz_sell and request_idx are shared across these steps,
 * so they must still hold the same values when the reply arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubBusinessManager : NetworkObject {

  // for update totol view
  private AirportUIManager _AirportUIManager;

  public Text textTitle;
  public Image imageHotelFrame, imageLimousineFrame, imageTravelFrame;
  public Button buttonHotel, buttonLimousine, buttonTravel;
	public Sprite spriteBuyFrame, spriteSellFrame;
  public Sprite spriteIconCash, spriteIconArrowUp, spriteIconBar, spriteIconArrowDown;
	public Sprite spriteBuy, spriteSell;

  /// <summary>
  /// Localized price label cached by updateText and placed before the amount in every confirmation
  /// text; it is null until updateText has run.
  /// </summary>
  private string text_price;

  /// <summary>
  /// 0 is the hotel, 1 the limousine and 2 the travel agency; the same number is sent to the server
  /// as the third request field.
  /// </summary>
  private int selected_sub_biz;
  /// <summary>
  /// True when the chosen business is already owned, so the Yes answer turns into a sell request
  /// instead of a buy request.
  /// </summary>
  private bool sub_biz_sell;

  private enum REQUEST{
    BUY_SUBBIZ, SELL_SUBBIZ
  }
  /// <summary>
  /// Set just before each request so ResponseFromServer knows which success string to compare
  /// against.
  /// </summary>
  private REQUEST request_idx;

	/// <summary>
	/// Frames are drawn before the labels, and both read the current city and airport selection
	/// from gl.
	/// </summary>
	void Start(){
    _AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();
    updateView();
		updateText();
	}

  /// <summary>
  /// Each of the three frames shows one of two states. An owned business has a count above 0 and
  /// shows lit art, its monthly profit, an arrow chosen by the profit's sign and a Sell button.
  /// Otherwise the frame shows the dimmed "_off" art, a cash icon, the city's purchase price and a
  /// Buy button. For example, a profit of -3 gives "$", the formatted -3, "K", the localized month
  /// suffix and the down arrow.
  /// </summary>
  private void updateView(){
    // The language table is rebuilt on every call, so a language change shows up at the next
    // refresh.
    Etc.Classes.Lang.Lang lang_sb = new Etc.Classes.Lang.Lang("language", "subbusiness_" + gl.Language.ToString());

    if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].hotel > 0){
      imageHotelFrame.sprite = spriteBuyFrame;
      imageHotelFrame.transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Airport/buy_busi1");
      // Profit comes from the per-airport record, but the purchase price in the other branch comes
      // from the per-city record.
      imageHotelFrame.transform.FindChild("TextCost").GetComponent<Text>().text = "$" + Currency.currency(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].hotel_profit) + "K" + lang_sb.getString("month");
      if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].hotel_profit > 0){
        imageHotelFrame.transform.FindChild("ImageIcon").GetComponent<Image>().sprite = spriteIconArrowUp;
      }else if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].hotel_profit < 0){
        imageHotelFrame.transform.FindChild("ImageIcon").GetComponent<Image>().sprite = spriteIconArrowDown;
      }else{
        // A profit of exactly 0 gets the bar icon rather than an arrow.
        imageHotelFrame.transform.FindChild("ImageIcon").GetComponent<Image>().sprite = spriteIconBar;
      }

      buttonHotel.image.sprite = spriteSell;
      buttonHotel.transform.FindChild("Text").GetComponent<Text>().text = lang_sb.getString("sell");
    }else{
      imageHotelFrame.sprite = spriteSellFrame;
      imageHotelFrame.transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Airport/buy_busi1_off");
      imageHotelFrame.transform.FindChild("ImageIcon").GetComponent<Image>().sprite = spriteIconCash;
      imageHotelFrame.transform.FindChild("TextCost").GetComponent<Text>().text = "$" + Currency.currency(gl.City[gl.SelectedCityforAirport].hotel_price) + "K";

      buttonHotel.image.sprite = spriteBuy;
      buttonHotel.transform.FindChild("Text").GetComponent<Text>().text = lang_sb.getString("buy");
    }

    if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].limousine > 0){
      imageLimousineFrame.sprite = spriteBuyFrame;
      imageLimousineFrame.transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Airport/buy_busi2");
      imageLimousineFrame.transform.FindChild("TextCost").GetComponent<Text>().text = "$" + Currency.currency(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].limousine_profit) + "K" + lang_sb.getString("month");
      if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].limousine_profit > 0){
        imageLimousineFrame.transform.FindChild("ImageIcon").GetComponent<Image>().sprite = spriteIconArrowUp;
      }else if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].limousine_profit < 0){
        imageLimousineFrame.transform.FindChild("ImageIcon").GetComponent<Image>().sprite = spriteIconArrowDown;
      }else{
        imageLimousineFrame.transform.FindChild("ImageIcon").GetComponent<Image>().sprite = spriteIconBar;
      }

      buttonLimousine.image.sprite = spriteSell;
      buttonLimousine.transform.FindChild("Text").GetComponent<Text>().text = lang_sb.getString("sell");
    }else{
      imageLimousineFrame.sprite = spriteSellFrame;
      imageLimousineFrame.transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Airport/buy_busi2_off");
      imageLimousineFrame.transform.FindChild("ImageIcon").GetComponent<Image>().sprite = spriteIconCash;
      imageLimousineFrame.transform.FindChild("TextCost").GetComponent<Text>().text = "$" + Currency.currency(gl.City[gl.SelectedCityforAirport].limousine_price) + "K";

      buttonLimousine.image.sprite = spriteBuy;
      buttonLimousine.transform.FindChild("Text").GetComponent<Text>().text = lang_sb.getString("buy");
    }

    if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].travel_agency > 0){
      imageTravelFrame.sprite = spriteBuyFrame;
      imageTravelFrame.transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Airport/buy_busi3");
      imageTravelFrame.transform.FindChild("TextCost").GetComponent<Text>().text = "$" + Currency.currency(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].travel_agency_profit) + "K" + lang_sb.getString("month");
      if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].travel_agency_profit > 0){
        imageTravelFrame.transform.FindChild("ImageIcon").GetComponent<Image>().sprite = spriteIconArrowUp;
      }else if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].travel_agency_profit < 0){
        imageTravelFrame.transform.FindChild("ImageIcon").GetComponent<Image>().sprite = spriteIconArrowDown;
      }else{
        imageTravelFrame.transform.FindChild("ImageIcon").GetComponent<Image>().sprite = spriteIconBar;
      }

      buttonTravel.image.sprite = spriteSell;
      buttonTravel.transform.FindChild("Text").GetComponent<Text>().text = lang_sb.getString("sell");
    }else{
      imageTravelFrame.sprite = spriteSellFrame;
      imageTravelFrame.transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Airport/buy_busi3_off");
      imageTravelFrame.transform.FindChild("ImageIcon").GetComponent<Image>().sprite = spriteIconCash;
      imageTravelFrame.transform.FindChild("TextCost").GetComponent<Text>().text = "$" + Currency.currency(gl.City[gl.SelectedCityforAirport].travel_agency_price) + "K";

      buttonTravel.image.sprite = spriteBuy;
      buttonTravel.transform.FindChild("Text").GetComponent<Text>().text = lang_sb.getString("buy");
    }
	}

	/// <summary>
	/// Public so it can be called from outside, and it returns at once when gl is null. Besides
	/// setting the title and the three frame names, it fills text_price, which SelectItem relies
	/// on.
	/// </summary>
	public void updateText(){
    if(gl == null)
      return;

    Etc.Classes.Lang.Lang lang_sb = new Etc.Classes.Lang.Lang("language", "subbusiness_"+gl.Language.ToString());
    
    textTitle.text = lang_sb.getString("title");
    imageHotelFrame.transform.FindChild("Text").GetComponent<Text>().text = lang_sb.getString("hotel");
    imageLimousineFrame.transform.FindChild("Text").GetComponent<Text>().text = lang_sb.getString("limousine");
    imageTravelFrame.transform.FindChild("Text").GetComponent<Text>().text = lang_sb.getString("travel");
    text_price = lang_sb.getString("price");
  }

  /// <summary>
  /// Button handler: the current ownership decides whether the next confirmation offers a sale or a
  /// purchase.
  /// </summary>
  public void SetHotel(){
    selected_sub_biz = 0;
    if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].hotel > 0){
      sub_biz_sell = true;
    }else{
      sub_biz_sell = false;
    }
    SelectItem();
  }
  public void SetLimousine(){
    selected_sub_biz = 1;
    if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].limousine > 0){
      sub_biz_sell = true;
    }else{
      sub_biz_sell = false;
    }
    SelectItem();
  }
  public void SetTravel(){
    selected_sub_biz = 2;
    if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].travel_agency > 0){
      sub_biz_sell = true;
    }else{
      sub_biz_sell = false;
    }
    SelectItem();
  }

  /// <summary>
  /// Looks up the city price for the chosen business. A sale offers 90% of it, truncated. A
  /// purchase opens only an OK box when the price exceeds company cash, and otherwise a Yes/No box.
  /// The price goes into gl.MessageAdd before the box opens.
  /// </summary>
  private void SelectItem(){
    int cost = 0;
    if(selected_sub_biz == 0){
      cost = gl.City[gl.SelectedCityforAirport].hotel_price;
    }else if(selected_sub_biz == 1){
      cost = gl.City[gl.SelectedCityforAirport].limousine_price;
    }else if(selected_sub_biz == 2){
      cost = gl.City[gl.SelectedCityforAirport].travel_agency_price;
    }

    if(sub_biz_sell){
      // The cast truncates toward zero: a price of 155 gives 139.5, shown as 139.
      // ResponseFromServer credits the same rounded amount.
      cost = (int)(cost * 0.9f);
      gl.MessageAdd = string.Format("{0} ${1}K", text_price, Currency.currency(cost));
      showMessageBox((int)Anim.MESSAGE_YN, 105);
    }else if(cost > gl.CompanyCash){
      showMessageBox((int)Anim.MESSAGE_OK, 44);
    }else{
      gl.MessageAdd = string.Format("{0} ${1}K", text_price, Currency.currency(cost));
      showMessageBox((int)Anim.MESSAGE_YN, 30);
    }
  }

  /// <summary>
  /// Hides the base Close. It clears IsAirportSubView and destroys the parent object, which removes
  /// the whole panel, not just this component.
  /// </summary>
  new public void Close(){
    gl.PlaySound_ClosingPage();
    gl.IsAirportSubView = false;
    Destroy(transform.parent.gameObject);
  }

  /// <summary>
  /// Builds the request from fields joined by a backtick and a space: city, airport, business
  /// index, user ID and password. Any Yes answer sends it, and sub_biz_sell picks the endpoint.
  /// </summary>
  protected override void closeMessageYes(){
    base.closeMessageYes();

    string cond = gl.SelectedCityforAirport.ToString()+"` "+
      gl.SelectedAirportforAirport.ToString()+"` "+
      selected_sub_biz+"` "+
      gl.UserID+"` "+
      gl.Passwd;

    if(sub_biz_sell){
      request_idx = REQUEST.SELL_SUBBIZ;
      RequestToServer("airport/sell_subbiz.php", cond);
    }else{
      request_idx = REQUEST.BUY_SUBBIZ;
      RequestToServer("airport/buy_subbiz.php", cond);
    }
  }

  /// <summary>
  /// Only an exact "buy_ok" or "sell_ok" string counts as success. Local ownership and cash change
  /// only after that, so a failed request leaves the client state untouched.
  /// </summary>
  protected override void ResponseFromServer(string content){
    if(request_idx == REQUEST.BUY_SUBBIZ){
      if(string.Compare(content, "buy_ok") == 0){
        showDelayMessageBox((int)Anim.MESSAGE_OK, 26);
        if(selected_sub_biz == 0){
          // Ownership is set at airport indices 0 through 2 of the city, so one purchase marks the
          // business on all three, which matches the price being stored per city.
          for(int i = 0; i < 3; i++){
            gl.UserAirport[gl.SelectedCityforAirport , i].hotel = 1;
          }
          // Deducts the full city price that SelectItem checked against cash.
          gl.CompanyCash -= gl.City[gl.SelectedCityforAirport].hotel_price;
        }else if(selected_sub_biz == 1){
          for(int i = 0; i < 3; i++){
            gl.UserAirport[gl.SelectedCityforAirport , i].limousine = 1;
          }
          gl.CompanyCash -= gl.City[gl.SelectedCityforAirport].limousine_price;
        }else if(selected_sub_biz == 2){
          for(int i = 0; i < 3; i++){
            gl.UserAirport[gl.SelectedCityforAirport , i].travel_agency = 1;
          }
          gl.CompanyCash -= gl.City[gl.SelectedCityforAirport].travel_agency_price;
        }
        // Redraws the frames, then the money display, then the airport totals, all from the
        // updated gl values.
        updateView();
        UpdateMoneyView();
        _AirportUIManager.updateTotalView();
      }else{
        // Any other reply is shown in brackets inside message 15.
        gl.MessageAdd = string.Format("[{0}]", content);
        showMessageBox((int)Anim.MESSAGE_OK, 15); // 게임서버 응답이 이상함
      }
    }else if(request_idx == REQUEST.SELL_SUBBIZ){
      if(string.Compare(content, "sell_ok") == 0){
        showDelayMessageBox((int)Anim.MESSAGE_OK, 26);
        if(selected_sub_biz == 0){
          for(int i = 0; i < 3; i++){
            gl.UserAirport[gl.SelectedCityforAirport , i].hotel = 0;
          }
          // The refund is recomputed with the same 0.9f truncation as the offer in SelectItem, so
          // the credited amount equals the amount shown.
          gl.CompanyCash += (int)(gl.City[gl.SelectedCityforAirport].hotel_price*0.9f);
        }else if(selected_sub_biz == 1){
          for(int i = 0; i < 3; i++){
            gl.UserAirport[gl.SelectedCityforAirport , i].limousine = 0;
          }
          gl.CompanyCash += (int)(gl.City[gl.SelectedCityforAirport].limousine_price*0.9f);
        }else if(selected_sub_biz == 2){
          for(int i = 0; i < 3; i++){
            gl.UserAirport[gl.SelectedCityforAirport , i].travel_agency = 0;
          }
          gl.CompanyCash += (int)(gl.City[gl.SelectedCityforAirport].travel_agency_price*0.9f);
        }
        updateView();
        UpdateMoneyView();
        _AirportUIManager.updateTotalView();
      }else{
        gl.MessageAdd = string.Format("[{0}]", content);
        showMessageBox((int)Anim.MESSAGE_OK, 15); // 게임서버 응답이 이상함
      }
    }
  }
}
