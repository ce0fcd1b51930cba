// Stand-in for the engine's player loop: object registry, lifecycle calls (by reflection), coroutines, destroy queue, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs in managed code the part of the player loop that Unity runs natively. It keeps lists of
	/// live objects, behaviours, coroutines, timed destroys, web requests and queued scene loads,
	/// and calls the lifecycle messages by reflection. Each Frame runs in one fixed order: Start,
	/// the given events, Update, coroutines, Start again, LateUpdate, end-of-frame coroutines,
	/// destroys, scene loads and destroys again. Unity's loop has a FixedUpdate step; this Frame
	/// has none.
	/// </summary>
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<WWW> requests = new List<WWW>();
		internal static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
		internal static bool buildingAsset;
		internal static int suspend;
		internal static bool inFrame;
		internal const int MaxPlaceholderDepth = 2;

		internal static void Clear()
		{
			foreach (GameObject g in objects) { g.m_Destroyed = true; foreach (Component c in g.m_Components) c.m_Destroyed = true; }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); requests.Clear(); pendingLoads.Clear();
			buildingAsset = false; suspend = 0; inFrame = false;
		}

		// ---- reflection calls ----
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		internal static MethodInfo FindLifeMethod(Type type, string name, Type arg)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (arg == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType == arg) { found = m; break; }
				}
			}
			s_Methods[key] = found;
			return found;
		}
		internal static object CallLife(MonoBehaviour mb, string name) { return CallLife(mb, name, null, null); }
		internal static object CallLife(MonoBehaviour mb, string name, Type argType, object arg)
		{
			MethodInfo m = FindLifeMethod(mb.GetType(), name, argType);
			if (m == null) return null;
			return Call(mb, m, argType == null ? new object[0] : new object[] { arg });
		}
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			}
			return null;
		}

		// ---- components and lifecycle ----
		internal static Component AddComponent(GameObject go, Type type, bool lifecycle, int placeholderDepth)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) {
				Debug.LogError("AddComponent: cannot add a component of type " + type);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type)) return go.m_Transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && go.FindComponent(req) == null) AddComponent(go, req, lifecycle, placeholderDepth);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !go.m_IsAsset) behaviours.Add(mb);
			// Placeholders.Fill is a step of this stub with no counterpart in Unity's
			// AddComponent; it runs only when a positive depth is passed, as PlaceholderComponent
			// does.
			if (placeholderDepth > 0) Placeholders.Fill(c, placeholderDepth, null);
			if (lifecycle && mb != null && suspend == 0 && go.activeInHierarchy) ActivateBehaviour(mb);
			return c;
		}

		internal static void ActivateBehaviour(MonoBehaviour mb)
		{
			if (!mb.m_Awoken) {
				mb.m_Awoken = true;
				CallLife(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) {
				mb.m_EnableCalled = true;
				CallLife(mb, "OnEnable");
			}
		}
		internal static void Activate(GameObject g)
		{
			if (suspend > 0) return;
			foreach (Component c in g.m_Components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_Destroyed && g.activeInHierarchy) ActivateBehaviour(mb);
			}
		}
		internal static void Deactivate(GameObject g)
		{
			foreach (Component c in g.m_Components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) DisableBehaviour(mb);
				if (mb != null) StopCoroutines(mb, co => true);
			}
		}
		internal static void EnableBehaviour(MonoBehaviour mb) { if (suspend == 0) ActivateBehaviour(mb); }
		internal static void DisableBehaviour(MonoBehaviour mb)
		{
			if (!mb.m_EnableCalled) return;
			mb.m_EnableCalled = false;
			CallLife(mb, "OnDisable");
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object obj, float t)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj)) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null) {
				if (go.m_IsAsset && !buildingAsset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
				List<GameObject> sub = new List<GameObject>();
				go.m_Transform.CollectSubtree(sub);
				foreach (GameObject g in sub)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour) DisableBehaviour((MonoBehaviour)c);
				foreach (GameObject g in sub)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken) CallLife((MonoBehaviour)c, "OnDestroy");
				Transform p = go.m_Transform.m_Parent;
				if (p != null) p.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
				foreach (GameObject g in sub) {
					RemoveRef(objects, g);
					g.m_Destroyed = true;
					foreach (Component c in g.m_Components) {
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null) { RemoveRef(behaviours, mb); StopCoroutines(mb, co => true); }
						c.m_Destroyed = true;
					}
				}
			} else if (comp != null) {
				if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null) {
					DisableBehaviour(mb);
					if (mb.m_Awoken) CallLife(mb, "OnDestroy");
					RemoveRef(behaviours, mb);
					StopCoroutines(mb, co => true);
				}
				if (comp.m_GameObject != null) RemoveRef(comp.m_GameObject.m_Components, comp);
				comp.m_Destroyed = true;
			} else {
				obj.m_Destroyed = true;
			}
		}
		static void RemoveRef<T>(List<T> list, T item) where T : class
		{
			int i = list.FindIndex(x => ReferenceEquals(x, item));
			if (i >= 0) list.RemoveAt(i);
		}
		static void ProcessDestroyQueue()
		{
			for (int i = 0; i < destroyQueue.Count; ) {
				KeyValuePair<Object, float> e = destroyQueue[i];
				if (e.Value <= Time.time + 1e-6f) {
					destroyQueue.RemoveAt(i);
					DestroyNow(e.Key);
				} else i++;
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.m_Owner = mb; c.m_Routine = routine; c.m_MethodName = methodName;
			coroutines.Add(c);
			Step(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.m_Owner == (object)mb && which(c)) { c.m_Done = true; coroutines.Remove(c); }
		}
		static void Step(Coroutine c)
		{
			while (true) {
				if (c.m_Done) return;
				bool more;
				try {
					more = c.m_Routine.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					more = false;
				}
				if (c.m_Done) return;
				if (!more) { Finish(c); return; }
				object y = c.m_Routine.Current;
				c.m_Wait = y; c.m_WaitCo = null; c.m_EndOfFrame = false;
				c.m_ResumeFrame = Time.frameCount + 1; c.m_ResumeTime = 0f;
				if (y is WaitForSeconds) c.m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
				else if (y is WaitForEndOfFrame) { c.m_EndOfFrame = true; c.m_ResumeFrame = inFrame ? Time.frameCount : Time.frameCount + 1; }
				else if (y is Coroutine) c.m_WaitCo = (Coroutine)y;
				else if (y is IEnumerator) {
					Coroutine child = StartCoroutine(c.m_Owner, (IEnumerator)y, null);
					if (child == null || child.m_Done) continue;
					c.m_WaitCo = child;
				}
				if (c.m_WaitCo != null && c.m_WaitCo.m_Done) continue;
				return;
			}
		}
		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			coroutines.Remove(c);
			foreach (Coroutine w in coroutines.ToArray())
				if (w.m_WaitCo == c && !w.m_Done) Step(w);
		}
		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.m_Done || c.m_EndOfFrame != endOfFrame) return false;
			if (Time.frameCount < c.m_ResumeFrame) return false;
			object y = c.m_Wait;
			if (c.m_WaitCo != null) return c.m_WaitCo.m_Done;
			if (y is WaitForSeconds) return Time.time + 1e-5f >= c.m_ResumeTime;
			if (y is WWW) return ((WWW)y).isDone;
			if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
			return true;
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (Ready(c, endOfFrame)) Step(c);
		}

		// ---- frame ----
		static void RunStarts()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (mb.m_Started || !mb.m_EnableCalled || mb.m_Destroyed) continue;
				mb.m_Started = true;
				IEnumerator e = CallLife(mb, "Start") as IEnumerator;
				if (e != null && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) StartCoroutine(mb, e, "Start");
			}
		}
		static void RunUpdate(string name)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.m_Started && mb.m_EnableCalled && !mb.m_Destroyed) CallLife(mb, name);
		}
		internal static void Frame(Action events = null)
		{
			WaitForRequests();
			// Time moves by the fixed Host.FrameTime step each frame, not by measured wall-clock
			// time as in Unity, so timed waits depend only on how many frames run.
			Time.Advance();
			inFrame = true;
			try {
				RunStarts();
				if (events != null) events();
				RunUpdate("Update");
				RunCoroutines(false);
				RunStarts();
				RunUpdate("LateUpdate");
				RunCoroutines(true);
				ProcessDestroyQueue();
				ProcessLoads();
				ProcessDestroyQueue();	// what a loaded scene's Awake destroyed gets no Start
			} finally {
				inFrame = false;
			}
		}
		static void WaitForRequests()
		{
			// Unity never holds a frame for WWW, but this blocks on the pending requests for up to
			// ten seconds of real time in total per frame; a request whose task finished is marked
			// visible and dropped from the list, and one still running is checked again next
			// frame.
			DateTime deadline = DateTime.UtcNow.AddSeconds(10);
			foreach (WWW w in requests.ToArray()) {
				TimeSpan left = deadline - DateTime.UtcNow;
				if (left > TimeSpan.Zero) { try { w.m_Task.Wait(left); } catch (Exception) { } }
				if (w.m_Task.IsCompleted) { w.m_Visible = true; requests.Remove(w); }
			}
		}

		// ---- scenes ----
		internal static void ProcessLoads()
		{
			while (pendingLoads.Count > 0) {
				KeyValuePair<string, AsyncOperation> l = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				bool additive = l.Key.StartsWith("+");
				LoadSceneNow(additive ? l.Key.Substring(1) : l.Key, additive, true);
				if (l.Value != null) l.Value.m_Done = true;
			}
		}
		internal static void LoadSceneNow(string name, bool additive, bool sendLoaded)
		{
			// Scenes are looked up in the table that Views reads and are built by
			// Views.BuildScene, not taken from the build settings Unity uses.
			int index = Views.SceneIndex(name);
			if (index < 0) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it is not in the scene table (Views/scenes.txt).");
				return;
			}
			if (!additive) {
				foreach (GameObject g in objects.ToArray())
					if (!g.m_Destroyed && g.m_Transform.m_Parent == null && !g.m_DontDestroy) DestroyNow(g);
				Application.s_LoadedLevelName = name;
				Application.s_LoadedLevel = index;
				Time.s_LevelLoadTime = Time.time;
			}
			Views.BuildScene(name);
			if (!sendLoaded) return;
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
					CallLife(mb, "OnLevelWasLoaded", typeof(int), index);
		}

		// ---- placeholders ----
		internal static GameObject NewChild(GameObject owner, string name, int placeholder)
		{
			bool was = buildingAsset;
			buildingAsset = owner.m_IsAsset;
			GameObject g = new GameObject(name);
			buildingAsset = was;
			g.m_Placeholder = placeholder;
			g.m_Transform.SetParent(owner.m_Transform, false);
			return g;
		}
		internal static Transform PlaceholderChild(GameObject owner, string name)
		{
			return NewChild(owner, name, owner.m_Placeholder).m_Transform;
		}
		internal static Component PlaceholderComponent(GameObject go, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) return null;
			int depth = go.m_Placeholder + 1;
			// Placeholder depth grows by one for each nested placeholder and is capped by
			// MaxPlaceholderDepth. A component added to an object of placeholder depth 2 gets
			// depth 3, which exceeds 2, so 0 is passed and AddComponent fills nothing.
			return AddComponent(go, type, true, depth <= MaxPlaceholderDepth ? depth : 0);
		}
	}
}
