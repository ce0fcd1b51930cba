/*
 * Turns pointer drags into rotation of a model: the transform given to setModelling turns around
 * Y, and its parent tilts around X. While a press is held, each frame's pointer movement becomes
 * rotation scaled by sensitivity and frame time. On release, the last movement becomes a spin in
 * degrees per frame. The SetNormalSpeed coroutine then eases that spin toward rot_speed and the
 * tilt toward rot_ang over 50 frames. Every method does nothing until setModelling has supplied
 * both transforms.
 */
using UnityEngine;
using System.Collections;

public class PlaneRotate : MonoBehaviour {
	private Transform planeModel;
	private Transform modelling;
	private bool isHandle = false;

	/// <summary>
	/// Counts overlapping presses, so only the first press starts a drag and only the last release
	/// ends it.
	/// </summary>
	private int touch_cnt = 0;

	private Vector2 past_touch_pos;
	private Vector2 touch_pos;
	private Vector2 touch_vec;
	private Vector2 reduce_vec;

	private float rotate_x;
	private float rotate_y;

	private float axis_x;
	public float sensitivity = 4.0f;
	public float rot_speed = 1.5f;
	public float rot_ang = 10.0f;

	public float rot_min_ang = -10.0f;
	public float rot_max_ang = 25.0f;

	void Awake()
	{
		rotate_x = 180.0f;
        rotate_y = rot_ang;

		axis_x = rot_speed;
		touch_vec = new Vector2(rot_speed, 0.0f);
	}

	public void setModelling(Transform tr)
	{
		modelling = tr;
		planeModel = modelling.parent;

		modelling.localEulerAngles = new Vector3(0.0f, rotate_x, 0.0f);
		planeModel.localEulerAngles = new Vector3(-rotate_y, 0.0f, 0.0f);

		axis_x = rot_speed;
		StartCoroutine("SetNormalSpeed");
	}

	void Update () {
		if(planeModel == null || modelling == null) return;

		if(isHandle)
		{
			if(Input.touchCount <= 0 && !Input.GetMouseButton(0))
			{
				OnPointerUp();
				return;
            }

			touch_pos = Input.touchCount > 0 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
			touch_vec = touch_pos - past_touch_pos;

			rotatePlane(touch_vec);
			if(Input.touchCount > 0 && Input.GetTouch(0).deltaPosition.x != 0)
			{
				if(Input.GetTouch(0).deltaPosition.x > 0)
				{
					axis_x = 0.01f;
				}
				else axis_x = -0.01f;
			}
		}
		else
		{
			// Inertia: each frame, x loses reduce_vec.x and y is replaced by reduce_vec.y, so the
			// tilt moves only while SetNormalSpeed runs. Example: x = 9 and rot_speed 1.5 give
			// 0.15 less per frame for 50 frames, settling at 1.5.
			touch_vec = new Vector2(touch_vec.x -= reduce_vec.x, reduce_vec.y);
			rotatePlane(touch_vec);
		}
	}

	private void rotatePlane(Vector2 touch_vec) {
		if(planeModel == null || modelling == null) return;

		if(isHandle)
		{
			// Example: a 20 px drag right with sensitivity 4 and a frame time of 0.016 s lowers
			// the yaw by 1.28 degrees.
			rotate_x -= touch_vec.x * sensitivity * Time.deltaTime;
			rotate_y -= touch_vec.y * sensitivity * Time.deltaTime;
		}
		else
		{
			rotate_x -= touch_vec.x;
			rotate_y -= touch_vec.y;
		}

		rotate_x %= 360.0f;
		rotate_y %= 360.0f;
        rotate_y = Mathf.Clamp(rotate_y, rot_min_ang, rot_max_ang);


		modelling.localEulerAngles = new Vector3(0.0f, rotate_x, 0.0f);
		planeModel.localEulerAngles = new Vector3(-rotate_y, 0.0f, 0.0f);

		if(isHandle) past_touch_pos = touch_pos;
	}

	/// <summary>
	/// gap_x is the distance from the current spin to rot_speed, keeping the spin's direction.
	/// Example: -6 gives -4.5, so the spin eases to -1.5.
	/// </summary>
	IEnumerator SetNormalSpeed() {
        float gap_x = 0.0f;
        float gap_y = 0.0f;

        if (touch_vec.x >= 0)
        {
            gap_x = touch_vec.x - rot_speed;
        }
		if(touch_vec.x < 0) {
			gap_x = touch_vec.x + rot_speed;
        }

        // Unity reports X euler in [0, 360), so a negative tilt reads near 360. Each branch sets
        // gap_y so that 50 steps bring rotate_y back to rot_ang. Example: X = 345 (rotate_y 15)
        // gives gap_y 5, which removes 0.1 per frame.
        if (planeModel.localEulerAngles.x % 360 >= 0.0f && planeModel.localEulerAngles.x % 360 <= (rot_min_ang*-1) + 1)
        {
            gap_y = (-rot_ang - planeModel.localEulerAngles.x);
        }
        else if (planeModel.localEulerAngles.x % 360 <= 360)
        {
            if (planeModel.localEulerAngles.x % 360 >= 360 - rot_max_ang)
            {
                gap_y = 360 - rot_ang - planeModel.localEulerAngles.x;
            }
        }

        float loog_cnt = 50.0f;

        for (int i = 0; i < loog_cnt; i++)
        {
            reduce_vec = new Vector2(gap_x / loog_cnt, gap_y / loog_cnt);
            yield return null;
        }

        reduce_vec = Vector2.zero;
        StopCoroutine("SetNormalSpeed");
	}

	public void OnPointerDown() {
		if(planeModel == null || modelling == null) return;

		touch_cnt ++;
		
		if(touch_cnt > 1) return;

		StopCoroutine("SetNormalSpeed");
		
		isHandle = true;
		past_touch_pos = Input.touchCount > 0 ? new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y) : (Vector2)Input.mousePosition;
	}

	public void OnPointerUp() {
		if(planeModel == null || modelling == null) return;

		touch_cnt --;

		if(touch_cnt > 0) return;
		touch_cnt = 0;

		// With no movement in the last frame, the last horizontal touch direction (±0.01) is used
		// instead.
		if(touch_vec.x == 0) touch_vec.x = axis_x;
		isHandle = false;

		// Converts the last pixel delta into degrees per frame, limited to ±15. Example: 100 px ×
		// 4 × 0.016 = 6.4.
		touch_vec.x = Mathf.Clamp(touch_vec.x * sensitivity * Time.deltaTime, -15.0f, 15.0f);
		StartCoroutine("SetNormalSpeed");
	}
}
