using Xunit;

// J13-J18: the airport's slot requests, facilities, city businesses, promotion and the airport lists.
public class AirportFacilityTests
{
	// the globe, then the airport view of Oranjestad (the new player's hub)
	static Game Hub()
	{
		Game game = new Game();
		game.Play("Ann");
		game.Run("tap GameMain/Earth TouchCitySymbol 0", "tap GameMain/Earth OnTouchAirport 0", "wait 1");
		return game;
	}

	[Fact]
	public void SlotRequestsGoExpressAreCancelledAndTheRequestSlotsExpand()
	{
		using (Game game = Hub()) {
			AtoServer.Slot slot = game.Server.Game.ByNickname("Ann").Slot(0, 0);

			// express: 20 slots cost 10 credits and are granted a second later
			game.Run("tap Airport/UICanvas Slot", "wait 1", "tap RequestSlots MaxSlot", "tap RequestSlots UrgentRequestSlot");
			game.AssertMessage(77);
			Assert.Equal("10", game.gl.MessageAdd);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 3");
			game.AssertMessage(56);
			Assert.Equal(90, game.gl.Credit);
			Assert.Equal(40, game.gl.UserAirport[0, 0].owned_slot);
			Assert.Equal(40, slot.owned_slot);

			// a pending request's button cancels it
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap Airport/UICanvas Slot", "wait 1", "tap RequestSlots MaxSlot", "tap RequestSlots RequestSlot", "wait 1",
				"tap MessageBoxVC(Clone)/Box/buttonMessage", "tap Airport/UICanvas Slot", "wait 1");
			Assert.Equal("Cancel", game.Text("Airport/RequestSlotsVC(Clone)/RequestSlots/buttonRequest/Text"));
			game.Run("tap RequestSlots RequestSlot", "wait 1");
			game.AssertMessage(26);
			Assert.Equal(0, game.gl.UserAirport[0, 0].request_slot);
			Assert.Equal(0, slot.slot_request_time);

			// on the globe's side bar: a request goes express, and a third request slot is bought
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap Airport/UICanvas Slot", "wait 1", "tap RequestSlots MaxSlot", "tap RequestSlots RequestSlot", "wait 1",
				"tap MessageBoxVC(Clone)/Box/buttonMessage", "tap Airport/UICanvas Back", "wait 1");
			Assert.Equal("AUA", game.Text("GameMain/GameMainCanvas/slot_code[0]"));
			game.Run("tap GameMain/GameMainCanvas OnTouchSlotUrgent 0", "tap MessageBoxVC(Clone)/Box/buttonOk", "wait 3");
			game.AssertMessage(56);
			Assert.Equal(80, game.gl.Credit);
			Assert.Equal(57, slot.owned_slot);

			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap GameMain/GameMainCanvas OnTouchSlotButton 2");
			game.AssertMessage(171);
			Assert.Equal("50", game.gl.MessageAdd);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			Assert.Equal(3, game.gl.User.request_slot_max);
			Assert.Equal(30, game.gl.Credit);
			Assert.Equal(3, game.Server.Game.ByNickname("Ann").RequestSlotMax);
		}
	}
}
