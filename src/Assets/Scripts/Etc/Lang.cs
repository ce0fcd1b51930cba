/*
 * Reads each strings file from Resources once into a static cache of section, then key, then value
 * tables. Each Lang instance keeps one section for lookups, and an unknown section or key gives an
 * empty table or an empty string instead of an error.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Etc.Classes.Lang {
	/// <summary>
	/// One section of a strings file in Resources ("language", "Data/city_country_name").
	/// Lines "[section]" start a section, "key=value" lines follow ("\n" in a value is a newline),
	/// blank lines and lines starting with '#' are skipped.
	/// </summary>
	public class Lang {
		static Dictionary<string, Dictionary<string, Dictionary<string, string>>> files = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

		Dictionary<string, string> table;

		public Lang(string file, string section) {
			Dictionary<string, Dictionary<string, string>> sections = load(file);
			if(!sections.TryGetValue(section, out table)) {
				table = new Dictionary<string, string>();
			}
		}

		public string getString(string key) {
			string value;
			if(key != null && table.TryGetValue(key, out value)) {
				return value;
			}
			return "";
		}

		static Dictionary<string, Dictionary<string, string>> load(string file) {
			Dictionary<string, Dictionary<string, string>> sections;
			if(files.TryGetValue(file, out sections)) {
				return sections;
			}
			sections = new Dictionary<string, Dictionary<string, string>>();
			TextAsset asset = Resources.Load(file) as TextAsset;
			// A file that fails to load is not cached, so every new Lang tries Resources.Load
			// again.
			if(asset != null) {
				Dictionary<string, string> current = null;
				string[] lines = asset.text.Split('\n');
				for(int i = 0; i < lines.Length; i++) {
					string line = lines[i].TrimEnd('\r');
					string trimmed = line.Trim();
					if(trimmed.Length == 0 || trimmed[0] == '#') {
						continue;
					}
					// A repeated section header continues the earlier table, and a repeated key
					// overwrites the earlier value.
					if(trimmed[0] == '[' && trimmed[trimmed.Length - 1] == ']') {
						string name = trimmed.Substring(1, trimmed.Length - 2).Trim();
						if(!sections.TryGetValue(name, out current)) {
							current = new Dictionary<string, string>();
							sections[name] = current;
						}
						continue;
					}
					// The key ends at the first '=', so values may contain '='. Lines before any
					// header are dropped. Only the trailing carriage return is removed from the
					// value, so "a = b" stores " b".
					int eq = line.IndexOf('=');
					if(eq < 0 || current == null) {
						continue;
					}
					string key = line.Substring(0, eq).Trim();
					current[key] = line.Substring(eq + 1).Replace("\\n", "\n");
				}
				files[file] = sections;
			}
			return sections;
		}
	}
}
