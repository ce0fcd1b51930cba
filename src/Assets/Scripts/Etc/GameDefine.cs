/// <summary>
/// Company index of Global's two-element arrays (CompanyName, UserIDNum, ...): 0 own company, 1 the one viewed.
/// </summary>
public static class GameDefine {
	public enum ePlaneOwnerType {
		USER = (int)GameData.COMPANY_IDX.MINE,
		AI = (int)GameData.COMPANY_IDX.COMPETITOR
	};
}
