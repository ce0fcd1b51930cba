// Stand-in for Unity's object cloning (Object.Instantiate): deep copy of a GameObject tree with components and their serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original)
		{
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null) {
				Object copy = (Object)CopyValue(original, null, 0, true);
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			if (go == null) go = comp.m_GameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEq.Instance);
			bool was = Engine.buildingAsset;
			Engine.buildingAsset = false;
			GameObject clone;
			Engine.suspend++;
			try {
				clone = CloneTree(go, null, map);
				clone.m_Name = go.m_Name + "(Clone)";
				Transform src = go.m_Transform, dst = clone.m_Transform;
				dst.m_LocalPosition = src.position; dst.m_LocalRotation = src.rotation; dst.m_LocalScale = src.m_LocalScale;
				foreach (KeyValuePair<Object, Object> kv in new List<KeyValuePair<Object, Object>>(map))
					if (kv.Key is Component && !(kv.Key is Transform)) CopyFields((Component)kv.Key, (Component)kv.Value, map);
			} finally {
				Engine.suspend--;
				Engine.buildingAsset = was;
			}
			List<GameObject> sub = new List<GameObject>();
			clone.m_Transform.CollectSubtree(sub);
			foreach (GameObject g in sub)
				if (!g.m_Destroyed && g.activeInHierarchy) Engine.Activate(g);
			return comp != null ? (Object)map[comp] : clone;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.m_Name);
			map[src] = g;
			g.tag = src.tag; g.layer = src.layer;
			g.m_ActiveSelf = src.m_ActiveSelf;
			g.m_Placeholder = src.m_Placeholder;
			RectTransform st = (RectTransform)src.m_Transform, dt = (RectTransform)g.m_Transform;
			map[st] = dt;
			foreach (FieldInfo f in typeof(RectTransform).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				f.SetValue(dt, f.GetValue(st));
			dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
			if (parent != null) { dt.m_Parent = parent; parent.m_Children.Add(dt); }
			foreach (Component c in src.m_Components) {
				if (c is Transform || c.m_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = g;
				g.m_Components.Add(n);
				if (n is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)n);
				map[c] = n;
			}
			foreach (Transform ch in src.m_Transform.m_Children)
				if (!ch.m_Destroyed) CloneTree(ch.m_GameObject, dt, map);
			return g;
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		// Engine components: every field; game scripts: the serialized ones (public or [SerializeField]).
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour) ((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly && !engine) continue;
					if (!engine && (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
					object v = f.GetValue(src);
					if (!engine && !Serializable(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(v, map, 1, engine));
				}
			}
		}

		static bool Serializable(Type t)
		{
			// Every value type counts as serializable here, so a game script's struct fields are
			// copied even without [Serializable]. Unity's serializer skips a custom struct that
			// lacks that attribute and leaves the clone's field at its default.
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || IsEvent(t);
		}

		static bool IsEvent(Type t)
		{
			for (; t != null; t = t.BaseType) if (t.Namespace == "UnityEngine.Events") return true;
			return false;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth, bool engine)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			Object o = v as Object;
			if (o != null && depth > 0) {
				Object m;
				return map != null && map.TryGetValue(o, out m) ? m : o;
			}
			if (depth > 8 || v is Delegate || v is Type || v is MemberInfo) return v;
			Type t = v.GetType();
			if (IsEvent(t)) {
				// persistent (inspector) listeners are not modelled; runtime listeners are not copied, as in Unity
				try { return Activator.CreateInstance(t, true); } catch (Exception) { return v; }
			}
			if (t.IsArray) {
				Array a = (Array)v;
				if (a.Rank != 1) return a.Clone();
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1, engine), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) l.Add(CopyValue(e, map, depth + 1, engine));
				return l;
			}
			if (engine && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
				IDictionary d = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in (IDictionary)v) d[e.Key] = CopyValue(e.Value, map, depth + 1, engine);
				return d;
			}
			if (!engine && !t.IsValueType && !t.IsDefined(typeof(SerializableAttribute), false)) return v;
			if (!(o != null || t.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(t))) return v;
			object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1, engine));
			return copy;
		}

		sealed class ReferenceEq : IEqualityComparer<Object>
		{
			internal static readonly ReferenceEq Instance = new ReferenceEq();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}
}
