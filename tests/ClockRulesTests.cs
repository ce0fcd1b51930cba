using Etc.Classes.Date;
using Xunit;

// The game clock's turns as a player sees them, and the rules the clock and the top bar rest on: calendar arithmetic on yyyymmddhhmmss times and the countdown texts.
public class ClockRulesTests
{
	[Fact]
	public void TimesCrossDaysMonthsYearsAndLeapDays()
	{
		Assert.Equal(20150101000000, DateFunc.getTimeSince(20141231235959, 1));
		// 2016 is a leap year, so 29 February plus 120 s crosses into March.
		Assert.Equal(20160301000130, DateFunc.getTimeSince(20160229235930, 120));
		Assert.Equal(2 * 86400, DateFunc.getTimeInterval(20160228000000, 20160301000000));
		// In a common year the same dates are one day apart, against two in 2016.
		Assert.Equal(86400, DateFunc.getTimeInterval(20150228000000, 20150301000000));
		// A time before the start gives a negative interval, here -1 s.
		Assert.Equal(-1, DateFunc.getTimeInterval(20150101000000, 20141231235959));
	}

	[Fact]
	public void AShortTurnEndsInATurnOverWithTheNextTurn()
	{
		using (Game game = new Game()) {
			// the server's --turn-seconds 60: a minute on, the clock asks for the turn and shows the turn-over of 1960.2;
			// the mail check (every 120 s) sets the clock back to the server's, so the wait spans two of them
			game.Server.Game.SetTurns("--turn-seconds", "60");
			game.Play("Ann");
			AtoServer.Game.Ahead = System.TimeSpan.FromSeconds(60);
			game.Run("wait 240");
			Assert.Equal(1, game.gl.TurnNum);
			Assert.Equal("2", game.Text("TurnOverVC(Clone)/text_date[1]"));
		}
	}

	[Fact]
	public void CountdownsReadMinutesAndSecondsAndStopAtZero()
	{
		// MainButtonManager compares the turn-over countdown with "0:00"
		Assert.Equal("0:00", get_timer.getTurnOverTimer(0));
		// Negative seconds show as zero as well.
		Assert.Equal("0:00", get_timer.getTurnOverTimer(-5));
		// The turn-over countdown keeps minutes past 60: 3725 s reads 62:05.
		Assert.Equal("62:05", get_timer.getTurnOverTimer(3725));
		Assert.Equal("29:59", get_timer.getRemainTimer(1799));
		// The remaining timer adds hours only from one hour on: 3725 s reads 1:02:05.
		Assert.Equal("1:02:05", get_timer.getRemainTimer(3725));
	}

	[Fact]
	public void AmountsAreGroupedAndLargeOnesShortened()
	{
		Assert.Equal("1,234,567", Currency.currency(1234567));
		Assert.Equal("-950", Currency.currency(-950));
		Assert.Equal("123,456K", Currency.currencyL(123456));
		// Divided by 1000 with one decimal, truncated: 1,234.567 reads 1,234.5.
		Assert.Equal("1,234.5M", Currency.currencyL(1234567));
		Assert.Equal("2,000.0B", Currency.currencyL(2000000000));
	}
}
