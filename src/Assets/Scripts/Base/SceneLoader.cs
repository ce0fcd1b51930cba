/*
 * Static registry through which scenes and views find each other. The component a field names sets
 * it (DailyLoginRewardVC does so in Awake), and others read it. SetPixelDragThreshold scales the
 * UI drag threshold to screen density.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public static class SceneLoader
{
	public static Global gl;

	public static AirportObjectManager AirportScene;
	public static GameMainObjectManager GameMainScene;
	public static MainButtonManager MainButtonMgr;
	public static MoneyVC MoneyVCmgr;
	public static PlanetManager Pmgr;
	public static CameraManager Cmgr;
	public static Tutorial tutorialMgr;

	public static News iNewsVC;
	public static ReportVC iReportVC;
	public static TurnOverVC iTurnOverVC;
	public static DailyLoginRewardVC iDailyLoginRewardVC;

	public static TGL.Advertisement.ADmanager ad_mgr;
	public static GameCenterMgr gameCenterMgr;

	public static GameObject WillRemoveSubView;
	public static GameObject WillRemoveSubView2;

	// 화면 해상도(dpi)에 맞춰 드래그 시작 거리 설정
	public static void SetPixelDragThreshold()
	{
		if (EventSystem.current == null)
			return;

		const int default_threshold = 5;
		const float reference_dpi = 160f;
		float dpi = Screen.dpi;
		// Screen.dpi is 0 when the density is unknown, and treating that as 160 keeps the default
		// of 5 px. At 480 dpi the threshold is 5 * 480 / 160 = 15 px, and Max never lets it fall
		// below 5.
		if (dpi <= 0f)
			dpi = reference_dpi;

		EventSystem.current.pixelDragThreshold = Mathf.Max(default_threshold, (int)(default_threshold * dpi / reference_dpi));
	}
}
