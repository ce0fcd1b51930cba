/*
 * Drives the route screens of the game through scripted taps and waits, and after each step checks
 * the on-screen text, the client's global state in game.gl and, where a change should reach the
 * server, the matching user on the in-process server. Each test starts from either a fresh player
 * made by Play or a returning one whose server data a setup lambda edits first. Between the two,
 * the tests cover making direct and stop-over routes, changing a route's planes, viewing
 * competitors, the route list, setting all routes at once, code shares and the refused cases.
 */
using System.Linq;
using Xunit;

// Routes. A new player flies Oranjestad (0) - Caracas (413), as Bob Air and Cid Air do; its second airport is
// Havana (18), Bob Air's hub, where Bob Air flies from Oranjestad too.
public class RouteTests
{
	/// <summary>
	/// Every globe command is a tap on GameMain/Earth followed by a method name and its argument,
	/// so "Globe + \"TouchCitySymbol 18\"" picks city 18 on the globe.
	/// </summary>
	const string Globe = "tap GameMain/Earth ";

	// An idle B747-200B (a 1971 long-range model).
	static AtoServer.Plane B747(int idx)
	{
		// Only the first of the three seat, pitch and class entries is filled, so the plane has a
		// single cabin of 480 seats; idx is the parameter so a test can add several such planes
		// under different indexes.
		return new AtoServer.Plane { idx = idx, model = 22, value = 170000, lifetime_left = 240, satisfaction = 800, speed = 0.84f, flight_range = 12700,
			fuel_efficiency = 23.5f, seat_num = new[] { 480, 0, 0 }, seat_pitch = new[] { 32, 0, 0 }, seat_classify = new[] { 1, 0, 0 } };
	}

	[Fact]
	public void MakingARouteShowsItsCompetitorsAndTakesTheSelectedPlanesOnToSchedulesAndFares()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			// Two cities and then OnTouchReadyToMakeRoute 0 open the new-route sheet for a pair
			// the player does not fly yet.
			game.Run(Globe + "TouchCitySymbol 0", Globe + "TouchCitySymbol 18", Globe + "OnTouchReadyToMakeRoute 0", "wait 1");
			Assert.Equal("Havana", game.Text("MakeRouteVC(Clone)/MakeRoute/textCity[1]"));
			Assert.Equal("B707-120, B707-320B", game.Text("MakeRouteVC(Clone)/MakeRoute/textPlaneValue"));
			Assert.True(game.Active("MakeRouteVC(Clone)/MakeRoute/buttonOpen").GetComponent<UnityEngine.UI.Button>().interactable);
			// One other company is counted on the Oranjestad - Havana pair in the game's route
			// summary.
			Assert.Equal(1, game.gl.RouteSum[0, 0, 18].company_num[0]);

			// the competitors on the pair, and back
			game.Run("tap MakeRoute ViewCompetitor", "wait 1");
			Assert.Equal("Bob Air", game.Text("CompetitorListVC(Clone)/CompetitorList/scrolling_layer/scroll_content_0/textCompany"));
			game.Run("tap CompetitorList Back", "wait 1");

			// the planes: the idle one is listed; back from there opens the new-route sheet again
			game.Run("tap MakeRoute OpenRoute", "wait 1", "tap SelectPlanes Back", "wait 1");
			Assert.NotNull(game.Active("MakeRouteVC(Clone)/MakeRoute"));
			game.Run("wait 1", "tap MakeRoute OpenRoute", "wait 1");
			Assert.Equal("B707-120", game.Text("SelectPlanesVC(Clone)/SelectPlanes/scrolling_layer/scroll_content_0/textModel"));
			// Checking the first listed plane and pressing Next moves on to the schedule and fare
			// view.
			game.Run("tap SelectPlanesVC(Clone)/SelectPlanes/scrolling_layer/scroll_content_0/ButtonCheck", "tap SelectPlanes Next", "wait 1");
			Assert.NotNull(game.Active("ScheduleFareVC(Clone)"));
			Assert.Equal(1, game.gl.SelectedPlaneNum);
			// The selected entry is the player's plane with idx 2, the B707-120 shown in the list.
			Assert.Equal(2, game.gl.Plane[0, game.gl.SelectedPlanes[0]].idx);
			// The third entry is -1 because this route has no stop-over city.
			Assert.Equal(new[] { 0, 18, -1 }, game.gl.CityForRoute.Take(3));
		}
	}

	[Fact]
	public void ChangingThePlanesOfARouteSendsThemAndReopensRouteManagement()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			game.Run(Globe + "TouchCitySymbol 0", Globe + "TouchCitySymbol 413", Globe + "OnTouchReadyToMakeRoute 0", "wait 1");
			// Picking a pair the player already flies opens route management for it instead of the
			// new-route sheet.
			Assert.Equal("Oranjestad - Caracas", game.Text("GameMain/RouteManagementVC(Clone)/textRoute"));

			game.Run("tap RouteManagementVC(Clone) OnTouchSelectPlanes", "wait 1");
			// Checking the second plane and pressing Back is enough to send the new plane list;
			// the assertions below read it on the server.
			game.Run("tap SelectPlanesVC(Clone)/SelectPlanes/scrolling_layer/scroll_content_1/ButtonCheck", "tap SelectPlanes Back", "wait 1");
			Assert.NotNull(game.Active("RouteManagementVC(Clone)"));
			AtoServer.User ann = game.Server.Game.ByNickname("Ann");
			// Five plane slots per route, with -1 marking the empty ones: planes 1 and 2 now fly
			// it.
			Assert.Equal(new[] { 1, 2, -1, -1, -1 }, ann.Routes[0].plane_idx);
			Assert.Equal(1, ann.Plane(2).route_idx);
			// The schedule must match on both sides after the planes were sent.
			Assert.Equal(ann.Routes[0].schedule, game.gl.Route[0, 0].schedule);
			Assert.Equal(1, game.gl.Plane[0, 1].route_idx);
		}
		// Oranjestad - Havana - Lisbon on a B747-200B, twice a week; a second one on the second leg: both legs take it, and the slots of their own airports
		using (Game game = Game.Returning((g, ann) => {
			// Planes 7 and 8 are added idle; only plane 7 is then tied to route 2, the first leg.
			ann.Planes.Add(B747(7));
			ann.Planes.Add(B747(8));
			ann.Plane(7).route_idx = 2;
			// Ten owned slots at Lisbon (city 190) are given so the second leg can add flights
			// there.
			ann.Slot(190, 0, true).owned_slot = 10;
			for (int leg = 0; leg < 2; leg++) {
				// Leg 0 gets idx 2 and stop_over 1, leg 1 gets idx 3 and stop_over 2, both twice a
				// week with plane 7 and an economy fare of 500.
				AtoServer.Route r = new AtoServer.Route { idx = 2 + leg, stop_over = 1 + leg, schedule = 2, cabin_service = 1 };
				r.city[0] = leg == 0 ? 0 : 18; r.city[1] = leg == 0 ? 18 : 190; r.plane_idx[0] = 7; r.fare[0] = 500;
				ann.Routes.Add(r);
			}
		})) {
			game.Run(Globe + "TouchCitySymbol 18", Globe + "TouchCitySymbol 190", Globe + "OnTouchReadyToMakeRoute 0", "wait 1", "tap RouteManagementVC(Clone) OnTouchSelectPlanes", "wait 1",
				"tap SelectPlanesVC(Clone)/SelectPlanes/scrolling_layer/scroll_content_0/ButtonCheck", "tap SelectPlanes Back", "wait 1");
			// Route 1 in the game is the first leg, Oranjestad - Havana; plane 8, listed first
			// because plane 7 is already on the route, joined plane 7.
			Assert.Equal(new[] { 7, 8, -1, -1, -1 }, game.gl.Route[0, 1].plane_idx);
			// Both legs take the new schedule of 5, not only the one that was opened.
			Assert.Equal(new[] { 5, 5 }, new[] { game.gl.Route[0, 1].schedule, game.gl.Route[0, 2].schedule });
			// Each leg's 5 flights are counted at both of its airports: Oranjestad has its 7 from
			// other flights plus 5, Havana is on both legs so gets 5 + 5, and Lisbon only the
			// second leg's 5.
			Assert.Equal(new[] { 7 + 5, 5 + 5, 5 }, new[] { 0, 18, 190 }.Select(c => game.gl.UserAirport[c, 0].used_slot));
			Assert.Equal(new[] { 7, 8, -1, -1, -1 }, game.Server.Game.ByNickname("Ann").Routes[1].plane_idx);
		}
	}

	[Fact]
	public void AStopOverRouteShowsTheCompetitorsOfEachLegAndNeedsALongRangePlane()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			// Oranjestad - Havana - Dubai
			game.Run(Globe + "TouchCitySymbol 0", Globe + "TouchCitySymbol 18", Globe + "OnTouchStopOver", Globe + "TouchCitySymbol 373",
				Globe + "OnTouchAirportInfoPanel 0", Globe + "OnTouchReadyToMakeRoute 0", "wait 1");
			Assert.Equal("Dubai", game.Text("MakeRouteStopOverVC(Clone)/MakeRouteStopOver/imageAirport[2]/TextCity2"));
			// Bob Air flies the first leg, Oranjestad - Havana, and nobody flies Havana - Dubai.
			Assert.Equal(1, game.gl.CompetitorRouteNum[0]);
			Assert.Equal(0, game.gl.CompetitorRouteNum[1]);
			// No plane of a new player reaches Dubai, so none is offered and the open button stays
			// disabled.
			Assert.Equal("None", game.Text("MakeRouteStopOverVC(Clone)/MakeRouteStopOver/imagePlane/TextPlaneValue"));
			Assert.False(game.Active("MakeRouteStopOverVC(Clone)/MakeRouteStopOver/buttonOpen").GetComponent<UnityEngine.UI.Button>().interactable);

			// The argument 0 asks for the competitors of the first leg.
			game.Run("tap MakeRouteStopOver ViewCompetitor 0", "wait 1");
			Assert.Equal("Bob Air", game.Text("CompetitorListVC(Clone)/CompetitorList/scrolling_layer/scroll_content_0/textCompany"));
			game.Run("tap CompetitorList Back", "wait 1");
			// Back from the competitor list returns to the stop-over sheet.
			Assert.NotNull(game.Active("GameMain/MakeRouteStopOverVC(Clone)/MakeRouteStopOver"));
		}
		// a company that holds an idle B747-200B (a 1971 model) opens one to Lisbon: its planes, then on to schedules and fares
		using (Game game = Game.Returning((g, ann) => ann.Planes.Add(B747(7)))) {
			game.Run(Globe + "TouchCitySymbol 0", Globe + "TouchCitySymbol 18", Globe + "OnTouchStopOver", Globe + "TouchCitySymbol 190",
				Globe + "OnTouchAirportInfoPanel 0", Globe + "OnTouchReadyToMakeRoute 0", "wait 1");
			// The added B747-200B, with its 12700 range, is the one plane offered for Oranjestad -
			// Havana - Lisbon.
			Assert.Equal("B747-200B", game.Text("MakeRouteStopOverVC(Clone)/MakeRouteStopOver/imagePlane/TextPlaneValue"));
			game.Run("tap MakeRouteStopOver OpenRoute", "wait 1", "tap SelectPlanesVC(Clone)/SelectPlanes/scrolling_layer/scroll_content_0/ButtonCheck", "tap SelectPlanes Next", "wait 1");
			Assert.NotNull(game.Active("ScheduleFareVC(Clone)"));
			Assert.Equal(7, game.gl.Plane[0, game.gl.SelectedPlanes[0]].idx);
			// The stop-over route keeps all three cities in order, with Lisbon as the third.
			Assert.Equal(new[] { 0, 18, 190 }, game.gl.CityForRoute.Take(3));
		}
	}

	[Fact]
	public void ACompetitorIsViewedOnTheGlobeAndItsRoutesForCredits()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			game.Run(Globe + "TouchCitySymbol 0", Globe + "TouchCitySymbol 18", Globe + "OnTouchReadyToMakeRoute 0", "wait 1", "tap MakeRoute ViewCompetitor", "wait 1",
				"tap CompetitorListVC(Clone)/CompetitorList/scrolling_layer/scroll_content_0/ButtonView", "wait 1");
			// Viewing a competitor raises message 70 and closes the competitor list.
			game.AssertMessage(70);
			Assert.Null(game.Active("CompetitorListVC(Clone)"));
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap GameMain/GameMainCanvas OnTouchChangeCompany", "wait 1");
			// After the company change the game shows company index 1, Bob Air, with its 3 routes
			// and its plane painting view.
			Assert.Equal(1, game.gl.CompanyIndex);
			Assert.Equal("Bob Air", game.Text("MoneyVC/user_name"));
			Assert.Equal("3", game.Text("MoneyVC/other_company_route_num"));
			Assert.NotNull(game.Active("OtherCompanyAirplanePainting(Clone)"));

			// its route list costs credits once
			game.Run("tap GameMain/GameMainCanvas OnTouchButton 4", "wait 1");
			// Message 78 asks for the credits before the route list of another company opens; Ok
			// pays them.
			game.AssertMessage(78);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			// The same 95 credits on both sides show that the charge reached the server and came
			// back to the game.
			Assert.Equal(95, game.gl.Credit);
			Assert.Equal(95, game.Server.Game.ByNickname("Ann").Credit);
			Assert.Equal("3 Routes", game.Text("RouteListVC(Clone)/RouteList/textRouteNum"));
			Assert.Equal(" Havana¹", game.Text("RouteListVC(Clone)/RouteList/scrolling_layer/scroll_content_2/textCity1"));

			// sorted by distance: the longest first, then the shortest first
			game.Run("tap RouteList SortItem 2");
			Assert.Equal("1,755km", game.Text("RouteListVC(Clone)/RouteList/scrolling_layer/scroll_content_0/textDistance"));
			game.Run("tap RouteList SortItem 2");
			Assert.Equal("378km", game.Text("RouteListVC(Clone)/RouteList/scrolling_layer/scroll_content_0/textDistance"));
		}
	}

	[Fact]
	public void TheRouteListMarksAFavouriteAndOpensARouteAndItsTrend()
	{
		// a new player's route: last month 70 % full, a point more than the month before
		using (Game game = new Game()) {
			game.Play("Ann");
			game.Run("tap GameMain/GameMainCanvas OnTouchButton 4", "wait 1");
			Assert.Equal("1 Routes", game.Text("RouteListVC(Clone)/RouteList/textRouteNum"));
			Assert.Equal(" Caracas¹", game.Text("RouteListVC(Clone)/RouteList/scrolling_layer/scroll_content_0/textCity1"));

			// The favourite flag must be set both in the game and on the server.
			game.Run("tap RouteListVC(Clone)/RouteList/scrolling_layer/scroll_content_0/ButtonFavorite", "wait 1");
			Assert.Equal(1, game.gl.Route[0, 0].favorite);
			Assert.Equal(1, game.Server.Game.ByNickname("Ann").Routes[0].favorite);

			// Tapping the row itself closes the list and opens that route's management view.
			game.Run("tap RouteListVC(Clone)/RouteList/scrolling_layer/scroll_content_0", "wait 1");
			Assert.Null(game.Active("RouteListVC(Clone)"));
			Assert.Equal("Oranjestad - Caracas", game.Text("GameMain/RouteManagementVC(Clone)/textRoute"));
			game.Run("tap RouteManagementVC(Clone) OnTouchTrend", "wait 1");
			Assert.Equal("70%", game.Text("RouteTrendVC(Clone)/RouteTrend/textOccupancy"));
			Assert.Equal("1%", game.Text("RouteTrendVC(Clone)/RouteTrend/textOccupancyVariation"));
			Assert.Equal("$102K", game.Text("RouteTrendVC(Clone)/RouteTrend/textProfit"));
			// The last two points of the occupancy series are 69 and 70, and 70 - 69 gives the 1%
			// variation shown above.
			Assert.Equal(new long[] { 69, 70 }, new[] { game.gl.GraphData[1, 11], game.gl.GraphData[1, 12] });
			game.Run("tap RouteTrend Close", "wait 1");
			Assert.Null(game.Active("RouteTrendVC(Clone)"));
		}
	}

	[Fact]
	public void FaresAndSchedulesOfAllRoutesChangeAlikeOnTheServerAndInTheGame()
	{
		// a new player's route, 70 % full last month
		using (Game game = new Game()) {
			game.Play("Ann");
			game.Run("tap GameMain/GameMainCanvas OnTouchButton 4", "wait 1", "tap RouteList SetAllRoute", "wait 1");
			// Confirm stays disabled until some value has been changed.
			Assert.False(game.Active("buttonConfirm").GetComponent<UnityEngine.UI.Button>().interactable);

			// economy +2 %, schedule +3 %
			game.Run("tap SetAllRoute MinusPlus 3", "tap SetAllRoute MinusPlus 3", "tap SetAllRoute MinusPlus 11", "tap SetAllRoute MinusPlus 11", "tap SetAllRoute MinusPlus 11",
				"tap SetAllRoute Confirm");
			// Message 36 asks for confirmation; after Ok, message 37 follows and the new values
			// are read back.
			game.AssertMessage(36);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			game.AssertMessage(37);
			AtoServer.Route r = game.Server.Game.ByNickname("Ann").Routes[0];
			// The raised economy fare, 171, and schedule, 8, are checked in the game and on the
			// server alike.
			Assert.Equal(171, game.gl.Route[0, 0].fare[0]);
			Assert.Equal(171, r.fare[0]);
			Assert.Equal(8, game.gl.Route[0, 0].schedule);
			Assert.Equal(8, r.schedule);

			// back on the route list
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap SetAllRoute Back", "wait 1");
			Assert.Null(game.Active("SetAllRouteVC(Clone)"));
			Assert.Equal("1 Routes", game.Text("RouteListVC(Clone)/RouteList/textRouteNum"));
		}
	}

	[Fact]
	public void AnAlliancePartnersRouteIsSharedNotDoubled()
	{
		// Ann is in Bob's alliance; her route flew passengers last month
		using (Game game = Game.Returning((g, ann) => {
			// The post-increment gives the alliance the current next id and moves the counter on;
			// Bob is its master and both users take its idx.
			AtoServer.Alliance al = new AtoServer.Alliance { idx = g.NextAllianceId++, name = "Sky", master = g.Bob };
			g.Alliances.Add(al);
			g.Bob.AllianceId = ann.AllianceId = al.idx;
		})) {
			game.Run(Globe + "TouchCitySymbol 0", Globe + "TouchCitySymbol 18", Globe + "OnTouchReadyToMakeRoute 0", "wait 1", "tap MakeRoute OpenRoute");
			// Opening a pair that an alliance partner already flies is answered with message 154
			// instead of the plane list.
			game.AssertMessage(154);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap MakeRoute ViewCompetitor", "wait 1",
				"tap CompetitorListVC(Clone)/CompetitorList/scrolling_layer/scroll_content_0/ButtonCodeShare");
			// Message 143 asks to confirm the code share; after Ok and two seconds, message 144
			// reports it.
			game.AssertMessage(143);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 2");
			game.AssertMessage(144);
			// The shared route is added as the game's second route, with a cs of 1 and Havana as
			// its other city.
			Assert.Equal(2, game.gl.RouteNum[0]);
			Assert.Equal(1, game.gl.Route[0, 1].cs);
			Assert.Equal(18, game.gl.Route[0, 1].city[1]);
			// Ann's second route and Bob's third one are the two sides of the code share; the game
			// and the server agree on its idx.
			AtoServer.Route mine = game.Server.Game.ByNickname("Ann").Routes[1], bobs = game.Server.Game.Bob.Routes[2];
			Assert.Equal(game.gl.Route[0, 1].idx, mine.idx);
			Assert.Equal(1, mine.cs);
			Assert.Equal(3, bobs.cs);
			// Bob is told by mail, with a codeshare value of 2.
			Assert.Equal(2, game.Server.Game.Bob.Mail.Last().codeshare);
		}
	}

	[Fact]
	public void RouteMistakesTakeTheCodesBranches()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			// Willemstad is too near
			game.Run(Globe + "TouchCitySymbol 0", Globe + "TouchCitySymbol 20", Globe + "OnTouchReadyToMakeRoute 0");
			// Willemstad, city 20, is rejected as too near with message 61.
			game.AssertMessage(61);
			// a stop-over route over the player's own Oranjestad - Caracas
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", Globe + "TouchCitySymbol 413", Globe + "OnTouchStopOver", Globe + "TouchCitySymbol 373",
				Globe + "OnTouchAirportInfoPanel 0", Globe + "OnTouchReadyToMakeRoute 0");
			// Message 187 refuses the stop-over route, and its sheet is not opened.
			game.AssertMessage(187);
			Assert.Null(game.Active("MakeRouteStopOverVC(Clone)"));
			// the route is gone on the server: the favourite is refused with the server's reply
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap GameMain/GameMainCanvas OnTouchButton 4", "wait 1");
			// The server's routes are cleared after the list is shown, so the list still offers
			// the route but the server no longer has it.
			game.Server.Game.ByNickname("Ann").Routes.Clear();
			game.Run("tap RouteListVC(Clone)/RouteList/scrolling_layer/scroll_content_0/ButtonFavorite", "wait 1");
			game.AssertMessage(15);
			Assert.Equal("[cannot_find_route]", game.gl.MessageAdd);
			// The game keeps the favourite unset when the server refuses it.
			Assert.Equal(0, game.gl.Route[0, 0].favorite);
		}
		// three credits are not enough to see a competitor's routes; an alliance member without a flown route asks no code share
		using (Game game = Game.Returning((g, ann) => {
			AtoServer.Alliance al = new AtoServer.Alliance { idx = g.NextAllianceId++, name = "Sky", master = g.Bob };
			g.Alliances.Add(al);
			g.Bob.AllianceId = ann.AllianceId = al.idx;
			// Three credits and no passengers on the first route set up both refusals below.
			ann.Credit = 3; ann.Routes[0].passenger[0] = 0;
		})) {
			game.Run(Globe + "TouchCitySymbol 0", Globe + "TouchCitySymbol 18", Globe + "OnTouchReadyToMakeRoute 0", "wait 1", "tap MakeRoute ViewCompetitor", "wait 1",
				"tap CompetitorListVC(Clone)/CompetitorList/scrolling_layer/scroll_content_0/ButtonCodeShare");
			// Without passengers the code share request is refused with message 200.
			game.AssertMessage(200);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap CompetitorListVC(Clone)/CompetitorList/scrolling_layer/scroll_content_0/ButtonView", "wait 1",
				"tap MessageBoxVC(Clone)/Box/buttonMessage", "tap GameMain/GameMainCanvas OnTouchChangeCompany", "tap GameMain/GameMainCanvas OnTouchButton 4", "wait 1",
				"tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			// Paying for the competitor's route list with three credits ends in message 58, the
			// credit stays 3 and the list does not open.
			game.AssertMessage(58);
			Assert.Equal(3, game.Server.Game.ByNickname("Ann").Credit);
			Assert.Null(game.Active("RouteListVC(Clone)"));
		}
	}
}
