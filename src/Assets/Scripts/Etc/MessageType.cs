/// <summary>
/// Box types, as the alliance screens name them (passed to NetworkObject's typed showMessageBox).
/// </summary>
public enum MessageType {
	NOTICE = (int)MessageBoxWindow.BUTTON_TYPE.NOTICE,
	NORMAL = (int)MessageBoxWindow.BUTTON_TYPE.OK,
	CONFIRM = (int)MessageBoxWindow.BUTTON_TYPE.YES_NO
};
