/*
 * Runs the popup for opening a route between the two cities and airports in gl.CityForRoute and
 * gl.AirportForRoute. Start localizes the labels and sizes the fonts. It then calls
 * GetAvailablePlanes to scan idle planes and UpdateView to check planes, slots, counters or cargo
 * storage, and offices at both ends. UpdateView enables the open button only when every check
 * passes. Start also sends a competitor request, and ResponseFromServer parses the reply into
 * gl.CompetitorRoute and the route totals, then calls UpdateCompetitor to fill the competitor row.
 * Several button handlers open another view and destroy this popup's parent object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class MakeRoute : NetworkObject {
    // 발리 인도네시아에서 유니코드와 ASCII 혼용시 AirPort 글자 크기 조정
    private const int ASCII_FONT_SIZE = 30;
    /// <summary>
    /// Used for every language code other than 0, 2 and 3, which get ASCII_FONT_SIZE instead.
    /// </summary>
    private const int UNICODE_FONT_SIZE = 25;
    
    private Lang    lang_mgr;       // language manager

	public RectTransform frame;


    public Image        imageIcon;

    public Text         textTitle;
    public Text         textDistance;
    public Text         textFlightTime;
    public Text         textPlane;
    public Text         textPlaneValue;
    public Text         textRange;
    public Text         textCompany;
    public Text         textSchedule;
    
    public Button       buttonPlane;
    public Button       buttonCompetitor;
    public Button       buttonOpen;

    public Text[]       textAirport = new Text[2];
    public Text[]       textCity    = new Text[2];
    public Text[]       textSlot    = new Text[2];
    public Text[]       textSlotValue = new Text[2];
    public Text[]       textCounter = new Text[2];
    public Text[]       textCounterValue = new Text[2];
    public Text[]       textOffice = new Text[2];
    public Text[]       textOfficeValue = new Text[2];

    public Button[]     buttonSlot    = new Button[2];
    public Button[]     buttonCounter = new Button[2];
    public Button[]     buttonOffice  = new Button[2];

    public Sprite[]     spriteIcon    = new Sprite[3];
    public Sprite[]     spriteStopOver= new Sprite[2];
    public Sprite[]     spriteButton  = new Sprite[14];

    /// <summary>
    /// Number of planes that pass every check in GetAvailablePlanes; while it is 0 the route cannot
    /// open.
    /// </summary>
    private int         available_planes;
    /// <summary>
    /// Holds up to two plane names joined by ", ", followed by the "and_more" string once a third
    /// plane is found.
    /// </summary>
    private string      available_planes_name;
    /// <summary>
    /// Set to 0 when the plane's model has seat classes (classnum &gt; 0) and to 1 otherwise, then
    /// compared with gl.IsCargo.
    /// </summary>
    private int         plane_type;
    /// <summary>
    /// Set to true at the start of each UpdateView and cleared by any failed requirement; it
    /// decides whether buttonOpen is enabled.
    /// </summary>
    private bool        check_route;
    /// <summary>
    /// Counts competitors in the player's alliance that have cs 0 and stop_over 0. Filled in
    /// ResponseFromServer and read by UpdateCompetitor to pick the button sprite.
    /// </summary>
    private int         alliance_competitor = 0;
    /// <summary>
    /// Becomes true when any plane not yet on a route has enough range. When it is false,
    /// UpdateView shows the "not_enough_range" note.
    /// </summary>
    private bool        range_enough = false;

    // request to server
    private REQUEST request_idx;    // 서버에 요청한 Request Index
    
    /// <summary>
    /// Only one request kind exists; request_idx stores it so ResponseFromServer knows how to parse
    /// the reply.
    /// </summary>
    private enum REQUEST {
        COMPETITOR_DATA,
    }

    // ============================================
    void Start() {
		frame.anchoredPosition = new Vector2 (0, -20f); // 닉네임 넓이 늘어날때 화면 이동

		lang_mgr  = new Lang("language", "makeroute_" + gl.Language);

        // 발리 인도네시아에서 유니코드와 ASCII 혼용시 AirPort 글자 크기 조정
        int targetFontSize = UNICODE_FONT_SIZE;
        // Language codes 0, 2 and 3 get the larger ASCII size; all other codes keep the Unicode
        // size.
        if (gl.Language == 0 || gl.Language == 2 || gl.Language == 3) {
            targetFontSize = ASCII_FONT_SIZE;
        }

		textTitle.text      = lang_mgr.getString("new_route_open");

		for(int i = 0; i < 2; i++) {
			textSlot[i].text    = lang_mgr.getString("available_slot");
			textCounter[i].text = lang_mgr.getString("counter");
			textOffice[i].text  = lang_mgr.getString("office");

            // 발리 인도네시아에서 유니코드와 ASCII 혼용시 AirPort 글자 크기 조정
            textCity[i].fontSize = targetFontSize;

            textSlot[i].fontSize = targetFontSize;
            textCounter[i].fontSize = targetFontSize;
            textOffice[i].fontSize = targetFontSize;

            textSlotValue[i].fontSize = targetFontSize;
            textCounterValue[i].fontSize = targetFontSize;
            textOfficeValue[i].fontSize = targetFontSize;
		}

        textPlane.text = lang_mgr.getString("available_planes");
        textPlane.fontSize = targetFontSize;

        buttonOpen.transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("open_route");

        gl.HelpNum = 2;
        // Must come before UpdateView, which reads available_planes, available_planes_name and
        // range_enough.
        GetAvailablePlanes();
		UpdateView();
        
        // Sent after the first UpdateView. The competitor row is filled later, by
        // UpdateCompetitor, once the reply arrives.
        RequestCompetitorData();

        // 튜토리얼의 경우 버튼을 누를수 있으면 않되는 경우 비활성화 시킴
        if(gl.TutorialOn)
        {
            // These locks run after UpdateView, which sets the same buttons' interactable state,
            // so they have to stay after that call.
            buttonSlot[0].interactable    = false;
            buttonOffice[0].interactable = false;
            buttonCounter[0].interactable    = false;

            if(gl.TutorialIdx == 23)
            {
                // At tutorial step 23 the second airport's buttons are locked as well, leaving
                // none of the six slot, office and counter buttons active.
                buttonSlot[1].interactable    = false;
                buttonOffice[1].interactable = false;
                buttonCounter[1].interactable    = false;
            }
        }
    }

    
    // ============================================
    void RequestCompetitorData() {
        // Fields are joined by a backquote plus a space, the same separator ResponseFromServer
        // splits on. The order is cargo flag, both city indexes, user id, password.
        string udata = gl.IsCargo + "` " + gl.CityForRoute[0] + "` " + gl.CityForRoute[1] + "` " + gl.UserID + "` " + gl.Passwd;
        request_idx = REQUEST.COMPETITOR_DATA;
        RequestToServer("route/get_competitor_a.php", udata);
    }

    // ============================================
    public void GetAvailablePlanes() {
		// Reset so that each call recounts from zero.
		available_planes = 0;
		available_planes_name = string.Empty;

        int distance = gl.GetDistance(gl.CityForRoute[0], gl.CityForRoute[1]);

        // Scans the player's planes in row 0 of gl.Plane; only those with route_idx -1, meaning
        // not on a route, are looked at.
        for(int i = 0; i < gl.PlaneNum[0]; i++) {
			if(gl.Plane[0, i].route_idx == -1) {									// 노선 배치 전
                // This range test runs before the type test, so range_enough turns true for an
                // unassigned plane of either kind, even if that plane fails the other checks.
                if(gl.Plane[0, i].flight_range >= distance) {	                // 항속거리 내 비행 가능
					range_enough = true;
                }

                if(gl.PlaneInfo[gl.Plane[0, i].model].classnum > 0) {
					plane_type = 0;
                }
                else {
					plane_type = 1;
                }

				// A plane counts when its kind equals gl.IsCargo, order_status is 0, lifetime_left
				// is above 0 and its range covers the distance. For example, at distance 5000 a
				// plane with flight_range 6000 that meets the rest qualifies.
				if(plane_type == gl.IsCargo && gl.Plane[0, i].order_status == 0
					&& gl.Plane[0, i].lifetime_left > 0
					&& gl.Plane[0, i].flight_range >= distance) {

					available_planes++;
					
					// The first match sets the text and the second adds ", name". The third
					// appends only the "and_more" string, and later matches change nothing. Planes
					// A, B and C give "A, B" followed by the and_more text.
					if(available_planes == 1)
						available_planes_name = gl.PlaneInfo[gl.Plane[0, i].model].name;
						
					else if(available_planes < 3)
						available_planes_name += (", " + gl.PlaneInfo[gl.Plane[0, i].model].name);
						
					else if(available_planes == 3)
						available_planes_name += lang_mgr.getString("and_more");
				}
			}
		}
	}


    // ============================================
    public void UpdateView() {
        // Assumes the route can open until one of the checks below clears it.
        check_route = true;

        imageIcon.sprite = spriteIcon[gl.IsCargo];

        // A gl.DistanceUnits value of 0 shows kilometres; any other value converts the same
        // distance to miles.
        if(gl.DistanceUnits == 0)
            textDistance.text =  "" + gl.GetDistance(gl.CityForRoute[0], gl.CityForRoute[1]) + "" + "km";
        else
            textDistance.text = "" + gl.Kilometers2Miles(gl.GetDistance(gl.CityForRoute[0], gl.CityForRoute[1])) + "" + "mile";
        Debug.Log("gl.MakeRouteIdx = " + gl.MakeRouteIdx);
        // rint is split by 60 into hours and remainder, so 135 shows as "EST 2:15".
        int rint = gl.GetFlightTime(gl.CityForRoute[0], gl.CityForRoute[1], 0.8f);

        textFlightTime.text = "EST " + rint / 60 + ":" + rint % 60;

        // With planes available, the add-plane button is disabled and its ImageAdd marker hidden.
        // With none, the button stays clickable for OrderPlane and the route is blocked.
        if(available_planes > 0) {
			textPlaneValue.text    = available_planes_name;
            buttonPlane.interactable = false;
            buttonPlane.transform.FindChild("ImageAdd").gameObject.SetActive(false);
        }
        else {
            textPlaneValue.text = lang_mgr.getString("no");
            buttonPlane.interactable = true;
            buttonPlane.transform.FindChild("ImageAdd").gameObject.SetActive(true);
            check_route = false;
			Debug.Log("no plane");
		}

		for(int i = 0; i < 2; i++) {
            textCity[i].text    = gl.City[gl.CityForRoute[i]].name;
            textAirport[i].text = gl.AirportInfo[gl.CityForRoute[i], gl.AirportForRoute[i]].name;

            // The slot button stays enabled at both ends whatever the slot count, unlike the
            // counter and office buttons.
            buttonSlot[i].interactable = true;
            buttonSlot[i].transform.FindChild("ImageAdd").gameObject.SetActive(true);

			// Free slots are owned minus used. For example, 5 owned and 3 used shows "2" in
			// yellow, while 0 or fewer shows "no" in red and blocks the route.
			if(gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].owned_slot 
				- gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].used_slot > 0) {
                
                textSlotValue[i].text = "" + (gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].owned_slot
                                        - gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].used_slot);
                textSlotValue[i].color = gl.Yellow;
			}
			else {
                textSlotValue[i].text = lang_mgr.getString("no");
                textSlotValue[i].color = gl.Red;
                check_route = false;
				Debug.Log("no slot(city" + i + ")");
			}


			// With gl.IsCargo 0 the row checks the counter. Otherwise it is relabelled
			// "cargo_storage" and checks warehouse instead.
			if(gl.IsCargo == 0) {
				// A counter of 0 or 100 blocks the route and leaves the button clickable. 0 shows
				// "not_yet" and 100 shows "100%". Any other value shows counter_usage to one
				// decimal in yellow.
				if(gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].counter == 0 
						|| gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].counter == 100) {
                    buttonCounter[i].interactable    = true;

                    buttonCounter[i].image.sprite = spriteButton[3];
                    buttonCounter[i].transform.FindChild("ImageAdd").gameObject.SetActive(true);

					if(gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].counter == 0)
                        textCounterValue[i].text = lang_mgr.getString("not_yet");
					else
                        textCounterValue[i].text = "100%";

                    textCounterValue[i].color = gl.Red;
					check_route = false;
					Debug.Log("no counter(city" + i + ")");
				}
				else {
                    buttonCounter[i].interactable    = false;

                    buttonCounter[i].image.sprite = spriteButton[2];
                    buttonCounter[i].transform.FindChild("ImageAdd").gameObject.SetActive(false);

                    textCounterValue[i].text = string.Format("{0:0.0}", gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].counter_usage) + "%";
                    textCounterValue[i].color = gl.Yellow;
				}
			}
			else {
                textCounter[i].text = lang_mgr.getString("cargo_storage");

				// Only a warehouse value of 1 passes; any other value shows "not_yet" and blocks
				// the route.
				if(gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].warehouse == 1) {
                    buttonCounter[i].interactable    = false;

                    buttonCounter[i].image.sprite = spriteButton[4];
                    buttonCounter[i].transform.FindChild("ImageAdd").gameObject.SetActive(false);

                    textCounterValue[i].text = lang_mgr.getString("running");
                    textCounterValue[i].color = gl.Yellow;
				}
				else {
                    buttonCounter[i].interactable    = true;

                    buttonCounter[i].image.sprite = spriteButton[5];
                    buttonCounter[i].transform.FindChild("ImageAdd").gameObject.SetActive(true);

                    textCounterValue[i].text = lang_mgr.getString("not_yet");
                    textCounterValue[i].color = gl.Red;
					check_route = false;
					Debug.Log("no warehouse(city" + i + ")");
				}
			}

            // Offices follow the same 0/100 rule as counters. Otherwise office_usage is printed to
            // one decimal, so 42.36 shows as "42.4%".
            if(gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].office == 0
                    || gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].office == 100) {
                buttonOffice[i].interactable = true;
                buttonOffice[i].transform.FindChild("ImageAdd").gameObject.SetActive(true);

                if(gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].office == 0)
                    textOfficeValue[i].text = lang_mgr.getString("not_yet");
                else
                    textOfficeValue[i].text = "100%";

                textOfficeValue[i].color = gl.Red;
                check_route = false;
                Debug.Log("no office(city" + i + ")");
            }
            else {
                buttonOffice[i].interactable = false;
                buttonOffice[i].transform.FindChild("ImageAdd").gameObject.SetActive(false);

                textOfficeValue[i].text = string.Format("{0:0.0}", gl.UserAirport[gl.CityForRoute[i], gl.AirportForRoute[i]].office_usage) + "%";
                textOfficeValue[i].color = gl.Yellow;
            }
        }

        // range_enough only sets this note; it does not clear check_route, which depends on
        // available_planes instead.
        if(range_enough) {
            textRange.text = "";
        }
        else {
            textRange.text = lang_mgr.getString("not_enough_range");
        }


        // SetGui switches the open button between its enabled and disabled states based on the
        // result of all the checks above.
        if(check_route)
            SetGui.SetButtonEnable(buttonOpen);
        else
            SetGui.SetButtonDisable(buttonOpen);
    }

    // ============================================
    public void UpdateCompetitor() {
        // Reads the totals that ResponseFromServer writes; before the reply arrives, it shows
        // whatever gl.RouteSum already held for this city pair.
        if(gl.RouteSum[gl.CompanyIndex, gl.CityForRoute[0], gl.CityForRoute[1]].company_num[gl.IsCargo] > 0) {
            // The competitor button stays locked during the tutorial even when competitors exist.
            if(!gl.TutorialOn)
                buttonCompetitor.interactable = true;
            else
                buttonCompetitor.interactable = false;

            // The alliance sprite appears only when at least one same-alliance competitor was
            // counted and the player has an alliance_id above 0.
            if(alliance_competitor > 0 && gl.User.alliance_id > 0)
                buttonCompetitor.image.sprite = spriteButton[11];
            else
                buttonCompetitor.image.sprite = spriteButton[13];


            if(gl.RouteSum[gl.CompanyIndex, gl.CityForRoute[0], gl.CityForRoute[1]].company_num[gl.IsCargo] == 1) {
                // Each label is the number followed by its localized suffix, for example 3 plus
                // the "company" string.
                textCompany.text = "" + gl.RouteSum[gl.CompanyIndex, gl.CityForRoute[0], gl.CityForRoute[1]].company_num[gl.IsCargo] + lang_mgr.getString("company");
                textSchedule.text = "" + gl.RouteSum[gl.CompanyIndex, gl.CityForRoute[0], gl.CityForRoute[1]].schedule_num[gl.IsCargo] + lang_mgr.getString("schedules");
            }
            else {
                textCompany.text = "" + gl.RouteSum[gl.CompanyIndex, gl.CityForRoute[0], gl.CityForRoute[1]].company_num[gl.IsCargo] + lang_mgr.getString("company");
                textSchedule.text = "" + gl.RouteSum[gl.CompanyIndex, gl.CityForRoute[0], gl.CityForRoute[1]].schedule_num[gl.IsCargo] + lang_mgr.getString("schedules");
            }
        }
        else {
            // With no competitors, both labels are emptied and the button is locked.
            textCompany.text = string.Empty;
            textSchedule.text = string.Empty;
            buttonCompetitor.interactable = false;
        }
    }


    // ============================================
    public void AirportFromMakeRoute(int sender) {
		// sender is the route end, 0 or 1, and selects which city and airport the airport view
		// opens on.
		gl.PlaySound_OpeningPage();

		gl.IsAirportView = true;
        gl.IsAirportFromMakeRoute = true;
		gl.SelectedCityforAirport = gl.CityForRoute[sender];
		gl.SelectedAirportforAirport = gl.AirportForRoute[sender];
        // Unity defers Destroy to the end of the frame, so the rest of this method still runs.
        Destroy((base.gameObject.transform.parent).gameObject);

        if(gl.TutorialOn && gl.TutorialIdx == 18)
        {   // 19. 공항 화면에서 슬롯 구입 안내
            SceneLoader.tutorialMgr.Next();
        }

        gl.IsAirportView = true;

        // 공항화면 처리 
        SceneLoader.GameMainScene.SetGameMainObject(false, false);
        // Hides the main game objects and shows the airport objects; the flags set above tell the
        // airport view that it came from this popup.
        SceneLoader.AirportScene.SetAirportObject(true);
    }

    // ============================================
    public void ViewCompetitor() {
        gl.PlaySound_OpeningPage();
		// The return flag is set after Instantiate. The new view's Awake runs inside Instantiate
		// and cannot see it, but its Start can.
		gl.MakeRouteIdx = 0;
        Instantiate( Resources.Load<GameObject>("SubView/CompetitorList/CompetitorListVC") as GameObject);
        gl.IsViewCompetitorFromMakeRoute = true;
        Destroy((base.gameObject.transform.parent).gameObject);
    }

    // ============================================
    public void OrderPlane() {
        gl.PlaySound_OpeningPage();
        // Unlike the other navigation handlers, this leaves the popup in place while the purchase
        // view opens on top.
        gl.IsBuyPlaneFromSeatOrUpgrade = false;
        GameObject newView = Resources.Load<GameObject>("SubView/BuyPlane/BuyPlaneVC") as GameObject;
	    Instantiate(newView);
	}

    // ============================================
    public void OpenRoute() {
        GameObject newView = Resources.Load<GameObject>("SubView/MakeRoute/SelectPlanesVC") as GameObject;

        // index is checked for > -1 below before gl.Alliance is read.
        int index = gl.getAllianceArrayIndex(gl.User.alliance_id);
        bool is_duplicate = false;
        // Scans competitors from the last server reply for one in the player's alliance. An
        // alliance_id of 0 never matches, so players without an alliance are never blocked here.
        for (int i = 0; i < gl.RouteSum[gl.CompanyIndex, gl.CityForRoute[0], gl.CityForRoute[1]].company_num[gl.IsCargo]; i++) {
            if(gl.CompetitorRoute[0, i].alliance_id == gl.User.alliance_id && gl.User.alliance_id > 0) {
                is_duplicate = true;
                break;
            }
        }
        // Opening proceeds when no alliance member flies this pair, or when the alliance's
        // option[0] is 1. Otherwise message 154 is shown and the popup stays.
        if (!is_duplicate  || ( index > -1 && gl.Alliance[index].option[0] == 1) ) {
            gl.PlaySound_OpeningPage();
            gl.IsSeatConfigurationFromPlaneDetail = true;
            // Clears the saved scroll index and offset so SelectPlanesVC opens from the start of
            // its list.
            gl.SaveSelectPlanesScrollStartIndex = 0;
            gl.SaveSelectPlanesScrollOffset = Vector3.zero;
            gl.MakeRouteIdx = 0;
            Instantiate(newView);
            Destroy((base.gameObject.transform.parent).gameObject);
        } else {
            showMessageBox(1, 154);
        }
    }

    // ============================================
    public void Help() {
        gl.PlaySound_HelpButton();
        GameObject newView = Resources.Load<GameObject>("SubView/HelpVC") as GameObject;
        Instantiate(newView);
    }

    // ============================================
    public void Close() {
        gl.PlaySound_ClosingPage();

        // During the tutorial, closing only plays the sound; the popup and the map flags are left
        // unchanged.
        if(gl.TutorialOn)
            return;

        gl.IsMapView = true ;
        gl.IsNewRoute = false;
        Destroy((base.gameObject.transform.parent).gameObject);

    }

    // ============================================
    protected override void closeMessageYes() {
        base.closeMessageYes();
    }

    // ============================================
    protected override void ResponseFromServer(string content) {
        switch(this.request_idx) {
            case REQUEST.COMPETITOR_DATA: {
                    int i = 0;
                    // Splits the reply on the same separator the request used; the last token must
                    // be "load_competitor_ok".
                    string[] token = System.Text.RegularExpressions.Regex.Split(content, "` ");

                    if(String.Compare(token[token.Length - 1], "load_competitor_ok") == 0) {
                        // After the count, each competitor takes 20 tokens in this order: company
                        // name, nickname, alliance id, cs, 2 promotion cities, 5 models, schedule,
                        // 3 fares, satisfaction, occupancy, passenger, profit, stop_over. So 2
                        // competitors give 1 + 40 + 1 = 42 tokens.
                        gl.CompetitorRouteNum[0] = int.Parse(token[i++]);

                        int schedule_sum = 0;
                        for(int j = 0; j < gl.CompetitorRouteNum[0]; j++) {
                            gl.CompetitorRoute[0, j].company_name  = token[i++];
                            gl.CompetitorRoute[0, j].nick_name     = token[i++];
                            gl.CompetitorRoute[0, j].alliance_id   = int.Parse(token[i++]);
                            gl.CompetitorRoute[0, j].cs            = int.Parse(token[i++]);

                            for(int k = 0; k < 2; k++)
                                gl.CompetitorRoute[0, j].promotion_city[k] = int.Parse(token[i++]);

                            for(int k = 0; k < 5; k++)
                                gl.CompetitorRoute[0, j].model[k] = int.Parse(token[i++]);

                            gl.CompetitorRoute[0, j].schedule = int.Parse(token[i++]);

                            for(int k = 0; k < 3; k++)
                                gl.CompetitorRoute[0, j].fare[k] = int.Parse(token[i++]);

                            gl.CompetitorRoute[0, j].satisfaction = int.Parse(token[i++]);
                            gl.CompetitorRoute[0, j].occupancy    = int.Parse(token[i++]);
                            gl.CompetitorRoute[0, j].passenger    = int.Parse(token[i++]);
                            gl.CompetitorRoute[0, j].profit       = int.Parse(token[i++]);
                            gl.CompetitorRoute[0, j].stop_over    = int.Parse(token[i++]);

                            if(gl.CompetitorRoute[0, j].alliance_id == gl.User.alliance_id 
                                && gl.User.alliance_id > 0 
                                && gl.CompetitorRoute[0, j].cs == 0
                                    && gl.CompetitorRoute[0, j].stop_over == 0) {
                                // Counts toward alliance_competitor, which UpdateCompetitor uses
                                // to choose the button sprite.
                                alliance_competitor += 1;
                            }

                            // Sums every competitor's schedule count for the route totals below.
                            schedule_sum += gl.CompetitorRoute[0, j].schedule;
                        }

                        // Totals are written for both orderings of the city pair, in gl.RouteSum
                        // for the current company and in gl.RouteSumOrg, so lookups in either
                        // direction agree.
                        gl.RouteSum[gl.CompanyIndex, gl.CityForRoute[0], gl.CityForRoute[1]].company_num[gl.IsCargo]  = gl.CompetitorRouteNum[0];
                        gl.RouteSum[gl.CompanyIndex, gl.CityForRoute[1], gl.CityForRoute[0]].company_num[gl.IsCargo]  = gl.CompetitorRouteNum[0];
                        gl.RouteSum[gl.CompanyIndex, gl.CityForRoute[0], gl.CityForRoute[1]].schedule_num[gl.IsCargo] = schedule_sum;
                        gl.RouteSum[gl.CompanyIndex, gl.CityForRoute[1], gl.CityForRoute[0]].schedule_num[gl.IsCargo] = schedule_sum;

                        gl.RouteSumOrg[gl.CityForRoute[0], gl.CityForRoute[1]].company_num[gl.IsCargo]  = gl.CompetitorRouteNum[0];
                        gl.RouteSumOrg[gl.CityForRoute[1], gl.CityForRoute[0]].company_num[gl.IsCargo]  = gl.CompetitorRouteNum[0];
                        gl.RouteSumOrg[gl.CityForRoute[0], gl.CityForRoute[1]].schedule_num[gl.IsCargo] = schedule_sum;
                        gl.RouteSumOrg[gl.CityForRoute[1], gl.CityForRoute[0]].schedule_num[gl.IsCargo] = schedule_sum;

                        UpdateCompetitor();
                    }
                    else {
                        // Any other reply is shown as-is inside brackets through message box 15.
                        gl.MessageAdd = "[" + content + "]";
                        showMessageBox(2, 15);
                    }

                    break;
                }
        }
    }
}
