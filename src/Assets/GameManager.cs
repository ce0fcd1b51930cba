using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using TGlib;
using Etc.Classes.Date;

public class GameManager : BaseObject
{
	// 접속 대기용
	public GameObject prefabLoadingVC;
	private GameObject loading_vc = null;
	private GameObject connecting_vc = null;
	private GameObject connecting_vc2 = null;

	// 서버 요청 종류
	private enum REQUEST
	{
		DEFAULT = 0,
		CHECK_VERSION = 97,
		CHECK_LOGIN = 98,
		LOAD_USER_DATA_1 = 101,
		LOAD_USER_DATA_2 = 102,
		LOAD_USER_DATA_3 = 103,
		LOAD_USER_DATA_4 = 104,
		LOAD_USER_DATA_5 = 105,
		LOAD_USER_DATA_6 = 106,
		LOAD_USER_DATA_7 = 107,
		GET_TURN_NUM = 300,
		GET_VERSION = 500
	}

	// 서버 요청 종류2
	private enum REQUEST2
	{
		ORDER_PLANE_DONE = 0,
		REQUEST_SLOT_DONE = 1,
		CHECK_NEW_MAIL = 2,
		BUILD_AIRPORT_DONE = 3,
		GET_AIRPORT_INFO = 4,
		GET_SERVER_TIME = 330
	}


	// 나눠진 씬 안에서 단독 식별자
	// 0: main (전역)
	// other: sub
	private static int count = 0;
	private	int	index;

	private int turn_over_time_offset;
	private	int	mail_timer;
	private int mail_check_time_offset;

	// 시간 타이머
	private	bool	is_running_timer = false;
	
	private GameObject GameMainCanvas = null;
	

	// 서버 요청 종류 관리
	private REQUEST request_idx = 0;
	
	protected override void Awake()
	{
		index = count;
		count++;
		
		// main (index == 0)은 씬 전환이 되어도 파괴시키지 않고 (sub (index != 0)은 이후에 모두 파괴시킨다.)
		if(index == 0)
		{
			DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			Destroy(this.gameObject);
		}	
		
		base.Awake();
	}

	void Start()
	{
#if UNITY_EDITOR
		// 테스트 할 때 필요없는 최적화 된 코드 미리 확인할때 시간 맞출 수 있도록
		Application.targetFrameRate = 30;
#else
		// 모바일 기기 사용자 편의를 위해 모바일에서는 화면 갱신 주기 최대 60
		Application.targetFrameRate = 60;
#endif

		gl.UserID = PlayerPrefs.GetString("CHECK_USER_ID");
		gl.Passwd = PlayerPrefs.GetString("CHECK_USER_PW");
		gl.Language = PlayerPrefs.GetInt("CHECK_LANGUAGE", 0);
		
		gl.PushSlot = PlayerPrefs.GetInt("PUSH_SLOT", 1);
		gl.PushPlane = PlayerPrefs.GetInt("PUSH_AIRPLANE", 1);
		gl.PushAirport = PlayerPrefs.GetInt("PUSH_AIRPORT", 1);
		gl.PushTurnover = PlayerPrefs.GetInt("PUSH_TURNOVER", 1);

		// 메모리 작을 때, 경로, 프랜차이즈 표시 강제 off
		int memorySize = SystemInfo.systemMemorySize;
		int showOtherRouteSetting = 0;
		if (memorySize < 520)
		{
			showOtherRouteSetting = PlayerPrefs.GetInt("SHOW_OTHER_ROUTE", 0);
		}
		else {
			showOtherRouteSetting = PlayerPrefs.GetInt("SHOW_OTHER_ROUTE", 1);
		}
		if (showOtherRouteSetting == 0)
			gl.ShowOtherRoute = false;
		else
			gl.ShowOtherRoute = true;

		if (memorySize < 520)
		{
			gl.ShowCargoRoute = PlayerPrefs.GetInt("SHOW_CARGO_ROUTE", 2);
		}
		else
		{
			gl.ShowCargoRoute = PlayerPrefs.GetInt("SHOW_CARGO_ROUTE", 0);
		}

		gl.SoundOn = PlayerPrefs.GetInt("SOUND_ON", 1);
		gl.SoundVolume = PlayerPrefs.GetFloat("SOUND_VOLUME", 1);
		gl.MusicOn = PlayerPrefs.GetInt("MUSIC_ON", 1);
		gl.MusicVolume = PlayerPrefs.GetFloat("MUSIC_VOLUME", 1);

		gl.DistanceUnits = PlayerPrefs.GetInt("DISTANCE_UNITS", 0);
		gl.IncrementRoutes = PlayerPrefs.GetInt("INCREMENT_ROUTES", 0);   // 0: 일, 1: 월

		turn_over_time_offset = UnityEngine.Random.Range(30, 60);
		mail_check_time_offset = UnityEngine.Random.Range(20, 120);

		this.gameObject.AddComponent<Android_API.AndroidAPIManager>();
	}
	
	void OnApplicationPause(bool pause)
	{
		if(!pause)	// resumed
		{
			if (Application.loadedLevelName.Equals("GameMain") || Application.loadedLevelName.Equals("LandingSimulator"))
			{
				if (!gl.IsBackToForeground && !gl.IsInAppPurchase)
				{
					gl.IsBackToForeground = true;
					StartCoroutine(delayGetVersion());
				}
			}
		}
	}

	// 얜 메인만 해당...
	void	OnLevelWasLoaded(int level)
	{
		if (Application.loadedLevelName.Equals("GameMain"))
		{
			GameMainCanvas = GameObject.FindGameObjectWithTag("GameMainCanvas");
		}
		
	}

	// 접속 중 1초 마다 체크하는 타이머
	IEnumerator DateTimer()
	{
		while(true)
		{
			// 1초에 한번씩
			yield return new WaitForSeconds(1);

			gl.CurrentTime = DateFunc.getTimeSince(gl.CurrentTime, 1);
			if (gl.CurrentTime >= gl.NextTurnOverTime)
            {
				int time_left_to_turnover = (int)DateFunc.getTimeInterval(gl.CurrentTime, gl.NextTurnOverTime) + turn_over_time_offset;
				if (time_left_to_turnover == 0 || (time_left_to_turnover < 0 && ((-time_left_to_turnover) % 60) == 0))
                {
					if (Application.loadedLevelName.Equals("GameMain"))
                    {
						// 1분 주기 (약간 여유)로 턴 번호를 넣음
						getTurnNum();
					}
				}
            }

			doAtEverySecond();
			
		}
	}
	
	// 시간 체크
	void	doAtEverySecond()
	{
		// 자기 알림 체크
		mail_timer++;
		if(mail_timer == 120)
		{
			mail_timer = 0;
		}
		if(mail_timer == mail_check_time_offset)
		{
			checkNewMail();
		}

		// 비행기 주문, 발주 체크
		for (int i = 0; i < gl.PlaneDeliverySecond.Count; i++)
		{
			if (gl.PlaneDeliverySecond[i] > 0)
			{
				--gl.PlaneDeliverySecond[i];
				if (gl.PlaneDeliverySecond[i] == 0)
				{
					checkPlaneDeliveryTime();	// 발주 체크
				}
			}
		}

		// 슬롯 발주 체크
		for (int i = 0; i < gl.User.request_slot_max; i++)
		{
			if (gl.RemainSlotRequestSecond[i] > 0)
			{
				--gl.RemainSlotRequestSecond[i];
				if (gl.RemainSlotRequestSecond[i] == 0)
				{
					checkRequestSlotTime();	// 슬롯 발주 체크
				}
			}
		}

		// 공항 건설 체크
		if (gl.RemainAirportBuildSecond > 0)
		{
			--gl.RemainAirportBuildSecond;
			if (gl.RemainAirportBuildSecond == 0)
				checkAirportBuildTime();	// 건설 체크
		}
		// 점검시간 체크
		checkMaintenanceTime();
	}

	// 서버에 로그인 처리 요청
	void RequestLogin()
	{
		checkVersion();
	}

	// 버전 체크
	void checkVersion()
	{
		loadLoadingVC();

		request_idx = REQUEST.CHECK_VERSION;
		RequestToServer("login/check_version.php", string.Empty, false);
	}

	// 버전 체크
	void getVersion()
	{
		request_idx = REQUEST.GET_VERSION;
		RequestToServer("login/check_version.php", string.Empty, false);
	}

	IEnumerator delayGetVersion()
    {
		yield return new WaitForSeconds(1.5f);
		getVersion();
	}

	void getTurnNum()
	{
		// request_idx는 체크하지 않도록 한다. 이거로도 출력 못하게 되면 다음 체크에서 에러 발생
		string body = string.Format("{0}` {1}", gl.UserID, gl.Passwd);
		request_idx = REQUEST.GET_TURN_NUM;
		RequestToServer("info/get_turn.php", body, false);
	}
	
	void	getServerTime()
	{
		string body;
		body = string.Format("{0}` {1}", gl.UserID, gl.Passwd);
		RequestToServer2("login/get_server_time.php", body, REQUEST2.GET_SERVER_TIME);
	}

	void redownloadAllData()
    {
		gl.IsRedownload = true;
		requestUserData(REQUEST.LOAD_USER_DATA_1);
	}

	void checkTurnNumber(string content)
    {
		int i = 0;
		string[] splitArray = System.Text.RegularExpressions.Regex.Split(content, "` ");
		if (splitArray[splitArray.Length - 1].Equals("get_turn_ok"))
		{
			int tmp_turn_num = int.Parse(splitArray[i++]);
			gl.NextTurnOverTime = long.Parse(splitArray[i++]);

			if (tmp_turn_num > gl.TurnNum)
            {
				redownloadAllData();
			} else if(gl.IsBackToForeground)
            {
				gl.IsBackToForeground = false;
				getServerTime();
			}
			
		}
		else
		{   // 메시지 출력 후 종료
			// error: 메시지를 확인해 주세요.
			gl.MessageAdd = string.Format("[{0}]", content);
			showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 15);
		}
	}

	void syncWithServerTime(string content)
	{
		string[] splitArray = System.Text.RegularExpressions.Regex.Split(content, "` ");
		if (splitArray[splitArray.Length - 1].Equals("get_time_ok"))
		{
			gl.CurrentTime = long.Parse(splitArray[0]);
			
			searchOrderPlaneRequestSlot();

			if (!is_running_timer)
			{
				is_running_timer = true;
				StartCoroutine("DateTimer");
			}
			
		}
		else
		{   // 메시지 출력 후 반환
			// error: 메시지를 확인해 주세요.
			gl.MessageAdd = string.Format("[{0}]", content);
			showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 15);

			getServerTime();
		}
	}

	// 비행기 주문 제약시간 & 슬롯 발주 시간 초기화
	void searchOrderPlaneRequestSlot()
	{
		for (int i = 0; i < gl.PlaneDeliveryTime.Count; ++i)
		{
			if (gl.PlaneDeliveryTime[i] > gl.CurrentTime)
			{
				gl.PlaneDeliverySecond[i] = (int)DateFunc.getTimeInterval(gl.CurrentTime, gl.PlaneDeliveryTime[i]) + 1;	// 1초 더함
			}
			else
			{
				gl.PlaneDeliverySecond[i] = 0;
			}
		}
		for (int i = 0; i < gl.User.request_slot_max; ++i)
		{
			if (gl.SlotRequestTime[i] != 0)
			{
				if (gl.SlotRequestTime[i] > gl.CurrentTime)
				{
					gl.RemainSlotRequestSecond[i] = (int)DateFunc.getTimeInterval(gl.CurrentTime, gl.SlotRequestTime[i]) + 1;	// 1초 더함
				}
				else
				{
					gl.RemainSlotRequestSecond[i] = 0;
				}
			}
		}
		if (gl.AirportBuildTime != 0)
		{
			if (gl.AirportBuildTime > gl.CurrentTime)
			{
				gl.RemainAirportBuildSecond = (int)DateFunc.getTimeInterval(gl.CurrentTime, gl.AirportBuildTime) + 1;	// 1초 더함
			}
			else
			{
				gl.RemainAirportBuildSecond = 0;
			}
		}
		resetDeliveryTime();
		resetSlotRequestTime();
		resetAirportBuildTime();
	}

	// 비행기 주문 발주 시간 리셋
	void	resetDeliveryTime()
	{
		for (int i = gl.PlaneDeliveryTime.Count - 1; i >= 0; --i)
		{
			if (gl.PlaneDeliverySecond[i] == 0 && gl.PlaneDeliveryTime[i] != 0)
			{
				for (int j = 0; j < gl.PlaneNum[0]; j++)
				{
					if (gl.PlaneDeliveryTime[i] == gl.Plane[0, j].delivery_time)
					{
						gl.Plane[0, j].order_status = 0;
						gl.Plane[0, j].delivery_time = 0;
					}
				}
				// 지워서 배열 위치 이동시켜준다.
				gl.PlaneDeliveryTime.RemoveAt(i);
				gl.PlaneDeliverySecond.RemoveAt(i);
				
			}
		}
	}

	// 비행기 주문 발주 체크
	void	checkPlaneDeliveryTime()
	{
		for(int i = 0; i < gl.PlaneDeliveryTime.Count; i++)
		{
			if(gl.PlaneDeliverySecond[i] == 0 && gl.PlaneDeliveryTime[i] != 0)
			{
				// 발주 처리 요청
				string body = gl.UserID + "` " + gl.Passwd;
				RequestToServer2("plane/order_done.php", body, REQUEST2.ORDER_PLANE_DONE, true);
				
				break; // 동시에 겹쳐서 발주 될 일은 없다
			}
		}
	}

	// 슬롯 발주 시간 리셋
	void	resetSlotRequestTime()
	{
		for (int i = 0; i < gl.User.request_slot_max; i++)
		{
			if (gl.RemainSlotRequestSecond[i] == 0 && gl.SlotRequestTime[i] != 0)
			{
				gl.SlotRequestTime[i] = 0;
				
				// 유저 슬롯 정보 올린다
				gl.UserAirport[gl.SlotRequestAirportIdx[i, 0], gl.SlotRequestAirportIdx[i, 1]].owned_slot += 
					gl.UserAirport[gl.SlotRequestAirportIdx[i, 0], gl.SlotRequestAirportIdx[i, 1]].request_slot;
				gl.UserAirport[gl.SlotRequestAirportIdx[i, 0], gl.SlotRequestAirportIdx[i, 1]].request_slot = 0;
			}
		}
	}

	// 슬롯 주문 발주 체크
	void	checkRequestSlotTime()
	{
		for (int i = 0; i < gl.User.request_slot_max; i++)
		{
			if (gl.RemainSlotRequestSecond[i] == 0 && gl.SlotRequestTime[i] != 0)
			{
				// 발주 처리 요쳥
				string body = gl.UserID + "` " + gl.Passwd;
				RequestToServer2("airport/request_slot_done.php", body, REQUEST2.REQUEST_SLOT_DONE, true);
				
				break; // 동시에 겹쳐서 발주 될 일은 없다
			}
		}
	}
	
	// 공항건설 시간 리셋
	void	resetAirportBuildTime()
	{
		if (gl.RemainAirportBuildSecond == 0 && gl.AirportBuildTime != 0)
		{	
			gl.AirportBuildTime = 0;
			
			// 단일 공항 정보 요청
			string body = gl.AirportBuildCityIdx.ToString() + "` " +  gl.AirportBuildAirportIdx + "` 0` " + gl.UserID + "` " + gl.Passwd;
			RequestToServer2("airport/get_airport_info.php", body, REQUEST2.GET_AIRPORT_INFO);
		}
	}
	
	// 건설 체크
	void	checkAirportBuildTime()
	{
		if (gl.RemainAirportBuildSecond == 0 && gl.AirportBuildTime != 0)
		{
			// 건설 처리 요청
			string body = gl.UserID + "` " + gl.Passwd;
			RequestToServer2("airport/build_airport_done.php", body, REQUEST2.BUILD_AIRPORT_DONE, true);
			
		}
	}
	
	//자기알림 체크
	void	checkNewMail()
	{
		string body = gl.UserID + "` " + gl.Passwd;
		RequestToServer2("message/check_message.php", body, REQUEST2.CHECK_NEW_MAIL);
	}

	// 점검시간 체크
	void	checkMaintenanceTime()
	{
		if (gl.CurrentTime == gl.MaintenanceTime)
		{
			if (Application.loadedLevelName.Equals("GameMain"))
			{
				showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 140);
			}
		}
	}
	
	// 로그아웃
	public void logOut()
	{	
		// 타이머 종료
		StartCoroutine(Exit());
		
	}

	// <summary>
	// 타이틀 화면 표시, 로그아웃 메시지 표시
	// </summary>
	IEnumerator Exit()
	{
		is_running_timer = false;
		StopCoroutine("DateTimer");
		
		// 게임 내부 데이터 초기화
		gl.DataReInit();
		
		// 타이틀로 이동
		AsyncOperation sync_oper = Application.LoadLevelAsync("Title");
		while (!sync_oper.isDone)
		{
			yield return new WaitForSeconds(0.01f);
		}
		
		SceneLoader.gl.PlayMusic();

		showLogoutMessage();
	}
	
	void showLogoutMessage()
	{
		if (gl.LogoutReason == 0){
			showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.YES_NO, 14);
		}
		else if (gl.LogoutReason == 1){
			showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 75);
		}
		else if (gl.LogoutReason == 2){
			showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 196);
		}
		else if(gl.LogoutReason == 5)
        {
			showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 15);
		}
	}
	
	public void NextFromSelectMainHubVC()
	{
		gl.IsRedownload = false;
		// 유저 정보 불러오기 - 1차
		requestUserData(REQUEST.LOAD_USER_DATA_1);
	}
	
	// 게임 메인 캔버스 가져옴 GameMain씬 필요
	void updateGameMainCanvas(string func_name)
	{	
		if (GameMainCanvas != null)
		{
			GameMainCanvas.SendMessage(func_name, SendMessageOptions.DontRequireReceiver);
		}
	}

	// 유저 정보 요청 처리
	void requestUserData(REQUEST idx)
	{	
		// 로딩 화면 출력
		if(idx == REQUEST.LOAD_USER_DATA_1)
		{
			loadLoadingVC();
			
			loading_vc.SendMessage("initProgress", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			// LoadingVC
			loading_vc.SendMessage("setProgress", (((int)idx -  100) / 8.0f), SendMessageOptions.DontRequireReceiver);	// 7개 -> 7/7(7/7 ~ 0/7)
		}
		
		// 서버로 진행 현황을 날림
		request_idx = idx;

		string body = gl.UserID + "` " + gl.Passwd + "` " + gl.IsPreGame.ToString();
		
		if (request_idx == REQUEST.LOAD_USER_DATA_1)
		{
			body += "` 1" + "` " + 1 + "` " + gl.DeveloperLogin;
			RequestToServer("login/load_user_data1_3.php", body, false);

		}
		else if (request_idx == REQUEST.LOAD_USER_DATA_2)
		{
			RequestToServer("login/load_user_data2_a.php", body, false);
		}
		else if (request_idx == REQUEST.LOAD_USER_DATA_3)
		{
			RequestToServer("login/load_user_data3_1.php", body, false);
		}
		else if (request_idx == REQUEST.LOAD_USER_DATA_4)
		{
			RequestToServer("login/load_user_data4_1.php", body, false);
		}
		else if (request_idx == REQUEST.LOAD_USER_DATA_5)
		{
			body = body + "` " + gl.Language.ToString();
			RequestToServer("login/load_user_data5_1.php", body, false);
		}
		else if (request_idx == REQUEST.LOAD_USER_DATA_6)
		{
			RequestToServer("login/load_user_data6_1.php", body, false);
		}
		else if (request_idx == REQUEST.LOAD_USER_DATA_7)
		{
			RequestToServer("login/load_user_data7.php", body, false);
		}
	}
	
	// 유저 정보 불러오기
	bool	loadUserData(string content, REQUEST req_idx)
	{
		int i = 0;
		string[] splitArray = System.Text.RegularExpressions.Regex.Split(content, "` ");
		
		if (splitArray[splitArray.Length - 1].Equals("load_ok"))
		{
			if (req_idx == REQUEST.LOAD_USER_DATA_1)
			{
				gl.ChannelNum = int.Parse(splitArray[i++]);
				gl.UserIDNum[0] = int.Parse(splitArray[i++]);
				gl.TurnNum = int.Parse(splitArray[i++]);
				gl.NextTurnOverTime = long.Parse(splitArray[i++]);
				gl.Reward = int.Parse(splitArray[i++]) + 1;
				i++;
				int mail_tab0_num = int.Parse(splitArray[i++]);
				if (mail_tab0_num > 0)
				{
					gl.IsNewMail = true;
				}
				int alliance_mail_tab2_num = int.Parse(splitArray[i++]);
				if (alliance_mail_tab2_num > 0)
				{
					gl.IsNewAllianceMail = true;
				}
				gl.TutorialDone = int.Parse(splitArray[i++]);
				gl.Nickname = splitArray[i++];
				gl.CompanyCash = long.Parse(splitArray[i++]);
				gl.CompanyValue[0] = long.Parse(splitArray[i++]); //value;		순위가 올바르지 않을 수 있으니 여기 넣지말고 게임화면으로 들어가서 순위에 따라 값을 계산해 준다
				gl.User.level = int.Parse(splitArray[i++]);
				gl.Credit = int.Parse(splitArray[i++]);
				gl.CompanyName[0] = splitArray[i++];
				gl.CompanyLogoIndex[0] = int.Parse(splitArray[i++]);
				gl.MainCity[0] = int.Parse(splitArray[i++]);
				gl.User.alliance_id = int.Parse(splitArray[i++]);

				int provitional_int_for_color;
				for (int j = 0; j < 8; j++)
				{
					provitional_int_for_color = int.Parse(splitArray[i++]);
					gl.CompanyPlaneColor[0, j, 0] = (provitional_int_for_color % 256);
					gl.CompanyPlaneColor[0, j, 1] = (provitional_int_for_color / 256) % 256;
					gl.CompanyPlaneColor[0, j, 2] = (provitional_int_for_color / (256 * 256)) % 256;
				}
				
				for (int j = 0; j < 6; j++) // value 체크
				{
					gl.NameValue[0, j] = float.Parse(splitArray[i++], CultureInfo.InvariantCulture);
				}
				gl.ServiceLevel[0] = float.Parse(splitArray[i++], CultureInfo.InvariantCulture);
				
				for (int j = 0; j < 6; j++)
				{	// 0: 서비스, 1: 운영, 2: 정비, 3: 취항지 관리, 4: 광고, 5: 항공기 구매 (default: 전부 1)
					gl.InvestAdv[j] = int.Parse(splitArray[i++]);
				}
				gl.InvestService = int.Parse(splitArray[i++]);		
				gl.User.salary_basis = int.Parse(splitArray[i++]);
				gl.SalaryRate = int.Parse(splitArray[i++]);			
				gl.EmployeeRate = int.Parse(splitArray[i++]);		
				gl.HoldingFuel = float.Parse(splitArray[i++], CultureInfo.InvariantCulture);		// 보유연료
				gl.AveFuelPrice = int.Parse(splitArray[i++]);		// 연료 평균단가

				int j_max = 2;  // 0: 개인, 1: 연합
				for (int j = 0; j < j_max; j++)
				{
					gl.User.passenger_income[j] = int.Parse(splitArray[i++]);
					gl.User.cargo_income[j] = int.Parse(splitArray[i++]);
					gl.User.subbiz_income[j] = int.Parse(splitArray[i++]);
					gl.User.airport_income[j] = int.Parse(splitArray[i++]);
					gl.User.personal_exp[j] = int.Parse(splitArray[i++]);
					gl.User.fuel_exp[j] = int.Parse(splitArray[i++]);
					gl.User.invest_exp[j] = int.Parse(splitArray[i++]);
					gl.User.slot_exp[j] = int.Parse(splitArray[i++]);
					gl.User.office_exp[j] = int.Parse(splitArray[i++]);
					gl.User.facility_exp[j] = int.Parse(splitArray[i++]);
					gl.User.maintenance_exp[j] = int.Parse(splitArray[i++]);
					gl.User.lease_exp[j] = int.Parse(splitArray[i++]);
					gl.User.alliance_exp[j] = int.Parse(splitArray[i++]);
					gl.User.tax_exp[j] = int.Parse(splitArray[i++]);
					gl.User.insurance_exp[j] = int.Parse(splitArray[i++]);
				}
		
				gl.User.buyplane_exp = int.Parse(splitArray[i++]);				// 전체		
				gl.User.sellplane_income = int.Parse(splitArray[i++]);			// 개인
				gl.User.fuel_exp_save = int.Parse(splitArray[i++]);				// 개인
				gl.User.maintenance_exp_save = int.Parse(splitArray[i++]);		// 개인
				gl.User.depreciation = int.Parse(splitArray[i++]);				// 개인
				gl.User.airport_value = long.Parse(splitArray[i++]);			// 공항자산
				gl.User.request_slot_max = int.Parse(splitArray[i++]);
				gl.User.order_plane_max = int.Parse(splitArray[i++]);
		
				int register_day = int.Parse(splitArray[i++]);
				
				long daily_login_check_bit = long.Parse(splitArray[i++]);
				for (int j = 0; j < 10; ++j)
				{
					gl.DailyLoginCheck[9 - j] = (int)(daily_login_check_bit % 10);
					daily_login_check_bit = daily_login_check_bit / 10;
				}
				long quest_complete_bit = long.Parse(splitArray[i++]);
				for (int j = 0; j < 10; ++j)
				{
					gl.QuestComplete[9 - j] = (int)(quest_complete_bit % 10);
					quest_complete_bit = quest_complete_bit / 10;
				}

				gl.User.mna_user_idx = int.Parse(splitArray[i++]);
				gl.PromotionCard = int.Parse(splitArray[i++]);
				int promotion_card_get_turn = int.Parse(splitArray[i++]);
				gl.IsGetPromotionCardTurn = promotion_card_get_turn > 0 ? true : false;
				gl.User.landing_success = int.Parse(splitArray[i++]);
				gl.User.landing_trial = int.Parse(splitArray[i++]);
				int number_of_histories = int.Parse(splitArray[i++]);
				for (int j = 0; j < number_of_histories; ++j)
                {
					gl.ValueAverageHistory[j] = int.Parse(splitArray[i++]);
					gl.PassengerAverageHistory[j] = int.Parse(splitArray[i++]);
					gl.CargoAverageHistory[j] = int.Parse(splitArray[i++]);
					gl.TravelerHistory[j] = float.Parse(splitArray[i++], CultureInfo.InvariantCulture);
					gl.FuelPriceHistory[j] = float.Parse(splitArray[i++], CultureInfo.InvariantCulture);
				}
				for (int j = number_of_histories; j < 60; ++j)
                {
					gl.ValueAverageHistory[j] = 0;
					gl.PassengerAverageHistory[j] = 0;
					gl.CargoAverageHistory[j] = 0;
					gl.TravelerHistory[j] = 0.0f;
					gl.FuelPriceHistory[j] = 0.0f;
				}
				for (int j = 0; j < 60; ++j)
                {
					gl.User.value_history[j] = int.Parse(splitArray[i++]);
				}
				for (int j = 0; j < 60; ++j)
                {
					gl.User.passenger_history[j] = int.Parse(splitArray[i++]);
				}
				for (int j = 0; j < 60; ++j)
                {
					gl.User.cargo_history[j] = int.Parse(splitArray[i++]);
				}
				gl.EndTurnNum = int.Parse(splitArray[i++]);
				gl.ChannelUserNum = int.Parse(splitArray[i++]);

				for (int j = 0; j < 6; ++j)
                {
					gl.PlaneDeliverSecondByLevel[j] = int.Parse(splitArray[i++]);
				}
				for (int j = 0; j < 6; ++j)
                {
					gl.SlotRequestSecondByLevel[j] = int.Parse(splitArray[i++]);
				}
				
				gl.AirportBuildSecond = int.Parse(splitArray[i++]);

				for (int j = 0; j < 2; ++j)
                {
					gl.SlotRequestExpressCredit[j] = int.Parse(splitArray[i++]);
				}
				gl.FuelTankCredit = int.Parse(splitArray[i++]);
				gl.MaintenanceCredit = int.Parse(splitArray[i++]);
				gl.LoungeCredit = int.Parse(splitArray[i++]);
				gl.OtherCompanyViewCredit = int.Parse(splitArray[i++]);

				// 로그인 보상 횟수
				float whichDay = 0;
				if (gl.TurnNum < 120)
					whichDay = (float)(gl.TurnNum - register_day) / 24;
				else if (register_day < 120)
					whichDay = (float)(120 - register_day) / 24 + (float)(gl.TurnNum - 120) / 12;
				else
					whichDay = (float)(gl.TurnNum - register_day) / 12;
				
				if (whichDay < 0) whichDay = 0;
				gl.DailyLoginCount = (int)whichDay;
			}
			else if (req_idx == REQUEST.LOAD_USER_DATA_2)
			{
				// 가진 슬롯 정보 초기화
				for (int r1 = 0; r1 < 487; ++r1)
					for (int r2 = 0; r2 < 3; ++r2)
					{
						gl.UserAirport[r1, r2].owned_slot = 0;		// 보유 슬롯
						gl.UserAirport[r1, r2].used_slot = 0;		// 사용 슬롯
						gl.UserAirport[r1, r2].request_slot = 0;	// 요구 슬롯
						gl.UserAirport[r1, r2].counter = 0;			// 카운터
						gl.UserAirport[r1, r2].counter_usage = 0;	// 카운터 사용도
						gl.UserAirport[r1, r2].office = 0;			// 사무실
						gl.UserAirport[r1, r2].office_usage = 0;	// 사무실 사용도
						gl.UserAirport[r1, r2].lounge = 0;			// 라운지
						gl.UserAirport[r1, r2].fuel_tank = 0;		// 연료탱크
						gl.UserAirport[r1, r2].mnt_depot = 0;		// 정비고
						gl.UserAirport[r1, r2].warehouse = 0;		// 화물창고
						gl.UserAirport[r1, r2].hotel = 0;			// 호텔
						gl.UserAirport[r1, r2].travel_agency = 0;	// 여행사
						gl.UserAirport[r1, r2].limousine = 0;		// 리무진
						gl.UserAirport[r1, r2].hotel_profit = 0;		// 호텔 수익
						gl.UserAirport[r1, r2].travel_agency_profit = 0;// 여행사 수익
						gl.UserAirport[r1, r2].limousine_profit = 0;	// 리무진 수익
						gl.UserAirport[r1, r2].promotion = 0;		// 프로모션
						gl.UserAirport[r1, r2].promotion_start_turn = -120;		// 프로모션 시작 턴
					}
				
				// For Request Slot
				for (int r = 0; r < 4; ++r)
				{
					gl.RemainSlotRequestSecond[r] = 0;
					gl.SlotRequestTime[r] = 0;
				}
				
				int n_user_slot = int.Parse(splitArray[i++]);
				
				// For Request Slot : 값에 따라 루프를 돌며 발주 카운트 체크
				int cur_idx = 0;
				for (int r = 0; r < n_user_slot; ++r)
				{
					int	c_index, a_index;
					c_index = int.Parse(splitArray[i++]);
					a_index = int.Parse(splitArray[i++]);
					
					// 유저가 가진 슬롯 정보 설정. 전체 사용자 슬롯 사용도는 다른 곳에서 체크
					gl.UserAirport[c_index, a_index].owned_slot = int.Parse(splitArray[i++]);		// 보유 슬롯
					gl.UserAirport[c_index, a_index].used_slot = int.Parse(splitArray[i++]);		// 사용 슬롯
					gl.UserAirport[c_index, a_index].request_slot = int.Parse(splitArray[i++]);	// 요구 슬롯

					gl.UserAirport[c_index, a_index].counter = int.Parse(splitArray[i++]);			// 카운터
					gl.UserAirport[c_index, a_index].counter_usage = float.Parse(splitArray[i++], CultureInfo.InvariantCulture);	// 카운터 사용률
					gl.UserAirport[c_index, a_index].office = int.Parse(splitArray[i++]);			// 사무실
					gl.UserAirport[c_index, a_index].office_usage = float.Parse(splitArray[i++], CultureInfo.InvariantCulture);	// 사무실 사용률
					gl.UserAirport[c_index, a_index].lounge = int.Parse(splitArray[i++]);			// 라운지
					gl.UserAirport[c_index, a_index].fuel_tank = int.Parse(splitArray[i++]);		// 연료탱크 크기
					gl.UserAirport[c_index, a_index].mnt_depot = int.Parse(splitArray[i++]);		// 정비고 규모
					gl.UserAirport[c_index, a_index].warehouse = int.Parse(splitArray[i++]);		// 화물창고
					gl.UserAirport[c_index, a_index].hotel = int.Parse(splitArray[i++]);			// 호텔
					gl.UserAirport[c_index, a_index].travel_agency = int.Parse(splitArray[i++]);	// 여행사
					gl.UserAirport[c_index, a_index].limousine = int.Parse(splitArray[i++]);		// 리무진
					gl.UserAirport[c_index, a_index].hotel_profit = int.Parse(splitArray[i++]);		// 호텔 수익
					gl.UserAirport[c_index, a_index].travel_agency_profit = int.Parse(splitArray[i++]);// 여행사 수익
					gl.UserAirport[c_index, a_index].limousine_profit = int.Parse(splitArray[i++]);	// 리무진 수익
					int promotion_int = int.Parse(splitArray[i++]);					// 프로모션
					int promotion_start_turn_int = int.Parse(splitArray[i++]);		// 프로모션 시작 턴
					if (promotion_start_turn_int >= 0)
                    {
						for (int idx = 0; idx < 3; ++idx)
                        {
							gl.UserAirport[c_index, idx].promotion = promotion_int;
							gl.UserAirport[c_index, idx].promotion_start_turn = promotion_start_turn_int;
						}
					}
					
					// 요구 슬롯 배송 타이머 인덱스 찾기
					long slot_request_time = long.Parse(splitArray[i++]);
					if (slot_request_time != 0)
					{
						gl.SlotRequestTime[cur_idx] = slot_request_time;
						gl.SlotRequestAirportIdx[cur_idx, 0] = c_index;
						gl.SlotRequestAirportIdx[cur_idx, 1] = a_index;
						cur_idx++;
					}
					

				}

			}
			else if (req_idx == REQUEST.LOAD_USER_DATA_3)
			{
				gl.PlaneDeliverySecond.Clear();
				gl.PlaneDeliveryTime.Clear();

				// 가진 비행기 정보 초기화
				for (int r = 0; r < 6000; ++r)
				{
					gl.Plane[0, r].idx = 0;
					gl.Plane[0, r].route_idx = -1;
					gl.Plane[0, r].delivery_time = 0;
				}
				
				gl.PlaneNum[0] = int.Parse(splitArray[i++]);
				
				for (int r = 0; r < gl.PlaneNum[0]; ++r)
				{
					gl.Plane[0, r].idx = int.Parse(splitArray[i++]);
					gl.Plane[0, r].model = int.Parse(splitArray[i++]);
					gl.Plane[0, r].order_status = int.Parse(splitArray[i++]);
					gl.Plane[0, r].value = int.Parse(splitArray[i++]);
					gl.Plane[0, r].lifetime_left = int.Parse(splitArray[i++]);
					gl.Plane[0, r].satisfaction = int.Parse(splitArray[i++]);
					gl.Plane[0, r].engine = int.Parse(splitArray[i++]);
					gl.Plane[0, r].coating = int.Parse(splitArray[i++]);
					gl.Plane[0, r].speed = float.Parse(splitArray[i++], CultureInfo.InvariantCulture);
					gl.Plane[0, r].flight_range = int.Parse(splitArray[i++]);
					gl.Plane[0, r].fuel_efficiency = float.Parse(splitArray[i++], CultureInfo.InvariantCulture);
					for (int j = 0; j < 3; j++)
					{
						gl.Plane[0, r].seat_num[j] = int.Parse(splitArray[i++]);
					}
					for (int j = 0; j < 3; j++)
					{
						gl.Plane[0, r].seat_pitch[j] = int.Parse(splitArray[i++]);
					}
					for (int j = 0; j < 3; j++)
					{
						gl.Plane[0, r].seat_classify[j] = int.Parse(splitArray[i++]);
					}
					gl.Plane[0, r].route_idx = int.Parse(splitArray[i++]);
					gl.Plane[0, r].sell_price = int.Parse(splitArray[i++]);
					gl.Plane[0, r].delivery_time = long.Parse(splitArray[i++]);
					gl.Plane[0, r].renovated_turn = int.Parse(splitArray[i++]);

					// 발주 시간 체크 배열에 넣기
					if (gl.Plane[0, r].delivery_time > 0)
					{
						// 이미 등록 되었다면 넣지 않는다
						bool is_existed = false;
						for (int time_i = 0; time_i < gl.PlaneDeliveryTime.Count; ++time_i)
						{
							if (gl.PlaneDeliveryTime[time_i] == gl.Plane[0, r].delivery_time)
							{
								is_existed = true;
								break;
							}
						}
						if (!is_existed)
						{
							// 비행기 주문 넣기
							gl.PlaneDeliveryTime.Add(gl.Plane[0, r].delivery_time);
							gl.PlaneDeliverySecond.Add(0);
						}
					}
					
				}
			}
			else if (req_idx == REQUEST.LOAD_USER_DATA_4)
			{
				// 가진 취항지 정보 초기화
				for (int r = 0; r < 4000; ++r)
				{
					gl.Route[0, r].idx = 0;
				}
				
				gl.RouteNum[0] = int.Parse(splitArray[i++]);
				
				for(int r = 0; r < gl.RouteNum[0]; r++)
				{
					gl.Route[0, r].idx = int.Parse(splitArray[i++]);
					gl.Route[0, r].classify = int.Parse(splitArray[i++]);
					gl.Route[0, r].cs = int.Parse(splitArray[i++]);
					if(gl.Route[0, r].cs > 0)
					{
						gl.Route[0, r].cs_user_idx = int.Parse(splitArray[i++]);
						gl.Route[0, r].cs_route_idx = int.Parse(splitArray[i++]);
						gl.Route[0, r].cs_company_name = splitArray[i++];
					}
					else
					{
						gl.Route[0, r].cs_user_idx = 0;
						gl.Route[0, r].cs_route_idx = 0;
						gl.Route[0, r].cs_company_name = " ";
					}
					gl.Route[0, r].stop_over = int.Parse(splitArray[i++]);
					for(int j = 0; j < 2; j++)
					{
						gl.Route[0, r].city[j] = int.Parse(splitArray[i++]);
						gl.Route[0, r].airport[j] = int.Parse(splitArray[i++]);
					}
					for(int j = 0; j < 5; j++)
					{
						gl.Route[0, r].plane_idx[j] = int.Parse(splitArray[i++]);
					}
					for(int j = 0; j < 3; j++)
					{
						gl.Route[0, r].fare[j] = int.Parse(splitArray[i++]);
					}
					gl.Route[0, r].schedule = int.Parse(splitArray[i++]);
					gl.Route[0, r].cabin_service = int.Parse(splitArray[i++]);
					gl.Route[0, r].meal = long.Parse(splitArray[i++]);

					// 이전 운영 정보
					for (int j = 0; j < 3; ++j)
					{
						gl.RoutePre[0, r].fare[j] = int.Parse(splitArray[i++]);
					}
					gl.RoutePre[0, r].schedule = int.Parse(splitArray[i++]);
					gl.RoutePre[0, r].cabin_service = int.Parse(splitArray[i++]);
					gl.RoutePre[0, r].meal = long.Parse(splitArray[i++]);

					// 계산 항목
					gl.Route[0, r].service_cost = int.Parse(splitArray[i++]);
					gl.Route[0, r].service_level = int.Parse(splitArray[i++]);
					gl.Route[0, r].satisfaction = int.Parse(splitArray[i++]);

					for (int j = 0; j < 3; ++j)
                    {
						gl.Route[0, r].occupancy_class[j] = int.Parse(splitArray[i++]);
					}
					for (int j = 0; j < 13; ++j)
                    {
						gl.Route[0, r].occupancy[j] = int.Parse(splitArray[i++]);
					}
					for (int j = 0; j < 13; ++j)
                    {
						gl.Route[0, r].passenger[j] = int.Parse(splitArray[i++]);
					}
					for (int j = 0; j < 13; ++j)
                    {
						gl.Route[0, r].profit[j] = int.Parse(splitArray[i++]);
					}
					gl.Route[0, r].start_turn = int.Parse(splitArray[i++]);
					gl.Route[0, r].favorite = int.Parse(splitArray[i++]);
				}

			}
			else if (req_idx == REQUEST.LOAD_USER_DATA_5)
			{
				gl.IsNewAlarm = false;		
				gl.IsNewAnnounce = false;		
				gl.NewNewsCount = 0;
				
				i = 1;

				// 가격 현황 초기화
				for (int r1 = 0; r1 < 487; ++r1)
				{
					gl.City[r1].hotel_price = int.Parse(splitArray[i++]);
					gl.City[r1].travel_agency_price = int.Parse(splitArray[i++]);
					gl.City[r1].limousine_price = int.Parse(splitArray[i++]);
                }
				// 산업 정보 초기화
				for (int r1 = 0; r1 < 487; ++r1)
					{
						gl.City[r1].exist = int.Parse(splitArray[i++]);
						float z1 = float.Parse(splitArray[i++], CultureInfo.InvariantCulture);
						float z2 = float.Parse(splitArray[i++], CultureInfo.InvariantCulture);
						float z3 = float.Parse(splitArray[i++], CultureInfo.InvariantCulture);
						gl.City[r1].busi_level = (int)(z1 * z3);
						gl.City[r1].tour_level = (int)(z2 * z3);
				}

				// 이벤트 체크 비트
				gl.NewsNum = int.Parse(splitArray[i++]);
				if (gl.NewsNum > 30) gl.NewsNum = 30;
				for(int r = 0; r < gl.NewsNum; r++)
                {
					gl.News[r].msg_index = int.Parse(splitArray[i++]);
					
					for(int j = 0; j < 3; ++j)
                    {
						gl.News[r].arg[j] = int.Parse(splitArray[i++]);
					}
					gl.News[r].arg_str = splitArray[i++];
					
					gl.News[r].turn = int.Parse(splitArray[i++]);
					if (gl.News[r].turn == gl.TurnNum) gl.NewNewsCount++;
				}
			
				gl.AnnounceNum = int.Parse(splitArray[i++]);
				for(int r = 0; r < gl.AnnounceNum; ++r)
                {
					gl.AnnounceContent[r] = splitArray[i++]; 
					gl.AnnounceTime[r] = long.Parse(splitArray[i++]);
				}
				if (gl.AnnounceNum > 0)
				{
					string lastTime = PlayerPrefs.GetString("ANNOUNCE_TIME");
					if (! lastTime.Equals(gl.AnnounceTime[0].ToString()))    // 저장된 lastTime이 다를 경우 읽지 않음 색 활성화
					{
						// 공지 시간이 24시간 지나지 않은 경우에만 색 활성화
						if(DateFunc.getTimeInterval(gl.AnnounceTime[0], gl.CurrentTime) < 86400) //1 day
							gl.IsNewAnnounce = true;
					}
				}
				int BaseCreditCash = int.Parse(splitArray[i++]);
				gl.BonusCredit = BaseCreditCash % 2;
				gl.BonusCash = BaseCreditCash / 2;
				
				gl.AlarmNum = int.Parse(splitArray[i++]);
				if (gl.AlarmNum > 50)
					gl.AlarmNum = 50;
				
				gl.Alarm.Clear();
				for (int r = 0; r < gl.AlarmNum; ++r)
				{	
					Global.alarm temp_alarm = new Global.alarm();
					temp_alarm.idx = int.Parse(splitArray[i++]);
					temp_alarm.msg_index = int.Parse(splitArray[i++]);
					
					temp_alarm.arg = new int[3];
					for(int j = 0; j < 3; ++j)
                    {
						temp_alarm.arg[j] = int.Parse(splitArray[i++]);
					}
					
					temp_alarm.turn = int.Parse(splitArray[i++]);

					gl.Alarm.Add(temp_alarm);
					// 지난 턴 알림이 있을 경우 new 아이콘 활성화
					if (temp_alarm.turn == (gl.TurnNum - 1)) gl.IsNewAlarm = true;
				}
				
				gl.AllianceNum = int.Parse(splitArray[i++]);
				for (int r = 0; r < gl.AllianceNum; ++r)
				{	
					gl.Alliance[r].idx = int.Parse(splitArray[i++]);
					gl.Alliance[r].logo_idx = int.Parse(splitArray[i++]);
					gl.Alliance[r].master_id = int.Parse(splitArray[i++]);
					gl.Alliance[r].name = splitArray[i++];
					gl.Alliance[r].member_num = int.Parse(splitArray[i++]);
					gl.Alliance[r].option[0] = int.Parse(splitArray[i++]);
					gl.Alliance[r].option[1] = int.Parse(splitArray[i++]);
					gl.Alliance[r].option[2] = int.Parse(splitArray[i++]);
				}
			}
			else if (req_idx == REQUEST.LOAD_USER_DATA_6)
			{
				// 가진 도시, 회사 초기화
				for (int r1 = 0; r1 < 487; ++r1)
					for (int r2 = 0; r2 < 3; ++r2)
					{
						gl.AirportInfo[r1, r2].own = 0;		
						gl.AirportInfo[r1, r2].level = -3;
						gl.AirportInfo[r1, r2].owner = "National";
						gl.AirportInfo[r1, r2].used_slot = 0;
						gl.AirportInfo[r1, r2].total_slot = 0;
					}
				
				gl.RemainAirportBuildSecond = 0;
				gl.AirportBuildTime = 0;

				int testCnt = int.Parse(splitArray[i++]);
				for (int j = 0; j < testCnt; j++)
				{
					int	c_index, a_index;
					c_index = int.Parse(splitArray[i++]);
					a_index = int.Parse(splitArray[i++]);
					int idx = int.Parse(splitArray[i++]);
					if(idx > 0 || a_index > 0)
					{
						gl.AirportInfo[c_index, a_index].own = idx;
						gl.AirportInfo[c_index, a_index].owner = splitArray[i++]; 
						gl.AirportInfo[c_index, a_index].name = splitArray[i++]; 
						gl.AirportInfo[c_index, a_index].code = splitArray[i++]; 
						gl.AirportInfo[c_index, a_index].background_img = int.Parse(splitArray[i++]); 
					}
					gl.AirportInfo[c_index, a_index].airport_style = int.Parse(splitArray[i++]); 
					gl.AirportInfo[c_index, a_index].airport_style = gl.AirportInfo[c_index, a_index].airport_style % 2;
					gl.AirportInfo[c_index, a_index].level = int.Parse(splitArray[i++]);
					gl.AirportInfo[c_index, a_index].runaway_num = int.Parse(splitArray[i++]); 
					gl.AirportInfo[c_index, a_index].total_slot = int.Parse(splitArray[i++]);
					gl.AirportInfo[c_index, a_index].used_slot = int.Parse(splitArray[i++]); 
					gl.AirportInfo[c_index, a_index].passanger_num = int.Parse(splitArray[i++]);
					gl.AirportInfo[c_index, a_index].cargo_ton = int.Parse(splitArray[i++]);
					gl.AirportInfo[c_index, a_index].route_num = int.Parse(splitArray[i++]);
					gl.AirportInfo[c_index, a_index].slot_cost = int.Parse(splitArray[i++]);
					gl.AirportInfo[c_index, a_index].landing_cost = int.Parse(splitArray[i++]);
					gl.AirportInfo[c_index, a_index].office_cost = int.Parse(splitArray[i++]);
					gl.AirportInfo[c_index, a_index].counter_cost = int.Parse(splitArray[i++]);
					gl.AirportInfo[c_index, a_index].lounge_cost = int.Parse(splitArray[i++]);
					gl.AirportInfo[c_index, a_index].fueltank_cost = int.Parse(splitArray[i++]);
					gl.AirportInfo[c_index, a_index].mnt_depot_cost = int.Parse(splitArray[i++]);
					gl.AirportInfo[c_index, a_index].warehouse_cost = int.Parse(splitArray[i++]);
					if (idx > 0 || a_index > 0)
					{
						long build_time = long.Parse(splitArray[i++]);
						if(build_time > 0)
                        {
							gl.AirportBuildTime = build_time;
							gl.AirportBuildCityIdx = c_index;
							gl.AirportBuildAirportIdx = a_index;
						}
						if (gl.AirportInfo[c_index, a_index].own == gl.UserIDNum[0])
						{
							gl.AirportInfo[c_index, a_index].slot_cost_next = int.Parse(splitArray[i++]);
							gl.AirportInfo[c_index, a_index].office_cost_next = int.Parse(splitArray[i++]);
							gl.AirportInfo[c_index, a_index].counter_cost_next = int.Parse(splitArray[i++]);
							gl.AirportInfo[c_index, a_index].lounge_cost_next = int.Parse(splitArray[i++]);
							gl.AirportInfo[c_index, a_index].warehouse_cost_next = int.Parse(splitArray[i++]);
							gl.AirportInfo[c_index, a_index].slot_income = int.Parse(splitArray[i++]);
							gl.AirportInfo[c_index, a_index].office_income = int.Parse(splitArray[i++]);
							gl.AirportInfo[c_index, a_index].counter_income = int.Parse(splitArray[i++]);
							gl.AirportInfo[c_index, a_index].lounge_income = int.Parse(splitArray[i++]);
							gl.AirportInfo[c_index, a_index].storage_income = int.Parse(splitArray[i++]);
							gl.AirportInfo[c_index, a_index].maintenance_income = int.Parse(splitArray[i++]);
							gl.AirportInfo[c_index, a_index].fueltank_income = int.Parse(splitArray[i++]);
							gl.AirportInfo[c_index, a_index].tax_income = int.Parse(splitArray[i++]);
						}
						else
                        {
							gl.AirportInfo[c_index, a_index].total_income = int.Parse(splitArray[i++]);
						}
					}
				}
				testCnt = int.Parse(splitArray[i++]);
				for (int j = 0; j < testCnt; j++)
				{
					int model = int.Parse(splitArray[i++]);
					
					gl.PlaneInfo[model].time_test = int.Parse(splitArray[i++]);
					gl.PlaneInfo[model].time_production = int.Parse(splitArray[i++]);
					gl.PlaneInfo[model].time_prod_end = int.Parse(splitArray[i++]);
					gl.PlaneInfo[model].price = int.Parse(splitArray[i++]);
					int leasing = int.Parse(splitArray[i++]);
					gl.PlaneInfo[model].leasing = leasing > 0 ? true : false;
					gl.PlaneInfo[model].max_payload = int.Parse(splitArray[i++]);
					gl.PlaneInfo[model].flight_range = int.Parse(splitArray[i++]);
					gl.PlaneInfo[model].speed = float.Parse(splitArray[i++], CultureInfo.InvariantCulture);
					gl.PlaneInfo[model].fuel_efficiency = float.Parse(splitArray[i++], CultureInfo.InvariantCulture);
					gl.PlaneInfo[model].preference = int.Parse(splitArray[i++]);
				}
				
				gl.RankUserNum[0] = int.Parse(splitArray[i++]);		// 순위 체크할 유저 수
				for (int r = 0; r < gl.RankUserNum[0]; ++r)
				{	
					gl.UserRank[0, r].rank = int.Parse(splitArray[i++]);					// 해당 항목에 대한 유저 순위
					gl.UserRank[0, r].pre_rank = int.Parse(splitArray[i++]);				// 해당 항목에 대한 유저의 전 턴 순위
					gl.UserRank[0, r].company_name = splitArray[i++];			// 항목
					gl.UserRank[0, r].nick_name = splitArray[i++];			// 항목
					gl.UserRank[0, r].value = long.Parse(splitArray[i++]);						// 항목
					gl.UserRank[0, r].route_num = int.Parse(splitArray[i++]);
					gl.UserRank[0, r].plane_num = int.Parse(splitArray[i++]);
					gl.UserRank[0, r].logo_idx = int.Parse(splitArray[i++]);
					gl.UserRank[0, r].alliance_id = int.Parse(splitArray[i++]);
					gl.UserRank[0, r].star = int.Parse(splitArray[i++]);
				}
				for (int r = 1; r < 3; ++r)
				{
					gl.RankUserNum[r] = int.Parse(splitArray[i++]);
					for (int r2 = 0; r2 < gl.RankUserNum[r]; ++r2)
					{	
						gl.UserRank[r, r2].rank = int.Parse(splitArray[i++]);
						gl.UserRank[r, r2].pre_rank = int.Parse(splitArray[i++]);
						gl.UserRank[r, r2].company_name = splitArray[i++];
						gl.UserRank[r, r2].nick_name = splitArray[i++];
						gl.UserRank[r, r2].route_num = int.Parse(splitArray[i++]);
						gl.UserRank[r, r2].plane_num = int.Parse(splitArray[i++]);
						gl.UserRank[r, r2].logo_idx = int.Parse(splitArray[i++]);
						gl.UserRank[r, r2].alliance_id = int.Parse(splitArray[i++]);
						gl.UserRank[r, r2].star = int.Parse(splitArray[i++]);
						gl.UserRank[r, r2].value = long.Parse(splitArray[i++]);
					}
				}
			
				//rank 에 따라 idx 정하고, 버블 정렬
				for (int r = 0; r < 3; ++r)
				{
					for (int r2 = 0; r2 < gl.RankUserNum[r]; ++r2)
					{	
						gl.UserRank[r, r2].idx = 0;
					}
					for (int r2 = 0; r2 < gl.RankUserNum[r] - 1; ++r2)
					{
						for (int r3 = r2 + 1; r3 < gl.RankUserNum[r]; ++r3)
						{
							if (gl.UserRank[r, r2].rank > gl.UserRank[r, r3].rank)
							{
								gl.UserRank[r, r2].idx += 1;
							}
							else
							{
								gl.UserRank[r, r3].idx += 1;
							}
						}
					}
				}
			
				//my_rank, my_rank_change
				for (int r = 0; r < 3; ++r)
				{			
					gl.User.my_rank[r] = int.Parse(splitArray[i++]);
					gl.User.my_rank_change[r] = int.Parse(splitArray[i++]);
				}
				
				//color_of_company
				for (int r = 1; r < 20; ++r)
                {
					int provitional_int_for_color;
					for (int j = 0; j < 8; j++)
					{
						provitional_int_for_color = int.Parse(splitArray[i++]);
						gl.CompanyPlaneColor[r, j, 0] = (provitional_int_for_color % 256);
						gl.CompanyPlaneColor[r, j, 1] = (provitional_int_for_color / 256) % 256;
						gl.CompanyPlaneColor[r, j, 2] = (provitional_int_for_color / (256 * 256)) % 256;
					}
				}
			}
			else if (req_idx == REQUEST.LOAD_USER_DATA_7)
			{
				for (int j = 0; j < 487; j++)
				{
					for (int j2 = 0; j2 < 487; j2++)
					{
						for(int r1 = 0; r1 < 2; ++r1)
                        {
							gl.RouteSum[0, j, j2].company_num[r1] = 0;
							gl.RouteSum[0, j, j2].schedule_num[r1] = 0;
						}
					}
				}
				int count = int.Parse(splitArray[i++]);
				for (int j = 0; j < count; j++)
				{
					int j2, j3;
					j2 = int.Parse(splitArray[i++]);
					j3 = int.Parse(splitArray[i++]);
					for(int r1 = 0; r1 < 2; ++r1)
                    {
						gl.RouteSumOrg[j2, j3].company_num[r1] = int.Parse(splitArray[i++]);
						gl.RouteSumOrg[j2, j3].schedule_num[r1] = int.Parse(splitArray[i++]);
						gl.RouteSumOrg[j3, j2].company_num[r1] = gl.RouteSumOrg[j2, j3].company_num[r1];
						gl.RouteSumOrg[j3, j2].schedule_num[r1] = gl.RouteSumOrg[j2, j3].schedule_num[r1];

						gl.RouteSum[0, j2, j3].company_num[r1] = gl.RouteSumOrg[j2, j3].company_num[r1];
						gl.RouteSum[0, j2, j3].schedule_num[r1] = gl.RouteSumOrg[j2, j3].schedule_num[r1];
						gl.RouteSum[0, j3, j2].company_num[r1] = gl.RouteSumOrg[j2, j3].company_num[r1];
						gl.RouteSum[0, j3, j2].schedule_num[r1] = gl.RouteSumOrg[j2, j3].schedule_num[r1];
					}
				}
				for (int j = 0; j < gl.RouteNum[0]; j++)
				{
					if (gl.Route[0, j].schedule > 0)
					{
						if (gl.Route[0, j].cs != 1)
						{
							gl.RouteSum[0, gl.Route[0, j].city[0], gl.Route[0, j].city[1]].company_num[gl.Route[0, j].classify] -= 1;
							gl.RouteSum[0, gl.Route[0, j].city[1], gl.Route[0, j].city[0]].company_num[gl.Route[0, j].classify] -= 1;
						}
						gl.RouteSum[0, gl.Route[0, j].city[0], gl.Route[0, j].city[1]].schedule_num[gl.Route[0, j].classify] -= gl.Route[0, j].schedule;
						gl.RouteSum[0, gl.Route[0, j].city[1], gl.Route[0, j].city[0]].schedule_num[gl.Route[0, j].classify] -= gl.Route[0, j].schedule;
					}
				}
			
			}
			return (true);
		}
		else
		{   // 메시지 출력 후 종료
			// error: 메시지를 확인해 주세요.
			gl.MessageAdd = string.Format("[{0}]", content);
			showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 15);
			closeLoadingVC();
		}
		return (false);
	}
	
	// 서버로부터 메시지 요청 왔을 때 처리
	void ResponseFromServer(string content)
	{
		// 버전체크에 대한 응답
		if ((request_idx == REQUEST.CHECK_VERSION))
		{
			string[] splitArray = System.Text.RegularExpressions.Regex.Split(content, "` ");
			int i = 0;
			string current_version = "1.3.0";
			if(splitArray.Length == 2)	// 응답이 정상적임
			{
				string version = splitArray[i++];
				gl.MaintenanceTime = long.Parse(splitArray[i++]);

				if(version.Length == 5)
				{
					if(string.Compare(current_version, version) < 0)	// 낮은 버전
					{
						closeLoadingVC();

						gl.MessageAdd = version;
						showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.YES_NO, 14);
					}
					else if(string.Compare(version, "0.0.0") == 0)	// 블록된 버전
					{
						closeLoadingVC();
						showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 75);
					}
					else
					{
						// 버전체크 끝났으면 로그인 체크
						string user_id = PlayerPrefs.GetString("CHECK_USER_ID");
						if(user_id.Length != 10 && gl.DeveloperLogin == 0)	// 첨 접속. 미등록 사용자
						{
							closeLoadingVC();

							// 회원 가입 화면 이미지 출력
							GameObject title_vc = GameObject.Find("TitleVC");
							title_vc.SendMessage("loadRegisterNicknameVC", SendMessageOptions.DontRequireReceiver);
						}
						else
						{
							request_idx = REQUEST.CHECK_LOGIN;
							string body = gl.IsPreGame.ToString() + "` " + gl.DeveloperLogin.ToString() + "` " + gl.UserID + "` " + gl.Passwd;
							RequestToServer("login/check_login_a.php", body, false);
						}
					}
				}
				else
				{
					closeLoadingVC();
					showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 75);
				}
				
			}
			else
			{
				closeLoadingVC();
				showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 75);
			}
			
		}
		else if ((request_idx == REQUEST.CHECK_LOGIN))	// 로그인에 대한 응답
		{
			string[] splitArray = System.Text.RegularExpressions.Regex.Split(content, "` ");
			
			if (splitArray.Length > 1)
			{
				gl.ChannelNum = int.Parse(splitArray[0]);
				PlayerPrefs.SetInt("SAVE_CH", gl.ChannelNum);

				if (splitArray[splitArray.Length - 1].Equals("login_ok"))
				{	// 채널 가입, 회사 설립 하지 않음 - 채널 선택 화면
					closeLoadingVC();
					Application.LoadLevel("SelectChannel");
				}
				else if (splitArray[splitArray.Length - 1].Equals("login_ok_ch"))
				{	//채널 가입됨, 회사 설립 하지 않음
					closeLoadingVC();
					Application.LoadLevel("RegisterCompany");
				}
				else if (splitArray[splitArray.Length - 1].Equals("login_ok_ch_co"))
				{	//채널 가입, 회사 설립. 메인 허브 선택지
					closeLoadingVC();					
					Application.LoadLevel("SelectMainHub");
				}
				else if (splitArray[splitArray.Length - 1].Equals("login_ok_ch_hb"))
				{	//채널 가입됨, 회사 설립 하지 않음(메인허브 채널에 접속했을 때만) - 게임 화면 로드
					gl.IsRedownload = false;
					requestUserData(REQUEST.LOAD_USER_DATA_1);
				}
				else if (splitArray[splitArray.Length - 1].Equals("no_userid"))
				{	// ch_user_id를 찾지 못함 - 가입 화면 로드
					closeLoadingVC();
					PlayerPrefs.SetString("CHECK_USER_ID", string.Empty);

					GameObject titleVC = GameObject.Find("TitleVC");	// 타이틀 화면의 ID, PW 입력 필드를 처리
					if(titleVC != null)
					{
						titleVC.SendMessage("updateView", SendMessageOptions.DontRequireReceiver);
						titleVC.SendMessage("loadRegisterNicknameVC", SendMessageOptions.DontRequireReceiver);	// 회원 가입 화면
					}
				}
				else
				{   // 메시지 출력 후 종료
					// error: 메시지를 확인해 주세요.
					closeLoadingVC();
					gl.MessageAdd = string.Format("[{0}]", content);
					showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 15);
				}
			}
			else
			{   // 메시지 출력 후 종료
				// error: 메시지를 확인해 주세요.
				closeLoadingVC();
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 15);
			}
		}
		else if (request_idx == REQUEST.LOAD_USER_DATA_1)
		{	// 유저 정보 불러오기 - 1차 로그인에 대한 응답

			// 유저 정보 불러오기 - 2차
			if (loadUserData(content, request_idx))
			{
				requestUserData(REQUEST.LOAD_USER_DATA_2);
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 15);
				closeLoadingVC();
			}
		}
		else if (request_idx == REQUEST.LOAD_USER_DATA_2)
		{
			// 유저 정보 불러오기 - 3차
			if (loadUserData(content, request_idx))
			{
				requestUserData(REQUEST.LOAD_USER_DATA_3);
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 15);
				closeLoadingVC();
			}
		}
		else if (request_idx == REQUEST.LOAD_USER_DATA_3)
		{
			// 유저 정보 불러오기 - 4차
			if (loadUserData(content, request_idx))
			{
				requestUserData(REQUEST.LOAD_USER_DATA_4);
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 15);
				closeLoadingVC();
			}

		}
		else if (request_idx == REQUEST.LOAD_USER_DATA_4)
		{
			// 유저 정보 불러오기 - 5차
			if (loadUserData(content, request_idx))
			{
				requestUserData(REQUEST.LOAD_USER_DATA_5);
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 15);
				closeLoadingVC();
			}
		}
		else if (request_idx == REQUEST.LOAD_USER_DATA_5)
		{
			// 유저 정보 불러오기 - 6차
			if (loadUserData(content, request_idx))
			{
				requestUserData(REQUEST.LOAD_USER_DATA_6);
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 15);
				closeLoadingVC();
			}
		}
		else if (request_idx == REQUEST.LOAD_USER_DATA_6)
		{
			// 유저 정보 불러오기 - 7차
			if(loadUserData(content, request_idx))
			{	
				requestUserData(REQUEST.LOAD_USER_DATA_7);
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 15);
				closeLoadingVC();
			}
		}
		else if(request_idx == REQUEST.LOAD_USER_DATA_7)
		{
			if(loadUserData(content, request_idx))
			{
				if(gl.TurnNum == gl.EndTurnNum)
				{
					gl.IsEndTurn = true;
				}
				else
				{
					gl.IsEndTurn = false;
				}

				if(!gl.IsRedownload)
                {
					loading_vc.SendMessage("setProgress", 1.0f, SendMessageOptions.DontRequireReceiver);
					
					if (gl.TutorialDone == 0)
					{
						gl.TutorialOn = true;
						if (gl.PlaneNum[0] == 0)
						{
							gl.TutorialIdx = 0;
						}
						else
						{
							gl.TutorialIdx = 15;
						}
					}
					else
					{
						gl.TutorialOn = false;
					}

					// '게임 화면 보여주기'
					Application.LoadLevel("GameMain");
					Application.LoadLevelAdditive("Airport");   // 게임 메인 로딩시 공항 정보 덮어쓰기 떄문에 씬을 따로 로딩

				}
				else
				{
					gl.IsCompetitorDetail = false;
					SceneLoader.MainButtonMgr.button_change_company.gameObject.SetActive(false);
					SceneLoader.MainButtonMgr.UpdateLandingSimulationText();

					if (gl.CompanyIndex == 1)
					{
						SceneLoader.MainButtonMgr.OnTouchChangeCompany();
					}
					else
					{
						//도시 심볼(CSymbol) 색 갱신 - 연합 : 별모양
						SceneLoader.Pmgr.UpdateAllCitySymbol();
						
						// routeHolder 새로 그림
						if (SceneLoader.GameMainScene.gameObject.activeSelf)
                        {
							SceneLoader.Pmgr.ReDrawCurve();
						}
						else
                        {
							SceneLoader.GameMainScene.RedrawRouteHolder = true;
						}
					}

					// 회사정보, 달력 새로 그림
					if(SceneLoader.MoneyVCmgr != null)
                    {
						SceneLoader.MoneyVCmgr.UpdateMoneyVC();
						SceneLoader.MoneyVCmgr.UpdateNewAlarmMark();
						SceneLoader.MoneyVCmgr.date.text = string.Format("{0}.{1}", (1960 + gl.TurnNum / 12), (gl.TurnNum % 12 + 1));
						if (gl.TurnNum == 0)
						{
							SetGui.SetButtonDisable(SceneLoader.MoneyVCmgr.money_vc_button[1]);
						}
						else
						{
							SetGui.SetButtonEnable(SceneLoader.MoneyVCmgr.money_vc_button[1]);
						}
					}
					if (gl.CityInfoOn && gl.SelectedCity >= 0)
					{
						//정보창 갱신
						SceneLoader.Pmgr.UpdateCityInfo(gl.SelectedCity);
					}
					SceneLoader.Cmgr.SetCityLabel();

					if (SceneLoader.iReportVC != null)
					{
						SceneLoader.iReportVC.updateView();
					}

					if (gl.IsAirportView)
                    {
						if (gl.IsEndTurn)
						{
							if (gl.IsAirportView)
							{
								gl.IsAirportSubView = false;
								gl.IsAirportView = false;
								gl.IsAirportFromMakeRoute = false;
								SceneLoader.AirportScene.SetAirportObject(false);
								SceneLoader.GameMainScene.SetGameMainObject(true, true);
							}
						}
						else
						{
							SceneLoader.AirportScene._AirportUIManager.updateTotalView();
						}
					}

					// 턴마감
					if (gl.IsEndTurn)
					{
						if (gl.CityInfoOn && gl.SelectedCity >= 0)
						{
							// 정보창 끔
							SceneLoader.Pmgr.OnTouchRouteInfoClear(0);
						}

						if(SceneLoader.MoneyVCmgr.isOptionShow)
                        {
							SceneLoader.MoneyVCmgr.OnTouchOption();
						}
						if (SceneLoader.MainButtonMgr.isPromotionShow)
						{
							SceneLoader.MainButtonMgr.OnTouchPromotionList();
						}
						
						SceneLoader.MainButtonMgr.OnTouchButton((int)MainButtonManager.CallFunctionIndex.NONE);
						
						SceneLoader.MoneyVCmgr.FreezeButtonForEnding();
						SceneLoader.MainButtonMgr.FreezeButtonForEnding();
					}

					if(!SceneLoader.gl.TutorialOn)
					{
						// 이전 턴 보고서 갱신
						if(SceneLoader.iTurnOverVC != null)
						{
							SceneLoader.iTurnOverVC.DestroyAction();
						}
						GameObject.Instantiate(Resources.Load("SubView/Misc/TurnOverVC"));	// LOAD_SYNCHRONOUSLY

						if (PlayerPrefs.GetInt("NEWS_TURN", 0) != gl.TurnNum && gl.NewNewsCount > 0)
						{
							if (SceneLoader.iNewsVC != null)
                            {
								SceneLoader.iNewsVC.OnTouchBack();
							}
							GameObject.Instantiate(Resources.Load("SubView/NewsVC"));
						}

						// 출석 보상 달기
						if (gl.DailyLoginCount < 10 && gl.DailyLoginCheck[gl.DailyLoginCount] == 0)
						{
							if (SceneLoader.iDailyLoginRewardVC != null)
							{
								SceneLoader.iDailyLoginRewardVC.Close();
							}
							GameObject.Instantiate(Resources.Load("SubView/LoginRewardVC"));
						}
					}
				}

				gl.CurrentRunningPlaneModelNum = 0;
				for (int j = 0; j < 155; j++)
				{
					if(gl.PlaneInfo[j].time_production <= gl.TurnNum && gl.PlaneInfo[j].time_prod_end > gl.TurnNum && gl.PlaneInfo[j].classnum > 0 && j != 94)
					{
						gl.CurrentRunningPlaneModelIdx[gl.CurrentRunningPlaneModelNum] = j;
						gl.CurrentRunningPlaneModelNum ++;
					}
				}

				gl.IsNewQuestComplete = false;
				int n_passenger_route = 0;
				for(int j = 0; j < gl.RouteNum[gl.CompanyIndex]; ++j)
                {
					if (gl.Route[0, j].cs == 0 || gl.Route[0, j].cs == 3 || gl.Route[0, j].cs == 4) n_passenger_route++;
				}
				for (int j = 0; j < 5; j++)
				{
					if (n_passenger_route >= gl.QuestRouteNum[j])
					{
						if (gl.QuestComplete[0] - 1 < j)
						{
							gl.IsNewQuestComplete = true;
							break;
						}
					}
					if (gl.User.passenger_history[0] >= gl.QuestPassengerNum[j])
					{
						if (gl.QuestComplete[1] - 1 < j)
						{
							gl.IsNewQuestComplete = true;
							break;
						}
					}
					if (gl.User.cargo_history[0] >= gl.QuestCargoNum[j])
					{
						if (gl.QuestComplete[2] - 1 < j)
						{
							gl.IsNewQuestComplete = true;
							break;
						}
					}
				}
				if (SceneLoader.MainButtonMgr != null)
				{
					SceneLoader.MainButtonMgr.UpdateNewQuestMark();
				}

				closeLoadingVC();
				if (gl.IsBackToForeground)
				{
					gl.IsBackToForeground = false;
				}
				getServerTime();
				
			}
			else
			{   // 메시지 출력 후 종료
				// error: 메시지를 확인해 주세요.
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 15);
				closeLoadingVC();
			}
		}
		
		else if (request_idx == REQUEST.GET_TURN_NUM)
		{
			checkTurnNumber(content);
		}
		else if(request_idx == REQUEST.GET_VERSION)
        {
			string current_version = "1.3.0";

			string[] splitArray = System.Text.RegularExpressions.Regex.Split(content, "` ");
			string version = splitArray[0];

			if (version.Length == 5 && string.Compare(current_version, version) < 0)	// 낮은 버전
			{
				gl.LogoutReason = 0;
				gl.MessageAdd = version;
				logOut();
			}
			else if (version.Length == 5 && string.Compare(version, "0.0.0") == 0)	// 블록된 버전
			{
				gl.LogoutReason = 1;
				logOut();
			}
			else if (Application.loadedLevelName.Equals("GameMain"))
			{
				getTurnNum(); 
			}
        }
	}

	protected override void closeMessageYes()
	{
		base.closeMessageYes();

		if (gl.MessageIndex == 14)
		{
			transform.SendMessage("linkPlayStore", "com.sysatec.airtycoononline2", SendMessageOptions.DontRequireReceiver);
		}
	}

	// 서버로부터 메시지 요청 왔을 때 처리
	void ResponseFromServer2(string content, REQUEST2 req_type)
	{
		int	i;
		
		if (req_type == REQUEST2.GET_SERVER_TIME)
		{
			syncWithServerTime(content);
		}
		else if (req_type == REQUEST2.ORDER_PLANE_DONE)
		{
			if (content.Equals("order_done_ok"))
			{
				for (i = 0; i < gl.PlaneDeliveryTime.Count; ++i)
				{
					if (gl.PlaneDeliverySecond[i] == 0 && gl.PlaneDeliveryTime[i] != 0)
					{
						for (int j = gl.PlaneNum[0] - 1; j >= 0; --j)
						{
							if (gl.Plane[0, j].delivery_time == gl.PlaneDeliveryTime[i])
							{
								if (Application.loadedLevelName.Equals("GameMain"))
								{
									gl.MessageAdd = gl.PlaneInfo[gl.Plane[0, j].model].name;
									showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.NOTICE, 55);
								}
								resetDeliveryTime();
								break;
							}
						}
						break; // 동시에 겹쳐서 발주 될 일은 없다
					}
				}

				if (Application.loadedLevelName.Equals("GameMain"))
				{

					// 비행기 정보 업데이트 호출
					updateGameMainCanvas("UpdateAirplaneInfo");
					
					GameObject canvas_route_select = GameObject.FindGameObjectWithTag("MakeRoute");
					if(canvas_route_select != null)
					{
						if (gl.CityForRoute[2] == -1)
						{
							canvas_route_select.transform.FindChild("MakeRoute").SendMessage("GetAvailablePlanes", SendMessageOptions.DontRequireReceiver);
							canvas_route_select.transform.FindChild("MakeRoute").SendMessage("UpdateView", SendMessageOptions.DontRequireReceiver);
						}
						else
						{
							canvas_route_select.transform.FindChild("MakeRouteStopOver").SendMessage("GetAvailablePlanes", SendMessageOptions.DontRequireReceiver);
							canvas_route_select.transform.FindChild("MakeRouteStopOver").SendMessage("UpdateView", SendMessageOptions.DontRequireReceiver);
						}	
					}
				}
			}
			else
			{
				if (Application.loadedLevelName.Equals("GameMain"))
				{
					gl.LogoutReason = 5;
					gl.MessageAdd = string.Format("[{0}]", content);
					logOut();
				}
			}


		}
		else if (req_type == REQUEST2.REQUEST_SLOT_DONE)
		{
			if (content.Equals("request_done_ok"))
			{
				for (i = 0; i < gl.User.request_slot_max; ++i)
				{
					if (gl.SlotRequestTime[i] != 0 && gl.RemainSlotRequestSecond[i] == 0)
					{
						if (Application.loadedLevelName.Equals("GameMain"))
						{
							string airport_name = gl.AirportInfo[gl.SlotRequestAirportIdx[i, 0], gl.SlotRequestAirportIdx[i, 1]].name;
							string city_name = gl.City[gl.SlotRequestAirportIdx[i, 0]].name;
							string country_name = gl.CountryName[gl.City[gl.SlotRequestAirportIdx[i, 0]].country];
							gl.MessageAdd = string.Format("{0}, {1}({2})", airport_name, city_name, country_name);
							showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.NOTICE, 56);
						}
						break; // 동시에 겹쳐서 발주 될 일은 없다
					}
				}
				resetSlotRequestTime();
				if (Application.loadedLevelName.Equals("GameMain"))
				{
					SceneLoader.Cmgr.SetCityLabel();
					
					if (SceneLoader.AirportScene != null && SceneLoader.AirportScene.gameObject.activeSelf)
                    {
						SceneLoader.AirportScene._AirportUIManager.updateTotalView();
						if (SceneLoader.AirportScene.transform.FindChild("RequestSlotsVC(Clone)") != null)
						{
							GameObject target = SceneLoader.AirportScene.transform.FindChild("RequestSlotsVC(Clone)").gameObject;
							target.transform.FindChild("RequestSlots").GetComponent<SlotManager>().updateTotalView();
						}
					}

					GameObject canvas_route_select = GameObject.FindGameObjectWithTag("MakeRoute");
					if (canvas_route_select != null)
					{
						if (gl.CityForRoute[2] == -1)
						{
							canvas_route_select.transform.FindChild("MakeRoute").SendMessage("UpdateView", SendMessageOptions.DontRequireReceiver);
						}
						else
						{
							canvas_route_select.transform.FindChild("MakeRouteStopOver").SendMessage("UpdateView", SendMessageOptions.DontRequireReceiver);
						}
					}

				}
			}
			else
			{
				if (Application.loadedLevelName.Equals("GameMain"))
				{
					gl.LogoutReason = 5;
					gl.MessageAdd = string.Format("[{0}]", content);
					logOut();
				}
			}
		}

		// 메시지 개수 체크
		else if (req_type == REQUEST2.CHECK_NEW_MAIL)
		{
			string[] splitArray = System.Text.RegularExpressions.Regex.Split(content, "` ");
			if (splitArray[splitArray.Length-1].Equals("mail_check_ok"))
			{
				int mail_tab0_num = int.Parse(splitArray[0]);
				if (mail_tab0_num > 0)
				{
					gl.IsNewMail = true;
				}
				int alliance_mail_tab2_num = int.Parse(splitArray[1]);
				if (alliance_mail_tab2_num > 0)
				{
					gl.IsNewAllianceMail = true;
				}
				gl.CurrentTime = long.Parse(splitArray[2]);
				string version = splitArray[3];
				gl.MaintenanceTime = long.Parse(splitArray[4]);

				int changed_alliance_id = int.Parse(splitArray[5]);
				gl.User.alliance_id = changed_alliance_id;

				if (Application.loadedLevelName.Equals("GameMain"))
				{
					if (SceneLoader.MoneyVCmgr != null)
					{
						SceneLoader.MoneyVCmgr.UpdateNewMailMark();
					}

					if (version.Length == 5)
					{
						if (string.CompareOrdinal("1.3.0", version) < 0)
						{
							gl.LogoutReason = 0;
							gl.MessageAdd = version;
							logOut();
						}
						else if (version.Equals("0.0.0"))
						{
							gl.LogoutReason = 1;
							logOut();
						}
					}
				}
			}
		}
		else if (req_type == REQUEST2.BUILD_AIRPORT_DONE)
		{
			if (content.Equals("build_airport_done_ok"))
			{
				resetAirportBuildTime();

				if (Application.loadedLevelName.Equals("GameMain"))
				{
					gl.MessageAdd = gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].name + ", " + gl.City[gl.AirportBuildCityIdx].name;
					showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.NOTICE, 111);

					if (gl.CityInfoOn && gl.SelectedCity == gl.AirportBuildCityIdx)
					{
						// 정보창 업데이트
						SceneLoader.Pmgr.UpdateCityInfo(gl.AirportBuildCityIdx);
					}

					if (gl.CompanyIndex == 0)
					{
						// 도시의 컬러 원상 복구
						SceneLoader.Pmgr.RestoreColor(gl.AirportBuildCityIdx);
					}

					updateGameMainCanvas("UpdateAirportInfo");
				}
			}
			else
			{
				if (Application.loadedLevelName.Equals("GameMain"))
				{
					gl.LogoutReason = 5;
					gl.MessageAdd = string.Format("[{0}]", content);
					logOut();
				}
			}
		}
		
		else if (req_type == REQUEST2.GET_AIRPORT_INFO)
		{
			string[] splitArray = System.Text.RegularExpressions.Regex.Split(content, "` ");
			
			if(splitArray[splitArray.Length - 1].Equals("get_airport_info_ok"))
			{
				int total_slot = int.Parse(splitArray[1]);
				int level = int.Parse(splitArray[2]);
				gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].total_slot = total_slot;
				gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].level = level;
				if (gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].level >= 5)
					gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].runaway_num = 3;
				else if (gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].level >= 2)
					gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].runaway_num = 2;
				else
					gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].runaway_num = 1;
			}
			else
			{
				if (Application.loadedLevelName.Equals("GameMain"))
				{
					gl.MessageAdd = string.Format("[{0}]", content);
					showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 15);
				}
			}
		}
	}
	
    //////////////////////////////////////////////
    // 서버 통신
    //////////////////////////////////////////////
    void RequestToServer(string php_file, string body, bool showConnectingVC)
    {
		if(showConnectingVC)
		{
			loadConnectingVC();
		}
		
		// Request 코루틴 시작
		StartCoroutine(Request(php_file, body));
	}

	void RequestToServer(string php_file, string body)
	{
		RequestToServer(php_file, body, true);
	}
	
		
	IEnumerator Request(string php_file, string body)
	{
		string url = NetworkObject.ServerURL("http://203.0.113.10:8284/AT_Online2/" + php_file);
		
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/x-www-form-urlencoded; charset=utf-8");
		headers.Add("User-Agent", "AirTycoonOnline2");

		string encoded_data = TGEncode.Encode(body);
		string data = "ato=" + encoded_data;

		WWW www = new WWW(url, System.Text.Encoding.UTF8.GetBytes(data), headers);
		yield return www;

		closeConnectingVC();
			
		if(www.error != null)
		{	
			Debug.Log("response error:" + www.error);
			
			// 로딩 VC unload
			closeLoadingVC();
			
			gl.MessageAdd = string.Format("[{0}]", www.error);
			showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 69);
		}else
        {
			string content = www.text;
			
			if (content.Equals("turn_over"))
			{	// 턴 마감시 메시지 ////////////////////////////////////////////////////////////////
				showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 188);
			}
			else if (content.Equals("userinfo_mismatch"))
			{	// 다중 접속시 메시지 ////////////////////////////////////////////////////////////////
				if (Application.loadedLevelName.Equals("GameMain"))
				{
					gl.LogoutReason = 2;
					logOut();
				}
			}
			else
			{
				// 응답 처리
				ResponseFromServer(content);
			}
		}
	}
	

	void RequestToServer2(string php_file, string body, REQUEST2 req_type)
	{
		RequestToServer2(php_file, body, req_type, false);
	}

	void RequestToServer2(string php_file, string body, REQUEST2 req_type, bool showConnectingVC)
	{
		if (showConnectingVC)
		{
			loadConnectingVC2();
		}

	
		// Request2 코루틴 시작
		StartCoroutine(Request2(php_file, body, req_type));
	}
	
	
	
	IEnumerator Request2(string php_file, string body, REQUEST2 req_type)
	{
		string url = NetworkObject.ServerURL("http://203.0.113.10:8284/AT_Online2/" + php_file);
		
		
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/x-www-form-urlencoded; charset=utf-8");
		headers.Add("User-Agent", "AirTycoonOnline2");
		
		string encoded_data = TGEncode.Encode(body);
		string data = "ato=" + encoded_data;
		
		WWW www = new WWW(url, System.Text.Encoding.UTF8.GetBytes(data), headers);
		yield return www;
		
		closeConnectingVC2();
	
		if(www.error != null)
		{	
#if UNITY_EDITOR
			Debug.Log(www.error);
#endif	
			if (Application.loadedLevelName.Equals("GameMain"))
			{
				if (req_type == REQUEST2.REQUEST_SLOT_DONE || req_type == REQUEST2.ORDER_PLANE_DONE || req_type == REQUEST2.BUILD_AIRPORT_DONE)
				{
					gl.LogoutReason = 5;
					gl.MessageAdd = string.Format("[{0}]", www.error);
					logOut();
				}
				else
				{
					gl.MessageAdd = string.Format("[{0}]", www.error);
					showMessageBox((int)MessageBoxWindow.BUTTON_TYPE.OK, 69);
				}
			}
		}
		else
		{
			string content = www.text;
			if (content.Equals("userinfo_mismatch"))
			{	// 다중 접속시 메시지
				if (Application.loadedLevelName.Equals("GameMain"))
				{
					gl.LogoutReason = 2;
					logOut();
				}
			}
			else
			{
				// 응답 처리
				ResponseFromServer2(content, req_type);
			}
		}
	}
	
	
	//////////////////////////////////////////////
	// 접속 대기
	//////////////////////////////////////////////
	void	loadConnectingVC()
	{
		if(connecting_vc == null)
		{
			connecting_vc = Instantiate(Resources.Load<GameObject>("Prefabs/Misc/ConnectingVC")) as GameObject;
		}
	}
	void	closeConnectingVC()
	{
		if(connecting_vc != null)
		{
			Destroy(connecting_vc);
			connecting_vc = null;
		}
	}
	
	void	loadConnectingVC2()
	{
		if(connecting_vc2 == null)
		{
			connecting_vc2 = Instantiate(Resources.Load<GameObject>("Prefabs/Misc/ConnectingVC2")) as GameObject;
		}
	}
	void	closeConnectingVC2()
	{
		if(connecting_vc2 != null)
		{
			Destroy(connecting_vc2);
			connecting_vc2 = null;
		}
	}
	
	
	//////////////////////////////////////////////
	// 로딩 화면
	//////////////////////////////////////////////
	void	loadLoadingVC()
	{
		if(loading_vc == null)
		{
			if (prefabLoadingVC != null)
				loading_vc = Instantiate(prefabLoadingVC) as GameObject;
			else
				loading_vc = Instantiate(Resources.Load<GameObject>("Prefabs/Misc/LoadingVC")) as GameObject;
		}
	}
	void	closeLoadingVC()
	{
		if(loading_vc != null)
		{
			Destroy(loading_vc);
			loading_vc = null;
		}
	}
}
