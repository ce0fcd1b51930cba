/*
 * Drives a scripted tutorial as numbered steps held in gl.TutorialIdx. Each updateView call
 * repositions the speech frame and pointer arrow, swaps the character portrait and loads the
 * step's localized text. Next advances the index by one and redraws; steps that hide the Next
 * button wait for some other caller of Next. For the destination-city steps, FindEndCity picks a
 * city by distance, demand and free slots and stores it in endIdx for later text. A confirmed skip
 * or reaching step 31 sends a completion request, and the server reply unlocks the main UI and
 * removes the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class Tutorial : NetworkObject
{
	Lang lang;

	public Image imageFrame;
	public Image imageCharacter;
	public Text textMessage;
	public Button buttonNext;
	public Button buttonSkip;
	public Image imageArrow;
	/// <summary>
	/// Index of the destination city chosen by FindEndCity. It starts at 0, keeps its last value
	/// between calls, and text indices 13 and 18 read it.
	/// </summary>
	int endIdx;

	enum REQUEST
	{
		TUTORIAL_DONE,
	};
	REQUEST request_idx;

	public int EndIdx {
		get { return endIdx; }
	}

	protected override void Awake ()
	{
		base.Awake ();
		// Strings come from a language table named after the current language code, loaded in
		// Awake so updateView in Start can use it.
		lang = new Lang("language", "tutorial_"+gl.Language.ToString());
		SceneLoader.tutorialMgr = this;
	}

	void Start ()
	{
		// Skip stays hidden until step 0 of updateView shows it; step 6 hides it again.
		buttonSkip.gameObject.SetActive(false);
		updateView();
	}

	#region ui control

	public void SetFrameEnable(bool _bool) {
		imageFrame.gameObject.SetActive(_bool);
	}

	public void SetFramePositionUp() {
		// Anchors and pivots the frame at top centre, 72 units below the top edge;
		// SetFramePositionDown mirrors this at the bottom edge with no offset.
		imageFrame.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1.0f);
		imageFrame.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1.0f);
		imageFrame.gameObject.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1.0f);
		imageFrame.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -72.0f);
	}

	public void SetFramePositionDown() {
		imageFrame.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.0f);
		imageFrame.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.0f);
		imageFrame.gameObject.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.0f);
		imageFrame.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
	}

	public void updateText(int _idx) {
		// Negative indices leave the current text. Text index 12 fills two placeholders with the
		// main city's name, and 13 and 18 fill one with the city at endIdx, so FindEndCity must
		// have run first.
		if(_idx >= 0) {
			if(_idx == 12) {
				textMessage.text = string.Format(lang.getString("tutorial_content_" + _idx.ToString()), gl.City[gl.MainCity[0]].name, gl.City[gl.MainCity[0]].name);
			}
			else if(_idx == 13 || _idx == 18) {
				textMessage.text = string.Format(lang.getString("tutorial_content_" + _idx.ToString()), gl.City[endIdx].name);
			}
			else {
				textMessage.text = lang.getString("tutorial_content_" + _idx.ToString());
			}
		}
	}

	public void SetCharacterType(int _type) {
		// Only portraits 0 to 2 are loaded; other values keep the current sprite.
		if(_type >= 0 && _type < 3) {
			imageCharacter.sprite = Resources.Load<Sprite>("Sprite/Tutorial/tuto_ch" + _type.ToString());
		}
	}

	public void SetArrowEnable(bool _bool) {
		imageArrow.gameObject.SetActive(_bool);
	}

	public void Skip() {
		showMessageBox((int)MESSAGE_BOX.OK_CANCEL, 96);
	}

	protected override void closeMessageYes ()
	{
		base.closeMessageYes ();

		// Message 96 is the skip confirmation opened by Skip, so only that dialog's Yes ends the
		// tutorial.
		if(gl.MessageIndex == 96) {
			requestTutorialDone();
		}
	}

	public void Next() {

		gl.PlaySound_ClickButton();

		// gl.TutorialIdx is the single step counter; updateView reads it directly, so incrementing
		// it before the call selects the next case.
		gl.TutorialIdx++;
		updateView();
	}

	#endregion

	#region ui update

	public void updateView() {
		// Step numbers and text indices differ: step 8 shows text 7, and steps 7, 10, 14 and 21
		// only move or hide widgets without changing text. Indices above 31 fall to default and
		// change nothing.
		switch(gl.TutorialIdx) {
		// 1. 튜토리얼 시작 (버튼 활성화)
		case 0:
			buttonSkip.gameObject.SetActive(true);
			SetFramePositionDown();
			SetArrowEnable(false);
			updateText(0);
			break;
		// 2. A340 항공기 설명
		case 1:
			updateText(1);
			break;
		// 3. 옵션 항목, 관계성, 연수구조 설명
		case 2:
			updateText(2);
			break;
		// 4. 우하단 엘리베이터 설명
		case 3:
			SetCharacterType(2);
			updateText(3);
			break;
		// 5. 항공기 취항 힌트 정보 태그 설명
		case 4:
			updateText(4);
			break;
		// 6. 화살표 아래쪽에 클라이언트 항목이 들어감
		case 5:
			SetCharacterType(1);
			updateText(5);
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.0f, 0.0f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.0f, 0.0f);
			imageArrow.gameObject.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(38.0f, 80.0f);
			SetArrowEnable(true);
			break;
		// 7. 차례 버튼 누르라는 튜토리얼
		case 6:
			buttonSkip.gameObject.SetActive(false);
			// Unlocks the turn button and the first buy-plane button so the player can act on this
			// step; step 13 locks them again.
			SceneLoader.MainButtonMgr.main_button[8].interactable = true;
			SceneLoader.MainButtonMgr.buy_plane_button_text[0].GetComponentInParent<Button>().interactable = true;
			buttonNext.gameObject.SetActive(false);
			SetFramePositionUp();
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(1.0f, 0.0f); 
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(1.0f, 0.0f);
			imageArrow.gameObject.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-80.0f, 68.0f);
			updateText(6);
			break;
		case 7:
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-80.0f, 72.0f);
			break;
		// 9. 메시지 탭 설명
		case 8:
			SetCharacterType(2);
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-118.0f, 142.0f);
			SetFramePositionDown();
			updateText(7);
			break;
		// 10. 메시지
		case 9:
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-118.0f, 0.0f);
			updateText(8);
			break;
		// 11. 닫기
		case 10:
			SetFrameEnable(false);
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(420.0f, -208.0f);
			break;
		// 12. 회사 세부항목
		case 11:
			SetFramePositionUp();
			SetFrameEnable(true);
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(514.0f, -300.0f);
			updateText(9);
			break;
		case 12:
			updateText(10);
			break;
		// 14. 검색창
		case 13:
			updateText(11);
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-180.0f, -228.0f);
			SceneLoader.MainButtonMgr.main_button[8].interactable = false;
			SceneLoader.MainButtonMgr.buy_plane_button_text[0].GetComponentInParent<Button>().interactable = false;
			break;
		// 15. 메인시티 카메라
		case 14:
			SetFrameEnable(false);
			SetArrowEnable(false);
			break;
		// 16. 메인시티 설명
		case 15:
			// Zooms and rotates the camera toward the main city before its description is shown.
			SceneLoader.Cmgr.SetFieldOfViewAnimation(6.0f, 6.0f);
			SceneLoader.Cmgr.SetRotateAnimation(gl.MainCity[0], 2.0f);
			SetFrameEnable(true);
			SetArrowEnable(true);
			SetCharacterType(2);
			buttonNext.gameObject.SetActive(false);
			SetFramePositionUp();
			updateText(12);
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
			break;
		// 17. 도착도시 카메라
		case 16:
			SceneLoader.Cmgr.SetFieldOfViewAnimation(6.0f, 5.0f);
			// FindEndCity runs here and sets endIdx before updateText(13) formats the city name;
			// step 23 reuses the same endIdx for text 18.
			SceneLoader.Cmgr.SetRotateAnimation(FindEndCity(), 2.0f);
			updateText(13);
			break;
		// 18. 도착도시 정보
		case 17:
			SetFramePositionDown();
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.0f, 1.0f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.0f, 1.0f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(252.0f, -244.0f);
			updateText(14);
			break;
		// 19. 승객 지원 포인트
		case 18:
			SetFramePositionUp();
			updateText(15);
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(300.0f, 0.0f);
			break;
		// 20. 차례버튼누르자
		case 19:
			updateText(16);
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(1.0f, 0.0f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(1.0f, 0.0f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-100.0f, 80.0f);
			break;
		// 21. 중간도시버튼
		case 20:
			updateText(17);
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-160.0f, -180.0f);
			break;
		// 22. 공항 화면
		case 21:
			SetFrameEnable(false);
			SetArrowEnable(false);
			break;
		case 22:
			SetFrameEnable(false);
			SetArrowEnable(true);
			// Refreshes the airport view totals as the frame hides and the arrow appears.
			SceneLoader.AirportScene._AirportUIManager.updateTotalView();
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.0f, 0.0f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.0f, 0.0f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(40.0f, 40.0f);
			break;
		case 23:
			updateText(18);
			SetFrameEnable(true);
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -208.0f);
			break;
		// 23. 왕복 노선 만드는 버튼
		case 24:
			updateText(19);
			SetArrowEnable(true);
			SetFramePositionDown();
			buttonNext.gameObject.SetActive(false);
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(398.0f, 222.0f);
			break;
		// 24. 노선정보 닫기
		case 25:
			SetFrameEnable(false);
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(528.0f, -310.0f);
			break;
		// 25. so 보여주기
		case 26:
			SetFrameEnable(true);
			updateText(20);
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(518.0f, -308.0f);
			break;
		// 26. 튜토리얼 완료
		case 27:
			buttonNext.gameObject.SetActive(true);
			SetArrowEnable(false);
			updateText(21);
			break;
		case 28:
			SetFrameEnable(false);
			SetArrowEnable(true);
			break;
		case 29:
			SetArrowEnable(false);
			imageArrow.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(170.0f, -64.0f);
			break;
		case 30:
			SetCharacterType(0);
			SetFrameEnable(true);
			SetFramePositionUp();
			updateText(22);
			buttonNext.gameObject.SetActive(false);
			break;
		// 서버에 튜토리얼 완료 요청
		case 31:
			// Reaching step 31 finishes the tutorial the same way a confirmed skip does.
			requestTutorialDone();
			break;
		default:
			break;
		}
	}

	#endregion

	#region add function

	int FindEndCity() 
	{
		int endCity = 0;

		// 선호도 가장 높은 값
		int end_tuort_level = 0;

		// Scans all 487 city slots and skips any city that fails one of these tests: it is the
		// main city or does not exist; it lies outside the 1000 to 5200 distance band; its
		// combined business and tour level is below the best so far; its airport level is
		// negative; it has fewer than 50 free slots; or more than 2 companies fly its route from
		// the main city.
		for(int i=0; i<487; i++) {
			if(gl.MainCity[0] == i) {
				continue;
			}
			if(gl.City[i].exist == 0) {
				continue;
			}
			float destDis = GetDistance(gl.MainCity[0], i);
			if(destDis >= 5200.0f || destDis < 1000.0f) {
				continue;
			}
			int level = gl.City[i].busi_level + gl.City[i].tour_level;
			// Uses > rather than >=, so a later city with an equal level replaces an earlier one:
			// level 7 at index 10 and level 7 at index 40 selects 40. If no city passes, endIdx
			// keeps its previous value.
			if(end_tuort_level > level) {
				continue;
			}
			if(gl.AirportInfo[i, 0].level < 0) {
				continue;
			}
			if(gl.AirportInfo[i, 0].total_slot - gl.AirportInfo[i, 0].used_slot < 50) {
				continue;
			}
			if(gl.RouteSum[0, gl.MainCity[0], i].company_num[0] > 2) {
				continue;
			}
			endIdx = i;
			end_tuort_level = gl.City[i].busi_level + gl.City[i].tour_level;
		}
		return endIdx;
	}

	int GetDistance(int idx0, int idx1) {
		// Halves the absolute differences of both coordinates and combines them in the haversine
		// form sqrt(sin²(d1) + cos(a1)·cos(b1)·sin²(d0)), where index 1 is the coordinate whose
		// cosines are taken. The asin of that is scaled by the constant and truncated to int.
		float value0 = Mathf.Abs((float)gl.City[idx0].location[0] - gl.City[idx1].location[0]) / 2.0f;
		float value1 = Mathf.Abs((float)gl.City[idx0].location[1] - gl.City[idx1].location[1]) / 2.0f;
		float cal = Mathf.Pow(Mathf.Pow(Mathf.Sin(value1), 2.0f) + Mathf.Cos(gl.City[idx0].location[1]) * Mathf.Cos(gl.City[idx1].location[1]) * Mathf.Pow(Mathf.Sin(value0), 2.0f), 0.5f);
		int dis = (int)(12756.0f * Mathf.Asin(cal));    

		return dis;
	}

	#endregion

	#region server connection

	void requestTutorialDone() {
		// The payload joins the user ID and password with a backtick and a space, the same format
		// TurnOverVC uses for its level-up request.
		string sendMessage = gl.UserID + "` " + gl.Passwd;
		request_idx = REQUEST.TUTORIAL_DONE;
		RequestToServer("login/tutorial_done.php", sendMessage);
	}

	protected override void ResponseFromServer (string content)
	{
		// The reply content is not inspected: any TUTORIAL_DONE reply ends the tutorial, but only
		// while gl.TutorialOn is still set, so a second reply does nothing.
		if(request_idx == REQUEST.TUTORIAL_DONE) {
			if(gl.TutorialOn) {
				gl.TutorialOn = false;
				gl.TutorialDone = 1;

				// Unfreezes the main and money buttons, then restores make_route_cargo, so_button
				// and the city search input before clearing tutorialMgr.
				SceneLoader.MainButtonMgr.FreezeAllButton(false);
				SceneLoader.MoneyVCmgr.FreezeAllButton(false);

				SetGui.SetButton(SceneLoader.Pmgr.make_route_cargo, true);
				SetGui.SetButton(SceneLoader.Pmgr.so_button, true);
				SceneLoader.tutorialMgr = null;
				GameObject.FindGameObjectWithTag("GameMainCanvas").GetComponent<CitySearch>().input_search.enabled = true;
				// Opens the turn-over panel, then opens the login reward view only if the day
				// counter is below 10 and that day's check flag is 0. The count test comes first,
				// so DailyLoginCheck is indexed only for counts below 10.
				Instantiate(Resources.Load<GameObject>("SubView/Misc/TurnOverVC"));

				if(gl.DailyLoginCount < 10 && gl.DailyLoginCheck[gl.DailyLoginCount] == 0) {
					Instantiate(Resources.Load<GameObject>("SubView/LoginRewardVC"));
				}

				SceneLoader.AirportScene.SetAirportObject(false);
				Destroy(gameObject);
			}
		}
	}

	#endregion

}
