// Stand-in for UnityEngine.Resources and TextAsset: text files, prefab templates from Views/prefabs.txt, blank placeholder assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal string m_Text = "";
		public string text { get { return m_Text; } }
		public override string ToString() { return m_Text; }
	}

	public static class Resources
	{
		internal static string s_Root = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		static readonly Dictionary<string, GameObject> s_Templates = new Dictionary<string, GameObject>();

		internal static void Clear() { s_Cache.Clear(); s_Templates.Clear(); }

		internal static string FindFile(string path)
		{
			string full = Path.Combine(s_Root, path.Replace('/', Path.DirectorySeparatorChar));
			string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir, stem + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".cs") && !f.EndsWith(".meta")).OrderBy(f => f.EndsWith(".txt") ? 0 : 1).ThenBy(f => f, StringComparer.Ordinal).ToArray();
			return files.Length > 0 ? files[0] : null;
		}

		public static Object Load(string path) { return Load(path, null); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		internal static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			string key = path + "|" + (type == null ? "" : type.FullName);
			Object o;
			if (s_Cache.TryGetValue(key, out o) && Object.IsAlive(o)) return o;
			o = LoadNew(path, type);
			if (o != null) s_Cache[key] = o;
			return o;
		}

		static Object LoadNew(string path, Type type)
		{
			string leaf = path.Substring(path.LastIndexOf('/') + 1);
			bool anyType = type == null || type == typeof(Object);
			bool isComponent = type != null && typeof(Component).IsAssignableFrom(type);
			if (!Views.HasPrefab(path) && (anyType || type == typeof(TextAsset))) {
				string file = FindFile(path);
				if (file != null) {
					TextAsset ta = new TextAsset();
					ta.m_Name = leaf;
					ta.m_Text = File.ReadAllText(file);
					return ta;
				}
				if (type == typeof(TextAsset)) return null;
			}
			// A path with neither a file nor a prefab section still yields a cached blank
			// placeholder GameObject, or a component taken from it. Any other type yields a new
			// blank asset. Unity returns null for a missing resource.
			if (anyType || type == typeof(GameObject) || isComponent) {
				GameObject go;
				if (!s_Templates.TryGetValue(path, out go)) {
					if (Views.HasPrefab(path)) go = Views.BuildPrefab(path);
					else { go = Views.NewAsset(leaf); go.m_Placeholder = 1; }
					s_Templates[path] = go;
				}
				return isComponent ? go.GetComponent(type) : go;
			}
			return Placeholders.NewAsset(type, leaf);
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
