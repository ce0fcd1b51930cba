// Stand-in of the game server: airport calls (building, buying, slots, facilities, city businesses, promotion).
using System;
using System.Collections.Generic;
using System.Linq;

namespace AtoServer
{
	public partial class GameServer
	{
		const int BuildCost = 30000, BuildCredit = 20, BuyCredit = 20;
		const int DoneTolerance = 10;   // seconds a *_done call may come early (client clock drift)
		static readonly int[] PromotionStep = { 500, 800, 550, 600 };

		void AddAirport()
		{
			On("airport/get_airport_info", (a, u) => {
				Airport ap = Game.Airport(I(a[0]), I(a[1]));
				if (ap == null) return J(0, 0, -3, 0, "get_airport_info_ok");
				if (I(a[2]) == 1) return J(UpgradeCost(ap), ap.total_slot + 100, ap.level + 1, 0, "get_airport_info_ok");
				return J(ap.Price, ap.total_slot, ap.level, BuyCredit, "get_airport_info_ok");
			});
			On("airport/check_new_airport", (a, u) => {
				if (!Buildable(I(a[0]), I(a[1]))) return "occupied";
				return J(BuildCost, BuildCredit, "empty");
			});
			On("airport/build_airport_1", (a, u) => {
				int city = I(a[0]), airport = I(a[1]);
				string name = a[2], code = a[3];
				if (!Buildable(city, airport)) return "existing_airport";
				if (Game.Airports.Any(x => x.code == code)) return "existing_airport_code";
				if (Game.Airports.Any(x => x.own == u.Id && x.build_time > 0)) return "build_in_progress";
				if (u.Cash < BuildCost || u.Credit < BuildCredit) return "lack_of_money";
				u.Cash -= BuildCost; u.Credit -= BuildCredit;
				Game.Airports.Add(new Airport { city = city, airport = airport, own = u.Id, owner = u.CompanyName, name = name, code = code,
					background_img = Game.Cities[city].bg, level = -2, runaway_num = 1, build_time = Game.After(AirportBuildSecond) });
				Game.Airports.Sort((x, y) => x.city != y.city ? x.city - y.city : x.airport - y.airport);
				return J(AirportBuildSecond, "build_airport_ok");
			});
			On("airport/build_airport_done", (a, u) => {
				var due = Game.Airports.Where(x => x.own == u.Id && x.build_time > 0).ToList();
				foreach (Airport ap in Due(due, x => x.build_time)) Game.BuildDone(ap);
				return "build_airport_done_ok";
			});
			On("airport/cancel_airport_build", (a, u) => {
				Airport ap = Game.Airports.FirstOrDefault(x => x.own == u.Id && x.build_time > 0);
				if (ap == null) return "no_airport_build";
				Game.Airports.Remove(ap);
				if (ap.airport == 0) Game.CityExist[ap.city] = 0;
				u.Cash += BuildCost; u.Credit += BuildCredit;
				CityData c = Game.Cities[ap.city];
				return ap.airport == 0 ? J(u.Cash, u.Credit, c.name, c.code, -3, c.bg, "cancel_airport_build_ok")
					: J(u.Cash, u.Credit, "", "", -3, c.bg, "cancel_airport_build_ok");
			});
			On("airport/buy_airport", (a, u) => {
				Airport ap = Game.Airport(I(a[0]), I(a[1]));
				if (ap == null || ap.level < 0) return "no_airport";
				if (ap.own > 0 && ap.own != u.Id) return J(ap.own, ap.owner, "holding_by_user");
				if (u.Cash < ap.Price || u.Credit < BuyCredit) return "lack_of_money";
				u.Cash -= ap.Price; u.Credit -= BuyCredit;
				ap.own = u.Id; ap.owner = u.CompanyName;
				ap.slot_cost_next = ap.slot_cost; ap.counter_cost_next = ap.counter_cost; ap.office_cost_next = ap.office_cost;
				ap.lounge_cost_next = ap.lounge_cost; ap.warehouse_cost_next = ap.warehouse_cost;
				return "buy_airport_ok";
			});
			On("airport/sell_airport", (a, u) => {
				Airport ap = Game.Airport(I(a[0]), I(a[1]));
				if (ap == null || ap.own != u.Id || ap.level < 0) return "not_owner";
				u.Cash += (int)(ap.Price * 0.9);
				ap.own = 0; ap.owner = "National";
				return "sell_airport_ok";
			});
			On("airport/upgrade_airport_1", (a, u) => {
				Airport ap = Game.Airport(I(a[0]), I(a[1]));
				if (ap == null || ap.own != u.Id || ap.level < 0) return "not_owner";
				if (ap.level >= 7) return "max_level";
				u.Cash -= UpgradeCost(ap);
				ap.level++; ap.total_slot += 100; ap.runaway_num = Game.Runways(ap.level);
				return "upgrade_airport_ok";
			});
			On("airport/rename_airport", (a, u) => {
				Airport ap = Game.Airport(I(a[0]), I(a[1]));
				if (ap == null || ap.own != u.Id) return "not_owner";
				if (Game.Airports.Any(x => x != ap && x.code == a[3])) return "existing_airport_code";
				ap.name = a[2]; ap.code = a[3];
				return "rename_airport_ok";
			});
			On("airport/manage_airport_a", (a, u) => {
				Airport ap = Game.Airport(I(a[0]), I(a[1]));
				if (ap == null || ap.own != u.Id) return "not_owner";
				ap.slot_cost_next = I(a[2]); ap.counter_cost_next = I(a[3]); ap.office_cost_next = I(a[4]);
				ap.warehouse_cost_next = I(a[5]); ap.lounge_cost_next = I(a[6]);
				return "manage_airport_ok";
			});
			On("airport/get_airport_users", (a, u) => {
				int city = I(a[0]), airport = I(a[1]);
				var f = new List<object>();
				foreach (User p in Game.Players) {
					Slot s = p.Slot(city, airport);
					if (s != null && s.owned_slot + s.request_slot > 0)
						f.Add(new object[] { p.Nickname, p.CompanyName, s.owned_slot, p.UsedSlot(city, airport) });
				}
				return J(f.Count, f, "get_airport_users_ok");
			});
			On("airport/expand_slot_request", (a, u) => {
				int cost = u.RequestSlotMax == 2 ? 50 : 100;
				if (u.RequestSlotMax >= 4) return "max_slot_request";
				if (u.Credit < cost) return "lack_of_credit";
				u.Credit -= cost; u.RequestSlotMax++;
				return "expand_slot_request_ok";
			});
			On("airport/request_slot_2", (a, u) => RequestSlot(a, u, false));
			On("airport/request_slot_express_2", (a, u) => RequestSlot(a, u, true));
			On("airport/request_slot_change_express_1", (a, u) => {
				Slot s = u.Slot(I(a[0]), I(a[1]));
				if (s == null || s.slot_request_time == 0) return "no_request";
				int cost = SlotExpressCredit[s.request_slot <= 10 ? 0 : 1];
				if (u.Credit < cost) return "lack_of_credit";
				u.Credit -= cost; s.slot_request_time = Game.Now;
				return J(cost, "request_slot_change_express_ok");
			});
			On("airport/request_cancel_slot", (a, u) => {
				Slot s = u.Slot(I(a[0]), I(a[1]));
				if (s == null || s.slot_request_time == 0) return "no_request";
				s.request_slot = 0; s.slot_request_time = 0;
				return "request_cancel_ok";
			});
			On("airport/request_slot_done", (a, u) => {
				foreach (Slot s in Due(u.Slots.Where(x => x.slot_request_time > 0).ToList(), x => x.slot_request_time)) Game.SlotDone(s);
				return "request_done_ok";
			});
			On("airport/request_facility_1", (a, u) => {
				Slot s = u.Slot(I(a[0]), I(a[1]), true);
				int facility = I(a[2]), value = I(a[3]), cost = 0;
				switch (facility) {
				case 1: s.counter = value; break;
				case 2: s.office = value; break;
				case 3: if (value > s.fuel_tank) cost = (value - s.fuel_tank) * FuelTankCredit; s.fuel_tank = value; break;
				case 4: s.warehouse = value; break;
				case 5: if (value > s.mnt_depot) cost = MaintenanceCredit; s.mnt_depot = value; break;
				case 6: if (value > s.lounge) cost = LoungeCredit; s.lounge = value; break;
				default: return "bad_facility";
				}
				u.Credit -= cost;
				return J(cost, "request_ok");
			});
			On("airport/buy_subbiz", (a, u) => SubBiz(a, u, 1));
			On("airport/sell_subbiz", (a, u) => SubBiz(a, u, 0));
			On("airport/promote_city", (a, u) => {
				int city = I(a[0]), type = I(a[1]);
				if (u.PromotionCard <= 0 || type < 1 || type > 4) return "no_promotion_card";
				int n = u.Routes.Count(r => r.classify == 0 && (r.city[0] == city || r.city[1] == city));
				u.Cash -= 3000 + n * PromotionStep[type - 1];
				u.PromotionCard--;
				if (!u.Slots.Any(s => s.city == city)) u.Slot(city, 0, true);
				foreach (Slot s in u.Slots.Where(s => s.city == city)) { s.promotion = type; s.promotion_start_turn = Game.Turn; }
				return "promote_city_ok";
			});
		}

		// A free place whose lower-numbered airports exist (the client shows a city's airports up to the first missing one).
		bool Buildable(int city, int airport)
		{
			if (airport < 0 || airport > 2 || Game.Airport(city, airport) != null) return false;
			return airport == 0 || Game.Airport(city, airport - 1) != null;
		}

		int UpgradeCost(Airport ap) { return 10000 * (ap.level + 2); }

		// The items a *_done call completes: only those due (with tolerance); the others stay pending until their own time.
		List<T> Due<T>(List<T> pending, Func<T, long> time)
		{
			long limit = Game.After(DoneTolerance);
			return pending.Where(x => time(x) <= limit).ToList();
		}

		string RequestSlot(string[] a, User u, bool express)
		{
			int city = I(a[0]), airport = I(a[1]), slots = I(a[2]);
			Airport ap = Game.Airport(city, airport);
			if (ap == null || ap.level < 0) return "no_airport";
			int used = Game.AirportUsedSlot(city, airport);
			if (ap.total_slot - used < slots) return J(used, "lack_of_slot");
			Slot s = u.Slot(city, airport, true);
			if (a[3] == "1") s.counter = Math.Max(s.counter, 1);
			if (a[4] == "1") s.office = Math.Max(s.office, 1);
			if (a[5] == "1") s.warehouse = Math.Max(s.warehouse, 1);
			int x = SlotRequestSecond[Math.Min(u.Level, 5)];
			if (slots > 0) {
				if (s.slot_request_time > 0) return "request_pending";
				if (u.Slots.Count(o => o.slot_request_time > 0) >= u.RequestSlotMax) return "no_free_request";
				if (express) {
					x = SlotExpressCredit[slots <= 10 ? 0 : 1];
					if (u.Credit < x) return "lack_of_credit";
					u.Credit -= x;
				}
				s.request_slot = slots;
				s.slot_request_time = express ? Game.Now : Game.After(x);
			} else s.owned_slot += Math.Max(slots, Math.Min(0, u.UsedSlot(city, airport) - s.owned_slot));	// a return: within the slots owned and not used
			return J(x, "request_ok");
		}

		// Hotel (0), limousine (1), travel agency (2) of a city: the flag goes on all the company's airports there.
		string SubBiz(string[] a, User u, int on)
		{
			int city = I(a[0]), airport = I(a[1]), kind = I(a[2]);
			int price = Game.CityBiz[city, kind == 0 ? 0 : kind == 1 ? 2 : 1];
			u.Slot(city, airport, true);
			foreach (Slot s in u.Slots.Where(s => s.city == city)) {
				if (kind == 0) s.hotel = on; else if (kind == 1) s.limousine = on; else s.travel_agency = on;
			}
			if (on == 1) { u.Cash -= price; return "buy_ok"; }
			u.Cash += (int)(price * 0.9);
			return "sell_ok";
		}
	}
}
