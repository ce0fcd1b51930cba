using UnityEngine;

public class GameCenterMgr : MonoBehaviour
{
	void Awake()
	{
		SceneLoader.gameCenterMgr = this;
	}

	// TitleManager.OnLeaderBoard 에서 SendMessage 로 호출
	public void ShowLeaderboard()
	{
		Social.ShowLeaderboardUI();
	}
}
