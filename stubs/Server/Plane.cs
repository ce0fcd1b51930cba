// Stand-in of the game server: plane calls (deliveries, used-plane market, selling, renovation, upgrades).
using System;
using System.Collections.Generic;
using System.Linq;

namespace AtoServer
{
	public partial class GameServer
	{
		static readonly float[] SeatRatio = { 1, 2.5f, 5 }, SeatPrice = { 2, 10, 20 };
		static readonly int[] MinSeatPitch = { 28, 46, 62 };
		static readonly int[,] SeatOptionPrice = { { 10, 3, 16, 24 }, { 14, 3, 24, 24 }, { 18, 3, 36, 24 } };

		void AddPlane()
		{
			On("plane/order_done", (a, u) => {
				var tiers = u.Planes.Where(p => p.delivery_time > 0).Select(p => p.delivery_time).Distinct().ToList();
				var due = Due(tiers, t => t);
				foreach (Plane p in u.Planes.Where(p => due.Contains(p.delivery_time)).ToList()) Game.Deliver(p);
				return "order_done_ok";
			});
			On("plane/order_change_express", (a, u) => {
				long tier = L(a[0]);
				var planes = u.Planes.Where(p => p.delivery_time == tier).ToList();
				if (planes.Count == 0) return "no_order";
				int cost = Game.Models[planes[0].model].price * planes.Count / 100000 + 1;
				if (u.Credit < cost) return "lack_of_credit";
				u.Credit -= cost;
				long now = Game.Now;
				foreach (Plane p in planes) p.delivery_time = now;
				return "order_change_express_ok";
			});
			On("plane/cancel_plane_order", (a, u) => {
				long tier = L(a[0]);
				var planes = u.Planes.Where(p => p.delivery_time == tier).ToList();
				if (planes.Count == 0) return "no_order";
				foreach (Plane p in planes) { u.Cash += p.value; u.Planes.Remove(p); }
				return J(u.Cash, u.Credit, "cancel_plane_order_ok");
			});
			On("plane/expand_order_slot", (a, u) => {
				if (u.OrderPlaneMax >= 2) return "max_order_slot";
				if (u.Credit < 100) return "lack_of_credit";
				u.Credit -= 100; u.OrderPlaneMax++;
				return "expand_order_slot_ok";
			});
			On("plane/get_used_plane_list_1", (a, u) => {
				var f = new List<object>();
				foreach (User s in Game.Players.Where(s => s != u))
					foreach (Plane p in s.Planes.Where(p => p.order_status < 0)) {
						if (f.Count == 100) break;
						f.Add(new object[] { s.Id, s.CompanyName, p.idx, p.model, p.value, p.lifetime_left, p.satisfaction, p.engine, p.coating,
							p.speed, p.flight_range, p.fuel_efficiency, p.seat_num, p.sell_price });
					}
				return J(f.Count, f, "used_plane_list_ok");
			});
			On("plane/buy_used_plane_1", (a, u) => {
				User seller = Game.ById(I(a[0]));
				Plane sp = seller == null ? null : seller.Plane(I(a[1]));
				if (sp == null || sp.order_status >= 0 || seller == u) return "sold_already";
				if (u.Cash < sp.sell_price) return "lack_of_money";
				long tier = Game.After(PlaneDeliverSecond[Math.Min(u.Level, 5)]);
				seller.Planes.Remove(sp);
				seller.Cash += sp.sell_price; seller.Value += sp.sell_price - sp.value;
				u.Cash -= sp.sell_price; u.Value += sp.value - sp.sell_price;
				Plane np = new Plane { idx = u.NextPlaneIdx(), model = sp.model, order_status = 1, value = sp.value, lifetime_left = sp.lifetime_left,
					satisfaction = sp.satisfaction, engine = sp.engine, coating = sp.coating, speed = sp.speed, flight_range = sp.flight_range,
					fuel_efficiency = sp.fuel_efficiency, delivery_time = tier };
				Array.Copy(sp.seat_num, np.seat_num, 3);
				u.Planes.Add(np);
				return "buy_used_plane_ok";
			});
			On("plane/register_used_plane", (a, u) => {
				Plane p = u.Plane(I(a[0]));
				if (p == null || p.order_status != 0 || p.route_idx > 0 || p.value == 0) return "cannot_register";
				p.order_status = -12; p.sell_price = I(a[1]);
				return "register_used_plane_ok";
			});
			On("plane/withdraw_used_plane", (a, u) => {
				Plane p = u.Plane(I(a[0]));
				if (p == null) return "sold_already";
				p.order_status = 0; p.sell_price = 0;
				return "withdraw_used_plane_ok";
			});
			On("plane/sell_plane_1", (a, u) => {
				Plane p = u.Plane(I(a[0]));
				if (p == null) return "no_plane";
				var sold = new List<Plane> { p };
				if (I(a[1]) == 1)
					sold.AddRange(u.Planes.Where(x => x != p && x.route_idx <= 0 && x.value > 0 && x.lifetime_left <= p.lifetime_left));
				foreach (Plane x in sold) {
					u.Cash += (int)(x.value * 0.6); u.Value -= (int)(x.value * 0.4);
					foreach (Route r in u.Routes)
						for (int k = 0; k < 5; k++) if (r.plane_idx[k] == x.idx) r.plane_idx[k] = -1;
					u.Planes.Remove(x);
				}
				return "sell_plane_ok";
			});
			On("plane/upgrade_plane", (a, u) => {
				Plane p = u.Plane(I(a[0]));
				if (p == null) return "no_plane";
				int engine = I(a[1]), coating = I(a[2]);
				ModelData m = Game.Models[p.model];
				int weight = m.price <= 50000 ? 1 : m.price <= 100000 ? 2 : m.price <= 200000 ? 3 : 4;
				int cost = (Points(engine, coating) - Points(p.engine, p.coating)) * weight;
				if (u.Credit < cost) return "lack_of_credit";
				u.Credit -= Math.Max(cost, 0);
				p.engine = engine; p.coating = coating;
				p.flight_range = m.flight_range; p.fuel_efficiency = m.fuel_efficiency; p.speed = m.speed;
				if (engine == 1 || engine == 3) { p.flight_range += (int)(m.flight_range * 0.1f); p.fuel_efficiency += m.fuel_efficiency * 0.1f; }
				if (engine == 2 || engine == 3) p.speed += p.speed * 0.1f;
				if (coating == 1) { p.flight_range += (int)(m.flight_range * 0.1f); p.fuel_efficiency += m.fuel_efficiency * 0.1f; }
				return "upgrade_ok";
			});
			On("plane/renovate_plane", (a, u) => {
				Plane p = u.Plane(I(a[0]));
				if (p == null) return "no_plane";
				int[] seats = Ints(a, 2, 9);
				int price = Renovate(p, seats, true);
				u.Cash -= price; p.value += price / 2; u.Value -= price - price / 2;
				return "renovate_ok";
			});
			On("plane/renovate_plane_model", (a, u) => {
				int model = I(a[0]), threshold = I(a[10]);
				int[] seats = Ints(a, 1, 9);
				foreach (Plane p in Renovatable(u, model, threshold)) {
					int price = Renovate(p, seats, true);
					if (p.lifetime_left > 180) price = (int)(price * 0.4f);
					u.Cash -= price; p.value += price / 2; u.Value -= price - price / 2;
				}
				return "renovate_ok";
			});
			On("plane/renovate_plane_multi", (a, u) => {
				int model = I(a[0]), threshold = I(a[1]), total = I(a[2]);
				foreach (Plane p in Renovatable(u, model, threshold)) {
					int[] seats = p.seat_num.Concat(p.seat_pitch).Concat(p.seat_classify).ToArray();
					int price = Renovate(p, seats, false);
					if (p.lifetime_left > 180) price = (int)(price * 0.4f);
					p.value += price / 2;
				}
				u.Cash -= total; u.Value -= total / 2;
				return "renovate_multi_ok";
			});
		}

		static int Points(int engine, int coating) { return (engine == 3 ? 2 : engine > 0 ? 1 : 0) + (coating == 1 ? 1 : 0); }
		static int[] Ints(string[] a, int from, int n) { return a.Skip(from).Take(n).Select(I).ToArray(); }

		// Planes a bulk renovation touches (model -1 = all): in service, not leased, alive, passenger, satisfaction at most the threshold (per mille).
		IEnumerable<Plane> Renovatable(User u, int model, int threshold)
		{
			return u.Planes.Where(p => (model < 0 || p.model == model) && p.order_status == 0 && p.lifetime_left > 0 && p.value > 0
				&& p.satisfaction <= threshold && Game.Models[p.model].classnum > 0).ToList();
		}

		// Puts seats [num×3, pitch×3, class×3] into a plane; returns the renovation price and sets the satisfaction (SeatConfiguration's rule).
		int Renovate(Plane p, int[] seats, bool fill)
		{
			ModelData m = Game.Models[p.model];
			for (int i = 0; i < 3; i++) { p.seat_num[i] = seats[i]; p.seat_pitch[i] = seats[3 + i]; p.seat_classify[i] = seats[6 + i]; }
			int price = (int)(m.price * 0.1f) - m.max_payload, seat_cost = 0;
			float sat = m.Preference * 1000f / (Game.Turn / 12f + 40f) + 1;
			float[] ratio = new float[3];
			float left = 1;
			int classes = 0;
			for (int i = 0; i < 3; i++) {
				ratio[i] = m.max_payload > 0 ? p.seat_num[i] * SeatRatio[i] * ((float)p.seat_pitch[i] / MinSeatPitch[i]) / m.max_payload : 0;
				left -= ratio[i];
				if (ratio[i] > 0) classes++;
			}
			// SeatConfiguration shares the space left among the classes with seats; PlaneListDetail counts one class as the whole plane
			for (int i = 0; i < 3; i++) if (fill && p.seat_num[i] > 0 && left > 0) ratio[i] += left / classes;
			if (!fill && m.classnum == 1) ratio = new float[] { 1, 0, 0 };
			if (!fill && m.classnum == 2) ratio[2] = 0;
			for (int i = 0; i < 3; i++) {
				int c = (int)(p.seat_num[i] * SeatPrice[i] * ((p.seat_classify[i] % 8) * 0.3f + 1));
				for (int j = 0; j < 4; j++)
					if ((p.seat_classify[i] >> (3 + j) & 1) == 1) c += p.seat_num[i] * SeatOptionPrice[i, j] / 10;
				price += c; seat_cost += c;
				sat += ((float)p.seat_pitch[i] / MinSeatPitch[i] - 1.2f) * 1000f * ratio[i];
			}
			if (m.price > 0) sat += seat_cost / (float)m.price * 5000;
			sat *= Math.Clamp((p.lifetime_left + 24f) / 240, 0.85f, 1f);
			p.satisfaction = (int)sat;
			p.renovated_turn = Game.Turn;
			return price;
		}
	}
}
