/// <summary>
/// Language groups compared with gl.Language (0 en, 1 ko, 2 es, 3 de, 4 zh-Hant, 5 ja, 6 zh-Hans, 7 ru).
/// Every user applies the "ASCII font size" rule, which the other screens write as Language == 0 || 2 || 3;
/// so these names stand for the slots 0, 2 and 3 whatever language they name.
/// </summary>
public static class Language {
	public const int ENGLISH = 0;
	public const int SPAIN = 2;
	public const int PORTUGAL = 3;

	public const int eko = 0;
	public const int jpn = 2;
	public const int chn = 3;
}
