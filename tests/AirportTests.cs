using Xunit;

// The globe and its city search, the airport view, building, buying, upgrading and managing airports.
public class AirportTests
{
	/// <summary>
	/// City indices as the globe and the server both number them; Paris is also used as an index
	/// into the label names, as in city136.
	/// </summary>
	const int Havana = 18, Nassau = 1, Paris = 136;
	/// <summary>
	/// Path prefixes joined to child names below, so each must end with a slash.
	/// </summary>
	const string Info = "Airport/UICanvas/_AirportInfoManager/", Rows = "GameMain/GameMainCanvas/CitySearchScrollView/scrolling_layer/";

	static AtoServer.User Ann(Game game) { return game.Server.Game.ByNickname("Ann"); }

	// The player's own airport beyond the hub: the other end of the first route.
	static void EnterOwnAirport(Game game)
	{
		// Slot 0 is the city's first airport, which is the one the route lands on.
		game.Run("tap GameMain/Earth TouchCitySymbol " + game.Server.Game.FirstDest(0), "tap GameMain/Earth OnTouchAirport 0", "wait 1");
	}

	[Fact]
	public void TheGlobeShowsItsCitiesAndTheSearchMovesToTheCityPicked()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			// City 0's label and city486's node are checked as the first and a far entry, so the
			// globe has built labels across the whole city list.
			Assert.Equal("Oranjestad", game.Text("GameMain/Earth/label_canvas/city0/cityName"));
			Assert.NotNull(game.Active("GameMain/Earth/city486"));

			game.Run("tap GameMain/Earth TouchCitySymbol " + Havana);
			Assert.Equal("Cuba", game.Text("GameMain/Earth/city_info[0]"));
			Assert.Equal("HAV", game.Text("GameMain/Earth/airport_code[0]"));
			Assert.Equal("4", game.Text("GameMain/Earth/airport_level[0]"));

			// Typing alone does not search; the list fills only when the input is finished.
			game.Run("type input_search Pa", "tap GameMain/GameMainCanvas OnInputFinished");
			// Result names carry two leading spaces, so matches must include them.
			Assert.Equal("  Panama City", game.Text(Rows + "ButtonCity0/nation_name"));
			Assert.Equal("  Paris", game.Text(Rows + "ButtonCity1/nation_name"));
			game.Run("tap ButtonCity1 OnTouchButton", "wait 3");
			Assert.Equal(Paris, game.gl.SelectedCity);
			Assert.Equal("CDG", game.Text("GameMain/Earth/airport_code[0]"));
			// Picking a result closes the list and moves the globe, hence the wait of 3.
			Assert.Null(game.Active("CitySearchScrollView"));
			Assert.Equal("Paris", game.Text("GameMain/Earth/label_canvas/city" + Paris + "/cityName"));
		}
	}

	[Fact]
	public void TheSearchFindsAirportCodesAndHidesTheListWhenNothingMatches()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			// The category switch makes the search match airport codes; lower-case "hav" still
			// finds HAV.
			game.Run("tap GameMain/GameMainCanvas OnChangeSearchCategory", "type input_search hav", "tap GameMain/GameMainCanvas OnInputFinished");
			Assert.Equal("  HAV", game.Text(Rows + "ButtonCity0/nation_name"));
			// A single match leaves no second row.
			Assert.Null(game.Active(Rows + "ButtonCity1"));
			game.Run("tap ButtonCity0 OnTouchButton", "wait 3");
			Assert.Equal(Havana, game.gl.SelectedCity);

			// With nothing matching, the list is hidden rather than shown empty.
			game.Run("type input_search zzz", "tap GameMain/GameMainCanvas OnInputFinished");
			Assert.Null(game.Active("CitySearchScrollView"));
		}
	}

	[Fact]
	public void TheAirportViewShowsTheAirportItsPlanesAndTheCompaniesUsingIt()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			game.Run("tap GameMain/Earth TouchCitySymbol " + Havana, "tap GameMain/Earth OnTouchAirport 0", "wait 5");
			Assert.True(game.gl.IsAirportView);
			Assert.Equal("Jose Marti International Airport(HAV)", game.Text(Info + "textAirportName"));
			Assert.Equal("Bob Air", game.Text(Info + "textOwner"));
			Assert.Equal("30 ", game.Text(Info + "textUsedSlot"));	// Bob Air's 20 and the player's 10
			Assert.Equal("Havana, Cuba", game.Text("Airport/UICanvas/_CityInfoManager/textCity"));
			Assert.NotNull(game.Active("Airport/AirportManager/Airport/Airport_Lv4"));
			// Planes[0] to [3] exist and [4] does not, so exactly four planes fly; likewise two
			// are parked.
			Assert.NotNull(game.Active("Airport/AirportManager/Planes[3]/Plane"));
			Assert.Null(game.Active("Airport/AirportManager/Planes[4]"));
			Assert.NotNull(game.Active("Airport/AirportManager/ParkingPlanes[1]/Plane"));
			Assert.Null(game.Active("Airport/AirportManager/ParkingPlanes[2]"));

			game.Run("tap Airport/UICanvas CompanyList", "wait 1");
			Assert.Equal("Bob Air", game.Text("Airport/CompanyListVC(Clone)/CompanyList/scrolling_layer/scroll_content_0/textCompany"));
			Assert.Equal("20", game.Text("Airport/CompanyListVC(Clone)/CompanyList/scrolling_layer/scroll_content_0/textOwnedSlot"));
			// Building the view must log no errors, not just show the right texts.
			Assert.Empty(UnityEngine.Host.Errors);
		}
	}

	[Fact]
	public void BuildingASecondAirportOfACityAndCancellingTheBuild()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			game.Run("tap GameMain/Earth TouchCitySymbol " + Havana);
			// An empty second slot reads "No Airport" after a line break, the text the build
			// starts from.
			Assert.Equal("\nNo Airport", game.Text("GameMain/Earth/airport_code[1]"));
			game.Run("tap GameMain/Earth OnTouchAirport 1", "wait 1");
			Assert.Equal("30,000K", game.Text("airport_build_cost"));
			Assert.Equal("Havana, Cuba", game.Text("airport_build_area"));

			// CodeFieldEditingDidEnd runs before the build so the lower-case code is checked and
			// stored upper-case, as HV2 below.
			game.Run("type airport_name Havana Two", "type airport_code hv2", "tap BuildAirportVC(Clone) CodeFieldEditingDidEnd", "tap BuildAirportVC(Clone) OnTouchBuild");
			game.AssertMessage(108);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			game.AssertMessage(109);
			AtoServer.Airport built = game.Server.Game.Airport(Havana, 1);
			// A build in progress is kept at level -2, which the globe shows as "Under
			// Construction".
			Assert.Equal(-2, built.level);
			Assert.Equal("HV2", built.code);
			Assert.Equal(Ann(game).Id, built.own);
			// 200,000 minus the 30,000K build cost gives 170,000.
			Assert.Equal(170000, game.gl.CompanyCash);
			Assert.Equal("\nUnder\nConstruction", game.Text("GameMain/Earth/airport_code[1]"));
			Assert.Equal("HV2", game.Text("GameMain/GameMainCanvas/build_airport_code"));

			// one build at a time: another city's empty slot is refused
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap GameMain/Earth TouchCitySymbol " + Paris, "tap GameMain/Earth OnTouchAirport 1", "wait 1");
			game.AssertMessage(112);

			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap GameMain/GameMainCanvas OnTouchAirportCancel");
			game.AssertMessage(164);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			game.AssertMessage(165);
			// Cancelling removes the airport on the server, refunds the cost in full and clears
			// the build time.
			Assert.Null(game.Server.Game.Airport(Havana, 1));
			Assert.Equal(200000, game.gl.CompanyCash);
			Assert.Equal(0, game.gl.AirportBuildTime);
			// The client marks the now empty slot -3, not null.
			Assert.Equal(-3, game.gl.AirportInfo[Havana, 1].level);
		}
	}

	[Fact]
	public void ABuildIsCompletedOnceItsTimeHasPassedAndTheCityShowsTheNewAirport()
	{
		using (Game game = new Game()) {
			// a day's turn: no turn-over reloads the airports before the build's end
			game.Server.Game.SetTurns("--turn-seconds", "86400");
			game.Play("Ann");
			game.Run("tap GameMain/Earth TouchCitySymbol " + Havana, "tap GameMain/Earth OnTouchAirport 1", "wait 1",
				"type airport_name Havana Two", "type airport_code hv2", "tap BuildAirportVC(Clone) CodeFieldEditingDidEnd", "tap BuildAirportVC(Clone) OnTouchBuild",
				"tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1", "tap MessageBoxVC(Clone)/Box/buttonMessage");

			// the build's two hours pass on the server, then the game's clock runs on to its end: the completion and the airport's refresh
			AtoServer.Game.Ahead = System.TimeSpan.FromHours(2);
			// 7500 s covers the build's two hours (7200 s) plus the completion and refresh.
			game.Run("wait 7500");
			game.AssertMessage(111);
			// A finished build stands at level 0.
			Assert.Equal(0, game.Server.Game.Airport(Havana, 1).level);
			// Leaving and re-picking the city makes the globe reread its airports.
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap GameMain/Earth TouchCitySymbol " + Paris, "tap GameMain/Earth TouchCitySymbol " + Havana);
			Assert.Equal("HV2", game.Text("GameMain/Earth/airport_code[1]"));
		}
	}

	[Fact]
	public void ABuildIsRefusedForAShortNameATakenCodeAndACityWithAnOwnAirport()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			// The player's own destination city already has an airport of the player's, so its
			// second slot is refused.
			game.Run("tap GameMain/Earth TouchCitySymbol " + game.Server.Game.FirstDest(0), "tap GameMain/Earth OnTouchAirport 1");
			game.AssertMessage(113);

			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap GameMain/Earth TouchCitySymbol " + Havana, "tap GameMain/Earth OnTouchAirport 1", "wait 1");
			// A three-letter name is refused on build without the code check having run.
			game.Run("type airport_name Hav", "type airport_code HV2", "tap BuildAirportVC(Clone) OnTouchBuild");
			game.AssertMessage(107);
			// A code with a hyphen is refused when its field is left.
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "type airport_code h-2", "tap BuildAirportVC(Clone) CodeFieldEditingDidEnd");
			game.AssertMessage(106);

			// NAS is taken, so the refusal comes from the server after the confirmation; no
			// airport is made and no cash is taken.
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "type airport_name Havana Two", "type airport_code NAS", "tap BuildAirportVC(Clone) OnTouchBuild",
				"tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			game.AssertMessage(189);
			Assert.Null(game.Server.Game.Airport(Havana, 1));
			Assert.Equal(200000, game.gl.CompanyCash);
		}
	}

	[Fact]
	public void BuyingANationalAirport()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			game.Run("tap GameMain/Earth TouchCitySymbol " + Nassau, "tap GameMain/Earth OnTouchAirport 0", "wait 1", "tap Airport/UICanvas BuyAirport", "wait 1");
			Assert.Equal("50,000K", game.Text("Airport/BuyAirportVC(Clone)/BuyAirport/textCash"));
			Assert.Equal("20", game.Text("Airport/BuyAirportVC(Clone)/BuyAirport/textCredit"));

			game.Run("tap BuyAirport BuyAirport");
			game.AssertMessage(124);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			Assert.Equal(Ann(game).Id, game.Server.Game.Airport(Nassau, 0).own);
			// 200,000 minus 50,000K gives 150,000; credit 100 minus 20 gives 80.
			Assert.Equal(150000, game.gl.CompanyCash);
			Assert.Equal(80, game.gl.Credit);
			Assert.Equal("Ann Air", game.Text(Info + "textOwner"));
			Assert.Null(game.Active("BuyAirportVC(Clone)"));
		}
	}

	[Fact]
	public void AnAirportTakenMeanwhileOrBeyondTheCashIsNotBought()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			// another company buys Nassau after the player's load: the server answers holding_by_user, the view shows the owner
			AtoServer.Airport nassau = game.Server.Game.Airport(Nassau, 0);
			// Set on the server only, so the client still shows the airport as buyable.
			nassau.own = game.Server.Game.Cid.Id; nassau.owner = "Cid Air";
			game.Run("tap GameMain/Earth TouchCitySymbol " + Nassau, "tap GameMain/Earth OnTouchAirport 0", "wait 1", "tap Airport/UICanvas BuyAirport", "wait 1",
				"tap BuyAirport BuyAirport", "tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			Assert.Equal("Cid Air", game.Text(Info + "textOwner"));
			Assert.Equal(game.Server.Game.Cid.Id, game.gl.AirportInfo[Nassau, 0].own);
			Assert.Null(game.Active("BuyAirportVC(Clone)"));
			Assert.Equal(200000, game.gl.CompanyCash);

			// Below Paris's price, the buy is refused before any confirmation box.
			game.gl.CompanyCash = 1000;
			game.Run("tap Airport/UICanvas Back", "wait 1", "tap GameMain/Earth TouchCitySymbol " + Paris,
				"tap GameMain/Earth OnTouchAirport 0", "wait 1", "tap Airport/UICanvas BuyAirport", "wait 1", "tap BuyAirport BuyAirport");
			game.AssertMessage(44);
			// Owner 0 is the national owner; Paris stays unsold.
			Assert.Equal(0, game.Server.Game.Airport(Paris, 0).own);
		}
	}

	[Fact]
	public void UpgradingAnOwnedAirport()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			EnterOwnAirport(game);
			// On an owned airport this button opens the upgrade, not the purchase.
			game.Run("tap Airport/UICanvas BuyAirport", "wait 1");
			Assert.Equal("Level 5", game.Text("textUpgradeLevel"));
			Assert.Equal("Total slots: 400", game.Text("textUpgradeSlot"));
			Assert.Equal("50,000K", game.Text("textUpgradeCost"));

			game.Run("tap UpgradeAirport UpgradeAirport");
			game.AssertMessage(115);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			AtoServer.Airport ap = game.Server.Game.Airport(game.Server.Game.FirstDest(0), 0);
			// The server keeps 4 where the view shows level 5.
			Assert.Equal(4, ap.level);
			Assert.Equal(400, ap.total_slot);
			Assert.Equal(150000, game.gl.CompanyCash);
			Assert.Equal("5", game.Text(Info + "textAirportLevel"));
			Assert.NotNull(game.Active("Airport/AirportManager/Airport/Airport_Lv5"));
		}
	}

	[Fact]
	public void ManagingAnOwnedAirportSetsItsFeesRenamesAndSellsIt()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			EnterOwnAirport(game);
			AtoServer.Airport ap = game.Server.Game.Airport(game.Server.Game.FirstDest(0), 0);
			game.Run("tap Airport/UICanvas AirportManagement", "wait 1");
			Assert.Equal("$6K", game.Text("textCosts[0]"));

			// slot fee + (tag 1), counter fee - (tag 2)
			game.Run("tap buttonsPlusMinus[1]", "tap buttonsPlusMinus[1]", "tap buttonsPlusMinus[2]");
			Assert.Equal("$8K", game.Text("textCosts[0]"));
			Assert.Equal("$29K", game.Text("textCosts[1]"));
			// At $8K the plus button is disabled, so a third tap could not raise the slot fee.
			Assert.False(game.Active("buttonsPlusMinus[1]").GetComponent<UnityEngine.UI.Button>().interactable);
			game.Run("tap AirportManagement Close", "wait 1");
			game.AssertMessage(26);
			// Closing saves the fees into the _next fields on the server.
			Assert.Equal(8, ap.slot_cost_next);
			Assert.Equal(29, ap.counter_cost_next);

			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap Airport/UICanvas AirportManagement", "wait 1", "tap AirportManagement SetAirportName",
				"type inputAirportName Ann", "tap AirportManagement Ok");
			game.AssertMessage(201);
			// A two-letter code is refused; three letters pass.
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "type inputAirportName Ann Field", "type inputAirportCode AN", "tap AirportManagement Ok");
			game.AssertMessage(203);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "type inputAirportCode ANF", "tap AirportManagement Ok", "wait 1");
			game.AssertMessage(26);
			Assert.Equal("Ann Field", ap.name);
			Assert.Equal("Ann Field(ANF)", game.Text(Info + "textAirportName"));

			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap Airport/UICanvas AirportManagement", "wait 1", "tap AirportManagement SellAirport", "wait 1");
			game.AssertMessage(123);
			// The offer shown is 45,000K; accepting gives 200,000 + 45,000 = 245,000.
			Assert.Equal("$ 45,000K", game.gl.MessageAdd);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			game.AssertMessage(26);
			// A sold airport goes back to the national owner, 0.
			Assert.Equal(0, ap.own);
			Assert.Equal(245000, game.gl.CompanyCash);
			Assert.Equal("National", game.Text(Info + "textOwner"));
		}
	}
}
