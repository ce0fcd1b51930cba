// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, local/world position, rotation, scale; stored UI rect values (no layout).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
		internal Quaternion m_LocalRotation = new Quaternion(0f, 0f, 0f, 1f);
		internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

		// ---- hierarchy ----
		public Transform parent {
			get { return m_Parent; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			CheckAlive();
			if ((object)p != null && p.m_Destroyed) p = null;
			if (p == m_Parent) return;
			for (Transform a = p; a != null; a = a.m_Parent) if (a == this) return;
			if (p != null && p.m_GameObject.m_IsAsset != m_GameObject.m_IsAsset) {
				Debug.LogError("Setting the parent of a transform across a prefab asset and the scene is not allowed.");
				return;
			}
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			List<GameObject> sub = new List<GameObject>();
			CollectSubtree(sub);
			bool[] before = new bool[sub.Count];
			for (int i = 0; i < sub.Count; i++) before[i] = sub[i].activeInHierarchy;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) {
				p.m_Children.Add(this);
			}
			if (worldPositionStays) {
				position = wp; rotation = wr;
				Vector3 ps = p != null ? p.lossyScale : new Vector3(1f, 1f, 1f);
				m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			for (int i = 0; i < sub.Count; i++) {
				bool now = sub[i].activeInHierarchy;
				if (now && !before[i]) Engine.Activate(sub[i]);
				else if (!now && before[i]) Engine.Deactivate(sub[i]);
			}
		}
		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		internal Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return m_Children.Count; } }
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list, where Unity
		/// throws a UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return m_Children[index]; }

		internal Transform FindDirect(string n)
		{
			foreach (Transform c in m_Children) if (c.m_GameObject.m_Name == n && !c.m_Destroyed) return c;
			return null;
		}
		public Transform Find(string n)
		{
			CheckAlive();
			Transform t = this;
			foreach (string part in n.Split('/')) {
				if (part == "") continue;
				Transform next = t.FindDirect(part);
				if (next == null) {
					// On an object that is not a placeholder, a missing part gives null, as in
					// Unity. On a placeholder, the missing child is made by
					// Engine.PlaceholderChild instead.
					if (t.m_GameObject.m_Placeholder == 0) return null;
					next = Engine.PlaceholderChild(t.m_GameObject, part);
				}
				t = next;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }

		internal void CollectSubtree(List<GameObject> list)
		{
			list.Add(m_GameObject);
			foreach (Transform c in m_Children.ToArray()) c.CollectSubtree(list);
		}

		// ---- local values ----
		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = Quaternion.Normalize(value); } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		// ---- world values ----
		Vector3 LocalToParent(Vector3 p) { return m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p); }
		Vector3 ParentToLocal(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
		internal Vector3 TransformPoint(Vector3 p) { Vector3 q = LocalToParent(p); return m_Parent != null ? m_Parent.TransformPoint(q) : q; }
		internal Vector3 InverseTransformPoint(Vector3 p) { return ParentToLocal(m_Parent != null ? m_Parent.InverseTransformPoint(p) : p); }
		internal Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public Vector3 position {
			get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
			set { m_LocalPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation {
			get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
			set { m_LocalRotation = Quaternion.Normalize(m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		internal Vector3 lossyScale { get { return m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale; } }
		public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } }
		public Vector3 up { get { return rotation * new Vector3(0f, 1f, 0f); } }
		public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }

		// ---- motion ----
		public void Translate(Vector3 t) { Translate(t, Space.Self); }
		public void Translate(Vector3 t, Space relativeTo) { position = position + (relativeTo == Space.Self ? TransformDirection(t) : t); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position, new Vector3(0f, 1f, 0f)); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, new Vector3(0f, 1f, 0f)); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 f = worldPosition - position;
			if (f.sqrMagnitude < 1e-12f) return;
			rotation = Quaternion.LookRotation(f, worldUp);
		}
	}

	public sealed class RectTransform : Transform
	{
		Vector2 m_SizeDelta = new Vector2(100f, 100f);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		// No layout: the anchored position is the local position's x and y.
		public Vector2 anchoredPosition {
			get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		// The size is sizeDelta plus the anchors' share of the parent's size.
		internal Vector2 Size()
		{
			RectTransform p = m_Parent as RectTransform;
			Vector2 ps = p != null ? p.Size() : new Vector2(0f, 0f);
			return new Vector2(m_SizeDelta.x + ps.x * (anchorMax.x - anchorMin.x), m_SizeDelta.y + ps.y * (anchorMax.y - anchorMin.y));
		}
		public Rect rect {
			get { Vector2 s = Size(); return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y); }
		}
	}
}
