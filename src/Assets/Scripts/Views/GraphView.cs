/*
 * Draws line charts with Vectrosity. It draws a frame around the panel, then one polyline per row
 * of gl.GraphData, scaled so the lowest value sits on the bottom edge and the highest on the top
 * edge.
 */
using UnityEngine;
using Vectrosity;

public class GraphView
{
	public int start_array_idx;
	public int lines;
	public Color line_color;
	public float line_width;
	public Color frame_color;
	public float frame_width;
	public int x_points;
	public int x_grid_gap;
	public string x_axis_label;
	public string y_axis_label;
	public long y_max_value;		// 0 : 자동

	// gl.GraphData 의 start_array_idx 줄부터 lines 줄을 panel 안에 그림
	public void drawGraph(Global gl, RectTransform panel)
	{
		float width = panel.rect.width;
		float height = panel.rect.height;
		float left = -width / 2f;
		float bottom = -height / 2f;

		// 테두리
		Vector3[] frame = {
			new Vector3(left, bottom, 0f), new Vector3(left + width, bottom, 0f),
			new Vector3(left + width, bottom + height, 0f), new Vector3(left, bottom + height, 0f),
			new Vector3(left, bottom, 0f)
		};
		AddLine("GraphFrame", frame, frame_color, frame_width, panel);

		// With fewer than two points only the frame is drawn; the x spacing below divides by
		// x_points - 1.
		if (x_points < 2)
			return;

		// y 범위
		long y_min = 0;
		long y_max = y_max_value;
		for (int l = start_array_idx; l < start_array_idx + lines; l++)
		{
			for (int i = 0; i < x_points; i++)
			{
				if (y_max_value == 0 && gl.GraphData[l, i] > y_max)
					y_max = gl.GraphData[l, i];
				if (gl.GraphData[l, i] < y_min)
					y_min = gl.GraphData[l, i];
			}
		}
		// Flat data, such as all zeros, would give a zero range, so raising y_max by 1 avoids
		// dividing by zero.
		if (y_max <= y_min)
			y_max = y_min + 1;

		for (int l = start_array_idx; l < start_array_idx + lines; l++)
		{
			Vector3[] points = new Vector3[x_points];
			for (int i = 0; i < x_points; i++)
			{
				// With x_points 5 and width 400, point 2 lands at left + 200, the centre of the
				// panel.
				float x = left + width * i / (x_points - 1);
				float y = bottom + height * (gl.GraphData[l, i] - y_min) / (y_max - y_min);
				points[i] = new Vector3(x, y, 0f);
			}
			AddLine("GraphLine" + l, points, line_color, line_width, panel);
		}
	}

	void AddLine(string name, Vector3[] points, Color color, float width, RectTransform panel)
	{
		VectorLine line = new VectorLine(name, points, null, width, LineType.Continuous);
		line.SetColor(color);
		line.rectTransform.SetParent(panel);
		line.Draw3D();
	}
}
