using System.Globalization;

/// <summary>
/// Number texts for the screens.
/// </summary>
public static class Currency {
	/// <summary>The number with thousands separators, e.g. 1234567 -> "1,234,567".</summary>
	public static string currency(long value) {
		return value.ToString("#,0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A money amount given in thousands of dollars (the unit of cash, values, costs), with its unit:
	/// "950K", "123,456K"; from a billion dollars on in millions "1,234.5M"; from a trillion on "1,234.5B".
	/// The callers add no "K" (unlike with currency) and only a "$" in front.
	/// </summary>
	public static string currencyL(long value) {
		long abs = value < 0 ? -value : value;
		if(abs < 1000000L) {
			return value.ToString("#,0", CultureInfo.InvariantCulture) + "K";
		}
		if(abs < 1000000000L) {
			return shorten(value, 1000L) + "M";
		}
		return shorten(value, 1000000L) + "B";
	}

	// value / unit with one decimal, cut towards zero (a shown amount never exceeds the real one).
	static string shorten(long value, long unit) {
		long tenths = value / (unit / 10);
		return (tenths / 10).ToString("#,0", CultureInfo.InvariantCulture) + "." + ((tenths < 0 ? -tenths : tenths) % 10);
	}
}
