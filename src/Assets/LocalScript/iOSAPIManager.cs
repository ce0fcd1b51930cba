/*
 * Forwards URL-opening calls to native functions linked into the iOS build through
 * DllImport("__Internal"); openURLiTunes passes both of its URLs unchanged.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace iOS_API {
	public class IOSAPIManager : MonoBehaviour {
		
		[DllImport("__Internal")]
		private static extern void iOSOpenURL(string url);
		
		[DllImport("__Internal")]
		private static extern void iOSOpenURLiTunes(string url, string url_ios7);
		
		public void openURL(string url) {
			iOS_API.IOSAPIManager.iOSOpenURL(url);
		}
		
		public void openURLiTunes (string url, string url_ios7) {
			iOS_API.IOSAPIManager.iOSOpenURLiTunes(url, url_ios7);
		}
	}
}
