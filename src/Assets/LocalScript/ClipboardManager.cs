/*
 * Keeps a static copy of the clipboard text: each call asks the Java activity to fetch the
 * clipboard, and the getter returns _clipboard, which changes only when unitySetClipboard is
 * called.
 */
using UnityEngine;

public class ClipboardManager : MonoBehaviour
{
	public static string _clipboard = null;
	
	void Start()
	{
		updateClipboard();
	}
	
	public static void updateClipboard()
	{
		AndroidManager.curActivity.Call("javaGetClipboard");
	}
	
	public static string clipboard
	{
		get {
			AndroidManager.curActivity.Call("javaGetClipboard");
			return _clipboard;
		}
		set {
			AndroidManager.curActivity.Call("javaSetClipboard", value);
			AndroidManager.curActivity.Call("javaGetClipboard");
		}
	}
	
	public void unitySetClipboard(string str)
	{
		_clipboard = str;
	}
}
