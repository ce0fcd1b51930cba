/*
 * Turns touch input into pan, zoom and yaw for the airport camera rig, and only reads touches
 * while SceneLoader.gl.IsAirportSubView is false. One finger drags the rig. Two fingers pinch to
 * zoom, twist to yaw this object about Y, and move their midpoint to pan. The handlers share
 * touch_pos, past_touch_pos, touch_vec and is_camera_move, and run in the order began, moved,
 * ended, multi-touch. The last pan vector stays in touch_vec and shrinks by 0.9 each frame, so the
 * camera coasts after release.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {
	private Vector2 touchPos0, touchPos1;
	public AirportManager _AirportManager;
	public GameObject _CameraObject;
	public Camera _MainCamera;
	public GameObject _AudioListenerObject;
	private float sensitivity;
	private Vector2 touch_pos = Vector2.zero;
	Vector2 past_touch_pos = Vector2.zero;
	Vector2 touch_vec = Vector2.zero;
	private const float minPinchDistance		= 0.0f;
	private const float perspectiveZoomSpeed	= 0.125f;
	private const float orthoZoomSpeed			= 0.125f;
	private bool is_camera_move = false;
	private float pinchDistanceDelta;
	private float pinchDistance;
	private float pinchRatio;
	private float limitCameraDistance = 1200.0f;
	private float minZoom = 10.0f;
	private float maxZoom = 90.0f;

	void Awake() {
		pinchRatio = 5;
	}
	void Update () {
		if (!SceneLoader.gl.IsAirportSubView) {
			// Pan speed grows with frame time and field of view. At 60 fps and fov 40 it is 4 ×
			// 0.0167 × 1 ≈ 0.067 units per pixel, and at fov 80 it doubles, so a zoomed-in view
			// moves less per pixel.
			sensitivity = 4 * Time.deltaTime * (_MainCamera.fieldOfView / 40);
			
			TouchBegan ();
			TouchMoved ();
			TouchEnded ();
			MultiTouch ();
		}
		
		// Coasting runs even while the subview is open. A 20-pixel flick decays to 18, 16.2 and so
		// on, and stops after about 29 frames once both axes fall below 1.
		if (isCameraMoving()) {
			touch_vec *= 0.9f;
			CameraMove (touch_vec.x, touch_vec.y);
		}
	}
	
	void TouchBegan() {
		bool overRayObject = false;
		if (Input.touchCount != 1)	return;
		if (Input.GetTouch(0).phase != TouchPhase.Began)	return;
		
		touch_pos = Input.GetTouch(0).position;
		// A touch that begins over a UI element neither starts a drag nor cancels the current
		// coasting.
		if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject (Input.GetTouch(0).fingerId)) {
			overRayObject = true;
		}
		if (overRayObject == true)	return;
		// Zeroing the vector stops any glide left over from the previous flick as soon as a new
		// drag starts.
		touch_vec = Vector2.zero;
		if (!SceneLoader.gl.IsAirportSubView) {
			past_touch_pos = touch_pos;
			is_camera_move = true;
		}
	}
	
	void TouchMoved() {
		if (Input.touchCount != 1)	return;
		if (Input.GetTouch(0).phase != TouchPhase.Moved)	return;
		
		touch_pos = Input.GetTouch(0).position;
		if (is_camera_move == true) {
			// The per-frame finger delta is applied now and is also kept as the coasting velocity
			// for after release.
			touch_vec = touch_pos - past_touch_pos;
			// On a zero-length move, past_touch_pos is left unchanged.
			if (touch_vec.magnitude == 0)	return;
			CameraMove (touch_vec.x, touch_vec.y);
			past_touch_pos = touch_pos;
		}	
		
	}


	void TouchEnded() {
		bool overRayObject = false;
		if (Input.touchCount != 1)	return;
		if (Input.GetTouch(0).phase != TouchPhase.Ended)	return;
		// Only the drag flag is cleared; touch_vec is kept, so Update keeps coasting on the last
		// delta.
		if (is_camera_move == true)		is_camera_move = false;
		
		touch_pos = Input.GetTouch(0).position;
		if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject (Input.GetTouch(0).fingerId)) {
			overRayObject = true;
		}
		if (overRayObject == true)	return;
		
	}

	void MultiTouch() {
		bool overRayObject = false;
		// Needs exactly two touches, and only the first finger is tested against the UI.
		if (Input.touchCount != 2)	return;
		if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject (Input.GetTouch(0).fingerId)) {
			overRayObject = true;
		}
		if (overRayObject == true)	return;
		
		Touch touch0 = Input.touches[0];
		Touch touch1 = Input.touches[1];
		is_camera_move = true;
		// When a second finger lands, the reference point jumps to the midpoint, so the pan does
		// not leap by the gap between the old single finger and the midpoint.
		if (touch0.phase == TouchPhase.Began || touch1.phase == TouchPhase.Began) {
			touch_vec = Vector2.zero;
			past_touch_pos = (touch0.position + touch1.position) / 2;
		}
		
		// Must run before the zoom branch, because it sets pinchDistanceDelta for this frame.
		Calculate();
		
		CameraRotate ();
		
		// Zoom and midpoint panning happen only in frames where the distance between the fingers
		// changed.
		if( Mathf.Abs( pinchDistanceDelta ) > 0 ){
			if( _MainCamera.GetComponent<Camera>().orthographic ) {
				// ... change the orthographic size based on the change in distance between the touches.
				_MainCamera.orthographicSize -= pinchDistanceDelta * orthoZoomSpeed;
				
				// Make sure the orthographic size never drops below zero.
				_MainCamera.orthographicSize = Mathf.Max(GetComponent<Camera>().orthographicSize, 0.1f);
			}
			else {
				// Otherwise change the field of view based on the change in distance between the touches.
				_MainCamera.fieldOfView -= pinchDistanceDelta * perspectiveZoomSpeed;
				
				// Clamp the field of view to make sure it's between minZoom and maxZoom.
				_MainCamera.fieldOfView = Mathf.Clamp(_MainCamera.GetComponent<Camera>().fieldOfView, minZoom, maxZoom);
				
				// Moves the audio listener along its local Z with the zoom: z is 480 at fov 10 and
				// −320 at fov 90.
				_AudioListenerObject.transform.localPosition = new Vector3 (0, 0, 580 - _MainCamera.GetComponent<Camera>().fieldOfView * 10);
			}
			
			// The midpoint's movement pans the rig and also seeds the coasting once the fingers
			// lift.
			touch_vec = (touch0.position + touch1.position) / 2 - past_touch_pos;
			if (touch_vec.magnitude != 0) {
				CameraMove (touch_vec.x, touch_vec.y);
				past_touch_pos = (touch0.position + touch1.position) / 2;
			}
		}
		// When one finger lifts, the reference point becomes the remaining finger. is_camera_move
		// is still true, so TouchMoved continues the drag from there without a jump.
		if (touch0.phase == TouchPhase.Ended || touch1.phase == TouchPhase.Ended) {
			if (touch0.phase == TouchPhase.Ended) {
				past_touch_pos = Input.GetTouch(1).position;
			} else if (touch1.phase == TouchPhase.Ended) {
				past_touch_pos = Input.GetTouch(0).position;
			}
		}
	}
	
	private bool isCameraMoving() {
		// The int casts treat any component below one pixel as stopped.
		if ((int)Mathf.Abs (touch_vec.x) > 0 || (int)Mathf.Abs (touch_vec.y) > 0)
			return true;
		return false;
	}
	
	/// <summary>
	/// Compares the angle of the line between the fingers now with the angle from their
	/// previous-frame positions. Mathf.DeltaAngle gives the signed shortest difference, and it is
	/// scaled by π × pinchRatio, so a 1° twist yields about 15.7° of yaw in local space.
	/// </summary>
	void CameraRotate() {
		float pinchAngleDelta = 0;
		float pinchAngle = 0;
		
		Touch touch = Input.touches[0];
		Touch touch2 = Input.touches[1];
		
		float currentAngle = Angle(touch.position, touch2.position);
		float prevAngle = Angle(touch.position - touch.deltaPosition, touch2.position - touch2.deltaPosition);
		
		pinchAngleDelta = Mathf.DeltaAngle(prevAngle, currentAngle);
		
		if (Mathf.Abs (pinchAngleDelta) > 0) {
			pinchAngleDelta = pinchAngleDelta * Mathf.PI * pinchRatio;
		} else {
			currentAngle = pinchAngleDelta = 0;
		}
		
		float pinchMoveDelta = 0;
		
		Quaternion rotation = transform.rotation;
		if (Mathf.Abs (pinchAngleDelta) > 0) {
			Vector3 v = Vector3.zero;
			v.y = pinchAngleDelta;
			rotation = rotation * Quaternion.Euler (v);
		}
		transform.rotation = rotation;
		
		transform.position += Vector3.forward * pinchMoveDelta;
	}
	
	float Angle(Vector2 pos1, Vector2 pos2) {
		// from is the vector from pos1 to pos2; its angle is measured against the +X axis.
		var from = pos2 - pos1;
		var to = new Vector2(1, 0);
		
		var result = Vector2.Angle(from, to);
		// The Vector2 values widen to Vector3 with z = 0, so cross.z equals −from.y.
		var cross = Vector3.Cross(from, to);
		
		// Vectors below the X axis map to 360 − angle, giving a counterclockwise 0–360 result. For
		// example, (0, −1) gives 90, which becomes 270.
		if (cross.z > 0) {
			result = 360f - result;
		}
		
		return result;
	}
	
	private void CameraMove(float moveX, float moveY) {
		// Moves in the rig's own X/Z plane, opposite to the finger, so the scene follows the drag.
		_CameraObject.transform.Translate(new Vector3(-moveX * sensitivity, 0, -moveY * sensitivity), Space.Self);
		// Keeps the rig inside a square of ±limitCameraDistance on X and Z, and sets Y to 0
		// whenever it clamps.
		if (_CameraObject.transform.position.x < -limitCameraDistance) {
			_CameraObject.transform.position = new Vector3 (-limitCameraDistance, 0, _CameraObject.transform.position.z);
		} else if (transform.position.x > limitCameraDistance) {
			_CameraObject.transform.position = new Vector3 (limitCameraDistance, 0, _CameraObject.transform.position.z);
		}
		
		if (_CameraObject.transform.position.z < -limitCameraDistance) {
			_CameraObject.transform.position = new Vector3 (_CameraObject.transform.position.x, 0, -limitCameraDistance);
		} else if (transform.position.z > limitCameraDistance) {
			_CameraObject.transform.position = new Vector3 (transform.position.x, 0, limitCameraDistance);
		}
	}
	
	private void Calculate() {
		// Resets both values every call, so a frame in which neither finger moved gives no zoom.
		pinchDistance = pinchDistanceDelta = 0;
		if(Input.touchCount == 2 ) {

			Touch touch0 = Input.touches[0];
			Touch touch1 = Input.touches[1];

			if (touch0.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Moved) {
				// Find the position in the previous frame of each touch.
				Vector2 touch0PrevPos = touch0.position - touch0.deltaPosition;
				Vector2 touch1PrevPos = touch1.position - touch1.deltaPosition;
				
				// Find the magnitude of the vector (the distance) between the touches in each frame.
				pinchDistance = (touch0.position - touch1.position).magnitude;
				float prevTouchDeltaMag = (touch0PrevPos - touch1PrevPos).magnitude;
				
				// Find the difference in the distances between each frame.
				pinchDistanceDelta = pinchDistance - prevTouchDeltaMag;
				
				if(Mathf.Abs( pinchDistanceDelta ) > 0) {
					pinchDistanceDelta = pinchDistanceDelta * pinchRatio;
				} else {
					pinchDistance = pinchDistanceDelta = 0;
				}
			}
		}
	}

	float getAngle(Vector2 pos_1, Vector2 pos_2)
	{
		float rX = pos_2.x - pos_1.x;
		float rY = pos_2.y - pos_1.y;
		// The arguments are passed as (x, y), so the angle is measured from +Y toward +X. For
		// example, (1, 0) gives 90°.
		float rRad = Mathf.Atan2(rX,rY);
		float rDeg = rRad * 180 / Mathf.PI;
		rDeg = rDeg % 360;
		
		return rDeg;
	}
}
