/// <summary>
/// Box types, as SubBusinessManager and UpgradeAirportManager name them.
/// </summary>
public enum Anim {
	MESSAGE_OK = (int)MessageBoxWindow.BUTTON_TYPE.OK,
	MESSAGE_YN = (int)MessageBoxWindow.BUTTON_TYPE.YES_NO
};
