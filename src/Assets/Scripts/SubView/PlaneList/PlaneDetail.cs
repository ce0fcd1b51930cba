/*
 * Shows the detail panel for one airplane, either a plane in the player's fleet or a listing from
 * the used-plane market, and starts selling, withdrawing, lease return and buying from it. Start
 * builds a companion overlay prefab, localizes its labels, resolves which fleet slot to show and
 * then calls UpdateView. UpdateView fills both this panel and the overlay from shared gl state,
 * choosing the source by gl.IsUsedPlaneDetail. Each server request stores its kind in request_idx,
 * so ResponseFromServer can tell the replies apart and edit the shared fleet arrays. Back, Close
 * and GoRoute each open the next view where needed and destroy both the overlay and this panel's
 * parent.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class PlaneDetail : NetworkObject {
  /// <summary>
  /// Start chooses between these two sizes by gl.Language and applies the result to the overlay
  /// labels and to the text of the sell, renovation and upgrade buttons.
  /// </summary>
  const int ASCII_FONT_SIZE = 28;

  const int UNICODE_FONT_SIZE = 25;

  public RectTransform frame;
  public Text textTitle;
  public Text textName;
  public Text textRoute;
  public Button buttonRoute;

  /// <summary>
  /// Its label and behavior change with the plane's state: sell, return a lease, withdraw a
  /// listing, or buy.
  /// </summary>
  public Button buttonSell;

  /// <summary>
  /// Index 0 holds the sprite for passenger models and index 1 the sprite for cargo models
  /// (classnum 0), in both branches of UpdateView.
  /// </summary>
  public Sprite[] spriteEconomy = new Sprite[2];
  public Sprite[] spritePayload = new Sprite[2];

  private Lang lang_mgr = null;   // 언어 데이터

  /// <summary>
  /// Root of the instantiated overlay prefab, kept so every exit path can destroy it together with
  /// this panel's parent; the overlay component below is found under it.
  /// </summary>
  GameObject plane_detail_overlay_vc;
  PlaneDetailOverlay plane_detail_overlay;

  int font_size = 0;

  /// <summary>
  /// Overwritten before every RequestToServer call, so ResponseFromServer reads each reply as the
  /// answer to the most recently sent request.
  /// </summary>
  REQUEST request_idx;

  
  /// <summary>
  /// The order of steps matters: UpdateView at the end writes into the overlay created here and
  /// reads the gl.SelectedPlaneIndex resolved just before it.
  /// </summary>
  void Start() {
    // Move the position of the panel.
    Vector2 position;
    position.x = 0f;
    position.y = -26f;
    frame.anchoredPosition = position;

    lang_mgr = new Lang("language", "planelist_" + gl.Language);

    // 언어에 따른 다른 폰트 크기 설정
    font_size = UNICODE_FONT_SIZE;
    // Only these three language values get ASCII_FONT_SIZE (28); every other language keeps 25.
    if (gl.Language == Language.eko || gl.Language == Language.jpn || gl.Language == Language.chn) {
      font_size = ASCII_FONT_SIZE;
    }

    // Language
    textTitle.text = lang_mgr.getString("airplane_detail");

    plane_detail_overlay_vc = (GameObject) Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailOverlayVC"));
    plane_detail_overlay = plane_detail_overlay_vc.transform.FindChild("PlaneDetailOverlay").GetComponent<PlaneDetailOverlay>();
    // The overlay receives this panel's parent object through SetView; DontRequireReceiver avoids
    // an error if no component handles the message.
    plane_detail_overlay.gameObject.SendMessage("SetView", gameObject.transform.parent.gameObject, SendMessageOptions.DontRequireReceiver);
    plane_detail_overlay.buttonUpgrade.transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("upgrade");
    plane_detail_overlay.buttonRenovation.transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("renovation");

    plane_detail_overlay.textLength.text = lang_mgr.getString("length");
    plane_detail_overlay.textHeight.text = lang_mgr.getString("height");
    plane_detail_overlay.textWingSpan.text = lang_mgr.getString("wingspan");

    plane_detail_overlay.textLength.fontSize = font_size;
    plane_detail_overlay.textHeight.fontSize = font_size;
    plane_detail_overlay.textWingSpan.fontSize = font_size;
    buttonSell.transform.FindChild("Text").GetComponent<Text>().fontSize = font_size;
    plane_detail_overlay.buttonRenovation.transform.FindChild("Text").GetComponent<Text>().fontSize = font_size;
    plane_detail_overlay.buttonUpgrade.transform.FindChild("Text").GetComponent<Text>().fontSize = font_size;

    // The slot lookup is skipped for market listings, which read gl.SelectedUsedPlane instead, and
    // when the panel was opened from plane selection, where gl.SelectedPlaneIndex is used as
    // already set.
    if (!gl.IsUsedPlaneDetail && !gl.IsPlaneDetailFromSelectPlanes)
      GetPlaneIndex();

    // Set plane model
    transform.FindChild("ModelPlane").SendMessage("LoadModelPlane", SendMessageOptions.DontRequireReceiver);

    UpdateView();
  }
  
  /// <summary>
  /// Scans the company's planes for the one whose display position in gl.ItemOrder equals
  /// gl.ItemOrderIndex. That slot is accepted when the all-planes filter is on and its model passes
  /// the cargo filter, or when its model equals gl.SelectedModelIndex. With ItemOrder [2,0,1] and
  /// ItemOrderIndex 0, only slot 1 is examined. If no slot passes, gl.SelectedPlaneIndex keeps its
  /// previous value.
  /// </summary>
  private void GetPlaneIndex() {
    for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++) {
      if (gl.ItemOrder[i] == gl.ItemOrderIndex) {
        // A passenger model (classnum above 0) passes when IsCargo is 0, and a cargo model
        // (classnum 0) passes when IsCargo is 1.
        if (gl.IsAllPlaneDetail && ((gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum > 0 && gl.IsCargo == 0) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum == 0 && gl.IsCargo == 1))
           || gl.Plane[gl.CompanyIndex, i].model == gl.SelectedModelIndex) {
          gl.SelectedPlaneIndex = i;
          break;
        }
      }
    }
  }

  /// <summary>
  /// For an owned plane this withdraws a market listing, opens the sell view, or asks to return a
  /// lease. For a market listing it checks limits and asks the user to confirm the purchase, which
  /// continues in closeMessageYes.
  /// </summary>
  public void SellThisPlane() {
    if (!gl.IsUsedPlaneDetail) {
      // A negative order status is the state UpdateView labels as selling on the market, so
      // pressing the button withdraws the listing.
      if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status < 0) {
        // Set button disable
        SetGui.SetButtonDisable(buttonSell);

        // The fields are plane idx, user ID and password, each joined with a backtick and a space.
        string sendData = (gl.Plane[0, gl.SelectedPlaneIndex].idx).ToString() + "` "
                        + gl.UserID + "` "
                        + gl.Passwd;

        request_idx = REQUEST.WITHDRAW_USED_PLANE;
        RequestToServer("plane/withdraw_used_plane.php", sendData);
      }
      else if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].value != 0) {
        // A non-zero value means the plane was bought, so the sell view opens. A value of zero
        // marks a leased plane, which instead shows MSG64; its Yes answer sends the lease return.
        gl.PlaySound_OpeningSubMenu();
        Instantiate(Resources.Load<GameObject>("SubView/PlaneList/SellPlaneVC"));
      }
      else
        showMessageBox(3, Message.MSG64);
    }
    else {
      // Counts fleet planes whose route_idx is zero or below. More than 50 blocks the purchase,
      // and this check comes before the cash check and the fleet cap of 6000 planes.
      int routeNum = 0;

      for (int i = 0; i < gl.PlaneNum[0]; i++)
        if (gl.Plane[0, i].route_idx <= 0)
          routeNum++;

      if (routeNum > 50)
        showMessageBox(2, Message.MSG192);
      else if (gl.CompanyCash < gl.SelectedUsedPlane.sell_price)
        showMessageBox(2, Message.MSG44);
      else if (gl.PlaneNum[0] >= 6000)
        showMessageBox(2, Message.MSG73);
      else
        showMessageBox(3, Message.MSG42);   // 정말구매?
    }
  }
  
  /// <summary>
  /// Returns to the view this panel came from. That is plane selection when building a new route or
  /// when opened from there, and the fleet list otherwise. A market listing returns to the
  /// used-plane list, and its flag is cleared first.
  /// </summary>
  public void Back() {
    gl.PlaySound_BackButton();

    if (!gl.IsUsedPlaneDetail) {
      if (gl.IsNewRoute || gl.IsPlaneDetailFromSelectPlanes) {
        GameObject selectPlanesVC = Resources.Load<GameObject>("SubView/MakeRoute/SelectPlanesVC");
        Instantiate(selectPlanesVC);
      }
      else {
        GameObject planeListDetailVC = (GameObject) Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneListDetailVC"));
        GameObject planeListDetail = planeListDetailVC.transform.FindChild("PlaneListDetail").gameObject;
        planeListDetail.SendMessage("SetView", SendMessageOptions.DontRequireReceiver);
      }
    }
    else {
      gl.IsUsedPlaneDetail = false;

      GameObject usedPlaneListVC = (GameObject) Instantiate(Resources.Load<GameObject>("SubView/PlaneList/UsedPlaneListVC"));
      GameObject usedPlaneList = usedPlaneListVC.transform.FindChild("UsedPlaneList").gameObject;
      usedPlaneList.SendMessage("SetView", SendMessageOptions.DontRequireReceiver);
    }

    // The overlay is a separate root object, so destroying the parent alone would leave it on
    // screen; every exit path destroys both.
    Destroy(plane_detail_overlay_vc);
    Destroy(gameObject.transform.parent.gameObject);
  }

  public void Close() {
    gl.PlaySound_ClosingPage();
    // Cleared so the next detail panel starts in fleet mode.
    gl.IsUsedPlaneDetail = false;

    Destroy(plane_detail_overlay_vc);
    Destroy(gameObject.transform.parent.gameObject);
  }

  public void Help() {
    gl.PlaySound_HelpButton();

    gl.HelpNum = 1;   // 비행기 상세
    GameObject helpVC = Resources.Load<GameObject>("SubView/HelpVC");
    Instantiate(helpVC);
  }

  public void GoRoute() {
    gl.PlaySound_OpeningPage();
    // The plane stores a route idx; getRouteArrayIndex turns it into a position in the route
    // array, which is stored as gl.SelectedRoute.
    gl.SelectedRoute = gl.getRouteArrayIndex(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].route_idx);
    gl.IsRouteDetailFromPlaneDetail = true;

    GameObject routeManagementVC = Resources.Load<GameObject>("SubView/MakeRoute/RouteManagementVC");
    GameObject routeManagementGo = (GameObject) Instantiate(routeManagementVC);
    // Parented under the main game scene object, unlike the other views opened in this class,
    // which stay at the root.
    routeManagementGo.transform.SetParent(SceneLoader.GameMainScene.transform);
    routeManagementGo = null;

    Destroy(plane_detail_overlay_vc);
    Destroy(gameObject.transform.parent.gameObject);
  }

  /// <summary>
  /// Fills every label and button from either the selected fleet slot gl.Plane[gl.CompanyIndex,
  /// gl.SelectedPlaneIndex] or gl.SelectedUsedPlane. It runs again after server replies that change
  /// the fleet, so most visibility flags are set explicitly on each call.
  /// </summary>
  void UpdateView() {
    if (!gl.IsUsedPlaneDetail) {
      // <비행기 정보>
      textName.text = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].name;

      // <상세 정보>탭	- 노선 버튼
      if (gl.CompanyIndex == 0 && gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].route_idx != -1)
        buttonRoute.gameObject.SetActive(true);
      else
        buttonRoute.gameObject.SetActive(false);

      // <상세 정보>탭	-	노선	-	Ordered / FreeFall / 노선
      if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status > 0) {
        // Order status is tested before the route, so a plane on order or on sale shows that
        // status even if it has a route.
        textRoute.color = gl.Cyan;
        textRoute.text = lang_mgr.getString("ordered");
      }
      else if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status < 0) {
        textRoute.color = gl.Cyan;
        textRoute.text = lang_mgr.getString("selling_on_market");
      }
      else if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].route_idx == -1) {
        textRoute.color = gl.Red;
        textRoute.text = lang_mgr.getString("unused");
      }
      else {
        textRoute.color = Color.white;

        int route = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].route_idx;
        // Shows the names of the route's first and second city, separated by " - ".
        textRoute.text = gl.City[gl.Route[gl.CompanyIndex, gl.getRouteArrayIndex(route)].city[0]].name + " - " + gl.City[gl.Route[gl.CompanyIndex, gl.getRouteArrayIndex(route)].city[1]].name;
      }

      // <상세 정보>탭	-	좌석	-	이미지 / 수치
      if (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].classnum == 0) {
        // Cargo models have one capacity figure, shown in the first class field, and the passenger
        // group is hidden.
        plane_detail_overlay.imagePayload.sprite = spritePayload[1];
        plane_detail_overlay.textClass[0].text = "" + gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_num[0];

        plane_detail_overlay.imageEconomy.sprite = spriteEconomy[1];

        plane_detail_overlay.groupPassenger.SetActive(false);
      }
      else {
        plane_detail_overlay.imagePayload.sprite = spritePayload[0];
        plane_detail_overlay.textClass[0].text = "" + gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_num[0];
        plane_detail_overlay.textClass[1].text = "" + gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_num[1];
        plane_detail_overlay.textClass[2].text = "" + gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].seat_num[2];

        plane_detail_overlay.imageEconomy.sprite = spriteEconomy[0];

        plane_detail_overlay.groupPassenger.SetActive(true);
      }

      // <상세 정보>탭	-	구입가격
      if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].value == 0)
        plane_detail_overlay.textValue.text = lang_mgr.getString("leased");
      else
        plane_detail_overlay.textValue.text = "$ " + Currency.currency((long) gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].value);

      // <상세 정보>탭	-	수명
      if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].lifetime_left <= 0) {
        // The lifespan text is the same in both branches; a value of zero or less only turns it
        // red.
        plane_detail_overlay.textLifespan.text = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].lifetime_left + " mo";
        plane_detail_overlay.textLifespan.color = gl.Red;
      }
      else {
        plane_detail_overlay.textLifespan.text = gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].lifetime_left + " mo";
        plane_detail_overlay.textLifespan.color = Color.white;
      }

      // <상세 정보>탭	-	만족도
      if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status > 0) {
        plane_detail_overlay.imageSatisfaction.gameObject.SetActive(false);
        plane_detail_overlay.textSatisfaction.text = "";
      }
      else {
        plane_detail_overlay.imageSatisfaction.gameObject.SetActive(true);
        // The stored satisfaction is divided by ten for display, so 850 shows as 85 %.
        plane_detail_overlay.textSatisfaction.text = (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].satisfaction / 10) + " %";
      }

      // <상세 정보>탭	-	최종수리 후
      if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status > 0)
        plane_detail_overlay.textRenovationValue.text = "";
      else if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].renovated_turn > 0 && (gl.TurnNum - gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].renovated_turn) > 0)
        plane_detail_overlay.textRenovationValue.text = (gl.TurnNum - gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].renovated_turn) + " mo";
      else
        plane_detail_overlay.textRenovationValue.text = "";

      // <상세 정보>탭	-	업그레이드 상태
      if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].engine == 0 && gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].coating == 0)
        plane_detail_overlay.textUpgrade.text = lang_mgr.getString("none");
      else if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].engine == 1)
        plane_detail_overlay.textUpgrade.text = lang_mgr.getString("fuel_effi");
      else if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].engine == 2)
        plane_detail_overlay.textUpgrade.text = lang_mgr.getString("powered");
      else if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].engine == 3)
        plane_detail_overlay.textUpgrade.text = lang_mgr.getString("super");

      // Coating is handled after the engine text. Engine 2 with coating 1 gives the powered string
      // followed by ", " and the coated string. Engine 0 with coating 1 replaces the text with the
      // coated string alone.
      if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].coating == 1) {
        if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].engine == 0)
          plane_detail_overlay.textUpgrade.text = lang_mgr.getString("coated");
        else
          plane_detail_overlay.textUpgrade.text += ", " + lang_mgr.getString("coated");
      }

      // <상세 정보>탭	-	최대 항속거리
      if (gl.DistanceUnits == 0)
        plane_detail_overlay.textRange.text = Currency.currency(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].flight_range) + "km";
      else
        plane_detail_overlay.textRange.text = Currency.currency(gl.Kilometers2Miles(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].flight_range)) + "mi";

      // <상세 정보>탭	-	속도
      plane_detail_overlay.textSpeed.text = "" + string.Format("{0:0.00}", gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].speed);

      // <상세 정보>탭	-	연비
      plane_detail_overlay.textFuelEfficiency.text = "" + string.Format("{0:0.0}", gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].fuel_efficiency);

      // <상세 정보>탭	-	최대 화물량
      plane_detail_overlay.textMaxPayload.text = "" + gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].max_payload;

      // 수리 !
      if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status > 0 || gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status < 0
       || gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].classnum == 0 || gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].value == 0
       || gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].lifetime_left == 0) {
        // Renovation is hidden for planes on order or on sale, for cargo models, for leased planes
        // (value 0) and for planes with no lifetime left.
        plane_detail_overlay.buttonRenovation.gameObject.SetActive(false);
      }
      else {
        plane_detail_overlay.buttonRenovation.gameObject.SetActive(true);
      }

      // 업그레이드 !
      plane_detail_overlay.buttonUpgrade.gameObject.SetActive(true);
      // The upgrade button starts visible, and each later check can only hide it. It is hidden
      // when the plane is not idle, when it is fully upgraded (engine 3 and coating 1), when it is
      // leased, or when its lifetime is used up.
      if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status == 0) {
        if(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].engine == 3
           && gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].coating == 1)
          plane_detail_overlay.buttonUpgrade.gameObject.SetActive(false);
      }
      else
        plane_detail_overlay.buttonUpgrade.gameObject.SetActive(false);

      if(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].value == 0) {
        plane_detail_overlay.buttonUpgrade.gameObject.SetActive(false);
      }

      if(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].lifetime_left == 0) {
        plane_detail_overlay.buttonUpgrade.gameObject.SetActive(false);
      }

      // 매각,리스 반환 버튼 텍스트
      if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].value == 0)
        buttonSell.transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("return_this_plane");
      else if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status < 0)
        buttonSell.transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("withdraw");
      else
        buttonSell.transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("sell_this_plane");

      // 판매 버튼 처리
      if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status > 0) {
        // A plane on order hides the button, and so does an idle plane with a route (route_idx
        // above -1). An idle plane without a route keeps the button's current state. A plane on
        // sale shows it so the listing can be withdrawn.
        buttonSell.gameObject.SetActive(false);
      }
      else if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].order_status == 0) {
        if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].route_idx > -1)
          buttonSell.gameObject.SetActive(false);
      }
      else {
        buttonSell.gameObject.SetActive(true);
      }

      // 새로운 노선 설정 시 매각,리스 반환 버튼 숨김
      if (gl.IsNewRoute)
        buttonSell.gameObject.SetActive(false);

      // <상세 정보>탭	-	리스의 경우에만 월 리스료 출력
      if (gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].value == 0)
        plane_detail_overlay.textMonthlyCost.gameObject.SetActive(true);
      else
        plane_detail_overlay.textMonthlyCost.gameObject.SetActive(false);

      // The text is set even when hidden; for a leased plane, sell_price is shown as the monthly
      // lease in thousands.
      plane_detail_overlay.textMonthlyCost.text = "$" + Currency.currency((long) gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].sell_price) + "K/mo";

      // <성능 정보> 길이
      plane_detail_overlay.textLengthValue.text = string.Format("{0:0.#}m", gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].length);

      // <성능 정보> 높이
      plane_detail_overlay.textHeightValue.text = string.Format("{0:0.#}m", gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].height);

      // <성능 정보> 날개길이
      plane_detail_overlay.textWingSpanValue.text = string.Format("{0:0.#}m", gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].wing_span);
    }
    else {
      // A market listing has no route and cannot be renovated, upgraded or leased, so those parts
      // are cleared or hidden below.
      textName.text = gl.PlaneInfo[gl.SelectedUsedPlane.model].name;
      textRoute.text = "";
      buttonRoute.gameObject.SetActive(false);

      // <좌석정보> 좌석 이미지 & 값
      if (gl.PlaneInfo[gl.SelectedUsedPlane.model].classnum == 0) {
        plane_detail_overlay.imagePayload.sprite = spritePayload[1];
        plane_detail_overlay.imageEconomy.sprite = spriteEconomy[1];
        plane_detail_overlay.textClass[0].text = "" + gl.SelectedUsedPlane.seat_num[0];
        plane_detail_overlay.groupPassenger.SetActive(false);
      }
      else {
        plane_detail_overlay.imagePayload.sprite = spritePayload[0];
        plane_detail_overlay.imageEconomy.sprite = spriteEconomy[0];
        plane_detail_overlay.textClass[0].text = "" + gl.SelectedUsedPlane.seat_num[0];
        plane_detail_overlay.textClass[1].text = "" + gl.SelectedUsedPlane.seat_num[1];
        plane_detail_overlay.textClass[2].text = "" + gl.SelectedUsedPlane.seat_num[2];
        plane_detail_overlay.groupPassenger.SetActive(true);
      }

      plane_detail_overlay.textValue.text = "$ " + Currency.currency((long) gl.SelectedUsedPlane.value);
      plane_detail_overlay.textLifespan.text = gl.SelectedUsedPlane.lifetime_left + " mo";
      plane_detail_overlay.textSatisfaction.text = (gl.SelectedUsedPlane.satisfaction / 10) + "%";
      plane_detail_overlay.textRenovationValue.text = "";

      if (gl.SelectedUsedPlane.engine == 0 && gl.SelectedUsedPlane.coating == 0)
        plane_detail_overlay.textUpgrade.text = lang_mgr.getString("none");
      else if (gl.SelectedUsedPlane.engine == 1)
        plane_detail_overlay.textUpgrade.text = lang_mgr.getString("fuel_effi");
      else if (gl.SelectedUsedPlane.engine == 2)
        plane_detail_overlay.textUpgrade.text = lang_mgr.getString("powered");
      else if (gl.SelectedUsedPlane.engine == 3)
        plane_detail_overlay.textUpgrade.text = lang_mgr.getString("super");

      if (gl.SelectedUsedPlane.coating == 1) {
        if (gl.SelectedUsedPlane.engine == 0)
          plane_detail_overlay.textUpgrade.text = lang_mgr.getString("coated");
        else
          plane_detail_overlay.textUpgrade.text += ", " + lang_mgr.getString("coated");
      }

      // <상세 정보>탭	-	최대 항속거리
      if (gl.DistanceUnits == 0)
        plane_detail_overlay.textRange.text = Currency.currency(gl.SelectedUsedPlane.flight_range) + "km";
      else
        plane_detail_overlay.textRange.text = Currency.currency(gl.Kilometers2Miles(gl.SelectedUsedPlane.flight_range)) + "mi";

      // Unlike the fleet branch, speed is shown here without the two-decimal format.
      plane_detail_overlay.textSpeed.text = "" + gl.SelectedUsedPlane.speed;
      plane_detail_overlay.textFuelEfficiency.text = "" + string.Format("{0:0.0}", gl.SelectedUsedPlane.fuel_efficiency);
      plane_detail_overlay.textMaxPayload.text = "" + gl.PlaneInfo[gl.SelectedUsedPlane.model].max_payload;

      // 수리
      plane_detail_overlay.buttonRenovation.gameObject.SetActive(false);

      // 업그레이드
      plane_detail_overlay.buttonUpgrade.gameObject.SetActive(false);

      // 리스료
      plane_detail_overlay.textMonthlyCost.gameObject.SetActive(false);

      // Button
      buttonSell.transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("buy");

      // A player can't buy their own listing. The seller name is compared with the player's
      // company name ordinally, so only an exact, case-sensitive match disables the button.
      if (string.CompareOrdinal(gl.CompanyName[0], gl.SelectedUsedPlane.company) == 0)
        SetGui.SetButtonDisable(buttonSell);
      else
        SetGui.SetButtonEnable(buttonSell);

      // <성능 정보>
      plane_detail_overlay.textLengthValue.text = string.Format("{0:0.#}m", gl.PlaneInfo[gl.SelectedUsedPlane.model].length);
      // "{0:0.#}" keeps at most one decimal, so 70.66 shows as "70.7m" and 64.0 as "64m".
      plane_detail_overlay.textHeightValue.text = string.Format("{0:0.#}m", gl.PlaneInfo[gl.SelectedUsedPlane.model].height);
      plane_detail_overlay.textWingSpanValue.text = string.Format("{0:0.#}m", gl.PlaneInfo[gl.SelectedUsedPlane.model].wing_span);
    }
  }

  /// <summary>
  /// The kinds of server request this panel sends; the value stored in request_idx selects how
  /// ResponseFromServer reads the reply.
  /// </summary>
  enum REQUEST {
    RETURN_LEASE,
    WITHDRAW_USED_PLANE,
    BUY_USED_PLANE
  }

  /// <summary>
  /// Called when the user answers Yes, with the base handling run first. Only MSG42 (the purchase
  /// confirmation from SellThisPlane) and MSG64 (the lease return) send requests here.
  /// </summary>
  protected override void closeMessageYes() {
    base.closeMessageYes();

    if (gl.MessageIndex == Message.MSG42) {
      // The fields are seller id, listing idx, user ID and password, joined with a backtick and a
      // space.
      string sendData = gl.SelectedUsedPlane.seller_id + "` "
                      + gl.SelectedUsedPlane.idx + "` "
                      + gl.UserID + "` "
                      + gl.Passwd;

      request_idx = REQUEST.BUY_USED_PLANE;
      RequestToServer("plane/buy_used_plane_1.php", sendData);
    }
    if (gl.MessageIndex == Message.MSG64) {
      string sendData = gl.Plane[0, gl.SelectedPlaneIndex].idx + "` "   // 비행기가 보유한 Idx
                      + 0 + "` "               // 위약금 납부 : 안함
                      + gl.UserID + "` "
                      + gl.Passwd;

      request_idx = REQUEST.RETURN_LEASE;
      RequestToServer("plane/sell_plane_1.php", sendData);
    }
  }

  /// <summary>
  /// MSG41, MSG65 and MSG198 are the messages ResponseFromServer shows after a purchase, a lease
  /// return and a listing already sold; closing any of them leaves through Back.
  /// </summary>
  protected override void ChangeViewByMessageClose() {
    base.ChangeViewByMessageClose();

    if (gl.MessageIndex == Message.MSG41) {
      Back();
    }
    else if (gl.MessageIndex == Message.MSG65) {
      Back();
    }
    else if (gl.MessageIndex == Message.MSG198) {
      Back();
    }
  }

  /// <summary>
  /// Each reply is a plain string compared exactly with the expected success word. Any other
  /// content is put in brackets into gl.MessageAdd and shown with MSG15.
  /// </summary>
  protected override void ResponseFromServer(string content) {
    if (request_idx == REQUEST.RETURN_LEASE) {    // 리스 반환 처리 : 리스는 사망함(위약금) 납부 무시
      if (content.Equals("sell_plane_ok")) {
        showDelayMessageBox(1, Message.MSG65, 1);

        // 비행기 정보 앞으로 이동
        for (int i = 0; i < gl.PlaneNum[0]; i++) {
          // Positions after the removed plane move up by one, and this must happen before the
          // shift, which overwrites gl.ItemOrder[gl.SelectedPlaneIndex]. With ItemOrder [2,0,3,1]
          // and slot 0 removed, this step gives [2,0,2,1]. The shift then leaves [0,2,1] across
          // three planes.
          if (gl.ItemOrder[i] > gl.ItemOrder[gl.SelectedPlaneIndex])
            gl.ItemOrder[i]--;
        }

        // Each later plane is copied one slot down over the removed one; the last old slot falls
        // outside the reduced count.
        for (int i = gl.SelectedPlaneIndex; i < (gl.PlaneNum[0] - 1); i++) {
          gl.CopyPlaneData(i, (i + 1));
          gl.ItemOrder[i] = gl.ItemOrder[i + 1];
        }

        gl.PlaneNum[0]--;
        gl.OrderMaxNum--;

        // If the removed plane was last in the display order, the position falls back to the
        // first, and GetPlaneIndex then picks the slot to show.
        if (gl.ItemOrderIndex >= gl.OrderMaxNum) {
          gl.ItemOrderIndex = 0;
        }

        GetPlaneIndex();
        UpdateView();
      }
      else {
        gl.MessageAdd = "[" + content + "]";
        showMessageBox(2, Message.MSG15);
      }
    }
    else if (request_idx == REQUEST.WITHDRAW_USED_PLANE) {
      if (content.Equals("withdraw_used_plane_ok")) {
        // Back to idle, so UpdateView relabels the plane and redraws its buttons.
        gl.Plane[0, gl.SelectedPlaneIndex].order_status = 0;

        UpdateView();
        SetGui.SetButtonEnable(buttonSell);
      }
      else if (content.Equals("sold_already")) {
        // Someone else already bought the listing, so the plane leaves the fleet with the same
        // reordering and shift as a lease return. The view is not redrawn, because closing MSG198
        // leads to Back.
        for (int i = 0; i < gl.PlaneNum[0]; i++) {
          if (gl.ItemOrder[i] > gl.ItemOrder[gl.SelectedPlaneIndex])
            gl.ItemOrder[i]--;
        }

        for (int i = gl.SelectedPlaneIndex; i < (gl.PlaneNum[0] - 1); i++) {
          gl.CopyPlaneData(i, (i + 1));
          gl.ItemOrder[i] = gl.ItemOrder[i + 1];
        }

        gl.PlaneNum[0]--;
        gl.OrderMaxNum--;

        if (gl.ItemOrderIndex >= gl.OrderMaxNum) {
          gl.ItemOrderIndex = 0;
        }

        GetPlaneIndex();
        showMessageBox(2, Message.MSG198, 1);
      }
      else {
        gl.MessageAdd = "[" + content + "]";
        showMessageBox(2, Message.MSG15);
      }
    }
    else if (request_idx == REQUEST.BUY_USED_PLANE) {
      if (content.Equals("buy_used_plane_ok")) {
        showDelayMessageBox(1, Message.MSG41, 1);
        // After the server confirms, cash is reduced locally by the listing price.
        gl.CompanyCash -= gl.SelectedUsedPlane.sell_price;
        UpdateMoneyView();

        // Add this plane to fleet
        if (gl.PlaneNum[0] == 0)
          gl.Plane[0, gl.PlaneNum[0]].idx = 1;
        else
          gl.Plane[0, gl.PlaneNum[0]].idx = gl.Plane[0, gl.PlaneNum[0] - 1].idx + 1;

        // The plane is appended at slot PlaneNum[0]. Its idx is one more than the last slot's idx,
        // or 1 for an empty fleet, so a last idx of 17 gives 18. UpdateView shows order status 1
        // as ordered.
        gl.Plane[0, gl.PlaneNum[0]].order_status = 1;
        gl.Plane[0, gl.PlaneNum[0]].model = gl.SelectedUsedPlane.model;
        gl.Plane[0, gl.PlaneNum[0]].route_idx = -1;
        gl.Plane[0, gl.PlaneNum[0]].satisfaction = gl.SelectedUsedPlane.satisfaction;
        gl.Plane[0, gl.PlaneNum[0]].value = gl.SelectedUsedPlane.value;
        gl.Plane[0, gl.PlaneNum[0]].lifetime_left = gl.SelectedUsedPlane.lifetime_left;

        // Seat counts for all three classes come from the listing, while pitch and classification
        // start at zero.
        for (int i = 0; i < 3; i++) {
          gl.Plane[0, gl.PlaneNum[0]].seat_num[i] = gl.SelectedUsedPlane.seat_num[i];
          gl.Plane[0, gl.PlaneNum[0]].seat_pitch[i] = 0;
          gl.Plane[0, gl.PlaneNum[0]].seat_classify[i] = 0;
        }

        gl.Plane[0, gl.PlaneNum[0]].engine = gl.SelectedUsedPlane.engine;
        gl.Plane[0, gl.PlaneNum[0]].coating = gl.SelectedUsedPlane.coating;
        gl.Plane[0, gl.PlaneNum[0]].flight_range = gl.SelectedUsedPlane.flight_range;
        gl.Plane[0, gl.PlaneNum[0]].fuel_efficiency = gl.SelectedUsedPlane.fuel_efficiency;
        gl.Plane[0, gl.PlaneNum[0]].speed = gl.SelectedUsedPlane.speed;

        // Incremented last, so every field above writes into the slot just past the current fleet.
        gl.PlaneNum[0]++;
      }
      else {
        gl.MessageAdd = "[" + content + "]";
        showMessageBox(2, Message.MSG15);
      }
    }
  }
}
