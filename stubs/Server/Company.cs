// Stand-in of the game server: company calls (level, quests, alarms, staff and investment, fuel, other companies, M&A, landing).
using System;
using System.Collections.Generic;
using System.Linq;

namespace AtoServer
{
	public partial class GameServer
	{
		void AddCompany()
		{
			On("company/company_level_up", (a, u) => {
				long need = u.Level < 2 ? 500000 : u.Level < 3 ? 1000000 : u.Level < 4 ? 2000000 : 4000000;
				if (u.Level >= 5 || u.Value < need) return "not_enough_value";
				u.Level++; u.Cash += 50000; u.Value += 50000;
				return "company_level_up_ok";
			});
			On("info/allow_competitor_detail_1", (a, u) => {
				if (u.Credit < OtherCompanyViewCredit) return "lack_of_credit";
				u.Credit -= OtherCompanyViewCredit; u.CompetitorDetail = true;
				return J(OtherCompanyViewCredit, "allow_competitor_detail_ok");
			});
			On("info/complete_quest", (a, u) => {
				int line = I(a[0]), level = I(a[1]);
				long pos = (long)Math.Pow(10, 9 - line);
				int done = (int)(u.QuestComplete / pos % 10);
				if (line < 0 || line > 2 || level != done + 1 || level > 5) return "quest_mismatch";
				u.QuestComplete += pos;
				if (level == 5) u.Credit += 10;
				else { u.Cash += 10000 * level; u.Value += 10000 * level; }
				return J(u.Cash, u.Value, u.Credit, "complete_quest_ok");
			});
			On("info/get_other_company_data_1", (a, u) => {
				User p = Game.ByCompany(a[0]);
				if (p == null) return "no_company";
				var f = new List<object> { p.Id, p.Value, p.Level, Ranking(0).IndexOf(p) + 1, p.Logo, p.MainCity, p.Colors, p.NameValue, p.ServiceLevel,
					p.Routes.Count, Passengers(p, 0), Passengers(p, 1), p.Routes.Count };
				foreach (Route r in p.Routes) f.AddRange(RouteFields(r));
				f.Add(p.Planes.Count);
				foreach (Plane pl in p.Planes) f.AddRange(PlaneFields(pl));
				var promo = p.Slots.Where(s => s.promotion > 0 && Game.Turn - s.promotion_start_turn < 3).GroupBy(s => s.city).Select(g => g.First()).ToList();
				f.Add(promo.Count);
				foreach (Slot s in promo) f.AddRange(new object[] { s.city, s.promotion });
				f.Add("get_other_company_data_ok");
				return J(f);
			});
			On("info/remove_alarm", (a, u) => {
				int idx = I(a[0]);
				if (idx == -1) u.Alarms.Clear(); else u.Alarms.RemoveAll(x => x.idx == idx);
				return "remove_alarm_ok";
			});
			On("invest/change_human", (a, u) => {
				u.SalaryRate = I(a[0]); u.EmployeeRate = I(a[1]);
				return "change_human_ok";
			});
			On("invest/change_invest", (a, u) => {
				for (int i = 0; i < 6; i++) u.InvestAdv[i] = I(a[i]);
				u.InvestService = I(a[6]);
				return "change_invest_ok";
			});
			On("invest/trade_fuel", (a, u) => {
				int count = I(a[0]);
				float price = Game.FuelPrice * 0.75f;
				if (count <= 0) return "bad_count";
				if (I(a[1]) == 1) {
					if (u.HoldingFuel + count > 40 * u.Slots.Sum(s => s.fuel_tank)) return "lack_of_fuel_tank";
					u.AveFuelPrice = (int)((u.HoldingFuel * u.AveFuelPrice + count * price + 0.5f) / (u.HoldingFuel + count));
					u.HoldingFuel += count;
					u.Cash -= (int)(count * price + 0.5f);
				} else {
					if (count > u.HoldingFuel) return "lack_of_fuel";
					u.HoldingFuel -= count;
					u.Cash += (int)(count * price * 0.98f + 0.5f);
				}
				return "trade_fuel_ok";
			});
			On("landing/landing_start", (a, u) => {
				if (u.LandingTrial <= 0) return "no_landing_trial";
				u.LandingTrial--;
				return "landing_start_ok";
			});
			On("mna/get_mna_list_1", (a, u) => {
				var f = new List<object>();
				foreach (User p in Game.Players.Where(p => p != u).Take(10))
					f.Add(new object[] { p.CompanyName, p.Logo, PlaneCount(p, 0), PlaneCount(p, 1), p.Routes.Count(r => r.classify == 0),
						p.Routes.Count(r => r.classify == 1), Passengers(p, 0), Passengers(p, 1), p.Routes.Sum(r => r.profit[0]), PlaneValue(p) });
				return J(f.Count, f, "get_mna_list_ok");
			});
			On("mna/takeover_company_1", (a, u) => {
				User p = Game.ByCompany(a[0]);
				if (p == null || p == u) return "no_company";
				if (u.MnaUserIdx > 0) return "mna_in_progress";
				if (u.Cash < PlaneValue(p)) return "lack_of_money";
				u.Cash -= PlaneValue(p); u.MnaUserIdx = p.Id;
				return J(p.Id, "takeover_company_ok");
			});
		}

		int PlaneCount(User p, int classify) { return p.Planes.Count(x => (Game.Models[x.model].classnum > 0 ? 0 : 1) == classify); }
		static int PlaneValue(User p) { return p.Planes.Sum(x => x.value); }
	}
}
