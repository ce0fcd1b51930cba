// Stand-in of the game server: the in-memory state of its one channel (users, companies, airports, alliances, mail).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace AtoServer
{
	public class Plane
	{
		public int idx, model, order_status, value, lifetime_left, satisfaction, engine, coating;
		public float speed, fuel_efficiency;
		public int flight_range;
		public int[] seat_num = new int[3], seat_pitch = new int[3], seat_classify = new int[3];
		public int route_idx = -1, sell_price, renovated_turn;
		public long delivery_time;
	}

	public class Route
	{
		public int idx, classify, cs, cs_user_idx, cs_route_idx, stop_over;
		public string cs_company_name = " ";
		public int[] city = new int[2], airport = new int[2];
		public int[] plane_idx = { -1, -1, -1, -1, -1 };
		public int[] fare = new int[3], pre_fare = new int[3];
		public int schedule, cabin_service, pre_schedule, pre_cabin_service;
		public long meal, pre_meal;
		public int service_cost, service_level, satisfaction;
		public int[] occupancy_class = new int[3];
		public int[] occupancy = new int[13], passenger = new int[13], profit = new int[13];
		public int start_turn, favorite;
		// Plain own route or the own side of a codeshare (cs 1/2 fly the partner's planes).
		public bool Own { get { return cs != 1 && cs != 2; } }
	}

	// The company's slots and facilities at one airport (the client's UserAirport).
	public class Slot
	{
		public int city, airport, owned_slot, request_slot, counter, office, lounge, fuel_tank, mnt_depot, warehouse;
		public float counter_usage, office_usage;
		public int hotel, travel_agency, limousine, hotel_profit, travel_agency_profit, limousine_profit;
		public int promotion, promotion_start_turn = -1;
		public long slot_request_time;
	}

	public class Airport
	{
		public int city, airport, own, background_img, style, level, runaway_num, total_slot;
		public string owner = "National", name = "", code = "";
		public int slot_cost = 6, landing_cost = 10, office_cost = 50, counter_cost = 30, lounge_cost = 80,
			fueltank_cost = 40, mnt_depot_cost = 100, warehouse_cost = 50;
		public int slot_cost_next = 6, office_cost_next = 50, counter_cost_next = 30, lounge_cost_next = 80, warehouse_cost_next = 50;
		public long build_time;
		public int Price { get { return 20000 + 10000 * Math.Max(level, 0); } }
	}

	public class Alliance
	{
		public int idx, logo_idx;
		public string name;
		public User master;
		public int[] option = new int[3];
	}

	public class Message
	{
		public int id, from_route_idx = -1, codeshare = 1;
		public bool alliance, read;
		public User sender;           // null: from the operator ("admin")
		public string text;
		public long time;
	}

	// An entry of the ad server: a "more games" game or a banner.
	public class Ad { public int app_id, is_new; public string file_name, android_url, ios_url; public bool banner; }

	public class Alarm { public int idx, msg_index, turn; public int[] arg = new int[3]; }
	public class News { public int msg_index, turn; public int[] arg = new int[3]; public string arg_str = ""; }

	public class User
	{
		public int Id, Level, Credit, Logo, MainCity, AllianceId, TutorialDone, RegisterTurn;
		public string UserId, Passwd, Nickname, CompanyName;
		public bool InChannel = true, CompetitorDetail;
		public long Cash, Value;
		public int[] Colors = new int[8];
		public float[] NameValue = new float[6];
		public float ServiceLevel = 50;
		public int[] InvestAdv = { 1, 1, 1, 1, 1, 1 };
		public int InvestService = 1, SalaryBasis = 2, SalaryRate = 2, EmployeeRate = 2;
		public float HoldingFuel;
		public int AveFuelPrice;
		public int RequestSlotMax = 2, OrderPlaneMax = 1;
		public long DailyLoginCheck, QuestComplete;
		public int MnaUserIdx, PromotionCard = 1, LandingSuccess, LandingTrial = 3, ExchangedCredit, InAppSum;
		public List<Plane> Planes = new List<Plane>();
		public List<Route> Routes = new List<Route>();
		public List<Slot> Slots = new List<Slot>();
		public List<Alarm> Alarms = new List<Alarm>();
		public List<Message> Mail = new List<Message>();

		public Slot Slot(int city, int airport, bool create = false)
		{
			Slot s = Slots.FirstOrDefault(x => x.city == city && x.airport == airport);
			if (s == null && create) {
				s = new Slot { city = city, airport = airport };
				Slots.Add(s);
				Slots.Sort((x, y) => x.city != y.city ? x.city - y.city : x.airport - y.airport);
			}
			return s;
		}
		public Plane Plane(int idx) { return Planes.FirstOrDefault(p => p.idx == idx); }
		public Route Route(int idx) { return Routes.FirstOrDefault(r => r.idx == idx); }
		public int NextPlaneIdx() { return Planes.Count == 0 ? 1 : Planes[Planes.Count - 1].idx + 1; }
		public int NextRouteIdx() { return Routes.Count == 0 ? 1 : Routes[Routes.Count - 1].idx + 1; }

		// Slots taken by the company's own routes at an airport (one per weekly flight, at both ends of each leg).
		public int UsedSlot(int city, int airport)
		{
			int n = 0;
			foreach (Route r in Routes)
				if (r.Own)
					for (int k = 0; k < 2; k++)
						if (r.city[k] == city && r.airport[k] == airport) n += r.schedule;
			return n;
		}
	}

	// Rows of the client's data files (Data/city.txt, Data/airplane.txt), copied beside the server.
	public class CityData { public int country; public float lat, lon; public int bg; public string name = "", code = ""; public bool real; }
	public class ModelData
	{
		public bool loaded;
		public string name = "";
		public int price = 50000, classnum = 1, max_payload = 150, flight_range = 5000, time_test, time_production, time_prod_end = 9999, leasing = 1;
		public float speed = 0.8f, fuel_efficiency = 1;
		// Sent only by the server (Data6): newer models are preferred.
		public int Preference { get { return 20 + Math.Max(0, time_production) / 24; } }
	}

	public partial class Game
	{
		public const int CityNum = 487;
		public int TurnSeconds = 3600, StartTurn = 0, EndTurn = 600, ChannelNum = 1;
		public DateTime StartTime = DateTime.Now;
		public readonly List<User> Users = new List<User>();
		public readonly List<Airport> Airports = new List<Airport>();
		public readonly List<Alliance> Alliances = new List<Alliance>();
		public readonly List<News> NewsList = new List<News>();
		public readonly List<Ad> Ads = new List<Ad>();
		public readonly int[] CityExist = new int[CityNum];
		public readonly int[,] CityBiz = new int[CityNum, 3];   // hotel, travel agency, limousine price (K$)
		public readonly CityData[] Cities = new CityData[CityNum];
		public readonly ModelData[] Models = new ModelData[155];
		public int NextMessageId = 1, NextAllianceId = 1, NextAlarmIdx = 1;
		public float FuelPrice = 100;
		public readonly List<float> FuelPrices = new List<float>();   // the fuel price of each turn from StartTurn

		public Game()
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Data");
			string[] lines = ReadLines(Path.Combine(dir, "city.txt"));
			for (int i = 0; i < CityNum; i++) {
				CityData c = new CityData();
				if (i < lines.Length) {
					string[] w = lines[i].Split('\t');
					c.country = Int(w, 0); c.lat = Flt(w, 2); c.lon = Flt(w, 3); c.bg = Int(w, 4);
					c.name = w.Length > 6 ? w[6] : ""; c.code = w.Length > 7 ? w[7].Trim() : "";
					c.real = c.code.Length == 3;
				} else {
					c.real = lines.Length == 0;
					c.name = "City " + i; c.code = "C" + (i % 100).ToString("00");
				}
				Cities[i] = c;
				CityExist[i] = c.real ? 1 : 0;
				CityBiz[i, 0] = 3000 + (i % 7) * 500; CityBiz[i, 1] = 1500 + (i % 5) * 300; CityBiz[i, 2] = 1000 + (i % 3) * 200;
				if (c.real) Airports.Add(new Airport { city = i, airport = 0, name = c.name, code = c.code, background_img = c.bg, level = 3, runaway_num = 2, total_slot = 300 });
			}
			lines = ReadLines(Path.Combine(dir, "airplane.txt"));
			for (int i = 0; i < Models.Length; i++) {
				ModelData m = new ModelData();
				if (i < lines.Length) {
					string[] w = lines[i].Split('\t');
					m.loaded = true;
					m.name = w[0]; m.time_test = Int(w, 3); m.leasing = Int(w, 7); m.time_production = Int(w, 4); m.time_prod_end = Int(w, 5); m.price = Int(w, 6);
					m.fuel_efficiency = Flt(w, 8); m.max_payload = Int(w, 9); m.classnum = Int(w, 10); m.flight_range = Int(w, 12); m.speed = Flt(w, 13);
				}
				Models[i] = m;
			}
			SeedWorld();
		}

		static string[] ReadLines(string path)
		{
			if (!File.Exists(path)) return new string[0];
			string[] l = File.ReadAllText(path).Replace("\r", "").Split('\n');
			return l.Take(l.Length - 1).ToArray();
		}
		static int Int(string[] w, int k) { int v; return k < w.Length && int.TryParse(w[k].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
		static float Flt(string[] w, int k) { float v; return k < w.Length && float.TryParse(w[k].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0; }

		// ---- time ----
		public static long T(DateTime d) { return long.Parse(d.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture)); }
		public static DateTime D(long t) { return DateTime.ParseExact(t.ToString(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture); }
		// The server's clock: the machine's, moved forward by Ahead (a test's way to let an hour pass).
		public static TimeSpan Ahead;
		public static DateTime Clock { get { return DateTime.Now + Ahead; } }
		public static long Now { get { return T(Clock); } }
		public static long After(int seconds) { return T(Clock.AddSeconds(seconds)); }
		public int Turn { get { return StartTurn + (int)((Clock - StartTime).TotalSeconds / TurnSeconds); } }
		public long NextTurnOverTime { get { return T(StartTime.AddSeconds((double)(Turn - StartTurn + 1) * TurnSeconds)); } }
		// The channel's turn settings from the server's arguments: --start-turn N (the turn it starts at), --turn-seconds N (a turn's length).
		public void SetTurns(params string[] args)
		{
			for (int i = 0; i + 1 < args.Length; i++) {
				if (args[i] == "--start-turn") StartTurn = int.Parse(args[i + 1]);
				if (args[i] == "--turn-seconds") TurnSeconds = int.Parse(args[i + 1]);
			}
		}

		// ---- look-ups ----
		public User Auth(string id, string pw) { return Users.FirstOrDefault(u => u.UserId == id && u.Passwd == pw); }
		public User ById(int id) { return Users.FirstOrDefault(u => u.Id == id); }
		public User ByCompany(string name) { return Users.FirstOrDefault(u => u.InChannel && u.CompanyName == name); }
		public User ByNickname(string name) { return Users.FirstOrDefault(u => u.Nickname == name); }
		public Airport Airport(int city, int airport) { return Airports.FirstOrDefault(a => a.city == city && a.airport == airport); }
		public Alliance Alliance(int id) { return Alliances.FirstOrDefault(a => a.idx == Math.Abs(id)); }
		public IEnumerable<User> Members(Alliance a) { return Users.Where(u => u.InChannel && u.AllianceId != 0 && Math.Abs(u.AllianceId) == a.idx); }
		public IEnumerable<User> Players { get { return Users.Where(u => u.InChannel); } }

		// All companies' slots at an airport (owned + requested), the client's AirportInfo.used_slot.
		public int AirportUsedSlot(int city, int airport)
		{
			int n = 0;
			foreach (User u in Players) {
				Slot s = u.Slot(city, airport);
				if (s != null) n += s.owned_slot + s.request_slot;
			}
			return n;
		}

		public static int Runways(int level) { return level < 2 ? 1 : level < 5 ? 2 : 3; }

		// Distance and basic fare as the client computes them (Global.GetDistance / GetBasicFare).
		public int Distance(int c0, int c1)
		{
			float dLat = MathF.Abs(Cities[c0].lat - Cities[c1].lat) / 2;
			float dLon = MathF.Abs(Cities[c0].lon - Cities[c1].lon) / 2;
			float a = MathF.Pow(MathF.Pow(MathF.Sin(dLon), 2) + MathF.Cos(Cities[c0].lon) * MathF.Cos(Cities[c1].lon) * MathF.Pow(MathF.Sin(dLat), 2), 0.5f);
			return (int)(12756 * MathF.Asin(a));
		}
		public int BasicFare(int c0, int c1, int classify)
		{
			float d = MathF.Pow(Distance(c0, c1), 0.8f) + 250;
			return classify == 0 ? (int)(d / 2.2f) : (int)(d / 0.4f);
		}
		public int MaxSchedule(int c0, int c1, float speed)
		{
			return (int)((126 / ((float)Distance(c0, c1) / (speed * 1224) + 1.5f)) / 2 + 0.5f);
		}

		// Completes what is due by time: plane deliveries, slot requests, airport builds.
		public void Settle(DateTime at)
		{
			long now = T(at);
			foreach (User u in Users) {
				foreach (Plane p in u.Planes)
					if (p.delivery_time > 0 && p.delivery_time <= now) Deliver(p);
				foreach (Slot s in u.Slots)
					if (s.slot_request_time > 0 && s.slot_request_time <= now) SlotDone(s);
			}
			foreach (Airport a in Airports)
				if (a.build_time > 0 && a.build_time <= now) BuildDone(a);
		}

		public static void Deliver(Plane p) { p.order_status = 0; p.delivery_time = 0; }
		public static void SlotDone(Slot s) { s.owned_slot += s.request_slot; s.request_slot = 0; s.slot_request_time = 0; }
		public void BuildDone(Airport a)
		{
			a.level = 0; a.runaway_num = 1; a.total_slot = 100; a.build_time = 0;
			if (a.airport == 0) CityExist[a.city] = 1;
			if (NewsList.Count >= 30) NewsList.RemoveAt(0);
			NewsList.Add(new News { msg_index = 13, arg = new[] { a.city, a.airport, 0 }, turn = Turn });
		}

		public void AddAlarm(User u, int msg_index, int a0 = 0, int a1 = 0, int a2 = 0)
		{
			if (u.Alarms.Count >= 50) u.Alarms.RemoveAt(0);
			u.Alarms.Add(new Alarm { idx = NextAlarmIdx++, msg_index = msg_index, arg = new[] { a0, a1, a2 }, turn = Turn });
		}

		public Message Send(User to, User from, string text, bool alliance, int codeshare = 1, int route = 0)
		{
			Message m = new Message { id = NextMessageId++, sender = from, text = text, alliance = alliance, codeshare = codeshare, from_route_idx = route, time = Now };
			to.Mail.Add(m);
			return m;
		}
	}
}
