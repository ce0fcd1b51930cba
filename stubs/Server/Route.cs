// Stand-in of the game server: route calls (competitors on a city pair, planes of a route, fares and schedules, favourites).
using System;
using System.Collections.Generic;
using System.Linq;

namespace AtoServer
{
	public partial class GameServer
	{
		void AddRoute()
		{
			On("route/get_competitor_a", (a, u) => {
				int classify = I(a[0]), c0 = I(a[1]), c1 = I(a[2]);
				var rows = Competitors(u, classify, c0, c1);
				var f = new List<object> { rows.Count / 20, rows };
				Route mine = u.Routes.FirstOrDefault(r => r.cs == 2 && r.classify == classify && SamePair(r, c0, c1));
				User partner = mine == null ? null : Game.ById(mine.cs_user_idx);
				Route theirs = partner == null ? null : partner.Route(mine.cs_route_idx);
				if (theirs == null) f.Add(-1);
				else f.AddRange(new object[] { theirs.schedule, theirs.fare, theirs.cabin_service, theirs.meal });
				f.Add("load_competitor_ok");
				return J(f);
			});
			On("route/get_stopover_competitor", (a, u) => {
				int classify = I(a[0]), c0 = I(a[1]), c1 = I(a[2]), c2 = I(a[3]);
				var leg1 = Competitors(u, classify, c0, c1);
				var leg2 = Competitors(u, classify, c1, c2);
				return J(0, leg1.Count / 20, leg1, leg2.Count / 20, leg2, "get_stopover_competitor_ok");
			});
			On("route/change_favorite", (a, u) => {
				Route r = u.Route(I(a[0]));
				if (r == null) return "cannot_find_route";
				r.favorite = I(a[1]);
				return "change_favorite_ok";
			});
			On("route/change_plane_1", (a, u) => {
				int i = u.Routes.FindIndex(r => r.idx == I(a[0]));
				if (i < 0) return "cannot_find_route";
				int[] planes = Ints(a, 1, 5);
				foreach (int p in planes)
					if (p > 0 && u.Plane(p) == null) return "cannot_find_plane";
				var legs = new List<Route> { u.Routes[i] };
				if (u.Routes[i].stop_over == 1 && i + 1 < u.Routes.Count) legs.Add(u.Routes[i + 1]);
				if (u.Routes[i].stop_over == 2 && i > 0) legs.Add(u.Routes[i - 1]);
				foreach (Plane p in u.Planes.Where(p => p.route_idx == u.Routes[i].idx)) p.route_idx = -1;
				foreach (int p in planes)
					if (p > 0) u.Plane(p).route_idx = u.Routes[i].idx;
				foreach (Route r in legs) {
					for (int k = 0; k < 5; k++) r.plane_idx[k] = planes[k] > 0 ? planes[k] : -1;
					r.schedule = I(a[6]);
					for (int k = 0; k < 3; k++) r.fare[k] = I(a[7 + k]);
				}
				return "change_plane_ok";
			});
			On("route/change_fare_schedule_all", (a, u) => {
				ChangeAll(u, Ints(a, 0, 11));
				return "change_fare_schedule_all_ok";
			});
		}

		static bool SamePair(Route r, int c0, int c1) { return (r.city[0] == c0 && r.city[1] == c1) || (r.city[0] == c1 && r.city[1] == c0); }

		// The 20-field rows of the other companies' routes on a city pair.
		List<object> Competitors(User u, int classify, int c0, int c1)
		{
			var f = new List<object>();
			foreach (User p in Game.Players.Where(p => p != u))
				foreach (Route r in p.Routes.Where(r => r.classify == classify && SamePair(r, c0, c1))) {
					if (f.Count == 20 * 20) return f;
					f.AddRange(new object[] { p.CompanyName, p.Nickname, Math.Max(0, p.AllianceId), r.cs, Promoted(p, r.city[0]), Promoted(p, r.city[1]) });
					f.AddRange(r.plane_idx.Select(x => { Plane pl = x > 0 ? p.Plane(x) : null; return (object)(pl == null ? -1 : pl.model); }));
					f.AddRange(new object[] { r.schedule, r.fare[0], r.fare[1], r.fare[2], r.satisfaction, r.occupancy[0], r.passenger[0], r.profit[0], r.stop_over });
				}
			return f;
		}

		// The city if the company runs a promotion there this turn or the two after, else -1.
		int Promoted(User p, int city)
		{
			return p.Slots.Any(s => s.city == city && s.promotion > 0 && s.promotion_start_turn >= 0 && Game.Turn - s.promotion_start_turn < 3) ? city : -1;
		}

		// Other companies' count on a pair (the client's RouteSum[0]).
		int Others(User u, int c0, int c1, int classify)
		{
			return Game.Players.Where(p => p != u).SelectMany(p => p.Routes)
				.Count(r => r.schedule > 0 && r.cs != 1 && r.classify == classify && SamePair(r, c0, c1));
		}

		// SetAllRoute's rule, applied identically: [classify, fare×3, schedule, list type, min occ, max occ, fare class, schedule absolute, fare absolute].
		void ChangeAll(User u, int[] v)
		{
			int classify = v[0], sched = v[4], type = v[5], min = v[6], max = v[7], fareClass = v[8], schedAbs = v[9], fareAbs = v[10];
			foreach (Route r in u.Routes) {
				if (r.classify != classify || r.cs == 1 || r.cs == 2) continue;
				int occ = fareClass == -1 ? r.occupancy[0] : r.occupancy_class[fareClass];
				if (occ <= min || occ > max) continue;
				int mine = Others(u, r.city[0], r.city[1], classify);
				if (type == 1 && mine <= 1 && !(mine == 1 && (r.cs == 0 || r.cs == 3))) continue;
				if (type == 2 && mine > 0 && !(mine == 1 && r.cs == 4)) continue;
				if (type == 3 && r.cs != 4) continue;
				if (type == 4 && r.stop_over == 0) continue;
				int[] basic = new int[3];
				basic[0] = Game.BasicFare(r.city[0], r.city[1], r.classify);
				Plane first = r.plane_idx[0] > 0 ? u.Plane(r.plane_idx[0]) : null;
				if (first != null && first.model == 94) basic[0] *= 3;
				basic[1] = (int)(basic[0] * 2.5f); basic[2] = basic[0] * 5;
				for (int j = 0; j < 3; j++) {
					int hi = (int)(basic[j] * 1.6f), lo = (int)(basic[j] * 0.4f), c = 0, d = v[1 + j];
					if (r.fare[j] > 0) {
						if (d < 10000) {
							c = fareAbs > 0 ? r.fare[j] + d : (int)(r.fare[j] + MathF.Ceiling(r.fare[j] * (d / 100.0f)));
							c = c > hi ? hi : c < lo ? lo : c;
						} else c = d == 10000 ? lo : d == 10001 ? basic[j] : d == 10002 ? hi : 0;
					}
					r.fare[j] = c;
				}
				if (r.stop_over != 0) continue;
				int remain = Math.Min(Remain(u, r.city[0], r.airport[0]), Remain(u, r.city[1], r.airport[1])) + r.schedule;
				int total = r.plane_idx.Where(x => x > 0).Select(x => u.Plane(x)).Where(p => p != null).Sum(p => Game.MaxSchedule(r.city[0], r.city[1], p.speed));
				int s = schedAbs > 0 ? r.schedule + sched : (int)(r.schedule + MathF.Ceiling(r.schedule * (sched / 100.0f)));
				s = s > Math.Min(remain, total) ? Math.Min(remain, total) : s < 1 ? 1 : s;
				r.schedule = total == 0 ? 0 : s;
			}
		}

		int Remain(User u, int city, int airport)
		{
			Slot s = u.Slot(city, airport);
			return (s == null ? 0 : s.owned_slot) - u.UsedSlot(city, airport);
		}
	}
}
