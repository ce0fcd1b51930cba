/// <summary>
/// Box types, as WebViewVC and Tutorial name them.
/// </summary>
public enum MESSAGE_BOX {
	OK = (int)MessageBoxWindow.BUTTON_TYPE.OK,
	OK_CANCEL = (int)MessageBoxWindow.BUTTON_TYPE.YES_NO
};
