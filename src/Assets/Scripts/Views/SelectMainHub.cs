/*
 * Main-hub picker. It registers itself with the PlanetManager, records the city touched on the
 * globe, and lets GameManager move on once a city is chosen.
 */
using UnityEngine;

public class SelectMainHub : BaseObject
{
	PlanetManager planet_mgr;
	int selected_city = -1;

	void Start()
	{
		planet_mgr = FindObjectOfType(typeof(PlanetManager)) as PlanetManager;
		if (planet_mgr != null)
			planet_mgr.selectMainHubVC = this;
	}

	// 지구본에서 도시를 눌렀을 때 (PlanetManager.TouchCitySymbolInSelectMainHubScene)
	public void touchCity(int cityIdx)
	{
		selected_city = cityIdx;
		gl.PlaySound_SelectCity();

		planet_mgr.SelectCityInSelectMainHubScene(cityIdx);
	}

	// 도시를 고른 뒤 게임 시작
	public void OnTouchNext()
	{
		// Next does nothing until a city has been touched.
		if (selected_city < 0)
			return;

		GameObject gm = GameObject.FindGameObjectWithTag("GameManager");
		if (gm != null)
			gm.GetComponent<GameManager>().NextFromSelectMainHubVC();
	}
}
