// Stand-in of the game server: alliances (start, join, approve, ban, close, options) and codeshares between members.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AtoServer
{
	public partial class GameServer
	{
		void AddAlliance()
		{
			On("alliance/get_alliance_list", (a, u) => {
				var f = new List<object>();
				foreach (Alliance al in Game.Alliances.Take(30)) {
					var m = Game.Members(al).ToList();
					f.Add(new object[] { al.idx, al.name, al.logo_idx, al.master.Id, al.master.CompanyName, m.Count,
						m.Sum(x => Passengers(x, 0)), m.Sum(x => Passengers(x, 1)), al.option });
				}
				return J(f.Count, f, "get_alliance_list_ok");
			});
			On("alliance/get_alliance_member", (a, u) => {
				Alliance al = Game.Alliance(I(a[0]));
				if (al == null) return "no_alliance";
				var rank = Ranking(0);
				var m = Game.Members(al).Take(30).ToList();
				var f = new List<object> { al.master.Id, m.Count };
				foreach (User p in m)
					f.Add(new object[] { p.Id, p.AllianceId, p.CompanyName, p.Nickname, rank.IndexOf(p) + 1, p.Value, Passengers(p, 0), Passengers(p, 1) });
				f.Add(al.option[0]);
				f.Add("load_alliance_member_ok");
				return J(f);
			});
			On("alliance/start_alliance", (a, u) => {
				string name = a[0];
				int logo = I(a[1]);
				if (u.AllianceId != 0) return "already_in_alliance";
				if (Game.Alliances.Any(x => x.name == name)) return "used_alliance_name";
				if (Game.Alliances.Any(x => x.logo_idx == logo)) return "used_logo";
				if (Game.Alliances.Count >= 30) return "too_many_alliances";
				if (u.Credit < 40) return "lack_of_credit";
				Alliance al = new Alliance { idx = Game.NextAllianceId++, name = name, logo_idx = logo, master = u, option = new[] { I(a[2]), I(a[3]), I(a[4]) } };
				Game.Alliances.Add(al);
				u.AllianceId = al.idx; u.Credit -= 40;
				if (Game.NewsList.Count >= 30) Game.NewsList.RemoveAt(0);
				Game.NewsList.Add(new News { msg_index = 15, arg = new[] { al.idx, 0, 0 }, turn = Game.Turn });
				return J(al.idx, "start_alliance_ok");
			});
			On("alliance/join_alliance", (a, u) => {
				Alliance al = Game.Alliance(I(a[0]));
				if (al == null) return "no_alliance";
				if (I(a[1]) == 1) {
					if (u.AllianceId != 0) return "already_in_alliance";
					if (u.Credit < 20) return "lack_of_credit";
					u.AllianceId = -al.idx; u.Credit -= 20;
					Game.Send(al.master, u, u.CompanyName + " asks to join " + al.name + ".", true, 5);
					return "join_alliance_ok";
				}
				if (Math.Abs(u.AllianceId) != al.idx) return "alliance_id_mismatch";
				if (u.AllianceId < 0 || Game.Members(al).Count() < 4) u.Credit += 20;
				Game.LeaveAlliance(u);
				return "join_alliance_ok";
			});
			On("alliance/approve_alliance_new_member", (a, u) => {
				Alliance al = Game.Alliance(u.AllianceId);
				User p = Game.ByNickname(a[0]);
				if (al == null || al.master != u || p == null || p.AllianceId != -al.idx) return "alliance_id_mismatch";
				al.master.Mail.RemoveAll(m => m.alliance && m.codeshare == 5 && m.sender == p);
				if (I(a[1]) == 1) {
					p.AllianceId = al.idx;
					Game.Send(p, u, "Welcome to " + al.name + ".", true);
				} else {
					p.AllianceId = 0; p.Credit += 20;
					Game.Send(p, u, "Your application to " + al.name + " was declined.", false);
				}
				return "approve_alliance_new_member_ok";
			});
			On("alliance/ban_alliance_member", (a, u) => {
				Alliance al = Game.Alliance(u.AllianceId);
				User p = Game.ById(I(a[0]));
				if (al == null || al.master != u || p == null || p == u || p.AllianceId != al.idx) return "alliance_id_mismatch";
				Game.LeaveAlliance(p);
				Game.Send(p, u, "You were removed from " + al.name + ".", false);
				return "ban_alliance_member_ok";
			});
			On("alliance/close_alliance", (a, u) => {
				Alliance al = Game.Alliance(u.AllianceId);
				if (al == null || al.master != u || Game.Members(al).Any(p => p != u && p.AllianceId > 0)) return "cannot_close_alliance";
				Game.LeaveAlliance(u);
				u.Credit += 40;
				return "close_alliance_ok";
			});
			On("alliance/set_alliance_option", (a, u) => {
				Alliance al = Game.Alliance(u.AllianceId);
				if (al == null || al.master != u) return "not_master";
				if (Game.Turn < al.option[1]) return "option_locked";
				al.option = new[] { I(a[0]), I(a[1]), I(a[2]) };
				return "set_alliance_option_ok";
			});
			On("alliance/request_code_share", (a, u) => {
				User p = Game.ByCompany(a[0]);
				int c0 = I(a[1]), c1 = I(a[2]), classify = I(a[3]);
				if (p == null || p == u || u.AllianceId <= 0 || p.AllianceId != u.AllianceId) return "not_alliance_member";
				Route pr = p.Routes.FirstOrDefault(r => r.cs == 0 && r.classify == classify && SamePair(r, c0, c1));
				if (pr == null) return "cannot_find_route";
				bool same = pr.city[0] == c0;
				Route r2 = new Route { idx = u.NextRouteIdx(), classify = classify, cs = 1, cs_user_idx = p.Id, cs_route_idx = pr.idx,
					cs_company_name = p.CompanyName, start_turn = Game.Turn };
				r2.city[0] = c0; r2.city[1] = c1;
				r2.airport[0] = pr.airport[same ? 0 : 1]; r2.airport[1] = pr.airport[same ? 1 : 0];
				u.Routes.Add(r2);
				pr.cs = 3; pr.cs_user_idx = u.Id; pr.cs_route_idx = r2.idx; pr.cs_company_name = u.CompanyName;
				Game.Send(p, u, u.CompanyName + " asks for a codeshare on " + Pair(pr) + ".", true, 2, pr.idx);
				return J(p.Id, "request_code_share_ok");
			});
			On("alliance/accept_code_share", (a, u) => {
				Route r = u.Route(I(a[0]));
				if (r == null) return "cannot_find_route";
				User p = Game.ById(r.cs_user_idx);
				Route pr = p == null ? null : p.Route(r.cs_route_idx);
				if (r.cs != 3 || pr == null || pr.cs != 1) return "wrong_slave_route_info";
				r.cs = 4;
				u.Mail.RemoveAll(m => m.alliance && m.codeshare == 2 && m.from_route_idx == r.idx);
				Game.Send(p, u, u.CompanyName + " accepted the codeshare on " + Pair(r) + ".", true, 3, pr.idx);
				return J(p.Id, "accept_code_share_ok");
			});
			On("alliance/deny_code_share", (a, u) => {
				Route r = u.Route(I(a[0]));
				if (r == null) return "cannot_find_route";
				User p = Game.ById(r.cs_user_idx);
				Route pr = p == null ? null : p.Route(r.cs_route_idx);
				if (r.cs != 3) return "cannot_deny_codeshare";
				Reset(r);
				u.Mail.RemoveAll(m => m.alliance && m.codeshare == 2 && m.from_route_idx == r.idx);
				if (pr != null && pr.cs == 1) {
					Game.Send(p, u, u.CompanyName + " declined the codeshare on " + Pair(r) + ".", true, 4, pr.idx);
					p.Routes.Remove(pr);
				}
				return "deny_code_share_ok";
			});
			On("alliance/accept_code_share_receive", (a, u) => {
				Route r = u.Route(I(a[0]));
				User p = r == null ? null : Game.ById(r.cs_user_idx);
				Route pr = p == null ? null : p.Route(r.cs_route_idx);
				if (r == null || (r.cs != 1 && r.cs != 2) || pr == null) return "cannot_find_route";
				r.schedule = pr.schedule; Array.Copy(pr.fare, r.fare, 3); r.cabin_service = pr.cabin_service; r.meal = pr.meal;
				r.cs = 2;
				u.Mail.RemoveAll(m => m.alliance && m.codeshare == 3 && m.from_route_idx == r.idx);
				return J(r.schedule, r.fare, r.cabin_service, r.meal, "accept_code_share_receive_ok");
			});
		}

		string Pair(Route r) { return Game.Cities[r.city[0]].name + " - " + Game.Cities[r.city[1]].name; }
		static void Reset(Route r) { r.cs = 0; r.cs_user_idx = 0; r.cs_route_idx = 0; r.cs_company_name = " "; }
	}

	public partial class Game
	{
		// Leaves (or withdraws the application to) the alliance: codeshares end, the master role passes on, an empty alliance closes.
		public void LeaveAlliance(User u)
		{
			Alliance al = Alliance(u.AllianceId);
			DropCodeshares(u);
			u.AllianceId = 0;
			if (al == null) return;
			al.master.Mail.RemoveAll(m => m.alliance && m.codeshare == 5 && m.sender == u);
			if (al.master != u) return;
			User next = Members(al).FirstOrDefault(p => p.AllianceId > 0);
			if (next != null) { al.master = next; return; }
			foreach (User p in Members(al).ToList()) { p.AllianceId = 0; p.Credit += 20; }
			Alliances.Remove(al);
		}

		// Ends every codeshare of a company on both sides: borrowed routes (cs 1/2) go, own shared routes (cs 3/4) become plain.
		public void DropCodeshares(User u)
		{
			foreach (Route r in u.Routes.Where(r => r.cs > 0).ToList()) {
				User p = ById(r.cs_user_idx);
				Route pr = p == null ? null : p.Route(r.cs_route_idx);
				if (pr != null && pr.cs_user_idx == u.Id) {
					if (pr.cs == 1 || pr.cs == 2) p.Routes.Remove(pr); else { pr.cs = 0; pr.cs_user_idx = 0; pr.cs_route_idx = 0; pr.cs_company_name = " "; }
					p.Mail.RemoveAll(m => m.alliance && m.sender == u && m.codeshare >= 2 && m.codeshare <= 4);
				}
				if (r.cs == 1 || r.cs == 2) u.Routes.Remove(r); else { r.cs = 0; r.cs_user_idx = 0; r.cs_route_idx = 0; r.cs_company_name = " "; }
			}
			u.Mail.RemoveAll(m => m.alliance && m.codeshare >= 2 && m.codeshare <= 4);
		}
	}
}
