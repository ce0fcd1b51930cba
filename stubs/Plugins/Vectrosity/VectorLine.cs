// Stand-in for the bought asset Vectrosity (VectorLine, LineType): lines keep their points, colour and width; nothing is drawn.
using UnityEngine;

namespace Vectrosity
{
	public enum LineType
	{
		Continuous,
		Discrete
	}

	public class VectorLine
	{
		static Canvas s_canvas;
		static Canvas s_canvas3D;
		static Camera s_camera3D;

		public string name;
		public Vector3[] points3;
		public Material material;
		public float lineWidth;
		public LineType lineType;
		public Color color = Color.white;
		public RectTransform rectTransform;

		// The 2D canvas; made again after it has been destroyed.
		public static Canvas canvas {
			get {
				if (s_canvas == null)
					s_canvas = MakeCanvas("VectorCanvas");
				return s_canvas;
			}
		}

		// The canvas of lines drawn with Draw3D; made again after it has been destroyed.
		public static Canvas canvas3D {
			get {
				if (s_canvas3D == null)
					s_canvas3D = MakeCanvas("VectorCanvas3D");
				return s_canvas3D;
			}
		}

		public static Camera camera3D {
			get { return s_camera3D; }
		}

		public static void SetCamera3D(Camera camera)
		{
			s_camera3D = camera;
		}

		public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType)
		{
			this.name = name;
			this.points3 = points;
			this.material = material;
			this.lineWidth = width;
			this.lineType = lineType;
			GameObject go = new GameObject(name);
			rectTransform = go.AddComponent<RectTransform>();
			rectTransform.SetParent(canvas.transform);
		}

		public void SetColor(Color color)
		{
			this.color = color;
		}

		public void SetWidth(float width)
		{
			lineWidth = width;
		}

		// Fills the points with the cubic Bezier curve anchor1 -> anchor2 (control points control1, control2).
		public void MakeCurve(Vector3 anchor1, Vector3 control1, Vector3 anchor2, Vector3 control2)
		{
			if (points3 == null || points3.Length < 2)
				return;
			int segments = points3.Length - 1;
			for (int i = 0; i <= segments; i++) {
				float t = (float)i / segments;
				float u = 1f - t;
				points3[i] = anchor1 * (u * u * u) + control1 * (3f * u * u * t) + control2 * (3f * u * t * t) + anchor2 * (t * t * t);
			}
		}

		// Nothing is rendered; a line not yet placed elsewhere moves to the 3D canvas.
		public void Draw3D()
		{
			if (rectTransform == null)
				return;
			if (rectTransform.parent == null || (s_canvas != null && rectTransform.parent == s_canvas.transform))
				rectTransform.SetParent(canvas3D.transform);
		}

		static Canvas MakeCanvas(string name)
		{
			GameObject go = new GameObject(name);
			return go.AddComponent<Canvas>();
		}
	}
}
