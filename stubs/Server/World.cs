// Stand-in of the game server: the channel's other companies, there before any new player.
using System;
using System.Linq;

namespace AtoServer
{
	public partial class Game
	{
		public User Bob, Cid;

		// Two rival companies with their own hub airports (Havana, Panama City), each also flying the pair that a new
		// player's first route takes, so that the globe, the lists and the competitors have other companies to show.
		void SeedWorld()
		{
			Bob = Rival("Bob", 18);
			Cid = Rival("Cid", 46);
			// Bob Air's alliance, with Cid Air a member: one for a new player to join.
			Alliances.Add(new Alliance { idx = NextAllianceId++, name = "Caribbean Star", logo_idx = 5, master = Bob, option = new[] { 1, 0, 0 } });
			Bob.AllianceId = Cid.AllianceId = Alliances[0].idx;
			SeedAds();
		}

		User Rival(string nickname, int hub)
		{
			if (!Cities[hub].real) return null;
			User u = Register("rival" + nickname.ToLower(), nickname, hub);
			u.TutorialDone = 1;
			u.Cash = 500000; u.Level = 2;
			Airport ap = Airport(hub, 0);
			if (ap != null) { ap.own = u.Id; ap.owner = u.CompanyName; }

			int c0 = FirstHub, c1 = FirstDest(c0);
			Plane p = u.Planes[1];
			Route r = new Route { idx = u.NextRouteIdx(), classify = u.Routes[0].classify, start_turn = Turn, cabin_service = 1 };
			r.city[0] = c0; r.city[1] = c1;
			r.plane_idx[0] = p.idx; p.route_idx = r.idx;
			r.fare[0] = BasicFare(c0, c1, r.classify);
			r.schedule = Math.Max(1, Math.Min(7, MaxSchedule(c0, c1, p.speed)));
			u.Routes.Add(r);
			NewsList.Add(new News { msg_index = 16, arg_str = u.CompanyName, arg = new[] { c0, c1, 0 }, turn = Turn });
			// and from there to its own hub, where a new player has a second airport (Login.cs Seed), on a plane of its own
			Plane p2 = new Plane { idx = u.NextPlaneIdx(), model = p.model, value = p.value, lifetime_left = 240, satisfaction = 800, speed = p.speed, flight_range = p.flight_range, fuel_efficiency = p.fuel_efficiency,
				seat_num = (int[])p.seat_num.Clone(), seat_pitch = (int[])p.seat_pitch.Clone(), seat_classify = (int[])p.seat_classify.Clone() };
			Route r2 = new Route { idx = u.NextRouteIdx(), classify = r.classify, start_turn = Turn, cabin_service = 1, schedule = 3 };
			r2.city[0] = c0; r2.city[1] = hub; r2.plane_idx[0] = p2.idx; p2.route_idx = r2.idx;
			r2.fare[0] = BasicFare(c0, hub, r.classify);
			u.Planes.Add(p2); u.Routes.Add(r2);
			History(u, r); History(u, r2);
			u.Slot(c0, 0, true).owned_slot = 10;
			u.Slot(c1, 0, true).owned_slot = 10;
			u.Value = u.Cash + u.Planes.Sum(x => (long)x.value);
			return u;
		}
	}
}
