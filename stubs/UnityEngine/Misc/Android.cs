// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI, AndroidJNIHelper): no Java here; a call is handed to the device stand-in below and returns default values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { AndroidDevice.Call(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }

		// an object-valued static field is a new plain object, so the game's calls on it work
		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object");
			return default(T);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
	}

	public static class AndroidJNIHelper
	{
		public static bool debug { get; set; }
	}

	// The phone behind the game's activity (not a Unity API): it records each call it is handed (URLs opened, notifications
	// posted and cancelled, log lines), keeps the clipboard, and has the store (billing), which answers unpaid unless a test
	// sets StorePays. Its answers go back as the Java side's UnitySendMessage does: to the named object.
	public static class AndroidDevice
	{
		public static readonly List<string> Calls = new List<string>();
		public static string Clipboard = "";
		public static bool StorePays;
		static readonly string[] s_Prices = { "$0.99", "$1.99", "$4.99", "$9.99", "$19.99" };

		internal static void Call(string method, object[] args)
		{
			Calls.Add(method + (args.Length > 0 ? " " + string.Join(" ", args) : ""));
			switch (method) {
			case "javaSetClipboard": Clipboard = (string)args[0]; break;
			case "javaGetClipboard": UnitySendMessage("Global", "unitySetClipboard", Clipboard); break;
			case "javaInAppInfo": UnitySendMessage("InAppVC", "unityInAppInfo", s_Prices.Length + "` " + string.Join("` ", s_Prices)); break;
			case "javaInAppPurchase":
				if (StorePays) UnitySendMessage("InAppVC", "unityInAppPurchase", "signature` signed_data` payload");
				else UnitySendMessage("InAppVC", "unityInAppPurchaseFail", null);
				break;
			}
		}

		static void UnitySendMessage(string objectName, string method, string arg)
		{
			GameObject go = GameObject.Find(objectName);
			if (go != null) go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Reset()
		{
			Calls.Clear();
			Clipboard = "";
			StorePays = false;
		}
	}
}
