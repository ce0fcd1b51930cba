/*
 * Drives the main top-right menu of the game screen: the menu buttons, the slide-out groups, the
 * promotion list, the route-display toggles and switching between viewing your own airline and a
 * competitor. Button handlers read and change the shared game state in `gl` and open sub-views by
 * loading prefabs from Resources. Some actions first cost credit: the handler stores which menu
 * was asked for and shows a confirm message. `closeMessageYes` then sends a server request and
 * records its kind in `request_idx`, and `ResponseFromServer` branches on that kind to finish the
 * action. Open groups and the promotion panel are tracked in flags, and most handlers close them
 * before doing anything else.
 */
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Text.RegularExpressions;

/// <summary>
///  우측 상단 메뉴들을 제어하는 클래스
/// </summary>
public class MainButtonManager : NetworkObject {
	
	public Button promotion_button;
	public Text promotion_button_text;
	public Button alliance_manage_button;
		
	public Button[] main_button;
	public Image[] main_button_image;
	public Text[] main_button_text;
	public Text[] buy_plane_button_text;
	public RectTransform[] main_group;
	public Image quest_badge;
	public RectTransform main_menu;
	public RectTransform search_menu;
	public RectTransform left_bottom_group;
	
	public RectTransform promotion_group;
	public RectTransform[] promotion_group_move_point;
	public Sprite[] promotion_sprite;
	public Image[] promotion_image;
	public Text[] promotion_city;
	public Text[] promotion_period;
	/// <summary>
	/// One open/closed flag per entry of `main_group`, read by index, so the two arrays must be the
	/// same length; `OnTouchGroup` flips the flag after it starts the show or close animation.
	/// </summary>
	public bool[] main_group_show;
	public Sprite[] sprite_change_company; // 0:내 항공사인 경우 1:경쟁사인 경우
	public Sprite[] sprite_line_category;
	public Sprite[] sprite_show_other_route; // 0:보임 1:숨김
	public Button button_change_company;
	public Button button_zoom_out;
	public Button button_line_category;
	public Button button_show_other_route;
	
	public Button withdraw_button;
	
	public Button landing_simulation_button;
	public Text landing_simulation_button_text;
	
	
	/// <summary>
	/// Each value is the integer the UI passes to `OnTouchButton`. Value 10 is skipped, so
	/// `BUY_PLANE` and the ones after it start at 11; 10 is handled by a literal branch.
	/// </summary>
	private enum MENU_IDX{ // 이 순서대로 버튼을 생성해야 한다
		HUMAN = 0,
		INVESTMENT,
		AIRPORT,
		USER_AIRPORT,
		ROUTE,
		PLANE_LIST,
		ALLIANCE_LIST,
		ALLIANCE_MANAGE,
		REPORT,
		QUEST,
		BUY_PLANE = 11,
		LEASE_PLANE,
		USED_PLANE,
		MNA
	
	};
	
	/// <summary>
	/// Kind of the last server request sent. Only one is remembered, so a second request sent
	/// before the first answers would make `ResponseFromServer` read the first reply as the second
	/// kind.
	/// </summary>
	private enum REQUEST
	{
		ALLOW_COMPETITOR_DETAIL,
		WITHDRAW_CHANNEL,
		LANDING_START,
	}
	
	public enum CallFunctionIndex
	{
		/// <summary>
		/// Same value as the starting `selected_menu_idx` and as `MENU_IDX.HUMAN-2`, which matches
		/// no menu branch in `OnTouchButton`.
		/// </summary>
		NONE = -2
	}
	
	
	/// <summary>
	/// Menu index held while a paid confirm is pending; `ResponseFromServer` passes it back to
	/// `OnTouchButton` once the server approves.
	/// </summary>
	private int selected_menu_idx = -2;
	private Etc.Classes.Lang.Lang lang;
	private GameObject other_company_airplane_painting_vc;
	private bool is_promotion_show;
	/// <summary>
	/// `new` hides an inherited member of the same name, so code in this class reads and writes
	/// this field and not the base one.
	/// </summary>
	private new REQUEST request_idx;
	
	// properties
	public GameObject otherCompanyAirplanePaintingVC{
		// Write-only, so other code can hand in or clear the painting object that
		// `OnTouchChangeCompany` creates only when it is null and destroys when it is set.
		set{
			other_company_airplane_painting_vc = value;
		}
	}
	
	public bool isPromotionShow{
		get{
			return is_promotion_show;
		}
	}
	
	// Use this for initialization
	void Start () {
		// Registers itself first so other managers can reach this instance through `SceneLoader`
		// even when `gl` is null and the rest is skipped.
		SceneLoader.MainButtonMgr = this;
		if(gl != null){
			// `ShowCargoRoute` is used directly as the sprite index; `OnTouchRouteCategory` keeps
			// it in 0..2.
			button_line_category.image.sprite = sprite_line_category[gl.ShowCargoRoute];
			
			if(gl.ShowOtherRoute){
				button_show_other_route.image.sprite = sprite_show_other_route[0];
			}else{
				button_show_other_route.image.sprite = sprite_show_other_route[1];
			}
			
			UpdatePromotionButton();
			UpdateNewQuestMark();
			UpdateLandingSimulationText();
			UpdateMenuText();
			
			// Tutorial mode takes priority: when it is on, the end-of-turn restrictions are not
			// applied here.
			if (gl.TutorialOn) {
				FreezeAllButton(true);
			
			}else if (gl.IsEndTurn) {
				FreezeButtonForEnding();
			}
			
		}
		
	}
	
	public void UpdatePromotionButton()
	{
		if (gl == null) {
			return;
		}
		
		int promotion_num = 0;
		// Counts airports, not slots: an airport with a promotion in any of its three slots counts
		// once, and the scan stops after four. For example, if three airports each have an active
		// promotion and the label array has four entries, the button reads "3/4".
		for (int i=0; i<487; ++i)
		{
			if (promotion_num >= 4)
				break;
			
			for (int j=0; j<3; ++j)
			{
				if (gl.UserAirport[i,j].promotion > 0)
				{
					promotion_num++;
					break;
				}
			}
		}

		// 프로모션 카드가 없거나 진행중인 홍보 도시가 없으면
		if ( (gl.PromotionCard <= 0 && promotion_num <= 0 ) || gl.CompanyIndex == 1)
		{
			promotion_button.gameObject.SetActive(false);
		}
		else
		{
			promotion_button.gameObject.SetActive(true);
			promotion_button_text.text = string.Format ("{0}/{1}",promotion_num,promotion_city.Length);
		}

	}
	
	public void UpdateNewQuestMark()
	{
		if (gl == null) {
			return;
		}
		
		quest_badge.gameObject.SetActive(gl.IsNewQuestComplete);
	}
	
	public void UpdateLandingSimulationText()
	{
		if (gl == null) {
			return;
		}
		
		if(gl.User.landing_trial > 0){
			landing_simulation_button.gameObject.SetActive(true);
			landing_simulation_button_text.text = gl.User.landing_trial.ToString();
		}else{
			landing_simulation_button.gameObject.SetActive(false);
		}
	}
	
	public void UpdateMenuText()
	{
		if (gl == null) return;
		// Strings are reloaded from a table chosen by the current language, so calling this again
		// after a language change relabels the buttons.
		lang = new Etc.Classes.Lang.Lang ("language", string.Format ("mainbutton_{0}", gl.Language));
		
		// Text slots 0–6 and 8 are set here; slot 7 is left as it is in the scene.
		main_button_text [0].text = lang.getString ("invest");
		main_button_text [1].text = lang.getString ("airport");
		main_button_text [2].text = lang.getString ("route");
		main_button_text [3].text = lang.getString ("inventory");
		main_button_text [4].text = lang.getString ("alliance");
		main_button_text [5].text = lang.getString ("report");
		main_button_text [6].text = lang.getString ("quest");
		
		main_button_text [8].text = lang.getString ("buy_plane");
		buy_plane_button_text [0].text = lang.getString ("new");
		buy_plane_button_text [1].text = lang.getString ("lease");
		buy_plane_button_text [2].text = lang.getString ("used");
	}

	// 그룹 안의 버튼들 누를 수 없도록 설정
	public void FreezeAllButton(bool freeze)
	{
		for (int i=0; i<main_button.Length; ++i)
		{
			if( main_button[i] != null )
			{
				SetGui.SetButton(main_button[i],!freeze);
			}
		}
		for (int i=0; i<buy_plane_button_text.Length; ++i)
		{
			// The buy-plane sub-buttons are reached through the parent `Button` of each label,
			// since only their texts are held as fields.
			SetGui.SetButton(buy_plane_button_text[i].GetComponentInParent<Button>(),!freeze);	
		}
		
		SetGui.SetButton(button_zoom_out, !freeze);
		SetGui.SetButton(button_line_category, !freeze);
		SetGui.SetButton(button_show_other_route,!freeze);
		
		SetGui.SetButton(promotion_button, !freeze);
		// The landing button is only visible when the menu is unfrozen and trials remain; the
		// check below hides it again when `landing_trial` is zero or less.
		landing_simulation_button.gameObject.SetActive(!freeze);
		if (gl != null) {
			if (gl.User.landing_trial <= 0) {
				landing_simulation_button.gameObject.SetActive(false);
			}
		}
	}
	
	public void FreezeButtonForEnding()
	{
		// At end of turn only buttons 0, 4, 6 and 8 are disabled; the rest stay usable.
		SetGui.SetButton(main_button[0],false);
		SetGui.SetButton(main_button[4], false);
		SetGui.SetButton(main_button[6],false);
		SetGui.SetButton(main_button[8],false);
		
		landing_simulation_button.gameObject.SetActive(false);
		
		//불참 버튼 활성화
		if (gl.IsPreGame == 0 && gl.IsEndTurn)
		{
			withdraw_button.gameObject.SetActive(true);
		}
		else
		{
			withdraw_button.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// `idx` is a `MENU_IDX` value. Each branch plays the page sound when `gl` exists and
	/// instantiates the matching sub-view prefab. After any branch, even one matching no menu such
	/// as -2, all open groups and the promotion panel are closed, which is why -2 is used elsewhere
	/// as a "close everything" call.
	/// </summary>
	public void OnTouchButton(int idx){
		
		// 투자 랭킹
		if (idx == (int)MENU_IDX.HUMAN) {
			if (gl != null) {
				gl.PlaySound_OpeningPage ();
			}
			Instantiate (Resources.Load ("SubView/Investment/HumanVC") as GameObject);
			
		// 투자 현황	
		} else if (idx == (int)MENU_IDX.INVESTMENT) {
			if (gl != null) {
				gl.PlaySound_OpeningPage ();
			}
			Instantiate (Resources.Load ("SubView/Investment/InvestmentVC") as GameObject);
			
		//공항	
		} else if (idx == (int)MENU_IDX.AIRPORT) {
			if (gl != null) {
				gl.IsMapView = false;
			}
			if (gl != null) {
				gl.PlaySound_OpeningPage ();
			}
			GameObject vc = Instantiate (Resources.Load ("SubView/AirportListVC") as GameObject) as GameObject;
			// The airport lists are parented under the main scene object; the other sub-views are
			// left at the root.
			vc.transform.SetParent (SceneLoader.GameMainScene.transform);
			vc = null;
		
		// 보유 공항	
		} else if (idx == (int)MENU_IDX.USER_AIRPORT) {
			if (gl != null) {
				gl.IsMapView = false;
			}
			if(gl != null){	gl.PlaySound_OpeningPage();}
			GameObject vc = Instantiate(Resources.Load("SubView/UserAirportListVC") as GameObject) as GameObject;
			vc.transform.SetParent(SceneLoader.GameMainScene.transform);
			vc = null;
		}
		 
		//노선
		else if (idx == (int)MENU_IDX.ROUTE) {
			((Animator)main_button [2].transform.parent.GetComponent<Animator> ()).SetTrigger ("Startle");
			if (gl == null) {
				gl.IsRouteListFromAirport = false;
				Instantiate (Resources.Load ("SubView/RouteListVC") as GameObject);
			} else if (gl.CompanyIndex == 1 && !gl.IsCompetitorDetail) {
				selected_menu_idx = idx;
				gl.MessageAdd = gl.OtherCompanyViewCredit.ToString ();
				showMessageBox (3, 78);
			} else {
				if (gl != null) {
					gl.PlaySound_OpeningPage ();
				}
				gl.IsRouteListFromAirport = false;
				Instantiate (Resources.Load ("SubView/RouteListVC") as GameObject);
			}
			
		//기체 
		} else if (idx == (int)MENU_IDX.PLANE_LIST) {
			((Animator)main_button [3].transform.parent.GetComponent<Animator> ()).SetTrigger ("Startle");
			if (gl == null) {
				Instantiate (Resources.Load ("SubView/PlaneListVC") as GameObject);
			} else if (gl.CompanyIndex == 1 && !gl.IsCompetitorDetail) {
				selected_menu_idx = idx;
				gl.MessageAdd = gl.OtherCompanyViewCredit.ToString ();
				showMessageBox (3, 78);
			} else {
				if (gl != null) {
					gl.PlaySound_OpeningPage ();
				}
				Instantiate (Resources.Load ("SubView/PlaneListVC") as GameObject);
			}

		}
		//연합
		else if (idx == (int)MENU_IDX.ALLIANCE_LIST) {
			if (gl != null) {
				gl.PlaySound_OpeningPage ();
			}
			Instantiate (Resources.Load ("SubView/Alliance/AllianceListVC") as GameObject);
			 
		}
		//나의 연합	
		else if (idx == (int)MENU_IDX.ALLIANCE_MANAGE) {
			if (gl != null) {
				// `alliance_id` is passed through `Abs`, so a negative id still selects the same
				// alliance.
				gl.AllianceIdx = Mathf.Abs (gl.User.alliance_id);
			}
			if (gl != null) {
				gl.PlaySound_OpeningPage ();
			}
			Instantiate (Resources.Load ("SubView/Alliance/AllianceManageVC") as GameObject);
			
		//보고서 
		} else if (idx == (int)MENU_IDX.REPORT) {
			((Animator)main_button [5].transform.parent.GetComponent<Animator> ()).SetTrigger ("Startle");
			if (gl != null) {
				gl.PlaySound_OpeningPage ();
			}
			Instantiate (Resources.Load ("SubView/Report/ReportVC") as GameObject);
		// 퀘스트
		}else if (idx == (int)MENU_IDX.QUEST) {
			((Animator)main_button [6].transform.parent.GetComponent<Animator> ()).SetTrigger ("Startle");
			
			if (gl != null) {
				gl.PlaySound_OpeningPage ();
			}
			Instantiate (Resources.Load ("SubView/QuestVC") as GameObject);
			
		}
		
		//AL
		else if (idx == 10) {
			((Animator)main_button [7].transform.parent.GetComponent<Animator> ()).SetTrigger ("Startle");
		
		//비지니스 전략
		} else if (idx == (int)MENU_IDX.BUY_PLANE) {
			gl.IsBuyPlaneFromSeatOrUpgrade = false;
			
			if (gl != null) {
				gl.PlaySound_OpeningPage ();
			}
			
			Instantiate (Resources.Load ("SubView/BuyPlane/BuyPlaneVC") as GameObject);
			
			// 튜토리얼
			if( gl.TutorialOn && gl.TutorialIdx == 7 )
			{
				SceneLoader.tutorialMgr.Next();
			}
			
		} else if (idx == (int)MENU_IDX.LEASE_PLANE) {
			gl.IsBuyPlaneFromSeatOrUpgrade = false;
			if (gl != null) {
				gl.PlaySound_OpeningPage ();
			}
			Instantiate (Resources.Load ("SubView/BuyPlane/LeasePlaneVC") as GameObject);
			
		} else if (idx == (int)MENU_IDX.USED_PLANE) {
			// Used planes open only while `PlaneNum[0]` is under 6000; otherwise message 73 is
			// shown and no view opens.
			if (gl.PlaneNum [0] < 6000) {
				if (gl != null) {
					gl.PlaySound_OpeningPage ();
				}
				Instantiate (Resources.Load ("SubView/PlaneList/UsedPlaneListVC") as GameObject);
			} else {
				//anouncement number of airplanes is full
				showMessageBox (2, 73);
			}
		}else if(idx == (int)MENU_IDX.MNA){
			if(gl != null){	gl.PlaySound_OpeningPage();}
			Instantiate(Resources.Load("SubView/MnAVC") as GameObject);
		}
		// Each open group is passed back to `OnTouchGroup`, which in its usual path triggers the
		// close animation and clears the flag.
		for (int i=0;i<main_group.Length;i++) {
			if(main_group_show[i]){
				OnTouchGroup(i);
			}
		}
		if(is_promotion_show){
			OnTouchPromotionList();	
		}
	}
	
	public void OnTouchGroup(int idx){
		// Both triggers are reset first so one left over from a quick earlier tap can't fire after
		// the new one.
		main_group[idx].GetComponent<Animator>().ResetTrigger("MenuShow");
		main_group[idx].GetComponent<Animator>().ResetTrigger("MenuClose");
		
		// Group 1 may not open at all. A competitor view either asks for payment or, with detail
		// access, opens the owned-airport list directly. Your own airline with no owned airport
		// opens the full airport list instead.
		if(idx == 1 && gl != null){ // 보유공항
			if(gl.CompanyIndex == (int)GameData.COMPANY_IDX.COMPETITOR) // 경쟁사
			{
				if (!gl.IsCompetitorDetail){
					selected_menu_idx = (int)MENU_IDX.USER_AIRPORT;
					gl.MessageAdd = gl.OtherCompanyViewCredit.ToString();
					showMessageBox(3,78);	
				}else{
					((Animator)main_button[1].transform.parent.GetComponent<Animator>()).SetTrigger("Startle");
					OnTouchButton((int)MENU_IDX.USER_AIRPORT);	
				}
				return;
							
			}else if(gl.CompanyIndex == (int)GameData.COMPANY_IDX.MINE){ // 내 항공사
				bool appeared = false;
				// Looks for any airport slot owned by the user's id for the current company; the
				// outer break stops the scan at the first match.
				for(int i=0; i<487; ++i)
				{
					for(int j=0; j<3; ++j)
					{
						if(gl.AirportInfo[i,j].own == gl.UserIDNum[gl.CompanyIndex])
						{
							appeared = true;
							break;
						}
					}
					if(appeared) break;
				}
				
				if(!appeared){ // 한 개도 없다면 공항과 항로 탭을 이동
					((Animator)main_button[1].transform.parent.GetComponent<Animator>()).SetTrigger("Startle");
					OnTouchButton((int)MENU_IDX.AIRPORT);	
					return; // do not open above menu
				}
			}
			
		}else if(idx == 2 && gl != null){ // 연합
			// The alliance group is blocked before turn 120 with message 135, and its flag is not
			// toggled.
			if ( gl.TurnNum < 120 )
			{
				showMessageBox(2, 135);
				return;
			}
			
			// allianceManage enable/disable
			if(gl.User.alliance_id != 0)
				SetGui.SetButton(alliance_manage_button, true);
			else
				SetGui.SetButton(alliance_manage_button, false);
		}
		
		// 열기 닫기
		if(!main_group_show[idx]){
			if(gl != null){	gl.PlaySound_OptionMenu();}
			main_group[idx].GetComponent<Animator>().SetTrigger("MenuShow");	
			
			// Opening one group closes every other open one, so at most one group is shown at a
			// time.
			for(int i=0;i<main_group.Length;i++){
				if(idx == i) continue;
				if(main_group_show[i]){
					OnTouchGroup(i);
				}
			}
			
			// 튜토리얼 보유공항 클릭
			if( idx == (int)MENU_IDX.USER_AIRPORT && gl.TutorialOn && gl.TutorialIdx == 6 )
			{
				SceneLoader.tutorialMgr.Next();
			}
			
		}else{
			main_group[idx].GetComponent<Animator>().SetTrigger("MenuClose");
		}
		
		main_group_show[idx] = !main_group_show[idx];
		
		if(is_promotion_show){
			OnTouchPromotionList();	
		}
	}

	// 경쟁사 <-> 내 항공사 전환 
	public void OnTouchChangeCompany(){
		
		// 열려 있는 메뉴 그룹 닫음
		OnTouchButton((int)MENU_IDX.HUMAN-2);
		
		// 이전에 화면에 보이던 검사 서브뷰는 닫아준다.
		if(SceneLoader.MoneyVCmgr.isOptionShow)
		{
			SceneLoader.MoneyVCmgr.CloseDirectOptionGroup(); // 잔고보기
		}
		
		if(gl == null) return;
		
		//공항 설명 뷰 닫음
		if (gl.CityInfoOn) {
			SceneLoader.Pmgr.OnTouchRouteInfoClear(0);
		}
		
		//사운드(다음화면으로 바뀔 때의 사운드)
		gl.PlaySound_NextButton();
		
		//경쟁사 <-> 내 항공사 전환 
		if(gl.CompanyIndex == (int)GameData.COMPANY_IDX.MINE) // 내항공사 -> 경쟁사 
		{
			////////////////////////////////////////////////
			// 1) 내 화면 회사 전환
			////////////////////////////////////////////////
			gl.CompanyIndex = (int)GameData.COMPANY_IDX.COMPETITOR;
			
			//landing버튼 
			landing_simulation_button.gameObject.SetActive(false);
			
			// While viewing the competitor only buttons 1, 2, 3 and 7 remain; the image and text
			// arrays are indexed with the same `i`, so they must be at least as long as
			// `main_button`.
			for(int i=0; i<main_button.Length; i++)
			{
				if(i != 1 && i != 2 && i != 3 && i != 7)
				{
					main_button[i].gameObject.SetActive(false);
					main_button_image[i].gameObject.SetActive(false);
					main_button_text[i].gameObject.SetActive(false);					
				}
			}
			
			// 항로 숨기기 전 RouteSum을 reset	
			for(int i=0; i<487; ++i)
			{
				for(int j=0; j<487; ++j)
				{
					for(int k=0; k<2; ++k)// k==0 for 여객 / k == 1 for 화물
					{
						gl.RouteSum[gl.CompanyIndex,i,j].company_num[k] = gl.RouteSumOrg[i,j].company_num[k];
						gl.RouteSum[gl.CompanyIndex,i,j].schedule_num[k] = gl.RouteSumOrg[i,j].schedule_num[k];
					}
				}
			}
			
			// 항로 숨김
			for(int i=0; i<gl.RouteNum[gl.CompanyIndex]; i++)
			{
				// 운항중인 항로이면 ...
				if( gl.Route[gl.CompanyIndex,i].schedule > 0 )
				{
					// 경쟁사 항공수 차감
					if( gl.Route[gl.CompanyIndex,i].cs != 1 ) // cs가 1이면 화물로 운항되고 있음을 의미한다. 다른 경쟁사는 화물 할 수 없으므로 卽, 화물 항로는 항공사 수에 포함하지 않는다
					{
						gl.RouteSum[gl.CompanyIndex,  gl.Route[gl.CompanyIndex,i].city[0], gl.Route[gl.CompanyIndex,i].city[1]].company_num[ gl.Route[gl.CompanyIndex,i].classify]--;
						gl.RouteSum[gl.CompanyIndex,  gl.Route[gl.CompanyIndex,i].city[1], gl.Route[gl.CompanyIndex,i].city[0]].company_num[ gl.Route[gl.CompanyIndex,i].classify]--;
					}						
					
					// 항로 운항횟수 감소
					gl.RouteSum[gl.CompanyIndex,  gl.Route[gl.CompanyIndex,i].city[0], gl.Route[gl.CompanyIndex,i].city[1]].schedule_num[ gl.Route[gl.CompanyIndex,i].classify] -= gl.Route[gl.CompanyIndex,i].schedule;
					gl.RouteSum[gl.CompanyIndex,  gl.Route[gl.CompanyIndex,i].city[1], gl.Route[gl.CompanyIndex,i].city[0]].schedule_num[ gl.Route[gl.CompanyIndex,i].classify] -= gl.Route[gl.CompanyIndex,i].schedule;
				}
			}
			
			// 경쟁사 항로에 기체가 배치되어 있으면 기체 表示
			if(other_company_airplane_painting_vc == null){
				other_company_airplane_painting_vc = Instantiate(Resources.Load("Prefabs/GameMain/OtherCompanyAirplanePainting")) as GameObject;		
			}
			
		}else if(gl.CompanyIndex == (int)GameData.COMPANY_IDX.COMPETITOR) // 현재 경쟁사 -> 내 항공사
		{	gl.CompanyIndex = (int)GameData.COMPANY_IDX.MINE;
			
			if(gl.User.landing_trial <= 0){
				landing_simulation_button.gameObject.SetActive(false);
			}else{
				landing_simulation_button.gameObject.SetActive(true);
			}
			
			for(int i=0; i<main_button.Length; i++)
			{
				if(i != 1 && i != 2 && i != 3 && i != 7){
					main_button[i].gameObject.SetActive(true);
					main_button_image[i].gameObject.SetActive(true);
					main_button_text[i].gameObject.SetActive(true);
				}
			}
			
			// 기체 숨김
			if(other_company_airplane_painting_vc != null){
				Destroy(other_company_airplane_painting_vc);
				other_company_airplane_painting_vc = null;
			}
		}
		
		// Runs after `CompanyIndex` has changed, so the following refreshes, the sprite index and
		// `UpdatePromotionButton` all see the new company.
		if(is_promotion_show){
			OnTouchPromotionList();	
		}
		
		UpdatePromotionButton();
		
		// 이미지 변경  
		button_change_company.image.sprite = sprite_change_company[gl.CompanyIndex];
		
		// 돈뷰 전체 리로드
		SceneLoader.MoneyVCmgr.ChangeMoneyVCLayout();
		
		// 공항 심볼 정리
		SceneLoader.Pmgr.UpdateAllCitySymbol();
		
		// Redraw curve
		SceneLoader.Pmgr.ReDrawCurve();
		
		Resources.UnloadUnusedAssets();
	}

	public void OnTouchPromotionList()
	{
		if( is_promotion_show )
		{
			OnTouchClosePromotionList();
		}
		else
		{
			// The flag is set only after this call, because `OnTouchButton` toggles the promotion
			// panel when the flag is already true.
			OnTouchButton((int)MENU_IDX.HUMAN-2);
			is_promotion_show = true;
			
			float point = promotion_group_move_point[1].position.x;
			// Slides in over 0.2 s to the world x position of move point 1; closing uses point 0.
			iTween.MoveTo(promotion_group.gameObject, iTween.Hash ("x", point, "time", 0.2f, "easetype", "Linear", "islocal", false) );	
		
			UpdatePromotionList();
		}
	}
	
	private void UpdatePromotionList()
	{
		if (gl == null) {
			return;
		}
		
		// All slots are cleared first, so slots left over from an earlier opening are blank when
		// fewer promotions now exist.
		for (int i=0; i<promotion_city.Length; ++i)
		{
			promotion_image[i].enabled = false;
			promotion_city[i].text = string.Empty;
			promotion_period[i].text = string.Empty;
		}

		// 현재 진행중인 판촉일 경우 표기
		int count = 0;
		// Fills one slot per airport, from the first of its three slots whose promotion type is
		// 1–4. `count` can rise by at most one per airport and is checked after each airport, so
		// it never runs past `promotion_city.Length`.
		for (int i=0; i<487; ++i)
		{
			for (int j=0; j<3; ++j)
			{
				//promotion: 1=commercial flight 2=cargo flight 3=steady management 4=airport special pro
				if ( gl.UserAirport[i,j].promotion >= 1 && gl.UserAirport[i,j].promotion <= 4 )
				{
					promotion_image[count].enabled = true;
					// Promotion types 1–4 map to sprites 0–3.
					promotion_image[count].sprite = promotion_sprite[gl.UserAirport[i,j].promotion - 1];
					promotion_city[count].text = string.Format ("{0}, {1}", gl.City[i].name, gl.CountryName[gl.City[i].country]);
					// Months remaining assume a three-turn promotion. For example, a start turn of
					// 10 and current turn 11 gives 3 - 1 = "2 mo".
					promotion_period[count].text = string.Format ("{0} mo", 3 - (gl.TurnNum - gl.UserAirport[i,j].promotion_start_turn));
					++count;
					break;
				}
			}
			if ( count >= promotion_city.Length )
				break;
		}
	}
	
	public void OnTouchClosePromotionList()
	{
		is_promotion_show = false;
		
		float point = promotion_group_move_point[0].position.x;
		iTween.MoveTo(promotion_group.gameObject, iTween.Hash ("x",point, "time", 0.2f, "easetype", "Linear", "islocal", false) );	
	}
	
	
	public void OnTouchRouteCategory()
	{
		if(gl == null) return;
		// Ignored while the camera is zooming, so the route curves are not redrawn mid-zoom.
		if(gl.IsZooming) return;
		
		gl.PlaySound_NextButton();
		// Cycles 0 → 1 → 2 → 0; the value indexes `sprite_line_category` and is saved so `Start`
		// can restore it.
		gl.ShowCargoRoute++;
		
		if(gl.ShowCargoRoute >= 3){
			gl.ShowCargoRoute = 0;
		}
		button_line_category.image.sprite = sprite_line_category[gl.ShowCargoRoute];
		Resources.UnloadUnusedAssets();
		SceneLoader.Pmgr.ReDrawCurve();
		
		// 로컬에 저장
		PlayerPrefs.SetInt("SHOW_CARGO_ROUTE", gl.ShowCargoRoute);
	}
	
	public void OnTouchShowOtherRoute(){
		
		if(gl == null) return;
		if(gl.IsZooming) return;
		
		gl.PlaySound_NextButton();
		
		gl.ShowOtherRoute = !gl.ShowOtherRoute;
		if (gl.ShowOtherRoute)
		{
			button_show_other_route.image.sprite = sprite_show_other_route[0];
		}
		else
		{
			button_show_other_route.image.sprite = sprite_show_other_route[1];
		}
		Resources.UnloadUnusedAssets();
		SceneLoader.Pmgr.SetVisibleCurve();
		
		//choice 1 on 0 off
		int choice = 0;
		if(gl.ShowOtherRoute){
			choice = 1;
		}else{
			choice = 0;
		}
		
		PlayerPrefs.SetInt("SHOW_OTHER_ROUTE",choice);
	}
	
	public void OnTouchZoomOut(){
		if(gl != null && gl.IsZooming){
			return;
		}
		
		if(gl != null){	gl.PlaySound_OptionMenu();}
		
		Camera cam = Camera.main;
		
		// Steps the field of view out to the next multiple of 15, up to 60. For example, 20 goes
		// to 30 and 50 goes to 60, while 60 or more animates to 60 and does not move.
		if(cam.fieldOfView < 15){
			SceneLoader.Cmgr.SetFieldOfViewAnimation(15, 3);
		}else if(cam.fieldOfView >= 15 && cam.fieldOfView < 30){
			SceneLoader.Cmgr.SetFieldOfViewAnimation(30, 3);
		}else if(cam.fieldOfView >= 30 && cam.fieldOfView < 45){
			SceneLoader.Cmgr.SetFieldOfViewAnimation(45, 3);
		}else if(cam.fieldOfView >= 45){
			SceneLoader.Cmgr.SetFieldOfViewAnimation(60, 3);
		}
		
	}

	/// <summary>
	/// Handles the "yes" answer for each confirm this class shows, selected by `gl.MessageIndex`.
	/// Messages that need the server set `request_idx` before sending so the reply is read the
	/// right way.
	/// </summary>
	protected override void closeMessageYes()
	{
		base.closeMessageYes();
		
		// 채널에서 나가기
		if( gl.MessageIndex == 22 )
		{
			// Request fields are joined with a backtick and a space, the same separator
			// `ResponseFromServer` splits replies on.
			string message_buf = "sample_handle` " + gl.UserID;
			message_buf += "` " + gl.Passwd;
			
			request_idx = REQUEST.WITHDRAW_CHANNEL;
			RequestToServer("change_user_info/remove_userinfo_in_channel.php", message_buf);
		}
		
		// 추가 신용도 구입
		else if( gl.MessageIndex == 58 )
		{
			LoadInAppVC();
		}
		
		// 소비 신용도로 상대방 정보 확인
		else if( gl.MessageIndex == 78 )
		{
			// Credit is checked here before asking the server; if it is too low, message 58 is
			// shown, and its yes opens the in-app purchase view.
			if( gl.Credit < gl.OtherCompanyViewCredit )
			{
				showDelayMessageBox(3, 58);
			}
			else
			{
				string message_buf = string.Format("{0}{1}{2}",gl.UserID, "` ", gl.Passwd);
				
				request_idx = REQUEST.ALLOW_COMPETITOR_DETAIL;
				RequestToServer("info/allow_competitor_detail_1.php", message_buf);
			}
		}
		
		// 설정으로 가기
		else if(gl.MessageIndex == 181){
			NotificationManager.goToSettingActivity();
		}
		
		//landing확인..
		else if(gl.MessageIndex == 204){
			// The same "0:00" check as `OnTouchLandingSimulation`, repeated because the timer can
			// run out while the confirm is open.
			if(SceneLoader.MoneyVCmgr.TurnOverTime.text.Equals("0:00")){
				showDelayMessageBox(2, 188);
			}else{
				string message_buf = gl.UserID + "` " + gl.Passwd;
			
				request_idx = REQUEST.LANDING_START;
				RequestToServer("landing/landing_start.php", message_buf);
			}
		}
	}

	protected override void ChangeViewByMessageClose()
	{
		base.ChangeViewByMessageClose();
		
		// 23 and 117 are the notices shown after a successful channel withdrawal, so closing
		// either one logs the user out.
		if( gl.MessageIndex == 23 || gl.MessageIndex == 117)
		{
			gl.LogoutReason = (int)GameData.LOGOUT_REASON.MSG_CLOSE;
			
			GameObject gm =  GameObject.FindGameObjectWithTag("GameManager");
			// `DontRequireReceiver` keeps the call from raising an error if the GameManager object
			// has no `logOut` method.
			if( gm != null ) gm.SendMessage("logOut", SendMessageOptions.DontRequireReceiver);
		}
	}

	protected override void ResponseFromServer (string content)
	{
		if( request_idx == REQUEST.ALLOW_COMPETITOR_DETAIL ){
			
			// A success reply ends with the ok token and starts with the charged amount. For
			// example, "30` allow_competitor_detail_ok" splits into ["30",
			// "allow_competitor_detail_ok"] and lowers `Credit` by 30.
			string[] content_list = Regex.Split(content, "` ");
			
			if (content_list[content_list.Length-1].Equals("allow_competitor_detail_ok"))
			{
				int spent_charge = int.Parse(content_list[0]);
				gl.Credit -= spent_charge;
				UpdateMoneyView();

				gl.IsCompetitorDetail = true;
				// Grants detail access for the session and replays the menu the user first asked
				// for. When the request came from `OnTouchGroup`, that menu is `USER_AIRPORT`.
				OnTouchButton(selected_menu_idx);
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2,15);
			}
			
		}else if(request_idx == REQUEST.WITHDRAW_CHANNEL){
			
			if (content.Equals("remove_ok"))
			{
				// -1 clears the saved channel, and `Save` writes it to disk before the logout that
				// closing the notice triggers.
				PlayerPrefs.SetInt("SAVE_CH", -1);
				PlayerPrefs.Save();
				
				if(gl.IsEndTurn){
					// Which notice is shown depends on whether the turn has ended; both lead to
					// logout in `ChangeViewByMessageClose`.
					showDelayMessageBox(1,117, (int)GameData.LOGOUT_REASON.REMOVE_CHANNEL);
				}else{
					showDelayMessageBox(1,23, (int)GameData.LOGOUT_REASON.REMOVE_CHANNEL);
				}
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showDelayMessageBox(2,15);
			}
			
		}else if(request_idx == REQUEST.LANDING_START){
			if (content.Equals("landing_start_ok")){
				
				Instantiate(Resources.Load("Prefabs/Misc/ConnectingVC") as GameObject);
				
				// One trial is spent only after the server confirms the start.
				gl.User.landing_trial--;
				
				// 도시 선택 여부 설정
				gl.SelectedCity = -1;
		
				// 줌 상태 초기화
				gl.IsZooming = false;
		
				// 도시 설명뷰의 플래그 초기화
				gl.CityInfoOn = false;
				
				// 서브뷰 스택에 남아있는 리스트 제거
				SceneLoader.WillRemoveSubView = null;
				// These scene-wide references are cleared before the scene changes so nothing
				// keeps pointing at objects from the scene being left.
				SceneLoader.WillRemoveSubView2 = null;
				SceneLoader.iReportVC = null;
				SceneLoader.iNewsVC = null;
				SceneLoader.iDailyLoginRewardVC = null;
				SceneLoader.iTurnOverVC = null;
				SceneLoader.tutorialMgr = null;
			
				//stop music
				gl.PauseMusic();
				
				// Loads the landing scene in the background while the connecting view is shown.
				Application.LoadLevelAsync("LandingSimulator");
					
			}else{	
			
				// 오류메시지 출력
				gl.MessageAdd = string.Format("[{0}]", content);
				showDelayMessageBox(2,15);
			}
		}
	}

	// 메서드 이름과 달리 visible 시킬 수 밖에 없음
	public void RouteOpenAnimation()
	{
		// 항로 관련 설정
		gl.IsAirportView = false;
		
		// 사운드
		gl.PlaySound_RouteOpen();
		
		// 공항관련 오브젝트 안보이게
		SceneLoader.AirportScene.SetAirportObject(true);
		
		// 도시 설명 뷰 닫음
		if ( gl.CityInfoOn == true ){
			SceneLoader.Pmgr.OnTouchRouteInfoClear(0);	
		}
	}
	
	// landing simulation
	public void OnTouchLandingSimulation() {
		if( gl == null )
		{	gl.PauseMusic();
			Application.LoadLevel("LandingSimulator");
		}
		else
		{	// turnovertime이 0:00이면 입찰이 끝난것
			if( SceneLoader.MoneyVCmgr.TurnOverTime.text.Equals("0:00")){
				showMessageBox(2,188);
			}else{
				showMessageBox(3, 204);
			}
		}
	}
	
	// show warning message when request withdraw for ending
	public void OnTouchWithdrawChannelForEnding()
	{
		showMessageBox(3, 22);
	}
	
	public void StartSlideUICoroutine(int direction)
	{
		StartCoroutine("SlideUI", direction);
	}
	
	private IEnumerator SlideUI(int direction)
	{	// for execution of widget_airport
		// The first yield waits before any movement starts; after that the loop moves the UI once
		// per frame.
		yield return new AsyncOperation();
		
		int up_count = 0;
		// 20 frames of fixed steps. With `direction` 1 the totals are 120 for the left-bottom
		// group, 400 each for the search menu and the landing button, and 140 upward for the main
		// menu. A `direction` of -1 moves them back by the same amounts.
		while (up_count < 20) {
			yield return null;
			
			left_bottom_group.anchoredPosition = new Vector2(
				left_bottom_group.anchoredPosition.x + (direction * 6.0f),
				left_bottom_group.anchoredPosition.y);

			search_menu.anchoredPosition = new Vector2(
				search_menu.anchoredPosition.x + (direction * 20.0f),
				search_menu.anchoredPosition.y);
			
			landing_simulation_button.image.rectTransform.anchoredPosition = new Vector2(
				landing_simulation_button.image.rectTransform.anchoredPosition.x + (direction * 20.0f),
				landing_simulation_button.image.rectTransform.anchoredPosition.y);
			
			main_menu.anchoredPosition = new Vector2(
				main_menu.anchoredPosition.x,
				main_menu.anchoredPosition.y + (direction * 7.0f));
			
			up_count++;
		}
	}
	
}
