// Stand-in for the engine's player (not a Unity API): starts the first scene and runs simulated frames of 1/30 s.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 1f / 30f;

		// Error and exception messages logged since the last Reset (kept even when Quiet).
		public static readonly List<string> Errors = new List<string>();
		// When true, Debug output is not written to standard error.
		public static bool Quiet;
		// Set by Application.Quit.
		public static bool QuitRequested { get; internal set; }
		// URLs passed to Application.OpenURL.
		public static readonly List<string> OpenedURLs = new List<string>();
		// Folder holding Views/, Data/, ... (default: Assets/Resources beside the program).
		public static string ResourcesPath {
			get { return Resources.s_Root; }
			set { Resources.s_Root = value; Reset(); }
		}

		public static void Start(string firstScene)
		{
			Engine.LoadSceneNow(firstScene, false, false);
		}

		// A frame; its event system first runs the given input events (a release's click), before the behaviours' Update.
		public static void Frame(Action events = null) { Engine.Frame(events); }

		public static void Wait(float seconds)
		{
			int n = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-3));
			for (int i = 0; i < n; i++) Engine.Frame();
		}

		// Sends OnApplicationPause(paused) to the active behaviours, as when the app goes to or leaves the background.
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
					Engine.CallLife(mb, "OnApplicationPause", typeof(bool), paused);
		}

		// Active objects in the scene, in creation order (for the player's commands and the tests).
		public static GameObject[] ActiveObjects()
		{
			return Engine.objects.FindAll(g => !g.m_Destroyed && g.activeInHierarchy).ToArray();
		}
		// Slash path of an object from its root.
		public static string PathOf(GameObject go)
		{
			string p = go.m_Name;
			for (Transform t = go.m_Transform.m_Parent; t != null; t = t.m_Parent) p = t.m_GameObject.m_Name + "/" + p;
			return p;
		}

		// Forgets every object, coroutine, template and table, resets time and reloads PlayerPrefs.
		public static void Reset()
		{
			Engine.Clear();
			Time.Reset();
			Views.Clear();
			Resources.Clear();
			PlayerPrefs.Reload();
			Application.s_LoadedLevelName = "";
			Application.s_LoadedLevel = -1;
			Errors.Clear();
			OpenedURLs.Clear();
			AndroidDevice.Reset();
			QuitRequested = false;
		}
	}

	public static class Time
	{
		static float s_Time, s_Delta = Host.FrameTime;
		static int s_Frame;
		internal static float s_LevelLoadTime;

		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_Delta; } }
		public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }
		public static int frameCount { get { return s_Frame; } }

		/// <summary>
		/// Each frame adds exactly one frame time (1/30 s) to time and one to frameCount, whatever
		/// the wall clock does. In Unity, deltaTime is the measured length of the frame.
		/// </summary>
		internal static void Advance()
		{
			s_Frame++;
			s_Time += s_Delta;
		}
		internal static void Reset()
		{
			s_Time = s_LevelLoadTime = 0f;
			s_Frame = 0;
			s_Delta = Host.FrameTime;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal System.Collections.IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Done, m_EndOfFrame;
		internal object m_Wait;
		internal Coroutine m_WaitCo;
		internal int m_ResumeFrame;
		internal float m_ResumeTime;
		internal Coroutine() { }
	}

	// A bare AsyncOperation (as the game yields to wait one frame) is done; scene loads finish at the end of the frame.
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done = true;
		public bool isDone { get { return m_Done; } }
	}
}
