using System.Linq;
using UnityEngine;
using Xunit;

// The fleet, a plane's detail, selling, the used market, seats, upgrades and orders.
// The start company: planes 1-2 of the start model (1 on the route), 3 an idle B707-320B, 4 an idle cargo B707-320C,
// 5 a B707-320B on the used market, 6 a B707-320B on order; planes 3-6 are worth half their model's price (65,000K), so the
// start company (200,000K cash) does not level up at the first turn-over.
public class PlaneTests
{
	/// <summary>
	/// Fleet opens the fleet screen. ModelRow and PlaneRow are row prefixes that take the row
	/// number.
	/// </summary>
	const string Fleet = "tap GameMain/GameMainCanvas OnTouchButton 5", ModelRow = "PlaneListVC(Clone)/PlaneList/scrolling_layer/scroll_content_", PlaneRow = "PlaneListDetailVC(Clone)/PlaneListDetail/scrolling_layer/scroll_content_";
	const string Ok = "tap MessageBoxVC(Clone)/Box/buttonOk", Close = "tap MessageBoxVC(Clone)/Box/buttonMessage";

	// The B707-320B rows: 0 the idle plane 3, 1 plane 5 on the market, 2 plane 6 on order. A model row acts on the touch's release,
	// so its tap opens the model's planes; a plane row acts on its onClick and on the release, and opens its plane once.
	static void OpenModel(Game game, int planeRow)
	{
		// Model row 1 is the B707-320B.
		game.Run(Fleet, "wait 1", "tap " + ModelRow + "1", "wait 1", "tap " + PlaneRow + planeRow, "wait 1");
	}

	/// <summary>
	/// Counts every active object with that name, so a screen opened twice counts as 2.
	/// </summary>
	static int Shown(string name) { return System.Array.FindAll(Host.ActiveObjects(), g => g.name == name).Length; }

	static AtoServer.User Ann(Game game) { return game.Server.Game.ByNickname("Ann"); }

	[Fact]
	public void TheFleetListsModelsSortsPlanesAndRenovatesInBulk()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			game.Run(Fleet, "wait 1");
			Assert.Equal("B707-120", game.Text(ModelRow + "0/textModel"));
			Assert.Equal("1", game.Text(ModelRow + "0/textUsed"));
			Assert.Equal("B707-320B", game.Text(ModelRow + "1/textModel"));
			Assert.Equal("1", game.Text(ModelRow + "1/textOrder"));
			// The cargo tab lists only the B707-320C.
			game.Run("tap PlaneList Cargo", "wait 1");
			Assert.Equal("B707-320C", game.Text(ModelRow + "0/textModel"));

			// all passenger planes, by lifespan, then the other way
			game.Run("tap PlaneList Passenger", "tap PlaneList DetailAll", "wait 1", "tap PlaneListDetail SortItem 4");
			// The five passenger planes fill rows 0-4. A second tap on the lifespan sort reverses
			// the order and moves the 240-month plane from first to last.
			Assert.Equal("240m", game.Text(PlaneRow + "0/textLife"));
			game.Run("tap PlaneListDetail SortItem 4");
			Assert.Equal("240m", game.Text(PlaneRow + "4/textLife"));

			// renovate every plane at or below 60 % satisfaction: only the idle plane 3 qualifies
			game.Run("tap PlaneListDetail RenovationAll", Ok, "wait 1", "tap SetRenovation OK");
			Assert.Equal("Total Cost: $6,663", game.gl.MessageAdd);
			game.Run(Ok, "wait 1");
			game.AssertMessage(163);
			Assert.Equal(200000 - 6663, game.gl.CompanyCash);
			Assert.Equal(200000 - 6663, Ann(game).Cash);
			Assert.Equal(game.gl.Plane[0, 2].satisfaction, Ann(game).Plane(3).satisfaction);
			// The value rises by half the cost, in integer division: 65,000 / 2 + 6,663 / 2 =
			// 32,500 + 3,331.
			Assert.Equal(65000 / 2 + 6663 / 2, Ann(game).Plane(3).value);
			// Plane 1 is above the threshold and keeps its 800.
			Assert.Equal(800, Ann(game).Plane(1).satisfaction);
		}
	}

	[Fact]
	public void PlaneDetailShowsThePlaneWithItsTurningModel()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			OpenModel(game, 0);
			Assert.Equal(1, Shown("PlaneDetailVC(Clone)"));
			Assert.Equal("B707-320B", game.Text("PlaneDetailVC(Clone)/PlaneDetail/textName"));
			Assert.Equal("Idle", game.Text("PlaneDetailVC(Clone)/PlaneDetail/textRoute"));
			// The value is half the model's 65,000K.
			Assert.Equal("$ 32,500", game.Text("PlaneDetailOverlayVC(Clone)/PlaneDetailOverlay/textValue"));
			Assert.Equal("120 mo", game.Text("PlaneDetailOverlayVC(Clone)/PlaneDetailOverlay/textLifespan"));
			Assert.Equal("9,260km", game.Text("PlaneDetailOverlayVC(Clone)/PlaneDetailOverlay/textRange"));
			Assert.Equal("Sell This Plane", game.Text("PlaneDetailVC(Clone)/PlaneDetail/buttonSell/Text"));

			Transform model = game.Active("PlaneDetailVC(Clone)/PlaneDetail/ModelPlane/B707-320B(Clone)").transform;
			// The yaw is read before a wait; the model turns without any touch.
			float yaw = model.localEulerAngles.y;
			game.Run("wait 1");
			Assert.NotEqual(yaw, model.localEulerAngles.y);
		}
	}

	[Fact]
	public void APlaneGoesOnTheUsedMarketComesBackAndIsSold()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			OpenModel(game, 0);
			game.Run("tap PlaneDetail SellThisPlane", "wait 1", "tap SellPlane RegisterOnMarket", "wait 1");
			// The proposed price, 26,000K, is 80 % of the 32,500K value. One Minus takes 100K off.
			Assert.Equal("26,000K", game.Text("SetSellPriceVC(Clone)/SetSellPrice/textCose"));
			game.Run("tap SetSellPrice Minus", "tap SetSellPrice OK", "wait 1");
			game.AssertMessage(46);
			// -12 marks a plane on the market, and withdrawing sets it back to 0.
			Assert.Equal(-12, Ann(game).Plane(3).order_status);
			Assert.Equal(25900, Ann(game).Plane(3).sell_price);

			// back on the list it is on sale; withdrawn from its detail
			game.Run(Close, "wait 1");
			Assert.Equal("On sale", game.Text(PlaneRow + "0/textRoute"));
			game.Run("tap " + PlaneRow + "0 TabList", "wait 1", "tap PlaneDetail SellThisPlane", "wait 1");
			Assert.Equal(0, Ann(game).Plane(3).order_status);
			Assert.Equal("Idle", game.Text("PlaneDetailVC(Clone)/PlaneDetail/textRoute"));

			// sold now for 60 % of the value, with every idle plane no younger (the cargo plane, the ones on the market and on order)
			game.Run("tap PlaneDetail SellThisPlane", "wait 1", "tap SellPlane SellNow", "tap SellPlane SellNowOptionSelect", "tap SellPlane SellNowOptionOK", "wait 1");
			game.AssertMessage(45);
			Assert.Equal(new[] { 1, 2 }, Ann(game).Planes.ConvertAll(p => p.idx));
			Assert.Equal(2, game.gl.PlaneNum[0]);
			Assert.Equal(200000 + 4 * 19500, Ann(game).Cash);
			Assert.Equal(200000 + 4 * 19500, game.gl.CompanyCash);
		}
	}

	[Fact]
	public void TheUsedMarketListsTheRivalsPlanesAndSellsOne()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			game.Run("tap GameMain/GameMainCanvas OnTouchButton 13", "wait 1");
			string row = "UsedPlaneListVC(Clone)/UsedPlaneList/scrolling_layer/scroll_content_";
			Assert.Equal("Bob Air", game.Text(row + "0/textCompany"));
			Assert.Equal("$ 45,500", game.Text(row + "0/textPrice"));
			Assert.Equal("Cid Air", game.Text(row + "1/textCompany"));

			game.Run("tap " + row + "0", "wait 1");	// the row's onClick and the release open one detail
			Assert.Equal(1, Shown("PlaneDetailVC(Clone)"));
			Assert.Equal("Buy", game.Text("PlaneDetailVC(Clone)/PlaneDetail/buttonSell/Text"));
			game.Run("tap PlaneDetail SellThisPlane", Ok, "wait 1");
			game.AssertMessage(41);
			// The 45,500K is paid, the plane arrives as Ann's plane 7 on order (status 1), and
			// Bob's plane 5 is gone.
			Assert.Equal(200000 - 45500, Ann(game).Cash);
			Assert.Equal(200000 - 45500, game.gl.CompanyCash);
			Assert.Equal(1, Ann(game).Plane(7).order_status);
			Assert.Null(game.Server.Game.Bob.Plane(5));

			game.Run(Close, "wait 1");
			// The list refreshes: Cid Air moves up to row 0 and no row 1 is left.
			Assert.Equal("Cid Air", game.Text(row + "0/textCompany"));
			Assert.Null(game.Active(row + "1"));
		}
	}

	[Fact]
	public void SeatConfigurationRenovatesOnePlaneThenTheModel()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			OpenModel(game, 0);
			game.Run("tap PlaneDetailOverlay Renovation", "wait 1");
			Assert.Equal("191(100 %)", game.Text("SeatConfigurationVC(Clone)/textSeatNum[0]"));
			Assert.Equal("42.4%", game.Text("SeatConfigurationVC(Clone)/textSatisfactionValue"));
			Assert.Equal("6,663K", game.Text("SeatConfigurationVC(Clone)/textPrice"));
			game.Run("tap SeatConfigurationVC(Clone) OnSeatDetail 0");
			Assert.Equal("32 inches", game.Text("SeatConfigurationVC(Clone)/SeatDetailVC/SeatDetail/textPitchValue"));
			// a short press on the pitch's plus: one inch more, fewer seats
			game.Run("hold SeatConfigurationVC(Clone)/SeatDetailVC/SeatDetail/buttonPitchPlus 0.1");
			Assert.Equal("33 inches", game.Text("SeatConfigurationVC(Clone)/SeatDetailVC/SeatDetail/textPitchValue"));
			game.Run("tap SeatDetail OnConfirm");
			// At 33 inches there are 185 seats instead of 191, and the price drops by 12K to
			// 6,651K.
			Assert.Equal("185(100 %)", game.Text("SeatConfigurationVC(Clone)/textSeatNum[0]"));
			Assert.Equal("6,651K", game.Text("SeatConfigurationVC(Clone)/textPrice"));
			game.Run("tap SeatConfigurationVC(Clone) OnNext", Ok, "wait 1");
			game.AssertMessage(163);
			// After the renovation, plane 3's satisfaction is 453 on both client and server.
			Assert.Equal(453, game.gl.Plane[0, 2].satisfaction);
			Assert.Equal(453, Ann(game).Plane(3).satisfaction);
			Assert.Equal(200000 - 6651, Ann(game).Cash);

			// the whole model from its list: the planes at or below the threshold get the same seats
			game.Run(Close, "wait 1", "tap PlaneDetail Back", "wait 1", "tap PlaneListDetail RenovationAll", Ok, "wait 1", "tap SetRenovation OK", "wait 1",
				"tap SeatConfigurationVC(Clone) OnNext", Ok, "wait 1");
			game.AssertMessage(163);
			// One plane is at or below the threshold now and is charged 6,651K again, making two
			// charges in all.
			Assert.Equal("Total Cost: $6,651, 1 planes", game.gl.MessageAdd);
			Assert.Equal(200000 - 2 * 6651, Ann(game).Cash);
			Assert.Equal(game.gl.CompanyCash, Ann(game).Cash);
		}
	}

	[Fact]
	public void AnEngineUpgradeCostsCreditsAndRaisesRangeAndSpeed()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			OpenModel(game, 0);
			game.Run("tap PlaneDetailOverlay Upgrade", "wait 1", "tap UpgradePlaneVC(Clone) OnSelectItem 2");
			// Engine item 2 costs 4 credits, taking 100 down to 96.
			Assert.Equal("4", game.Text("UpgradePlaneVC(Clone)/textTotalCreditValue"));
			game.Run("tap UpgradePlaneVC(Clone) OnNext", Ok, "wait 1");
			game.AssertMessage(24);
			Assert.Equal(96, game.gl.Credit);
			Assert.Equal(96, Ann(game).Credit);
			Assert.Equal(3, Ann(game).Plane(3).engine);
			// The range grows by a tenth: 9,260 + 926 = 10,186 km, as the overlay then shows.
			Assert.Equal(9260 + 926, Ann(game).Plane(3).flight_range);
			Assert.Equal(game.gl.Plane[0, 2].speed, Ann(game).Plane(3).speed);

			game.Run(Close, "wait 1");
			Assert.Equal("Super", game.Text("PlaneDetailOverlayVC(Clone)/PlaneDetailOverlay/textUpgrade"));
			Assert.Equal("10,186km", game.Text("PlaneDetailOverlayVC(Clone)/PlaneDetailOverlay/textRange"));
		}
	}

	[Fact]
	public void OrdersAreDeliveredByExpressCancelledAndTheirSlotsExpanded()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			Assert.Equal("B707-320B", game.Text("GameMain/GameMainCanvas/delivery_airplane_model[0]"));
			Assert.Equal("1", game.Text("GameMain/GameMainCanvas/delivery_airplane_num[0]"));

			// express for one credit: the clock sees it due and plane/order_done delivers it
			game.Run("tap GameMainCanvas OnTouchAirplaneButton 0", "tap GameMainCanvas OnTouchAirplaneUrgent 0");
			Assert.Equal("1", game.gl.MessageAdd);
			game.Run(Ok, "wait 3");
			game.AssertMessage(55);
			// The express costs 1 of the 100 credits.
			Assert.Equal(99, Ann(game).Credit);
			Assert.Equal(0, Ann(game).Plane(6).order_status);
			Assert.Equal(0, game.gl.Plane[0, 5].order_status);
		}
		using (Game game = new Game()) {
			game.Play("Ann");
			// a second order slot for 100 credits
			game.Run("tap GameMainCanvas OnTouchAirplaneButton 1", Ok, "wait 1");
			// The second slot spends all 100 credits.
			Assert.Equal(2, game.gl.User.order_plane_max);
			Assert.Equal(2, Ann(game).OrderPlaneMax);
			Assert.Equal(0, Ann(game).Credit);

			// cancelled: the plane's value comes back (half the model's price, as the start order is seeded)
			game.Run("tap GameMainCanvas OnTouchAirplaneCancel 0", Ok, "wait 1");
			game.AssertMessage(157);
			Assert.Null(Ann(game).Plane(6));
			Assert.Equal(200000 + 65000 / 2, Ann(game).Cash);
			Assert.Equal(200000 + 65000 / 2, game.gl.CompanyCash);
			// No delivery is left to count down.
			Assert.Empty(game.gl.PlaneDeliveryTime);
		}
		// an order of two planes with another plane after them in the fleet: cancelling it takes both, and only them
		using (Game game = Game.Returning((g, ann) => {
			AtoServer.Plane ordered = ann.Plane(6);
			// Plane 7 shares plane 6's model, value and delivery time and is on order, so it
			// belongs to the same order. Plane 8 is idle and comes after it.
			ann.Planes.Add(new AtoServer.Plane { idx = 7, model = ordered.model, value = ordered.value, order_status = 1, delivery_time = ordered.delivery_time });
			ann.Planes.Add(new AtoServer.Plane { idx = 8, model = ordered.model, value = ordered.value, lifetime_left = 120 });
		})) {
			Assert.Equal("2", game.Text("GameMain/GameMainCanvas/delivery_airplane_num[0]"));
			game.Run("tap GameMainCanvas OnTouchAirplaneCancel 0", Ok, "wait 1");
			game.AssertMessage(157);
			// Planes 6 and 7 go, and plane 8 stays in the fleet.
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 8 }, Enumerable.Range(0, game.gl.PlaneNum[0]).Select(i => game.gl.Plane[0, i].idx));
		}
	}

	[Fact]
	public void PlaneRulesTakeTheCodesOwnBranches()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			// no credits left for an express delivery: the shop is offered (58)
			game.Run("tap GameMainCanvas OnTouchAirplaneButton 1", Ok, "wait 1", "tap GameMainCanvas OnTouchAirplaneUrgent 0", Ok);
			game.AssertMessage(58);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonCancel");

			// no plane at or below 5 % satisfaction: nothing to renovate (120)
			game.Run(Fleet, "wait 1", "tap PlaneList DetailAll", "wait 1", "tap PlaneListDetail RenovationAll", Ok, "wait 1");
			// Eleven steps of 5 from 60 reach 5.
			for (int i = 0; i < 11; i++) game.Run("tap SetRenovation Minus");
			Assert.Equal(5, game.gl.SetRenovationPercent);
			game.Run("tap SetRenovation OK");
			game.AssertMessage(120);
			game.Run(Close);

			// a plane younger than 15 years (more than 180 months left) is not taken by the used market (79)
			game.Run("tap PlaneListDetail SortItem 4", "tap " + PlaneRow + "0 TabList", "wait 1", "tap PlaneDetail SellThisPlane", "wait 1", "tap SellPlane RegisterOnMarket");
			game.AssertMessage(79);
			game.Run(Close, "tap SellPlane Close", "tap PlaneDetail Back", "wait 1", "tap PlaneListDetail Back", "wait 1");

			// the plane on the market was bought meanwhile: withdrawing finds it sold (198)
			AtoServer.User bob = game.Server.Game.Bob;
			// The purchase of plane 5 goes straight to the server, so the client's list still
			// shows the plane.
			game.Server.Handle("plane/buy_used_plane_1", Ann(game).Id + "` 5` " + bob.UserId + "` " + bob.Passwd);
			game.Run("tap " + ModelRow + "1", "wait 1", "tap " + PlaneRow + "1 TabList", "wait 1", "tap PlaneDetail SellThisPlane", "wait 1");
			game.AssertMessage(198);
			// The client keeps its five passenger planes after the refusal.
			Assert.Equal(5, game.gl.PlaneNum[0]);
		}
	}
}
