/*
 * Drives a scripted Game through taps on named screen objects and timed waits, then checks both
 * sides: the client's gl state and screen texts, and the server's per-user Slot records reached
 * through ByNickname. Most tests start from Hub, at Oranjestad's airport view with 100 credits and
 * 200,000K company cash, as the asserts show: a 10-credit express leaves 90, and a 3,000K hotel
 * leaves 197,000. A message box is closed with buttonOk or buttonMessage before the next step, and
 * AssertMessage checks which numbered box came up.
 */
using Xunit;

// The airport's slot requests, facilities, city businesses, promotion and the airport lists.
public class AirportFacilityTests
{
	// the globe, then the airport view of Oranjestad (the new player's hub)
	static Game Hub()
	{
		// Tapping city symbol 0 and then airport 0 lands on Oranjestad; the closing wait 1 lets
		// the airport view open before the caller taps inside it.
		Game game = new Game();
		game.Play("Ann");
		game.Run("tap GameMain/Earth TouchCitySymbol 0", "tap GameMain/Earth OnTouchAirport 0", "wait 1");
		return game;
	}

	[Fact]
	public void SlotRequestsGoExpressAreCancelledAndTheRequestSlotsExpand()
	{
		using (Game game = Hub()) {
			// The server's record of Ann's slots at city 0, airport 0, held so later asserts can
			// read the server side without looking it up again.
			AtoServer.Slot slot = game.Server.Game.ByNickname("Ann").Slot(0, 0);

			// express: 20 slots cost 10 credits and are granted a second later
			game.Run("tap Airport/UICanvas Slot", "wait 1", "tap RequestSlots MaxSlot", "tap RequestSlots UrgentRequestSlot");
			game.AssertMessage(77);
			Assert.Equal("10", game.gl.MessageAdd);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 3");
			game.AssertMessage(56);
			// Worked numbers: 100 credits less 10 leave 90, and owned slots go from 20 to 40 on
			// the client and the server alike.
			Assert.Equal(90, game.gl.Credit);
			Assert.Equal(40, game.gl.UserAirport[0, 0].owned_slot);
			Assert.Equal(40, slot.owned_slot);

			// a pending request's button cancels it
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap Airport/UICanvas Slot", "wait 1", "tap RequestSlots MaxSlot", "tap RequestSlots RequestSlot", "wait 1",
				"tap MessageBoxVC(Clone)/Box/buttonMessage", "tap Airport/UICanvas Slot", "wait 1");
			Assert.Equal("Cancel", game.Text("Airport/RequestSlotsVC(Clone)/RequestSlots/buttonRequest/Text"));
			// A second RequestSlot tap on a pending request withdraws it instead of sending a new
			// one, so request_slot and slot_request_time both return to 0.
			game.Run("tap RequestSlots RequestSlot", "wait 1");
			game.AssertMessage(26);
			Assert.Equal(0, game.gl.UserAirport[0, 0].request_slot);
			Assert.Equal(0, slot.slot_request_time);

			// on the globe's side bar: a request is cancelled, another goes express, and a third request slot is bought
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap Airport/UICanvas Slot", "wait 1", "tap RequestSlots MaxSlot", "tap RequestSlots RequestSlot", "wait 1",
				"tap MessageBoxVC(Clone)/Box/buttonMessage", "tap Airport/UICanvas Back", "wait 1");
			// The side bar lists pending requests by airport code; row 0 reads AUA, Oranjestad's
			// request, which OnTouchSlotCancel 0 then cancels after the OK.
			Assert.Equal("AUA", game.Text("GameMain/GameMainCanvas/slot_code[0]"));
			game.Run("tap GameMain/GameMainCanvas OnTouchSlotCancel 0", "tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			game.AssertMessage(27);
			Assert.Equal(0, game.gl.UserAirport[0, 0].request_slot);
			Assert.Equal(0, slot.slot_request_time);

			// A fresh request is needed because the previous one was cancelled; OnTouchSlotUrgent
			// 0 turns it into an express request from the side bar.
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap GameMain/Earth OnTouchAirport 0", "wait 1", "tap Airport/UICanvas Slot", "wait 1", "tap RequestSlots MaxSlot",
				"tap RequestSlots RequestSlot", "wait 1", "tap MessageBoxVC(Clone)/Box/buttonMessage", "tap Airport/UICanvas Back", "wait 1",
				"tap GameMain/GameMainCanvas OnTouchSlotUrgent 0", "tap MessageBoxVC(Clone)/Box/buttonOk", "wait 3");
			game.AssertMessage(56);
			// The second express costs another 10 credits, 90 to 80, and owned slots at Oranjestad
			// rise from 40 to 57.
			Assert.Equal(80, game.gl.Credit);
			Assert.Equal(57, slot.owned_slot);

			// Side-bar button 2 is the third request slot, not yet bought, so tapping it offers
			// the slot for 50 credits in message 171.
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap GameMain/GameMainCanvas OnTouchSlotButton 2");
			game.AssertMessage(171);
			Assert.Equal("50", game.gl.MessageAdd);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			// After the OK, request_slot_max is 3 on both sides, and credits fall from 80 to 30.
			Assert.Equal(3, game.gl.User.request_slot_max);
			Assert.Equal(30, game.gl.Credit);
			Assert.Equal(3, game.Server.Game.ByNickname("Ann").RequestSlotMax);
		}
	}

	[Fact]
	public void ReturnedSlotsLeaveTheServerWithTheClientsCount()
	{
		using (Game game = Hub()) {
			// three of the 20 slots at Oranjestad returned: the server keeps the 17 the client shows
			string minus = "tap Airport/RequestSlotsVC(Clone)/RequestSlots/buttonMinus";
			// Three buttonMinus taps before RequestSlot make a return of three slots, answered
			// with the same message 56 as a granted request: 20 less 3 leaves 17.
			game.Run("tap Airport/UICanvas Slot", "wait 1", minus, minus, minus, "tap RequestSlots RequestSlot", "wait 2");
			game.AssertMessage(56);
			Assert.Equal(17, game.gl.UserAirport[0, 0].owned_slot);
			// The server's count is read from the server's own record, so the check fails if it
			// kept its own count instead of the client's.
			Assert.Equal(17, game.Server.Game.ByNickname("Ann").Slot(0, 0).owned_slot);
		}
	}

	[Fact]
	public void AnExpressRequestLeavesAnotherPendingToBeCancelled()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			// a request at Havana, then an express one at Caracas: Havana's stays pending and is cancelled from the side bar
			game.Run("tap GameMain/Earth TouchCitySymbol 18", "tap GameMain/Earth OnTouchAirport 0", "wait 1", "tap Airport/UICanvas Slot", "wait 1", "tap RequestSlots MaxSlot",
				"tap RequestSlots RequestSlot", "wait 1", "tap MessageBoxVC(Clone)/Box/buttonMessage", "tap Airport/UICanvas Back", "wait 1",
				"tap GameMain/Earth TouchCitySymbol 413", "tap GameMain/Earth OnTouchAirport 0", "wait 1", "tap Airport/UICanvas Slot", "wait 1", "tap RequestSlots MaxSlot",
				"tap RequestSlots UrgentRequestSlot", "tap MessageBoxVC(Clone)/Box/buttonOk", "wait 3");
			game.AssertMessage(56);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap Airport/UICanvas Back", "wait 1", "tap GameMain/GameMainCanvas OnTouchSlotCancel 0",
				"tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			game.AssertMessage(27);
			// City symbol 18 maps to the server's city 18; after the cancel, Havana's owned slots
			// read 10, so only the request was dropped.
			Assert.Equal(10, game.Server.Game.ByNickname("Ann").Slot(18, 0).owned_slot);
		}
	}

	[Fact]
	public void CountersAndFuelTanksChangeInNumber()
	{
		using (Game game = Hub()) {
			AtoServer.Slot slot = game.Server.Game.ByNickname("Ann").Slot(0, 0);
			game.Run("tap Airport/UICanvas/buttonCounter RequestSub", "wait 1");
			Assert.Equal("Check-in Counter", game.Text("Airport/RequestSubVC(Clone)/RequestSub/textTitle"));
			// Two Plus taps take counters from 1 to 3; message 26 confirms the change, and the
			// screen count follows the server value.
			game.Run("tap RequestSub Plus", "tap RequestSub Plus", "tap RequestSub RequestSub", "wait 1");
			game.AssertMessage(26);
			Assert.Equal(3, slot.counter);
			Assert.Equal("3", game.Text("Airport/UICanvas/textCounterNum"));

			// two more fuel tanks cost 5 credits each
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap Airport/UICanvas/buttonTank RequestSub", "wait 1", "tap RequestSub Plus", "tap RequestSub Plus", "tap RequestSub RequestSub", "wait 1");
			game.AssertMessage(26);
			Assert.Equal(3, slot.fuel_tank);
			// Worked numbers: 100 − 2 × 5 = 90, so the two counters added before cost no credits.
			Assert.Equal(90, game.gl.Credit);
			Assert.Equal("3", game.Text("Airport/UICanvas/textTankNum"));
		}
	}

	[Fact]
	public void AMaintenanceDepotIsBuiltAndRemoved()
	{
		using (Game game = Hub()) {
			AtoServer.Slot slot = game.Server.Game.ByNickname("Ann").Slot(0, 0);
			game.Run("tap Airport/UICanvas/buttonMaintenance BuildSub", "wait 1");
			Assert.Equal("Maintenance Depot", game.Text("Airport/BuildSubVC(Clone)/BuildSub/textTitle"));
			// With no depot, Build constructs one for 10 credits, 100 to 90, and sets mnt_depot to
			// 1 on both sides.
			game.Run("tap BuildSub Build", "wait 1");
			game.AssertMessage(26);
			Assert.Equal(1, slot.mnt_depot);
			Assert.Equal(1, game.gl.UserAirport[0, 0].mnt_depot);
			Assert.Equal(90, game.gl.Credit);

			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap Airport/UICanvas/buttonMaintenance BuildSub", "wait 1");
			// Once a depot exists, the same Build button reads Remove and takes it away.
			Assert.Equal("Remove", game.Text("Airport/BuildSubVC(Clone)/BuildSub/buttonBuild/Text"));
			game.Run("tap BuildSub Build", "wait 1");
			Assert.Equal(0, slot.mnt_depot);
			// Credits stay at 90 after the removal, so taking the depot away returns nothing.
			Assert.Equal(90, game.gl.Credit);
		}
	}

	[Fact]
	public void AHotelIsBoughtAndSold()
	{
		using (Game game = Hub()) {
			AtoServer.User ann = game.Server.Game.ByNickname("Ann");
			// With no hotel, SetHotel first shows the price, message 30, and buys only on the OK.
			game.Run("tap Airport/UICanvas SubBusiness", "wait 1", "tap SubBusiness SetHotel");
			game.AssertMessage(30);
			Assert.Equal("Price $3,000K", game.gl.MessageAdd);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			game.AssertMessage(26);
			Assert.Equal(1, ann.Slot(0, 0).hotel);
			// 200,000K less the 3,000K price leaves 197,000K, and the hotel button now reads Sell.
			Assert.Equal(197000, game.gl.CompanyCash);
			Assert.Equal("Sell", game.Text("Airport/SubBusinessVC(Clone)/SubBusiness/buttonHotel/Text"));

			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap SubBusiness SetHotel");
			game.AssertMessage(105);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			Assert.Equal(0, ann.Slot(0, 0).hotel);
			// Selling, message 105 then the OK, brings cash to 199,700K: 2,700K back, 300K less
			// than was paid, and the server's Cash agrees.
			Assert.Equal(199700, game.gl.CompanyCash);
			Assert.Equal(199700, ann.Cash);
		}
	}

	[Fact]
	public void ACityIsPromoted()
	{
		using (Game game = Hub()) {
			game.Run("tap Airport/UICanvas Promotion", "wait 1");
			Assert.Equal("3,500K", game.Text("Airport/PromotionVC(Clone)/Promotion/buttonBasicPromotion/Text"));
			// The basic promotion asks for confirmation, and the OK sends it.
			game.Run("tap Promotion OnBasicPromotion", "tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			game.AssertMessage(26);
			Assert.Equal(1, game.Server.Game.ByNickname("Ann").Slot(0, 0).promotion);
			// 200,000K less 3,500K leaves 196,500K, and the one promotion card is spent, so
			// PromotionCard drops to 0.
			Assert.Equal(196500, game.gl.CompanyCash);
			Assert.Equal(0, game.gl.PromotionCard);

			// closing the box closes the promotion view; the city panel shows the promotion
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "wait 1");
			Assert.Null(game.Active("Airport/PromotionVC(Clone)"));
			Assert.NotNull(game.Active("Airport/UICanvas/_CityInfoManager/imagePromo"));
		}
	}

	[Fact]
	public void TheAirportListsOpenTheAirportTheyName()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			// the airport list: the airports where the company holds slots
			game.Run("tap GameMain/GameMainCanvas OnTouchButton 2", "wait 1");
			Assert.Equal("Caracas¹", game.Text("GameMain/AirportListVC(Clone)/AirportList/scrolling_layer/scroll_content_0/textCity"));
			Assert.Equal("Oranjestad¹", game.Text("GameMain/AirportListVC(Clone)/AirportList/scrolling_layer/scroll_content_2/textCity"));
			Assert.Equal("20", game.Text("GameMain/AirportListVC(Clone)/AirportList/scrolling_layer/scroll_content_2/textOwned"));
			// sorted by owned slots, Oranjestad comes first
			game.Run("tap GameMain/AirportListVC(Clone)/AirportList/buttonSorts[1] SortUnit");
			Assert.Equal("Oranjestad¹", game.Text("GameMain/AirportListVC(Clone)/AirportList/scrolling_layer/scroll_content_0/textCity"));
			game.Run("tap scroll_content_0 SelectUnit", "wait 1");
			Assert.Equal("Queen Beatrix International Airport(AUA)", game.Text("Airport/UICanvas/_AirportInfoManager/textAirportName"));

			// my airports: the airports the company owns, here the one it buys
			game.Run("tap Airport/UICanvas BuyAirport", "wait 1", "tap BuyAirport BuyAirport", "tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1",
				"tap Airport/UICanvas Back", "wait 1", "tap AirportList CloseAirportList", "tap GameMain/GameMainCanvas OnTouchButton 3", "wait 1");
			game.Run("tap GameMain/UserAirportListVC(Clone)/UserAirportList/buttonSorts[1] SortUnit");
			// Tapping sort button index 1 stores sort key 2.
			Assert.Equal(2, game.gl.UserAirportListSortBy);
			string row = "GameMain/UserAirportListVC(Clone)/UserAirportList/scrolling_layer/scroll_content_";
			int n = 0;
			while (game.Text(row + n + "/textCity") != "Oranjestad¹") n++;
			// The owned airport's row shows 300 total slots, and selecting it switches the client
			// to the airport view.
			Assert.Equal("300", game.Text(row + n + "/textTotalSlot"));
			game.Run("tap " + row + n + " SelectUnit", "wait 1");
			Assert.True(game.gl.IsAirportView);
			Assert.Equal("Queen Beatrix International Airport(AUA)", game.Text("Airport/UICanvas/_AirportInfoManager/textAirportName"));
		}
	}

	[Fact]
	public void RequestsTheServerOrTheCodeRefuseTakeTheirOwnBranch()
	{
		using (Game game = Hub()) {
			// another company takes the free slots while the request view is open: lack_of_slot brings the airport's used slots (box 97)
			game.Run("tap Airport/UICanvas Slot", "wait 1", "tap RequestSlots MaxSlot");
			// Between MaxSlot and RequestSlot, Bob's slots at Oranjestad are set straight on the
			// server to 280, so the size the client already chose no longer fits.
			game.Server.Game.Bob.Slot(0, 0, true).owned_slot = 280;
			game.Run("tap RequestSlots RequestSlot", "wait 1");
			game.AssertMessage(97);
			// The server's lack_of_slot answer carries the airport's used slots, 310 with Bob's
			// 280, which the client stores; request_slot stays 0.
			Assert.Equal(310, game.gl.AirportInfo[0, 0].used_slot);
			Assert.Equal(0, game.gl.UserAirport[0, 0].request_slot);

			// the one promotion card is spent: the server refuses a second promotion (box 15)
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap RequestSlots Close", "tap Airport/UICanvas Promotion", "wait 1", "tap Promotion OnBasicPromotion",
				"tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1", "tap MessageBoxVC(Clone)/Box/buttonMessage", "wait 1",
				"tap Airport/UICanvas Promotion", "wait 1", "tap Promotion OnBasicPromotion", "tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			game.AssertMessage(15);
			Assert.Equal("[no_promotion_card]", game.gl.MessageAdd);
			// Cash stays at the 196,500K left by the first promotion.
			Assert.Equal(196500, game.gl.CompanyCash);

			// a third request slot costs 50 credits, a fourth 100: more than the 50 left (box 58, the shop)
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap Promotion Close", "tap Airport/UICanvas Back", "wait 1",
				"tap GameMain/GameMainCanvas OnTouchSlotButton 2", "tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1", "tap GameMain/GameMainCanvas OnTouchSlotButton 3");
			Assert.Equal("100", game.gl.MessageAdd);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			// The fourth costs more than the 50 credits left, so the OK leads to box 58 and
			// RequestSlotMax stays 3 on the server.
			game.AssertMessage(58);
			Assert.Equal(50, game.gl.Credit);
			Assert.Equal(3, game.Server.Game.ByNickname("Ann").RequestSlotMax);
		}
	}
}
