/*
 * Drives one scripted plane through a looping airport scene as a frame-by-frame state machine held
 * in currentStep. OnEnable first builds a random plane model tinted with one ranked company's
 * colours and logo, then jumps into the path at the point chosen by gl.SetPlaneAnimationCut[0].
 * Update then moves the plane step by step: it descends and slows, turns in, taxis to a stop point
 * that depends on the airport level, and waits. It then reverses out, taxis to the runway, takes
 * off, climbs away, waits again and restarts with a new model. SetPlaneModel must run before
 * SetAnimationCut, because the stop positions use the height and offsets it computes from the
 * chosen model.
 */
using UnityEngine;

public class Plane_0_0 : MonoBehaviour 
{
	private Global gl;

	/// <summary>
	/// Index of the animation step that Update runs each frame, from 0 to 17; any other value makes
	/// the plane do nothing.
	/// </summary>
	private int currentStep;
	/// <summary>
	/// Current speed in units per second; each step eases it toward that step's target by
	/// multiplying it every frame.
	/// </summary>
	private float speed = 60f;
	/// <summary>
	/// Speed that steps 15 and 16 accelerate toward; it is not clamped, so the speed can end
	/// slightly above it.
	/// </summary>
	private float takeOffSpeed = 110f;
	/// <summary>
	/// Used both as the taxi speed and as the yaw rate in degrees per second for every forward
	/// turn.
	/// </summary>
	private float forwardSpeed = 15f;
	/// <summary>
	/// Cap on reversing speed in step 9, and the yaw rate in degrees per second while turning in
	/// reverse in step 10.
	/// </summary>
	private float backSpeed = 8f;
	/// <summary>
	/// Counter for the waits in steps 8 and 17; it grows by 0.1 per frame, so 180 is passed after
	/// about 1800 frames however long they last.
	/// </summary>
	private float delayTime;
	private float waitingTime = 180f;
	
	Quaternion change_angle;
	
	/// <summary>
	/// Taxi height for the current model, set by SetPlaneModel and read by both SetAnimationCut and
	/// Update.
	/// </summary>
	private float baseHeight;
	/// <summary>
	/// X and Z corrections from the chosen model's wing span and length relative to PlaneInfo[28],
	/// added to the per-level stop points.
	/// </summary>
	private float offsetPosX;
	private float offsetPosZ;
	
	/// <summary>
	/// Holds the eight recolourable body materials by fixed slot, matched by name in SetPlaneModel;
	/// a slot stays null, or keeps an earlier model's material, when the current model has no
	/// material of that name.
	/// </summary>
	private Material[] partMaterial = new Material[8];
	private Material modelLogo;
	
	void Awake() 
	{
		gl = GameObject.FindWithTag("Global").GetComponent<Global>();
	}
	
	/// <summary>
	/// Places the plane at the start of one stage of the path so the scene can open mid-animation:
	/// 0 is the far approach, 1 the first turn, 2 the run along X, 3 already stopped, 4 the taxi
	/// after reversing, 5 the runway. Any other value only resets delayTime.
	/// </summary>
	void SetAnimationCut (int set)
	{
		delayTime = 0;
		if (set == 0)
		{
			currentStep = 0;
			speed = 60;
			transform.position = new Vector3 (3000f, 204f, 246f);
			transform.localEulerAngles = new Vector3 (0, 270, 0);
		}
		else if (set == 1)
		{
			currentStep = 2;
			speed = forwardSpeed;
			transform.position = new Vector3 (-1016f, baseHeight, 246f);
			transform.localEulerAngles = new Vector3 (0, 270, 0);
		}
		else if (set == 2)
		{
			currentStep = 5;
			speed = forwardSpeed;
			transform.position = new Vector3 (-600, baseHeight, 102f);
			transform.localEulerAngles = new Vector3 (0, 90, 0);
		}
		else if (set == 3)
		{
			currentStep = 8;
			speed = 0;
			transform.localEulerAngles = new Vector3 (0, 180, 0);
			// Stop position for each airport level; Update's steps 5 and 7 use the same
			// coordinates, so the two tables must change together. For a level outside 0 to 7 the
			// position is left unchanged.
			if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 0)
			{
				transform.position = new Vector3 (405.5f + offsetPosX, baseHeight, -280.5f - offsetPosZ);	// (iLevel == 0)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 1)
			{
				transform.position = new Vector3 (305f + offsetPosX, baseHeight, -262.5f - offsetPosZ);	// (iLevel == 1)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 2)
			{
				transform.position = new Vector3 (697.5f + offsetPosX, baseHeight, -290.5f - offsetPosZ);	// (iLevel == 2)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 3)
			{
				transform.position = new Vector3 (654f - offsetPosX, baseHeight, -155.5f - offsetPosZ);		// (iLevel == 3)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 4)
			{
				transform.position = new Vector3 (626f + offsetPosX, baseHeight, -64.5f - offsetPosZ);		// (iLevel == 4)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 5)
			{
				transform.position = new Vector3 (683f + offsetPosX, baseHeight, -95.5f - offsetPosZ);		// (iLevel == 5)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 6)
			{
				transform.position = new Vector3 (752f - offsetPosX, baseHeight, -61.5f - offsetPosZ);		// (iLevel == 6)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7)
			{
				transform.position = new Vector3 (808f + offsetPosX, baseHeight, -134.5f - offsetPosZ);	// (iLevel == 7)
			}
		}
		else if (set == 4)
		{
			currentStep = 11;
			speed = forwardSpeed;
			transform.position = new Vector3 (750f, baseHeight, 102f);
			transform.localEulerAngles = new Vector3 (0, 90, 0);
		}		
		else if (set == 5)
		{
			transform.position = new Vector3 (800f, baseHeight, 246f);
			transform.localEulerAngles = new Vector3 (0, 270, 0);
			speed = forwardSpeed;
			currentStep = 15;
		}
	}

	/// <summary>
	/// Replaces the child model with one picked at random from the currently running models, then
	/// paints it and computes the height and offsets that depend on its size.
	/// </summary>
	void SetPlaneModel ()
	{
		if(transform.FindChild("Plane") != null)
		{
			Destroy(transform.FindChild("Plane").gameObject);
		}
		int randomNum = UnityEngine.Random.Range(0, gl.CurrentRunningPlaneModelNum);
		GameObject _model = Instantiate(Resources.Load<GameObject>("Airplane/Modelling/" + gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[randomNum]].name)) as GameObject;
		_model.name = "Plane";
		_model.transform.SetParent(transform);
		_model.transform.localPosition = Vector3.zero;
		_model.transform.localEulerAngles = Vector3.zero;
		_model.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
		_model.layer = 8;

		// Renderer.materials returns per-renderer instanced copies, which is why the names carry
		// the " (Instance)" suffix and why recolouring affects only this plane.
		Material[] mat = _model.GetComponent<Renderer>().materials;
		for (int i = 0; i < mat.Length; i++)
		{
			//	custom color
			if (mat[i].name.Equals("body_1 (Instance)"))
			{
				partMaterial[0] = mat[i];
			}
			else if (mat[i].name.Equals("body_2 (Instance)"))
			{
				partMaterial[1] = mat[i];
			}
			else if (mat[i].name.Equals("body_3 (Instance)"))
			{
				partMaterial[2] = mat[i];
			}
			else if (mat[i].name.Equals("wingTop (Instance)"))
			{
				partMaterial[3] = mat[i];
			}
			else if (mat[i].name.Equals("enginebody (Instance)"))
			{
				partMaterial[4] = mat[i];
			}
			else if (mat[i].name.Equals("backwing_1 (Instance)"))
			{
				partMaterial[5] = mat[i];
			}
			else if (mat[i].name.Equals("backwing_2 (Instance)"))
			{
				partMaterial[6] = mat[i];
			}
			else if (mat[i].name.Equals("body_4 (Instance)"))
			{
				partMaterial[7] = mat[i];
			}
			//	logo
			else if (mat[i].name.Equals("logo (Instance)"))
			{
				modelLogo = mat[i];
			}
		}
		//	see a competitor's plane
		int nSeeCompetitorIdx = 0;
		// Index 0 stands for the player's own company, using CompanyLogoIndex[0]; other indexes
		// map to UserRank[0, index-1]. Index 0 can be picked only while used_slot is above zero.
		if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot > 0)
		{
			nSeeCompetitorIdx = 0;
		}
		else
		{
			nSeeCompetitorIdx = 1;
		}
		// The integer Random.Range excludes its upper bound; with RankUserNum[0] = 5 and no used
		// slot, this picks 1 to 4.
		int nCompetitorIdx = UnityEngine.Random.Range(nSeeCompetitorIdx, UnityEngine.Mathf.Min(20, gl.RankUserNum[0]));
		for (int i = 0; i < 8; i++)
		{
			// Colours are stored as 0–255 channels, and a negative value in any channel leaves
			// that part with the model's own colour; for example (255,128,0) becomes (1, 0.502,
			// 0).
			if (partMaterial[i]!= null && gl.CompanyPlaneColor[nCompetitorIdx,i,0] >= 0 && gl.CompanyPlaneColor[nCompetitorIdx,i,1] >= 0 && gl.CompanyPlaneColor[nCompetitorIdx,i,2] >= 0)
			{
				partMaterial[i].color = new Color((float)gl.CompanyPlaneColor[nCompetitorIdx,i,0]/255f, (float)gl.CompanyPlaneColor[nCompetitorIdx,i,1]/255f, (float)gl.CompanyPlaneColor[nCompetitorIdx,i,2]/255f);
			}
		}
		//	custom logo
		if (modelLogo != null)
		{
			if (nCompetitorIdx == 0) 
			{
				// A negative logo index shows the no-logo texture with alpha 0, which hides the
				// logo; otherwise the numbered logo is loaded and only the alpha is forced to 1,
				// keeping the material's RGB.
				if( gl.CompanyLogoIndex[0] < 0 )
				{
					modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
					Color logo_color = Color.white;
					logo_color.a = 0f;
					modelLogo.color = logo_color;
				}
				else if (gl.CompanyLogoIndex[0] >= 0 )
				{
					modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.CompanyLogoIndex[0].ToString()).texture);
					Color logo_color = modelLogo.color;
					logo_color.a = 1f;
					modelLogo.color = logo_color;
				}
			}
			else
			{
				if( gl.UserRank[0, nCompetitorIdx-1].logo_idx < 0 )
				{
					modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
					Color logo_color = Color.white;
					logo_color.a = 0f;
					modelLogo.color = logo_color;
				}
				else if (gl.UserRank[0,nCompetitorIdx-1].logo_idx >= 0 )
				{
					modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.UserRank[0, nCompetitorIdx-1].logo_idx.ToString()).texture);
					Color logo_color = modelLogo.color;
					logo_color.a = 1f;
					modelLogo.color = logo_color;
				}
			}
		}
		
		// PlaneInfo[28] is the reference size; a model 3.53 shorter gives 8.5 - 2 = 6.5, and the
		// result never drops below 2.5.
		baseHeight = 8.5f - (gl.PlaneInfo[28].height-gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[randomNum]].height)/1.765f;
		if(baseHeight <= 2.5f) baseHeight = 2.5f;
		// A wing span 31.48 smaller gives offsetPosX = 1, and a length 6 shorter gives offsetPosZ
		// = 2, moving the stop point 2 units further along −Z.
		offsetPosX = (gl.PlaneInfo[28].wing_span-gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[randomNum]].wing_span)/31.48f;
		offsetPosZ = (gl.PlaneInfo[28].length-gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[randomNum]].length)/3f;
	}

	void OnEnable ()
	{
		SetPlaneModel();
		// This order matters: SetAnimationCut reads the baseHeight and offsets that SetPlaneModel
		// has just computed.
		SetAnimationCut(gl.SetPlaneAnimationCut[0]);

		// Mutes this plane's AudioSource when the global sound setting is 0.
		if(SceneLoader.gl.SoundOn == 0)
			GetComponent<AudioSource>().enabled = false;
		else
			GetComponent<AudioSource>().enabled = true;

		Debug.Log("Plane 0 : " + gl.SetPlaneAnimationCut[0]);
	}

	void OnDisable ()
	{
		this.gameObject.SetActive(false);
	}

	/////////////////////////////////////
	// Custom translate and rotate
	/////////////////////////////////////
	void ForwardLocal (float _speed)
	{
		transform.Translate (Vector3.forward * _speed * Time.deltaTime, Space.Self);
	}
	
	void ForwardWorld (float _speed)
	{
		// Moves along world −X whatever the plane faces, so approach and takeoff stay on a
		// straight line while the rotation is slerped for pitch.
		transform.Translate (Vector3.left * _speed * Time.deltaTime, Space.World);
	}
	
	void Back (float _speed)
	{
		transform.Translate (Vector3.back * _speed * Time.deltaTime, Space.Self);
	}
	
	void Down (float _speed)
	{
		transform.Translate (Vector3.down * _speed * Time.deltaTime, Space.World);
	}
	
	void Up (float _speed)
	{
		transform.Translate (Vector3.up * _speed * Time.deltaTime, Space.World);
	}

	void Stop ()
	{
		transform.Translate (Vector3.zero * Time.deltaTime, Space.World);
	}
	
	void TurnLeft (float _speed)
	{		
		// Reading localEulerAngles back gives values in 0 to 360, so subtracting past 0 wraps to
		// just under 360; step 14 depends on this.
		transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y - _speed * Time.deltaTime, transform.localEulerAngles.z);
	}
	void TurnRight (float _speed)
	{		
		transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y + _speed * Time.deltaTime, transform.localEulerAngles.z);
	}
	
	void TurnVertical (float _angle)
	{
		transform.Rotate (Vector3.right * _angle, Space.Self);
	}
	
	void TurnDown (float _angle)
	{
		transform.Rotate (Vector3.left * _angle, Space.Self);
	}
	/////////////////////////////////////
	// Plane animation step
	/////////////////////////////////////
	void Update()
	{
		// Each step ends by snapping position or yaw to its exact threshold before switching, so
		// overshoot from a long frame does not build up across steps.
		switch (currentStep)
		{
		case 0:// From World to Airport
			// Adjust plane angle
			ForwardWorld (speed);
			// Slerps toward an 8° pitch while sinking at 5 units per second from the spawn height
			// of 204 down to baseHeight.
			change_angle = Quaternion.Euler(-8f, 270f, 0f);
			transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 0.1f);
			// Adjust plane height
			if (transform.position.y > baseHeight)
			{
				Down (5f);
			}
			else
			{
				transform.position = new Vector3 (transform.position.x, baseHeight, transform.position.z);
				currentStep = 1;
			}
			break;
			
		case 1:// Forward to std position
			// Adjust plane angle
			if (speed > forwardSpeed)
			{
				// Decays speed by 0.2% per frame; going from 60 to 15 takes about 690 frames.
				speed = speed * 0.998f;
			}
			else
			{
				speed = forwardSpeed;
			}
			ForwardWorld (speed);
			change_angle = Quaternion.Euler(0f, 270f, 0f);
			transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 0.2f);
			// Arriving check
			if (transform.position.x < -1016f)
			{
				currentStep = 2;
			}
			break;
			
		case 2:// Left turn to Airport zone
			ForwardLocal (speed);
			// Turns 90° at 15° per second, which takes about 6 seconds while moving forward at
			// taxi speed.
			TurnLeft (forwardSpeed);
			if (transform.localEulerAngles.y <= 180f)
			{
				transform.localEulerAngles = new Vector3 (0f, 180f, 0f);
				currentStep = 3;
			}
			break;
			
		case 3:// Forward before adjust Airport puls position
			ForwardLocal (speed);
			
			if (transform.position.z < 160f)
			{
				transform.position = new Vector3 (transform.position.x, transform.position.y, 160f);
				currentStep = 4;
			}
			break;
			
		case 4:// Turn left to Airport pulse position
			ForwardLocal (speed);
			TurnLeft (forwardSpeed);
			if (transform.localEulerAngles.y <= 90f)
			{
				transform.localEulerAngles = new Vector3 (0f, 90f, 0f);
				currentStep = 5;
			}
			break;
			
		case 5:// Forward horizontal to Airport zone
			ForwardLocal (speed);
			// Each level's X here sits 58 below that level's stop X. A 90° turn at 15 units/s and
			// 15°/s has a radius of about 57.3, so the right turn in step 6 ends near the stop X.
			// Changing either speed breaks this alignment.
			float fDestination = 0f;
			if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 0)
			{
				fDestination = 347.5f + offsetPosX;	// (iLevel == 0)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 1)
			{
				fDestination = 247.5f + offsetPosX;	// (iLevel == 1)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 2)
			{
				fDestination = 639.5f + offsetPosX;	// (iLevel == 2)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 3)
			{
				fDestination = 596f - offsetPosX;		// (iLevel == 3)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 4)
			{
				fDestination = 568f + offsetPosX;		// (iLevel == 4)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 5)
			{
				fDestination = 625f + offsetPosX;		// (iLevel == 5)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 6)
			{
				fDestination = 694f - offsetPosX;		// (iLevel == 6)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7)
			{
				fDestination = 750f + offsetPosX;	// (iLevel == 7)
			}
			if (transform.position.x >= fDestination)
			{
				currentStep = 6;
			}
			break;
			
		case 6:// Turn right to Airport pulse position
			ForwardLocal (speed);
			TurnRight (forwardSpeed);
			if (transform.localEulerAngles.y >= 180f)
			{
				transform.localEulerAngles = new Vector3 (0f, 180f, 0f);
				currentStep = 7;
			}
			break;
			
		case 7:// Forward to Airport pulse
			// speed away
			if (speed > 1f)
			{
				// Slows by 0.2% per frame, with a floor of 1, while rolling toward the level's
				// stop Z.
				speed = speed * 0.998f;
			}
			else
			{
				speed = 1f;
			}
			ForwardLocal (speed);
			fDestination = 0f;
			if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 0)
			{
				fDestination = -280.5f  - offsetPosZ;	// (iLevel == 0)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 1)
			{
				fDestination = -262.5f  - offsetPosZ;	// (iLevel == 1)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 2)
			{
				fDestination = -290.5f  - offsetPosZ;	// (iLevel == 2)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 3)
			{
				fDestination = -155.5f  - offsetPosZ;		// (iLevel == 3)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 4)
			{
				fDestination = -64.5f  - offsetPosZ;		// (iLevel == 4)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 5)
			{
				fDestination = -95.5f   - offsetPosZ;		// (iLevel == 5)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 6)
			{
				fDestination = -61.5f  - offsetPosZ;		// (iLevel == 6)
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7)
			{
				fDestination = -134.5f  - offsetPosZ;	// (iLevel == 7)
			}
			if (transform.position.z <= fDestination)
			{
				transform.position = new Vector3 (transform.position.x, transform.position.y, fDestination);
				currentStep = 8;
				// Speed 0 holds the plane still during the wait in step 8.
				speed = 0f;
			}
			break;
			
		case 8://before turn horizontal
			delayTime = delayTime + 0.1f;
			if(waitingTime < delayTime)
			{
				delayTime = 0;
				currentStep = 9;
				// Reversing restarts from 0.5 because the step multiplies speed; starting from 0
				// would never accelerate.
				speed = 0.5f;
			}
			break;
			
		case 9:// Backward to Airport pulse position
			// speed up
			if (speed < backSpeed)
			{
				// Growing by 1% per frame from 0.5 reaches backSpeed 8 after about 280 frames.
				speed = speed * 1.01f;
			}
			else
			{
				speed = backSpeed;
			}
			Back (speed);
			// Facing yaw 180 means moving back goes toward +Z, so the plane reverses until Z
			// reaches 60.
			if (transform.position.z >= 60f)
			{
				transform.position = new Vector3 (transform.position.x, transform.position.y, 60f);
				currentStep = 10;
			}
			break;
			
		case 10:// Backward to Airport pulse position
			if (speed > 0.1f)
			{
				speed = speed * 0.994f;
			}
			else
			{
				speed = 0.1f;
			}

			Back (speed);
			// Turns at 8° per second, about 11 seconds for 90°, while speed decays toward a floor
			// of 0.1.
			TurnLeft (backSpeed);
			if (transform.localEulerAngles.y <= 90f)
			{
				transform.localEulerAngles = new Vector3 (0f, 90f, 0f);
				currentStep = 11;
			}
			break;

		case 11:// Forward horizontal to Airport zone
			if (speed < forwardSpeed)
			{
				speed = speed * 1.02f;
			}
			else
			{
				speed = forwardSpeed;
			}
			ForwardLocal (speed);
			// Level 7 uses a later turning point of 808; every other level turns at 790.
			if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7)
			{
				if (transform.position.x >= 808f)
				{
					transform.position = new Vector3 (808f, transform.position.y, transform.position.z);
					currentStep = 12;
				}
			}
			else
			{
				if (transform.position.x >= 790f)
				{
					transform.position = new Vector3 (790f, transform.position.y, transform.position.z);
					currentStep = 12;
				}
			}
			break;

		case 12:// Turn left toward runway
			if (speed < forwardSpeed)
			{
				speed = speed * 1.02f;
			}
			else
			{
				speed = forwardSpeed;
			}
			ForwardLocal (speed);
			TurnLeft (forwardSpeed);
			// Yaw decreases from 90 toward 0. The test uses < 1 rather than <= 0 because the
			// read-back angle wraps to near 360 instead of going negative.
			if (transform.localEulerAngles.y < 1)
			{
				transform.localEulerAngles = new Vector3 (0f, 0f, 0f);
				currentStep = 13;
			}
			break;
			
		case 13://Forward horizontal to runway start position
			ForwardLocal (speed);
			if (transform.position.z >= 190f)
			{
				transform.position = new Vector3 (transform.position.x, transform.position.y, 190f);
				currentStep = 14;
			}
			break;
			
		case 14://Turn left to start
			ForwardLocal (speed);
			TurnLeft (forwardSpeed);
			// After leaving 0, yaw reads back as about 359.75 and keeps falling. The step ends on
			// the first frame it lands between 180 and 270, giving a 90° turn to face −X.
			if (transform.localEulerAngles.y > 180f)
			{
				if (transform.localEulerAngles.y < 270f)
				{
					transform.localEulerAngles = new Vector3 (0f, 270f, 0f);
					currentStep = 15;
				}
			}
			break;
			
		case 15://Takeoff
			if (speed < takeOffSpeed)
			{
				speed = speed * 1.01f;
			}
			ForwardWorld (speed);
			
			// Pitches up and climbs at 3 units per second only past X = −580, so the plane first
			// accelerates along the runway.
			if (transform.position.x < -580f)
			{
				change_angle = Quaternion.Euler(-10f, 270f, 0f);
				transform.localRotation	= Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 1f);
				Up(3f);
			}
			if (transform.position.x <= -650f)
			{
				transform.position = new Vector3 (-650f, transform.position.y, transform.position.z);
				currentStep = 16;
			}
			break;
			
		case 16:
			if (speed < takeOffSpeed)
			{
				speed = speed * 1.01f;
			}
			ForwardWorld (speed);
			change_angle = Quaternion.Euler(-16f, 270f, 0f);
			transform.localRotation	= Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 1f);
			// Climbs at 15 units per second until the plane is far out at X = −5000.
			Up (15);
			if (transform.position.x <= -5000f)
			{
				transform.position = new Vector3 (-5000f, transform.position.y, transform.position.z);
				currentStep = 17;
			}
			break;
			
		case 17:
			delayTime = delayTime + 0.1f;
			if(waitingTime < delayTime)
			{
				delayTime = 0f;
				// Restarts the loop at the spawn point with a new random model. Because baseHeight
				// is recomputed here, the descent in step 0 targets the new model's height.
				currentStep = 0;
				speed = 60;
				transform.position = new Vector3 (3000f, 204f, 246f);
				SetPlaneModel();
			}
			break;
		default:
			break;
		}
	}
}
