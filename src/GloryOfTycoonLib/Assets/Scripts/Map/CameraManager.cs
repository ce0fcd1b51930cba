/*
 * Drives the globe camera from touch input and keeps the city name labels in step with it. Update
 * runs the one-finger handlers (begin, drag, release) and the two-finger pinch handler. These feed
 * rotation through cameraRotate and zoom through the camera's field of view, and the last drag
 * vector in touch_vec then decays frame by frame to give inertia. CheckCitySymbol picks which
 * visible cities get labels and SetCityLabel places them. It must run before CheckFieldOfView
 * because both compare against past_fov, which only the latter updates. While
 * CameraRotateAnimation holds is_map_rotating, all touch handlers ignore input.
 */
using Etc.Classes.Lang;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TGlib;
using Etc.Classes.Date;
using UnityEngine.EventSystems;

public class CameraManager : MonoBehaviour {

	private Vector2 city_touch_start_pos = Vector2.zero;
	private Vector2 earth_touch_start_pos = Vector2.zero;
	
	/// <summary>
	/// The groups are shown or hidden together by setting every alpha to 1 or 0; element 0's alpha
	/// stands for the whole set.
	/// </summary>
	public CanvasGroup[] _labelCanvasGroup;

	public PlanetManager _pmgr;	
	public MainButtonManager _mainButtonManager;

	private List<int> _indexList;
	private Camera _camera;

	public const float MinZoom = 3.0f;
	public const float MaxZoom = 60f;
	/// <summary>
	/// Used both as a field-of-view limit in degrees for showing labels and as the tap tolerance in
	/// pixels for selecting a city.
	/// </summary>
	public const float LabelShowTreshold = 30f;

	private const float minPinchDistance = 0.0f;
	private const float perspectiveZoomSpeed = 0.15f;
	private const float orthoZoomSpeed = 0.15f;

	private Vector2 touch_vec = Vector2.zero;
	private Vector2 past_touch_pos, touch_pos;
	
	private Vector3 LABEL_SIZE;
	private int UNICODE_SIZE = 18;
	private int ASCII_SIZE   = 20;
	
	private string prefab_name = "city";
	
	private Transform _tr;
	private Ray _ray;
	private RaycastHit[] _hit_oj;
	
	/// <summary>
	/// Degrees of rotation per pixel of drag, recomputed every frame in Update.
	/// </summary>
	float sensitivity;
	float pinchRatio;
	float pinchDistance;
	float pinchDistanceDelta;

	bool is_planet_move;
	bool is_start_zoom_touch = false;
	
	int _labelCount;
	
	float rotate_X, rotate_Y;
	float desired_fov;
	/// <summary>
	/// Both start at MaxZoom, so no zoom change is seen on the first frame if the camera also
	/// starts there.
	/// </summary>
	float start_fov = MaxZoom;
	float past_fov  = MaxZoom;
	float SENSI_VALUE = 2.5f;
	
	int fov_direction = -1;
	bool is_map_rotating = false;

	public bool IsMapRotating {
		get {
			return this.is_map_rotating;
		}
		set {
			this.is_map_rotating = value;
		}
	}

	void Start () 
	{
		SceneLoader.Cmgr = this;

		is_map_rotating = false;

		_indexList = new List<int>();
		_camera = Camera.main;
		_tr = transform;
		LABEL_SIZE = new Vector3(0.00005f, 0.00005f, 0.00008f);
		// These override the field initializers: drag sensitivity 2.0 and a pinch delta multiplier
		// of 6.
		SENSI_VALUE = 2.0f;
		pinchRatio = 6.0f;
	}

	void Update()
	{
		// During the early tutorial steps the camera, labels and touch marks are all frozen.
		if (SceneLoader.gl != null && SceneLoader.gl.TutorialOn && SceneLoader.gl.TutorialIdx < 15) return;

		RotateCityTouchMark();

		// Scales with both frame time and zoom: at field of view 30 a drag turns the globe half as
		// far as at 60.
		this.sensitivity = SENSI_VALUE* Time.deltaTime * (_camera.fieldOfView / MaxZoom);

		TouchBegan();
		TouchMoved();
		TouchEnded();
		
		MultiTouch();

		CheckCitySymbol();
		CheckFieldOfView();

		// touch_vec keeps the last drag delta after release, and dividing it by 1.1 each frame
		// gives inertia. From 10 pixels it drops below 1 after 25 frames, at which point
		// isCameraRotating turns false.
		if(isCameraRotating()) 
		{
			if (touch_vec.magnitude != 0)
			{
				touch_vec /= 1.1f;
				cameraRotate(touch_vec);
			}
			
			// _labelCount above LabelNum means there are more cities on screen than labels, so the
			// whole set is hidden.
			if (_labelCount <= _pmgr.LabelNum && _labelCanvasGroup[0].alpha == 0)
			{
				for(int i=0; i<this._labelCanvasGroup.Length; i++)
					this._labelCanvasGroup[i].alpha = 1;
			}
			else if (_labelCount > _pmgr.LabelNum && _labelCanvasGroup[0].alpha == 1)
			{
				for(int i=0;i<this._labelCanvasGroup.Length; i++)
					this._labelCanvasGroup[i].alpha = 0;
			}
			// While zooming, CheckFieldOfView has already rebuilt every label, so here only labels
			// whose city changed are redone.
			if(SceneLoader.gl != null && SceneLoader.gl.IsZooming == false)
				SetCityLabel(false);
		}
	}

	private void RotateCityTouchMark()
	{
		for(int i=0; i<_pmgr.city_touch_mark.Length; i++)
		{
			// Grows from 1 at MinZoom to 2 at MaxZoom, e.g. field of view 31.5 gives 1.5; the
			// marks also spin 50 degrees per second.
			float plus_scale = (_camera.fieldOfView - CameraManager.MinZoom) / (CameraManager.MaxZoom - CameraManager.MinZoom) + 1f;   
			_pmgr.city_touch_mark[i].localScale = new Vector3(plus_scale, plus_scale, plus_scale);
			_pmgr.city_touch_mark[i].Rotate (0f, 0f, Time.deltaTime * 50f, Space.Self);
		}
	}

	private void TouchBegan() {
		if (this.is_map_rotating)
			return;

		var uibutton_clicked = false;

		if (Input.touchCount != 1)
			return;
		if (Input.GetTouch(0).phase != TouchPhase.Began)
			return;

		this._ray = _camera.ScreenPointToRay(Input.GetTouch(0).position);
		this.touch_pos = Input.GetTouch(0).position;
	
		// A touch that starts on UI is left to the UI and starts no drag.
		if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
		{
			uibutton_clicked = true;
		}
		
		if (uibutton_clicked == true)
			return;

		// 메인 버튼 리스트 제거
		if (this._mainButtonManager != null)
		{
			this._mainButtonManager.OnTouchButton(-2);
			if (this._mainButtonManager.isPromotionShow)
			{
				this._mainButtonManager.OnTouchPromotionList();
			}
		}
		
		// 오른쪽 위 옵션 리스트 제거
		if (SceneLoader.MoneyVCmgr != null && SceneLoader.MoneyVCmgr.isOptionShow)
		{
			SceneLoader.MoneyVCmgr.OnTouchOption();
		}
			
		this.touch_vec = Vector2.zero;
		// Layer mask 1 keeps only the Default layer. Hits are sorted nearest first because
		// RaycastAll returns them in no set order.
		this._hit_oj = Physics.RaycastAll(this._ray, Mathf.Infinity, 1);
		this._hit_oj = SortRaycastHitArray(_hit_oj);

		// Hitting nothing or the Earth starts a globe drag and records where a release would count
		// as a ground tap.
		if(this._hit_oj.Length <= 0) {					//Sky
			if( SceneLoader.gl != null && SceneLoader.gl.TutorialOn) 
				return;

			this.earth_touch_start_pos = this.touch_pos;
			this.past_touch_pos = this.touch_pos;
			this.is_planet_move = true;
		} else {
			if(this._hit_oj[0].collider.CompareTag("Earth")) {	//Earth
				if( SceneLoader.gl != null && SceneLoader.gl.TutorialOn) 
					return;

				this.earth_touch_start_pos = this.touch_pos;
				this.past_touch_pos = this.touch_pos;
				this.is_planet_move = true;
			}

			if(this._hit_oj[0].collider.CompareTag("City")) 		//City
			{
				if(SceneLoader.gl.CompanyIndex == 0) 
				{
					// Among the city hits in front of the first Earth hit, keeps the one whose
					// screen position lies closest to the finger and stores it in slot 0 for
					// TouchEnded.
					RaycastHit nearest_hit_pos = this._hit_oj[0];
					if (this._hit_oj.Length != 1 )
					{
						for(int i=0; i<_hit_oj.Length; i++)
						{
							if (this._hit_oj[i].collider.CompareTag("Earth")) 
								break;
							Vector2 nearest_hit_city_pos = _camera.WorldToScreenPoint(nearest_hit_pos.transform.position);
							Vector2 cur_hit_city_pos = _camera.WorldToScreenPoint(this._hit_oj[i].transform.position);
							if ((nearest_hit_city_pos - touch_pos).magnitude > (cur_hit_city_pos - touch_pos).magnitude)
							   nearest_hit_pos = this._hit_oj[i];
						}
						_hit_oj[0] = nearest_hit_pos;
					}
							   
					// A tap can only select a city while labels are shown.
					if(this._labelCanvasGroup[0].alpha == 1) {
						this.city_touch_start_pos = this.touch_pos;
					}

					this.past_touch_pos = this.touch_pos;
					this.is_planet_move = true;					
				}
				else if(SceneLoader.gl.CompanyIndex == 1) {
					if(SceneLoader.gl.TutorialOn)  
						return;

					this.earth_touch_start_pos = this.touch_pos;
					this.past_touch_pos = this.touch_pos;
					this.is_planet_move = true;
				}
			}
		}
	}
	
	private void TouchMoved() {

		if (this.is_map_rotating)
			return;

		if(SceneLoader.gl != null && SceneLoader.gl.TutorialOn)
			return;

		if (Input.touchCount != 1)
			return;
		if (Input.GetTouch(0).phase != TouchPhase.Moved)
			return;

		this.touch_pos = Input.GetTouch(0).position;

		// Rotation uses the delta since the previous frame, and that delta stays in touch_vec for
		// the inertia in Update.
		if (this.is_planet_move)
		{
			this.touch_vec = this.touch_pos - this.past_touch_pos;
			if(this.touch_vec.magnitude == 0)
				return;
		
			this.cameraRotate(this.touch_vec);
			
			this.past_touch_pos = this.touch_pos;
		}
	}
	
	private void TouchEnded() {
		if (this.is_map_rotating)
			return;

		bool uibutton_clicked = false;

		if (Input.touchCount != 1)
			return;
		if (Input.GetTouch(0).phase != TouchPhase.Ended)
			return;

		if (this.is_planet_move)
		{
			this.is_planet_move = false;
		}

		this.touch_pos = Input.GetTouch(0).position;

		if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
		{
			uibutton_clicked = true;
		}
	
		if (uibutton_clicked == true)
			return;

		// A release within LabelShowTreshold pixels of the city touch start counts as a city tap.
		// Otherwise, a release within 20 pixels of the ground touch start counts as a ground tap.
		if ((this.touch_pos - city_touch_start_pos).magnitude <= LabelShowTreshold 
		    && SceneLoader.gl.CompanyIndex == 0 && _hit_oj != null && _hit_oj.Length > 0 )
		{
			if(_hit_oj[0].collider.CompareTag("City") == true && this._labelCanvasGroup[0].alpha == 1) 
			{
				// City objects are named the prefix plus their index, e.g. "city12" gives 12.
				int city_num = int.Parse(_hit_oj[0].collider.gameObject.name.Replace(prefab_name,string.Empty));

				// The tutorial accepts only its main city before step 16, and only the tutorial's
				// end city from then on.
				if (SceneLoader.gl.TutorialOn)
				{	// 칸타스가 아닌 도시를 눌렀다. 
					if ( SceneLoader.gl.TutorialIdx < 16 && city_num != SceneLoader.gl.MainCity[0])
						return;
					if ( SceneLoader.gl.TutorialIdx >= 16 && city_num != SceneLoader.tutorialMgr.EndIdx )
						return;
				}
				SceneLoader.gl.PlaySound_SelectCity();
				Transform city_tr = _pmgr.cities[city_num].transform;
				city_tr.localScale = _pmgr.CityScale;
				// Scale is reset before the pulse, so a tap during an earlier pulse starts from
				// the base size.
				StartCoroutine(StartleCitySymbol(city_tr));
				if( Application.loadedLevelName != "SelectMainHub") {
					_pmgr.TouchCitySymbol(city_num);
				} else {
					_pmgr.TouchCitySymbolInSelectMainHubScene(city_num);
				}
			}
		} else if((this.touch_pos - earth_touch_start_pos).magnitude <= 20) { //지형 눌렀을때 삭제
			if(SceneLoader.gl != null && SceneLoader.gl.TutorialOn)  
				return;

			CloseCityInfoShow();
		}
		// Resetting both start positions and the zoom flag leaves the next touch to set them
		// afresh.
		is_start_zoom_touch = false;
		city_touch_start_pos = Vector2.zero;
		earth_touch_start_pos = Vector2.zero;
	}

	/// <summary>
	/// Pulses the symbol over three frames, growing by a tenth, then a fifth, then a tenth, then
	/// returning to the base scale.
	/// </summary>
	IEnumerator StartleCitySymbol ( Transform city_transform ) 
	{
		city_transform.localScale = _pmgr.CityScale + Vector3.one / 10.0f;
		yield return null;
		
		city_transform.localScale = _pmgr.CityScale + Vector3.one / 5.0f;
		yield return null;
		
		city_transform.localScale = _pmgr.CityScale + Vector3.one / 10.0f;
		yield return null;
		
		city_transform.localScale = _pmgr.CityScale;
	}

	/// <summary>
	/// Sorts in place by ascending hit distance using repeated swaps; arrays of zero or one element
	/// are returned as they are.
	/// </summary>
	private RaycastHit[] SortRaycastHitArray(RaycastHit[] arr)
	{
		if(arr.Length <= 1)
			return arr;

		for(int i=0; i<arr.Length; ++i) {
			for(int j=i; j<arr.Length; j++) {
				if(arr[i].distance > arr[j].distance) {
					RaycastHit temp = arr[i];
					arr[i] = arr[j];
					arr[j] = temp;
				}
			}
		}
		return arr;
	}

	private void CloseCityInfoShow()
	{
		// A release that ends a pinch must not close the city info.
		if(is_start_zoom_touch)
			return;

		if( SceneLoader.gl == null)
			return;

		if(SceneLoader.gl.CityInfoOn) 
			this._pmgr.OnTouchRouteInfoClear(0);

	}

	private void MultiTouch() {

		if (this.is_map_rotating)
			return;

		if(SceneLoader.gl != null && SceneLoader.gl.TutorialOn)
			return;

		if (Input.touchCount < 2)
			return;

		Touch touchZero = Input.touches[0];
        Touch touchOne = Input.touches[1];

		if (EventSystem.current.IsPointerOverGameObject(touchZero.fingerId) 
		    || EventSystem.current.IsPointerOverGameObject(touchOne.fingerId))
		{
			return;
		}
	
		// A newly placed finger resets inertia, takes the midpoint as the pan anchor and remembers
		// the starting zoom.
		if (touchZero.phase == TouchPhase.Began || touchOne.phase == TouchPhase.Began) 
		{
			this.touch_vec = Vector2.zero;
			this.past_touch_pos = (touchZero.position + touchOne.position) / 2.0f;
			this.start_fov = this._camera.fieldOfView;
			this.is_start_zoom_touch = true;
		}
		
		if (touchZero.phase == TouchPhase.Moved || touchOne.phase == TouchPhase.Moved) 
		{
			
			// The pinch delta is the change in finger distance since the last frame, rebuilt from
			// each touch's deltaPosition.
			this.pinchDistance = Vector2.Distance(touchZero.position, touchOne.position);
			var prevDistance = Vector2.Distance
				(touchZero.position - touchZero.deltaPosition, touchOne.position - touchOne.deltaPosition);
			
			this.pinchDistanceDelta = pinchDistance - prevDistance;
			
			// With minPinchDistance at zero, any nonzero change is scaled by pinchRatio.
			if (Mathf.Abs (this.pinchDistanceDelta) > minPinchDistance)
			{
				this.pinchDistanceDelta *= pinchRatio;
			}
			else 
			{
				pinchDistance = pinchDistanceDelta = 0;
			}
			
			if (Mathf.Abs (this.pinchDistanceDelta) > 0)
			{
				if (_camera.orthographic)
				{
					_camera.orthographicSize -= this.pinchDistanceDelta * orthoZoomSpeed;
					_camera.orthographicSize = Mathf.Max (_camera.orthographicSize, 0.1f);
					
				}
				else 
				{
					// The step shrinks with the sine of the angle, so zoom slows near MinZoom.
					// Example: fingers moving 10 pixels further apart at 60 degrees give 10 × 6 ×
					// 0.15 × 0.866 ≈ 7.8 degrees, taking the view to about 52.2.
					_camera.fieldOfView -= this.pinchDistanceDelta * perspectiveZoomSpeed * Mathf.Sin(Mathf.PI/180 * _camera.fieldOfView);
					
					_camera.fieldOfView = Mathf.Clamp (_camera.fieldOfView, MinZoom, MaxZoom);
				}
			}
			
			// Moving the finger midpoint pans the globe the same way a one-finger drag does.
			this.touch_vec = (touchZero.position + touchOne.position)/2.0f - this.past_touch_pos;
			if(this.touch_vec.magnitude != 0) 
			{
				cameraRotate(this.touch_vec);
				
				this.past_touch_pos = (touchZero.position + touchOne.position)/2.0f;
			}
		}
		
		if (touchZero.phase == TouchPhase.Ended || touchOne.phase == TouchPhase.Ended) 
		{
			// ReDrawWidth runs only after a zoom change of at least 15% of the start, e.g. 9
			// degrees from 60.
			if (Mathf.Abs(this.start_fov - _camera.fieldOfView) >= start_fov * 0.15f)
			{
				_pmgr.ReDrawWidth();
			}
			this.is_planet_move = false;

			// The position of the finger still down becomes the last touch position.
			if (touchZero.phase == TouchPhase.Ended)
			{
				this.past_touch_pos = Input.GetTouch(1).position;
			}
			else if (touchOne.phase == TouchPhase.Ended)
			{
				this.past_touch_pos = Input.GetTouch(0).position;
			}
			if (touchZero.phase == TouchPhase.Ended && touchOne.phase == TouchPhase.Ended) 
			{
				is_start_zoom_touch = false;
			}
		}
	}

	private void CheckCitySymbol() {
		if(SceneLoader.gl == null) return;

		// Visible cities are recounted only when the view has zoomed or is still turning.
		if (this.past_fov != this._camera.fieldOfView || isCameraRotating())
		{
			this._labelCount = 0;
			this._indexList.Clear();
			
			// Above the threshold the count is forced past LabelNum, so labels are hidden without
			// scanning.
			if ((int)_camera.fieldOfView > LabelShowTreshold) {
				_labelCount = _pmgr.LabelNum + 1;
				return;
			}
			
			for(int i=0;i<_pmgr.cities.Length;i++) {
				
				Vector3 screenPos =  _camera.WorldToScreenPoint(_pmgr.cities[i].transform.position);
				
				// A city counts when it is active, closer than 2.5 in depth and strictly inside
				// the screen. The scan stops at the first city past LabelNum, so _indexList holds
				// at most LabelNum entries.
				if( _pmgr.cities[i].activeSelf == true &&
				    screenPos.z < 2.5f &&
				    screenPos.x > 0f &&
				    screenPos.y > 0f &&
				    screenPos.x < Screen.width &&
				    screenPos.y < Screen.height) 
				{
					_labelCount++;
					
					if(_labelCount <= _pmgr.LabelNum) {
						_indexList.Add(i);
					}
					else {
						break;
					}
				}
			}
		}
	}

	private void CheckFieldOfView() {
		if (past_fov != _camera.fieldOfView) {
			if(SceneLoader.gl != null)
				SceneLoader.gl.IsZooming = true;

			if(_labelCount <= _pmgr.LabelNum && _labelCanvasGroup[0].alpha == 0) 
			{
				for(int i=0; i<this._labelCanvasGroup.Length; i++)
					this._labelCanvasGroup[i].alpha = 1;
			} 
			else if(_labelCount > _pmgr.LabelNum && _labelCanvasGroup[0].alpha == 1) 
			{
				for(int i=0;i<this._labelCanvasGroup.Length; i++)
					this._labelCanvasGroup[i].alpha = 0;
			} 
	
			// A zoom change alters label scale and offsets, so every label is rebuilt.
			SetCityLabel(true);
			
		}
		else if(SceneLoader.gl != null)
			SceneLoader.gl.IsZooming = false;
		
		// Stored last, after CheckCitySymbol has compared against the previous value this frame.
		past_fov = _camera.fieldOfView;
	}
	
	public void SetCityLabel () 
	{
		this.SetCityLabel(true);   
	}
	
	/// <summary>
	/// Label i shows city _indexList[i], and its name records that city so a refresh without the
	/// flag can skip it. Labels past the end of the list are blanked and named "Default".
	/// </summary>
	private void SetCityLabel(bool update_immediately_flag) {
		if(_labelCanvasGroup[0].alpha != 1) return;

		var gl = SceneLoader.gl;
		
		for(int i=0;i<this._indexList.Count; i++) 
		{
			int idx = this._indexList[i];
			
			string labelName = string.Format("{0}{1}", prefab_name, idx);
			
			if( update_immediately_flag == false &&
				this._pmgr.labels[i].name.Equals(labelName)) continue;
			
			_pmgr.labels[i].name = labelName;
			
			Transform label_tr = _pmgr.labels[i].transform;
			Transform city_tr = _pmgr.cities[idx].transform;
			
			// The label copies the city pose, is turned half a turn and set 0.0082 off along its
			// own z. Its scale is proportional to the field of view, e.g. 0.003 in x at 60, so its
			// size on screen stays roughly steady while zooming.
			label_tr.position = city_tr.position;
			label_tr.rotation = city_tr.rotation;
			label_tr.Rotate(0, 180, 0, Space.Self);
			label_tr.Translate(0,0,-0.0082f, Space.Self);
			
			label_tr.localScale = LABEL_SIZE * _camera.fieldOfView;
			
			var labelScript = _pmgr.labels[i].GetComponent<LabelPointer>();

			// Languages 0, 2 and 3 use the larger ASCII font size.
			if(gl.Language == 0 || gl.Language == 2 || gl.Language == 3)
				labelScript.cityName.fontSize = this.ASCII_SIZE;
			else
				labelScript.cityName.fontSize = this.UNICODE_SIZE;
			
			// A star and green text mark a city with any promotion: the player's own airports for
			// company 0, or the other user's promotion for company 1.
			if(SceneLoader.gl.CompanyIndex == 0) 
			{
				if(gl.UserAirport[idx,0].promotion > 0 ||
				   gl.UserAirport[idx,1].promotion > 0 ||
				   gl.UserAirport[idx,2].promotion > 0)
				{
					labelScript.cityName.color = gl.Green;
					labelScript.cityName.text  = string.Format("★{0}", gl.City[idx].name);
				}
				else
				{
					labelScript.cityName.color = Color.white;
					labelScript.cityName.text  = gl.City[idx].name;
				}
			} 
			else if(SceneLoader.gl.CompanyIndex == 1)
			{
				if(gl.OtherUserPromotion[idx] > 0)
				{
					labelScript.cityName.color = gl.Green;
					labelScript.cityName.text  = string.Format("★{0}", gl.City[idx].name);
				}
				else
				{
					labelScript.cityName.color = Color.white;
					labelScript.cityName.text  = gl.City[idx].name;
				}
			}
			else
			{
				labelScript.cityName.color = Color.white;
				labelScript.cityName.text  = gl.City[idx].name;
			}
			
			labelScript.cityName.rectTransform.localPosition = Vector3.zero;   
			labelScript.cityName.rectTransform.Translate(0,-0.0025f - _camera.fieldOfView * 0.00014f,0,Space.Self);

			for(int j=0; j<3; j++)
			{  
			    // Slot text reads used/owned followed by pending requests, e.g. "3/5  +2". With no
			    // owned slots only "+2" shows, and otherwise the slot is empty.
			    if(gl.UserAirport[idx,j].owned_slot > 0)
				{
					var extSlot = string.Empty;
					if (gl.UserAirport[idx,j].request_slot > 0)
						extSlot = string.Format("+{0}", gl.UserAirport[idx,j].request_slot);

					labelScript.airportSlot[j].text = string.Format("{0}/{1}  {2}", 
					                                                gl.UserAirport[idx,j].used_slot,
					                                                gl.UserAirport[idx,j].owned_slot,
					                                                extSlot);
				} 
				else if(gl.UserAirport[idx,j].owned_slot <= 0 && gl.UserAirport[idx,j].request_slot > 0)
				{
					labelScript.airportSlot[j].text = string.Format("+{0}", gl.UserAirport[idx,j].request_slot);	
				}
				else
				{
					labelScript.airportSlot[j].text = string.Empty;
				}

				// Slot lines align to the left edge of the name and step further down for each
				// airport index and as zoom widens.
				labelScript.airportSlot[j].rectTransform.anchoredPosition  = new Vector2(-labelScript.cityName.preferredWidth / 2, 0);
				labelScript.airportSlot[j].rectTransform.Translate(0,-0.0033f - _camera.fieldOfView * 0.0011f - _camera.fieldOfView * 0.00062f * j * (labelScript.airportSlot[j].fontSize/16f),0,Space.Self);
			}
		}
		
		for(int i=_indexList.Count;i<_pmgr.labels.Length;i++) {
			_pmgr.labels[i].name = "Default";


			var labelScript = _pmgr.labels[i].GetComponent<LabelPointer>();
			labelScript.cityName.text       = string.Empty;
			labelScript.airportSlot[0].text = string.Empty;
			labelScript.airportSlot[1].text = string.Empty;
			labelScript.airportSlot[2].text = string.Empty;
		}
	}
	
	/// <summary>
	/// Vertical drag pitches and horizontal drag yaws. Only positive yaw steps are capped at 25
	/// degrees, and the accumulated pitch is held within ±65.
	/// </summary>
	private void cameraRotate(Vector2 v) {
		float rot_x, rot_y;

		rot_x = v.y * sensitivity;
		rot_y = v.x * sensitivity;

		if(rot_y >= 25.0f ) {
			rot_y = 25f;
		}

		rotate_X += rot_x;
		rotate_Y += rot_y;
		rotate_X %= 360.0f;
		rotate_Y %= 360.0f;
		rotate_X = Mathf.Clamp(rotate_X, -65, 65);
		_tr.eulerAngles = new Vector3 (-rotate_X, rotate_Y, 0);
	}

	private bool isCameraRotating() {

		// Integer casts make sub-pixel leftover motion count as stopped.
		if((int)Mathf.Abs(touch_vec.x) > 0 || (int)Mathf.Abs(touch_vec.y) > 0 || is_map_rotating)
			return true;
		else 
			return false;
	}

	/// <summary>
	/// Takes euler angles from the transform, which lie from 0 to 360, and maps pitch back into the
	/// ±65 range that cameraRotate uses; e.g. x = 350 gives -350, then 10.
	/// </summary>
	public void SetCameraRotate(Vector3 euler)
	{
		rotate_X = -euler.x;
		rotate_Y = euler.y;
		rotate_X %= 360.0f;
		rotate_Y %= 360.0f;

		if(rotate_X < -65 && rotate_X + 360f < 65) 
		{
			rotate_X += 360;
		} else if (rotate_X > 65 && rotate_X - 360 > -65)
		{
			rotate_X -= 360;
		}
	}

	/// <summary>
	/// Compares whole degrees, so a target within the current degree does nothing. The direction
	/// and target are kept in fields that FovAnimation reads every frame.
	/// </summary>
	public void SetFieldOfViewAnimation (float des_fov, float speed) 
	{
		if ((int)_camera.fieldOfView == (int)des_fov)
			return;
		else if ((int)_camera.fieldOfView > (int)des_fov)
			fov_direction = -1;
		else
			fov_direction = 1;

		desired_fov = des_fov;
		// The last argument is a third of the distance, the stretch near the target where
		// FovAnimation slows down.
		StartCoroutine(FovAnimation(speed, (_camera.fieldOfView - des_fov)/3.0F));
	}
	
	/// <summary>
	/// Speed rises by 1 per frame up to desired_speed, falls by 1 once inside the final third, and
	/// never drops below 1. The loop ends by snapping to the target when the next step would reach
	/// or pass it. Example: 60 to 30 at speed 5 accelerates until the view is below 40, then slows
	/// to 1.
	/// </summary>
	private IEnumerator FovAnimation (float desired_speed, float constant_velocity_section)
	{
		float cur_speed = 0.0F;
		while (true)
		{
			if ( ( fov_direction == -1 && (_camera.fieldOfView + (fov_direction * cur_speed)) <= desired_fov) 
			     || ( fov_direction == 1 && (_camera.fieldOfView + (fov_direction * cur_speed)) >= desired_fov))
			{
				_camera.fieldOfView = desired_fov;
				break;
			}

			_camera.fieldOfView += fov_direction * cur_speed;
			
			if ((fov_direction == 1) && (desired_fov + constant_velocity_section) < _camera.fieldOfView)
			{
				cur_speed --;
			}
			else if ((fov_direction == -1) && (desired_fov + constant_velocity_section) > _camera.fieldOfView)
			{
				cur_speed --;
			}
			else if (cur_speed < desired_speed)
			{
				cur_speed ++;
			}
			cur_speed = Mathf.Clamp(cur_speed, 1f, desired_speed);
			yield return null;
		}
		yield return null;
		// Waits one more frame, then calls ReDrawWidth for the new zoom.
		SceneLoader.Pmgr.ReDrawWidth ();
	}
	
	public void SetRotateAnimation (int dest_idx, float remain_time)
	{
		StartCoroutine(CameraRotateAnimation(dest_idx, remain_time));
	}
	
	private IEnumerator CameraRotateAnimation (int dest_idx, float remain_time) 
	{
		// Blocks all touch handlers while iTween turns the camera.
		is_map_rotating = true;

		Vector3 city_pos = SceneLoader.Pmgr.GetCityPostion(dest_idx);  
		// Turns this object over remain_time seconds so its forward axis points along the negated
		// city position.
		iTween.RotateTo (gameObject, Quaternion.LookRotation(-city_pos).eulerAngles, remain_time);
		yield return new WaitForSeconds(remain_time);
		
		is_map_rotating = false;
		// Syncs the stored angles so the next drag starts from the tweened pose instead of
		// snapping back.
		SetCameraRotate(_tr.eulerAngles);
		
	}
	
}
