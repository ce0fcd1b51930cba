// Stand-in of the game server: title and login chain, registration with its start-of-game company, game clock.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AtoServer
{
	public partial class GameServer
	{
		void AddLogin()
		{
			Open("login/check_version", a => J(Version, 0));
			Open("login/check_pre_channel", a => "no_pre_channel");
			Open("login/login_dev", a => "login_dev_refused");
			Open("initial_set/register_user", a => {
				string nick = a.Length > 1 ? a[1].Trim() : "";
				if (nick == "") return "empty_nickname";
				if (Game.ByNickname(nick) != null) return "used_nickname";
				User u = Game.Register(a[0], nick);
				return J(u.UserId, "register_ok");
			});
			Open("login/check_login_a", a => {
				User u = a.Length >= 4 ? Game.Auth(a[2], a[3]) : null;
				if (u == null) return J(-1, "no_userid");
				if (!u.InChannel) Game.Seed(u);
				return J(Game.ChannelNum, "login_ok_ch_hb");
			});
			OnFirst("login/load_user_data1_3", (a, u) => Data1(u));
			OnFirst("login/load_user_data2_a", (a, u) => Data2(u));
			OnFirst("login/load_user_data3_1", (a, u) => Data3(u));
			OnFirst("login/load_user_data4_1", (a, u) => Data4(u));
			OnFirst("login/load_user_data5_1", (a, u) => Data5(u));
			OnFirst("login/load_user_data6_1", (a, u) => Data6(u));
			OnFirst("login/load_user_data7", (a, u) => Data7(u));
			On("login/tutorial_done", (a, u) => { u.TutorialDone = 1; return "tutorial_done_ok"; });
			On("login/get_server_time", (a, u) => J(Game.Now, "get_time_ok"));
			On("info/get_turn", (a, u) => J(Game.Turn, Game.NextTurnOverTime, "get_turn_ok"));
			On("change_user_info/remove_userinfo_in_channel", (a, u) => { Game.Leave(u); return "remove_ok"; });
		}

		// The load calls start with [U, P, IsPreGame, ...].
		void OnFirst(string name, Func<string[], User, string> h)
		{
			handlers[name] = a => {
				User u = a.Length >= 2 ? Game.Auth(a[0], a[1]) : null;
				return u == null ? "userinfo_mismatch" : h(a, u);
			};
		}
	}

	public partial class Game
	{
		public User Register(string passwd, string nickname, int hub = -1)
		{
			User u = new User { Id = Users.Count + 1, Passwd = passwd, Nickname = nickname };
			u.UserId = "AT" + u.Id.ToString("D8");
			Users.Add(u);
			Seed(u, hub);
			return u;
		}

		// The start-of-game company: hub at the first city of the data (or the given one), one route to a near city, six planes (idle, on the used market, on order).
		public void Seed(User u, int hub = -1)
		{
			u.InChannel = true;
			u.CompanyName = u.Nickname + " Air";
			u.Cash = 200000; u.Credit = 100; u.Level = 0; u.Logo = u.Id % 10; u.AllianceId = 0; u.TutorialDone = 0;
			u.RegisterTurn = Turn; u.RequestSlotMax = 2; u.OrderPlaneMax = 1; u.PromotionCard = 1; u.LandingTrial = 3;
			u.HoldingFuel = 0; u.AveFuelPrice = 0; u.MnaUserIdx = 0; u.CompetitorDetail = false;
			u.Colors = new[] { 0xFFFFFF, 0xFFFFFF, 0x8B4513 + u.Id * 40, 0xFFFFFF, 0xC0C0C0, 0x8B4513 + u.Id * 40, 0xFFFFFF, 0x404040 };
			u.NameValue = new float[] { 1, 1, 1, 1, 1, 1 };
			u.Planes.Clear(); u.Routes.Clear(); u.Slots.Clear(); u.Alarms.Clear(); u.Mail.Clear();

			if (hub < 0) hub = FirstHub;
			int model = StartModel();
			ModelData m = Models[model];
			int dest = FirstDest(hub);
			u.MainCity = hub;

			Slot s = u.Slot(hub, 0, true);
			s.owned_slot = 20; s.counter = 1; s.office = 1; s.fuel_tank = 1;
			s = u.Slot(dest, 0, true);
			s.owned_slot = 10; s.counter = 1;
			Airport own = Airport(dest, 0);	// the company also owns the airport at the other end of its route
			if (own != null && own.own == 0) { own.own = u.Id; own.owner = u.CompanyName; }
			// a new player's second airport, at a rival's hub (World.cs): a new route from the hub to it meets that rival
			if (Bob != null && Cid != null) { s = u.Slot(Bob.MainCity, 0, true); s.owned_slot = 10; s.counter = 1; s.office = 1; }

			int[] fleet = { model, model, 1, 2, 1, 1 };	// then an idle passenger and an idle cargo model, one plane on the used market, one on order
			for (int i = 0; i < fleet.Length; i++) {
				ModelData n = Models[fleet[i]];
				Plane p = new Plane { idx = i + 1, model = fleet[i], value = i < 2 ? n.price : n.price / 2, lifetime_left = i < 2 ? 240 : 120, satisfaction = i < 2 ? 800 : 500,
					speed = n.speed, flight_range = n.flight_range, fuel_efficiency = n.fuel_efficiency };
				if (n.classnum > 0) { p.seat_num[0] = n.max_payload * 28 / 32; p.seat_pitch[0] = 32; }
				if (i == 4) { p.order_status = -12; p.sell_price = n.price * 7 / 10; }
				if (i == 5) { p.order_status = 1; p.delivery_time = After(GameServer.PlaneDeliverSecond[0]); }
				u.Planes.Add(p);
			}
			Route r = new Route { idx = 1, classify = m.classnum > 0 ? 0 : 1, start_turn = Turn, cabin_service = 1 };
			r.city[0] = hub; r.city[1] = dest;
			r.plane_idx[0] = 1; u.Planes[0].route_idx = 1;
			int basic = BasicFare(hub, dest, r.classify);
			r.fare[0] = basic;
			r.schedule = Math.Max(1, Math.Min(7, MaxSchedule(hub, dest, m.speed)));
			u.Routes.Add(r);
			History(u, r);
			u.Value = u.Cash + u.Planes.Sum(p => (long)p.value);

			AddAlarm(u, 10); AddAlarm(u, 12);
			Send(u, null, "Welcome, " + u.Nickname + "! Your company " + u.CompanyName + " starts with " + u.Planes.Count + " planes and one route.", false);
		}

		// A seeded route's last 13 months (0 the last): a plain occupancy that rose a point a month, the passengers that
		// fill its first plane's seats so on its weekly flights (both ways, four weeks), a tenth of their fares as profit (K$).
		void History(User u, Route r)
		{
			int seats = u.Plane(r.plane_idx[0]).seat_num.Sum();
			for (int k = 0; k < 13; k++) {
				r.occupancy[k] = 70 - k;
				r.passenger[k] = seats * r.schedule * 8 * r.occupancy[k] / 100;
				r.profit[k] = r.passenger[k] * r.fare[0] / 10000;
			}
			r.occupancy_class[0] = r.occupancy[0];
		}

		public int FirstHub { get { return Math.Max(0, Array.FindIndex(Cities, c => c.real)); } }

		// The first route's other end: near, but not too near, and within the start model's range.
		public int FirstDest(int hub)
		{
			ModelData m = Models[StartModel()];
			int dest = -1;
			for (int c = 0; c < CityNum; c++)
				if (c != hub && Cities[c].real && (dest < 0 || Score(hub, c, m) < Score(hub, dest, m))) dest = c;
			return dest < 0 ? (hub == 0 ? 1 : 0) : dest;
		}

		// Near, but not too near, and within the plane's range.
		int Score(int hub, int c, ModelData m)
		{
			int d = Distance(hub, c);
			return d < 300 || d > m.flight_range ? 100000 + d : d;
		}

		// A passenger model in production now (not the special model 94), else any passenger model.
		int StartModel()
		{
			int turn = Turn, any = -1;
			for (int i = 0; i < Models.Length; i++) {
				ModelData m = Models[i];
				if (i == 94 || m.classnum <= 0 || m.price <= 0) continue;
				if (m.time_production <= turn && turn < m.time_prod_end) return i;
				if (any < 0) any = i;
			}
			return Math.Max(any, 0);
		}

		// Leaving the channel: the company is gone (a new one is built at the next login).
		public void Leave(User u)
		{
			LeaveAlliance(u);
			foreach (Airport a in Airports.Where(x => x.own == u.Id).ToList()) ReleaseAirport(a);
			u.Planes.Clear(); u.Routes.Clear(); u.Slots.Clear();
			u.InChannel = false;
		}

		public void ReleaseAirport(Airport a)
		{
			if (a.airport > 0 || a.level < 0) {
				Airports.Remove(a);
				if (a.airport == 0) CityExist[a.city] = 0;
			} else {
				a.own = 0; a.owner = "National";
			}
		}
	}
}
