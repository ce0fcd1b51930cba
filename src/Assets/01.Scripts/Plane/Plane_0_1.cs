/*
 * Runs one decorative airplane through an endless airport loop: it descends and lands, taxis to a
 * parking spot chosen by the airport level, waits, pushes back, taxis to the runway, takes off,
 * then respawns far to the east with a new random model. OnEnable first calls SetPlaneModel, which
 * picks the model, paints it in one company's colors and logo, and computes baseHeight and the
 * parking offsets. It then calls SetAnimationCut to jump into the loop at a preset point. The
 * order matters because those cut positions read baseHeight and the offsets. Update is a state
 * machine on currentStep, and each case advances when a position or yaw threshold is crossed.
 */
using UnityEngine;

public class Plane_0_1 : MonoBehaviour
{

	/// <summary>
	/// Set in Awake and read on every frame for the airport level, plane data, company colors and
	/// logos.
	/// </summary>
	Global gl;

	/// <summary>
	/// Current movement speed, passed each frame to the movement helpers and raised or lowered by
	/// the Update steps.
	/// </summary>
	float speed = 60f;
	float takeOffSpeed = 110.0f;
	float forwardSpeed = 15.0f;
	float backSpeed = 8f;
	/// <summary>
	/// Selects the Update switch case, 0 through 17.
	/// </summary>
	int currentStep;
	/// <summary>
	/// Grows by 0.1 per frame in the waiting steps and must pass waitingTime (180), so a wait lasts
	/// about 1800 frames; its length in seconds depends on frame rate.
	/// </summary>
	float delayTime = 0f;
	float waitingTime = 180f;

	/// <summary>
	/// Ground height for the current model, set by SetPlaneModel.
	/// </summary>
	float baseHeight;
	/// <summary>
	/// Shift the parking targets by how much the current model differs in size from the model at
	/// PlaneInfo index 72.
	/// </summary>
	float offsetPosX, offsetPosZ;

	/// <summary>
	/// Slot index matches the part index (second index) of gl.CompanyPlaneColor.
	/// </summary>
	Material[] partMaterial = new Material[8];
	Material modelLogo;

	/// <summary>
	/// Target rotation for the Slerp calls in the flying steps.
	/// </summary>
	Quaternion change_angle;

	void Awake()
	{
		// Awake runs before the first OnEnable, so gl is ready when SetPlaneModel reads it.
		gl = GameObject.FindWithTag ("Global").GetComponent<Global> ();
	}

	/// <summary>
	/// Jumps into the loop: sets 0 to 5 map to steps 0, 2, 5, 8, 11 and 15, placing the plane where
	/// that step expects it. Any other value only resets delayTime and keeps the current step.
	/// </summary>
	void SetAnimationCut(int set)
	{
		delayTime = 0f;
		if(set == 0){
			currentStep = 0; // Set Animation Cut, 1 step
			speed = 60f; // Speed set, forward
			transform.position = new Vector3 (3000, 204, 246);
			transform.localEulerAngles = new Vector3 (0, 270, 0);
		}
		else if(set == 1){
			currentStep = 2; // Set Animation Cut, 3 step
			speed = forwardSpeed; // Speed set, forward
			transform.position = new Vector3 (-1016, baseHeight, 246);
			transform.localEulerAngles = new Vector3 (0, 270, 0);
		}
		else if(set == 2){
			currentStep = 5; // Set Animation Cut, 6 step
			speed = forwardSpeed; // Speed set, forward
			transform.position = new Vector3 (-600, baseHeight, 102);
			transform.localEulerAngles = new Vector3 (0, 90, 0);
		}
		else if(set == 3){
			// Parks the plane on the same per-level spot that step 7 stops at. For levels 3, 4 and
			// 6 offsetPosX is subtracted rather than added. A level outside 0 to 7 leaves the
			// position unchanged.
			currentStep = 8; // Set Animation Cut, waiting step - on area
			speed = 0; // Speed set, stop
			transform.localEulerAngles = new Vector3 (0, 180, 0);

			if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 0) {
				transform.position = new Vector3 (589f + offsetPosX, baseHeight, -289 - offsetPosZ); // on the Second Area
			}
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 1) {
				transform.position = new Vector3 (482f + offsetPosX, baseHeight, -272 - offsetPosZ); // on the Third Area
			}
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 2) {
				transform.position = new Vector3 (521f + offsetPosX, baseHeight, -298 - offsetPosZ); // on the Fourth Area
			}
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 3) {
				transform.position = new Vector3 (567.5f - offsetPosX, baseHeight, -95 - offsetPosZ); // on the Fifth Area
			}
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 4) {
				transform.position = new Vector3 (442f - offsetPosX, baseHeight, -141 - offsetPosZ); // on the Sixth Area
			}
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 5) {
				transform.position = new Vector3 (595f + offsetPosX, baseHeight, -178 - offsetPosZ); // on the Seventh Area
			}
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 6) {
				transform.position = new Vector3 (633f - offsetPosX, baseHeight, -12.5f - offsetPosZ); // on the Eighth Area
			}
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7) {
				transform.position = new Vector3 (722f + offsetPosX, baseHeight, -229.5f - offsetPosZ); // on the Ninth Area
			}
		}
		else if(set == 4){
			currentStep = 11; // Set Animation Cut, 12 step
			speed = forwardSpeed; // Speed set, forward
			transform.position = new Vector3 (750f, baseHeight, 102);
			transform.localEulerAngles = new Vector3 (0, 90, 0);
			
		}
		else if(set == 5){
			// Runway entry point; step 15 then accelerates along world -X for takeoff.
			transform.position = new Vector3 (800f, baseHeight, 246);
			transform.localEulerAngles = new Vector3 (0, 270, 0);
			speed = forwardSpeed; // Speed set, forward
			currentStep = 15; // Set Animation Cut, 16 step
		}
	}

	/// <summary>
	/// Replaces the child named "Plane" with a random model, colors its parts and logo for a random
	/// company, and recomputes baseHeight and the offsets. It is called from OnEnable and again
	/// when each loop ends.
	/// </summary>
	void SetPlaneModel()
	{
		if (transform.FindChild ("Plane") != null) {
			Destroy (transform.FindChild ("Plane").gameObject);
		}

		// The integer overload of Random.Range excludes the upper bound, so the index is 0 to
		// CurrentRunningPlaneModelNum - 1.
		int rndPlaneModel = UnityEngine.Random.Range (0, gl.CurrentRunningPlaneModelNum);

		GameObject modelObj = Instantiate (Resources.Load<GameObject> ("Airplane/Modelling/" + gl.PlaneInfo [gl.CurrentRunningPlaneModelIdx [rndPlaneModel]].name));

		modelObj.name = "Plane";
		modelObj.transform.SetParent (transform);
		modelObj.transform.localPosition = Vector3.zero;
		modelObj.transform.localEulerAngles = Vector3.zero;
		modelObj.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
		modelObj.layer = 8;

		Material[] tmpMaterials;
		// Renderer.materials hands back per-renderer instance materials, whose names carry the "
		// (Instance)" suffix matched below. Coloring them affects only this model.
		tmpMaterials = modelObj.GetComponent<Renderer> ().materials;

		// Only the nine listed names are captured; any other material keeps its own look.
		for (int i = 0; i < tmpMaterials.Length; i++) {
			if (tmpMaterials [i].name.Equals ("body_1 (Instance)")) {
				partMaterial [0] = tmpMaterials [i];
			} else if (tmpMaterials [i].name.Equals ("body_2 (Instance)")) {
				partMaterial [1] = tmpMaterials [i];
			} else if (tmpMaterials [i].name.Equals ("body_3 (Instance)")) {
				partMaterial [2] = tmpMaterials [i];
			} else if (tmpMaterials [i].name.Equals ("wingTop (Instance)")) {
				partMaterial [3] = tmpMaterials [i];
			} else if (tmpMaterials [i].name.Equals ("enginebody (Instance)")) {
				partMaterial [4] = tmpMaterials [i];
			} else if (tmpMaterials [i].name.Equals ("backwing_1 (Instance)")) {
				partMaterial [5] = tmpMaterials [i];
			} else if (tmpMaterials [i].name.Equals ("backwing_2 (Instance)")) {
				partMaterial [6] = tmpMaterials [i];
			} else if (tmpMaterials [i].name.Equals ("body_4 (Instance)")) {
				partMaterial [7] = tmpMaterials [i];
			} else if(tmpMaterials [i].name.Equals("logo (Instance)")) {
				modelLogo = tmpMaterials [i];
			}
		}

		// Index 0 means the player's own company. The player is in the draw only when they use a
		// slot at the selected airport; otherwise only ranked rivals are drawn.
		int startNum = 0;
		if (gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot > 0) {			
			startNum = 0; // from me
		} else {
			startNum = 1; // from other company
		}

		// With RankUserNum[0] = 5 and startNum 1, tRanNum is 1 to 4. A rival at tRanNum n is read
		// from UserRank[0, n - 1].
		int tRanNum = UnityEngine.Random.Range (startNum, Mathf.Min (20, gl.RankUserNum [0]));

		for (int i = 0; i < 8; i++) {
			if (partMaterial [i] != null) {
				// Any negative channel means no custom color for that part, so the model's own
				// color stays.
				if (gl.CompanyPlaneColor [tRanNum, i, 0] >= 0 && gl.CompanyPlaneColor [tRanNum, i, 1] >= 0 && gl.CompanyPlaneColor [tRanNum, i, 2] >= 0) {
					// Stored channels are 0 to 255; Unity colors take 0 to 1.
					partMaterial [i].color = new Color (gl.CompanyPlaneColor [tRanNum, i, 0] / 255f, gl.CompanyPlaneColor [tRanNum, i, 1] / 255f, gl.CompanyPlaneColor [tRanNum, i, 2] / 255f);
				}
			}
		}

		if (modelLogo != null) {
			if (tRanNum == 0) {
				// A negative logo index loads the no_logo texture and sets alpha 0, which hides
				// the logo.
				if (gl.CompanyLogoIndex [0] < 0) {
					modelLogo.SetTexture ("_MainTex", Resources.Load<Sprite> ("Sprite/Logo/no_logo").texture);
					Color logoColor = Color.white;
					logoColor.a = 0f;
					modelLogo.color = logoColor;
				} else if (gl.CompanyLogoIndex [0] >= 0) {
					modelLogo.SetTexture ("_MainTex", Resources.Load<Sprite> ("Sprite/Logo/logo_" + (gl.CompanyLogoIndex [0]).ToString ()).texture);
					Color logoColor = modelLogo.color;
					logoColor.a = 1f;
					modelLogo.color = logoColor;
				}
			} else {
				if (gl.UserRank [0, tRanNum - 1].logo_idx < 0) {
					modelLogo.SetTexture ("_MainTex", Resources.Load<Sprite> ("Sprite/Logo/no_logo").texture);
					Color logoColor = Color.white;
					logoColor.a = 0f;
					modelLogo.color = logoColor;
				} else if (gl.UserRank [0, tRanNum - 1].logo_idx >= 0) {
					modelLogo.SetTexture ("_MainTex", Resources.Load<Sprite> ("Sprite/Logo/logo_" + (gl.UserRank [0, tRanNum - 1].logo_idx).ToString ()).texture);
					Color logoColor = modelLogo.color;
					logoColor.a = 1f;
					modelLogo.color = logoColor;
				}
			}
		}

		// Example: reference height 20 and model height 16 give 6.5 - 4 / 1.765 ≈ 4.23. Large
		// height differences are clamped to a floor of 2.5.
		baseHeight = 6.5f - ((gl.PlaneInfo [72].height - gl.PlaneInfo [gl.CurrentRunningPlaneModelIdx [rndPlaneModel]].height) / 1.765f); 
		if (baseHeight <= 2.5f)
			baseHeight = 2.5f;

		// Example: wing spans 60 and 44 give 16 / 31.48 ≈ 0.51 units of x shift; length
		// differences are divided by 3 for z.
		offsetPosX = (gl.PlaneInfo [72].wing_span - gl.PlaneInfo [gl.CurrentRunningPlaneModelIdx [rndPlaneModel]].wing_span) / 31.480f; // first position x
		offsetPosZ = (gl.PlaneInfo [72].length - gl.PlaneInfo [gl.CurrentRunningPlaneModelIdx [rndPlaneModel]].length) / 3.0f; // first position z
	}

	void OnEnable()
	{
		// Rerolled on each activation; it must run before SetAnimationCut, whose positions use
		// baseHeight and the offsets.
		SetPlaneModel ();

		SetAnimationCut (gl.SetPlaneAnimationCut [1]);

		// Sound effect setting
		if (SceneLoader.gl.SoundOn == 0) {
			GetComponent<AudioSource> ().enabled = false;
		} else {
			GetComponent<AudioSource> ().enabled = true;
		}

		Debug.Log ("Plane 1 : "+gl.SetPlaneAnimationCut [1].ToString());
	}

	void OnDisable()
	{
		gameObject.SetActive (false);
	}

	// Move Forward, Backward
	void ForwardLocal(float _speed)
	{
		// All movement helpers scale by Time.deltaTime, so speeds are units per second.
		// ForwardWorld always moves along world -X whatever the facing; ForwardLocal and Back
		// follow the plane's own facing.
		transform.Translate (Vector3.forward * _speed * Time.deltaTime, Space.Self);
	}
	void ForwardWorld(float _speed)
	{
		transform.Translate (Vector3.left * _speed * Time.deltaTime, Space.World);
	}
	void Back(float _speed)
	{
		transform.Translate (Vector3.back * _speed * Time.deltaTime,Space.Self);
	}

	// Move Up, Down
	void Down(float _speed)
	{
		transform.Translate (Vector3.down * _speed * Time.deltaTime,Space.World);
	}
	void Up(float _speed)
	{
		transform.Translate (Vector3.up * _speed * Time.deltaTime,Space.World);
	}
	void Stop()
	{
		transform.Translate (Vector3.zero * Time.deltaTime,Space.World);
	}	

	// Left, Right corner
	void TurnLeft(float _speed)
	{		
		// Yaw changes by _speed degrees per second. Unity reports localEulerAngles.y in 0 to 360,
		// so the steps below test for crossing a value and then snap to it.
		transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y - _speed * Time.deltaTime, transform.localEulerAngles.z);
	}
	void TurnRight(float _speed)
	{
		transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y + _speed * Time.deltaTime, transform.localEulerAngles.z);
	}

	// Angle..Top, Bottom
	void TurnVertical(float _angle)
	{
		transform.Rotate (Vector3.right * _angle,Space.Self);
	}
	void TurnDown(float _angle)
	{
		transform.Rotate (Vector3.left * _angle,Space.Self);
	}

	void Update()
	{
		// Each step snaps position or yaw exactly onto its threshold before advancing, so the next
		// step starts from a known point.
		switch (currentStep) {
		// Step 1
		case 0:
			// Approach from x 3000 at height 204, sinking 5 units per second to baseHeight while
			// the nose eases toward -8 degrees of pitch.
			ForwardWorld (speed);
			change_angle = Quaternion.Euler (-8, 270, 0);
			transform.localRotation = Quaternion.Slerp (transform.localRotation, change_angle, Time.deltaTime * 0.1f);
			
			if (transform.position.y > baseHeight) {
				Down (5.0f);
			} else {
				transform.position = new Vector3 (transform.position.x, baseHeight, transform.position.z);
				currentStep++;
			}
			break;

		// Step 2
		case 1:
			if (speed > forwardSpeed)
			{
				// A 0.998 factor per frame takes speed from 60 to 15 in about ln(0.25) / ln(0.998)
				// ≈ 692 frames.
				speed = speed * 0.998f;
			}
			else{
				speed = forwardSpeed;
			}
			ForwardWorld (speed);
			change_angle = Quaternion.Euler (0, 270, 0);
			transform.localRotation = Quaternion.Slerp (transform.localRotation, change_angle, Time.deltaTime * 0.2f);

			// Crossing x -1016 matches the start of cut 1.
			if (transform.position.x < -1016) {
				currentStep++;
			}
			break;

		// Step 3
		case 2:
			ForwardLocal (speed);
			TurnLeft (forwardSpeed);
			// Left turn from 270 at 15 degrees per second reaches 180, which faces world -Z, in 6
			// seconds.
			if (transform.localEulerAngles.y <= 180) {
				transform.localEulerAngles = new Vector3 (0, 180, 0);
				currentStep++;
			}
			break;

		// Step 4
		case 3:
			ForwardLocal (speed);
			if (transform.position.z < 160) {
				transform.position = new Vector3 (transform.position.x, transform.position.y, 160);
				currentStep++;
			}
			break;

		// Step 5
		case 4:
			ForwardLocal (speed);
			TurnLeft (forwardSpeed);
			// Facing 90 is world +X, the heading cut 2 starts with.
			if (transform.localEulerAngles.y <= 90) {
				transform.localEulerAngles = new Vector3 (0, 90, 0);
				currentStep++;
			}
			break;

		// Step 6
		case 5:				
			ForwardLocal (speed);
			
			// X where the turn toward the parking spot begins, per airport level. Example: level 0
			// with offsetPosX 0.5 gives 531.5. Levels 3 and up add 45, and a level outside 0 to 7
			// leaves 0.
			float posX1=0;
			if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 0) {
				posX1 = 531f + offsetPosX; // on the Second Area
			}
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 1) {
				posX1 = 424f + offsetPosX; // on the Third Area
			}
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 2) {
				posX1 = 463f + offsetPosX; // on the Fourth Area
			}
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 3) {
				posX1 = 464.5f+45 - offsetPosX; // on the Fifth Area
			}
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 4) {
				posX1 = 339f+45 - offsetPosX; // on the Sixth Area
			}
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 5) {
				posX1 = 492f+45 + offsetPosX; // on the Seventh Area
			} 
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 6) {
				posX1 = 530f+45 - offsetPosX; // on the Eighth Area
				} 
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7) {
				posX1 = 619f+45 + offsetPosX; // on the Ninth Area
			}
			
			if (transform.position.x >= posX1) {
				currentStep++;
			}
			break;

		// Step 7
		case 6:
			ForwardLocal (speed);
			TurnRight (forwardSpeed);
			if (transform.localEulerAngles.y >= 180) {
				transform.localEulerAngles = new Vector3 (0, 180, 0);
				currentStep++;
			}
			break;

		// Step 8
		case 7:
			// Slows toward 1 while rolling down -Z to the same z that cut 3 parks at.
			if (speed > 1f)
			{
				speed = speed * 0.998f;
			}
			else{
				speed = 1f;
			}
			ForwardLocal (speed);

			float posZ1=0;
			if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 0) {
				posZ1 = -289f - offsetPosZ; // on the second area
			}
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 1) {
				posZ1 = -272f - offsetPosZ; // on the third area
			}
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 2) {
				posZ1 = -298f - offsetPosZ; // on the fourth area
			}
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 3) {
				posZ1 = -95f - offsetPosZ; // on the fifth area
			}
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 4) {
				posZ1 = -141f - offsetPosZ; // on the sixth area
			}
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 5) {
				posZ1 = -178f - offsetPosZ; // on the seventh area
			} 
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 6) {
				posZ1 = -12.5f - offsetPosZ; // on the eighth area
			} 
			else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7) {
				posZ1 = -229.5f - offsetPosZ; // on the Ninth Area
			}

			if (transform.position.z <= posZ1) {
				transform.position = new Vector3 (transform.position.x, transform.position.y, posZ1);
				currentStep++;
				// Stopped here; step 8 holds position because no movement helper runs.
				speed = 0f;
			}
			break;
	
		// Step 9
		case 8:
			delayTime += 0.1f;
			if (waitingTime < delayTime) {
				delayTime = 0f;
				currentStep++;
				// Pushback starts at 0.5 and grows by 1% per frame, reaching backSpeed 8 after
				// about ln(16) / ln(1.01) ≈ 279 frames.
				speed = 0.5f;
			} 
			break;

		// Step 10
		case 9:
			if (speed < backSpeed) {
				speed = speed * (1.01f);
			} else {
				speed = backSpeed;
			}
			// Back moves along local -Z; facing 180, that is world +Z, toward z 60.
			Back (speed);

			if (transform.position.z >= 60) {
				transform.position = new Vector3 (transform.position.x, transform.position.y, 60);
				currentStep++;
			}	
			break;

		// Step 11
		case 10:
			if (speed > 0.1f) {
				speed = speed * (0.994f);
			} else {
				speed = 0.1f;
			}
			Back (speed);
			// The yaw rate is the fixed backSpeed of 8 degrees per second, not the decaying speed.
			TurnLeft (backSpeed);		
			if (transform.localEulerAngles.y <= 90) {
				transform.localEulerAngles = new Vector3 (0, 90, 0);
				currentStep++;
			}
			break;

		// Step 12
		case 11:
			// Speed regrows from about 0.1 toward 15 at 1% per frame while heading +X to x 790.
			// Cut 4 starts just short of that, at 750.
			if (speed < forwardSpeed) {
				speed = speed * (1.01f);
			} else {
				speed = forwardSpeed;
			}
			ForwardLocal (speed);
			if (transform.position.x >= 790) {
				transform.position = new Vector3 (790, transform.position.y, transform.position.z);
				currentStep++;
			}
			break;

		// Step 13
		case 12:
			ForwardLocal (speed);
			TurnLeft (forwardSpeed);
			// Yaw falls from 90 and is caught only while it lies between 0 and 1, since past 0 it
			// reads near 360. At 60 fps one frame turns 0.25 degrees.
			if (transform.localEulerAngles.y < 1f) {
				transform.localEulerAngles = new Vector3 (0, 0, 0);
				currentStep++;
			}
			break;

		// Step 14
		case 13:
			ForwardLocal (speed);
			if (transform.position.z >= 190) {
				transform.position = new Vector3 (transform.position.x, transform.position.y, 190);
				currentStep++;
			}
			break;

		// Step 15
		case 14:
			ForwardLocal (speed);
			TurnLeft (forwardSpeed);
			// Turning left from 0 wraps to about 359 and falls; the 180 to 270 window catches it
			// just after it passes 270.
			if (transform.localEulerAngles.y > 180 && transform.localEulerAngles.y < 270) {
				transform.localEulerAngles = new Vector3 (0, 270, 0);
				currentStep++;
			}
			break;
			
		// Step 16
		case 15:
			// Grows by 1% per frame until it reaches at least takeOffSpeed; the last step can
			// overshoot 110 slightly.
			if (speed < takeOffSpeed){
				speed = speed * (1.01f);
			}
			ForwardWorld (speed);
			
			// Past x -580 the nose lifts toward -10 degrees and the plane climbs 3 units per
			// second; at -650 the steeper climb starts.
			if(transform.position.x < -580){
				change_angle = Quaternion.Euler (-10, 270, 0);
				transform.localRotation = Quaternion.Slerp (transform.localRotation, change_angle, Time.deltaTime * 1f);
				Up(3f);
			}

			if (transform.position.x <= -650.0f) {
				transform.position = new Vector3(-650.0f,transform.position.y,transform.position.z);
				currentStep++;
			}
			break;

		// Step 17
		case 16:		
			if (speed < takeOffSpeed){
				speed = speed * (1.01f);
			}
			ForwardWorld (speed);
			change_angle = Quaternion.Euler (-16, 270, 0);
			transform.localRotation = Quaternion.Slerp (transform.localRotation, change_angle, Time.deltaTime * 1f);	
			// Climbs 15 units per second at up to -16 degrees of pitch until x -5000, far out of
			// view.
			Up(15.0f);
			if (transform.position.x <= -5000f) {
				transform.position = new Vector3(-5000f,transform.position.y,transform.position.z);
				currentStep++;
			}
			break;

		// Step 18
		case 17:
			// After the same frame-counted wait, the loop restarts at step 0 from the approach
			// point with a fresh model. SetPlaneModel also renews the baseHeight that step 0
			// descends to.
			delayTime += 0.1f;
			if(waitingTime < delayTime){
				delayTime = 0f;
				currentStep = 0;
				speed = 60;
				gameObject.transform.position = new Vector3(3000,204,246);
				SetPlaneModel();
			}
			break;
		}
	}
}
