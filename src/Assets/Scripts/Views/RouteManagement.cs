/*
 * Shows the two city names of the selected route and opens either the plane selection view or the
 * trend view.
 */
using UnityEngine;
using UnityEngine.UI;

public class RouteManagement : BaseObject
{
	public Text textRoute;

	void Start()
	{
		updateView();
	}

	// 선택된 노선 표시
	public void updateView()
	{
		// Nothing is shown when no route is selected (a negative index) or when the route slot is
		// empty.
		if (gl == null || gl.SelectedRoute < 0)
			return;

		Global.route route = gl.Route[gl.CompanyIndex, gl.SelectedRoute];
		if (route == null)
			return;

		textRoute.text = gl.City[route.city[0]].name + " - " + gl.City[route.city[1]].name;
	}

	// 노선의 비행기 변경
	public void OnTouchSelectPlanes()
	{
		gl.PlaySound_OpeningPage();
		// The plane selection view replaces this one, while the trend view opens on top of it.
		Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/SelectPlanesVC"));
		Destroy(gameObject);
	}

	// 노선 추이
	public void OnTouchTrend()
	{
		gl.PlaySound_OpeningPage();
		Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/RouteTrendVC"));
	}

	public void OnTouchClose()
	{
		gl.PlaySound_BackButton();
		Destroy(gameObject);
	}
}
