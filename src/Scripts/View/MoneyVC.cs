/*
 * Drives the top status bar, which shows the company name, logo, class icon, cash, value, credit,
 * the game date, a turn countdown, and new-mail and alarm badges. It switches between the player's
 * own layout and another company's layout. Start registers the instance in SceneLoader.MoneyVCmgr
 * and fills the bar directly. Later money changes go through UpdateMoneyVC, which works out a step
 * size per frame and starts the update coroutine to move the shown numbers toward gl's values. The
 * past_* fields hold what is on screen and are shared by DirectUpdateMoneyVC, UpdateMoneyVC and
 * update. Buttons open sub-view prefabs, and the option panel slides with iTween.
 */
using UnityEngine;
using System.Collections;
using Etc.Classes.Date;
using UnityEngine.UI;

public class MoneyVC : BaseObject {
	#region prefab variables
	
	public GameObject money_vc2;
	public RectTransform[] money_bar;
	public RectTransform option_group;
	public RectTransform[] option_group_move_point;
	public Sprite[] sprite_option;
	public Button button_option;
	public Image user_logo;
	public Image user_class;
	public Text user_name;
	public Text cash;
	public Text value;
	public Text credit;
	public Text date;
	public Text TurnOverTime;
	public Text other_company_rank;
	public Text other_company_route_num;
	public Text other_company_passenger;
	public Text other_company_cargo;
	public Button[] money_vc_button;
	public Button other_company_notify_button;

	public Animator[] MoneyVCAnimator;

	public Image newNewsBadge;
	public Text newNewsCount;
	public Image newAlarmBadge;
	public Text newAlarmCount;
	public Image newMailBadge;
	public Text newMailCount;

	
	#endregion
	
	
	#region private variables
	
	/// <summary>
	/// These are the values on screen now; they trail gl's values while an animation runs.
	/// </summary>
	private long past_cash;
	private long past_value;
	private int past_credit;

	/// <summary>
	/// Divisor that turns a difference into a step per frame, so a change takes about this many
	/// frames.
	/// </summary>
	private long vc_change_frame = 20;
	private long cash_change_speed;
	private long value_change_speed;
	private int credit_change_speed;
	/// <summary>
	/// UpdateMoneyVC sets these flags, and update clears each one when its display reaches the
	/// target; the coroutine ends once all three are false.
	/// </summary>
	private bool is_cash_change;
	private bool is_value_change;
	private bool is_credit_change;

	/// <summary>
	/// OnTouchOption flips this flag, and CloseDirectOptionGroup forces it to false.
	/// </summary>
	private bool is_option_show;
	
	#endregion

	#region loop

	public bool isOptionShow{
		get{
			return is_option_show;
		}
	}
	protected override void Awake ()
	{
		base.Awake ();
	}

	void Start () {
		// Registration happens before the gl check, so the instance can be found even when gl is
		// null.
		SceneLoader.MoneyVCmgr = this;

		if (gl == null)
			return;

		// TurnNum 25 gives year 1960 + 25/12 = 1962 and month 25%12 + 1 = 2, so the text is
		// "1962.2".
		date.text = string.Format ("{0}.{1}", 1960 + gl.TurnNum / 12, (gl.TurnNum%12) + 1);

		if (gl != null) {
			StartCoroutine (TurnOverTimer());

			// 튜토리얼 중이면.
			if (gl.TutorialOn) {
				// A tutorial freezes every button, and an ended turn disables only button 0.
				FreezeAllButton (true);
			} 
			else if(gl.IsEndTurn){
				FreezeButtonForEnding();
			}
			// 턴 0일 때에는 다른 버튼은 누를 수 있어야 함.
			else if(gl.TurnNum==0){
				SetGui.SetButtonDisable(money_vc_button[1]);
			}
		}

		UpdateCompanyInfo ();
		DirectUpdateMoneyVC ();

		UpdateUserClass ();

		UpdateNewNewsMark ();
		UpdateNewMailMark ();
		UpdateNewAlarmMark ();
	}
	IEnumerator TurnOverTimer(){
		while(true){
			// The remaining time is worked out again each second from gl.CurrentTime instead of
			// being counted down locally; negative results are clamped to 0.
			int turn_over = (int)DateFunc.getTimeInterval(gl.CurrentTime,gl.NextTurnOverTime)+59;
			if(turn_over<0)
				turn_over=0;
			TurnOverTime.text = get_timer.getTurnOverTimer(turn_over);
			yield return new WaitForSeconds(1.0f);
		}
	}
	/// <summary>
	/// 수치가 바뀌는 동안 대기함.
	/// </summary>
	IEnumerator update(){
		// Each frame, every flagged value moves one step toward gl's current value and is clamped
		// on overshoot, so it lands exactly. For example, cash going from 1000 to 1150 uses step
		// 150/20 = 7; it reaches 1147 after 21 frames, then 1154 is clamped to 1150. The next
		// frame finds the values equal and clears the flag.
		while(true){

			if(gl==null)
				break;

			if(is_cash_change){
				if(gl.CompanyCash > past_cash){
					past_cash+=cash_change_speed;
					if(gl.CompanyCash<past_cash){
						past_cash=gl.CompanyCash;
					}
					cash.text = Currency.currencyL(past_cash);
				}
				else if(gl.CompanyCash < past_cash){
					past_cash-=cash_change_speed;
					if(gl.CompanyCash>past_cash){
						past_cash = gl.CompanyCash;
					}
					cash.text = Currency.currencyL(past_cash);
				}
				else {
					cash.text = Currency.currencyL(past_cash);
					is_cash_change = false;
				}
			}
			if(is_value_change){
				if(gl.CompanyValue[0] > past_value){
					past_value+=value_change_speed;
					if(gl.CompanyValue[0]<past_value){
						past_value=gl.CompanyValue[0];
					}
					value.text = Currency.currencyL(past_value);
				}
				else if(gl.CompanyValue[0] < past_value){
					past_value-=value_change_speed;
					if(gl.CompanyValue[0]>past_value){
						past_value = gl.CompanyValue[0];
					}
					value.text = Currency.currencyL(past_value);
				}
				else {
					value.text = Currency.currencyL(past_value);
					is_value_change = false;
				}
			}

			if(is_credit_change){
				if(gl.Credit > past_credit){
					past_credit+=credit_change_speed;
					if(gl.Credit<past_credit){
						past_credit=gl.Credit;
					}
					credit.text = Currency.currency(past_credit);
				}
				else if(gl.Credit < past_credit){
					past_credit-=credit_change_speed;
					if(gl.Credit>past_credit){
						past_credit = gl.Credit;
					}
					credit.text = Currency.currency(past_credit);
				}
				else {
					credit.text = Currency.currency(past_credit);
					is_credit_change = false;
				}
			}
			
			// The exit check comes after the yield, so the frame that writes the final text
			// finishes first.
			yield return null;

			if(!is_cash_change && !is_value_change && !is_credit_change)
				break;
		}
		yield break;
	}


	/// <summary>
	/// Writes the values with no animation and syncs past_*, so a later UpdateMoneyVC call sees no
	/// difference.
	/// </summary>
	void DirectUpdateMoneyVC(){
		if (gl == null)
			return;

		cash.text = Currency.currencyL (gl.CompanyCash);
		value.text = Currency.currencyL (gl.CompanyValue [0]);
		credit.text = Currency.currency(gl.Credit);
		
		past_cash = gl.CompanyCash;
		past_value = gl.CompanyValue [0];
		past_credit = gl.Credit;
	}

	public void UpdateMoneyVC(){

		if (gl == null)
			return;

		if (gl.CompanyCash != past_cash) {
			is_cash_change=true;
			// The long division truncates before the absolute value. A difference of -45 gives -2,
			// which becomes 2. Any difference smaller than 20 gives 0, which is raised to 1 so the
			// animation still moves.
			cash_change_speed = (long)Mathf.Abs((float)((gl.CompanyCash - past_cash) / vc_change_frame));
			if(cash_change_speed==0)
				cash_change_speed=1;
		}
		if (gl.CompanyValue [0] != past_value) {
			is_value_change=true;
			value_change_speed = (long)Mathf.Abs((float)((gl.CompanyValue [0] - past_value) / vc_change_frame));
			if (value_change_speed == 0)
				value_change_speed = 1;
		}

		if (gl.Credit != past_credit) {
			is_credit_change=true;
			credit_change_speed = (int)Mathf.Abs((float)((gl.Credit - past_credit) / vc_change_frame));
			if (credit_change_speed == 0)
				credit_change_speed = 1;
		}

		// The coroutine starts only when at least one shown value differs from gl.
		if (is_cash_change || is_value_change || is_credit_change) {
			StartCoroutine(update ());
		}
	}

	public void UpdateUserClass(){

		if (gl == null)
			return;

		// Index 0 uses gl.User's level and any other index uses gl.OtherUser's; level 3 loads
		// "Sprite/GameMain/lv_3_1".
		if (gl.CompanyIndex == 0) {
			user_class.sprite = Resources.Load<Sprite> (string.Format ("Sprite/GameMain/lv_{0}_1", gl.User.level));
		} else {
			user_class.sprite = Resources.Load<Sprite> (string.Format ("Sprite/GameMain/lv_{0}_1", gl.OtherUser.level));
		}
	}

	public void UpdateCompanyInfo(){
		
		if (gl == null)
			return;

		// The name and logo both follow gl.CompanyIndex, so they show whichever company is being
		// viewed.
		user_name.text = gl.CompanyName[gl.CompanyIndex];
		user_logo.sprite = Resources.Load<Sprite>(string.Format("Sprite/Logo/logo_{0}",gl.CompanyLogoIndex[gl.CompanyIndex]));
	}

	void UpdateNewNewsMark(){
		if (gl == null)
			return;
	}

	public void UpdateNewMailMark(){
		if (gl == null)
			return;
		
		// Either flag shows the badge with "N" and plays the alarm sound on every call while the
		// flag stays set.
		if (gl.IsNewMail || gl.IsNewAllianceMail) {
			gl.PlaySound_AlarmMessage();
			newMailBadge.gameObject.SetActive(true);
			newMailCount.gameObject.SetActive(true);
			newMailCount.text = "N";
		} else {
			newMailBadge.gameObject.SetActive(false);
			newMailCount.gameObject.SetActive(false);
		}
	}

	public void UpdateNewAlarmMark(){
		if (gl == null)
			return;	

		if (gl.IsNewAlarm || gl.IsNewAnnounce) {
			newAlarmBadge.gameObject.SetActive(true);
			newAlarmCount.gameObject.SetActive(true);
			newAlarmCount.text = "N";
		} else {
			newAlarmBadge.gameObject.SetActive(false);
			newAlarmCount.gameObject.SetActive(false);
		}
	}

	public void FreezeAllButton(bool freeze){
		for (int i=0; i<money_vc_button.Length; i++) {
			// Each button's enabled state is set to !freeze.
			SetGui.SetButton(money_vc_button[i],!freeze);
		}
		SetGui.SetButton(button_option,!freeze);


		// 턴 0일 때에는 다른 버튼은 누를 수 있어야 함.
		if(gl.TurnNum==0){
			SetGui.SetButtonDisable(money_vc_button[1]);
		}
	}

	public void FreezeButtonForEnding(){
		SetGui.SetButton(money_vc_button[0],false);
	}
	#endregion

	#region UI
	/// <summary>
	/// 내 항공사 창인지, 남의 항공사 창인지에 따라서 UI레이아웃 변경.
	/// </summary>
	public void ChangeMoneyVCLayout(){

		if (gl == null)
			return;

		// The own layout restores cash, credit and button 0, and DirectUpdateMoneyVC rewrites
		// value.text, which the other layout had replaced.
		if (gl.CompanyIndex == 0) {
			money_bar [0].gameObject.SetActive (true);
			money_bar[1].gameObject.SetActive(false);
			money_vc2.SetActive(true);
			cash.gameObject.SetActive (true);
			value.rectTransform.anchoredPosition = new Vector2 (582, -25);
			credit.gameObject.SetActive (true);
			money_vc_button [0].gameObject.SetActive (true);
			other_company_rank.gameObject.SetActive (false);
			other_company_route_num.gameObject.SetActive (false);
			other_company_passenger.gameObject.SetActive (false);
			other_company_cargo.gameObject.SetActive (false);
			other_company_notify_button.gameObject.SetActive(false);
			DirectUpdateMoneyVC();
			UpdateCompanyInfo(); 
		} else {
			money_bar [0].gameObject.SetActive (false);
			money_bar[1].gameObject.SetActive(true);
			money_vc2.SetActive(false);
			cash.gameObject.SetActive (false);
			// Cash is hidden in this layout, so the value text moves left, from x 582 to 401.
			value.rectTransform.anchoredPosition = new Vector2 (401, -25);
			credit.gameObject.SetActive (false);
			money_vc_button [0].gameObject.SetActive (false);
			other_company_rank.gameObject.SetActive (true);
			other_company_route_num.gameObject.SetActive (true);
			other_company_passenger.gameObject.SetActive (true);
			other_company_cargo.gameObject.SetActive (true);
			other_company_notify_button.gameObject.SetActive(true);
			UpdateCompanyInfo();
			
			other_company_route_num.text = gl.OtherUser.route_num.ToString();
			other_company_passenger.text = Currency.currency(gl.OtherUser.passenger_num);
			other_company_cargo.text = Currency.currency(gl.OtherUser.cargo_ton);
			// An M&A user shows placeholder text instead of a value and rank.
			if(gl.OtherUser.is_mna_user){
				value.text = "M&A User";
				other_company_rank.text = "???";
			}else{
				value.text = Currency.currencyL (gl.CompanyValue [1]);
				other_company_rank.text = gl.OtherUser.rank.ToString();
			}
		}

		UpdateUserClass ();
	}

	/// <summary>
	/// 보유 자금 클릭시.
	/// </summary>
	public void OnTouchCredit(){
		if(gl!=null)
			gl.PlaySound_OpeningPage();
		LoadInAppVC ();
	}

	public void OnTouchButton(int idx){
		// The animator array uses the same index as the switch, so it needs an entry for every
		// button index.
		MoneyVCAnimator [idx].SetTrigger("Startle");

		if(gl!=null)
			gl.PlaySound_OpeningPage();

		switch(idx){
		case 0:
			if(gl!=null)
			gl.PauseMusic();
			Instantiate(Resources.Load<GameObject>("SubView/RankVC"));
			break;
		case 1:
			Instantiate(Resources.Load<GameObject>("SubView/NewsVC"));
			break;
		case 2:
			// When the game-main object is inactive, the airport view is turned off and game main
			// is shown before AlarmVC is parented to it.
			if(!SceneLoader.GameMainScene.gameObject.activeSelf){
				gl.IsAirportSubView = false;
				gl.IsAirportView = false;
				SceneLoader.AirportScene.SetAirportObject(false);
				SceneLoader.GameMainScene.SetGameMainObject(true, true);
			}
			GameObject alarmVC = Instantiate(Resources.Load<GameObject>("SubView/Alarm/AlarmVC")) as GameObject;
			alarmVC.transform.SetParent(SceneLoader.GameMainScene.transform);
			break;
		// Every index above 2 opens MessageVC.
		default:
			GameObject messageVC = Instantiate(Resources.Load<GameObject>("SubView/Message/MessageVC")) as GameObject;
			messageVC.transform.SetParent(SceneLoader.GameMainScene.transform);
			break;
		}
	}

	/// <summary>
	/// 설정 버튼 누를시.
	/// </summary>
	public void OnTouchOption(){
		if(gl!=null)
			gl.PlaySound_OptionMenu();

		SpriteState spritestate;
		spritestate = new SpriteState();
		
		// 보이는 상태 -> 사라지기
		if (is_option_show) {
			spritestate.highlightedSprite = sprite_option[0];
			spritestate.pressedSprite = sprite_option[0];
			button_option.image.sprite = sprite_option[0];

			float x = option_group_move_point[0].position.x;
			iTween.MoveTo(option_group.gameObject, iTween.Hash("x",  x,"time",0.2f,"easetype", "Linear","islocal",false));
		} else {
			// 사라지기 -> 보이는 상태.
			spritestate.highlightedSprite = sprite_option[1];
			spritestate.pressedSprite = sprite_option[0];
			button_option.image.sprite = sprite_option[1];

			float x = option_group_move_point[1].position.x;
			iTween.MoveTo(option_group.gameObject, iTween.Hash("x",  x,"time",0.2f,"easetype", "Linear","islocal",false));
		}
		
		button_option.spriteState = spritestate;
		
		is_option_show = !is_option_show;

	}
	
	public void CloseDirectOptionGroup(){
		SpriteState spritestate;
		spritestate = new SpriteState();
		spritestate.highlightedSprite = sprite_option[0];
		spritestate.pressedSprite = sprite_option[0];
		button_option.image.sprite = sprite_option[0];

		// Jumps straight to the hidden position with no tween, unlike OnTouchOption.
		option_group.position = option_group_move_point[0].position;
		
		button_option.spriteState = spritestate;

		is_option_show = false;
	}

	/// <summary>
	/// 옵션 메뉴의 각 항목 눌렸을 때의 처리.
	/// </summary>
	/// <param name="idx">Index.</param>
	public void OnTouchOptionMenuItem(int idx){
		GameObject vc = null;
		switch(idx){
		case 0:
			if(gl!=null)
				gl.PlaySound_OpeningPage();
			vc = Resources.Load<GameObject>("SubView/Option/OptionVC");
			Instantiate(vc);
			break;

		case 1:
			if(gl!=null)
				gl.PlaySound_OpeningPage();
			vc = Resources.Load<GameObject>("SubView/Option/UserInfomationVC");
			Instantiate(vc);
			break;

		case 2:
			if(gl!=null)
				gl.PlaySound_OpeningPage();
			vc = Resources.Load<GameObject>("SubView/Option/NotificationVC");
			Instantiate(vc);
			break;

		case 3:
			if(gl!=null)
				gl.PlaySound_OpeningPage();
			vc = Resources.Load<GameObject>("SubView/Option/SelectLanguageVC");
			Instantiate(vc);
			break;

		case 4:
			if(gl!=null)
				gl.PlaySound_OpeningPage();
			vc = Resources.Load<GameObject>("SubView/Option/ChannelInfomationVC");
			Instantiate(vc);
			break;	

		// Any index outside 0–4 opens message box 180, which closeMessageYes handles as a logout.
		default:
			showMessageBox(3,180);
			break;
		}
	}

	protected override void closeMessageYes(){
		base.closeMessageYes ();
		switch (gl.MessageIndex) {
		case 180:
			gl.LogoutReason =3;
			// Without an object tagged GameManager, the Title scene is loaded directly; otherwise
			// GameManager.logOut runs.
			GameObject gm = GameObject.FindGameObjectWithTag("GameManager");
			if(gm==null){
				Application.LoadLevel("Title");
			}else{
				gm.GetComponent<GameManager>().logOut();
			}
			break;
		case 181:
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 타 항공사의 정보 창에서, 메시지 보내기 버튼을 눌렀을 때의 처리.
	/// </summary>
	public void OnTouchOtherCompanyNotify(){
		if (gl == null)
			return;

		GameObject messageVC = Instantiate (Resources.Load<GameObject> ("SubView/Message/SendMessageVC")) as GameObject;
		
		string[] txt = new string[2];
		txt [0] = "admin";
		txt [1] = ((int)0).ToString(); 
		
		// The flag is set before SendMessage delivers txt to SetMessageInfo on the new object.
		messageVC.GetComponent<SendMessageVC> ().IsFromOtherCompany = true;
		messageVC.SendMessage ("SetMessageInfo", txt);
	}

	public void StartSlideUICoroutine(int direction){
		StartCoroutine ("SlideUI", direction);
	}

	private IEnumerator SlideUI(int direction){
		yield return new AsyncOperation ();
		int up_count = 0;
		// Twenty frames of 4 units move everything 80 units; direction 1 moves up and -1 moves
		// down. The second loop skips money_vc2 children that have no RectTransform.
		while (up_count<20) {
			yield return null;
			for (int i=0; i<transform.childCount; i++) {
				RectTransform rt = transform.GetChild(i).GetComponent<RectTransform>();
				rt.anchoredPosition = new Vector2(rt.anchoredPosition.x,rt.anchoredPosition.y + direction*4.0f);
			}
			for (int i=0; i<money_vc2.transform.childCount; i++) {
				RectTransform rt = money_vc2.transform.GetChild(i).GetComponent<RectTransform>();
				if(rt!=null)
					rt.anchoredPosition = new Vector2(rt.anchoredPosition.x,rt.anchoredPosition.y + direction*4.0f);
			}
			up_count++;
		}
	}
	#endregion


}
