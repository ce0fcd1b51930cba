/*
 * Drives the screen for opening a route with a stopover across the three cities and airports held
 * in gl.CityForRoute and gl.AirportForRoute, where leg 0 runs from index 0 to 1 and leg 1 from
 * index 1 to 2. Start binds the child UI elements, applies localized labels and font sizes, counts
 * usable planes, draws the status and then sends a competitor request. The server reply arrives in
 * ResponseFromServer, which writes competitor figures into shared gl tables and then refreshes the
 * competitor buttons. UpdateView enables the open button only when the plane, slot, counter or
 * warehouse, and office checks pass at all three airports. The remaining handlers open the
 * airport, plane purchase, competitor, seat selection or help views, and several of them destroy
 * this screen's parent object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;
using Etc.Classes.Lang;

//経由路線作成画面

public class MakeRouteStopOver : NetworkObject {

	/// <summary>
	/// Start picks this size for languages 0, 2 and 3, and UNICODE_FONT_SIZE for every other
	/// language index; for example gl.Language 1 gives 25.
	/// </summary>
	private const int ASCII_FONT_SIZE = 30;	// +++ ASCII系文字用フォントサイズ +++
	private const int UNICODE_FONT_SIZE = 25;	// +++ Unicode系文字用フォントサイズ +++

	private Lang lang_mgr;
	/// <summary>
	/// Each of these four arrays is indexed by position in gl.CityForRoute and gl.AirportForRoute.
	/// </summary>
	public Image[] imageAirport = new Image [3];	//往路 発着空港
	public Image[] imageSlot = new Image[3];	//往路 発着空港 空きスロット数
	public Image[] imageCounter = new Image[3];	//往路 発着空港 チェックインカウンター
	public Image[] imageOffice = new Image[3];	//往路 発着空港 支社

	public RectTransform frame;	//枠(パネル)
	public Image imagePlane;	//就航機材
	/// <summary>
	/// Filled in Start by looking up children whose names end in the index, such as "TextAirport0"
	/// under imageAirport[0].
	/// </summary>
	private Text[] textAirport = new Text[3];	//空港名
	private Text[] textCity = new Text[3];	//都市名
	private Text[] textSlot = new Text[3];	//空きスロット数見出し
	private Text[] textSlotValue = new Text[3];	//空きスロット数の値
	private Text[] textCounter = new Text[3];	//チェックインカウンター見出し
	private Text[] textCounterValue = new Text[3];	//チェックインカウンターの値
	private Text[] textOffice = new Text[3];	//支社見出し
	private Text[] textOfficeValue = new Text[3];	//支社の値
	public Text textTitle;
	public Text textPlane;
	private Button[] buttonSlot = new Button[3];
	private Button[] buttonCounter = new Button[3];
	private Button[] buttonOffice = new Button[3];
	public Button buttonOpen;	//[路線開設]ボタン
	private Button buttonPlane;	//就航機材ボタン
	private Text textPlaneValue;	//就航機材の値
	private Text textRange;	//就航機材の航続距離が足りない旨を表示
	/// <summary>
	/// Index 0 shows leg 0 (city 0 to 1) and index 1 shows leg 1 (city 1 to 2); the same holds for
	/// textFlightTime and buttonCompetitor.
	/// </summary>
	public Text[] textDistance = new Text [2];	//距離
	public Text[] textFlightTime = new Text [2];	//飛行時間
	public Button[] buttonCompetitor = new Button [2];	//競合詳細
	/// <summary>
	/// Read only by fixed index: UpdateView uses entries 1 to 9 and UpdateCompetitor uses 10, 11
	/// and 13.
	/// </summary>
	public Sprite[] spriteButton = new Sprite [14];	//ボタン画像

	/// <summary>
	/// Set by GetAvailablePlanes and read by UpdateView, so GetAvailablePlanes has to run first.
	/// </summary>
	private int available_planes;
	/// <summary>
	/// Holds at most two model names, followed by the localized "and_more" text once a third plane
	/// qualifies.
	/// </summary>
	private string available_planes_name;
	/// <summary>
	/// 0 when the model has classnum above 0, otherwise 1; the value is compared against
	/// gl.IsCargo.
	/// </summary>
	private int plane_type;
	/// <summary>
	/// UpdateView sets this to true, and every failed check clears it; it decides whether
	/// buttonOpen is interactable.
	/// </summary>
	private bool check_route;
	/// <summary>
	/// GetAvailablePlanes sets this when an unassigned plane of either type reaches the needed
	/// distance; UpdateView uses it to show or clear the range warning.
	/// </summary>
	private bool range_enough;

	private enum REQUEST{
		COMPETITOR_DATA
	}

	/// <summary>
	/// ResponseFromServer reads this to decide how to parse a reply; COMPETITOR_DATA is the only
	/// value.
	/// </summary>
	private REQUEST request_idx;

	/// <summary>
	/// Per-leg count of competitors in the user's alliance that have cs 0 and stop_over 0, filled
	/// by ResponseFromServer; UpdateCompetitor uses it to choose the alliance sprite.
	/// </summary>
	private int[] alliance_competitor = new int[2];

	//初期化
	void Start () {
		frame.anchoredPosition = new Vector2(0, 32);

		gl.HelpNum = 2;	//+++ ヘルプメッセージ番号変更 +++
		// The string table is chosen by language index, for example "makeroute_1" when gl.Language
		// is 1.
		lang_mgr = new Lang("language", "makeroute_" + gl.Language);	//言語設定

		int font_size = UNICODE_FONT_SIZE;
		if (gl.Language == 0 || gl.Language == 2 || gl.Language == 3) {
			font_size = ASCII_FONT_SIZE;
		}

		//表示領域
		textTitle.text = lang_mgr.getString ("new_route_open");

		// Lookups go by exact child name, so the prefab must contain objects such as "ButtonSlot2"
		// under imageSlot[2]; if a name is absent, FindChild returns null and the following
		// GetComponent call throws.
		for (int i = 0; i < 3; i++) {
			textAirport [i] = imageAirport [i].transform.FindChild ("TextAirport" + i).GetComponent<Text> ();
			textCity [i] = imageAirport [i].transform.FindChild ("TextCity" + i).GetComponent<Text> ();
			textSlot [i] = imageSlot [i].transform.FindChild ("TextSlot" + i).GetComponent<Text> ();
			textSlotValue [i] = imageSlot [i].transform.FindChild ("TextSlotValue" + i).GetComponent<Text> ();
			buttonSlot [i] = imageSlot [i].transform.FindChild ("ButtonSlot" + i).GetComponent<Button> ();
			textCounter [i] = imageCounter [i].transform.FindChild ("TextCounter" + i).GetComponent<Text> ();
			textCounterValue [i] = imageCounter [i].transform.FindChild ("TextCounterValue" + i).GetComponent<Text> ();
			buttonCounter [i] = imageCounter [i].transform.FindChild ("ButtonCounter" + i).GetComponent<Button> ();
			textOffice [i] = imageOffice [i].transform.FindChild ("TextOffice" + i).GetComponent<Text> ();
			textOfficeValue [i] = imageOffice [i].transform.FindChild ("TextOfficeValue" + i).GetComponent<Text> ();
			buttonOffice [i] = imageOffice [i].transform.FindChild ("ButtonOffice" + i).GetComponent<Button> ();
			buttonPlane = imagePlane.transform.FindChild ("ButtonPlane").GetComponent<Button> ();
			textPlaneValue = imagePlane.transform.FindChild ("TextPlaneValue").GetComponent<Text> ();
			textRange = imagePlane.transform.FindChild ("TextRange").GetComponent<Text> ();

			textSlot [i].text = lang_mgr.getString ("available_slot");
			textCounter [i].text = lang_mgr.getString ("counter");
			textOffice [i].text = lang_mgr.getString ("office");

			textCity [i].fontSize = font_size;
			textSlot [i].fontSize = font_size;
			textCounter [i].fontSize = font_size;
			textOffice [i].fontSize = font_size;
			textSlotValue [i].fontSize = font_size;
			textCounterValue [i].fontSize = font_size;
			textOfficeValue [i].fontSize = font_size;
		}
		textPlane.text = lang_mgr.getString ("available_planes");

		textPlane.fontSize = font_size;

		//ボタン初期化
		Text text_open = buttonOpen.transform.FindChild ("Text").GetComponent<Text> ();
		text_open.text = lang_mgr.getString ("open_route");

		check_route = true;

		// GetAvailablePlanes must come before UpdateView because it fills available_planes,
		// available_planes_name and range_enough, which UpdateView reads.
		GetAvailablePlanes ();
		UpdateView ();

		// The competitor buttons keep their prefab state until the reply reaches
		// ResponseFromServer, which then calls UpdateCompetitor.
		RequestCompetitorData ();
	}

	void RequestCompetitorData(){
		// Fields are joined with backquote plus space, the separator ResponseFromServer splits on:
		// cargo flag, the three city ids, user id, then password.
		string send_data = gl.IsCargo.ToString () + "` " + gl.CityForRoute [0].ToString () + "` " + gl.CityForRoute [1].ToString () + "` " + gl.CityForRoute [2].ToString () + "` " + gl.UserID + "` " + gl.Passwd;

		request_idx = REQUEST.COMPETITOR_DATA;
		RequestToServer ("route/get_stopover_competitor.php", send_data);
	}

	//就航機材をチェック
	public void GetAvailablePlanes(){
		available_planes = 0;
		available_planes_name = string.Empty;

		// The range needed is the longer of the two legs; for example, legs of 3000 and 5000 need
		// 5000. When gl.CityForRoute[2] is -1, only the first leg counts.
		int distance = gl.GetDistance (gl.CityForRoute [0], gl.CityForRoute [1]);

		if (gl.CityForRoute [2] > -1 && distance < gl.GetDistance (gl.CityForRoute [1], gl.CityForRoute [2])) {
			distance = gl.GetDistance (gl.CityForRoute [1], gl.CityForRoute [2]);
		}

		for (int plane_count = 0; plane_count < gl.PlaneNum [0]; plane_count++) {

			// Only planes whose route_idx is -1 are considered; planes with any other route_idx
			// are skipped.
			if (gl.Plane [0, plane_count].route_idx == -1) {

				if(gl.Plane[0, plane_count].flight_range >= distance){
					range_enough = true;
				}

				//旅客機か貨物機かの判定
				if (gl.PlaneInfo [gl.Plane [0, plane_count].model].classnum > 0) {
					plane_type = 0;
				} else {
					plane_type = 1;
				}

				// A plane counts when all five hold: its type matches the cargo mode, order_status
				// is 0, lifetime remains, its own range covers the longer leg, and its model's
				// catalogue range is at least 9800.
				if (plane_type == gl.IsCargo
						&& gl.Plane [0, plane_count].order_status == 0
						&& gl.Plane [0, plane_count].lifetime_left > 0
						&& gl.Plane [0, plane_count].flight_range >= distance
						&& gl.PlaneInfo [gl.Plane [0, plane_count].model].flight_range >= 9800) {
					available_planes++;

					//就航機材名
					if (available_planes == 1) {
						available_planes_name = gl.PlaneInfo [gl.Plane [0, plane_count].model].name;
					} else if (available_planes < 3) {
						available_planes_name += ", " + gl.PlaneInfo [gl.Plane [0, plane_count].model].name;
					} else if (available_planes == 3) {
						available_planes_name += lang_mgr.getString ("and_more");
					}
				}
			}
		}
		Debug.Log ("available_planes_name = " + available_planes_name);
	}

	//表示の更新
	public void UpdateView(){
		// The check starts as passing and is cleared by each missing resource found below.
		check_route = true;

		//就航機材
		if (available_planes > 0) {	//空きあり
			// When planes exist, the plane button is disabled and its add icon hidden; otherwise
			// the button is enabled so the player can buy a plane.
			textPlaneValue.text = available_planes_name;
			//ボタン
			buttonPlane.interactable = false;
			buttonPlane.image.sprite = spriteButton[8];
			buttonPlane.transform.FindChild ("ImageAdd").gameObject.SetActive (false);
		} else {	//空きなし
			textPlaneValue.text = lang_mgr.getString("no");

			//ボタン
			buttonPlane.interactable = true;
			buttonPlane.image.sprite = spriteButton[9];
			buttonPlane.transform.FindChild ("ImageAdd").gameObject.SetActive (true);

			check_route = false;
			Debug.Log ("no plane");
		}

		// 距離
		if (gl.DistanceUnits == 0) {
			textDistance [0].text = gl.GetDistance (gl.CityForRoute [0], gl.CityForRoute [1]) + "km";
			textDistance [1].text = gl.GetDistance (gl.CityForRoute [1], gl.CityForRoute [2]) + "km";
		} else {
			textDistance [0].text = gl.Kilometers2Miles (gl.GetDistance (gl.CityForRoute [0], gl.CityForRoute [1])).ToString () + "mile";
			textDistance [1].text = gl.Kilometers2Miles (gl.GetDistance (gl.CityForRoute [1], gl.CityForRoute [2])).ToString () + "mile";
		}

		//飛行時間
		int flight_time = gl.GetFlightTime (gl.CityForRoute [0], gl.CityForRoute [1], 0.8f);
		int flight_time2 = gl.GetFlightTime (gl.CityForRoute [1], gl.CityForRoute [2], 0.8f);
		textFlightTime [0].text = "EST " + flight_time / 60 + ":" + flight_time % 60;
		textFlightTime [1].text = "EST " + flight_time2 / 60 + ":" + flight_time2 % 60;

		//空港数分ループ
		for (int loop_times = 0; loop_times < 3; loop_times++) {
			textCity [loop_times].text = gl.City [gl.CityForRoute [loop_times]].name;
			textAirport [loop_times].text = gl.AirportInfo [gl.CityForRoute [loop_times], gl.AirportForRoute [loop_times]].name;

			//スロットの空き数を取得
			int arrival_slot_num = 0;
			// Index 1 needs at least two free slots and the other airports need at least one. For
			// example, owned 5 and used 4 leave 1 free, which shows "no" at index 1 but "1"
			// elsewhere.
			if (loop_times == 1) {
				//到着空港の場合、チェックインカウンターを設置することになるのでスロット1つを予約
				arrival_slot_num = 1;	
			}
			buttonSlot [loop_times].image.sprite = spriteButton[1];
			buttonSlot [loop_times].interactable = true;
			buttonSlot [loop_times].transform.FindChild ("ImageAdd").gameObject.SetActive (true);

			if (gl.UserAirport [gl.CityForRoute [loop_times], gl.AirportForRoute [loop_times]].owned_slot - gl.UserAirport [gl.CityForRoute [loop_times], gl.AirportForRoute [loop_times]].used_slot > arrival_slot_num) {
				textSlotValue [loop_times].text = "" + (gl.UserAirport [gl.CityForRoute [loop_times], gl.AirportForRoute [loop_times]].owned_slot
					- gl.UserAirport [gl.CityForRoute [loop_times], gl.AirportForRoute [loop_times]].used_slot);
				textSlotValue [loop_times].color = gl.Yellow;

			} else {
				textSlotValue [loop_times].text = lang_mgr.getString ("no");
				textSlotValue [loop_times].color = gl.Red;

				check_route = false;
				Debug.Log ("no slot(city" + loop_times + ")");
			}

			//チェックインカウンター
			if (gl.IsCargo == 0) {	//旅客
				// A counter value of 0 or 100 fails the check: 0 shows "not_yet" and 100 shows
				// "100%". Any other value passes and shows counter_usage to one decimal place.
				if (gl.UserAirport [gl.CityForRoute [loop_times], gl.AirportForRoute [loop_times]].counter == 0
					|| gl.UserAirport [gl.CityForRoute [loop_times], gl.AirportForRoute [loop_times]].counter == 100) {
					buttonCounter [loop_times].image.sprite = spriteButton[3];
					buttonCounter [loop_times].interactable = true;
					buttonCounter [loop_times].transform.FindChild ("ImageAdd").gameObject.SetActive (true);

					if (gl.UserAirport [gl.CityForRoute [loop_times], gl.AirportForRoute [loop_times]].counter == 0) {
						textCounterValue [loop_times].text = lang_mgr.getString ("not_yet");
					} else {
						textCounterValue [loop_times].text = "100%";
					}

					textCounterValue [loop_times].color = gl.Red;

					check_route = false;
					Debug.Log ("no counter(city" + loop_times + ")");
				} else {
					buttonCounter [loop_times].image.sprite = spriteButton[2];
					buttonCounter [loop_times].interactable = false;
					buttonCounter [loop_times].transform.FindChild ("ImageAdd").gameObject.SetActive (false);

					textCounterValue [loop_times].text = String.Format ("{0:0.0}", gl.UserAirport [gl.CityForRoute [loop_times], gl.AirportForRoute [loop_times]].counter_usage) + "%";
					textCounterValue [loop_times].color = gl.Yellow;

				}
			} else {	//貨物
				// In cargo mode the heading is swapped for the storage label, and only warehouse
				// == 1 passes the check.
				textCounter [loop_times].text = lang_mgr.getString ("cargo_storage");

				if (gl.UserAirport [gl.CityForRoute [loop_times], gl.AirportForRoute [loop_times]].warehouse == 1) {
					buttonCounter [loop_times].image.sprite = spriteButton[4];
					buttonCounter [loop_times].interactable = false;
					buttonCounter [loop_times].transform.FindChild ("ImageAdd").gameObject.SetActive (false);

					textCounterValue [loop_times].text = lang_mgr.getString ("running");
					textCounterValue [loop_times].color = gl.Yellow;
				} else {
					buttonCounter [loop_times].image.sprite = spriteButton[5];
					buttonCounter [loop_times].interactable = true;
					buttonCounter [loop_times].transform.FindChild ("ImageAdd").gameObject.SetActive (true);

					textCounterValue [loop_times].text = lang_mgr.getString ("not_yet");
					textCounterValue [loop_times].color = gl.Red;

					check_route = false;
					Debug.Log ("no warehouse(city" + loop_times + ")");
				}
			}

			//支社
			if (gl.UserAirport [gl.CityForRoute [loop_times], gl.AirportForRoute [loop_times]].office == 0 || gl.UserAirport [gl.CityForRoute [loop_times], gl.AirportForRoute [loop_times]].office == 100) {
				buttonOffice [loop_times].image.sprite = spriteButton[7];
				buttonOffice [loop_times].interactable = true;
				buttonOffice [loop_times].transform.FindChild ("ImageAdd").gameObject.SetActive (true);

				if (gl.UserAirport [gl.CityForRoute [loop_times], gl.AirportForRoute [loop_times]].office == 0) {
					textOfficeValue [loop_times].text = lang_mgr.getString ("not_yet");
				} else {
					textOfficeValue [loop_times].text = "100%";
				}

				textOfficeValue [loop_times].color = gl.Red;

				check_route = false;
				Debug.Log ("no office(city" + loop_times + ")");
			} else {
				buttonOffice [loop_times].image.sprite = spriteButton[6];
				buttonOffice [loop_times].interactable = false;
				buttonOffice [loop_times].transform.FindChild ("ImageAdd").gameObject.SetActive (false);
				textOfficeValue [loop_times].text = String.Format ("{0:0.0}", gl.UserAirport [gl.CityForRoute [loop_times], gl.AirportForRoute [loop_times]].office_usage) + "%";
				textOfficeValue [loop_times].color = gl.Yellow;

			}
		}

		// Shows the "not_enough_range" text when range_enough is false.
		if (range_enough) {
			textRange.text = string.Empty;
		} else {
			textRange.text = lang_mgr.getString ("not_enough_range");
		}

		//路線開設ボタン
		if (check_route) {
			buttonOpen.interactable = true;
		} else {
			buttonOpen.interactable = false;
		}
	}

	public void UpdateCompetitor(){
		// A leg's button is enabled only if RouteSum lists at least one competitor for it and the
		// tutorial is off; with none, the button stays disabled and uses sprite 10.
		for (int loop_times = 0; loop_times < 2; loop_times++) {
			if (gl.RouteSum [gl.CompanyIndex, gl.CityForRoute [loop_times], gl.CityForRoute [loop_times + 1]].company_num [gl.IsCargo] > 0) {
				if (!gl.TutorialOn) {
					buttonCompetitor [loop_times].interactable = true;
				} else {
					buttonCompetitor [loop_times].interactable = false;
				}

				// The alliance sprite needs a counted alliance competitor on that leg and the user
				// belonging to an alliance (alliance_id above 0).
				if (alliance_competitor [loop_times] > 0 && gl.User.alliance_id > 0) {
					buttonCompetitor [loop_times].image.sprite = spriteButton [13];
				} else {
					buttonCompetitor [loop_times].image.sprite = spriteButton [11];
				}
			} else {
				buttonCompetitor [loop_times].interactable = false;
				buttonCompetitor [loop_times].image.sprite = spriteButton [10];
			}
		}
	}

	// 空港画面へ
	public void AirportFromMakeRoute(int sender){
		// sender is an airport position from 0 to 2; the IsAirportFromMakeRoute flag tells the
		// airport screen where it was opened from, and the route screen is destroyed before the
		// scene objects are switched.
		gl.PlaySound_OpeningPage (); //+++ SE追加（開く）+++

		gl.IsAirportView = true;
		gl.IsAirportFromMakeRoute = true;
		gl.SelectedCityforAirport = gl.CityForRoute [sender];
		gl.SelectedAirportforAirport = gl.AirportForRoute [sender];
		Destroy (this.gameObject.transform.parent.gameObject);
		gl.IsAirportView = true;

		SceneLoader.GameMainScene.SetGameMainObject (false, false);
		SceneLoader.AirportScene.SetAirportObject (true);
	}

	// 機材購入へ
	public void OrderPlane(){
		gl.PlaySound_OpeningPage (); //+++ SE追加（開く）+++

		// Clears this flag before opening the purchase dialog; this screen stays open underneath.
		gl.IsBuyPlaneFromSeatOrUpgrade = false;
		GameObject prefab = Resources.Load<GameObject> ("SubView/BuyPlane/BuyPlaneVC");
		GameObject dialog = (GameObject)Instantiate (prefab);
	}

	// 競合へ
	public void ViewCompetitor(int sender){
		gl.PlaySound_OpeningPage (); //+++ SE追加（開く）+++

		// sender is the leg index (0 or 1), passed on through gl.MakeRouteIdx to the competitor
		// list.
		gl.MakeRouteIdx = sender;
		GameObject prefab = Resources.Load<GameObject> ("SubView/CompetitorList/CompetitorListVC");
		GameObject dialog = (GameObject)Instantiate (prefab);
		gl.IsViewCompetitorFromMakeRoute = true;
		Destroy (this.gameObject.transform.parent.gameObject);
	}

	//路線開設
	public void OpenRoute(){
		GameObject prefab = Resources.Load<GameObject> ("SubView/MakeRoute/SelectPlanesVC");

		// index is compared against -1 below to mean the user's alliance has no entry in
		// gl.Alliance.
		int index = gl.getAllianceArrayIndex (gl.User.alliance_id);
		bool is_sharing = false;

		// These counts come from RouteSum, which ResponseFromServer overwrites with the server's
		// competitor numbers for each leg.
		int competitor_index0 = gl.RouteSum [gl.CompanyIndex, gl.CityForRoute [0], gl.CityForRoute [1]].company_num [gl.IsCargo];
		int competitor_index1 = gl.RouteSum [gl.CompanyIndex, gl.CityForRoute [1], gl.CityForRoute [2]].company_num [gl.IsCargo];
		for (int i = 0; i < competitor_index0; i++) {
			if (gl.CompetitorRoute [0, i].alliance_id == gl.User.alliance_id && gl.User.alliance_id > 0) {
				is_sharing = true;
				break;
			}
		}
		for (int i = 0; i < competitor_index1; i++) {
			if (gl.CompetitorRoute [1, i].alliance_id == gl.User.alliance_id && gl.User.alliance_id > 0) {
				is_sharing = true;
				break;
			}
		}

		// Opening proceeds when no competitor on either leg shares the user's alliance, or when
		// the alliance entry has option[0] set to 1; otherwise message 154 is shown and the screen
		// stays.
		if (!is_sharing || (index > -1 && gl.Alliance [index].option [0] == 1)) {
			gl.PlaySound_OpeningPage (); //+++ SE追加（開く）+++

			gl.IsSeatConfigurationFromPlaneDetail = true;
			// The saved scroll state is reset, so SelectPlanesVC starts from the top.
			gl.SaveSelectPlanesScrollStartIndex = 0;
			gl.SaveSelectPlanesScrollOffset = Vector3.zero;	//スクロール位置
			gl.MakeRouteIdx = 0;
			GameObject dialog = (GameObject)Instantiate (prefab);

			Destroy (this.gameObject.transform.parent.gameObject);
		} else {
			showMessageBox (1, 154);
		}
	}

	public void Help(){
		gl.PlaySound_HelpButton (); //+++ SE追加ヘルプボタン +++

		GameObject prefab = Resources.Load<GameObject> ("SubView/HelpVC");
		GameObject dialog = (GameObject)Instantiate (prefab);
	}

	public void Close(){
		gl.PlaySound_ClosingPage (); //+++ SE追加（閉じる）+++

		// Clears the new-route flag before the screen is destroyed.
		gl.IsNewRoute = false;
		Destroy (this.gameObject.transform.parent.gameObject);
	}

	protected override void ResponseFromServer(string content){
		if (request_idx == REQUEST.COMPETITOR_DATA) {
			int temp_plane_num = 0;
			string[] temp_message;
			// A successful reply must end with the token "get_stopover_competitor_ok"; any other
			// reply goes to the error branch.
			temp_message = Regex.Split (content, "` ");

			if (string.Compare (temp_message [temp_message.Length - 1], "get_stopover_competitor_ok") == 0) {
				// Parsing starts at token 1, so token 0 is skipped.
				temp_plane_num++;

				for (int airport_loop = 0; airport_loop < 2; airport_loop++) {
					//競合数を格納
					gl.CompetitorRouteNum [airport_loop] = int.Parse (temp_message [temp_plane_num++]);

					//スケジュール
					int schedule = 0;

					for (int competitor_loop = 0; competitor_loop < gl.CompetitorRouteNum [airport_loop]; competitor_loop++) {
						//競合情報を格納
						gl.CompetitorRoute [airport_loop, competitor_loop].company_name = temp_message [temp_plane_num++];
						gl.CompetitorRoute [airport_loop, competitor_loop].nick_name = temp_message [temp_plane_num++];
						gl.CompetitorRoute [airport_loop, competitor_loop].alliance_id = int.Parse (temp_message [temp_plane_num++]);
						gl.CompetitorRoute [airport_loop, competitor_loop].cs = int.Parse (temp_message [temp_plane_num++]);
						for (int promotion_loop = 0; promotion_loop < 2; promotion_loop++) {
							gl.CompetitorRoute [airport_loop, competitor_loop].promotion_city [promotion_loop] = int.Parse (temp_message [temp_plane_num++]);
						}
						for (int model_loop = 0; model_loop < 5; model_loop++) {
							gl.CompetitorRoute [airport_loop, competitor_loop].model [model_loop] = int.Parse (temp_message [temp_plane_num++]);
						}
						gl.CompetitorRoute [airport_loop, competitor_loop].schedule = int.Parse (temp_message [temp_plane_num++]);

						for (int fare_loop = 0; fare_loop < 3; fare_loop++) {
							gl.CompetitorRoute [airport_loop, competitor_loop].fare [fare_loop] = int.Parse (temp_message [temp_plane_num++]);
						}
						gl.CompetitorRoute [airport_loop, competitor_loop].satisfaction = int.Parse (temp_message [temp_plane_num++]);
						gl.CompetitorRoute [airport_loop, competitor_loop].occupancy = int.Parse (temp_message [temp_plane_num++]);
						gl.CompetitorRoute [airport_loop, competitor_loop].passenger = int.Parse (temp_message [temp_plane_num++]);
						gl.CompetitorRoute [airport_loop, competitor_loop].profit = int.Parse (temp_message [temp_plane_num++]);
						gl.CompetitorRoute [airport_loop, competitor_loop].stop_over = int.Parse (temp_message [temp_plane_num++]);

						// This counter is only incremented here, so it accumulates across replies.
						if (gl.CompetitorRoute [airport_loop, competitor_loop].alliance_id == gl.User.alliance_id
							&& gl.User.alliance_id > 0 && gl.CompetitorRoute [airport_loop, competitor_loop].cs == 0
							&& gl.CompetitorRoute [airport_loop, competitor_loop].stop_over == 0) {
							alliance_competitor [airport_loop]++;
						}

						//スケジュール
						schedule += gl.CompetitorRoute [airport_loop, competitor_loop].schedule;
					}

					// Each figure is written for both city orders in RouteSum and RouteSumOrg, so
					// lookups with the cities in either order read the same count and schedule.
					gl.RouteSum [gl.CompanyIndex, gl.CityForRoute [airport_loop], gl.CityForRoute [airport_loop + 1]].company_num [gl.IsCargo] = gl.CompetitorRouteNum [airport_loop]; //ここで片方代入しておかないと、次のループで影響がでてくるおそれ。2014/02/22
					gl.RouteSum [gl.CompanyIndex, gl.CityForRoute [airport_loop + 1], gl.CityForRoute [airport_loop]].company_num [gl.IsCargo] = gl.CompetitorRouteNum [airport_loop];

					gl.RouteSum [gl.CompanyIndex, gl.CityForRoute [airport_loop], gl.CityForRoute [airport_loop + 1]].schedule_num [gl.IsCargo] = schedule;
					gl.RouteSum [gl.CompanyIndex, gl.CityForRoute [airport_loop + 1], gl.CityForRoute [airport_loop]].schedule_num [gl.IsCargo] = schedule;

					gl.RouteSumOrg [gl.CityForRoute [airport_loop], gl.CityForRoute [airport_loop + 1]].company_num [gl.IsCargo] = gl.CompetitorRouteNum [airport_loop];
					gl.RouteSumOrg [gl.CityForRoute [airport_loop + 1], gl.CityForRoute [airport_loop]].company_num [gl.IsCargo] = gl.CompetitorRouteNum [airport_loop];

					gl.RouteSumOrg [gl.CityForRoute [airport_loop], gl.CityForRoute [airport_loop + 1]].schedule_num [gl.IsCargo] = schedule;
					gl.RouteSumOrg [gl.CityForRoute [airport_loop + 1], gl.CityForRoute [airport_loop]].schedule_num [gl.IsCargo] = schedule;
				}

				// Called once, after both legs are stored, because UpdateCompetitor reads both
				// legs from RouteSum.
				UpdateCompetitor ();

			} else {
				// On failure the raw reply is put in brackets and shown through message 15.
				gl.MessageAdd = string.Format ("[{0}]", content);
				showMessageBox (2, 15);
			}
		}
	}
}
