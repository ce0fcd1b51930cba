// Stand-in of the game server: mail (personal and alliance boxes), the mail poll and reports.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AtoServer
{
	public partial class GameServer
	{
		void AddMessage()
		{
			On("message/check_message", (a, u) => J(u.Mail.Count(m => !m.alliance && !m.read), u.Mail.Count(m => m.alliance && !m.read),
				Game.Now, Version, 0, u.AllianceId, "mail_check_ok"));
			On("message/get_message", (a, u) => {
				bool admin = u.Nickname == "admin";
				var f = new List<object>();
				var personal = u.Mail.Where(m => !m.alliance).ToList();
				f.Add(personal.Count);
				foreach (Message m in personal) {
					User s = m.sender;
					if (admin) f.Add(s == null ? "" : s.UserId);
					f.AddRange(new object[] { m.id, Nick(s), Company(s), m.text, m.time, 0, m.from_route_idx, Game.ChannelNum });
					if (admin) f.Add(s == null ? 0 : s.InAppSum);
					f.AddRange(new object[] { s == null ? -1 : s.Logo, SenderAlliance(s) });
				}
				var alliance = u.Mail.Where(m => m.alliance).ToList();
				f.Add(alliance.Count);
				foreach (Message m in alliance) {
					User s = m.sender;
					if (admin) f.Add(s == null ? "" : s.UserId);
					f.AddRange(new object[] { m.id, Nick(s), Company(s), m.text, m.time, Game.ChannelNum, s == null ? -1 : s.Logo,
						SenderAlliance(s), m.codeshare, m.from_route_idx });
				}
				foreach (Message m in u.Mail) m.read = true;
				f.Add(Game.Now);
				f.Add("load_message_ok");
				return J(f);
			});
			On("message/remove_message", (a, u) => {
				u.Mail.RemoveAll(m => m.id.ToString() == a[0]);
				return "remove_message_ok";
			});
			// Both tabs send the same call: everything goes except alliance mail still waiting for an answer (codeshare, join request).
			On("message/remove_message_all", (a, u) => {
				u.Mail.RemoveAll(m => !m.alliance || !(m.codeshare == 2 || m.codeshare == 3 || m.codeshare == 5));
				return "remove_message_all_ok";
			});
			On("message/send_message", (a, u) => {
				Message orig = u.Mail.FirstOrDefault(m => m.id.ToString() == a[3]);
				if (orig != null) orig.from_route_idx = -2;
				User to = Game.ByNickname(a[0]);
				bool alliance = I(a[2]) == 1;
				if (to != null) Game.Send(to, u, a[1], alliance);
				// the alliance tab's mail with no nickname goes to every member
				else if (alliance && a[0] == "" && u.AllianceId > 0)
					foreach (User p in Game.Members(Game.Alliance(u.AllianceId)).Where(p => p != u && p.AllianceId > 0).ToList()) Game.Send(p, u, a[1], true);
				// mail to the operator ("admin": reports) is taken; a nickname no player has is refused
				else if (a[0] != "admin") return "no_user";
				return J(Game.Now, "message_send_ok");
			});
		}

		static string Nick(User s) { return s == null ? "admin" : s.Nickname; }
		static string Company(User s) { return s == null ? "Air Tycoon" : s.CompanyName; }
		int SenderAlliance(User s) { return s != null && s.AllianceId > 0 && Game.Alliance(s.AllianceId) != null ? s.AllianceId : 0; }
	}
}
