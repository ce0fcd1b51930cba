using System;
using Xunit;

// The company screens (investment, staff, fuel, report, news, rank, quests, turn-over, ending, M&A).
public class CompanyTests
{
	[Fact]
	public void InvestmentAndAdvertisementLevelsChangeTheirMonthlyCostsAndAreSaved()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			game.Run("tap GameMain/GameMainCanvas OnTouchButton 1", "wait 1");
			Assert.Equal("102K/month", game.Text("InvestmentVC(Clone)/namevalueCost"));
			Assert.Equal("91K/month", game.Text("InvestmentVC(Clone)/customserviceCost"));

			// The plus raises the customer-service level by one, and the modify tap opens the
			// advertisement screen that the following taps need; Run fails the test if a tap has
			// no target.
			game.Run("tap InvestmentVC(Clone) OnTouchPlusButton", "tap InvestmentVC(Clone) OnTouchModify", "wait 1");
			Assert.Equal("295K/month", game.Text("InvestmentVC(Clone)/customserviceCost"));
			// the continents without a route or slot have no panel and no level
			Assert.Null(game.Active("AdvertisementVC(Clone)/controlPanel[1]"));
			// Continent 0 is the only one with a panel, so its plus is the only advertisement
			// change possible here.
			game.Run("tap AdvertisementVC(Clone) OnTouchPlusButton 0");
			Assert.Equal("73K/month", game.Text("AdvertisementVC(Clone)/exp[0]"));
			Assert.Equal("149K/month", game.Text("AdvertisementVC(Clone)/totalCost"));

			game.Run("tap AdvertisementVC(Clone) OnTouchClose", "wait 1");
			// The investment screen's name-value cost now shows the advertisement total, 149K
			// instead of the 102K it showed before.
			Assert.Equal("149K/month", game.Text("InvestmentVC(Clone)/namevalueCost"));
			game.Run("tap InvestmentVC(Clone) OnTouchClose", "wait 1");
			Assert.Null(game.Active("InvestmentVC(Clone)"));
			AtoServer.User ann = game.Server.Game.ByNickname("Ann");
			// The first entry is 2 after one plus on continent 0; the server holds the levels only
			// once both screens have closed.
			Assert.Equal(new[] { 2, 0, 0, 1, 0, 0 }, ann.InvestAdv);
			Assert.Equal(2, ann.InvestService);
		}
	}

	[Fact]
	public void StaffingAndSalaryLevelsAreSavedAndARaisePastTheBasisIsConfirmed()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			game.Run("tap GameMain/GameMainCanvas OnTouchButton 0", "wait 1");
			Assert.Equal("Satisfied", game.Text("HumanVC(Clone)/empSatis"));
			Assert.Equal("2,306K/month", game.Text("HumanVC(Clone)/totalSalary"));

			game.Run("tap HumanVC(Clone) OnTouchRateButton 1", "tap HumanVC(Clone) OnTouchSalaryButton 1");
			// Message 99 is the confirmation box for a salary past the basis; the raise takes
			// effect only after its OK.
			game.AssertMessage(99);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk");
			Assert.Equal(3, game.gl.SalaryRate);
			Assert.Equal("10,660/month", game.Text("HumanVC(Clone)/empSalary[0]"));
			Assert.Equal("2,827K/month", game.Text("HumanVC(Clone)/totalSalary"));

			game.Run("tap HumanVC(Clone) OnTouchClose", "wait 1");
			Assert.Null(game.Active("HumanVC(Clone)"));
			AtoServer.User ann = game.Server.Game.ByNickname("Ann");
			Assert.Equal(3, ann.SalaryRate);
			// The staffing rate reaches 3 through the rate button alone, with no confirmation box.
			Assert.Equal(3, ann.EmployeeRate);
		}
	}

	[Fact]
	public void FuelIsBoughtWithALongPressAndSoldAndTheGraphShowsThePriceOfEachTurn()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			// a month on, the fuel price has risen from 100 to 120
			game.Server.Game.FuelPrice = 120;
			// An hour ahead, with a 240-second wait, brings a turn-over, so the graph gains a
			// second point.
			AtoServer.Game.Ahead = TimeSpan.FromHours(1);
			game.Run("wait 240", "tap TurnOverVC(Clone) OnTouchDestroy", "wait 1");
			game.Run("tap GameMain/GameMainCanvas OnTouchButton 1", "wait 1", "tap InvestmentVC(Clone) OnTouchTrade", "wait 1");
			Assert.Equal("$ 90.0K/Mℓ", game.Text("FuelTradeVC(Clone)/currentWholesalePrice"));
			// Graph points hold the price times 1000: 100 becomes 100000 and 120 becomes 120000.
			Assert.Equal(100000, game.gl.GraphData[0, 0]);
			Assert.Equal(120000, game.gl.GraphData[0, 1]);
			Assert.NotNull(game.Active("GraphLine0"));

			// held down, plus repeats until the one tank (40 Mℓ) is full
			game.Run("tap FuelTradeVC(Clone) btnEntered 1", "hold FuelTradeVC(Clone)/longClickButton[1] 3");
			Assert.Equal("40 Mℓ", game.Text("FuelTradeVC(Clone)/fuelPurchaseCount"));
			Assert.Equal("$ 3,600K", game.Text("FuelTradeVC(Clone)/fuelPurchasePrice"));
			// With the tank full, the plus button is disabled, so the count cannot pass 40.
			Assert.False(game.Active("FuelTradeVC(Clone)/fuelPurchasePlus").GetComponent<UnityEngine.UI.Button>().interactable);
			game.Run("tap FuelTradeVC(Clone) OnTouchMinus 0", "tap FuelTradeVC(Clone) OnTouchPurchase", "wait 1");
			game.AssertMessage(48);
			Assert.Equal(39f, game.gl.HoldingFuel);
			// One step down from 40 leaves 39 Mℓ at 90.0K each: 39 × 90 = 3,510K leaves the cash.
			Assert.Equal(200000 - 3510, game.gl.CompanyCash);

			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap FuelTradeVC(Clone) SelectTab 1", "tap FuelTradeVC(Clone) OnTouchPlus 1", "tap FuelTradeVC(Clone) OnTouchPlus 1");
			Assert.Equal("$ 176K", game.Text("FuelTradeVC(Clone)/fuelSellPrice"));
			game.Run("tap FuelTradeVC(Clone) OnTouchSell", "wait 1");
			AtoServer.User ann = game.Server.Game.ByNickname("Ann");
			Assert.Equal(37f, ann.HoldingFuel);
			// Two plus taps sell 2 Mℓ (39 to 37) for 176K, which is added to the cash left after
			// the purchase.
			Assert.Equal(200000 - 3510 + 176, ann.Cash);
			// The client and the server must agree on the cash after the sale.
			Assert.Equal(game.gl.CompanyCash, ann.Cash);
		}
	}

	[Fact]
	public void TheReportNewsRankAndCompanyListShowTheChannelAndViewAnotherCompany()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			game.Run("tap GameMain/GameMainCanvas OnTouchButton 8", "wait 1");
			Assert.Equal("$ 440,000K", game.Text("ReportVC(Clone)/companyValue"));
			Assert.Equal("5", game.Text("ReportVC(Clone)/passengerPlanes"));

			game.Run("tap ReportVC(Clone) OnTouchClose", "tap MoneyVC OnTouchButton 1", "wait 1");
			Assert.Equal("Bob Air opened a route between Oranjestad and Caracas.", game.Text("NewsVC(Clone)/NewsScrollView/scrolling_layer/scroll_content_0/textNewsText"));

			// the rank by value, then by passengers (the sort button's tag); a row's View loads that company
			game.Run("tap NewsVC(Clone) OnTouchBack", "tap MoneyVC OnTouchButton 0", "wait 1");
			// Ann Air is the third row, and the rank text matches that position.
			Assert.Equal("Ann Air", game.Text("RankVC(Clone)/Rank/scrolling_layer/Units/scroll_content_2/textCompanyName"));
			Assert.Equal("3", game.Text("RankVC(Clone)/Rank/textMyRank"));
			// The player's own row has no View button.
			Assert.Null(game.Active("RankVC(Clone)/Rank/scrolling_layer/Units/scroll_content_2/ButtonView"));
			// Choosing sort button 1 and then SortUnit orders the rows by passengers, as the value
			// header shows.
			game.Run("tap RankVC(Clone)/Rank/buttonSorts[1]", "tap RankVC(Clone)/Rank SortUnit");
			Assert.Equal("Passengers", game.Text("RankVC(Clone)/Rank/textValueText"));
			game.Run("tap RankVC(Clone)/Rank/scrolling_layer/Units/scroll_content_0/ButtonView", "wait 1");
			game.AssertMessage(70);
			// A viewed company is loaded into slot 1 of the per-company arrays.
			Assert.Equal("Bob Air", game.gl.CompanyName[1]);
			Assert.Equal(3, game.gl.RouteNum[1]);
			Assert.Null(game.Active("RankVC(Clone)"));

			// the companies at the hub airport; Cid Air's View
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap GameMain/Earth TouchCitySymbol 0", "tap GameMain/Earth OnTouchAirport 0", "wait 1",
				"tap Airport/UICanvas CompanyList", "wait 1");
			Assert.Equal("Cid Air", game.Text("Airport/CompanyListVC(Clone)/CompanyList/scrolling_layer/scroll_content_1/textCompany"));
			game.Run("tap Airport/CompanyListVC(Clone)/CompanyList/scrolling_layer/scroll_content_1/ButtonView", "wait 1");
			game.AssertMessage(70);
			Assert.Equal("Cid Air", game.gl.CompanyName[1]);
			Assert.NotNull(game.Active("GameMain/GameMainCanvas/button_change_company"));
			// the company button shows it, though a city was touched before
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap GameMain/GameMainCanvas OnTouchChangeCompany", "wait 1");
			// Changing company selects index 1, the loaded company, even though a city had been
			// touched before.
			Assert.Equal(1, game.gl.CompanyIndex);
			Assert.Equal("Cid Air", game.Text("MoneyVC/user_name"));
		}
	}

	[Fact]
	public void CompletingAQuestPaysItsRewardOnce()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			game.Run("tap GameMain/GameMainCanvas OnTouchButton 9", "wait 1");
			Assert.Equal("1/5", game.Text("QuestVC(Clone)/Quest/quest[0]/ImageLevel1/TextNum"));
			game.Run("tap QuestVC(Clone)/Quest/quest[0]/ImageLevel0/ButtonAccept", "tap QuestVC(Clone)/Quest Accept 0", "wait 1");
			Assert.Equal(1, game.gl.QuestComplete[0]);
			// 210,000K is the 200,000K start cash plus the reward, shown on the money bar with
			// thousands grouping.
			Assert.Equal(210000, game.gl.CompanyCash);
			Assert.Equal("210,000K", game.Text("MoneyVC/cash"));
			Assert.NotNull(game.Active("QuestVC(Clone)/Quest/quest[0]/ImageLevel0/particle_coin(Clone)"));
			// The accept button goes away once the reward is paid.
			Assert.Null(game.Active("QuestVC(Clone)/Quest/quest[0]/ImageLevel0/ButtonAccept"));
			Assert.Equal(1000000000L, game.Server.Game.ByNickname("Ann").QuestComplete);

			// claimed again: the server refuses it, the error box
			game.Run("tap QuestVC(Clone)/Quest Accept 0", "wait 1");
			// The server refuses a second claim, so the client shows error box 15 and the
			// completion count stays at 1.
			game.AssertMessage(15);
			Assert.Equal(1, game.gl.QuestComplete[0]);
		}
	}

	[Fact]
	public void AtTurnOverTheCompanyLevelsUpAndTheLastTurnEndsInTheEnding()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			AtoServer.User ann = game.Server.Game.ByNickname("Ann");
			// past the first level-up value (500,000K), and worth more than the rivals (795,000K each)
			ann.Value = 800000;
			// With the end turn set to 2, the first turn-over reached here is the last turn before
			// the end.
			game.Server.Game.EndTurn = 2;
			AtoServer.Game.Ahead = TimeSpan.FromHours(1);
			game.Run("wait 240");
			Assert.Equal("1", game.Text("TurnOverVC(Clone)/text_level"));
			Assert.Equal("Last Turn", game.Text("TurnOverVC(Clone)/text_left_turn"));
			game.Run("tap TurnOverVC(Clone) OnTouchDestroy", "wait 1");
			Assert.Null(game.Active("TurnOverVC(Clone)"));
			Assert.Equal(1, game.gl.User.level);
			Assert.Equal(1, ann.Level);
			// After the level-up turn-over, the cash reads 250,000K, which is 50,000K above the
			// start.
			Assert.Equal(250000, game.gl.CompanyCash);
			// the rank puts the company, now worth more, first: the second row's View loads the company that row shows
			game.Run("tap MoneyVC OnTouchButton 0", "wait 1");
			Assert.Equal("1", game.Text("RankVC(Clone)/Rank/textMyRank"));
			Assert.Equal("Bob Air", game.Text("RankVC(Clone)/Rank/scrolling_layer/Units/scroll_content_1/textCompanyName"));
			game.Run("tap RankVC(Clone)/Rank/scrolling_layer/Units/scroll_content_1/ButtonView", "wait 1");
			game.AssertMessage(70);
			Assert.Equal("Bob Air", game.gl.CompanyName[1]);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage");

			// the channel's last turn: the splash says so, the ending follows
			AtoServer.Game.Ahead = TimeSpan.FromHours(2);
			game.Run("wait 240");
			Assert.True(game.gl.IsEndTurn);
			Assert.Equal("End Turn", game.Text("TurnOverVC(Clone)/text_left_turn"));
			game.Run("tap TurnOverVC(Clone) OnTouchDestroy", "wait 1");
			Assert.Equal("Ann Air", game.Text("EndingVC(Clone)/textCompanyName"));
			// The ending screen shows the company value in K with grouping.
			Assert.Equal("850,000K", game.Text("EndingVC(Clone)/textValue"));
			game.Run("tap EndingVC(Clone) CloseEnding", "wait 1");
			Assert.Null(game.Active("EndingVC(Clone)"));
			// Closing the ending stores CHECK_ENDING as 1 in the player prefs.
			Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("CHECK_ENDING"));
		}
	}

	[Fact]
	public void ACompanyOnTheMnAListIsViewedAndTakenOverWhenTheCashIsEnough()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			// Raising one of Bob's planes makes Bob Air cost more than the 200,000K cash.
			game.Server.Game.Bob.Planes[0].value = 500000;
			// Cid Air's seven planes are worth less than the cash (200,000K)
			foreach (AtoServer.Plane p in game.Server.Game.Cid.Planes) p.value = 15000;
			game.Run("tap GameMain/GameMainCanvas OnTouchButton 14", "wait 1");
			Assert.Equal("Bob Air", game.Text("MnAVC(Clone)/MnA/UnitFrame/unit_0/textCompanyName"));
			Assert.Equal("$740,000", game.Text("MnAVC(Clone)/MnA/UnitFrame/unit_0/ButtonBuy/Text"));

			// Bob Air costs more than the cash
			game.Run("tap MnAVC(Clone)/MnA/UnitFrame/unit_0/ButtonBuy");
			// Message 44 means the cash is not enough, so no takeover starts.
			game.AssertMessage(44);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap MnAVC(Clone)/MnA/UnitFrame/unit_1/ButtonView", "wait 1");
			game.AssertMessage(70);
			Assert.Equal("Cid Air", game.gl.CompanyName[1]);
			// A company viewed from the M&A list is flagged as an M&A user.
			Assert.True(game.gl.OtherUser.is_mna_user);

			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap GameMain/GameMainCanvas OnTouchButton 14", "wait 1", "tap MnAVC(Clone)/MnA/UnitFrame/unit_1/ButtonBuy");
			// Message 182 asks to confirm the buy, and message 26 follows once the server accepts
			// it.
			game.AssertMessage(182);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			game.AssertMessage(26);
			Assert.Equal(game.Server.Game.Cid.Id, game.gl.User.mna_user_idx);
			// The price of Cid Air is its seven planes at 15,000K each: 200,000 − 105,000 =
			// 95,000K.
			Assert.Equal(200000 - 7 * 15000, game.gl.CompanyCash);
			Assert.Equal(game.Server.Game.Cid.Id, game.Server.Game.ByNickname("Ann").MnaUserIdx);

			// while a takeover runs, buying is off
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "wait 1", "tap GameMain/GameMainCanvas OnTouchButton 14", "wait 1");
			// With a takeover running, every buy button is disabled, including the one on Bob
			// Air's row.
			Assert.False(game.Active("MnAVC(Clone)/MnA/UnitFrame/unit_0/ButtonBuy").GetComponent<UnityEngine.UI.Button>().interactable);
		}
	}
}
