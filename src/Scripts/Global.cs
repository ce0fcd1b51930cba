/*
 * Global is a MonoBehaviour that holds the game's shared state for the whole session: tuning
 * constants, player and UI settings, per-company tables, and static game data loaded from text
 * resources. Awake keeps the first instance alive across scene loads and destroys any later ones.
 * Start registers the instance with SceneLoader and allocates every table. It then calls DataInit,
 * which reads city, country and airplane rows from tab-separated resources and localized strings
 * into those preallocated objects, so allocation must come first. Helper methods compute
 * distances, flight times, schedule caps and fares, find rows by id, and copy rows. The class also
 * rotates background music and plays sound effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Etc.Classes.Lang;

/// <summary>
/// One instance serves as the shared data store. Array fields with a leading dimension of 2 are
/// indexed by CompanyIndex in the lookup helpers, and DataReInit sets CompanyIndex to 0.
/// </summary>
public class Global : MonoBehaviour {
	
	public const string BundleVersion = "1.3.0";
	public const int DeveloperMode = 0;
	public const int FreeVersion = 1;
	public const float DelayInitSeconds = 0.01f;
	/// <summary>
	/// CountryNum, CityNum and PlaneModelNum size the arrays that the data-file parsers fill one
	/// line per element. A resource file with more usable lines than the matching constant makes
	/// parsing throw IndexOutOfRangeException.
	/// </summary>
	public const int CountryNum = 165;
	public const int CityNum = 487;
	public const int PlaneCompanyNum = 13;
	public const int PlaneFamilyNum = 9;
	public const int PlaneModelNum = 155;
	/// <summary>
	/// MaxUserPlaneNum and MaxRouteNumber fix the capacity of Plane, Route, RoutePre and ItemOrder,
	/// and Start preallocates every slot up front. Raising them raises startup allocation in
	/// proportion.
	/// </summary>
	public const int MaxUserPlaneNum = 6000;
	public const int MaxRouteNumber = 4000;
	public const int FuelCapacityPerTank = 40;
	public const int MaxOrderPlane = 2;
	public const int MaxOrderPlaneNum = 5;
	public const int RequestSlotMax = 4;
	public const int MaxAllianceNum = 30;
	/// <summary>
	/// CompetitorNum, FuelCapacityPerTank, MaxAllianceNum and PLANE_ORDER_EXPAND_CREDIT are also
	/// used in this class as plain numbers or sizes: SeatPrice[2], QuestRouteNum[2],
	/// BuyAirportCredit, News and UserRank. Changing one of them changes those values too.
	/// </summary>
	public const int CompetitorNum = 20;
	public const int PLANE_ORDER_EXPAND_CREDIT = 100;
	
	/// <summary>
	/// Three entries, set in DataInit to 60, 40 (FuelCapacityPerTank) and 30 (MaxAllianceNum).
	/// </summary>
	public int[] BuyAirportCredit;
	
	public AudioSource Speaker_Music;
	public AudioSource Speaker_Sound;
	/// <summary>
	/// Indexed by the int value of the SOUND enum in PlaySound, so the clips must be assigned in
	/// the same order as the enum members.
	/// </summary>
	public AudioClip[] audioSound;
	
	public int MapStyle; // 0 : Night & Day,   1 : Only Night,   2 : Only Day
	public int Language; // 0 : English,   1 : 한국어,   2 : Español,   3 : Deutsch,   4 : 繁體中文,   5 : 日本語,   6 : 简体中文,   7 : Russian
	/// <summary>
	/// Set only by LanguageDataReInit: 4 for Language values 1, 4, 5, 6 and 7, otherwise 0.
	/// </summary>
	public int FontSizeOffset;
	public int DeveloperLogin;
	
	public string UserID;
	public string Passwd;
	public string Nickname;
	
	public int ChannelNum;
	public int TurnNum;
	public int EndTurnNum;
	public int ChannelUserNum;
	public int Reward;
	public int[] UserIDNum; // for CompetitorList
	
	public long MaintenanceTime;
	public long NextTurnOverTime;
	public long CurrentTime;
	
	public bool GameCenterOn;
	public bool TutorialOn;
	public bool IsInAppPurchase;
	public bool IsRenovation;
	public bool IsRedownload;
	public bool IsBackToForeground;
	public bool IsAirportView;
	public bool IsAirportSubView;
	public int ShowCargoRoute; // 0 : don't show,  1 : show other, 2 : show myself
	public bool IsUsedPlaneDetail;
	public int DistanceUnits;
	public int IncrementRoutes;
	public bool IsEndTurn;
	public bool IsAirportFromRouteDetail;
	public bool IsRouteDetailFromPlaneDetail;
	public bool IsRouteDetailFromGameMain;
	public bool IsAirportFromAirportList;
	public bool IsAirportFromUserAirportList;
	public bool IsAirportFromMakeRoute;
	public bool IsViewCompetitorFromMakeRoute;
	public bool IsRouteListFromAirport;
	public bool IsSeatConfigurationFromPlaneDetail;
	public bool IsRouteDetailFromAllianceMail;
	public bool IsPlaneListDetailFromAlarm;
	public bool IsSelectSeatFromPlaneDetail;
	public bool IsPlaneDetailFromSelectPlanes;
	public bool IsBuyPlaneFromSeatOrUpgrade;
	public bool IsZooming;
	public bool IsMapView;
	public bool ShowOtherRoute;
	public bool CityInfoOn;
	/// <summary>
	/// Start allocates three entries, one per seat class.
	/// </summary>
	public int[] ClassCheck;
	public int IsPreGame;
	public bool CheckRequestSlot;
	public bool IsBuying;
	public int BuyPlaneIdx;
	public int BuyPlaneNum;
	public float[] BuyPlaneClassRatio;
	public int[] BuyPlaneSeatNum;
	public int[] BuyPlanePitch;
	public int SelectedClass;
	public int[] BuyPlaneSeatType;
	public bool[,] BuyPlaneSeatOption;
	public int[] BuyPlaneSeat;
	public int BuyPlaneTotalPrice;
	public int BuyPlaneTotalCredit;
	public int BuyPlaneEngine;
	public int BuyPlaneCoating;
	public int BuyPlanePrice;
	public int BuyModelPrice;
	public int BuyPlaneCredit;
	public float BuyPlaneSatisfaction;
	public int SellPriceOnUsedMarket;
	public int SetRenovationPercent;
	public int SelectedModelIndex;
	public bool IsAllPlaneDetail;
	public int SelectedPlaneIndex;
	public int RouteListType;
	public int[] ItemOrder;
	public int ItemOrderIndex;
	public int OrderMaxNum;
	public int RouteListSortBy;
	public bool RouteListSortUp;
	public int PlaneListSortBy;
	public bool PlaneListSortUp;
	public int AirportListSortBy;
	public bool AirportListSortUp;
	public int UserAirportListSortBy;
	public bool UserAirportListSortUp;
	public route[,] RouteArray;
	public int SaveRouteListSortBy;
	public bool SaveRouteListSortUp;
	public int SavePlaneListSortBy;
	public bool SavePlaneListSortUp;
	public int SaveAirportListSortBy;
	public bool SaveAirportListSortUp;
	public int SaveUserAirportListSortBy;
	public bool SaveUserAirportListSortUp;
	public int SaveRouteListType;
	public int SaveAirportListSubBizType;
	public int SaveRouteListScrollStartIndex;
	public Vector3 SaveRouteListScrollOffSet;
	public int SavePlaneListScrollStartIndex;
	public Vector3 SavePlaneListScrollOffSet;
	public int SavePlaneListDetailStartIndex;
	public Vector3 SavePlaneListDetailScrollOffSet;
	public int SaveUsedPlaneListStartIndex;
	public Vector3 SaveUsedPlaneListScrollOffSet;
	public int SaveAirportListScrollStartIndex;
	public Vector2 SaveAirportListScrollOffSet;
	public int SaveUserAirportListScrollStartIndex;
	public Vector2 SaveUserAirportListScrollOffSet;
	public int SaveSelectPlanesScrollStartIndex;
	public Vector2 SaveSelectPlanesScrollOffset;
	public int SelectedCity;
	public int SelectedCityforAirport;
	public int SelectedAirportforAirport;
	public int ItemNum;
	public int SelectedFacility;
	public int AirportBuildCost;
	public int AirportBuildCreditUse;
	public int AirportTotalSlot;
	public int AirportBuildSecond;
	public bool IsNewRoute;
	public int IsCargo;
	public int[] CityForRoute;
	public int[] AirportForRoute;
	public int MakeRouteIdx;
	public int SelectedPlaneNum;
	public int[] SelectedPlanes;
	public int[] Economy_fare;
	public int[] Business_fare;
	public int[] First_fare;
	public int Schedules;
	public int[] SelectService;
	public long[] SelectFood;
	public int SelectedRoute;
	public int SelectedSoRoute;
	public int[] ServiceCost;
	public int[] RouteServiceLevel;
	/// <summary>
	/// The field initializer creates these five flags before Awake or Start runs.
	/// </summary>
	public bool[] MakeRouteChanged = new bool[5];
	public int CompanyIndex;
	public bool IsCompetitorDetail;
	public int LogoutReason;
	public bool IsNewAllianceMail;
	public int[] SetPlaneAnimationCut;
	public int CurrentRunningPlaneModelNum;
	public int[] CurrentRunningPlaneModelIdx;
	public bool[] CheckSlotRequestSub;

	public bool IsGetPromotionCardTurn;
	public int PromotionCityNum;
	public string[] CompanyName;
	public int[,,] CompanyPlaneColor;
	public int[] CompanyLogoIndex;
	public long CompanyCash;
	public long[] CompanyValue;
	public int Credit;
	public int CreditForCash;
	public int DailyLoginCount;
	/// <summary>
	/// The field initializer creates ten entries before Start runs.
	/// </summary>
	public int[] DailyLoginCheck = new int[10];
	public int[] MainCity;
	public int TutorialDone;
	public int BonusCredit;
	public int BonusCash;
	public float[,] NameValue;
	public float[] ServiceLevel;
	public int[] InvestAdv;
	public int InvestService;
	public float HoldingFuel;
	public int AveFuelPrice;
	public int SalaryRate;
	public int EmployeeRate;
	public int[] EmployeeSalary;
	public int[] EmployeeNum;
	public int[] QuestComplete;
	public int[] QuestRouteNum;
	public int[] QuestPassengerNum;
	public int[] QuestCargoNum;
	public int PromotionCard;
	public int[] SlotRequestExpressCredit;
	public int FuelTankCredit;
	public int MaintenanceCredit;
	public int LoungeCredit;
	public int OtherCompanyViewCredit;

	/// <summary>
	/// Start creates User and its arrays. The history arrays hold 60 entries, and each income and
	/// expense array holds 2.
	/// </summary>
	public user User;
	public other_user OtherUser;
	public int[] OtherUserPromotion;
	
	/// <summary>
	/// Start fills every one of CityNum × 3 slots with an object, so any city and airport-slot
	/// index within range can be read without a null check.
	/// </summary>
	public user_airport[,] UserAirport;
	public long AirportBuildTime;
	public int RemainAirportBuildSecond;
	public int AirportBuildCityIdx;
	public int AirportBuildAirportIdx;
	/// <summary>
	/// PlaneNum[c] counts the live entries at the front of row c of Plane. getPlaneArrayIndex scans
	/// only indexes 0 to PlaneNum[c]-1, and entries beyond that are stale preallocated objects.
	/// </summary>
	public int[] PlaneNum;
	public plane[,] Plane;
	/// <summary>
	/// Start creates both lists empty. Their lengths are not tied to any fixed constant here.
	/// </summary>
	public List<long> PlaneDeliveryTime;
	public List<int> PlaneDeliverySecond;
	public int[] PlaneDeliverSecondByLevel;
	/// <summary>
	/// SlotRequestTime, RemainSlotRequestSecond and SlotRequestAirportIdx hold RequestSlotMax (4)
	/// entries each. SlotRequestAirportIdx stores two ints per request.
	/// </summary>
	public long[] SlotRequestTime;
	public int[] RemainSlotRequestSecond;
	public int[,] SlotRequestAirportIdx;
	public int[] SlotRequestSecondByLevel;
	/// <summary>
	/// RouteNum[c] plays the same role for Route that PlaneNum plays for Plane, bounding the scan
	/// in getRouteArrayIndex.
	/// </summary>
	public int[] RouteNum;
	public route[,] Route;
	public route_pre[,] RoutePre;
	public used_plane SelectedUsedPlane;
	/// <summary>
	/// RouteSumOrg holds one entry per ordered pair of city indexes. RouteSum repeats that grid
	/// under a leading dimension of 2.
	/// </summary>
	public route_sum[,] RouteSumOrg;
	public route_sum[,,] RouteSum;
	public int AllianceNum;
	public int AllianceIdx;
	public int AllianceMemberNum;
	public alliance[] Alliance;
	public alliance_member[] AllianceMember;
	public competitor_route[,] CompetitorRoute;
	public int[] CompetitorRouteNum;
	/// <summary>
	/// Start allocates 3 rows of PLANE_ORDER_EXPAND_CREDIT (100) entries, and RankUserNum also has
	/// 3 entries.
	/// </summary>
	public rank_unit[,] UserRank;
	public int[] RankUserNum;
	public int[] ValueAverageHistory;
	public int[] PassengerAverageHistory;
	public int[] CargoAverageHistory;
	public float[] TravelerHistory;
	public float[] FuelPriceHistory;
	public string[] ContinentName;
	public string[] MonthName;
	public string[] CountryName;
	public int[] CountryContinent;
	/// <summary>
	/// DataReInit fills country and location from Data/city, and LanguageDataReInit fills name from
	/// the localized city table.
	/// </summary>
	public city_info[] City;
	/// <summary>
	/// Only slot [i,0] of each city gets background_img, owner, name and code from Data/city in
	/// this class.
	/// </summary>
	public airport_info[,] AirportInfo;
	public string[] PlaneCompany;
	public string[,] PlaneFamily;
	public plane_info[] PlaneInfo;
	public float[] SeatRatio;
	public string[] ClassName;
	public int[] MinSeatPitch;
	public int[] SeatPrice;
	public int MessageGroup;
	public int MessageIndex;
	public int[] MessageTag;
	public string MessageAdd;
	public string[] MessageContent;
	public int HelpNum;
	public int TutorialIdx;
	public int TutorialViewOffset;
	public bool TutorialViewOnOff;
	public bool SubviewHideTutorial;
	public int TutorialArrowOffset;
	public Vector2 TutorialArrowCenter;
	public string[] TutorialContent;
	public int TutorialSecondCity;
	public int NewsNum;
	public news[] News;
	public int NewNewsCount;
	public string[] NewsTitle;
	public string[] NewsContent;
	public int AlarmNum;
	public List<alarm> Alarm;
	public bool IsNewAlarm;
	public string[] AlarmContent;
	public int AnnounceNum;
	public string[] AnnounceContent;
	public long[] AnnounceTime;
	public bool IsNewAnnounce;
	public bool IsNewMail;
	public bool IsNewQuestComplete;
	public int GraphIndex;
	public long[,] GraphData;
	public int PushSlot;
	public int PushPlane;
	public int PushAirport;
	public int PushTurnover;
	public string[] PushContent;
	public int MapIndex;
	public int[] Achievement;
	/// <summary>
	/// Unity's Color takes components from 0 to 1, so each colour is written as 0–255 values
	/// divided by 255f. The three-argument form leaves alpha at 1.
	/// </summary>
	public Color Cyan = new Color(0,150/255f,255/255f);
	public Color Orange = new Color(255/255f,170/255f,0/255f);
	public Color Red = new Color(255/255f,40/255f,0/255f);
	public Color Green = new Color(160/255f,255/255f,10/255f);
	public Color Yellow = new Color(255/255f,210/255f,20/255f,255/255f);
	public Color Blue = new Color(0/255f,94/255f,140/255f,255/255f);
	public Color Gray = new Color(65/255f,65/255f,65/255f,255/255f);

	/// <summary>
	/// count is static, so it is shared across every Global that runs Awake, including ones that
	/// are then destroyed. index records this instance's position in that sequence.
	/// </summary>
	private static int count = 0;
	private int index;
	/// <summary>
	/// Only the instance that sees count == 0 survives and is kept across scene loads. A Global
	/// placed in a scene that is loaded again is destroyed, and the first one keeps its data.
	/// </summary>
	private void Awake()
	{
		index = count;
		count++;
		
		if(index == 0)
		{
			DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			GameObject.Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Allocates every table before DataInit runs, because the parsers write into fields of
	/// already-created objects (for example City[i].location[0]). Reordering these steps would
	/// cause NullReferenceException.
	/// </summary>
	void Start () {
		// Publishes this instance through SceneLoader before any table exists, so code that reads
		// SceneLoader.gl during this frame may see unallocated arrays.
		SceneLoader.gl = this;
		
		ItemOrder = new int[MaxUserPlaneNum];
		BuyAirportCredit = new int[3];

		SaveRouteListSortBy = 0;
		SavePlaneListSortBy = 0;
		SaveAirportListSortBy = 0;
		SaveUserAirportListSortBy = 0;
		CityForRoute = new int[3];
		AirportForRoute = new int[3];
		Economy_fare = new int[2];
		Business_fare = new int[2];
		First_fare = new int[2];
		SelectService = new int[2];
		SelectFood = new long[2];
		ServiceCost = new int[2];
		RouteServiceLevel = new int[2];
		ClassCheck = new int[3];
		CompanyValue = new long[2];
		CompanyName = new string[2];
		CompanyLogoIndex = new int[2];
		MainCity = new int[2];
		// One entry per competitor (20), with 8 rows of 3 ints each.
		CompanyPlaneColor = new int[CompetitorNum,8,3];
		NameValue = new float[2,6];
		ServiceLevel = new float[2];
		InvestAdv = new int[6];
		EmployeeSalary = new int[5];
		EmployeeNum = new int[6];
		QuestComplete = new int[10];
		QuestRouteNum = new int[5];
		QuestPassengerNum = new int[5];
		QuestCargoNum = new int[5];
		SlotRequestExpressCredit = new int[2];
		UserIDNum = new int[2];
		
		User = new user();
		User.my_rank = new int[3];
		User.my_rank_change = new int[3];
		User.value_history = new int[60];
		User.passenger_history = new int[60];
		User.cargo_history = new int[60];
		//income
		User.passenger_income = new int[2];
		User.cargo_income = new int[2];
		User.subbiz_income = new int[2];
		User.airport_income = new int[2];
		//expense
		User.personal_exp = new int[2];
		User.fuel_exp = new int[2];
		User.invest_exp = new int[2];
		User.slot_exp = new int[2];
		User.office_exp = new int[2];
		User.facility_exp = new int[2];
		User.maintenance_exp = new int[2];
		User.lease_exp = new int[2];
		User.alliance_exp = new int[2];
		User.tax_exp = new int[2];
		User.insurance_exp = new int[2];
		OtherUser = new other_user();
		OtherUserPromotion = new int[CityNum];
		
		ValueAverageHistory = new int[60];
		PassengerAverageHistory = new int[60];
		CargoAverageHistory = new int[60];
		TravelerHistory = new float[60];
		FuelPriceHistory = new float[60];
		
		// Every element is created here because C# arrays of classes start as nulls.
		UserAirport = new user_airport[CityNum,3];
		for(int i=0; i<CityNum; i++){
			for(int j=0; j<3; j++){
				UserAirport[i,j] = new user_airport();
			}
		}
		
		RemainSlotRequestSecond = new int[RequestSlotMax];
		SlotRequestTime = new long[RequestSlotMax];
		SlotRequestAirportIdx = new int[RequestSlotMax,2];
		SlotRequestSecondByLevel = new int[6];
		
		PlaneNum = new int[2];
		// Row count is 2 × MaxUserPlaneNum = 12,000 plane objects, each with three 3-int arrays
		// indexed by seat class.
		Plane = new plane[2,MaxUserPlaneNum];
		for(int i=0; i<2; i++){
			for(int j=0; j<MaxUserPlaneNum; j++){
				Plane[i,j] = new plane();
				Plane[i,j].seat_num = new int[3];
				Plane[i,j].seat_pitch = new int[3];
				Plane[i,j].seat_classify = new int[3];
			}
		}
		PlaneDeliverySecond = new List<int>();
		PlaneDeliveryTime = new List<long>();
		PlaneDeliverSecondByLevel = new int[6];
		
		RouteNum = new int[2];
		// That is 2 × 4,000 = 8,000 route objects. Their occupancy, passenger and profit arrays
		// are sized by PlaneCompanyNum (13), not by a company or class count.
		Route = new route[2,MaxRouteNumber];
		for(int i=0; i<2; i++){
			for(int j=0; j<MaxRouteNumber; j++){
				Route[i,j] = new route();
				Route[i,j].city = new int[2];
				Route[i,j].airport = new int[2];
				Route[i,j].plane_idx = new int[5];
				Route[i,j].fare = new int[3];
				Route[i,j].occupancy_class = new int[3];
				Route[i,j].occupancy = new int[PlaneCompanyNum];
				Route[i,j].passenger = new int[PlaneCompanyNum];
				Route[i,j].profit = new int[PlaneCompanyNum];
				Route[i,j].total_seat = new int[3];
			}
		}
		// RoutePre parallels Route slot for slot, so CopyRoutePreData can write the same index in
		// both.
		RoutePre = new route_pre[2,MaxRouteNumber];
		for(int i=0; i<2; i++){
			for(int j=0; j<MaxRouteNumber; j++){
				RoutePre[i,j] = new route_pre();
				RoutePre[i,j].fare = new int[3];
			}
		}
		ContinentName = new string[6];
		MonthName = new string[12];
		CountryName = new string[CountryNum];
		CountryContinent = new int[CountryNum];
		// location holds two floats read from columns 2 and 3 of Data/city and used by
		// GetDistance.
		City = new city_info[CityNum];
		for(int i=0; i<CityNum; i++){
			City[i] = new city_info();
			City[i].location = new float[2];
		}
		AirportInfo = new airport_info[CityNum,3];
		for(int i=0; i<CityNum; i++){
			for(int j=0; j<3; j++){
				AirportInfo[i,j] = new airport_info();
			}
		}
		PlaneCompany = new string[PlaneCompanyNum];
		PlaneFamily = new string[PlaneCompanyNum,PlaneFamilyNum];
		// logo_pos and paint3_pos must exist before DataInit parses the airplane file into them.
		PlaneInfo = new plane_info[PlaneModelNum];
		for(int i=0; i<PlaneModelNum; i++){
			PlaneInfo[i] = new plane_info();
			PlaneInfo[i].logo_pos = new int[2];
			PlaneInfo[i].paint3_pos = new int[2];
		}
		SelectedPlanes = new int[5];
		RouteSumOrg = new route_sum[CityNum,CityNum];
		// This is the largest allocation in Start: 2 × 487 × 487 = 474,338 RouteSum objects plus
		// 237,169 RouteSumOrg objects, each with two 2-int arrays.
		RouteSum = new route_sum[2,CityNum,CityNum];
		for(int i=0; i<CityNum; i++){
			for(int j=0; j<CityNum; j++){
				RouteSumOrg[i,j] = new route_sum();
				RouteSumOrg[i,j].company_num = new int[2];
				RouteSumOrg[i,j].schedule_num = new int[2];
			}
		}
		for(int i=0; i<2; i++){
			for(int j=0; j<CityNum; j++){
				for(int k=0; k<CityNum; k++){
					RouteSum[i,j,k] = new route_sum();
					RouteSum[i,j,k].company_num = new int[2];
					RouteSum[i,j,k].schedule_num = new int[2];
				}
			}
		}
		Alliance = new alliance[MaxAllianceNum];
		for(int i=0; i<MaxAllianceNum; i++){
			Alliance[i] = new alliance();
			Alliance[i].option = new int[3];
		}
		AllianceMember = new alliance_member[MaxAllianceNum];
		for(int i=0; i<MaxAllianceNum; i++){
			AllianceMember[i] = new alliance_member();
		}
		CompetitorRoute = new competitor_route[2,CompetitorNum];
		for(int i=0; i<2; i++){
			for(int j=0; j<CompetitorNum; j++){
				CompetitorRoute[i,j] = new competitor_route();
				CompetitorRoute[i,j].model = new int[5];
				CompetitorRoute[i,j].fare = new int[3];
				CompetitorRoute[i,j].promotion_city = new int[2];
			}
		}
		CompetitorRouteNum = new int[2];
		// The second dimension uses PLANE_ORDER_EXPAND_CREDIT, which is 100, as an element count.
		// Changing that constant resizes the rank table.
		UserRank = new rank_unit[3,PLANE_ORDER_EXPAND_CREDIT];
		for(int i=0; i<3; i++){
			for(int j=0; j<PLANE_ORDER_EXPAND_CREDIT; j++){
				UserRank[i,j] = new rank_unit();
			}
		}
		RankUserNum = new int[3];
		// LanguageDataReInit loops up to each string array's Length, so the sizes chosen here
		// (210, 17, 4, 21) decide how many keys are read from each language table.
		MessageContent = new string[210];
		// Sized by MaxAllianceNum (30). Each entry gets a 3-int arg array.
		News = new news[MaxAllianceNum];
		for(int i=0; i<MaxAllianceNum; i++){
			News[i] = new news();
			News[i].arg = new int[3];
		}
		NewsTitle = new string[21];
		NewsContent = new string[21];
		Alarm = new List<alarm>();
		AlarmContent = new string[17];
		AnnounceContent = new string[5];
		AnnounceTime = new long[5];
		GraphData = new long[4,60];
		BuyPlaneClassRatio = new float[3];
		BuyPlaneSeatNum = new int[3];
		BuyPlanePitch = new int[3];
		BuyPlaneSeatType = new int[3];
		BuyPlaneSeat = new int[3];
		BuyPlaneSeatOption = new bool[3,4];
		ClassName = new string[3];
		SeatRatio = new float[3];
		MinSeatPitch = new int[3];
		SeatPrice = new int[3];
		PushContent = new string[4];
		SetPlaneAnimationCut = new int[6];
		CurrentRunningPlaneModelNum = 0;
		// Start allocates 100 slots and sets the count to 0.
		CurrentRunningPlaneModelIdx = new int[100];
		CheckSlotRequestSub = new bool[3];
		
		// Must come last in Start, because DataInit parses into the objects allocated above.
		DataInit();
	}
	
	/// <summary>
	/// Resets UI and session state, reads the slot-request checkbox preferences, clears cached
	/// scene references in SceneLoader, and reloads city and airport data from Data/city. DataInit
	/// runs it first, and it can be called again on its own to reset the session.
	/// </summary>
	public void DataReInit(){
		MainCity[0] = 403;
		CompanyLogoIndex[0] = -1;
		// The lookups getPlaneArrayIndex and getRouteArrayIndex read row CompanyIndex, so after
		// this they search row 0.
		CompanyIndex = 0;
		IsBackToForeground = false;
		IsNewMail = false;
		IsNewQuestComplete = false;
		IsNewAllianceMail = false;
		IsUsedPlaneDetail = false;
		IsAirportView = false;
		IsInAppPurchase = false;
		RouteListSortBy = 0;	// 0 : don't sort,  1 : distance,  2 : passenger_income,  3 : company_profit
		RouteListSortUp = false;
		PlaneListSortBy = 1;	// 1 : arrange by default,  2 : seat_capacity
		PlaneListSortUp = false;
		AirportListSortBy = 1;	// 1 : arrange by default,  2 : slot price
		AirportListSortUp = false;
		UserAirportListSortBy = 1;	// 1 : arrange by default,  2 : slot
		UserAirportListSortUp = false;
		SelectedCity = -1;
		IsZooming = false;
		CityInfoOn = false;
		
		// Absent keys fall back to the given default: counter and office start checked (1), and
		// cargo starts unchecked (0). Any stored value other than 1 counts as unchecked.
		if(PlayerPrefs.GetInt("SLOT_SUB_COUNTER",1)==1){
			CheckSlotRequestSub[0] = true;
		}else{
			CheckSlotRequestSub[0] = false;
		}
		if(PlayerPrefs.GetInt("SLOT_SUB_OFFICE",1)==1){
			CheckSlotRequestSub[1] = true;
		}else{
			CheckSlotRequestSub[1] = false;
		}
		if(PlayerPrefs.GetInt("SLOT_SUB_CARGO",0)==1){
			CheckSlotRequestSub[2] = true;
		}else{
			CheckSlotRequestSub[2] = false;
		}
		
		// Clears the static scene and manager references in SceneLoader so nothing from a previous
		// session is used after a reset.
		SceneLoader.GameMainScene = null;
		SceneLoader.AirportScene = null;

		SceneLoader.WillRemoveSubView = null;
		SceneLoader.WillRemoveSubView2 = null;
		SceneLoader.Cmgr = null;
		SceneLoader.Pmgr = null;
		SceneLoader.MainButtonMgr = null;
		SceneLoader.MoneyVCmgr = null;
		SceneLoader.iReportVC = null;
		SceneLoader.iNewsVC = null;
		SceneLoader.iDailyLoginRewardVC = null;
		SceneLoader.iTurnOverVC = null;
		SceneLoader.tutorialMgr = null;
		SceneLoader.gameCenterMgr = null;
			  
		//< Read City value
		TextAsset CityAsset = Resources.Load("Data/city") as TextAsset;
		// Splitting on "\n" gives one element per line. A file that ends with a newline yields an
		// empty last element.
		string[] Lines = Regex.Split(CityAsset.text,"\n");
		// The loop stops at Length-1 to skip that empty trailing element. A file without a final
		// newline therefore has its last real line ignored. Line i always goes to City[i].
		for(int i=0; i<Lines.Length-1; i++){
			string[] Words = Regex.Split(Lines[i],"\t");
			int j = 0;
			// Column 0 is the country index. The extra j++ skips column 1 (marked tourist), so the
			// location floats come from columns 2 and 3.
			City[i].country = int.Parse(Words[j++]);j++;/// tourist
			// InvariantCulture keeps "." as the decimal separator whatever the device locale, so
			// values parse the same everywhere.
			City[i].location[0] = float.Parse(Words[j++], CultureInfo.InvariantCulture);
			City[i].location[1] = float.Parse(Words[j++], CultureInfo.InvariantCulture);
			// Columns 4 to 7 fill only airport slot 0 of each city. Slots 1 and 2 keep default
			// values here.
			AirportInfo[i,0].background_img = int.Parse(Words[j++]);
			AirportInfo[i,0].owner = Words[j++];
			AirportInfo[i,0].name = Words[j++];
			AirportInfo[i,0].code = Words[j++];
		}
		//>
	}
	
	/// <summary>
	/// Reloads every localized string set for the current Language value: messages, alarms, push
	/// texts, news, country and city names. It also sets continent and month names from hard-coded
	/// tables.
	/// </summary>
	public void LanguageDataReInit(){
		// Language Setting
		if(Language == 1 || Language == 4 || Language == 5 || Language == 6 || Language == 7){
			FontSizeOffset = 4;
		}else{
			FontSizeOffset = 0;
		}
		// Each table is chosen by appending the Language number to a base name, for example
		// Language 2 gives "message_2". Keys are the prefix plus the array index, from 0 up to the
		// array's Length minus 1.
		Lang lang0 = new Lang("language","message_"+Language);
		for(int i=0; i<MessageContent.Length; i++){
			MessageContent[i] = lang0.getString("msg_"+i);
		}
		
		Lang lang1 = new Lang("language","alarm_"+Language);
		for(int i=0; i<AlarmContent.Length; i++){
			AlarmContent[i] = lang1.getString("alarm_content_"+i);
		}
		
		Lang lang2 = new Lang("language","push_"+Language);
		for(int i=0; i<PushContent.Length; i++){
			PushContent[i] = lang2.getString("push_content_"+i);
		}
		
		Lang lang3 = new Lang("language","news_"+Language);
		for(int i=0; i<NewsTitle.Length; i++){
			NewsTitle[i] = lang3.getString("news_title_"+i);
		}
		for(int i=0; i<NewsContent.Length; i++){
			NewsContent[i] = lang3.getString("news_content_"+i);
		}
		
		// Country and city names come from a separate resource path with their own per-language
		// table names.
		Lang lang4 = new Lang("Data/city_country_name","country_"+Language);
		for(int i=0; i<CountryName.Length; i++){
			CountryName[i] = lang4.getString("country_name_"+i);
		}
		
		Lang lang5 = new Lang("Data/city_country_name","city_"+Language);
		for(int i=0; i<City.Length; i++){
			City[i].name = lang5.getString("city_name_"+i);
		}
		
		// Only values 0 to 7 match a branch. Any other Language leaves ContinentName unchanged,
		// which on the first run means null entries.
		if(Language == 0){
			ContinentName[0] = "North America";
			ContinentName[1] = "Europe";
			ContinentName[2] = "Asia";
			ContinentName[3] = "South America";
			ContinentName[4] = "Africa";
			ContinentName[5] = "Oceania";
		}else if(Language == 1){
			ContinentName[0] = "북미지역";
			ContinentName[1] = "유럽";
			ContinentName[2] = "아시아";
			ContinentName[3] = "남미지역";
			ContinentName[4] = "아프리카";
			ContinentName[5] = "오세아니아";
		}else if(Language == 2){
			ContinentName[0] = "Norteamérica";
			ContinentName[1] = "Europa";
			ContinentName[2] = "Asia";
			ContinentName[3] = "Sudamérica";
			ContinentName[4] = "África";
			ContinentName[5] = "Oceanía";
		}else if(Language == 3){
			ContinentName[0] = "Nordamerika";
			ContinentName[1] = "Europa";
			ContinentName[2] = "Asien";
			ContinentName[3] = "Südamerika";
			ContinentName[4] = "Afrika";
			ContinentName[5] = "Ozeanien";
		}else if(Language == 4){
			ContinentName[0] = "北美洲";
			ContinentName[1] = "歐洲";
			ContinentName[2] = "亞洲";
			ContinentName[3] = "南美洲";
			ContinentName[4] = "非洲";
			ContinentName[5] = "大洋洲";
		}else if(Language == 5){
			ContinentName[0] = "北アメリカ";
			ContinentName[1] = "ヨーロッパ";
			ContinentName[2] = "アジア";
			ContinentName[3] = "南アメリカ";
			ContinentName[4] = "アフリカ";
			ContinentName[5] = "オセアニア";
		}else if(Language == 6){
			ContinentName[0] = "北美洲";
			ContinentName[1] = "欧洲";
			ContinentName[2] = "亚洲";
			ContinentName[3] = "南美洲";
			ContinentName[4] = "非洲";
			ContinentName[5] = "大洋洲";
		}else if(Language == 7){
			ContinentName[0] = "Северная Америка";
			ContinentName[1] = "Европа";
			ContinentName[2] = "Азия";
			ContinentName[3] = "Южная Америка";
			ContinentName[4] = "Африка";
			ContinentName[5] = "Австралия и Океания";
		}

		if(Language == 0){
			MonthName[0] = "Jan";
			MonthName[1] = "Feb";
			MonthName[2] = "Mar";
			MonthName[3] = "Apr";
			MonthName[4] = "May";
			MonthName[5] = "Jun";
			MonthName[6] = "Jul";
			MonthName[7] = "Aug";
			MonthName[8] = "Sep";
			MonthName[9] = "Oct";
			MonthName[10] = "Nov";
			MonthName[11] = "Dec";
		}else if(Language == 1){
			MonthName[0] = "1월";
			MonthName[1] = "2월";
			MonthName[2] = "3월";
			MonthName[3] = "4월";
			MonthName[4] = "5월";
			MonthName[5] = "6월";
			MonthName[6] = "7월";
			MonthName[7] = "8월";
			MonthName[8] = "9월";
			MonthName[9] = "10월";
			MonthName[10] = "11월";
			MonthName[11] = "12월";
		}else if(Language == 2){
			MonthName[0] = "enero";
			MonthName[1] = "febrero";
			MonthName[2] = "marzo";
			MonthName[3] = "abril";
			MonthName[4] = "mayo";
			MonthName[5] = "junio";
			MonthName[6] = "julio";
			MonthName[7] = "agosto";
			MonthName[8] = "septiembre";
			MonthName[9] = "octubre";
			MonthName[10] = "noviembre";
			MonthName[11] = "diciembre";
		}else if(Language == 3){
			MonthName[0] = "Januar";
			MonthName[1] = "Februar";
			MonthName[2] = "Marz";
			MonthName[3] = "April";
			MonthName[4] = "Mai";
			MonthName[5] = "Juni";
			MonthName[6] = "Juli";
			MonthName[7] = "August";
			MonthName[8] = "September";
			MonthName[9] = "Oktober";
			MonthName[10] = "November";
			MonthName[11] = "Dezember";
		}else if(Language == 4 || Language == 5 || Language == 6){
			MonthName[0] = "1月";
			MonthName[1] = "2月";
			MonthName[2] = "3月";
			MonthName[3] = "4月";
			MonthName[4] = "5月";
			MonthName[5] = "6月";
			MonthName[6] = "7月";
			MonthName[7] = "8月";
			MonthName[8] = "9月";
			MonthName[9] = "10月";
			MonthName[10] = "11月";
			MonthName[11] = "12月";
		}else if(Language == 7){
			MonthName[0] = "Янв";
			MonthName[1] = "Фев";
			MonthName[2] = "Мар";
			MonthName[3] = "Апр";
			MonthName[4] = "Май";
			MonthName[5] = "Июн";
			MonthName[6] = "Июл";
			MonthName[7] = "Авг";
			MonthName[8] = "Сен";
			MonthName[9] = "Окт";
			MonthName[10] = "Ноя";
			MonthName[11] = "Дек";
		}
	}
	
	/// <summary>
	/// DataReInit runs first so City and AirportInfo hold file data before LanguageDataReInit adds
	/// names. The method then parses the country and airplane files and fills the fixed per-class,
	/// manufacturer and quest tables.
	/// </summary>
	public void DataInit(){
		DataReInit();
		LanguageDataReInit();
			  
		//< Read Country value
		TextAsset CountryAsset = Resources.Load("Data/country") as TextAsset;
		// Only column 1 of each country line is read, as the continent index for the country on
		// that line. The same trailing-line rule as Data/city applies.
		string[] CountryLines = Regex.Split(CountryAsset.text,"\n");
		for(int i=0; i<CountryLines.Length-1; i++){
			string[] Words = Regex.Split(CountryLines[i],"\t");
			CountryContinent[i] = int.Parse(Words[1]);
		}
		//>
		
		//< Read AirPlane value
		TextAsset AirplaneAsset = Resources.Load("Data/airplane") as TextAsset;
		// Each airplane line supplies 22 tab-separated columns, read in order by advancing j.
		// Inserting or reordering a column shifts every later field.
		string[] AirplaneLines = Regex.Split(AirplaneAsset.text,"\n");
		for(int i=0; i<AirplaneLines.Length-1; i++){
			string[] Words = Regex.Split(AirplaneLines[i],"\t");
			int j=0;
			PlaneInfo[i].name = Words[j++];
			PlaneInfo[i].company = int.Parse(Words[j++]);
			PlaneInfo[i].family = int.Parse(Words[j++]);
			PlaneInfo[i].time_test = int.Parse(Words[j++]);
			PlaneInfo[i].time_production = int.Parse(Words[j++]);
			PlaneInfo[i].time_prod_end = int.Parse(Words[j++]);
			PlaneInfo[i].price = int.Parse(Words[j++]);
			// Any value above 0 means true, and 0 or a negative value means false.
			PlaneInfo[i].leasing = int.Parse(Words[j++]) > 0 ? true : false;
			PlaneInfo[i].fuel_efficiency = float.Parse(Words[j++], CultureInfo.InvariantCulture);
			PlaneInfo[i].max_payload = int.Parse(Words[j++]);
			PlaneInfo[i].classnum = int.Parse(Words[j++]);
			PlaneInfo[i].engine_num = int.Parse(Words[j++]);
			PlaneInfo[i].flight_range = int.Parse(Words[j++]);
			PlaneInfo[i].speed = float.Parse(Words[j++], CultureInfo.InvariantCulture);
			// In the file, wing_span comes before length and height, which differs from the field
			// order in plane_info.
			PlaneInfo[i].wing_span = float.Parse(Words[j++], CultureInfo.InvariantCulture);
			PlaneInfo[i].length = float.Parse(Words[j++], CultureInfo.InvariantCulture);
			PlaneInfo[i].height = float.Parse(Words[j++], CultureInfo.InvariantCulture);
			// employee is derived from max_payload rather than read from the file. For example,
			// max_payload 300 gives 300 / 3 = 100 when classnum is 0, and 300 / 15 = 20 otherwise,
			// using integer division.
			if(PlaneInfo[i].classnum == 0){
				PlaneInfo[i].employee = PlaneInfo[i].max_payload / 3;
			}else{
				PlaneInfo[i].employee = PlaneInfo[i].max_payload / 15;
			}
			// The last five columns give two logo coordinates, two paint3 coordinates and the logo
			// size.
			PlaneInfo[i].logo_pos[0] = int.Parse(Words[j++]);
			PlaneInfo[i].logo_pos[1] = int.Parse(Words[j++]);
			PlaneInfo[i].paint3_pos[0] = int.Parse(Words[j++]);
			PlaneInfo[i].paint3_pos[1] = int.Parse(Words[j++]);
			PlaneInfo[i].logo_size = int.Parse(Words[j++]);
		}
		//>
		
		SeatRatio[0] = 1;
		SeatRatio[1] = 2.5f;
		SeatRatio[2] = 5;
		ClassName[0] = "Economy Class";
		ClassName[1] = "Business Class";
		ClassName[2] = "First Class";
		MinSeatPitch[0] = 28;
		MinSeatPitch[1] = 46;
		MinSeatPitch[2] = 62;
		SeatPrice[0] = 2;
		SeatPrice[1] = 10;
		// SeatPrice[2] takes the value of CompetitorNum, 20.
		SeatPrice[2] = CompetitorNum;
		
		BuyAirportCredit[0] = 60;
		BuyAirportCredit[1] = FuelCapacityPerTank;
		BuyAirportCredit[2] = MaxAllianceNum;

		// The index of each name here is the manufacturer number. PlaneInfo.company and
		// PlaneInfo.family are ints, and PlaneFamily is [PlaneCompanyNum, PlaneFamilyNum], so that
		// pair fits PlaneFamily's bounds.
		PlaneCompany[0] = "Boeing";
		PlaneCompany[1] = "McDonnell Douglas";
		PlaneCompany[2] = "Airbus";
		PlaneCompany[3] = "Bombardier";
		PlaneCompany[4] = "Ilyushin";
		PlaneCompany[5] = "Sukhoi";
		PlaneCompany[6] = "Tupolev";
		PlaneCompany[7] = "Comac";
		PlaneCompany[8] = "Embraer";
		PlaneCompany[9] = "Lockheed Martin";
		PlaneCompany[10] = "Antonov";
		PlaneCompany[11] = "British Aerospace";
		PlaneCompany[12] = "Fokker";
		
		// Row 0 fills all nine columns allowed by PlaneFamilyNum. The other rows fill fewer, and
		// their remaining entries stay null.
		PlaneFamily[0,0] = "B707";
		PlaneFamily[0,1] = "B717";
		PlaneFamily[0,2] = "B727";
		PlaneFamily[0,3] = "B737";
		PlaneFamily[0,4] = "B747";
		PlaneFamily[0,5] = "B757";
		PlaneFamily[0,6] = "B767";
		PlaneFamily[0,7] = "B777";
		PlaneFamily[0,8] = "B787";
		
		PlaneFamily[1,0] = "MD-80";
		PlaneFamily[1,1] = "MD-11";
		PlaneFamily[1,2] = "MD-90";
		PlaneFamily[1,3] = "DC-8";
		PlaneFamily[1,4] = "DC-9";
		PlaneFamily[1,5] = "DC-10";
		
		PlaneFamily[2,0] = "A300";
		PlaneFamily[2,1] = "A310";
		PlaneFamily[2,2] = "A320";
		PlaneFamily[2,3] = "A330";
		PlaneFamily[2,4] = "A340";
		PlaneFamily[2,5] = "A350";
		PlaneFamily[2,6] = "A380";
		PlaneFamily[2,7] = "Concorde";
		
		PlaneFamily[3,0] = "CRJ";
		PlaneFamily[3,1] = "DASH8";
		PlaneFamily[3,2] = "CS";
		
		PlaneFamily[4,0] = "IL";
		
		PlaneFamily[5,0] = "SSJ100";
		
		PlaneFamily[6,0] = "TU";
		
		PlaneFamily[7,0] = "ARJ21";
		PlaneFamily[7,1] = "C919";
		
		PlaneFamily[8,0] = "E-Jet";
		
		PlaneFamily[9,0] = "L";
		
		PlaneFamily[10,0] = "AN";
		
		PlaneFamily[11,0] = "BAe";
		
		PlaneFamily[12,0] = "Fokker";
		
		// The three quest tables each hold five increasing tiers. QuestRouteNum[2] takes
		// CompetitorNum's value, 20.
		QuestRouteNum[0] = 1;
		QuestRouteNum[1] = 5;
		QuestRouteNum[2] = CompetitorNum;
		QuestRouteNum[3] = 50;
		QuestRouteNum[4] = 100;
		QuestPassengerNum[0] = 10000;
		QuestPassengerNum[1] = 30000;
		QuestPassengerNum[2] = 90000;
		QuestPassengerNum[3] = 200000;
		QuestPassengerNum[4] = 500000;
		QuestCargoNum[0] = 1000;
		QuestCargoNum[1] = 3000;
		QuestCargoNum[2] = 9000;
		QuestCargoNum[3] = 20000;
		QuestCargoNum[4] = 50000;
	}
	
	/// <summary>
	/// Takes the absolute difference of each of the two location components and halves it. It then
	/// combines sin² of the halves, weighted by the cosines of location[1], takes the square root
	/// and Asin, scales by 12756, and truncates to int. Mathf works in radians, so stored values
	/// are used as radians. Equal cities give 0. Components differing by (2, 0) give sin(1) ≈
	/// 0.8415, Asin of that is 1, and the result is 12756.
	/// </summary>
	public int GetDistance(int idx0, int idx1){
		float dLat = Mathf.Abs(City[idx0].location[0]-City[idx1].location[0])/2;
		float dLon = Mathf.Abs(City[idx0].location[1]-City[idx1].location[1])/2;
	
		float a = Mathf.Pow(Mathf.Pow(Mathf.Sin(dLon),2)+Mathf.Cos(City[idx0].location[1])*Mathf.Cos(City[idx1].location[1])*Mathf.Pow(Mathf.Sin(dLat),2),0.5f);
		float c = 12756*Mathf.Asin(a);
		return (int)c;
	}
	
	/// <summary>
	/// Divides the distance by speed × 1224, multiplies by 60, adds 25, and truncates. For example,
	/// distance 2448 at speed 1 gives 2448 / 1224 = 2, then 2 × 60 + 25 = 145.
	/// </summary>
	public int GetFlightTime(int idx0, int idx1, float speed){
		int time = (int)(GetDistance(idx0,idx1)/(speed*1224) * 60 + 25);
		return time;
	}
	
	/// <summary>
	/// Adds 1.5 to distance / (speed × 1224), divides 126 by the sum, halves it, and adds 0.5 so
	/// the int cast rounds to nearest. Distance 0 gives 126 / 1.5 = 84, halved to 42, then 42.5
	/// truncates to 42. Distance 1836 at speed 1 gives 1.5 + 1.5 = 3, then 126 / 3 / 2 = 21, and
	/// 21.5 truncates to 21.
	/// </summary>
	public int GetMaxSchedule(int idx0, int idx1, float speed){
		float max_schedule = (126 / (((float)GetDistance(idx0,idx1)) / (((float)speed) * 1224 ) + 1.5f )) / 2 + 0.5f;
		return (int)max_schedule;
	}
	
	/// <summary>
	/// Same formula as GetMaxSchedule, but the distance is the sum of the two legs idx0→idx1 and
	/// idx1→idx2. A longer total route therefore allows fewer schedules.
	/// </summary>
	public int GetMaxScheduleStopOver(int idx0, int idx1, int idx2, float speed){
		float max_schedule = (126 / ((((float)GetDistance(idx0,idx1)+(float)GetDistance(idx1,idx2)) / (((float)speed) * 1224 )) + 1.5f )) / 2 + 0.5f;
		return (int)max_schedule;
	}
	
	/// <summary>
	/// Computes (distance^0.8 + 250) and divides by 2.2 for classify 0 or by 0.4 for any other
	/// value, truncating to int. Distance 0 gives 113 or 625. Distance 1000 gives 1000^0.8 ≈
	/// 251.19, so 501.19 / 2.2 → 227 and 501.19 / 0.4 → 1252.
	/// </summary>
	public int GetBasicFare(int idx0, int idx1, int classify){
		int fare;
		int distance = GetDistance(idx0,idx1);
		if(classify == 0){
			fare = (int)((Mathf.Pow(distance,0.8f)+250)/2.2f);
		}else {
			fare = (int)((Mathf.Pow(distance,0.8f)+250)/0.4f);
		}
		return fare;
	}
	
	/// <summary>
	/// Linear search of row CompanyIndex for the entry whose idx equals the given id. Returns its
	/// array position, or -1 when no live entry matches.
	/// </summary>
	public int getPlaneArrayIndex(int plane_idx){
		for(int i=0; i<PlaneNum[CompanyIndex]; i++){
			if(Plane[CompanyIndex,i].idx == plane_idx){
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Same search over Route. A miss returns 0, the same value as a match in the first slot, so
	/// the result alone cannot show whether the id was found.
	/// </summary>
	public int getRouteArrayIndex(int route_idx){
		for(int i=0; i<RouteNum[CompanyIndex]; i++){
			if(Route[CompanyIndex,i].idx == route_idx){
				return i;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Searches the first AllianceNum entries of Alliance, which has no company dimension, and
	/// returns -1 on a miss.
	/// </summary>
	public int getAllianceArrayIndex(int alliance_idx){
		for(int i=0; i<AllianceNum; i++){
			if(Alliance[i].idx == alliance_idx){
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Copies every plane field from slot src_idx to slot dest_idx, within row 0 only.
	/// </summary>
	public void CopyPlaneData(int dest_idx, int src_idx){
		Plane[0,dest_idx].idx = Plane[0,src_idx].idx;
		Plane[0,dest_idx].model = Plane[0,src_idx].model;
		Plane[0,dest_idx].order_status = Plane[0,src_idx].order_status;
		Plane[0,dest_idx].value = Plane[0,src_idx].value;
		Plane[0,dest_idx].lifetime_left = Plane[0,src_idx].lifetime_left;
		Plane[0,dest_idx].satisfaction = Plane[0,src_idx].satisfaction;
		Plane[0,dest_idx].engine = Plane[0,src_idx].engine;
		Plane[0,dest_idx].coating = Plane[0,src_idx].coating;
		// The destination gets new seat arrays filled element by element, so it never shares an
		// array with the source. Later edits to one slot's seats do not show up in the other.
		Plane[0,dest_idx].seat_num = new int[3];
		Plane[0,dest_idx].seat_pitch = new int[3];
		Plane[0,dest_idx].seat_classify = new int[3];
		for(int i=0; i<3; i++){
			Plane[0,dest_idx].seat_num[i] = Plane[0,src_idx].seat_num[i];
			Plane[0,dest_idx].seat_pitch[i] = Plane[0,src_idx].seat_pitch[i];
			Plane[0,dest_idx].seat_classify[i] = Plane[0,src_idx].seat_classify[i];
		}
		Plane[0,dest_idx].route_idx = Plane[0,src_idx].route_idx;
		Plane[0,dest_idx].flight_range = Plane[0,src_idx].flight_range;
		Plane[0,dest_idx].speed = Plane[0,src_idx].speed;
		Plane[0,dest_idx].fuel_efficiency = Plane[0,src_idx].fuel_efficiency;
		Plane[0,dest_idx].delivery_time = Plane[0,src_idx].delivery_time;
		Plane[0,dest_idx].sell_price = Plane[0,src_idx].sell_price;
		Plane[0,dest_idx].renovated_turn = Plane[0,src_idx].renovated_turn;
	}
	
	/// <summary>
	/// Copies every route field from src_idx to dest_idx in row 0. Unlike CopyPlaneData, it writes
	/// into the destination's existing arrays, which relies on Start having allocated them for
	/// every slot.
	/// </summary>
	public void CopyRouteData(int dest_idx, int src_idx){
		Route[0,dest_idx].idx = Route[0,src_idx].idx;
		Route[0,dest_idx].classify = Route[0,src_idx].classify;
		Route[0,dest_idx].cs = Route[0,src_idx].cs;
		Route[0,dest_idx].cs_user_idx = Route[0,src_idx].cs_user_idx;
		Route[0,dest_idx].cs_route_idx = Route[0,src_idx].cs_route_idx;
		for(int i=0; i<2; i++){
			Route[0,dest_idx].city[i] = Route[0,src_idx].city[i];
			Route[0,dest_idx].airport[i] = Route[0,src_idx].airport[i];
		}
		for(int i=0; i<5; i++){
			Route[0,dest_idx].plane_idx[i] = Route[0,src_idx].plane_idx[i];
		}
		Route[0,dest_idx].schedule = Route[0,src_idx].schedule;
		for(int i=0; i<3; i++){
			Route[0,dest_idx].fare[i] = Route[0,src_idx].fare[i];
		}
		Route[0,dest_idx].cabin_service = Route[0,src_idx].cabin_service;
		Route[0,dest_idx].meal = Route[0,src_idx].meal;
		Route[0,dest_idx].service_cost = Route[0,src_idx].service_cost;
		Route[0,dest_idx].service_level = Route[0,src_idx].service_level;
		Route[0,dest_idx].satisfaction = Route[0,src_idx].satisfaction;
		for(int i=0; i<3; i++){
			Route[0,dest_idx].occupancy_class[i] = Route[0,src_idx].occupancy_class[i];
		}
		for(int i=0; i<PlaneCompanyNum; i++){
			Route[0,dest_idx].occupancy[i] = Route[0,src_idx].occupancy[i];
			Route[0,dest_idx].passenger[i] = Route[0,src_idx].passenger[i];
			Route[0,dest_idx].profit[i] = Route[0,src_idx].profit[i];
		}
		for(int i=0; i<3; i++){
			Route[0,dest_idx].total_seat[i] = Route[0,src_idx].total_seat[i];
		}
		Route[0,dest_idx].start_turn = Route[0,src_idx].start_turn;
		Route[0,dest_idx].cs_company_name = Route[0,src_idx].cs_company_name;
		Route[0,dest_idx].stop_over = Route[0,src_idx].stop_over;
		Route[0,dest_idx].favorite = Route[0,src_idx].favorite;
	}
	
	/// <summary>
	/// Takes its source from Route, not RoutePre. It stores a route's schedule, fares, cabin
	/// service and meal in the matching RoutePre slot.
	/// </summary>
	public void CopyRoutePreData(int dest_idx, int src_idx){
		RoutePre[0,dest_idx].schedule = Route[0,src_idx].schedule;
		for(int i=0; i<3; i++){
			RoutePre[0,dest_idx].fare[i] = Route[0,src_idx].fare[i];
		}
		RoutePre[0,dest_idx].cabin_service = Route[0,src_idx].cabin_service;
		RoutePre[0,dest_idx].meal = Route[0,src_idx].meal;
	}
	
	/// <summary>
	/// Truncates toward zero, so 1000 km gives 621 and 1 km gives 0.
	/// </summary>
	public int Kilometers2Miles(int kilometers){
		int miles = (int)(kilometers*0.621371192);
		return miles;
	}
	
	/// <summary>
	/// Start creates the single User instance and sizes its arrays.
	/// </summary>
	public class user{
		public int level;
		public int[] my_rank;		// ranking_public, ranking_alliance
		public int[] my_rank_change;	// ranking_public, ranking_alliance
		public int salary_basis;
		public int alliance_id;
		public int request_slot_max;
		public int order_plane_max;
		/// <summary>
		/// The three history arrays are allocated with 60 entries each.
		/// </summary>
		public int[] value_history;
		public int[] passenger_history;
		public int[] cargo_history;
		//income
		public int[] passenger_income;
		public int[] cargo_income;
		public int[] subbiz_income;
		public int[] airport_income;
		//expense
		public int[] personal_exp;
		public int[] fuel_exp;
		public int[] invest_exp;
		public int[] slot_exp;
		public int[] office_exp;
		public int[] facility_exp;
		public int[] maintenance_exp;
		public int[] lease_exp;
		public int[] alliance_exp;
		public int[] tax_exp;
		public int[] insurance_exp;
		public int buyplane_exp;
		public int sellplane_income;
		public int depreciation;
		public int fuel_exp_save;
		public int maintenance_exp_save;
		public long airport_value;		// used only in report
		public int mna_user_idx;
		public int landing_success;
		public int landing_trial;
	}

	/// <summary>
	/// A plain data holder. Start creates one instance without setting any field.
	/// </summary>
	public class other_user{
		public int level;
		public int rank;
		public int route_num;
		public int passenger_num;
		public int cargo_ton;
		public bool is_mna_user;
	}
	
	/// <summary>
	/// Start creates one of these for each of the CityNum × 3 slots of UserAirport.
	/// </summary>
	public class user_airport{
		public int owned_slot;
		public int used_slot;
		public int request_slot;
		public int counter;
		public float counter_usage;
		public int office;
		public float office_usage;
		public int lounge;
		public int fuel_tank;
		public int mnt_depot;
		public int warehouse;
		public int hotel;
		public int limousine;
		public int travel_agency;
		public int hotel_profit;
		public int limousine_profit;
		public int travel_agency_profit;
		public int promotion;
		public int promotion_start_turn;
	}
	
	/// <summary>
	/// Start creates seat_num, seat_pitch and seat_classify with three entries each. CopyPlaneData
	/// replaces them with new arrays on the destination.
	/// </summary>
	public class plane{
		public int idx;
		public int model;
		public int order_status;
		public int value;
		public int lifetime_left;
		public int satisfaction;
		public int engine;
		public int coating;
		public int[] seat_num;
		public int[] seat_pitch;
		public int[] seat_classify;
		public int route_idx;
		public int flight_range;
		public float speed;
		public float fuel_efficiency;
		public long delivery_time;
		public int sell_price;
		public int renovated_turn;
	}
	
	public class route{
		public int idx;
		public int classify;	// 0 : passenger, 1 : cargo
		public int cs;	// 0 : codeshare main,  1 : codeshare sub
		public int cs_user_idx;
		public int cs_route_idx;
		public int[] city;	// [0] : departure,  [1] : arrival
		public int[] airport;
		/// <summary>
		/// Five entries, matching the size of SelectedPlanes.
		/// </summary>
		public int[] plane_idx;
		public int schedule;
		public int[] fare;	// [0] : economy,    [1] : business,    [2] : first
		public int cabin_service;
		public long meal;
		public int service_cost;
		public int service_level;
		public int satisfaction;
		public int[] occupancy_class;	// [0] : economy,    [1] : business,    [2] : first
		public int[] occupancy;	// int[1,...,PlaneCompanyNum] : each company share in original route
		public int[] passenger;	// int[1,...,PlaneCompanyNum] : each company share in original route
		public int[] profit;	// int[1,...,PlaneCompanyNum] : each company share in original route
		/// <summary>
		/// Three entries. Start allocates them, and CopyRouteData copies them into the destination
		/// element by element.
		/// </summary>
		public int[] total_seat;
		public int start_turn;
		public string cs_company_name;
		public int stop_over;
		public int favorite;
	}

	/// <summary>
	/// Holds a route's schedule, fares, cabin service and meal, filled from Route by
	/// CopyRoutePreData.
	/// </summary>
	public class route_pre{
		public int schedule;
		public int[] fare;	// [0] : economy,    [1] : businesss,    [2] : first
		public int cabin_service;
		public long meal;
	}
	
	/// <summary>
	/// Start does not create SelectedUsedPlane or a seat_num array for this type.
	/// </summary>
	public class used_plane{
		public int seller_id;
		public int idx;
		public int model;
		public int value;
		public int engine;
		public int coating;
		public float speed;
		public int flight_range;
		public float fuel_efficiency;
		public int lifetime_left;
		public int satisfaction;
		public int[] seat_num;
		public int sell_price;
		public string company;
	}
	
	/// <summary>
	/// Start gives each entry two 2-int arrays, in both RouteSumOrg and RouteSum.
	/// </summary>
	public class route_sum{
		public int[] company_num;
		public int[] schedule_num;
	}
	
	/// <summary>
	/// Start allocates a 3-int option array for each of the MaxAllianceNum entries.
	/// </summary>
	public class alliance{
		public int idx;
		public int logo_idx;
		public int master_id;
		public int member_num;
		public long passenger;
		public long cargo_ton;
		public int[] option;
		public string name;
		public string master_company;
	}
	
	public class alliance_member{
		public int idx;
		public int rank;
		public long value;
		public int passenger;
		public int cargo;
		public int alliance_id;
		public string company_name;
		public string nick_name;
	}
	
	/// <summary>
	/// Start allocates model (5), fare (3) and promotion_city (2) for each of the 2 × CompetitorNum
	/// entries.
	/// </summary>
	public class competitor_route{
		public int[] model;
		public int schedule;
		public int[] fare;
		public int satisfaction;
		public int occupancy;
		public int passenger;
		public int profit;
		public int alliance_id;
		public int cs;
		public string company_name;
		public string nick_name;
		public int[] promotion_city;
		public int stop_over;
	}
	
	/// <summary>
	/// Start fills UserRank with 3 × 100 of these without setting any field.
	/// </summary>
	public class rank_unit{
		public int idx;
		public int rank;
		public int pre_rank;
		public int star;
		public long value;
		public int route_num;
		public int plane_num;
		public int logo_idx;
		public int alliance_id;
		public string company_name;
		public string nick_name;
	}
	
	/// <summary>
	/// country and location come from Data/city, and name comes from the localized city table.
	/// Start leaves the other fields at their defaults.
	/// </summary>
	public class city_info{
		public int country;
		public float[] location;
		public int exist;
		public int busi_level;
		public int tour_level;
		public int hotel_price;
		public int travel_agency_price;
		public int limousine_price;
		public int user_num;
		public string name;
	}
	
	/// <summary>
	/// DataReInit sets background_img, owner, name and code, and only for airport slot 0.
	/// </summary>
	public class airport_info{
		public int own;
		public int level;
		public int airport_style;
		public int background_img;
		public int runaway_num;
		public int total_slot;
		public int used_slot;
		public int passanger_num;
		public int cargo_ton;
		public int route_num;
		public int slot_cost;
		public int landing_cost;
		public int office_cost;
		public int counter_cost;
		public int lounge_cost;
		public int fueltank_cost;
		public int mnt_depot_cost;
		public int warehouse_cost;
		public int slot_cost_next;
		public int office_cost_next;
		public int counter_cost_next;
		public int lounge_cost_next;
		public int warehouse_cost_next;
		public int slot_income;
		public int office_income;
		public int counter_income;
		public int lounge_income;
		public int storage_income;
		public int maintenance_income;
		public int fueltank_income;
		public int tax_income;
		public int total_income;
		public string owner;
		public string name;
		public string code;
	}
	
	/// <summary>
	/// Every field except preference is filled or derived in DataInit from Data/airplane.
	/// </summary>
	public class plane_info{
		public int company;
		public int family;
		public int time_test;
		public int time_production;
		public int time_prod_end;
		public bool leasing;
		public int classnum;
		public int price;
		public int max_payload;
		public float fuel_efficiency;
		public int engine_num;
		public int flight_range;
		public float speed;
		public float length;
		public float wing_span;
		public float height;
		public int employee;
		public int[] logo_pos;
		public int[] paint3_pos;
		public int logo_size;
		public string name;
		public int preference;
	}
	
	/// <summary>
	/// Start allocates arg with three entries for each News element.
	/// </summary>
	public class news{
		public int msg_index;
		public int[] arg;
		public string arg_str;
		public int turn;
	}
	
	/// <summary>
	/// Start allocates no arg array here. Alarm entries go into a list that starts empty.
	/// </summary>
	public class alarm{
		public int idx;
		public int msg_index;
		public int[] arg;
		public int turn;
	}
	
	/// <summary>
	/// Setting BgmIdx only changes the stored index. The next PlayMusic call in the GameMain scene
	/// loads "Music/bgm" followed by that number.
	/// </summary>
	public int BgmIdx
	{
		set
		{
			bgm_idx = value;
		}
		get
		{
			return bgm_idx;
		}
	}
	
	/// <summary>
	/// Holds the running BgmRotate coroutine, or null. PlayMusic starts a rotation only while this
	/// is null, so at most one rotation runs at a time.
	/// </summary>
	private Coroutine co_bgm_rotate = null;
	/// <summary>
	/// Starts at 0, so the first GameMain track is bgm0. BgmRotate later picks only 1 to 4.
	/// </summary>
	private int bgm_idx = 0;
	public bool rankvc_opened;
	/// <summary>
	/// Does nothing while MusicOn is 0. Otherwise it picks the clip for the current scene and sets
	/// the volume. It resumes rather than restarts when the clip name is unchanged, and in GameMain
	/// starts the rotation coroutine if none is running.
	/// </summary>
	public void PlayMusic()
	{
		if(MusicOn == 0)
			return;
		
		// The name of the clip playing before this call is saved so the method can later tell a
		// resume from a track change.
		string old_bgm_name = string.Empty;
		if(Speaker_Music.clip != null)
			old_bgm_name = Speaker_Music.clip.name;
		
		// Title and CompanyLogo stop any rotation and loop the title clip. Stopping by name works
		// only because BgmRotate is also started by name.
		if(Application.loadedLevelName.Equals("Title") || Application.loadedLevelName.Equals("CompanyLogo"))
		{
			if(co_bgm_rotate != null)
			{
				StopCoroutine("BgmRotate");
				co_bgm_rotate = null;
			}
			Speaker_Music.clip = Resources.Load<AudioClip>("Music/title");
			Speaker_Music.loop = true;
		}
		else if(Application.loadedLevelName.Equals("GameMain"))
		{
			// GameMain tracks do not loop, because BgmRotate waits for the track to end and then
			// switches to another one.
			Speaker_Music.clip = Resources.Load<AudioClip>(string.Format("Music/bgm{0}",this.bgm_idx));
			Speaker_Music.loop = false;
		}
		Speaker_Music.volume = MusicVolume;
		
		// The same clip name means the track was paused, so UnPause continues from the saved
		// position. A different name restarts from the beginning.
		if(old_bgm_name.Equals(Speaker_Music.clip.name))
			Speaker_Music.UnPause();
		else
			Speaker_Music.Play();
		
		if(co_bgm_rotate == null && Application.loadedLevelName.Equals("GameMain"))
		{
			Debug.Log("Bgm Rotate Start! name = "+Speaker_Music.clip.name+", length = "+Speaker_Music.clip.length+", Time = "+Speaker_Music.time);
			co_bgm_rotate = StartCoroutine("BgmRotate");
		}
	}
	
	/// <summary>
	/// In GameMain it stops the rotation first, so the pending wait cannot fire and start the next
	/// track while paused. The next PlayMusic unpauses and starts a new rotation that waits only
	/// for the remaining time.
	/// </summary>
	public void PauseMusic()
	{
		if(Application.loadedLevelName.Equals("GameMain"))
		{
			StopCoroutine("BgmRotate");
			co_bgm_rotate = null;
		}
		
		Speaker_Music.Pause();
	}
	
	/// <summary>
	/// Waits out the rest of the current clip, then picks a different track and calls PlayMusic,
	/// which starts the next rotation.
	/// </summary>
	private IEnumerator BgmRotate()
	{
		// Waiting clip.length - time, rather than the full length, makes a resumed track end on
		// schedule.
		yield return new WaitForSeconds(Speaker_Music.clip.length-Speaker_Music.time);
		// The handle is cleared before PlayMusic so that its null check lets a new rotation start.
		co_bgm_rotate = null;
		int temp = this.bgm_idx;
		// Random.Range with int bounds excludes the upper bound, so this draws from 1 to 4 and
		// repeats until the result differs from the previous track. Starting from 0, the first
		// draw always succeeds.
		while(temp == this.bgm_idx)
		{
			this.bgm_idx = UnityEngine.Random.Range(1,5);
		}
		PlayMusic();
	}
	
	/// <summary>
	/// Member order is the index into audioSound, so adding or reordering members requires the same
	/// change to the clip array.
	/// </summary>
	public enum SOUND{
		ACCOMPLISH_QUEST,
		AFTER_OPENING_NEW_ROUTE,
		AIRPLANE_PASSING_BY,
		ALARM_MESSAGE,
		BACK_BUTTON,
		BUILDING_MAINTENANCE,
		CLICK_BUTTON,
		CLOSING_PAGE,
		CREDIT_PURCHAGE,
		ERROR_MESSAGE,
		HELP_BUTTON,
		LEVEL_UP,
		LOGIN_NEW_USER,
		NEXT_BUTTON,
		NOTICE_MESSAGE,
		OPENING_PAGE,
		OPENING_SUB_MENU,
		OPTION_MENU,
		PLUS_MINUS,
		SELECT_CITY,
		SORTING_BUTTON,
		TURNOVER,
		YES_NO_QUESTION,
		ROUTE_OPEN
	};
	/// <summary>
	/// These values match the numbering in the Language field's comment, for example 5 for Japanese
	/// and 6 for Simplified Chinese.
	/// </summary>
	public enum LANGUAGE{
		ENGLISH = 0,
		JAPAN = 5,
		CHINA = 6
	};
	public enum _Language{
		KO = 1,
		CHT = 4,
		JP = 5,
		CHS = 6
	};
	public enum eMsgBoxPos{
		CENTER = 2 // message box type (MessageMgr): 1 notice, 2 OK, 3 yes/no
	};
	/// <summary>
	/// Three values, the same count as the first dimension of UserRank and the length of
	/// RankUserNum.
	/// </summary>
	public enum RankCategory{
		VALUE = 0,
		PASSENGER = 1,
		CARGO = 2
	};
	/// <summary>
	/// MusicOn and SoundOn are int flags where 0 means off. The volumes range from 0 to 1 and are
	/// applied when a clip starts.
	/// </summary>
	public int MusicOn = 1;
	public float MusicVolume = 0.5f;
	public int SoundOn = 1;
	public float SoundVolume = 0.5f;
	
	public int GraphicQuality = 1; // 0 : Low,   1 : Normal,   2 : High
	
	public string PrevSceneName = string.Empty;
	
	/// <summary>
	/// Each PlaySound_ method passes one SOUND member's index to PlaySound.
	/// </summary>
	public void PlaySound_AccomplishQuest(){
		PlaySound((int)SOUND.ACCOMPLISH_QUEST);
	}
	public void PlaySound_AfterOpeningNewRoute(){
		PlaySound((int)SOUND.AFTER_OPENING_NEW_ROUTE);
	}
	public void PlaySound_AirplanePassingBy(){
		PlaySound((int)SOUND.AIRPLANE_PASSING_BY);
	}
	public void PlaySound_AlarmMessage(){
		PlaySound((int)SOUND.ALARM_MESSAGE);
	}
	public void PlaySound_BackButton(){
		PlaySound((int)SOUND.BACK_BUTTON);
	}
	public void PlaySound_BuildingMaintenance(){
		PlaySound((int)SOUND.BUILDING_MAINTENANCE);
	}
	public void PlaySound_ClickButton(){
		PlaySound((int)SOUND.CLICK_BUTTON);
	}
	public void PlaySound_ClosingPage(){
		PlaySound((int)SOUND.CLOSING_PAGE);
	}
	public void PlaySound_CreditPurchase(){
		PlaySound((int)SOUND.CREDIT_PURCHAGE);
	}
	public void PlaySound_ErrorMessage(){
		PlaySound((int)SOUND.ERROR_MESSAGE);
	}
	public void PlaySound_HelpButton(){
		PlaySound((int)SOUND.HELP_BUTTON);
	}
	public void PlaySound_LevelUp(){
		PlaySound((int)SOUND.LEVEL_UP);
	}
	public void PlaySound_LoginNewUser(){
		PlaySound((int)SOUND.LOGIN_NEW_USER);
	}
	public void PlaySound_NextButton(){
		PlaySound((int)SOUND.NEXT_BUTTON);
	}
	public void PlaySound_NoticeMessage(){
		PlaySound((int)SOUND.NOTICE_MESSAGE);
	}
	public void PlaySound_OpeningPage(){
		PlaySound((int)SOUND.OPENING_PAGE);
	}
	public void PlaySound_OpeningSubMenu(){
		PlaySound((int)SOUND.OPENING_SUB_MENU);
	}
	public void PlaySound_OptionMenu(){
		PlaySound((int)SOUND.OPTION_MENU);
	}
	public void PlaySound_PlusMinus(){
		PlaySound((int)SOUND.PLUS_MINUS);
	}
	public void PlaySound_SelectCity(){
		PlaySound((int)SOUND.SELECT_CITY);
	}
	public void PlaySound_SortingButton(){
		PlaySound((int)SOUND.SORTING_BUTTON);
	}
	public void PlaySound_Turnover(){
		PlaySound((int)SOUND.TURNOVER);
	}
	public void PlaySound_YesNoQuestion(){
		PlaySound((int)SOUND.YES_NO_QUESTION);
	}
	public void PlaySound_RouteOpen(){
		PlaySound((int)SOUND.ROUTE_OPEN);
	}
	
	/// <summary>
	/// Returns silently while SoundOn is 0. PlayOneShot lets several effects overlap on the same
	/// source, each at SoundVolume.
	/// </summary>
	private void PlaySound(int idx){
		if(SoundOn == 0){
			return;
		}
		Speaker_Sound.PlayOneShot(audioSound[idx],SoundVolume);
	}
	
	/// <summary>
	/// Runs the unload inside a coroutine, so it happens after the coroutine's first yield rather
	/// than inside this call.
	/// </summary>
	public void UnloadAssets(){
		StartCoroutine(UnloadAssetsCoroutine());
	}
	
	private IEnumerator UnloadAssetsCoroutine(){
		yield return new AsyncOperation();
		Resources.UnloadUnusedAssets();
	}
}
