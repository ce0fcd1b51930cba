/// <summary>
/// Holder of the box types as Rank names them (passed to NetworkObject's typed showMessageBox).
/// </summary>
public static class MainProcess {
	public enum MessageType {
		BASIC = (int)MessageBoxWindow.BUTTON_TYPE.NOTICE,
		ERROR = (int)MessageBoxWindow.BUTTON_TYPE.OK
	};
}
