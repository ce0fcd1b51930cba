/// <summary>
/// The message box (its view is MessageMgr). BUTTON_TYPE is the box type that MessageMgr lays out
/// (gl.MessageGroup): 1 notice, 2 one OK button, 3 yes/no. The other spellings of the box type
/// (Anim, MESSAGE_BOX, MessageType, MainProcess.MessageType) take their values from it.
/// </summary>
public static class MessageBoxWindow {
	public enum BUTTON_TYPE {
		NOTICE = 1,
		OK = 2,
		YES_NO = 3
	};
}
