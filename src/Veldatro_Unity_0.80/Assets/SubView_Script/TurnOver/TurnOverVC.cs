/*
 * Shows the end-of-turn panel. On Start it recounts promoted airports, decides whether company
 * value earns a one-step level rise, fills in the date, remaining-turn and level-up widgets, and
 * fades the canvas in. A touch fades the panel out once it is fully visible. DestroyAction then
 * does one of three things: opens the ending view, sends a level-up request whose reply applies
 * the new level and bonus, or simply closes. SceneLoader.iTurnOverVC points at this panel while it
 * lives and is cleared on each close path.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using Etc.Classes.Lang;

public class TurnOverVC : NetworkObject
{
	public CanvasGroup _canvasGroup;
	public RectTransform rect_promotion_notice;
	public RectTransform[] image_level_up;
	public Image image_medal;
	public Image turn_calender;
	public Text[] text_date;
	public Text text_left_turn;
	public Text text_airplane_order_time;
	public Text text_slot_order_time;
	public Text text_bonus_credit;
	public Text text_description;
	public Text text_level;

	enum REQUEST
	{
		LEVEL_UP,
	};
	REQUEST request_idx;

	/// <summary>
	/// Target level computed by CheckLevelUp; it equals gl.User.level when no rise is due, and
	/// UpdateView and DestroyAction compare it against that level.
	/// </summary>
	int next_level;
	Lang lang;

	// Use this for initialization
	void Start()
	{
		SceneLoader.iTurnOverVC = this;

		// CheckLevelUp must run before UpdateView, which reads next_level to choose between the
		// level-up and plain layouts.
		CheckPromotionCityNum();
		CheckLevelUp();
		UpdateView();
		StartCoroutine("FadeIn");
	}

	IEnumerator FadeIn()
	{
		yield return new AsyncOperation();
		while(true) {
			// Alpha rises 0.1 per frame, so a fade from 0 takes about ten frames; the loop stops
			// once alpha reaches 1.
			_canvasGroup.alpha = _canvasGroup.alpha + 0.1f; 
			yield return null;
			if(_canvasGroup.alpha >= 1) {
				break;
			}
		}
	}

	IEnumerator FadeOut()
	{
		while(true) {
			_canvasGroup.alpha = _canvasGroup.alpha - 0.1f; 
			yield return null;
			if(_canvasGroup.alpha <= 0) {
				break;
			}
		}
		DestroyAction();
	}

	void UpdateView()
	{
		if(gl == null) {
			return;
		}
		// Each turn is one month counted from January 1960: TurnNum 25 gives year 1962 (25/12 = 2)
		// and month 2 (25%12 + 1).
		int year = 1960 + gl.TurnNum / 12;
		int month = (gl.TurnNum % 12) + 1;
		text_date[0].text = year.ToString();
		text_date[1].text = month.ToString();

		// The countdown shows only in the last 120 turns: with EndTurnNum 600, TurnNum 500 shows
		// "100 turn left", 599 shows "Last Turn", 600 shows "End Turn", and anything earlier shows
		// nothing.
		if(gl.TurnNum >= gl.EndTurnNum - 120 && gl.TurnNum < gl.EndTurnNum - 1) {
			text_left_turn.text = string.Format("{0} turn left", gl.EndTurnNum - gl.TurnNum);
		}
		else if(gl.TurnNum == gl.EndTurnNum - 1) {
			text_left_turn.text = "Last Turn";
		}
		else if(gl.TurnNum == gl.EndTurnNum) {
			text_left_turn.text = "End Turn";
		}
		else {
			text_left_turn.text = string.Empty;
		}

		if(next_level > gl.User.level) {

			gl.PlaySound_LevelUp();

			if(gl.IsGetPromotionCardTurn) {
				rect_promotion_notice.gameObject.SetActive(true);
				rect_promotion_notice.anchoredPosition = new Vector2(314.0f, 163.0f);
			}

			image_level_up[0].gameObject.SetActive(false);
			image_level_up[1].gameObject.SetActive(true);
			turn_calender.rectTransform.anchoredPosition = new Vector2(-289.0f, 124.0f);
			text_left_turn.rectTransform.anchoredPosition = new Vector2(284.0f, 217.0f);
			text_level.text = next_level.ToString();
			image_medal.sprite = Resources.Load<Sprite>(string.Format("Sprite/GameMain/lv_{0}", next_level));
			int plane_value = gl.PlaneDeliverSecondByLevel[next_level];
			int slot_value = gl.SlotRequestSecondByLevel[next_level];
			// During the first 120 turns, a rise to level 5 shows both order times doubled.
			if(gl.TurnNum <= 120 && next_level == 5) {
				plane_value = plane_value * 2;
				slot_value = slot_value * 2;
			}
			// Seconds are shown as sec below 60, as whole minutes when divisible by 60, otherwise
			// as both: 45 gives "45 sec", 120 gives "2 min", 90 gives "1 min 30 sec".
			if(plane_value < 60) {
				text_airplane_order_time.text = string.Format("{0} sec", plane_value);
			}
			else if(plane_value % 60  == 0) {
				text_airplane_order_time.text = string.Format("{0} min", plane_value / 60);
			}
			else {
				text_airplane_order_time.text = string.Format("{0} min {1} sec", plane_value / 60, plane_value % 60);
			}

			if(slot_value < 60) {
				text_slot_order_time.text = string.Format("{0} sec", slot_value);
			}
			else if(slot_value % 60 == 0) {
				text_slot_order_time.text = string.Format("{0} min", slot_value / 60);
			}
			else {
				text_slot_order_time.text = string.Format("{0} min {1} sec", slot_value / 60, slot_value % 60);
			}

			lang = new Lang("language", "turnover_" + gl.Language.ToString());
			if(next_level == 3) {
				text_description.text = lang.getString("turnover_notice1");
			}
			else if(next_level == 5) {
				text_description.text = lang.getString("turnover_notice2");
			}
			else {
				text_description.text = string.Empty;
			}
		}
		else {
			gl.PlaySound_Turnover();

			if(gl.IsGetPromotionCardTurn) {
				rect_promotion_notice.gameObject.SetActive(true);
				rect_promotion_notice.anchoredPosition = new Vector2(154.0f, -69.0f);
			}

			image_level_up[0].gameObject.SetActive(true);
			image_level_up[1].gameObject.SetActive(false);
			turn_calender.rectTransform.anchoredPosition = new Vector2(0.0f, -25.0f);
			text_left_turn.rectTransform.anchoredPosition = new Vector2(125.5f, 120.0f);
		}
	}
		
	void CheckPromotionCityNum()
	{
		gl.PromotionCityNum = 0;

		// Recounts from zero on every turn over the 487 city slots, reading column 0 of
		// UserAirport.
		for(int i=0; i<487; i++) {
			if(gl.UserAirport[i, 0].promotion > 0) {
				gl.PromotionCityNum++;
			}
		}
	}

	void CheckLevelUp()
	{
		if(gl == null) {
			return;
		}
		next_level = gl.User.level;
		// Thresholds are checked from highest down and each branch adds only one level. At level 2
		// with value 2,500,000, the 2,000,000 branch gives 3. At level 1 with 4,000,000, the first
		// branch still gives only 2.
		if(gl.CompanyValue[0] >= 4000000L && gl.User.level < 5) {
			next_level = gl.User.level + 1;
		}
		else if(gl.CompanyValue[0] >= 2000000L && gl.User.level < 4) {
			next_level = gl.User.level + 1;
		}
		else if(gl.CompanyValue[0] >= 1000000L && gl.User.level < 3) {
			next_level = gl.User.level + 1;
		}
		else if(gl.CompanyValue[0] >= 500000L && gl.User.level < 2) {
			next_level = gl.User.level + 1;
		}
	}

	public void OnTouchDestroy()
	{
		// Ignores touches until the fade-in has finished, so FadeOut cannot start while FadeIn is
		// still raising alpha.
		if(_canvasGroup.alpha >= 1f) {
			StartCoroutine("FadeOut");
		}
	}

	public void DestroyAction()
	{
		if(gl != null) {
			// 게임이 종료 되었을 경우
			if(gl.IsEndTurn) {
				// 프리게임이 아니고 엔딩크레딧을 보지 않았을 경우
				if(gl.IsPreGame == 0 && PlayerPrefs.GetInt("CHECK_ENDING", 0) == 0) {
					// The ending view appears at most once per device outside pre-game, because
					// the CHECK_ENDING flag is stored in PlayerPrefs after the first showing.
					Instantiate(Resources.Load<GameObject>("SubView/EndingVC"));
					PlayerPrefs.SetInt("CHECK_ENDING", 1);
				}
				SceneLoader.iTurnOverVC = null;
				Destroy(gameObject);
			}
			// 레벨업을 했을 경우
			else if(next_level > gl.User.level) {
				string sendMessage = gl.UserID + "` " + gl.Passwd;
				request_idx = REQUEST.LEVEL_UP;
				// The panel stays alive until ResponseFromServer handles the reply, which applies
				// the level and then destroys the panel.
				RequestToServer("company/company_level_up.php", sendMessage);
			}
			// 레벨업을 못했을 경우
			else {
				SceneLoader.iTurnOverVC = null;
				Destroy(gameObject);
			}
		}
		else {
			SceneLoader.iTurnOverVC = null;
			Destroy(gameObject);
		}
	}

	protected override void ResponseFromServer (string content)
	{
		// 레벨업 요청
		if(request_idx == REQUEST.LEVEL_UP) {
			// 성공시 유저 정보 갱신
			if(content.Equals("company_level_up_ok")) {
				// On success the level becomes next_level and 50,000 is added to both cash and
				// company value before the money views refresh.
				gl.User.level = next_level;
				gl.CompanyCash += 50000L;
				gl.CompanyValue[0] += 50000L;
				UpdateMoneyView();
				SceneLoader.MoneyVCmgr.UpdateUserClass();
			}
			// 실패시 메시지 출력
			else {
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);
			}
			// The panel closes whether the level-up request succeeded or failed.
			SceneLoader.iTurnOverVC = null;
			Destroy(gameObject);
		}
	}
}
