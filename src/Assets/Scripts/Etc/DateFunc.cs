using System;

namespace Etc.Classes.Date {
	/// <summary>
	/// Calendar arithmetic on the game's time values: longs written as yyyymmddhhmmss (e.g. 20150301235959).
	/// </summary>
	public static class DateFunc {
		/// <summary>The time that lies the given number of seconds after time.</summary>
		public static long getTimeSince(long time, int seconds) {
			return toLong(toDateTime(time).AddSeconds(seconds));
		}

		/// <summary>The seconds from "from" to "to" (negative when "to" is earlier).</summary>
		public static long getTimeInterval(long from, long to) {
			return (long)(toDateTime(to) - toDateTime(from)).TotalSeconds;
		}

		static DateTime toDateTime(long time) {
			int second = (int)(time % 100);
			int minute = (int)(time / 100 % 100);
			int hour = (int)(time / 10000 % 100);
			int day = (int)(time / 1000000 % 100);
			int month = (int)(time / 100000000 % 100);
			int year = (int)(time / 10000000000L);
			if(year < 1) year = 1;
			if(year > 9998) year = 9998;
			if(month < 1) month = 1;
			if(day < 1) day = 1;
			return new DateTime(year, 1, 1).AddMonths(month - 1).AddDays(day - 1).AddHours(hour).AddMinutes(minute).AddSeconds(second);
		}

		static long toLong(DateTime date) {
			return date.Year * 10000000000L + date.Month * 100000000L + date.Day * 1000000L
				+ date.Hour * 10000L + date.Minute * 100L + date.Second;
		}
	}
}
