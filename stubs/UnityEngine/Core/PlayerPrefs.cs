// Stand-in for UnityEngine.PlayerPrefs: key=value lines in a text file (env PLAYERPREFS, else playerprefs.txt), saved on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Values;

		static string FilePath {
			get {
				string p = Environment.GetEnvironmentVariable("PLAYERPREFS");
				return string.IsNullOrEmpty(p) ? "playerprefs.txt" : p;
			}
		}
		static Dictionary<string, string> Values {
			get {
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath)) {
						int i = line.IndexOf('=');
						if (i > 0) s_Values[line.Substring(0, i)] = Unescape(line.Substring(i + 1));
					}
				return s_Values;
			}
		}
		internal static void Reload() { s_Values = null; }

		static string Escape(string v) { return v.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string v)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < v.Length; i++) {
				if (v[i] == '\\' && i + 1 < v.Length) {
					char c = v[++i];
					sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				} else sb.Append(v[i]);
			}
			return sb.ToString();
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in Values) sb.Append(kv.Key).Append('=').Append(Escape(kv.Value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString());
		}
		/// <summary>
		/// Every Set writes the whole file at once. Unity keeps changes in memory until Save is
		/// called or the application quits.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value ?? ""; Save(); }

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string v; int r;
			return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			string v; float r;
			return Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}
		public static void DeleteAll() { Values.Clear(); Save(); }
	}
}
