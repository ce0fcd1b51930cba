/*
 * Places one dot per city on a sphere, draws route curves between cities with Vectrosity, and
 * drives the city and airport info panels through which a player picks a start city, an end city
 * and optionally a stopover city before a route view is opened. Start builds the dots and labels
 * and, outside the SelectMainHub scene, draws either all routes or, once a city is touched, only
 * the routes that touch it. The touch handlers share start_route, end_route, so_route and their
 * airport indices, where -1 means unset, and make_route_mode switches between the two-city flow
 * and the stopover flow. OnTouchAirport sets request_idx before a server check, and
 * ResponseFromServer reads it to handle the reply.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using Etc.Classes.Lang;
using System.Text.RegularExpressions;
using Vectrosity;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// ResponseFromServer overrides the base hook and handles the reply to the
/// airport/check_new_airport.php request that OnTouchAirport sends.
/// </summary>
public class PlanetManager : NetworkObject
{
	/// <summary>
	/// NORMAL picks a start city and then an end city; STOP_OVER keeps both and treats each further
	/// touch as a third city after the end.
	/// </summary>
	private enum MAKE_ROUTE_MODE
	{
		MAKE_NORMAL_ROUTE = 0,
		MAKE_STOP_OVER_ROUTE
	}

	/// <summary>
	/// The values match the ints GetAirportIndex returns: -2 when the city has an airport but the
	/// user owns no slot in the chosen one, -1 when there is no usable airport, 0 to 2 for an
	/// airport.
	/// </summary>
	private enum AIRPORT_INDEX
	{
		NO_OWNED_SLOT = -2,
		NO_AIRPORT = -1,
		FIRST_AIRPORT,
		SECOND_AIRPORT,
		THIRD_AIRPORT
	}

	/// <summary>
	/// DRAW_ALL_ROUTE shows the full-map canvases; DRAW_SELECTED_CITY_ROUTE hides them and shows
	/// only the lines built for one city by ShowCityRoute.
	/// </summary>
	private enum DRAW_LINE_MODE
	{
		DRAW_ALL_ROUTE = 0,
		DRAW_SELECTED_CITY_ROUTE
	}

	private const string prefab_name = "city";

	/// <summary>
	/// InitCurve picks one of these three widths by line category, and ReDrawWidth reapplies them
	/// per list.
	/// </summary>
	private const float USER_LINE_WIDTH = 2.0f;
	private const float OTHER_LINE_WIDTH = 1.5f;
	private const float TEMP_LINE_WIDTH = 4.0f;
	/// <summary>
	/// Length of vectrosity_array, the point buffer handed to each new VectorLine; InitCurve writes
	/// only its first two entries before MakeCurve.
	/// </summary>
	private const int SEGMENT_NUM = 15;

	/// <summary>
	/// Number of label objects created under label_canvas in InitCity and reported through
	/// LabelNum.
	/// </summary>
	private const int label_num = 80;

	/// <summary>
	/// UpdateRouteInfo and UpdateRouteInfoCityText use the larger size for gl.Language 0, 2 and 3
	/// and the smaller one for every other language.
	/// </summary>
	private const int ASCII_FONT_SIZE = 28;
	private const int UNICODE_FONT_SIZE = 25;

	private Lang lang_mgr;

	/// <summary>
	/// Colours are chosen by gl.ShowCargoRoute: 0 picks the passenger colour, 1 the cargo colour;
	/// other companies' lines use the same hues at half brightness.
	/// </summary>
	private Color USER_PASSENGER_COLOR = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	private Color USER_CARGO_COLOR = new Color(1.0f, 1.0f, 0.0f, 1.0f);
	private Color OTHER_PASSENGER_COLOR = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	private Color OTHER_CARGO_COLOR = new Color(0.5f, 0.5f, 0.0f, 1.0f);

	/// <summary>
	/// Cap on the combined user and other line count checked in InitOtherRoute; InitRoute lowers it
	/// to 2000 on devices reporting under 520 MB of system memory.
	/// </summary>
	private int LINE_TOTAL_MAX = 4000;

	private Vector3 CITY_SCALE = new Vector3(0.75f, 0.75f, 1.05f);

	private Vector3[] vectrosity_array;
	private Transform tr;
	/// <summary>
	/// Lines drawn in DRAW_ALL_ROUTE mode for the user's routes; AddUserRouteLine also appends
	/// promoted preview lines here.
	/// </summary>
	private List<VectorLine> user_route;
	private List<VectorLine> other_route;
	/// <summary>
	/// Lines for the selected city only, rebuilt by ShowCityRoute and destroyed by ClearCityRoute.
	/// </summary>
	private List<VectorLine> city_touch_route;
	private List<VectorLine> other_city_touch_route;
	/// <summary>
	/// Preview lines: index 0 joins start and end, index 1 joins end and stopover, as
	/// ShowStopOverTempRouteLine relies on.
	/// </summary>
	private List<VectorLine> temp_make_route;

	/// <summary>
	/// Indexed by city number, the same index used for gl.City and gl.AirportInfo.
	/// </summary>
	[HideInInspector]
	public GameObject[] cities;
	[HideInInspector]
	public GameObject[] labels;

	public Mesh[] dot_mesh;
	public Material[] dot_material;
	public Material[] earth_material;

	/// <summary>
	/// ShowCityInfo slides this group to the x of move point [1] when shown and move point [0] when
	/// hidden.
	/// </summary>
	public RectTransform group_city_info;
	public RectTransform[] group_city_info_move_point;

	public Image city_info_background;

	/// <summary>
	/// Index 0 marks the start city, 1 the end city and 2 the stopover city, as chosen in
	/// TouchCitySymbol.
	/// </summary>
	public RectTransform[] city_touch_mark;

	/// <summary>
	/// city_info holds country, business level and tour level; the other arrays hold one entry per
	/// airport slot 0 to 2.
	/// </summary>
	public Text[] city_info;
	public Text[] max_slot;
	public Text[] current_slot;
	public Text[] airport_level;
	public Text[] airport_code;

	public Sprite[] airport_info_background_sprite;
	public Image[] airport_info_background;
	public Image[] airport_info_level_symbol;
	public Image[] airport_info_slot_symbol;

	public Button[] airport_button;

	[HideInInspector]
	public SelectMainHub selectMainHubVC;

	/// <summary>
	/// route_info[0] is the start panel and route_info[1] the end panel; route_info[1] being active
	/// is what several handlers test to know an end city is chosen.
	/// </summary>
	public Image[] route_info;
	public Image so_route_info;
	public Text[] route_airport_code;
	public Text so_route_airport_code;
	public Text route_distance;
	public Text so_route_distance;
	public Image route_distance_background;
	public Image so_route_distance_background;
	public Text[] route_airport_city;
	public Text so_route_airport_city;
	/// <summary>
	/// Besides its text, the GameObject name of so_notice holds the notice number "1" to "4" so
	/// UpdateRouteInfoCityText can translate it again after a language change.
	/// </summary>
	public Text so_notice;
	public Sprite[] so_sprite;
	public Button so_button;

	public RectTransform make_route_group;
	public Button make_route_passenger;
	public Button make_route_cargo;

	public Button promotion_start;

	private DRAW_LINE_MODE draw_line_mode;

	private MAKE_ROUTE_MODE make_route_mode;

	/// <summary>
	/// City and airport choices of the current route being built; -1 means not chosen, and
	/// ClearCityRoute resets all six.
	/// </summary>
	private int start_route = -1;
	private int start_airport_idx = -1;
	private int end_route = -1;
	private int end_airport_idx = -1;
	private int so_route = -1;
	private int so_airport_idx = -1;

	/// <summary>
	/// past_selected_idx is the last touched city whose dot look must be restored;
	/// past_selected_airport_idx is the airport panel currently drawn as selected.
	/// </summary>
	private int past_selected_idx = -1;
	private int past_selected_airport_idx = -1;

	private REQUEST request_idx;

	/// <summary>
	/// User lines are spread over Vectrosity_canvas in blocks of 1000 and other lines over
	/// Other_Vectrosity_canvas in blocks of 1080, so that alpha can be set per canvas.
	/// </summary>
	public Canvas[] Vectrosity_canvas;
	public Canvas[] Other_Vectrosity_canvas;
	public Canvas City_Vectrosity_Canvas;
	public Canvas Other_City_Vectrosity_Canvas;
	public Canvas label_canvas;

	/// <summary>
	/// Count of full-map lines built so far; InitCurve uses it to choose the canvas block and
	/// InitRoute uses it as each line's name.
	/// </summary>
	private int user_line_count;
	private int other_line_count;

	public Transform TR { get { return tr;}}
	public Vector3 CityScale { get { return CITY_SCALE;}}
	public int LabelNum { get { return label_num;}}

	private enum REQUEST
	{
		CHECK_NEW_AIRPORT = 0
	}

	private enum LINE_CATEGORY
	{
		USER_ROUTE = 0,
		OTHER_ROUTE,
		CITY_USER_ROUTE,
		CITY_OTHER_ROUTE,
		TEMP_MAKE_ROUTE
	}

	/// <summary>
	/// The five line lists and vectrosity_array must exist before InitCity, because InitCity calls
	/// InitRoute, which adds lines through InitCurve.
	/// </summary>
	void Start()
	{
		SceneLoader.Pmgr = this;

		// Without gl, lang_mgr stays null and the notice text falls back to the literal strings in
		// OnTouchRoute and OnTouchStopOver.
		if(gl != null) {
			lang_mgr  =  new Lang("language", string.Format("gamemain_{0}",gl.Language));
		}
		else {
			lang_mgr  =  null;
		}

		user_route = new List<VectorLine>();
		other_route = new List<VectorLine>();
		city_touch_route = new List<VectorLine>();
		other_city_touch_route = new List<VectorLine>();
		temp_make_route = new List<VectorLine>();
		
		vectrosity_array = new Vector3[SEGMENT_NUM];

		tr = transform;

		ChangeEarthMaterial();
		InitCity();
	}

	/// <summary>
	/// Reads the EARTH_EMISSION preference, defaulting to 0; 0 selects earth_material[0] and any
	/// other stored value selects earth_material[1].
	/// </summary>
	public void ChangeEarthMaterial()
	{
		int data = 1;
		data = 0;
		if(PlayerPrefs.GetInt("EARTH_EMISSION", data) == 0) {
			GetComponent<Renderer>().sharedMaterial = earth_material[0];
		}
		else {
			GetComponent<Renderer>().sharedMaterial = earth_material[1];
		}
	}

	/// <summary>
	/// Builds 487 dot objects and label_num labels, places each dot on the sphere, sets its look
	/// from ownership and slot use, points the camera at the main city, then draws routes unless
	/// the scene is SelectMainHub.
	/// </summary>
	private void InitCity()
	{
		GameObject dot = (GameObject)Resources.Load("Prefabs/GameMain/dot");
		GameObject label = (GameObject)Resources.Load("Prefabs/GameMain/Text");

		// The outlines are switched off on the loaded label prefab before any copy is made, so
		// every instance made below starts with them disabled.
		if(SystemInfo.systemMemorySize < 520) {
			LabelPointer pointer = label.GetComponent<LabelPointer>();
			pointer.cityName.GetComponent<Outline>().enabled = false;
			for(int i = 0; i < pointer.airportSlot.Length; i++) {
				pointer.airportSlot[i].GetComponent<Outline>().enabled = false;
			}
		}
		
		// The loops below assume gl.City and gl.AirportInfo have at least 487 entries; without gl
		// the array stays full of nulls.
		cities = new GameObject[487];

		labels = new GameObject[label_num];
		
		for(int i = 0; i < labels.Length; i++) {
			labels[i] = (GameObject)Instantiate(label);
			labels[i].transform.SetParent(label_canvas.transform);
			labels[i].transform.localScale = new Vector3(0.0003f,0.0003f,0.0005f);
		}

		if(gl != null) {
			for(int i = 0; i < 487; i++)
			{
				cities[i] = (GameObject)Instantiate(dot);
				cities[i].name = prefab_name + i;
				Transform city_trans = cities[i].transform;
				city_trans.SetParent(tr);
				city_trans.localScale = CITY_SCALE;
				
				// The local position from MarkCitySymbol is then rotated 150 degrees about the
				// world Y axis through the origin, which shifts every city's longitude by the same
				// amount.
				city_trans.localPosition = MarkCitySymbol(i);
				city_trans.RotateAround(Vector3.zero, Vector3.up, 150.0f);
				
				// With the planet at the world origin this target is twice as far out along the
				// same ray, so the dot's forward axis points away from the centre, and the
				// Translate pulls it back 0.0025 along that axis.
				Vector3 position = city_trans.position - tr.position;
				position *= 2;
				city_trans.LookAt(position, Vector3.up);
				city_trans.Translate(0.0f,0.0f,-0.0025f,Space.Self);
				
				// Main city gets material and mesh 0, a city where the user owns any of its three
				// airports gets 2, and others keep the prefab look; when all three airports have
				// used_slot at or above total_slot the dot is tinted gl.Red.
				if(Application.loadedLevelName != "SelectMainHub") {
					if(i == gl.MainCity[0]) {
						cities[i].GetComponent<Renderer>().material = dot_material[0];
						cities[i].GetComponent<MeshFilter>().mesh = dot_mesh[0];
					}
					else if(gl.AirportInfo[i,0].own == gl.UserIDNum[0]
						|| gl.AirportInfo[i,1].own == gl.UserIDNum[0]
						|| gl.AirportInfo[i,2].own == gl.UserIDNum[0]) {
							cities[i].GetComponent<Renderer>().material = dot_material[2];
							cities[i].GetComponent<MeshFilter>().mesh = dot_mesh[2];
						}

					if(gl.AirportInfo[i, 0].total_slot <= gl.AirportInfo[i, 0].used_slot
					   && gl.AirportInfo[i, 1].total_slot <= gl.AirportInfo[i, 1].used_slot
					   && gl.AirportInfo[i, 2].total_slot <= gl.AirportInfo[i, 2].used_slot)
						cities[i].GetComponent<Renderer>().material.color = gl.Red;
				}
			}
			
			// Rotates the camera manager so its forward axis is the reverse of the main city's
			// position vector, then passes the resulting Euler angles to SetCameraRotate.
			Vector3 main_city_position = GetCityPostion(gl.MainCity[0]);

			SceneLoader.Cmgr.transform.rotation = Quaternion.LookRotation(-main_city_position);
			SceneLoader.Cmgr.SetCameraRotate(SceneLoader.Cmgr.transform.eulerAngles);
		}
		if(!Application.loadedLevelName.Equals("SelectMainHub")) {
			InitRoute();
		}
	}

	/// <summary>
	/// Converts a city's stored location, longitude in location[0] and latitude in location[1],
	/// both in radians, to a point on a sphere of the collider radius. Example with radius r:
	/// latitude 0 and longitude 0 give (-r, 0, 0); latitude pi/2 gives (0, 0, r). Returns
	/// Vector3.zero when gl is null.
	/// </summary>
	private Vector3 MarkCitySymbol(int idx)
	{
		Vector3 position;

		if(gl != null) {
			float lattitude = gl.City[idx].location[1];
			float longitude = gl.City[idx].location[0];
			
			float radius = GetComponent<SphereCollider>().radius;

			float x = -radius * Mathf.Cos(lattitude) * Mathf.Cos(longitude);
			float y = radius * Mathf.Cos(lattitude) * Mathf.Sin(longitude);
			float z = radius * Mathf.Sin(lattitude);
			
			position = new Vector3(x, y, z);
		}
		else {
			position = Vector3.zero;
		}

		return position;

	}

	/// <summary>
	/// Draws the full-map lines: the user's own routes for the current company, then other
	/// companies' routes when gl.ShowOtherRoute is set, and applies canvas visibility through
	/// SetVisibleCurve.
	/// </summary>
	private void InitRoute()
	{
		// Vectrosity needs this camera set before Draw3D is called on any line.
		VectorLine.SetCamera3D(Camera.main);


		if(SystemInfo.systemMemorySize < 520) {
			LINE_TOTAL_MAX = 2000;
		}

		if(gl != null) {
			// ShowCargoRoute 0 draws passenger routes, 1 draws cargo routes, and 2 or more draws
			// no lines at all.
			if(gl.ShowCargoRoute >= 2) {
				return;
			}

			for(int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++) {
				// User lines stop at 2000 here no matter what LINE_TOTAL_MAX is.
				if(user_line_count >= 2000) {
					break;
				}

				Color line_color = Color.black;
				
				if(gl.ShowCargoRoute == 0) {
					line_color = USER_PASSENGER_COLOR;
				}
				else if(gl.ShowCargoRoute == 1) {
					line_color = USER_CARGO_COLOR;
				}

				// Only routes whose classify equals the shown category and whose cs is not 1
				// become lines; the name tag is the running line count.
				if(gl.Route[gl.CompanyIndex, i].classify == gl.ShowCargoRoute
				   && gl.Route[gl.CompanyIndex,i].cs != 1)
					InitCurve(vectrosity_array, user_route, line_color, 
					          gl.Route[gl.CompanyIndex,i].city[0], gl.Route[gl.CompanyIndex,i].city[1],
					          user_line_count.ToString(),null,LINE_CATEGORY.USER_ROUTE);
			}

			if(gl.ShowOtherRoute) {
				InitOtherRoute(vectrosity_array, LINE_TOTAL_MAX);
			}
		}

		// Each line has been reparented onto this object's canvases by InitCurve, so Vectrosity's
		// default canvas objects are destroyed; the same step follows every batch of drawing in
		// this class.
		Destroy(VectorLine.canvas.gameObject);
		Destroy(VectorLine.canvas3D.gameObject);

		// In DRAW_ALL_ROUTE mode SetVisibleCurve only builds other lines again when other_route is
		// still empty, so a normal start does not draw them twice.
		SetVisibleCurve();
	}

	/// <summary>
	/// Visits each unordered city pair i &lt; j once, 486 * 487 / 2 = 118341 pairs, and draws a
	/// line for any pair where gl.RouteSum has a company count above zero in the shown category.
	/// Both loops end once user and other lines together reach line_total_max.
	/// </summary>
	private void InitOtherRoute(Vector3[] curve_points, int line_total_max)
	{
		for(int i = 0; i < 486; i++) {
			for(int j = i+1; j < 487; j++) {

				Color line_color = Color.black;

				if(gl.ShowCargoRoute == 0) {
					line_color = OTHER_PASSENGER_COLOR;
				}
				else if(gl.ShowCargoRoute == 1) {
					line_color = OTHER_CARGO_COLOR;
				}
				else if(gl.ShowCargoRoute == 2) {
					break;
				}

				if(gl.RouteSum[gl.CompanyIndex,i,j].company_num[gl.ShowCargoRoute] > 0)
					InitCurve(curve_points, other_route, line_color,
					          i, j, other_line_count.ToString(), null, LINE_CATEGORY.OTHER_ROUTE);

				if((other_line_count + user_line_count) >= line_total_max)
					break;
			}
			if((other_line_count + user_line_count) >= line_total_max)
				break;
		}
	}

	/// <summary>
	/// Builds one curved line between two city dots, colours it, draws it in 3D and parents it to
	/// the canvas for its category.
	/// </summary>
	private void InitCurve(Vector3[] point_vector, List<VectorLine> line, Color line_color,
	                       int index_0, int index_1, string name_tag, Material line_mat, LINE_CATEGORY line_category)
	{
		// Each endpoint is read after moving the dot 0.01 along its own forward axis, outward from
		// the sphere, and the dot is moved straight back, so lines sit above the dots without
		// moving them.
		cities[index_0].transform.Translate(0.0f, 0.0f, 0.01f, Space.Self);
		point_vector[0] = cities[index_0].transform.position;
		cities[index_0].transform.Translate(0.0f, 0.0f, -0.01f, Space.Self);

		cities[index_1].transform.Translate(0.0f, 0.0f, 0.01f, Space.Self);
		point_vector[1] = cities[index_1].transform.position;
		cities[index_1].transform.Translate(0.0f, 0.0f, -0.01f, Space.Self);

		float line_width;

		if(line_category == LINE_CATEGORY.TEMP_MAKE_ROUTE) {
			line_width = TEMP_LINE_WIDTH;
		}
		else if(line_category == LINE_CATEGORY.CITY_USER_ROUTE || line_category == LINE_CATEGORY.USER_ROUTE) {
			line_width = USER_LINE_WIDTH;
		}
		else {
			line_width = OTHER_LINE_WIDTH;
		}

		line.Add(new VectorLine(name_tag, point_vector, line_mat, line_width,LineType.Continuous));

		// Control point distance grows with the angle between the cities. With radius r: angle 0
		// gives 3r * (1.7 - 0.7) = 3r; angle 180 degrees gives cos(pi / 2.1) about 0.075, so 3r *
		// (1.7 - 0.052), about 4.94r. 0.01745329 turns degrees into radians.
		float radius_dis = 3.0f * GetComponent<SphereCollider>().radius;
		float angle = Vector3.Angle(point_vector[0], point_vector[1]);
		float approx_distance = (1.7f * radius_dis) - (0.7f * radius_dis * Mathf.Cos((angle * 0.01745329f) / 2.1f));

		Vector3 pos0 = point_vector[0] - tr.position;
		Vector3 pos1 = point_vector[1] - tr.position;

		// Each endpoint direction is turned a third of the angle toward the other around the
		// normal of their plane; the distance test picks the sign that moves pos0 toward pos1. For
		// cities 90 degrees apart the two control directions sit 30 and 60 degrees along the arc.
		Vector3 cross = Vector3.Cross(pos0, pos1);
		if(Vector3.Distance(Quaternion.AngleAxis(angle/3.0f, cross) * pos0, pos1) < Vector3.Distance(Quaternion.AngleAxis(-angle/3.0f, cross) * pos0, pos1)) {
			pos0 = Quaternion.AngleAxis(angle/3.0f, cross) * pos0;
			pos1 = Quaternion.AngleAxis(-angle/3.0f, cross) * pos1;
		}
		else {
			pos0 = Quaternion.AngleAxis(-angle/3.0f, cross) * pos0;
			pos1 = Quaternion.AngleAxis(angle/3.0f, cross) * pos1;
		}
		
		pos0.Normalize();
		pos1.Normalize();

		// MakeCurve takes the control points as positions, so the normalised directions are scaled
		// to approx_distance from the world origin, lifting the arc above the surface.
		line[line.Count-1].SetColor(line_color);
		line[line.Count-1].MakeCurve(point_vector[0], approx_distance*pos0, point_vector[1], approx_distance*pos1);
		line[line.Count-1].Draw3D();

		int partition_num = 1000;
		int other_partition_num = 1080;

		switch(line_category) {
		case LINE_CATEGORY.USER_ROUTE :
			if(user_line_count/partition_num < Vectrosity_canvas.Length) {
				line[line.Count-1].rectTransform.SetParent(Vectrosity_canvas[user_line_count/partition_num].transform);
			}
			user_line_count += 1;
			break;
		case LINE_CATEGORY.OTHER_ROUTE :
			if(other_line_count/other_partition_num < Other_Vectrosity_canvas.Length) {
				line[line.Count-1].rectTransform.SetParent(Other_Vectrosity_canvas[other_line_count/other_partition_num].transform);
			}
			other_line_count += 1;
			break;
		case LINE_CATEGORY.CITY_USER_ROUTE :
			line[line.Count-1].rectTransform.SetParent(City_Vectrosity_Canvas.transform);
			break;
		case LINE_CATEGORY.CITY_OTHER_ROUTE :
			line[line.Count-1].rectTransform.SetParent(Other_City_Vectrosity_Canvas.transform);
			break;
		// TEMP_MAKE_ROUTE falls here, so preview lines share the city canvas.
		default :
			line[line.Count-1].rectTransform.SetParent(City_Vectrosity_Canvas.transform);
			break;
		}


		
	}

	/// <summary>
	/// Destroys every full-map and city line, resets both counters so the canvas blocks start again
	/// at 0, and rebuilds through InitRoute. Preview lines in temp_make_route are left alone.
	/// </summary>
	public void ReDrawCurve()
	{
		for(int i = 0; i < user_route.Count; i++) {
			Destroy(user_route[i].rectTransform.gameObject);
		}

		user_route.Clear();

		for(int i = 0; i < other_route.Count; i++) {
			Destroy(other_route[i].rectTransform.gameObject);
		}

		other_route.Clear();

		for(int i = 0; i < city_touch_route.Count; i++) {
			Destroy(city_touch_route[i].rectTransform.gameObject);
		}

		city_touch_route.Clear();

		for(int i = 0; i < other_city_touch_route.Count; i++) {
			Destroy(other_city_touch_route[i].rectTransform.gameObject);
		}
		
		other_city_touch_route.Clear();

		user_line_count = 0;
		other_line_count = 0;

		InitRoute();

		// In city mode the city lines are rebuilt for the city the selection is anchored on:
		// gl.SelectedCity with no start chosen, the start city in normal mode, or the end city in
		// stopover mode, matching OnTouchStopOver.
		if(draw_line_mode == DRAW_LINE_MODE.DRAW_SELECTED_CITY_ROUTE) {
			if(start_route == -1) {
				ShowCityRoute(gl.SelectedCity);
			}
			else {
				if(make_route_mode == MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE) {
					ShowCityRoute(start_route);
				}
				else {
					ShowCityRoute(end_route);
				}
			}
		}

	}

	/// <summary>
	/// Sets every list back to its category width and redraws in 3D; lines moved from
	/// temp_make_route by AddUserRouteLine get the user width here.
	/// </summary>
	public void ReDrawWidth()
	{
		for(int i = 0; i < user_route.Count; i++) {
			user_route[i].SetWidth(USER_LINE_WIDTH);
			user_route[i].Draw3D();
		}

		for(int i = 0; i < other_route.Count; i++) {
			other_route[i].SetWidth(OTHER_LINE_WIDTH);
			other_route[i].Draw3D();
		}

		for(int i = 0; i < city_touch_route.Count; i++) {
			city_touch_route[i].SetWidth(USER_LINE_WIDTH);
			city_touch_route[i].Draw3D();
		}

		for(int i = 0; i < other_city_touch_route.Count; i++) {
			other_city_touch_route[i].SetWidth(OTHER_LINE_WIDTH);
			other_city_touch_route[i].Draw3D();
		}

		for(int i = 0; i < temp_make_route.Count; i++) {
			temp_make_route[i].SetWidth(TEMP_LINE_WIDTH);
			temp_make_route[i].Draw3D();
		}
	}

	/// <summary>
	/// In DRAW_ALL_ROUTE mode other-company lines are built on demand and shown, or destroyed with
	/// their counter reset and hidden. In city mode only the other-city canvas alpha follows
	/// gl.ShowOtherRoute. User canvases are not touched here.
	/// </summary>
	public void SetVisibleCurve()
	{
		if(gl == null) {
			return;
		}

		switch(draw_line_mode) {
		case DRAW_LINE_MODE.DRAW_ALL_ROUTE :
			if(gl.ShowOtherRoute) {
				if(other_route.Count == 0) {
					InitOtherRoute(vectrosity_array, LINE_TOTAL_MAX);
				}

				for(int i = 0; i < Other_Vectrosity_canvas.Length; i++) {
					Other_Vectrosity_canvas[i].GetComponent<CanvasGroup>().alpha = 1.0f;
				}
			}
			else {
				if(other_route.Count > 0) {
					for(int i = 0; i < other_route.Count; i++) {
						Destroy(other_route[i].rectTransform.gameObject);
					}
					other_route.Clear();
					other_line_count = 0;
				}
				for(int i = 0; i < Other_Vectrosity_canvas.Length; i++) {
					Other_Vectrosity_canvas[i].GetComponent<CanvasGroup>().alpha = 0.0f;
				}
			}

			Destroy(VectorLine.canvas.gameObject);
			Destroy(VectorLine.canvas3D.gameObject);

			break;
		case DRAW_LINE_MODE.DRAW_SELECTED_CITY_ROUTE :
			if(gl.ShowOtherRoute) {
				Other_City_Vectrosity_Canvas.GetComponent<CanvasGroup>().alpha = 1.0f;
			}
			else {
				Other_City_Vectrosity_Canvas.GetComponent<CanvasGroup>().alpha = 0.0f;
			}
			break;
		default :
			break;
		}


	}

	/// <summary>
	/// Returns the world position of a city dot; an index at or past cities.Length is logged before
	/// the array access.
	/// </summary>
	public Vector3 GetCityPostion(int idx)
	{
		if(idx >= cities.Length) {
			Debug.LogError("Out of Bounds Index in GetCityPosition(), Planetmanger.cs");
		}

		return cities[idx].transform.position;
	}

	/// <summary>
	/// gl.CityInfoOn is set before the tween and is what OnTouchAirportInfoPanel, OnTouchAirport
	/// and TouchCitySymbol check to know the panel is open. The panel moves in world x over 0.2
	/// seconds with linear easing.
	/// </summary>
	private void ShowCityInfo(bool visible)
	{
		gl.CityInfoOn = visible;
		
		float move_to_point;

		if(gl.CityInfoOn) {
			move_to_point = group_city_info_move_point[1].position.x;
		}
		else {
			move_to_point = group_city_info_move_point[0].position.x;
		}

		iTween.MoveTo(group_city_info.gameObject, iTween.Hash("x",move_to_point, "time",0.2f,"easetype","Linear", "islocal",false));
	}

	/// <summary>
	/// Does nothing until selectMainHubVC is assigned.
	/// </summary>
	public void TouchCitySymbolInSelectMainHubScene(int idx)
	{
		if(selectMainHubVC == null) {
			return;
		}

		selectMainHubVC.touchCity(idx);
	}

	/// <summary>
	/// A repeated touch on the same city is ignored; otherwise the previous dot goes back to
	/// material and mesh 1 and the new one gets 3.
	/// </summary>
	public void SelectCityInSelectMainHubScene(int idx)
	{
		if(past_selected_idx == idx) {
			return;
		}

		if(past_selected_idx >= 0) {
			cities[past_selected_idx].GetComponent<Renderer>().material = dot_material[1];
			cities[past_selected_idx].GetComponent<MeshFilter>().mesh = dot_mesh[1];
		}

		past_selected_idx = idx;
		
		cities[idx].GetComponent<Renderer>().material = dot_material[3];
		cities[idx].GetComponent<MeshFilter>().mesh = dot_mesh[3];
	}

	/// <summary>
	/// Main handler for touching a dot outside the hub scene. It records gl.SelectedCity, fills the
	/// info panel, places the right touch mark, then either starts a route, sets its end, or adds a
	/// stopover, and finally opens or closes the panel.
	/// </summary>
	public void TouchCitySymbol(int idx)
	{
		if(gl == null) {
			return;
		}

		// In stopover mode the start city cannot be picked again as a stopover.
		if(make_route_mode == MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE && start_route == idx) {
			return;
		}

		gl.SelectedCity = idx;

		UpdateCityInfo(idx);

		// Mark 2 in stopover mode, mark 1 once a start exists, mark 0 for the first city.
		int touch_mark_idx = 0;
		
		if(make_route_mode == MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE) {
			touch_mark_idx = 2;
		}
		else if(start_route > -1) {
			touch_mark_idx = 1;
		}
		else {
			touch_mark_idx = 0;
		}

		city_touch_mark[touch_mark_idx].gameObject.SetActive(true);
		city_touch_mark[touch_mark_idx].position = cities[idx].transform.position;
		SetSpriteRotation(city_touch_mark[touch_mark_idx],idx);
		// The mark gets the dot's position and rotation flipped 180 degrees about Y, then moves
		// 0.0026 back along its own z, slightly more than the 0.0025 applied to the dot.
		city_touch_mark[touch_mark_idx].Translate(0.0f,0.0f,-0.0026f,Space.Self);

		switch(make_route_mode) {
		case MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE :
			// In stopover mode the method returns here in both branches, so the panel toggling and
			// city line redraw at the end never run for stopover touches.
			if(end_route == -1) {
				return;
			}
			SetEndRoute(idx);
			past_selected_idx = gl.SelectedCity;
			return;
		case MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE :
			// First touch: the previous dot is restored, this one highlighted, and GetAirportIndex
			// picks the default airport that OnTouchRoute then selects as the start.
			if(start_route < 0) {
				if(past_selected_idx >= 0) {
					RestoreColor(past_selected_idx);
				}

				cities[idx].GetComponent<Renderer>().material = dot_material[3];
				cities[idx].GetComponent<MeshFilter>().mesh = dot_mesh[3];

				int start_airport_city = 0;
				
				start_airport_city = GetAirportIndex(idx);
				
				OnTouchRoute(start_airport_city);

				if(gl.TutorialOn && gl.TutorialIdx == 15) {
					SceneLoader.tutorialMgr.Next();
				}
			}
			else {

				// A start already exists, so this touch sets the end city, or clears the end when
				// it is the start city again.
				SetEndRoute(idx);
				
				if(gl.TutorialOn && gl.TutorialIdx == 16) {
					SceneLoader.tutorialMgr.Next();
				}
			}
			break;
		default:
			break;
		}

		// Touching the same city again while the panel is open and no end is chosen closes the
		// selection: dot look restored, mark hidden, panel slid out, city lines and selections
		// cleared by ClearCityRoute.
		if(past_selected_idx == idx && gl.CityInfoOn) {
			if(!route_info[1].gameObject.activeSelf && !gl.TutorialOn) {
				RestoreColor(idx);
				city_touch_mark[0].gameObject.SetActive(false);
				ShowCityInfo(false);
				ClearCityRoute();
				ClearRouteInfo(0);
			}
		}
		else {
			// Once an end city is chosen the city lines stay on the start city instead of moving
			// to the newly touched one.
			if(!route_info[1].gameObject.activeSelf) {
				ShowCityRoute(idx);
			}

			ShowCityInfo(true);
		}

		past_selected_idx = gl.SelectedCity;
	}

	/// <summary>
	/// Gives a UI mark the dot's rotation, turned 180 degrees about its own Y so it faces the other
	/// way.
	/// </summary>
	private void SetSpriteRotation(RectTransform rt, int idx)
	{
		rt.rotation = cities[idx].transform.rotation;
		rt.Rotate(0.0f,180.0f,0.0f,Space.Self);
	}

	/// <summary>
	/// Fills the city panel for city idx. Airport slots are filled from 0 upward; the first slot
	/// with a negative level, or any slot when the city has exist 0, is shown as empty, slots after
	/// it are hidden and the loop stops. Example: levels 2 and -1 show slot 0 at level 3, slot 1 as
	/// under construction, and slot 2 hidden.
	/// </summary>
	public void UpdateCityInfo(int idx)
	{
		VisibleAirportInfo(true, 0);
		promotion_start.gameObject.SetActive(false);

		city_info[0].text = gl.CountryName[gl.City[idx].country];
		city_info[1].text = gl.City[idx].busi_level.ToString();
		city_info[2].text = gl.City[idx].tour_level.ToString();

		// One SpriteState is reused for all slots; at end of turn its sprites are not set, but
		// that slot's button is hidden.
		SpriteState ss;

		ss = new SpriteState();

		for(int i = 0; i < 3; i++) {
			if(gl.AirportInfo[idx,i].level < 0 || gl.City[idx].exist == 0) {
				airport_info_background[i].sprite = airport_info_background_sprite[0];
				airport_info_slot_symbol[i].enabled = false;
				airport_info_level_symbol[i].enabled = false;
				// Level -1 or -2 shows the construction text; any other negative level, or an
				// existing-city flag of 0, shows the no-airport text.
				if(gl.AirportInfo[idx,i].level == -1 || gl.AirportInfo[idx,i].level == -2) {
					airport_code[i].text = "\nUnder\nConstruction";
				}
				else {
					airport_code[i].text = "\nNo Airport";
				}
				airport_level[i].text = string.Empty;
				current_slot[i].text = string.Empty;
				max_slot[i].text = string.Empty;
				
				if(!gl.IsEndTurn) {
					ss.highlightedSprite = Resources.Load<Sprite>("Sprite/GameMain/bt_airportnew");
					ss.pressedSprite = Resources.Load<Sprite>("Sprite/GameMain/bt_airportnew_dn");
				}
				else {
					airport_button[i].gameObject.SetActive(false);
				}

				airport_button[i].spriteState = ss;
				airport_button[i].image.sprite = Resources.Load<Sprite>("Sprite/GameMain/bt_airportnew");

				if(i < 2) 
					VisibleAirportInfo(false, i+1);
				break;
			}

			airport_info_background[i].sprite = airport_info_background_sprite[1];
			airport_info_slot_symbol[i].enabled = true;
			airport_info_level_symbol[i].enabled = true;
			airport_info_slot_symbol[i].color = Color.blue;

			airport_code[i].text = gl.AirportInfo[idx,i].code;
			// Levels are stored from 0, so a stored 0 displays as 1.
			airport_level[i].text = (gl.AirportInfo[idx,i].level+1).ToString();
			max_slot[i].text = string.Format("/ {0}", gl.AirportInfo[idx,i].total_slot);
			current_slot[i].text = gl.AirportInfo[idx,i].used_slot.ToString();
			
			if(!gl.IsEndTurn) {
				ss.highlightedSprite = Resources.Load<Sprite>("Sprite/GameMain/bt_airportgo");
				ss.pressedSprite = Resources.Load<Sprite>("Sprite/GameMain/bt_airportgo_dn");
			}
			else {
				airport_button[i].gameObject.SetActive(false);
			}

			airport_button[i].spriteState = ss;
			airport_button[i].image.sprite = Resources.Load<Sprite>("Sprite/GameMain/bt_airportgo");

			// The promotion button turns on at most once per call: when any shown airport has
			// user-used slots, no running promotion, at least 24 turns since its last promotion
			// start, fewer than 2 promoted cities, a card available, and neither tutorial nor end
			// of turn.
			if(!promotion_start.gameObject.activeSelf && !gl.TutorialOn 
			   && gl.PromotionCard > 0 
			   && gl.UserAirport[idx,i].used_slot > 0
			   && gl.UserAirport[idx,i].promotion == 0
			   && gl.TurnNum - gl.UserAirport[idx,i].promotion_start_turn >= 24 
			   && gl.PromotionCityNum < 2 
			   && !gl.IsEndTurn)
				promotion_start.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Handles a touch on one of the three airport panels and makes that airport the start, end or
	/// stopover airport, depending on mode and on which cities are chosen. The touched panel gets
	/// sprite 2 and a white slot symbol; the previous one goes back to sprite 1 and blue.
	/// </summary>
	public void OnTouchAirportInfoPanel(int airport_idx)
	{
		if(gl == null) {
			return;
		}

		// Tutorial steps up to 15 ignore panel touches, as does a closed panel.
		if(gl.TutorialOn && gl.TutorialIdx <= 15) {
			return;
		}

		if(gl.CityInfoOn == false){
			return;
		}

		gl.PlaySound_ClickButton();

		switch(make_route_mode) {
		case MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE :
			// Stopover mode needs a stopover city first; panels for cities without a usable
			// airport are ignored.
			if(so_route == -1) {
				break;
			}

			if(gl.AirportInfo[so_route,airport_idx].level >= 0 && gl.City[so_route].exist == 1) {
				airport_info_background[airport_idx].sprite = airport_info_background_sprite[2];
				airport_info_slot_symbol[airport_idx].color = Color.white;

				if(past_selected_airport_idx >= 0  && past_selected_airport_idx != airport_idx) {
					airport_info_background[past_selected_airport_idx].sprite = airport_info_background_sprite[1];
					airport_info_slot_symbol[past_selected_airport_idx].color = Color.blue;

				}

				so_airport_idx = airport_idx;
				past_selected_airport_idx = airport_idx;
				UpdateRouteInfo(2,so_route,so_airport_idx);
				VisibleMakeRouteGroup(true, so_airport_idx);
			}

			break;
		case MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE :
			if(end_route == -1) {
				if(route_info[1].gameObject.activeSelf) {
					Debug.LogError("End Route is -1 but route info background is visible");
				}

				// Without a start city, the currently selected city becomes the start here.
				if(start_route == -1) {
					start_route = gl.SelectedCity;
				}

				if(gl.AirportInfo[start_route,airport_idx].level >= 0 && gl.City[start_route].exist == 1) {
					airport_info_background[airport_idx].sprite = airport_info_background_sprite[2];
					airport_info_slot_symbol[airport_idx].color = Color.white;
					
					if(past_selected_airport_idx >= 0 && past_selected_airport_idx != airport_idx) {
						airport_info_background[past_selected_airport_idx].sprite = airport_info_background_sprite[1];
						airport_info_slot_symbol[past_selected_airport_idx].color = Color.blue;
					}

					start_airport_idx = airport_idx;
					past_selected_airport_idx = airport_idx;
					UpdateRouteInfo(0,start_route,start_airport_idx);
				}
			}
			else if(end_route >= 0){
				if(start_route == -1) {
					Debug.LogError("End Route is selected but start route num is -1");
				}

				// End airport selection also moves the route button group next to the chosen
				// panel.
				if(gl.AirportInfo[end_route,airport_idx].level >= 0 && gl.City[end_route].exist == 1) {
					airport_info_background[airport_idx].sprite = airport_info_background_sprite[2];
					airport_info_slot_symbol[airport_idx].color = Color.white;

					if(past_selected_airport_idx >= 0 && past_selected_airport_idx != airport_idx) {
						airport_info_background[past_selected_airport_idx].sprite = airport_info_background_sprite[1];
						airport_info_slot_symbol[past_selected_airport_idx].color = Color.blue;
					}

					end_airport_idx = airport_idx;
					past_selected_airport_idx = airport_idx;
					UpdateRouteInfo(1,end_route,end_airport_idx);
					VisibleMakeRouteGroup(true, end_airport_idx);
				}
			}
			break;
		default:
			break;
		}

	}

	/// <summary>
	/// Applies the default airport index chosen by GetAirportIndex. -1 means no usable airport: in
	/// stopover mode it shows notice 3 and disables the passenger button, and in normal mode
	/// nothing happens. -2 is treated as airport 0.
	/// </summary>
	private void OnTouchRoute(int airport_idx)
	{
		if(gl.SelectedCity == -1) {
			return;
		}
		
		if(airport_idx == -1) {
			if(make_route_mode == MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE) {
				if(lang_mgr != null) {
					so_notice.text = lang_mgr.getString("so_notice3");
				}
				else {	
					so_notice.text = "올바른 경유항로가 아닙니다.";
				}
				
				so_notice.name = "3";
				
				VisibleSoRouteGroup(false);
			}
			return;
		}

		switch(make_route_mode) {
		case MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE :
			if(end_route == -1) {
				break;
			}
			if(airport_idx == -2) {
				airport_idx = 0;
			}
			so_airport_idx = airport_idx;
			past_selected_airport_idx = airport_idx;
			airport_info_background[airport_idx].sprite = airport_info_background_sprite[2];
			airport_info_slot_symbol[airport_idx].color = Color.white;

			// Stopover rules, in order: the start-to-end and end-to-stopover legs must sum above
			// 13000; the start-to-stopover distance must exceed both legs and the last leg must be
			// at least 150; and start-to-stopover must exceed 10000. Example: legs 8000 and 6000
			// sum to 14000, and start-to-stopover 11000 passes both further tests, so the
			// passenger button is enabled.
			int start_end_distance = GetDistance(start_route,end_route);
			int end_so_distance = GetDistance(end_route, so_route);
			int start_so_distance = GetDistance(start_route, so_route);

			VisibleMakeRouteGroup(true, so_airport_idx);

			if(start_end_distance + end_so_distance <= 13000) {
				string min_value = string.Empty;

				if(gl.DistanceUnits == 0) {
					// 13000 km * 0.6213712 is about 8078 miles, the same limit shown in the other
					// unit.
					min_value = "Min : 13000km";
				}
				else {
					min_value = "Min : 8078mile";
				}
				if(lang_mgr != null) {
					so_notice.text = string.Format("{0} ({1})", lang_mgr.getString("so_notice2"), min_value);
				}
				else {
					so_notice.text = string.Format("비행거리의 총합이 작습니다. ({0})", min_value);
				}

				so_notice.name = "2";

				VisibleSoRouteGroup(false);
			}
			else if(start_so_distance <= start_end_distance 
			        || start_so_distance <= end_so_distance 
			        || GetDistance(end_route, so_route) < 150) {
				if(lang_mgr != null) {
					so_notice.text = lang_mgr.getString("so_notice3");
				}
				else {	
					so_notice.text = "올바른 경유항로가 아닙니다.";
				}

				so_notice.name = "3";
				
				VisibleSoRouteGroup(false);
			}
			else if(start_so_distance <= 10000) {
				string min_value = string.Empty;

				if(gl.DistanceUnits == 0) {
					min_value = "Min : 10000km";
				}
				else {
					// 10000 km * 0.6213712 is about 6214 miles.
					min_value = "Min : 6214mile";
				}

				if(lang_mgr != null) {
					so_notice.text = string.Format("{0} ({1})", lang_mgr.getString("so_notice4"), min_value);
				}
				else {
					so_notice.text = string.Format("첫 도시~끝 도시간 직선거리가 짧습니다. ({0})",min_value);
				}

				so_notice.name = "4";

				VisibleSoRouteGroup(false);
			}
			else {
				so_notice.text = string.Empty;
				// A non-numeric name makes UpdateRouteInfoCityText clear the notice instead of
				// translating it.
				so_notice.name = "Airport StopOver Notice";

				
				VisibleSoRouteGroup(true);
			}
			break;
		case MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE :
			if(end_route == -1) {
				// With no end chosen, the touched city becomes the start with its default airport;
				// if it already is the start, the start panel is cleared.
				if(start_route == gl.SelectedCity) {
					ClearRouteInfo(0);
					break;
				}

				start_route = gl.SelectedCity;
				
				if(airport_idx == -2) {
					airport_idx = 0;
				}
				// 맵의 공항 패널 눌린거 표시
				start_airport_idx = airport_idx;
				past_selected_airport_idx = airport_idx;
				airport_info_background[airport_idx].sprite = airport_info_background_sprite[2];
				airport_info_slot_symbol[airport_idx].color = Color.white;
				UpdateRouteInfo(0,start_route,start_airport_idx);
			}
			else if(end_route >= 0){

				// With an end chosen, the default airport becomes the end airport and the route
				// buttons appear next to it.
				if(airport_idx == -2) {
					airport_idx = 0;
				}

				end_airport_idx = airport_idx;
				past_selected_airport_idx = airport_idx;
				airport_info_background[airport_idx].sprite = airport_info_background_sprite[2];
				airport_info_slot_symbol[airport_idx].color = Color.white;

				VisibleMakeRouteGroup(true, end_airport_idx);
			}
			break;
		default:
			break;
		}

	}

	/// <summary>
	/// Copies the chosen cities and airports into gl and opens either the route creation view or,
	/// when the same route already exists, the existing route view or a message. A user route count
	/// of 4000 or more blocks this with message 74, and cities closer than 150 give message 61.
	/// </summary>
	public void OnTouchReadyToMakeRoute(int isCargo)
	{
		if(gl == null) {
			return;
		}

		if(gl.RouteNum[0] >= 4000) {
			showMessageBox(2,74);
			return;
		}

		switch(make_route_mode) {
		case MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE :
			// Stopover routes need all six selections and are always created as classify 0.
			if(start_route == -1 || end_route == -1 || start_airport_idx == -1 || end_airport_idx == -1 || so_route == -1 || so_airport_idx == -1) {
				break;
			}

			if(GetDistance(end_route, so_route) < 150) {
				showMessageBox(2,61);
				break;
			}

			gl.PlaySound_OpeningPage();
			gl.CityForRoute[0] = start_route;
			gl.CityForRoute[1] = end_route;
			gl.CityForRoute[2] = so_route;
			
			gl.AirportForRoute[0] = start_airport_idx;
			gl.AirportForRoute[1] = end_airport_idx;
			gl.AirportForRoute[2] = so_airport_idx;
			gl.IsCargo = 0;
			gl.MakeRouteIdx = 0;

			// Per route, a counter gets 1 when its cities match the pair in either order and 1
			// more when its classify equals gl.IsCargo, so 2 means the same pair of the same kind.
			// Example: an existing passenger route A to B and a new passenger request B to A give
			// 1 + 1 = 2.
			int start_end_city_num = 0;
			int end_so_city_num = 0;

			for(int i = 0; i < gl.RouteNum[0]; i++) {
				start_end_city_num = 0;
				end_so_city_num = 0;
				
				if(gl.CityForRoute[0] == gl.Route[0,i].city[0]
				   && gl.CityForRoute[1] == gl.Route[0,i].city[1]) {
					start_end_city_num++;
				}
				if(gl.CityForRoute[1] == gl.Route[0,i].city[0]
				   && gl.CityForRoute[0] == gl.Route[0,i].city[1]) {
					start_end_city_num++;
				}
				if(start_end_city_num > 0 
				   && gl.IsCargo  == gl.Route[0,i].classify)
					start_end_city_num++;
				
				if(gl.CityForRoute[1] == gl.Route[0,i].city[0]
				   && gl.CityForRoute[2] == gl.Route[0,i].city[1]) {
					end_so_city_num++;
				}
				if(gl.CityForRoute[2] == gl.Route[0,i].city[0]
				   && gl.CityForRoute[1] == gl.Route[0,i].city[1]) {
					end_so_city_num++;
				}
				if(end_so_city_num > 0 
				   && gl.IsCargo  == gl.Route[0,i].classify)
					end_so_city_num++;
				
				if(start_end_city_num >= 2 || end_so_city_num >= 2) {
					break;
				}
			}
			
			// If either leg of the stopover already exists as such a route, message 187 is shown
			// instead of opening the stopover view.
			if(start_end_city_num >= 2 || end_so_city_num >= 2) {
				gl.IsMapView = false;
				
				gl.IsRouteDetailFromGameMain = true;
				showMessageBox(2, 187);
			}
			else {
				gl.IsMapView = false;
				gl.IsNewRoute = true;

				Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/MakeRouteStopOverVC"));
			}
			break;
		case MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE :	
			if(start_route == -1 || end_route == -1 || start_airport_idx == -1 || end_airport_idx == -1) {
				break;
			}

			if(GetDistance(start_route, end_route) < 150) {
				showMessageBox(2,61);
				break;
			}

			gl.PlaySound_OpeningPage();
			gl.CityForRoute[0] = start_route;
			gl.CityForRoute[1] = end_route;
			// -1 in slot 2 of both arrays marks a route with no stopover.
			gl.CityForRoute[2] = -1;
			
			gl.AirportForRoute[0] = start_airport_idx;
			gl.AirportForRoute[1] = end_airport_idx;
			gl.AirportForRoute[2] = -1;
			gl.IsCargo = isCargo;
			
			int start_end_city_num2 = 0;

			for(int i = 0; i < gl.RouteNum[0]; i++) {
				start_end_city_num2 = 0;
				
				if(gl.CityForRoute[0] == gl.Route[0,i].city[0]
				   && gl.CityForRoute[1] == gl.Route[0,i].city[1]) {
					start_end_city_num2++;
				}
				if(gl.CityForRoute[1] == gl.Route[0,i].city[0]
				   && gl.CityForRoute[0] == gl.Route[0,i].city[1]) {
					start_end_city_num2++;
				}
				if(start_end_city_num2 > 0 
				   && gl.IsCargo  == gl.Route[0,i].classify) {
					start_end_city_num2++;
				}
				
				// The matching route index is stored in gl.SelectedRoute so RouteManagementVC
				// opens on it.
				if(start_end_city_num2 == 2) {
					gl.SelectedRoute = i;
					break;
				}
			}
			
			if(start_end_city_num2 == 2) {
				gl.IsMapView = false;
				
				gl.IsRouteDetailFromAllianceMail = false;
				gl.IsRouteDetailFromPlaneDetail = false;
				gl.IsRouteDetailFromGameMain = true;
				GameObject instance = (GameObject)Instantiate(Resources.Load("SubView/MakeRoute/RouteManagementVC"));
				instance.transform.SetParent(SceneLoader.GameMainScene.transform);
			}
			else {
				gl.IsMapView = false;
				gl.IsNewRoute = true;
				
				Instantiate(Resources.Load("SubView/MakeRoute/MakeRouteVC"));

				if(gl.TutorialOn && gl.TutorialIdx == 17) {
					SceneLoader.tutorialMgr.Next();
				}
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Stopover mode: a city other than the end becomes the stopover, with recolour, default
	/// airport, end-to-stopover preview, panel text and validation through OnTouchRoute; the end
	/// city again clears the stopover. Normal mode does the same for the end city relative to the
	/// start, and touching the start again clears the end.
	/// </summary>
	private void SetEndRoute(int idx)
	{
		switch(make_route_mode) {
		case MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE :
			if(start_route == idx) {
				break;
			}
			if(end_route != idx) {
				ChangeCitySymbolColor(end_route, idx);
				
				so_route = idx;

				so_airport_idx = GetAirportIndex(so_route);
				
				ShowStopOverTempRouteLine(true);
				
				UpdateRouteInfo(2,so_route,so_airport_idx);
				OnTouchRoute(so_airport_idx);

				// A stopover city with no usable airport hides the route buttons and disables the
				// passenger button.
				if(so_airport_idx == -1) {
					VisibleMakeRouteGroup(false, 0);
					VisibleSoRouteGroup(false);
				}
			}
			else {
				so_route = -1;
				so_airport_idx = -1;
				VisibleMakeRouteGroup(true, end_airport_idx);
				VisibleSoRouteGroup(false);
				RestoreAirportPanelColor(end_airport_idx);
				ClearRouteInfo(2);
			}
			break;
		default :
			if(start_route != idx) {
				ChangeCitySymbolColor(start_route, idx);
				
				end_route = idx;
				
				end_airport_idx = GetAirportIndex(end_route);
				
				ShowTempRouteLine(true);
				
				UpdateRouteInfo(1,end_route,end_airport_idx);
				OnTouchRoute(end_airport_idx);
				
				if(end_airport_idx == -1) {
					VisibleMakeRouteGroup(false, end_airport_idx);
				}
			}
			else {
				end_route = -1;
				end_airport_idx = -1;
				RestoreAirportPanelColor(start_airport_idx);
				ClearRouteInfo(1);
			}
			break;
		}
	}

	/// <summary>
	/// Highlights the newly touched dot; the previously touched dot is restored unless it is the
	/// anchor city, so the start or end city stays highlighted.
	/// </summary>
	private void ChangeCitySymbolColor(int current_selected_symbol, int selected_symbol)
	{
		if(past_selected_idx != current_selected_symbol && past_selected_idx >= 0) {
			RestoreColor(past_selected_idx);
		}
		
		cities[selected_symbol].GetComponent<Renderer>().material = dot_material[3];
		cities[selected_symbol].GetComponent<MeshFilter>().mesh = dot_mesh[3];
	}

	/// <summary>
	/// Picks the default airport of a city: moves from 0 to 1 when airport 1 has more user-owned
	/// slots, or when airport 0 has none owned and no free slot, then compares the current pick
	/// with 2 the same way. Example: owned {0, 3, 0} with free slots at airport 0 gives 1. Owned
	/// {0, 0, 0} with free slots at 0 stays 0 and then returns -2.
	/// </summary>
	private int GetAirportIndex(int airport_city)
	{
		int airport_idx = 0;
		if(gl.UserAirport[airport_city,0].owned_slot < gl.UserAirport[airport_city,1].owned_slot 
		   || (gl.UserAirport[airport_city,0].owned_slot <= 0 
		    && (gl.AirportInfo[airport_city,0].total_slot - gl.AirportInfo[airport_city,0].used_slot) <= 0 )) {
			airport_idx = 1;
		}
		if(gl.UserAirport[airport_city,airport_idx].owned_slot < gl.UserAirport[airport_city,2].owned_slot 
		   || (gl.UserAirport[airport_city,airport_idx].owned_slot <= 0 
		    && (gl.AirportInfo[airport_city,airport_idx].total_slot - gl.AirportInfo[airport_city,airport_idx].used_slot) <= 0 )) {
			airport_idx = 2;
		}
		
		// -1 when the first airport has a negative level or the city has exist 0, checked after
		// the slot comparisons so it overrides them.
		if(gl.AirportInfo[airport_city, 0].level < 0
		   || gl.City[airport_city].exist == 0) {
			airport_idx = -1;
		}
		else if(gl.UserAirport[airport_city,airport_idx].owned_slot <= 0) {
			airport_idx = -2;
		}

		return airport_idx;
	}

	/// <summary>
	/// Restores the last touched dot and draws the given airport panel as selected again; negative
	/// indices skip the panel.
	/// </summary>
	private void RestoreAirportPanelColor(int airport_idx)
	{
		if(past_selected_idx >= 0) {
			RestoreColor(past_selected_idx);
		} 

		if(airport_idx >= 0) {
			airport_info_background[airport_idx].sprite = airport_info_background_sprite[2];
			airport_info_slot_symbol[airport_idx].color = Color.white;
			past_selected_airport_idx = airport_idx;
		}
	}

	/// <summary>
	/// Removes every preview line and, when visible, draws a new yellow start-to-end line at TEMP
	/// width.
	/// </summary>
	private void ShowTempRouteLine(bool visible)
	{
		for(int i = 0; i < temp_make_route.Count; i++) {
			Destroy(temp_make_route[i].rectTransform.gameObject);
		}
		temp_make_route.Clear();
		
		if(visible) {
			InitCurve(vectrosity_array,temp_make_route, new Color(1.0f, 1.0f, 0.0f, 1.0f),
			          start_route,end_route,"Temp_Route",null,LINE_CATEGORY.TEMP_MAKE_ROUTE);
		}

		Destroy(VectorLine.canvas.gameObject);
		Destroy(VectorLine.canvas3D.gameObject);
	}

	private void ShowStopOverTempRouteLine(bool visible)
	{
		// 0 = start~end 1 = end~so

		if(temp_make_route.Count > 1) {
			Destroy(temp_make_route[1].rectTransform.gameObject);
			temp_make_route.RemoveAt(1);
		}

		if(visible) {
			InitCurve(vectrosity_array,temp_make_route, new Color(1.0f, 1.0f, 0.0f, 1.0f),
			          end_route,so_route,"Temp_Route",null,LINE_CATEGORY.TEMP_MAKE_ROUTE);
		}
		
		Destroy(VectorLine.canvas.gameObject);
		Destroy(VectorLine.canvas3D.gameObject);
	}

	/// <summary>
	/// After a route is made, turns the start-to-end preview into a full-map user line: user width,
	/// category colour, parented to Vectrosity_canvas[1], named by the count. Nothing happens when
	/// the route's classify is not the shown category or there is no preview.
	/// </summary>
	public void AddUserRouteLine(int classify)
	{
		if(gl == null) {
			return;
		}

		if(classify != gl.ShowCargoRoute) {
			return;
		}

		if(temp_make_route.Count < 1) {
			return;
		}

		temp_make_route[0].SetWidth(USER_LINE_WIDTH);

		if(classify == 0) {
			temp_make_route[0].SetColor(USER_PASSENGER_COLOR);
		}
		else if(classify == 1) {
			temp_make_route[0].SetColor(USER_CARGO_COLOR);
		}

		temp_make_route[0].rectTransform.SetParent(Vectrosity_canvas[1].transform);
		temp_make_route[0].rectTransform.name = user_line_count.ToString();
		user_route.Add(temp_make_route[0]);
		user_line_count += 1;
		temp_make_route.RemoveAt(0);
	}
	
	/// <summary>
	/// Switches to city mode, hides all full-map canvases, and rebuilds the lines for city idx: the
	/// user's own routes that touch it, and other companies' routes from gl.RouteSum.
	/// </summary>
	private void ShowCityRoute(int idx)
	{
		if(gl == null) {
			return;
		}

		draw_line_mode = DRAW_LINE_MODE.DRAW_SELECTED_CITY_ROUTE;

		for(int i = 0; i < Other_Vectrosity_canvas.Length; i++) {
			Other_Vectrosity_canvas[i].GetComponent<CanvasGroup>().alpha = 0.0f;
		}

		for(int i = 0; i < Vectrosity_canvas.Length; i++) {
			Vectrosity_canvas[i].GetComponent<CanvasGroup>().alpha = 0.0f;
		}

		if(gl.ShowOtherRoute) {
			Other_City_Vectrosity_Canvas.GetComponent<CanvasGroup>().alpha = 1.0f;
		}
		else {
			Other_City_Vectrosity_Canvas.GetComponent<CanvasGroup>().alpha = 0.0f;
		}
		
		for(int i = 0; i < city_touch_route.Count; i++) {
			Destroy(city_touch_route[i].rectTransform.gameObject);
		}

		city_touch_route.Clear();

		for(int i = 0; i < other_city_touch_route.Count; i++) {
			Destroy(other_city_touch_route[i].rectTransform.gameObject);
		}
		
		other_city_touch_route.Clear();
		
		// The city line lists are already emptied before this return, so ShowCargoRoute 2 or more
		// leaves city mode with no lines.
		if(gl.ShowCargoRoute >= 2) {
			return;
		}
		
		Color line_color = Color.black;

		if(gl.ShowCargoRoute == 0) {
			line_color = USER_PASSENGER_COLOR;
		}
		else if(gl.ShowCargoRoute == 1) {
			line_color = USER_CARGO_COLOR;
		}

		int line_num = 0;

		for(int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++) {
			if(gl.Route[gl.CompanyIndex,i].city[0] != idx
			   && gl.Route[gl.CompanyIndex,i].city[1] != idx) {
				continue;
			}

			if(gl.Route[gl.CompanyIndex, i].classify == gl.ShowCargoRoute
			   && gl.Route[gl.CompanyIndex,i].cs != 1) {
				InitCurve(vectrosity_array, city_touch_route, line_color, 
				          gl.Route[gl.CompanyIndex,i].city[0], gl.Route[gl.CompanyIndex,i].city[1],
				          line_num.ToString(), null, LINE_CATEGORY.CITY_USER_ROUTE);

				line_num += 1;
			}
		}
						
		Color other_line_color = Color.black;
		
		if(gl.ShowCargoRoute == 0) {
			other_line_color = OTHER_PASSENGER_COLOR;
		}
		else if(gl.ShowCargoRoute == 1) {
			other_line_color = OTHER_CARGO_COLOR;
		}

		line_num = 0;

		// gl.RouteSum is read with the smaller city index first: for idx 10, partner 30 reads [10,
		// 30] and partner 3 reads [3, 10]. Each curve is drawn from idx.
		for(int i = idx+1; i < 487; i++) {
			if(gl.RouteSum[gl.CompanyIndex,idx,i].company_num[gl.ShowCargoRoute] > 0) {
				InitCurve(vectrosity_array, other_city_touch_route, other_line_color, idx, i, line_num.ToString(), null,LINE_CATEGORY.CITY_OTHER_ROUTE);
				line_num += 1;
			}
		}

		for(int i = idx-1; i >= 0; i--) {
			if(gl.RouteSum[gl.CompanyIndex,i,idx].company_num[gl.ShowCargoRoute] > 0) {
				InitCurve(vectrosity_array, other_city_touch_route, other_line_color, idx, i, line_num.ToString(), null,LINE_CATEGORY.CITY_OTHER_ROUTE);
				line_num += 1;
			}
		}
		
		Destroy(VectorLine.canvas.gameObject);
		Destroy(VectorLine.canvas3D.gameObject);
	}

	/// <summary>
	/// Leaves city mode: destroys city and preview lines, hides all touch marks, shows full-map
	/// canvases again, and resets gl.SelectedCity and all six route selections to -1.
	/// make_route_mode is not changed here.
	/// </summary>
	private void ClearCityRoute()
	{
		if(gl == null) {
			return;
		}

		draw_line_mode = DRAW_LINE_MODE.DRAW_ALL_ROUTE;

		for(int i = 0; i < city_touch_route.Count; i++) {
			Destroy(city_touch_route[i].rectTransform.gameObject);
		}
		
		city_touch_route.Clear();
		
		for(int i = 0; i < other_city_touch_route.Count; i++) {
			Destroy(other_city_touch_route[i].rectTransform.gameObject);
		}
		
		other_city_touch_route.Clear();

		for(int i = 0; i < temp_make_route.Count; i++) {
			Destroy(temp_make_route[i].rectTransform.gameObject);
		}

		temp_make_route.Clear();

		for(int i = 0; i < city_touch_mark.Length; i++) {
			city_touch_mark[i].gameObject.SetActive(false);
		}

		SetVisibleCurve();
		
		for(int i = 0; i < Vectrosity_canvas.Length; i++) {
			Vectrosity_canvas[i].GetComponent<CanvasGroup>().alpha = 1.0f;
		}

		gl.SelectedCity = -1;

		start_route = -1;
		start_airport_idx = -1;
		end_route = -1;
		end_airport_idx = -1;
		so_route = -1;
		so_airport_idx = -1;
	}

	/// <summary>
	/// Turns every per-airport widget from slot start_idx on; UpdateCityInfo calls it with 0 to
	/// show all slots and with i + 1 to hide the slots after the first missing airport.
	/// </summary>
	private void VisibleAirportInfo(bool visible, int start_idx)
	{
		for(int i = start_idx; i < airport_info_background.Length; i++) {
			airport_info_background[i].gameObject.SetActive(visible);
		}
		for(int i = start_idx; i < airport_button.Length; i++) {
			airport_button[i].gameObject.SetActive(visible);
		}
		for(int i = start_idx; i < airport_code.Length; i++) {
			airport_code[i].gameObject.SetActive(visible);
		}
		for(int i = start_idx; i < airport_level.Length; i++) {
			airport_level[i].gameObject.SetActive(visible);
		}
		for(int i = start_idx; i < current_slot.Length; i++) {
			current_slot[i].gameObject.SetActive(visible);
		}
		for(int i = start_idx; i < max_slot.Length; i++) {
			max_slot[i].gameObject.SetActive(visible);
		}
		for(int i = start_idx; i < airport_info_slot_symbol.Length; i++) {
			airport_info_slot_symbol[i].enabled = visible;
		}
		for(int i = start_idx; i < airport_info_slot_symbol.Length; i++) {
			airport_info_level_symbol[i].enabled = visible;
		}
	}

	/// <summary>
	/// Normal mode fills panel flag_idx, 0 for start and 1 for end, and on 1 also shows the
	/// start-to-end distance. Stopover mode ignores flag_idx and fills the stopover panel with the
	/// end-to-stopover distance. Example: 8000 km shows as RoundToInt(4970.97) = 4971 miles.
	/// </summary>
	private void UpdateRouteInfo(int flag_idx, int city_idx, int airport_idx)
	{
		if(gl == null) {
			return;
		}

		if(make_route_mode == MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE) {
			if(gl.Language == 0 || gl.Language == 2 || gl.Language == 3) {
				route_airport_city[flag_idx].fontSize = ASCII_FONT_SIZE;
			}
			else {
				route_airport_city[flag_idx].fontSize = UNICODE_FONT_SIZE;
			}

			route_info[flag_idx].gameObject.SetActive(true);
			route_airport_city[flag_idx].gameObject.SetActive(true);
			route_airport_code[flag_idx].gameObject.SetActive(true);

			// -1 and -2 from GetAirportIndex show the code of airport 0.
			if(airport_idx != -1 && airport_idx != -2) {
				route_airport_code[flag_idx].text = gl.AirportInfo[city_idx,airport_idx].code;
			}
			else {
				route_airport_code[flag_idx].text = gl.AirportInfo[city_idx,0].code;
			}

			route_airport_city[flag_idx].text = gl.City[city_idx].name;
			
			if(flag_idx == 1) {
				route_distance_background.gameObject.SetActive(true);
				route_distance.gameObject.SetActive(true);
				if(gl.DistanceUnits == 0) {
					route_distance.text = string.Format("{0}km", GetDistance(start_route, end_route));	
				}
				else {
					route_distance.text = string.Format("{0}mile", Mathf.RoundToInt(GetDistance(start_route, end_route)*0.6213712f));
				}
			}
		}
		else if(make_route_mode == MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE) {
			if(gl.Language == 0 || gl.Language == 2 || gl.Language == 3) {
				so_route_airport_city.fontSize = ASCII_FONT_SIZE;
			}
			else {
				so_route_airport_city.fontSize = UNICODE_FONT_SIZE;
			}
			if(airport_idx != -1 && airport_idx != -2) {
				so_route_airport_code.text = gl.AirportInfo[city_idx,airport_idx].code;
			}
			else {
				so_route_airport_code.text = gl.AirportInfo[city_idx,0].code;
			}
	
			so_route_airport_city.text = gl.City[city_idx].name;

			if(gl.DistanceUnits == 0) {
				so_route_distance.text = string.Format("{0}km", GetDistance(end_route, so_route));
			}
			else {
				so_route_distance.text = string.Format("{0}mile", Mathf.RoundToInt(GetDistance(end_route, so_route)*0.6213712f));
			}
		}
	}

	/// <summary>
	/// Stopover mode clears the stopover selection and its preview whatever flag_idx is. Normal
	/// mode hides panel flag_idx, the distance and the route buttons; 0 also resets the start and 1
	/// the end and its preview. The touch mark with the same index is hidden in both cases.
	/// </summary>
	private void ClearRouteInfo(int flag_idx)
	{
		switch(make_route_mode) {
		case MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE :
			so_route_airport_code.text = string.Empty;
			so_route_airport_city.text = string.Empty;
			so_route_distance.text = string.Empty;
			so_route = -1;
			so_airport_idx = -1;
			ShowStopOverTempRouteLine(false);
			break;
		default :
			route_info[flag_idx].gameObject.SetActive(false);
			route_airport_code[flag_idx].gameObject.SetActive(false);
			route_airport_city[flag_idx].gameObject.SetActive(false);
			route_distance.gameObject.SetActive(false);
			route_distance_background.gameObject.SetActive(false);
			make_route_group.gameObject.SetActive(false);
			
			if(flag_idx == 0) {
				start_route = -1;
				start_airport_idx = -1;
			}
			else if(flag_idx == 1) {
				end_route = -1;
				end_airport_idx = -1;
				ShowTempRouteLine(false);
			}
			break;
		}
		
		city_touch_mark[flag_idx].gameObject.SetActive(false);
	}

	/// <summary>
	/// Refreshes language-dependent text after a language change: country and city names with their
	/// font size, a new lang_mgr, and so_notice translated again from the number stored in its
	/// name.
	/// </summary>
	public void UpdateRouteInfoCityText()
	{
		if(gl == null) {
			return;
		}

		int font_size =  UNICODE_FONT_SIZE;

		if(gl.Language == 0 || gl.Language == 2 || gl.Language == 3) {
			font_size = ASCII_FONT_SIZE;
		}
		if(gl.CityInfoOn && gl.SelectedCity != -1) {
			city_info[0].text = gl.CountryName[gl.City[gl.SelectedCity].country];
			city_info[0].fontSize = font_size;
		}
		if(start_route >= 0) {
			route_airport_city[0].text = gl.City[start_route].name;
			route_airport_city[0].fontSize = font_size;
		}
		if(end_route >= 0) {
			route_airport_city[1].text = gl.City[end_route].name;
			route_airport_city[1].fontSize = font_size;
		}
		if(so_route >= 0) {
			so_route_airport_city.text = gl.City[so_route].name;
			so_route_airport_city.fontSize = font_size;
		}

		if(gl != null) {
			lang_mgr  =  new Lang("language", string.Format("gamemain_{0}",gl.Language));
		}
		else {
			lang_mgr  =  null;
		}
		
		int notice_flag = 0;
		
		if(int.TryParse(so_notice.name, out notice_flag)) {
			if(notice_flag == 1) {
				so_notice.text = lang_mgr.getString("so_notice");
			}
			else if(notice_flag == 2) {
				string min_value = string.Empty;
				
				if(gl.DistanceUnits == 0) {
					min_value = "Min : 13000km";
				}
				else {
					min_value = "Min : 8078mile";
				}
				so_notice.text = string.Format("{0} ({1})", lang_mgr.getString("so_notice2"), min_value);
			}
			else if(notice_flag == 3) {
				so_notice.text = lang_mgr.getString("so_notice3");
			}
			else if(notice_flag == 4) {
				string min_value = string.Empty;
				
				if(gl.DistanceUnits == 0) {
					min_value = "Min : 10000km";
				}
				else {
					min_value = "Min : 6214mile";
				}
				so_notice.text = string.Format("{0} ({1})", lang_mgr.getString("so_notice4"),min_value);
			}
		}
		else {
			so_notice.text = string.Empty;
		}
	}

	/// <summary>
	/// Clear buttons on the route panels, blocked in tutorial steps up to 28. 0 clears any end
	/// first and touches the start city again, whose same-city path in TouchCitySymbol closes the
	/// selection. 1 leaves stopover mode first if its panel is shown and touches the start city,
	/// which clears the end. 2 leaves stopover mode.
	/// </summary>
	public void OnTouchRouteInfoClear(int flag_idx)
	{
		if(gl.TutorialOn && gl.TutorialIdx <= 28) {
			return;
		}

		if(flag_idx == 0) {
			if(start_route == -1) {
				start_route = past_selected_idx;
			}
			if(route_info[1].gameObject.activeSelf) {
				OnTouchRouteInfoClear(1);
			}
			TouchCitySymbol(start_route);
		}
		else if(flag_idx == 1) {
			if(so_route_info.gameObject.activeSelf) {
				OnTouchRouteInfoClear(2);
			}
			TouchCitySymbol(start_route);
		}
		else if(flag_idx == 2) {
			if(make_route_mode == MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE) {
				return;
			}
			OnTouchStopOver();
		}
	}

	/// <summary>
	/// Lines the route button group up vertically with the given airport panel; -1 skips that. In
	/// tutorial the cargo and stopover buttons are disabled, and at end of turn the group is hidden
	/// again.
	/// </summary>
	private void VisibleMakeRouteGroup(bool visible, int airport_idx)
	{
		make_route_group.gameObject.SetActive(visible);

		if(airport_idx != -1) {
			make_route_group.position = new Vector2(make_route_group.position.x, airport_info_background[airport_idx].GetComponent<RectTransform>().position.y);
		}

		if(gl != null) {
			if(gl.TutorialOn) {
				SetGui.SetButton(make_route_cargo, false);
				SetGui.SetButton(so_button, false);
			}
			else if(gl.IsEndTurn) {
				make_route_group.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Only the passenger button's state changes; the stopover checks use it to allow or block
	/// route creation.
	/// </summary>
	private void VisibleSoRouteGroup(bool visible)
	{
		SetGui.SetButton(make_route_passenger, visible);
	}

	/// <summary>
	/// Great-circle distance by the haversine formula, with locations in radians and 12756 in place
	/// of 2R, truncated to int. Example: two cities on latitude 0 at longitudes 0 and pi/2 give
	/// value sqrt(0.5), asin = 0.7854, distance 10018.
	/// </summary>
	private int GetDistance(int idx0, int idx1)
	{
		float delta_long = Mathf.Abs(gl.City[idx0].location[0] - gl.City[idx1].location[0]) / 2.0f;
		float delta_lat = Mathf.Abs(gl.City[idx0].location[1] - gl.City[idx1].location[1]) / 2.0f;
		
		float value = Mathf.Pow(Mathf.Pow(Mathf.Sin(delta_lat), 2) + Mathf.Cos(gl.City[idx0].location[1]) * Mathf.Cos(gl.City[idx1].location[1])
		                        * Mathf.Pow(Mathf.Sin(delta_long), 2), 0.5f);
		int distance = (int)(12756 * Mathf.Asin(value));
		return distance;
	}

	/// <summary>
	/// Sets a dot's normal look for the current company: material and mesh 0 for its main city, 2
	/// when it owns any of the three airports, 1 otherwise. All three airports full tints it
	/// gl.Red.
	/// </summary>
	public void RestoreColor(int idx)
	{
		if(idx == gl.MainCity[gl.CompanyIndex]) {
			cities[idx].GetComponent<Renderer>().material = dot_material[0];
			cities[idx].GetComponent<MeshFilter>().mesh = dot_mesh[0];
		}
		else if(gl.AirportInfo[idx,0].own == gl.UserIDNum[gl.CompanyIndex]
		        || gl.AirportInfo[idx,1].own == gl.UserIDNum[gl.CompanyIndex]
		        || gl.AirportInfo[idx,2].own == gl.UserIDNum[gl.CompanyIndex]) {
			cities[idx].GetComponent<Renderer>().material = dot_material[2];
			cities[idx].GetComponent<MeshFilter>().mesh = dot_mesh[2];
		}
		else {
			cities[idx].GetComponent<Renderer>().material = dot_material[1];
			cities[idx].GetComponent<MeshFilter>().mesh = dot_mesh[1];
		}

		if(gl.AirportInfo[idx, 0].total_slot <= gl.AirportInfo[idx, 0].used_slot
		   && gl.AirportInfo[idx, 1].total_slot <= gl.AirportInfo[idx, 1].used_slot
		   && gl.AirportInfo[idx, 2].total_slot <= gl.AirportInfo[idx, 2].used_slot)
			cities[idx].GetComponent<Renderer>().material.color = gl.Red;
	}

	public void UpdateAllCitySymbol()
	{
		if(gl == null) {
			return;
		}

		for(int i = 0; i < cities.Length; i++) {
			RestoreColor(i);
			if(gl.AirportInfo[i, 0].total_slot <= gl.AirportInfo[i, 0].used_slot
			   && gl.AirportInfo[i, 1].total_slot <= gl.AirportInfo[i, 1].used_slot
			   && gl.AirportInfo[i, 2].total_slot <= gl.AirportInfo[i, 2].used_slot)
				cities[i].transform.GetComponent<Renderer>().material.color = gl.Red;
		}
	}

	/// <summary>
	/// Handles the button of an airport slot. Ignored unless the panel is open, tutorial is off and
	/// the map is not zooming or rotating. An existing airport opens the airport view; an empty
	/// slot first checks that the user owns none of the city's airports (message 113), then asks
	/// the server.
	/// </summary>
	public void OnTouchAirport(int idx)
	{
		if(gl == null) {
			return;
		}

		if(!gl.CityInfoOn){
			return;
		}

		if(gl.TutorialOn) {
			return;
		}

		if(gl.IsZooming || SceneLoader.Cmgr.IsMapRotating) {
			return;
		}

		gl.SelectedCityforAirport = gl.SelectedCity;
		
		gl.SelectedAirportforAirport = idx;

		if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level < 0
		   || gl.City[gl.SelectedCityforAirport].exist == 0) {
			
			for(int i = 0; i < 3; i++) {
				if(gl.AirportInfo[gl.SelectedCityforAirport,i].own == gl.UserIDNum[0]) {
					showMessageBox(2,113);
					return;
				}
			}
			
			// The server fields are joined by a backtick and a space, the same separator
			// ResponseFromServer splits on.
			string param = string.Format("{0}` {1}` {2}` {3}",gl.SelectedCityforAirport, gl.SelectedAirportforAirport, gl.UserID, gl.Passwd);
			
			request_idx = REQUEST.CHECK_NEW_AIRPORT;
			RequestToServer("airport/check_new_airport.php", param);
		}
		else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level >= 0)
		{
			gl.IsAirportView = true;

			SceneLoader.GameMainScene.SetGameMainObject(false, false);
			SceneLoader.AirportScene.SetAirportObject(true);
		}
	}

	/// <summary>
	/// Toggles stopover mode, which needs a start and an end with their airports and at least 150
	/// between them. Entering shifts the route panels 190 left, shows the stopover panel and notice
	/// 1, disables both route buttons and shows the end city's lines.
	/// </summary>
	public void OnTouchStopOver()
	{
		if(start_route == -1 || end_route == -1 || start_airport_idx == -1 || end_airport_idx == -1) {
			return;
		}

		if(GetDistance(start_route, end_route) < 150) {
			showMessageBox(2,61);
			return;
		}

		if(make_route_mode == MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE) {
			make_route_mode = MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE;
			
			for(int i = 0; i < 2; i++) {
				route_info[i].GetComponent<RectTransform>().anchoredPosition = 
					new Vector2(route_info[i].GetComponent<RectTransform>().anchoredPosition.x - 190.0f, route_info[i].GetComponent<RectTransform>().anchoredPosition.y);
				route_airport_code[i].GetComponent<RectTransform>().anchoredPosition = 
					new Vector2(route_airport_code[i].GetComponent<RectTransform>().anchoredPosition.x - 190.0f, route_airport_code[i].GetComponent<RectTransform>().anchoredPosition.y);
				route_airport_city[i].GetComponent<RectTransform>().anchoredPosition = 
					new Vector2(route_airport_city[i].GetComponent<RectTransform>().anchoredPosition.x - 190.0f, route_airport_city[i].GetComponent<RectTransform>().anchoredPosition.y);
			}
			route_distance.GetComponent<RectTransform>().anchoredPosition = 
				new Vector2(route_distance.GetComponent<RectTransform>().anchoredPosition.x - 190.0f, route_distance.GetComponent<RectTransform>().anchoredPosition.y);
			route_distance_background.GetComponent<RectTransform>().anchoredPosition = 
				new Vector2(route_distance_background.GetComponent<RectTransform>().anchoredPosition.x - 190.0f, route_distance_background.GetComponent<RectTransform>().anchoredPosition.y);
			
			so_route_distance.gameObject.SetActive(true);
			so_route_distance_background.gameObject.SetActive(true);
			so_route_info.gameObject.SetActive(true);
			so_route_airport_code.gameObject.SetActive(true);
			so_route_airport_city.gameObject.SetActive(true);
			if(lang_mgr != null) {
				so_notice.text = lang_mgr.getString("so_notice");
			}
			else {	
				so_notice.text = "Select last city which is the destination in your Stopover Route.";
			}
			so_notice.name = "1";
			so_notice.gameObject.SetActive(true);
			so_button.image.sprite = so_sprite[1];
			SetGui.SetButton(make_route_cargo, false);
			SetGui.SetButton(make_route_passenger, false);

			ShowCityRoute(end_route);
		}
		else {
			// Leaving shifts the panels back 190 right, so each entry must be paired with one exit
			// or the panels drift. It then clears the stopover, enables the buttons, shows the
			// start city's lines and touches the end city again so its airport panel is selected
			// once more.
			make_route_mode = MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE;
			
			if(so_route != -1) {
				RestoreColor(so_route);
			}

			ShowStopOverTempRouteLine(false);
			VisibleSoRouteGroup(false);
			
			for(int i = 0; i < 2; i++) {
				route_info[i].GetComponent<RectTransform>().anchoredPosition = 
					new Vector2(route_info[i].GetComponent<RectTransform>().anchoredPosition.x + 190.0f, route_info[i].GetComponent<RectTransform>().anchoredPosition.y);
				route_airport_code[i].GetComponent<RectTransform>().anchoredPosition = 
					new Vector2(route_airport_code[i].GetComponent<RectTransform>().anchoredPosition.x + 190.0f, route_airport_code[i].GetComponent<RectTransform>().anchoredPosition.y);
				route_airport_city[i].GetComponent<RectTransform>().anchoredPosition = 
					new Vector2(route_airport_city[i].GetComponent<RectTransform>().anchoredPosition.x + 190.0f, route_airport_city[i].GetComponent<RectTransform>().anchoredPosition.y);
			}
			route_distance.GetComponent<RectTransform>().anchoredPosition = 
				new Vector2(route_distance.GetComponent<RectTransform>().anchoredPosition.x + 190.0f, route_distance.GetComponent<RectTransform>().anchoredPosition.y);
			route_distance_background.GetComponent<RectTransform>().anchoredPosition = 
				new Vector2(route_distance_background.GetComponent<RectTransform>().anchoredPosition.x + 190.0f, route_distance_background.GetComponent<RectTransform>().anchoredPosition.y);
			
			so_route = -1;
			so_airport_idx = -1;
			so_route_distance.gameObject.SetActive(false);
			so_route_distance.text = string.Empty;
			so_route_distance_background.gameObject.SetActive(false);
			so_route_info.gameObject.SetActive(false);
			so_route_airport_code.text = string.Empty;
			so_route_airport_code.gameObject.SetActive(false);
			so_route_airport_city.text = string.Empty;
			so_route_airport_city.gameObject.SetActive(false);
			so_notice.text = string.Empty;
			so_notice.gameObject.SetActive(false);
			so_button.image.sprite = so_sprite[0];
			SetGui.SetButton(make_route_cargo, true);
			SetGui.SetButton(make_route_passenger, true);

			city_touch_mark[2].gameObject.SetActive(false);
			
			ShowCityRoute(start_route);
			TouchCitySymbol(end_route);
		}
	}

	/// <summary>
	/// The promotion always targets airport 0 of the selected city.
	/// </summary>
	public void OnTouchPromotionStart()
	{
		gl.SelectedCityforAirport = gl.SelectedCity;
		gl.SelectedAirportforAirport = 0;

		Instantiate(Resources.Load("SubView/PromotionVC"));
	}

	/// <summary>
	/// Hides dots of cities with exist 0; this method does not turn any dot back on.
	/// </summary>
	public void UpdateNotExistCitySymbol()
	{
		for(int i = 0; i < cities.Length; i++) {
			if(gl.City[i].exist == 0) {
				cities[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Handles the reply to the new-airport check. A last field of "empty" means the slot is free:
	/// a nonzero gl.AirportBuildTime gives message 112, otherwise the first two fields become build
	/// cost and credit use and the build view opens. Example: "500` 2` empty" gives cost 500 and
	/// credit 2.
	/// </summary>
	protected override void ResponseFromServer (string content)
	{
		if(request_idx == REQUEST.CHECK_NEW_AIRPORT) {
			string[] separator = Regex.Split(content,"` ");

			if(separator[separator.Length-1].Equals("empty")) {

				if(gl.AirportBuildTime != 0) {
					showMessageBox(2,112);
					
					return;
				}
				
				gl.AirportBuildCost = int.Parse(separator[0]);
				gl.AirportBuildCreditUse = int.Parse(separator[1]);
				gl.PlaySound_OpeningPage();
				
				Instantiate(Resources.Load("SubView/BuildAirportVC"));
			}
			else if(content.Equals("occupied")) {
				showMessageBox(2,114);
			}
			else {
				gl.MessageAdd = string.Format("[{0}]",content);
				showMessageBox(2,15);
			}
		}
	}
}
