// Stand-in of the game server: the seven login loads (load_user_data1..7) built from the state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AtoServer
{
	public partial class GameServer
	{
		string Data1(User u)
		{
			Game g = Game;
			var f = new List<object> { g.ChannelNum, u.Id, g.Turn, g.NextTurnOverTime, 0, 0,
				u.Mail.Count(m => !m.alliance && !m.read), u.Mail.Count(m => m.alliance && !m.read),
				u.TutorialDone, u.Nickname, u.Cash, u.Value, u.Level, u.Credit, u.CompanyName, u.Logo, u.MainCity, u.AllianceId };
			f.AddRange(u.Colors.Cast<object>());
			f.AddRange(u.NameValue.Cast<object>());
			f.Add(u.ServiceLevel);
			f.AddRange(u.InvestAdv.Cast<object>());
			f.AddRange(new object[] { u.InvestService, u.SalaryBasis, u.SalaryRate, u.EmployeeRate, u.HoldingFuel, u.AveFuelPrice });
			f.AddRange(new object[30].Select(x => (object)0));            // income and expenses, personal and alliance
			f.AddRange(new object[] { 0, 0, 0, 0, 0, g.Airports.Where(a => a.own == u.Id && a.level >= 0).Sum(a => (long)a.Price) });
			f.AddRange(new object[] { u.RequestSlotMax, u.OrderPlaneMax, u.RegisterTurn, u.DailyLoginCheck, u.QuestComplete,
				u.MnaUserIdx, u.PromotionCard, 0, u.LandingSuccess, u.LandingTrial });
			var players = g.Players.ToList();
			// one history row a turn played, latest first: the fuel price the server held in that turn
			while (g.FuelPrices.Count <= g.Turn - g.StartTurn) g.FuelPrices.Add(g.FuelPrice);
			int h = Math.Min(60, g.FuelPrices.Count);
			f.Add(h);
			for (int j = 0; j < h; j++)
				f.AddRange(new object[] { (int)players.Average(p => p.Value), (int)players.Average(p => Passengers(p, 0)),
					(int)players.Average(p => Passengers(p, 1)), 1.0f, g.FuelPrices[g.FuelPrices.Count - 1 - j] });
			f.Add(u.Value); f.AddRange(Enumerable.Repeat((object)0, 59));
			f.Add(Passengers(u, 0)); f.AddRange(Enumerable.Repeat((object)0, 59));
			f.Add(Passengers(u, 1)); f.AddRange(Enumerable.Repeat((object)0, 59));
			f.Add(g.EndTurn); f.Add(players.Count);
			f.AddRange(PlaneDeliverSecond.Cast<object>());
			f.AddRange(SlotRequestSecond.Cast<object>());
			f.AddRange(new object[] { AirportBuildSecond, SlotExpressCredit[0], SlotExpressCredit[1], FuelTankCredit, MaintenanceCredit, LoungeCredit, OtherCompanyViewCredit, "load_ok" });
			return J(f);
		}

		public static readonly int[] PlaneDeliverSecond = { 3600, 3000, 2400, 1800, 1200, 600 };
		public static readonly int[] SlotRequestSecond = { 1800, 1500, 1200, 900, 600, 300 };
		public static readonly int[] SlotExpressCredit = { 5, 10 };
		public const int AirportBuildSecond = 7200, FuelTankCredit = 5, MaintenanceCredit = 10, LoungeCredit = 10, OtherCompanyViewCredit = 5;

		// Last month's passengers (classify 0) or cargo (1) of a company's routes.
		static int Passengers(User u, int classify) { return u.Routes.Where(r => r.classify == classify).Sum(r => r.passenger[0]); }

		// A promotion runs three turns; its start turn stays (the client waits 24 turns before the next one).
		string Data2(User u)
		{
			var f = new List<object> { u.Slots.Count };
			foreach (Slot s in u.Slots)
				f.AddRange(new object[] { s.city, s.airport, s.owned_slot, u.UsedSlot(s.city, s.airport), s.request_slot, s.counter, s.counter_usage,
					s.office, s.office_usage, s.lounge, s.fuel_tank, s.mnt_depot, s.warehouse, s.hotel, s.travel_agency, s.limousine,
					s.hotel_profit, s.travel_agency_profit, s.limousine_profit, Game.Turn - s.promotion_start_turn < 3 ? s.promotion : 0, s.promotion_start_turn, s.slot_request_time });
			f.Add("load_ok");
			return J(f);
		}

		string Data3(User u)
		{
			var f = new List<object> { u.Planes.Count };
			foreach (Plane p in u.Planes) {
				f.AddRange(PlaneFields(p));
				f.AddRange(new object[] { p.sell_price, p.delivery_time, p.renovated_turn });
			}
			f.Add("load_ok");
			return J(f);
		}

		// The 21 plane fields shared by Data3 and get_other_company_data_1.
		static object[] PlaneFields(Plane p)
		{
			return new object[] { p.idx, p.model, p.order_status, p.value, p.lifetime_left, p.satisfaction, p.engine, p.coating, p.speed,
				p.flight_range, p.fuel_efficiency, p.seat_num, p.seat_pitch, p.seat_classify, p.route_idx };
		}

		string Data4(User u)
		{
			var f = new List<object> { u.Routes.Count };
			foreach (Route r in u.Routes) {
				f.AddRange(new object[] { r.idx, r.classify, r.cs });
				if (r.cs > 0) f.AddRange(new object[] { r.cs_user_idx, r.cs_route_idx, r.cs_company_name });
				f.AddRange(RouteFields(r).Skip(3));
				f.AddRange(new object[] { r.start_turn, r.favorite });
			}
			f.Add("load_ok");
			return J(f);
		}

		// The 70 route fields of get_other_company_data_1 (Data4 inserts the cs_* fields after the first three).
		static List<object> RouteFields(Route r)
		{
			var f = new List<object> { r.idx, r.classify, r.cs, r.stop_over, r.city[0], r.airport[0], r.city[1], r.airport[1] };
			f.AddRange(new object[] { r.plane_idx, r.fare, r.schedule, r.cabin_service, r.meal, r.pre_fare, r.pre_schedule, r.pre_cabin_service, r.pre_meal,
				r.service_cost, r.service_level, r.satisfaction, r.occupancy_class, r.occupancy, r.passenger, r.profit });
			return f;
		}

		string Data5(User u)
		{
			Game g = Game;
			var f = new List<object> { g.Turn };
			for (int c = 0; c < Game.CityNum; c++) f.AddRange(new object[] { g.CityBiz[c, 0], g.CityBiz[c, 1], g.CityBiz[c, 2] });
			for (int c = 0; c < Game.CityNum; c++) f.AddRange(new object[] { g.CityExist[c], 2 + c % 5, 2 + c % 3, 1.0f });
			f.Add(g.NewsList.Count);
			foreach (News n in g.NewsList) f.AddRange(new object[] { n.msg_index, n.arg, n.arg_str, n.turn });
			f.AddRange(new object[] { 1, "Welcome to Air Tycoon Online 2. This channel runs on the local stand-in server.", Game.T(g.StartTime) });
			f.Add(0);
			f.Add(u.Alarms.Count);
			foreach (Alarm a in u.Alarms) f.AddRange(new object[] { a.idx, a.msg_index, a.arg, a.turn });
			var list = g.Alliances.Take(30).ToList();
			f.Add(list.Count);
			foreach (Alliance a in list) f.AddRange(new object[] { a.idx, a.logo_idx, a.master.Id, a.name, g.Members(a).Count(), a.option });
			f.Add("load_ok");
			return J(f);
		}

		string Data6(User u)
		{
			Game g = Game;
			var f = new List<object> { g.Airports.Count };
			foreach (Airport a in g.Airports) {
				f.AddRange(new object[] { a.city, a.airport, a.own });
				bool full = a.own > 0 || a.airport > 0;
				if (full) f.AddRange(new object[] { a.owner, a.name, a.code, a.background_img });
				var routes = g.Players.SelectMany(p => p.Routes).Where(r => r.Own && ((r.city[0] == a.city && r.airport[0] == a.airport) || (r.city[1] == a.city && r.airport[1] == a.airport))).ToList();
				f.AddRange(new object[] { a.style, a.level, a.runaway_num, a.total_slot, g.AirportUsedSlot(a.city, a.airport),
					routes.Where(r => r.classify == 0).Sum(r => r.passenger[0]), routes.Where(r => r.classify == 1).Sum(r => r.passenger[0]), routes.Count,
					a.slot_cost, a.landing_cost, a.office_cost, a.counter_cost, a.lounge_cost, a.fueltank_cost, a.mnt_depot_cost, a.warehouse_cost });
				if (!full) continue;
				f.Add(a.own == u.Id ? a.build_time : 0);
				if (a.own == u.Id)
					f.AddRange(new object[] { a.slot_cost_next, a.office_cost_next, a.counter_cost_next, a.lounge_cost_next, a.warehouse_cost_next, 0, 0, 0, 0, 0, 0, 0, 0 });
				else
					f.Add(0);
			}
			var models = Enumerable.Range(0, g.Models.Length).Where(i => g.Models[i].loaded).ToList();
			f.Add(models.Count);
			foreach (int i in models) {
				ModelData m = g.Models[i];
				f.AddRange(new object[] { i, m.time_test, m.time_production, m.time_prod_end, m.price, m.leasing, m.max_payload, m.flight_range, m.speed, m.fuel_efficiency, m.Preference });
			}
			for (int cat = 0; cat < 3; cat++) {
				var rank = Ranking(cat);
				f.Add(Math.Min(rank.Count, 100));
				for (int i = 0; i < rank.Count && i < 100; i++) {
					User p = rank[i];
					long v = RankValue(p, cat);
					f.AddRange(new object[] { i + 1, i + 1, p.CompanyName, p.Nickname });
					if (cat == 0) f.Add(v);
					f.AddRange(new object[] { p.Routes.Count, p.Planes.Count, p.Logo, Math.Max(0, p.AllianceId), p.Level });
					if (cat > 0) f.Add(v);
				}
			}
			for (int cat = 0; cat < 3; cat++) f.AddRange(new object[] { Ranking(cat).IndexOf(u) + 1, 0 });
			for (int c = 1; c < 20; c++)
				for (int k = 0; k < 8; k++) f.Add(k == 2 || k == 5 ? (c * 53 % 256) + 256 * (c * 97 % 256) + 65536 * (c * 151 % 256) : 0xFFFFFF);
			f.Add("load_ok");
			return J(f);
		}

		List<User> Ranking(int cat) { return Game.Players.OrderByDescending(p => RankValue(p, cat)).ThenBy(p => p.Id).ToList(); }
		static long RankValue(User p, int cat) { return cat == 0 ? p.Value : Passengers(p, cat - 1); }

		string Data7(User u)
		{
			var sums = new SortedDictionary<(int, int), int[]>();
			foreach (User p in Game.Players)
				foreach (Route r in p.Routes) {
					if (r.schedule <= 0) continue;
					var key = (Math.Min(r.city[0], r.city[1]), Math.Max(r.city[0], r.city[1]));
					if (!sums.ContainsKey(key)) sums[key] = new int[4];
					if (r.cs != 1) sums[key][r.classify * 2] += 1;
					sums[key][r.classify * 2 + 1] += r.schedule;
				}
			var f = new List<object> { sums.Count };
			foreach (var kv in sums) f.AddRange(new object[] { kv.Key.Item1, kv.Key.Item2, kv.Value });
			f.Add("load_ok");
			return J(f);
		}
	}
}
