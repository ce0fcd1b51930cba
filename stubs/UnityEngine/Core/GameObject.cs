// Stand-in for UnityEngine.GameObject: hierarchy node with components, tag, active state, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;        // prefab template / resource: outside the scene, no lifecycle
		internal int m_Placeholder;     // > 0: blank stand-in for missing art (depth of placeholder filling)
		internal bool m_DontDestroy;
		string m_Tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			m_Name = name ?? "";
			m_IsAsset = Engine.buildingAsset;
			// Every object gets a RectTransform, where Unity gives a plain Transform unless a UI
			// component needs a RectTransform. So a test of whether transform is a RectTransform
			// is always true here.
			RectTransform t = new RectTransform();
			t.m_GameObject = this;
			m_Transform = t;
			m_Components.Add(t);
			if (!m_IsAsset) Engine.objects.Add(this);
			foreach (Type c in components) AddComponent(c);
		}

		internal void CheckAlive()
		{
			if (m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
		}

		public Transform transform { get { CheckAlive(); return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		public string tag {
			get { return m_Tag; }
			// Any string is accepted as a tag, and null becomes Untagged. Unity throws for a tag
			// not defined in the tag manager. CompareTag and FindGameObjectWithTag here also just
			// compare strings, where Unity reports or throws on an undefined tag.
			set { m_Tag = value ?? "Untagged"; }
		}
		public bool CompareTag(string tag) { return m_Tag == tag; }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy {
			get {
				if (m_IsAsset || m_Destroyed) return false;
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			CheckAlive();
			if (m_ActiveSelf == value) return;
			if (m_IsAsset) { m_ActiveSelf = value; return; }
			List<GameObject> sub = new List<GameObject>();
			m_Transform.CollectSubtree(sub);
			bool[] before = new bool[sub.Count];
			for (int i = 0; i < sub.Count; i++) before[i] = sub[i].activeInHierarchy;
			m_ActiveSelf = value;
			for (int i = 0; i < sub.Count; i++) {
				bool now = sub[i].activeInHierarchy;
				if (now && !before[i]) Engine.Activate(sub[i]);
				else if (!now && before[i]) Engine.Deactivate(sub[i]);
			}
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			CheckAlive();
			return Engine.AddComponent(this, type, true, 0);
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			CheckAlive();
			Component c = FindComponent(type);
			// On a placeholder object, a missing component comes from Engine.PlaceholderComponent
			// instead of the null that Unity would return.
			if (c == null && m_Placeholder > 0) c = Engine.PlaceholderComponent(this, type);
			return c;
		}
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).ConvertAll(c => (T)(object)c).ToArray(); }
		internal List<Component> GetComponents(Type type)
		{
			CheckAlive();
			return m_Components.FindAll(c => type.IsInstanceOfType(c) && !c.m_Destroyed);
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		internal T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			if (all.Length == 0 && m_Placeholder > 0) return (T)(object)GetComponent(typeof(T));
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		internal T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			CheckAlive();
			List<GameObject> sub = new List<GameObject>();
			m_Transform.CollectSubtree(sub);
			List<T> res = new List<T>();
			foreach (GameObject g in sub) {
				if (!includeInactive && !g.activeInHierarchy) continue;
				foreach (Component c in g.m_Components)
					if (c is T && !c.m_Destroyed) res.Add((T)(object)c);
			}
			return res.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			CheckAlive();
			for (Transform t = m_Transform; t != null; t = t.m_Parent) {
				GameObject g = t.m_GameObject;
				if (!g.activeInHierarchy && !m_IsAsset) continue;
				foreach (Component c in g.m_Components)
					if (c is T && !c.m_Destroyed) return (T)(object)c;
			}
			return default(T);
		}

		// ---- finding ----
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.objects.ToArray()) {
				if (go.m_Destroyed || go.m_Name != parts[0]) continue;
				if (rooted && go.m_Transform.m_Parent != null) continue;
				Transform t = go.m_Transform;
				for (int i = 1; i < parts.Length && t != null; i++) t = t.FindDirect(parts[i]);
				if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			CheckAlive();
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	// SendMessage by reflection: every MonoBehaviour of an active object with a method of that name.
	internal static class Messages
	{
		internal static bool Send(GameObject go, string methodName, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.m_Components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), methodName, value);
				if (m == null) continue;
				any = true;
				object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { value };
				object r = Engine.Call(mb, m, args);
				System.Collections.IEnumerator e = r as System.Collections.IEnumerator;
				if (e != null) mb.StartCoroutine(e);
			}
			return any;
		}

		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			MethodInfo noArg = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null : ps[0].ParameterType.IsInstanceOfType(value)))
						return m;
					if (ps.Length == 0 && noArg == null) noArg = m;
				}
			}
			return noArg;
		}
	}
}
