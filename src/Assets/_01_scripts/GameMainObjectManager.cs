/*
 * Sets up the main game scene on start, and hides or shows it around sub views. Start registers
 * this object on SceneLoader, opens the turn-over, news and login reward views or the tutorial
 * view, and starts random music. The SetGameMainObject overloads store sub views in
 * SceneLoader.WillRemoveSubView and WillRemoveSubView2 and then hide the scene. A later call with
 * true destroys those views when asked, redraws routes if RedrawRouteHolder was set, and replays
 * the menu show animations.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMainObjectManager : MonoBehaviour {
	bool redraw_route_holder = false;
	public bool RedrawRouteHolder {
		get { return redraw_route_holder;}
		set { redraw_route_holder = value;}
	}

	void Start() {
		SceneLoader.GameMainScene = this;
		SceneLoader.SetPixelDragThreshold();

		if( SceneLoader.gl == null) {
			return;
		}

		// 튜토리얼 구현.
		if( SceneLoader.gl.TutorialOn == false) {
			// Returning from LandingSimulator skips the turn-start popups.
			if( SceneLoader.gl.PrevSceneName.Equals( "LandingSimulator") == false) {

				// 턴오버.
				Object.Instantiate( Resources.Load<GameObject>( "SubView/Misc/TurnOverVC"));
				
				// 뉴스.
				if( PlayerPrefs.GetInt( "NEWS_TURN", 0) != SceneLoader.gl.TurnNum &&
					SceneLoader.gl.NewNewsCount > 0
				) {
					// News opens only when new news exists and the NEWS_TURN preference differs
					// from the current turn.
					Object.Instantiate( Resources.Load<GameObject>( "SubView/NewsVC"));
				}
				
				// 로그인 보상.
				if( SceneLoader.gl.DailyLoginCount < 10 &&
					SceneLoader.gl.DailyLoginCheck[SceneLoader.gl.DailyLoginCount] == 0
				) {
					// Opens only while DailyLoginCount is below 10 and that day's check entry is
					// 0.
					Object.Instantiate( Resources.Load<GameObject>( "SubView/LoginRewardVC"));
				}
			}
		}
		else {
			Object.Instantiate( Resources.Load< GameObject>( "SubView/TutorialVC"));
		}
		
		SceneLoader.gl.PrevSceneName = SceneManager.GetActiveScene().name;

		
		SceneLoader.gl.Speaker_Music.clip = null;
		// Integer Random.Range excludes the maximum, so this picks 1 to 4.
		SceneLoader.gl.BgmIdx = Random.Range( 1, 5);
		SceneLoader.gl.PlayMusic();
	}

	public void SetGameMainObject( bool state, bool clean_up_subview) {
		gameObject.SetActive( state);
		if( SceneLoader.MoneyVCmgr != null) {
			SceneLoader.MoneyVCmgr.money_vc2.gameObject.SetActive( state);
		}
		
		if ( state == true) {
			if( clean_up_subview && SceneLoader.WillRemoveSubView != null) {
				Object.Destroy( SceneLoader.WillRemoveSubView);
			}

			if( clean_up_subview && SceneLoader.WillRemoveSubView2 != null) {
				Object.Destroy( SceneLoader.WillRemoveSubView2);
			}

			// Both references are cleared even when nothing was destroyed.
			SceneLoader.WillRemoveSubView = null;
			SceneLoader.WillRemoveSubView2 = null;

			// 뒤로 버튼으로 다시 돌아오면 노선 그리기.
			if( redraw_route_holder == true) {
				SceneLoader.Pmgr.ReDrawCurve();

				redraw_route_holder = false;
			}

			// 메인버튼 그룹 다시 표시하기.
			if( SceneLoader.MainButtonMgr != null) {
				for ( int i = 0; i < SceneLoader.MainButtonMgr.main_group.Length; ++i) {
					if( SceneLoader.MainButtonMgr.main_group_show[ i]) {
						// Both triggers are reset before MenuShow is set, so a pending trigger
						// does not play afterwards.
						SceneLoader.MainButtonMgr.main_group[i].GetComponent< Animator>().ResetTrigger( "MenuShow");
						SceneLoader.MainButtonMgr.main_group[i].GetComponent< Animator>().ResetTrigger( "MenuClose");
						SceneLoader.MainButtonMgr.main_group[i].GetComponent< Animator>().SetTrigger( "MenuShow");
					}
				}
			}
		}
		else {
			// 맵 회전이 도중에 멈췄을 경우.
			if( SceneLoader.Cmgr != null) {
				SceneLoader.Cmgr.IsMapRotating = false;
			}
			
			// 모든 에셋번들을 Unload.
			SceneLoader.gl.UnloadAssets();
		}
	}

	public void SetGameMainObject( GameObject will_remove_object) {
		SceneLoader.WillRemoveSubView = will_remove_object;
		// 절대 true로 하지 말 것.
		SetGameMainObject( false, false);
	}

	public void SetGameMainObject( GameObject will_remove_object1, GameObject will_remove_object2) {
		// The second sub view is stored first; the one-argument overload then stores the first and
		// hides the scene.
		SceneLoader.WillRemoveSubView2 = will_remove_object2;
		// 절대 true로 하지 말 것.
		SetGameMainObject( will_remove_object1);
	}
}
