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
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = QMath.Normalize(value); } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return QMath.ToEuler(m_LocalRotation); } set { m_LocalRotation = QMath.Euler(value); } }

		// ---- world values ----
		Vector3 LocalToParent(Vector3 p) { return m_LocalPosition + QMath.Rotate(m_LocalRotation, Vector3.Scale(m_LocalScale, p)); }
		Vector3 ParentToLocal(Vector3 p)
		{
			Vector3 v = QMath.Rotate(QMath.Inverse(m_LocalRotation), p - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
		internal Vector3 TransformPoint(Vector3 p) { Vector3 q = LocalToParent(p); return m_Parent != null ? m_Parent.TransformPoint(q) : q; }
		internal Vector3 InverseTransformPoint(Vector3 p) { return ParentToLocal(m_Parent != null ? m_Parent.InverseTransformPoint(p) : p); }
		internal Vector3 TransformDirection(Vector3 d) { return QMath.Rotate(rotation, d); }

		public Vector3 position {
			get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
			set { m_LocalPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation {
			get { return m_Parent != null ? QMath.Mul(m_Parent.rotation, m_LocalRotation) : m_LocalRotation; }
			set { m_LocalRotation = QMath.Normalize(m_Parent != null ? QMath.Mul(QMath.Inverse(m_Parent.rotation), value) : value); }
		}
		public Vector3 eulerAngles { get { return QMath.ToEuler(rotation); } set { rotation = QMath.Euler(value); } }
		internal Vector3 lossyScale { get { return m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale; } }
		public Vector3 forward { get { return QMath.Rotate(rotation, new Vector3(0f, 0f, 1f)); } }
		public Vector3 up { get { return QMath.Rotate(rotation, new Vector3(0f, 1f, 0f)); } }
		public Vector3 right { get { return QMath.Rotate(rotation, new Vector3(1f, 0f, 0f)); } }

		// ---- motion ----
		public void Translate(Vector3 t) { Translate(t, Space.Self); }
		public void Translate(Vector3 t, Space relativeTo) { position = position + (relativeTo == Space.Self ? TransformDirection(t) : t); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = QMath.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = QMath.Mul(m_LocalRotation, q);
			else rotation = QMath.Mul(q, rotation);
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = QMath.AngleAxis(angle, axis);
			position = point + QMath.Rotate(q, position - point);
			rotation = QMath.Mul(q, rotation);
		}
		public void LookAt(Transform target) { LookAt(target.position, new Vector3(0f, 1f, 0f)); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, new Vector3(0f, 1f, 0f)); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 f = worldPosition - position;
			if (f.sqrMagnitude < 1e-12f) return;
			rotation = QMath.LookRotation(f, worldUp);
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

	// Quaternion and euler math used by Transform (Unity conventions: euler order Z, X, Y; degrees).
	internal static class QMath
	{
		const float Deg = 57.29578f;
		internal static Quaternion Mul(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		internal static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		internal static Quaternion Normalize(Quaternion q)
		{
			float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return m < 1e-12f ? new Quaternion(0f, 0f, 0f, 1f) : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}
		internal static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			float x = q.x * 2f, y = q.y * 2f, z = q.z * 2f;
			float xx = q.x * x, yy = q.y * y, zz = q.z * z, xy = q.x * y, xz = q.x * z, yz = q.y * z;
			float wx = q.w * x, wy = q.w * y, wz = q.w * z;
			return new Vector3(
				(1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
				(xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
				(xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
		}
		internal static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float m = axis.magnitude;
			if (m < 1e-12f) return new Quaternion(0f, 0f, 0f, 1f);
			double h = angle / Deg * 0.5;
			float s = (float)Math.Sin(h) / m;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
		}
		internal static Quaternion Euler(Vector3 e)
		{
			Quaternion qx = AngleAxis(e.x, new Vector3(1f, 0f, 0f));
			Quaternion qy = AngleAxis(e.y, new Vector3(0f, 1f, 0f));
			Quaternion qz = AngleAxis(e.z, new Vector3(0f, 0f, 1f));
			return Mul(Mul(qy, qx), qz);
		}
		internal static Vector3 ToEuler(Quaternion q)
		{
			q = Normalize(q);
			float sx = 2f * (q.w * q.x - q.y * q.z);
			float x, y, z;
			if (Math.Abs(sx) > 0.99999f) {
				x = (float)(Math.Sign(sx) * Math.PI / 2);
				y = (float)(2 * Math.Atan2(q.y, q.w));
				z = 0f;
			} else {
				x = (float)Math.Asin(sx);
				y = (float)Math.Atan2(2f * (q.w * q.y + q.x * q.z), 1f - 2f * (q.x * q.x + q.y * q.y));
				z = (float)Math.Atan2(2f * (q.w * q.z + q.x * q.y), 1f - 2f * (q.x * q.x + q.z * q.z));
			}
			return new Vector3(Wrap(x * Deg), Wrap(y * Deg), Wrap(z * Deg));
		}
		static float Wrap(float a)
		{
			a %= 360f;
			if (a < 0f) a += 360f;
			if (a >= 359.9999f) a = 0f;
			return a;
		}
		internal static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			Vector3 f = forward.normalized;
			Vector3 r = Vector3.Cross(up, f);
			if (r.sqrMagnitude < 1e-12f) r = Vector3.Cross(new Vector3(1f, 0f, 0f), f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
			float tr = m00 + m11 + m22;
			if (tr > 0f) {
				float s = (float)Math.Sqrt(tr + 1f) * 2f;
				return Normalize(new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s));
			} else if (m00 > m11 && m00 > m22) {
				float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				return Normalize(new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s));
			} else if (m11 > m22) {
				float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				return Normalize(new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s));
			} else {
				float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
				return Normalize(new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s));
			}
		}
	}
}
