using Xunit;

// From the title into the game and back, through the scenes and the server stand-in.
public class StartTests
{
	[Fact]
	public void TitleShowsRegisterForANewPlayerAndPlayForASavedOne()
	{
		using (Game game = new Game()) {
			Assert.Equal("Register", game.Text("TitleVC/textPlay"));
			Assert.Equal("Pre-game", game.Text("TitleVC/textPreGame"));
			Assert.False(game.Active("TitleVC/buttonMail").GetComponent<UnityEngine.UI.Button>().interactable);
		}
		// a player saved on this device: the pre-game channel is asked for, and the stand-in has none
		using (Game game = new Game("CHECK_USER_ID=AT00000001\nCHECK_USER_PW=abcdefghij\nSAVE_CH=1\n")) {
			game.Run("wait 1");
			Assert.Equal("Play", game.Text("TitleVC/textPlay"));
			Assert.Null(game.Active("TitleVC/buttonPreGame"));
		}
	}

	[Fact]
	public void RegisteringANicknameLogsInAndLoadsTheCompany()
	{
		using (Game game = new Game()) {
			game.Run("tap TitleVC OnTouchLogin 0", "wait 1");
			Assert.NotNull(game.Active("RegisterNicknameVC(Clone)"));

			// An empty nickname is refused before any account is saved.
			game.Run("tap TitleVC RegisterNickname", "wait 1");
			game.AssertMessage(15);
			Assert.Equal("[empty_nickname]", game.gl.MessageAdd);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap TitleVC RegisterNickname Ann", "wait 3");

			// The ID saved on the device after registering is always 10 characters long.
			Assert.Equal(10, UnityEngine.PlayerPrefs.GetString("CHECK_USER_ID").Length);
			Assert.Equal("GameMain", UnityEngine.Application.loadedLevelName);
			// On failure the host's errors are printed, since a wrong name usually means the
			// company failed to load.
			Assert.True(game.Text("MoneyVC/user_name") == "Ann Air", string.Join("\n", UnityEngine.Host.Errors));
			Assert.Equal("200,000K", game.Text("MoneyVC/cash"));
			// The first turn is shown as month 1 of 1960.
			Assert.Equal("1960.1", game.Text("MoneyVC/date"));
		}
		// a phone whose locale writes a decimal comma reads the data files' and the server's dotted decimals alike
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try {
			using (Game game = new Game()) {
				game.Register("Ann");
				// These values are read from dotted decimals, which the German culture would
				// otherwise misread.
				Assert.Equal(-1.221996f, game.gl.City[0].location[0]);
				Assert.Equal(0.82f, game.gl.PlaneInfo[1].speed);
				Assert.Equal(0.82f, game.gl.Plane[0, 2].speed);
			}
		} finally {
			// The culture belongs to the thread, so it is restored even when an assert fails, or
			// it would leak into later tests.
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ATakenNicknameIsRefusedWithItsOwnMessage()
	{
		using (Game game = new Game()) {
			// "Ann" is registered on the server first, so the title's registration of the same
			// name is refused.
			game.Server.Handle("initial_set/register_user", "abcdefghij` Ann` 1");
			game.Run("tap TitleVC OnTouchLogin 0", "wait 1", "tap TitleVC RegisterNickname Ann", "wait 1");
			game.AssertMessage(10);
			// Nothing is saved on the device when registration fails.
			Assert.Equal("", UnityEngine.PlayerPrefs.GetString("CHECK_USER_ID"));
		}
	}

	[Fact]
	public void ANewPlayerEntersGameMainWithTheAirportSceneAndTheTutorial()
	{
		using (Game game = new Game()) {
			game.Register("Ann");
			Assert.NotNull(SceneLoader.GameMainScene);
			Assert.NotNull(SceneLoader.AirportScene);
			Assert.Equal("Your main hub is Oranjestad. Let's open a route from Oranjestad.", game.Text("TutorialVC(Clone)/textMessage"));

			// skipping the tutorial ends it on the server; the turn-over splash follows
			game.Run("tap TutorialVC(Clone) Skip", "tap MessageBoxVC(Clone)/Box/buttonOk", "wait 2");
			Assert.Equal(1, game.Server.Game.ByNickname("Ann").TutorialDone);
			Assert.False(game.gl.TutorialOn);
			Assert.NotNull(game.Active("TurnOverVC(Clone)"));
		}
	}

	[Fact]
	public void TheClockCompletesASlotRequestAndFollowsTheServerIntoTheNextTurn()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			game.Run("tap GameMain/Earth TouchCitySymbol 0", "tap GameMain/Earth OnTouchAirport 0", "wait 1", "tap Airport/UICanvas Slot", "wait 1",
				"tap RequestSlots MaxSlot", "tap RequestSlots RequestSlot", "wait 1", "tap MessageBoxVC(Clone)/Box/buttonMessage");
			Assert.Equal(20, game.gl.UserAirport[0, 0].request_slot);

			// half an hour on: the request is done (airport/request_slot_done) and the slots are owned
			game.Run("wait 1900");
			game.AssertMessage(56);
			Assert.Equal(40, game.gl.UserAirport[0, 0].owned_slot);
			Assert.Equal(0, game.gl.SlotRequestTime[0]);

			// the server's hour passes: the mail check brings its time, the turn number follows, the company is loaded again
			AtoServer.Game.Ahead = System.TimeSpan.FromHours(1);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "wait 240");
			Assert.Equal(1, game.gl.TurnNum);
			// Turn 1 is shown as month 2 of 1960.
			Assert.Equal("1960.2", game.Text("MoneyVC/date"));
			Assert.NotNull(game.Active("TurnOverVC(Clone)"));
		}
	}

	[Fact]
	public void LeavingTheChannelRemovesTheCompanyAndReturnsToTheTitle()
	{
		using (Game game = new Game()) {
			game.Play("Ann");

			game.Run("tap GameMain/GameMainCanvas OnTouchWithdrawChannelForEnding");
			// The first message asks for confirmation; the second reports the result.
			game.AssertMessage(22);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			game.AssertMessage(23);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "wait 1");

			Assert.False(game.Server.Game.ByNickname("Ann").InChannel);
			Assert.Equal("Title", UnityEngine.Application.loadedLevelName);
			// After leaving, the title treats the device as a new player again.
			Assert.Equal("Register", game.Text("TitleVC/textPlay"));
			Assert.Null(game.Active("MessageBoxVC(Clone)"));
		}
	}

	[Fact]
	public void DeveloperLoginIsRefused()
	{
		using (Game game = new Game()) {
			game.Run("tap TitleVC OnLoginDev", "wait 1");
			game.AssertMessage(15);
			Assert.Equal("[login_dev_refused]", game.gl.MessageAdd);
			Assert.Equal("Title", UnityEngine.Application.loadedLevelName);
		}
	}

	[Fact]
	public void ErrorRepliesTakeTheCodesOwnBranch()
	{
		// the account is gone from the server while playing: userinfo_mismatch logs out with message 196
		using (Game game = new Game()) {
			game.Register("Ann");
			// Removing every user makes the server's next periodic reply a userinfo mismatch.
			game.Server.Game.Users.Clear();
			game.Run("wait 125");
			Assert.Equal("Title", UnityEngine.Application.loadedLevelName);
			game.AssertMessage(196);
			Assert.Contains("another device", game.Text("MessageBoxVC(Clone)/Box/textMessage"));
		}
		// no server: the request's error shows message 69 with the error
		using (Game game = new Game()) {
			game.Server.Stop();
			game.Run("tap TitleVC OnLoginDev", "wait 1");
			game.AssertMessage(69);
			// The request's error is added in brackets, as the other error details are.
			Assert.StartsWith("[", game.gl.MessageAdd);
		}
	}
}
