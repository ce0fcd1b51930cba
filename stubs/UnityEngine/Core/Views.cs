// Stand-in for Unity's scene and prefab files: builds objects from the tables Views/scenes.txt and Views/prefabs.txt; fills blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class ViewLine
	{
		internal string path;
		internal string tag;
		internal bool inactive;
		internal readonly List<string> components = new List<string>();
		internal readonly Dictionary<string, int> sizes = new Dictionary<string, int>();
		internal string[] materials;	// materials=a,b,...: the blank materials of the line's renderers
		internal readonly Dictionary<string, string> prefabs = new Dictionary<string, string>();	// field=Prefab/Path: an inspector field holding a prefab
	}

	internal static class Views
	{
		static List<KeyValuePair<string, List<ViewLine>>> s_Scenes, s_Prefabs;
		static Dictionary<string, Type> s_Types;

		internal static void Clear() { s_Scenes = null; s_Prefabs = null; }

		static List<KeyValuePair<string, List<ViewLine>>> Scenes { get { return s_Scenes ?? (s_Scenes = Parse("Views/scenes.txt")); } }
		static List<KeyValuePair<string, List<ViewLine>>> Prefabs { get { return s_Prefabs ?? (s_Prefabs = Parse("Views/prefabs.txt")); } }

		// Format: "== NAME" starts a section (NAME ending in '*': every path that begins so); "PATH [#Tag] [!] [: Comp ...] [field=N ...]
		// [field=Prefab/Path ...] [materials=a,b,...]"; '#' starts a comment line; a PATH of '*' is the last part of the loaded path.
		static List<KeyValuePair<string, List<ViewLine>>> Parse(string file)
		{
			List<KeyValuePair<string, List<ViewLine>>> res = new List<KeyValuePair<string, List<ViewLine>>>();
			string full = Path.Combine(Resources.s_Root, file);
			if (!File.Exists(full)) { Debug.LogError("View table not found: " + full); return res; }
			List<ViewLine> cur = null;
			foreach (string raw in File.ReadAllLines(full)) {
				string line = raw.Trim();
				if (line == "" || line.StartsWith("#")) continue;
				if (line.StartsWith("==")) {
					cur = new List<ViewLine>();
					res.Add(new KeyValuePair<string, List<ViewLine>>(line.Substring(2).Trim(), cur));
					continue;
				}
				if (cur == null) continue;
				ViewLine vl = new ViewLine();
				string head = line, tail = "";
				int colon = line.IndexOf(" : ");
				if (colon >= 0) { head = line.Substring(0, colon); tail = line.Substring(colon + 3); }
				else if (line.EndsWith(" :")) head = line.Substring(0, line.Length - 2);
				List<string> words = new List<string>(head.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
				while (words.Count > 1) {
					string w = words[words.Count - 1];
					if (w == "!") vl.inactive = true;
					else if (w.StartsWith("#")) vl.tag = w.Substring(1);
					else if (w.Contains("=")) AddSize(vl, w);
					else break;
					words.RemoveAt(words.Count - 1);
				}
				vl.path = string.Join(" ", words);
				foreach (string w in tail.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)) {
					if (w.Contains("=")) AddSize(vl, w);
					else vl.components.Add(w);
				}
				cur.Add(vl);
			}
			return res;
		}
		static void AddSize(ViewLine vl, string w)
		{
			int i = w.IndexOf('='), n;
			if (w.StartsWith("materials=")) vl.materials = w.Substring(i + 1).Split(',');
			else if (int.TryParse(w.Substring(i + 1), out n)) vl.sizes[w.Substring(0, i)] = n;
			else vl.prefabs[w.Substring(0, i)] = w.Substring(i + 1);
		}

		static List<ViewLine> Section(List<KeyValuePair<string, List<ViewLine>>> table, string name)
		{
			foreach (KeyValuePair<string, List<ViewLine>> kv in table)
				if (kv.Key == name || (kv.Key.EndsWith("*") && name.StartsWith(kv.Key.Substring(0, kv.Key.Length - 1)))) return kv.Value;
			return null;
		}
		internal static int SceneIndex(string name)
		{
			for (int i = 0; i < Scenes.Count; i++) if (Scenes[i].Key == name) return i;
			return -1;
		}
		internal static string SceneName(int index) { return index >= 0 && index < Scenes.Count ? Scenes[index].Key : "#" + index; }
		internal static bool HasPrefab(string path) { return Section(Prefabs, path) != null; }

		// ---- component types by name ----
		internal static Type ResolveType(string name)
		{
			if (s_Types == null) {
				s_Types = new Dictionary<string, Type>();
				List<Assembly> asms = new List<Assembly>();
				foreach (string an in new[] { "Assembly-CSharp", "UnityEngine", "Plugins" }) {
					try { asms.Add(Assembly.Load(an)); } catch (Exception) { }
				}
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					if (!asms.Contains(a)) asms.Add(a);
				foreach (Assembly a in asms) {
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
					foreach (Type t in types) {
						if (!typeof(Component).IsAssignableFrom(t)) continue;
						foreach (string k in new[] { t.Name, t.FullName, t.FullName.Replace('+', '.') })
							if (!s_Types.ContainsKey(k)) s_Types[k] = t;
					}
				}
			}
			Type r;
			return s_Types.TryGetValue(name, out r) ? r : null;
		}

		// ---- building ----
		internal static GameObject NewAsset(string name)
		{
			bool was = Engine.buildingAsset;
			Engine.buildingAsset = true;
			GameObject g = new GameObject(name);
			Engine.buildingAsset = was;
			return g;
		}

		static GameObject Child(GameObject parent, string name, bool asset)
		{
			Transform t = parent.m_Transform.FindDirect(name);
			if (t != null) return t.m_GameObject;
			bool was = Engine.buildingAsset;
			Engine.buildingAsset = asset;
			GameObject g = new GameObject(name);
			Engine.buildingAsset = was;
			g.m_Transform.SetParent(parent.m_Transform, false);
			return g;
		}

		// Creates the objects and components of the lines; returns the components with their lines, to be filled afterwards.
		static void Apply(List<ViewLine> lines, Func<string[], GameObject> root, bool asset, Func<string[], int> start)
		{
			List<KeyValuePair<Component, ViewLine>> made = new List<KeyValuePair<Component, ViewLine>>();
			foreach (ViewLine vl in lines) {
				string[] parts = vl.path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 0) continue;
				GameObject go = root(parts);
				for (int i = start(parts); i < parts.Length; i++) go = Child(go, parts[i], asset);
				if (vl.tag != null) go.tag = vl.tag;
				if (vl.inactive) go.m_ActiveSelf = false;
				foreach (string cn in vl.components) {
					Type t = ResolveType(cn);
					if (t == null) { Debug.LogError("View table: unknown component '" + cn + "' at " + vl.path); continue; }
					Component c = go.FindComponent(t) ?? Engine.AddComponent(go, t, false, 0);
					if (c != null) made.Add(new KeyValuePair<Component, ViewLine>(c, vl));
				}
				if (vl.materials != null)
					foreach (Renderer r in go.GetComponents<Renderer>())
						r.sharedMaterials = Array.ConvertAll(vl.materials, n => (Material)Placeholders.NewAsset(typeof(Material), n));
				if (vl.components.Count == 0 && vl.sizes.Count > 0)
					foreach (Component c in go.m_Components) made.Add(new KeyValuePair<Component, ViewLine>(c, vl));
			}
			foreach (KeyValuePair<Component, ViewLine> kv in made)
				foreach (KeyValuePair<string, string> p in kv.Value.prefabs) {
					FieldInfo f = kv.Key.GetType().GetField(p.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (f != null) f.SetValue(kv.Key, Resources.Load(p.Value, f.FieldType));
				}
			Placeholders.s_Tabled = made.ConvertAll(kv => kv.Key);
			try {
				foreach (KeyValuePair<Component, ViewLine> kv in made) Placeholders.Fill(kv.Key, 1, kv.Value.sizes);
			} finally {
				Placeholders.s_Tabled = null;
			}
		}

		internal static void BuildScene(string name)
		{
			List<ViewLine> lines = Section(Scenes, name);
			List<GameObject> roots = new List<GameObject>();
			Engine.suspend++;
			try {
				Apply(lines, parts => {
					GameObject r = roots.Find(g => g.m_Name == parts[0]);
					if (r == null) { r = new GameObject(parts[0]); roots.Add(r); }
					return r;
				}, false, parts => 1);
			} finally {
				Engine.suspend--;
			}
			foreach (GameObject r in roots) {
				if (r.m_Destroyed) continue;
				List<GameObject> sub = new List<GameObject>();
				r.m_Transform.CollectSubtree(sub);
				foreach (GameObject g in sub)
					if (!g.m_Destroyed && g.activeInHierarchy) Engine.Activate(g);
			}
		}

		internal static GameObject BuildPrefab(string path)
		{
			List<ViewLine> lines = Section(Prefabs, path);
			string leaf = path.Substring(path.LastIndexOf('/') + 1);
			string rootName = lines.Count > 0 ? lines[0].path.Split('/')[0] : leaf;
			GameObject root = NewAsset(rootName == "*" ? leaf : rootName);
			bool was = Engine.buildingAsset;
			Engine.buildingAsset = true;
			try {
				Apply(lines, parts => root, true, parts => parts[0] == rootName ? 1 : 0);	// "*" is the root's own name
			} finally {
				Engine.buildingAsset = was;
			}
			return root;
		}
	}

	// Blank stand-ins for the art a scene or prefab would hold.
	internal static class Placeholders
	{
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						yield return f;
		}

		internal static void Fill(Component c, int depth, Dictionary<string, int> sizes)
		{
			if (depth > Engine.MaxPlaceholderDepth || c is Transform) return;
			GameObject owner = c.m_GameObject;
			foreach (FieldInfo f in SerializedFields(c.GetType())) {
				Type ft = f.FieldType;
				int size = 0;
				bool sized = sizes != null && sizes.TryGetValue(f.Name, out size);
				if (ft.IsArray && ft.GetArrayRank() == 1) {
					Type et = ft.GetElementType();
					Array arr = (Array)f.GetValue(c);
					if (arr == null || (sized && arr.Length != size)) {
						Array na = Array.CreateInstance(et, sized ? size : 0);
						if (arr != null) Array.Copy(arr, na, Math.Min(arr.Length, na.Length));
						arr = na;
						f.SetValue(c, arr);
					}
					for (int i = 0; i < arr.Length; i++) {
						if (arr.GetValue(i) != null) continue;
						if (typeof(Object).IsAssignableFrom(et)) arr.SetValue(Blank(owner, f.Name + "[" + i + "]", et, depth), i);
						else if (et == typeof(string)) arr.SetValue("", i);
					}
				} else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) {
					Type et = ft.GetGenericArguments()[0];
					IList list = (IList)f.GetValue(c);
					if (list == null) { list = (IList)Activator.CreateInstance(ft); f.SetValue(c, list); }
					if (sized && typeof(Object).IsAssignableFrom(et))
						while (list.Count < size) list.Add(Blank(owner, f.Name + "[" + list.Count + "]", et, depth));
				} else if (typeof(Object).IsAssignableFrom(ft)) {
					// Null object fields here, and null object slots of arrays and sized lists
					// above, are filled with a tabled component or a blank object. In Unity an
					// unassigned reference stays null, and using it throws
					// UnassignedReferenceException.
					if ((object)f.GetValue(c) == null) f.SetValue(c, Tabled(ft) ?? Blank(owner, f.Name, ft, depth));
				}
			}
		}

		// The components that the table being built lists: a field of a game script's type points at the one the scene or prefab holds.
		internal static List<Component> s_Tabled;
		static Component Tabled(Type type)
		{
			if (s_Tabled == null || !typeof(Component).IsAssignableFrom(type) || type.Assembly == typeof(Component).Assembly) return null;
			return s_Tabled.Find(c => type.IsInstanceOfType(c));
		}

		// A GameObject: a child named after the field; a Component: that child carrying the type; any other asset: a blank instance.
		static Object Blank(GameObject owner, string name, Type type, int depth)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
				if (type != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(type) && (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)) return null;
				Transform t = owner.m_Transform.FindDirect(name) ?? FindBelow(owner, name);
				GameObject g = t != null ? t.m_GameObject : Engine.NewChild(owner, name, depth);
				if (type == typeof(GameObject)) return g;
				if (typeof(Transform).IsAssignableFrom(type)) return g.m_Transform;
				return g.FindComponent(type) ?? Engine.AddComponent(g, type, true, depth + 1);
			}
			return NewAsset(type, name);
		}

		// An object the table placed deeper under the owner, e.g. a scroll view's content under its ScrollRect; else one whose name
		// differs only in case (a field buttonView holding the table's ButtonView, the name the code looks for).
		static Transform FindBelow(GameObject owner, string name)
		{
			List<GameObject> sub = new List<GameObject>();
			owner.m_Transform.CollectSubtree(sub);
			GameObject g = sub.Find(o => o != owner && o.m_Name == name) ?? sub.Find(o => o != owner && string.Equals(o.m_Name, name, StringComparison.OrdinalIgnoreCase));
			return g != null ? g.m_Transform : null;
		}

		internal static Object NewAsset(Type type, string name)
		{
			if (type == null || type.IsAbstract || type.IsInterface || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) return null;
			Object o;
			try { o = (Object)Activator.CreateInstance(type, true); } catch (Exception) { return null; }
			o.m_Name = name;
			return o;
		}
	}
}
