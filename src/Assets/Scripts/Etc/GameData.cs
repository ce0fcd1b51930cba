public static class GameData {
	/// <summary>gl.CompanyIndex: 0 own company, 1 the competitor viewed.</summary>
	public enum COMPANY_IDX {
		MINE = 0,
		COMPETITOR = 1
	};

	/// <summary>
	/// gl.LogoutReason. GameManager.logOut shows a box for 0, 1, 2 and 5; MoneyVC uses 3 for a user logout.
	/// MSG_CLOSE (logout after the message box was closed) shows none; REMOVE_CHANNEL is also a box tag, so not 0.
	/// </summary>
	public enum LOGOUT_REASON {
		MSG_CLOSE = 3,
		REMOVE_CHANNEL = 4
	};
}
