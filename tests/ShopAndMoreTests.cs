/*
 * Each test builds a Game harness, drives it with script steps such as taps on a view's method,
 * timed waits, pause, resume and the back key, then checks shown texts, the client state in
 * game.gl, the fake server's player records and the calls logged by the AndroidDevice fake. Every
 * Game sits in a using block, so it is disposed before the next one starts. Some tests open two
 * Games in turn, so that state left by the first start can be read by the second. Static fakes
 * such as AndroidDevice.StorePays and Clipboard are set just before the step that reads them.
 */
using UnityEngine;
using Xunit;

// The shop, help and the common views, the ads, the landing simulator, the platform bridges.
public class ShopAndMoreTests
{
	[Fact]
	public void TheShopExchangesCreditsForCashAndSellsPromotionCards()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			// The one-second wait lets the shop view open before its texts are read.
			game.Run("tap MoneyVC OnTouchCredit", "wait 1");
			Assert.Equal("You can exchange up to 100 credits.", game.Text("InAppVC/textMaxChangeCredit"));
			Assert.Equal("$1.99", game.Text("InAppVC/textCost[1]"));

			// One plus tap and an exchange leave the client at 98 credits and 200200 company cash.
			// The message box must be dismissed before the next tap can reach the shop.
			game.Run("tap InAppVC plusCredit", "tap InAppVC OnExchange", "wait 1");
			game.AssertMessage(66);
			Assert.Equal(98, game.gl.Credit);
			Assert.Equal(200200, game.gl.CompanyCash);
			// The card purchase asks first (185), then reports 26. The card count goes from its
			// starting 1 to 2, and the server's record of Ann falls from the client's 98 to 88
			// credits.
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap InAppVC OnPlusCard", "tap InAppVC OnBuyPromotionCard");
			game.AssertMessage(185);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			game.AssertMessage(26);
			Assert.Equal(2, game.gl.PromotionCard);
			Assert.Equal(88, game.Server.Game.ByNickname("Ann").Credit);
		}
	}

	[Fact]
	public void TheStoreAnswersUnpaidAndShortCreditsSendTheShopperToTheCreditsTab()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			// Only the server's record is cut to 5 credits.
			game.Server.Game.ByNickname("Ann").Credit = 5;
			game.Run("tap MoneyVC OnTouchCredit", "wait 1", "tap InAppVC OnTabFrame 2", "tap InAppVC OnBuyCredit 0");
			game.AssertMessage(84);
			// After the refusal the first buy button stays usable, so the shopper can try again.
			Assert.True(game.Active("InAppVC/buttonBuys[0]").GetComponent<UnityEngine.UI.Button>().interactable);

			// a purchase the store reports paid is still not verified by the server: three retries, then 85
			AndroidDevice.StorePays = true;
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap InAppVC OnBuyCredit 1", "wait 2");
			game.AssertMessage(85);
			// The balance is still 5, so nothing was granted for the unverified payment.
			Assert.Equal(5, game.gl.Credit);

			// With 5 credits the card purchase ends in 58. Confirming switches to frame 0, hides
			// frame 2 and leaves the card count at 1.
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap InAppVC OnPlusCard", "tap InAppVC OnBuyPromotionCard");
			game.AssertMessage(58);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk");
			Assert.NotNull(game.Active("InAppVC/frameInApp[0]"));
			Assert.Null(game.Active("InAppVC/frameInApp[2]"));
			Assert.Equal(1, game.gl.PromotionCard);
		}
	}

	[Fact]
	public void TheLandingSimulatorOpensFromGameMainForOneOfTheRemainingTries()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			// The button label shows the remaining tries. One confirmed opening spends one try on
			// both client and server, 3 to 2.
			Assert.Equal("3", game.Text("GameMain/GameMainCanvas/landing_simulation_button_text"));
			game.Run("tap GameMain/GameMainCanvas OnTouchLandingSimulation");
			game.AssertMessage(204);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			Assert.Equal("LandingSimulator", Application.loadedLevelName);
			Assert.Equal(2, game.gl.User.landing_trial);
			Assert.Equal(2, game.Server.Game.ByNickname("Ann").LandingTrial);

			// the gear comes down as the plane is flown in
			game.Run("tap Aeroplane UpDownLandingGear True", "wait 7");
			// The seven-second wait gives the flight time to run before the gear state is read.
			Assert.True(game.Active("Aeroplane").GetComponent<LandingSimulation.Vehicles.Aeroplane.AeroplaneController>().LandingGearState);
		}
	}

	[Fact]
	public void TheLandingSimulatorOpensFromTheTitleAndTheServerRefusesItWithoutTries()
	{
		using (Game game = new Game()) {
			// The title path needs no login.
			game.Run("tap TitleVC OnTouchLandingSimulation", "wait 1");
			Assert.Equal("LandingSimulator", Application.loadedLevelName);
			Assert.Equal(255, game.gl.CompanyPlaneColor[0, 7, 2]);
		}
		using (Game game = new Game()) {
			game.Play("Ann");
			// With zero tries on the server, the same taps end in message 15 with the
			// "[no_landing_trial]" tag, and the scene stays GameMain.
			game.Server.Game.ByNickname("Ann").LandingTrial = 0;
			game.Run("tap GameMain/GameMainCanvas OnTouchLandingSimulation", "tap MessageBoxVC(Clone)/Box/buttonOk", "wait 1");
			game.AssertMessage(15);
			Assert.Equal("[no_landing_trial]", game.gl.MessageAdd);
			Assert.Equal("GameMain", Application.loadedLevelName);
		}
	}

	[Fact]
	public void TheAdServersGamesAreCachedAndShownAtTheNextStart()
	{
		using (Game game = new Game()) {
			// Two seconds let the ad lists arrive: three entries in list 0, two in list 1, and a
			// sprite can be built from the cached banner5.png.
			game.Run("wait 2");
			Assert.Equal(3, SceneLoader.ad_mgr.GetADList(0).Count);
			Assert.Equal(2, SceneLoader.ad_mgr.GetADList(1).Count);
			Assert.NotNull(SceneLoader.ad_mgr.CreateSprite("banner5.png"));
		}
		// the next start shows "more games" with its NEW mark; this draw of the 1-in-4 chance shows a banner too
		using (Game game = new Game("TestDelete=5\n")) {
			// Seeding Unity's random generator before the first wait makes the banner draw repeat
			// from run to run.
			UnityEngine.Random.InitState(1);
			game.Run("wait 1");
			Assert.NotNull(game.Active("TitleVC/ButtonMoreGame/ImageNewMark"));
			game.Run("tap TitleVC/ButtonMoreGame OnMoreGame", "tap TitleVC/ButtonBanner PlayNow");
			Assert.NotNull(game.Active("MoreGamesVC(Clone)"));
			// The pattern accepts either of two package ids, so the test does not pin which game
			// the banner plays.
			Assert.Matches("^javaLinkPlayStore com.sysatec.game[45]$", AndroidDevice.Calls[AndroidDevice.Calls.Count - 1]);
		}
	}

	[Fact]
	public void ThePhoneOpensLinksAndPostsNotificationsWhileTheGameIsInTheBackground()
	{
		using (Game game = new Game()) {
			game.Run("tap TitleVC OnTwitter");
			Assert.Contains("javaOpenURL http://www.twitter.com/taldetro", AndroidDevice.Calls);
			game.Play("Ann");
			game.Run("tap GameMain/Earth TouchCitySymbol 0", "tap GameMain/Earth OnTouchAirport 0", "wait 1", "tap Airport/UICanvas Slot", "wait 1",
				"tap RequestSlots MaxSlot", "tap RequestSlots RequestSlot", "wait 1", "tap MessageBoxVC(Clone)/Box/buttonMessage");
			// Clearing the log leaves only the calls made by the pause.
			AndroidDevice.Calls.Clear();
			game.Run("pause");
			// The calls are joined because Contains on the list would need a whole entry to match,
			// while here only a prefix of the second text is known.
			Assert.Contains("javaPostNotification Your slot request at Queen Beatrix International Airport, Oranjestad is complete. 1", string.Join("\n", AndroidDevice.Calls));
			Assert.Contains("javaPostNotification A new turn has started. ", string.Join("\n", AndroidDevice.Calls));

			// back in the game: the notifications are cancelled, the clipboard is read back, the clock asks the server again
			AndroidDevice.Clipboard = "copied elsewhere";
			game.Run("resume");
			// The cancel is second to last, so resume makes one more bridge call after it.
			Assert.Equal("javaCancelNotification", AndroidDevice.Calls[AndroidDevice.Calls.Count - 2]);
			Assert.Equal("copied elsewhere", ClipboardManager._clipboard);
			// The flag is set on resume and is cleared again within the two-second wait.
			Assert.True(game.gl.IsBackToForeground);
			game.Run("wait 2");
			Assert.False(game.gl.IsBackToForeground);
		}
	}

	[Fact]
	public void NotificationsFollowTheSettingsAndOnlyGameMainPostsThem()
	{
		using (Game game = new Game("PUSH_TURNOVER=0\nPUSH_AIRPLANE=0\n")) {
			// The log is never cleared, so the final check covers the pause before login as well
			// as the one in GameMain.
			game.Run("pause", "resume");
			game.Play("Ann");
			game.Run("pause");
			Assert.DoesNotContain(AndroidDevice.Calls, c => c.StartsWith("javaPostNotification"));
		}
	}

	[Fact]
	public void HelpQuitToastLoadingAndTheManualOpenAndClose()
	{
		using (Game game = new Game()) {
			// the manual from the title, in the web view
			game.Run("tap TitleVC OnTips");
			Assert.Equal("file:///android_asset/ato_manual_en.html", game.Active("WebViewVC(Clone)").GetComponent<UniWebView>().url);
			Assert.True(game.Active("WebViewVC(Clone)").GetComponent<UniWebView>().isShown);
			game.Run("tap WebViewVC(Clone) OnTouchBack");
			Assert.Null(game.Active("WebViewVC(Clone)"));

			// a view that already carries its web view shows the page too
			Resources.Load<GameObject>("Prefabs/Misc/WebViewVC").AddComponent<UniWebView>();
			game.Run("tap TitleVC OnTips");
			Assert.True(game.Active("WebViewVC(Clone)").GetComponent<UniWebView>().isShown);
			game.Run("tap WebViewVC(Clone) OnTouchBack");

			// the loading view follows the company's load steps
			game.Run("tap TitleVC OnTouchLogin 0", "wait 1", "tap TitleVC RegisterNickname Ann", "wait 0.1");
			Assert.NotNull(game.Active("LoadingVC(Clone)/imageLoadingFrame"));
			game.Run("wait 3", "tap TutorialVC(Clone) Skip", "tap MessageBoxVC(Clone)/Box/buttonOk", "wait 2", "tap TurnOverVC(Clone) OnTouchDestroy");
			Assert.Null(game.Active("LoadingVC(Clone)"));

			// a long press on a message copies it to the phone's clipboard, with a toast that fades away
			game.Run("tap MoneyVC OnTouchButton 3", "wait 1", "tap GameMain/MessageVC(Clone)/rcv_message_view/rcv_message_scrollLayer/rcv_message_0/Text_message", "tap MessageVC(Clone) OnCopyMessage");
			Assert.StartsWith("Welcome, Ann!", AndroidDevice.Clipboard);
			Assert.Equal("Message copied.", game.Text("ToastBoxVC(Clone)/toastMessage"));
			// The two-second wait outlasts the toast.
			game.Run("wait 2", "tap MessageVC(Clone) OnTouchClose");
			Assert.Null(game.Active("ToastBoxVC(Clone)"));

			// help of the airport view
			game.Run("tap GameMain/Earth TouchCitySymbol 0", "tap GameMain/Earth OnTouchAirport 0", "wait 1", "tap Airport/UICanvas/_AirportInfoManager Help", "wait 0.1");
			Assert.Equal("Help", game.Text("HelpVC(Clone)/textTitle"));
			Assert.StartsWith("Airport: rent slots", game.Text("HelpVC(Clone)/textContents"));
			game.Run("tap HelpVC(Clone) Close");
			Assert.Null(game.Active("HelpVC(Clone)"));
			// Closing help also clears the airport sub-view flag.
			Assert.False(game.gl.IsAirportSubView);

			// the back key asks before quitting; a second press closes the dialog
			game.Run("back");
			Assert.Equal("Cancel", game.Text("QuitVC(Clone)/textCancel"));
			game.Run("back");
			Assert.Null(game.Active("QuitVC(Clone)"));
			// A third back press reopens the dialog, and its quit button sets Host.QuitRequested.
			game.Run("back", "tap QuitVC(Clone) OnTouchQuit");
			Assert.True(Host.QuitRequested);
		}
	}
}
