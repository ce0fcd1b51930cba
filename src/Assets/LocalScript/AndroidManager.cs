/*
 * Caches the Java activity that the Unity Android player exposes, so other scripts can call Java
 * methods through the static curActivity property. Awake fills the cache, and the getter fetches
 * it again whenever it is still null.
 */
using UnityEngine;

public class AndroidManager : MonoBehaviour
{
	static AndroidJavaObject _curActivity;

	/// <summary>
	/// Filled lazily by Instance from the scene; Awake does not set it.
	/// </summary>
	static AndroidManager _instance = null;

	void Awake()
	{
		AndroidJNI.AttachCurrentThread();
		AndroidJNIHelper.debug = true;
		
		AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");		
		_curActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
	}
	
	public static AndroidManager Instance
	{
		get
		{
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(AndroidManager)) as AndroidManager;
			}
			return _instance;
		}
	}

	public static AndroidJavaObject curActivity
	{
		get {
			if (_curActivity == null) { // re-assign current activity an Android singleton
				AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");		
				_curActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			}
			return _curActivity;
		}
		set {
			_curActivity = value;
		}
	}
}
