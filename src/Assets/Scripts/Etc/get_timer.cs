/// <summary>
/// Countdown texts from a number of seconds.
/// </summary>
public static class get_timer {
	/// <summary>"h:mm:ss", or "m:ss" under an hour.</summary>
	public static string getRemainTimer(int seconds) {
		if(seconds < 0) seconds = 0;
		int hours = seconds / 3600;
		int minutes = seconds / 60 % 60;
		int secs = seconds % 60;
		if(hours > 0) {
			return string.Format("{0}:{1:00}:{2:00}", hours, minutes, secs);
		}
		return string.Format("{0}:{1:00}", minutes, secs);
	}

	/// <summary>"m:ss" (minutes not wrapped at the hour); "0:00" when the time is up.</summary>
	public static string getTurnOverTimer(int seconds) {
		if(seconds < 0) seconds = 0;
		return string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
	}
}
