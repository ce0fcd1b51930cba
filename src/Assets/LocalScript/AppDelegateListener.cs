using UnityEngine;
using Etc.Classes.Lang;

public class AppDelegateListener : MonoBehaviour
{
	Global gl;
	GameObject quit_vc = null;
	GameObject quit_vc_prefab = null;

	void Start()
	{
		this.gl = GameObject.FindWithTag("Global").GetComponent<Global>();
		quit_vc_prefab = Resources.Load<GameObject>("SubView/Misc/QuitVC");
	}

	void Update()
	{
		if (quit_vc_prefab == null)
			return ;
		if (Input.GetKeyDown(KeyCode.Escape)) {
			#if UNITY_ANDROID
			if (quit_vc == null) {
				quit_vc = (GameObject)Instantiate(quit_vc_prefab);
			} else {
				Destroy(quit_vc);
			}
			#endif
		}
	}

	void OnApplicationPause(bool value)
	{
		AndroidManager.curActivity.Call("setLog","로 그\t" + value);
		if (value && Application.loadedLevelName.Equals("GameMain"))
		{
			AndroidManager.curActivity.Call("setLog","로 그" + "\t-\t" + "P a u s e");
			NotificationManager.addLocalNotification();
		}
		else if (!value)
		{
			AndroidManager.curActivity.Call("setLog","로 그" + "\t-\t" + "F O C U S");
			NotificationManager.cancelLocalNotification();
			ClipboardManager.updateClipboard();
		}

		if (gl == null)
			return ;
		if (gl.rankvc_opened)
			return ;
		
		if (value && Application.loadedLevelName.Equals("GameMain"))
		{
			Debug.Log ("Background");
		}
		else if (!value && Application.loadedLevelName.Equals("GameMain"))
		{    
			Debug.Log ("Foreground");
			gl.PauseMusic();
			gl.PlayMusic ();
		}
	}
}
