using UnityEngine;

namespace Android_API {
	public class AndroidAPIManager : MonoBehaviour
	{
		public void openURL(string url) {
			#if UNITY_ANDROID
			AndroidManager.curActivity.Call("javaOpenURL", url);
			#endif
		}
		
		public void linkPlayStore(string url) {
			#if UNITY_ANDROID
			AndroidManager.curActivity.Call("javaLinkPlayStore", url);
			#endif
		}
	}
}
