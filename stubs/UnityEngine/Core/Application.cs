// Stand-in for UnityEngine.Application and UnityEngine.SceneManagement: scene loading from the scene table, paths, quit, URLs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static string s_LoadedLevelName = "";
		internal static int s_LoadedLevel = -1;

		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static int loadedLevel { get { return s_LoadedLevel; } }
		public static int targetFrameRate { get; set; } = -1;

		// Env PERSISTENTDATA, else the folder "persistent" in the working folder.
		public static string persistentDataPath {
			get {
				string p = Environment.GetEnvironmentVariable("PERSISTENTDATA");
				if (string.IsNullOrEmpty(p)) p = Path.GetFullPath("persistent");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets"); } }

		public static void LoadLevel(string name) { Engine.pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, null)); }
		public static void LoadLevel(int index) { LoadLevel(Views.SceneName(index)); }
		public static void LoadLevelAdditive(string name) { Engine.pendingLoads.Add(new KeyValuePair<string, AsyncOperation>("+" + name, null)); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			op.m_Done = false;
			Engine.pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}

		/// <summary>
		/// This only sets a flag, whereas Unity closes the player.
		/// </summary>
		public static void Quit() { Host.QuitRequested = true; }
		/// <summary>
		/// Nothing opens here; the URL is only recorded and logged, whereas Unity hands it to the
		/// system.
		/// </summary>
		public static void OpenURL(string url)
		{
			Host.OpenedURLs.Add(url);
			Debug.Log("OpenURL: " + url);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string m_Name;
		internal int m_Index;
		public string name { get { return m_Name; } }
		public int buildIndex { get { return m_Index; } }
	}

	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			Scene s = new Scene();
			s.m_Name = Application.s_LoadedLevelName; s.m_Index = Application.s_LoadedLevel;
			return s;
		}
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Additive) Application.LoadLevelAdditive(sceneName);
			else Application.LoadLevel(sceneName);
		}
	}
}
