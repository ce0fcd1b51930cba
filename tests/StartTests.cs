using Xunit;

// J1-J6: from the title into the game and back, through the scenes and the server stand-in.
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

			game.Run("tap TitleVC RegisterNickname", "wait 1");
			game.AssertMessage(15);
			Assert.Equal("[empty_nickname]", game.gl.MessageAdd);
			game.Run("tap MessageBoxVC(Clone)/Box/buttonMessage", "tap TitleVC RegisterNickname Ann", "wait 3");

			Assert.Equal(10, UnityEngine.PlayerPrefs.GetString("CHECK_USER_ID").Length);
			Assert.Equal("GameMain", UnityEngine.Application.loadedLevelName);
			Assert.True(game.Text("MoneyVC/user_name") == "Ann Air", string.Join("\n", UnityEngine.Host.Errors));
			Assert.Equal("200,000K", game.Text("MoneyVC/cash"));
			Assert.Equal("1960.1", game.Text("MoneyVC/date"));
		}
	}

	[Fact]
	public void ATakenNicknameIsRefusedWithItsOwnMessage()
	{
		using (Game game = new Game()) {
			game.Server.Handle("initial_set/register_user", "abcdefghij` Ann` 1");
			game.Run("tap TitleVC OnTouchLogin 0", "wait 1", "tap TitleVC RegisterNickname Ann", "wait 1");
			game.AssertMessage(10);
			Assert.Equal("", UnityEngine.PlayerPrefs.GetString("CHECK_USER_ID"));
		}
	}
}
