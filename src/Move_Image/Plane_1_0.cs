/*
 * Runs a looping airport animation for one plane. On enable it spawns a random plane model as the
 * child "Plane", paints it with one ranked company's colors and logo, and jumps to the start cut
 * given by gl.SetPlaneAnimationCut[2]. Update then steps currentStep through 0–17: approach and
 * landing, taxi to a stand whose coordinates depend on the selected airport's level, wait, push
 * back, taxi, take off, wait, and restart with a new model. SetPlaneModel must run before
 * SetAnimationCut, because the cut positions read baseHeight and the offsets it computes.
 */
using UnityEngine;

public class Plane_1_0 : MonoBehaviour {
	Global gl;
	int currentStep;
	/// <summary>
	/// Current speed in units per second, passed to the movement helpers; steps scale it once per
	/// frame, so its ramps depend on frame rate.
	/// </summary>
	float speed = 60;
	float takeOffSpeed = 110;
	float forwardSpeed = 15;
	float backSpeed = 8;
	/// <summary>
	/// Compared with delayTime, which grows by 0.1 per frame, so 180 means 1800 frames, not
	/// seconds.
	/// </summary>
	float waitingTime = 180;
	float delayTime;
	Quaternion change_angle;
	float baseHeight;
	float offsetPosX;
	float offsetPosZ;
	/// <summary>
	/// Slot i is filled by material name in SetPlaneModel and receives color row i of
	/// gl.CompanyPlaneColor.
	/// </summary>
	Material[] partMaterial = new Material[8];
	Material modelLogo;
	void Awake()
	{
		gl=  GameObject.FindWithTag( "Global" ).GetComponent<Global> ();
	}

	/// <summary>
	/// Jumps straight to one of six entry points (0–5) by setting step, speed, position and
	/// heading; any other value only clears delayTime.
	/// </summary>
	void SetAnimationCut(int set)
	{
		delayTime = 0;
		if(set==0)
		{
			currentStep = 0;
			speed = 60;
			transform.position = new Vector3 (3000, 204, 402);
			transform.localEulerAngles = new Vector3 (0f, 270, 0f);
		}
		else if(set==1)
		{
			currentStep = 2;
			speed = forwardSpeed;
			transform.position = new Vector3 (-1016, baseHeight, 402);
			transform.localEulerAngles = new Vector3 (0f, 270, 0f);
		}
		else if(set==2)
		{
			currentStep = 5;
			speed = forwardSpeed;
			transform.position = new Vector3 (-600, baseHeight, 102);
			transform.localEulerAngles = new Vector3 (0f, 90f, 0f);
		}
		else if(set==3)
		{
			// Cut 3 parks the plane at its stand, stopped, ready for the wait in step 8; for a
			// level outside 2–7 the position is left where it was.
			currentStep = 8;
			speed = 0;
			transform.localEulerAngles = new Vector3 (0f, 180f, 0f);

			if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==2)
			{
				transform.position = new Vector3 (261.5f+offsetPosX, baseHeight, -290.5f-offsetPosZ);
			}
			else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==3)
			{
				transform.position = new Vector3 (448+offsetPosX, baseHeight, -85.5f-offsetPosZ);
			}
			else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==4)
			{
				transform.position = new Vector3 (327+offsetPosX, baseHeight, -64.5f-offsetPosZ);
			}
			else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==5)
			{
				transform.position = new Vector3 (489-offsetPosX, baseHeight, -261.5f-offsetPosZ);
			}
			else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==6)
			{
				transform.position = new Vector3 (546.5f-offsetPosX, baseHeight, -3.5f-offsetPosZ);
			}
			else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==7)
			{
				transform.position = new Vector3 (531.5f-offsetPosX, baseHeight, -16f-offsetPosZ);
			}
		}
		else if(set==4)
		{
			currentStep = 11;
			speed = forwardSpeed;
			transform.position = new Vector3 (750, baseHeight, 102);
			transform.localEulerAngles = new Vector3 (0f, 90f, 0f);
		}
		else if(set==5)
		{
			transform.position = new Vector3 (800, baseHeight, 402);
		transform.localEulerAngles = new Vector3 (0f, 270, 0f);
			speed = forwardSpeed;
			currentStep = 15;
		}
	}

	void SetPlaneModel()
	{
		// Removes the previous model so the repeated calls from OnEnable and step 17 do not stack
		// planes.
		if(transform.FindChild("Plane")!=null)
		{
			Destroy(transform.FindChild("Plane").gameObject);
		}
		// The integer Random.Range excludes its maximum, so randomIdx runs from 0 to
		// CurrentRunningPlaneModelNum - 1.
		int randomIdx = Random.Range (0, gl.CurrentRunningPlaneModelNum);
		GameObject plane = Instantiate(Resources.Load<GameObject>("Airplane/Modelling/"+gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[randomIdx]].name));
		plane.name = "Plane";
		// 위치 조정
		plane.transform.SetParent (transform);
		plane.transform.localPosition = Vector3.zero;
		plane.transform.localEulerAngles = Vector3.zero;
		plane.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
		plane.layer = 8;

		// Renderer.materials returns per-renderer instances, which is why the names end in "
		// (Instance)" and why recoloring affects only this plane.
		Material[] temp = plane.GetComponent<Renderer> ().materials;
	
		for(int i=0; i<temp.Length; i++)
		{
			if(temp[i].name.Equals ("body_1 (Instance)"))
			{
				partMaterial[0] = temp[i];
			}
			else if(temp[i].name.Equals ("body_2 (Instance)"))
			{
				partMaterial[1] = temp[i];
			}
			else if(temp[i].name.Equals ("body_3 (Instance)"))
			{
				partMaterial[2] = temp[i];
			}
			else if(temp[i].name.Equals ("wingTop (Instance)"))
			{
				partMaterial[3] = temp[i];
			}
			else if(temp[i].name.Equals ("enginebody (Instance)"))
			{
				partMaterial[4] = temp[i];
			}
			else if(temp[i].name.Equals ("backwing_1 (Instance)"))
			{
				partMaterial[5] = temp[i];
			}
			else if(temp[i].name.Equals ("backwing_2 (Instance)"))
			{
				partMaterial[6] = temp[i];
			}
			else if(temp[i].name.Equals ("body_4 (Instance)"))
			{
				partMaterial[7] = temp[i];
			}
			else if(temp[i].name.Equals ("logo (Instance)"))
			{
				modelLogo = temp[i];
			}
		}
		int nRank;
		
		// Rank 0 may be drawn only when the selected airport has used slots; otherwise drawing
		// starts at 1. Example: RankUserNum[0] = 5 and no used slots gives nRank 1–4.
		if(gl.UserAirport[gl.SelectedCityforAirport,gl.SelectedAirportforAirport].used_slot>0)
		{
			nRank = Random.Range(0, Mathf.Min (20, gl.RankUserNum[0]));
		}
		else
		{
			nRank = Random.Range(1, Mathf.Min (20, gl.RankUserNum[0]));
		}
		
		// Stored channels are 0–255 and are scaled to Unity's 0–1 range.
		Color basicColor1 = new Color(gl.CompanyPlaneColor[nRank, 0, 0]/255f, gl.CompanyPlaneColor[nRank, 0, 1]/255f, gl.CompanyPlaneColor[nRank, 0, 2]/255f);
		Color basicColor2 = new Color(gl.CompanyPlaneColor[nRank, 1, 0]/255f, gl.CompanyPlaneColor[nRank, 1, 1]/255f, gl.CompanyPlaneColor[nRank, 1, 2]/255f);
		Color basicColor3 = new Color(gl.CompanyPlaneColor[nRank, 2, 0]/255f, gl.CompanyPlaneColor[nRank, 2, 1]/255f, gl.CompanyPlaneColor[nRank, 2, 2]/255f);
		Color basicColor4 = new Color(gl.CompanyPlaneColor[nRank, 3, 0]/255f, gl.CompanyPlaneColor[nRank, 3, 1]/255f, gl.CompanyPlaneColor[nRank, 3, 2]/255f);
		Color basicColor5 = new Color(gl.CompanyPlaneColor[nRank, 4, 0]/255f, gl.CompanyPlaneColor[nRank, 4, 1]/255f, gl.CompanyPlaneColor[nRank, 4, 2]/255f);
		Color basicColor6 = new Color(gl.CompanyPlaneColor[nRank, 5, 0]/255f, gl.CompanyPlaneColor[nRank, 5, 1]/255f, gl.CompanyPlaneColor[nRank, 5, 2]/255f);
		Color basicColor7 = new Color(gl.CompanyPlaneColor[nRank, 6, 0]/255f, gl.CompanyPlaneColor[nRank, 6, 1]/255f, gl.CompanyPlaneColor[nRank, 6, 2]/255f);
		Color basicColor8 = new Color(gl.CompanyPlaneColor[nRank, 7, 0]/255f, gl.CompanyPlaneColor[nRank, 7, 1]/255f, gl.CompanyPlaneColor[nRank, 7, 2]/255f);

		// A part is recolored only if its material was found and none of its three stored channels
		// is negative; otherwise it keeps the model's own color.
		if(partMaterial[0]!=null && gl.CompanyPlaneColor[nRank, 0, 0]>=0 && gl.CompanyPlaneColor[nRank, 0, 1]>=0 && gl.CompanyPlaneColor[nRank, 0, 2]>=0)
		{
			partMaterial[0].color = basicColor1;
		}
		if(partMaterial[1]!=null && gl.CompanyPlaneColor[nRank, 1, 0]>=0 && gl.CompanyPlaneColor[nRank, 1, 1]>=0 && gl.CompanyPlaneColor[nRank, 1, 2]>=0)
		{
			partMaterial[1].color = basicColor2;
		}
		if(partMaterial[2]!=null && gl.CompanyPlaneColor[nRank, 2, 0]>=0 && gl.CompanyPlaneColor[nRank, 2, 1]>=0 && gl.CompanyPlaneColor[nRank, 2, 2]>=0)
		{
			partMaterial[2].color = basicColor3;
		}
		if(partMaterial[3]!=null && gl.CompanyPlaneColor[nRank, 3, 0]>=0 && gl.CompanyPlaneColor[nRank, 3, 1]>=0 && gl.CompanyPlaneColor[nRank, 3, 2]>=0)
		{
			partMaterial[3].color = basicColor4;
		}
		if(partMaterial[4]!=null && gl.CompanyPlaneColor[nRank, 4, 0]>=0 && gl.CompanyPlaneColor[nRank, 4, 1]>=0 && gl.CompanyPlaneColor[nRank, 4, 2]>=0)
		{
			partMaterial[4].color = basicColor5;
		}
		if(partMaterial[5]!=null && gl.CompanyPlaneColor[nRank, 5, 0]>=0 && gl.CompanyPlaneColor[nRank, 5, 1]>=0 && gl.CompanyPlaneColor[nRank, 5, 2]>=0)
		{
			partMaterial[5].color = basicColor6;
		}
		if(partMaterial[6]!=null && gl.CompanyPlaneColor[nRank, 6, 0]>=0 && gl.CompanyPlaneColor[nRank, 6, 1]>=0 && gl.CompanyPlaneColor[nRank, 6, 2]>=0)
		{
			partMaterial[6].color = basicColor7;
		}
		if(partMaterial[7]!=null && gl.CompanyPlaneColor[nRank, 7, 0]>=0 && gl.CompanyPlaneColor[nRank, 7, 1]>=0 && gl.CompanyPlaneColor[nRank, 7, 2]>=0)
		{
			partMaterial[7].color = basicColor8;
		}


		// Rank 0 takes the logo from gl.CompanyLogoIndex[0]; other ranks read gl.UserRank[0, nRank
		// - 1], one row lower than nRank.
		if(modelLogo!=null) 
		{
			// 나와 동일하게 맞추기 위해서
			if(nRank==0)
			{
				// A negative logo index shows the no_logo texture with alpha 0, hiding the logo.
				if(gl.CompanyLogoIndex[0]<0)
				{
					modelLogo.SetTexture ("_MainTex", Resources.Load <Sprite>("Sprite/Logo/no_logo").texture);
					
					Color tempColor = Color.white;
					tempColor.a = 0;
					modelLogo.color = tempColor;
				}
				else if(gl.CompanyLogoIndex[0]>=0)
				{
					// A valid index loads logo_N and forces alpha to 1 while keeping the
					// material's RGB.
					modelLogo.SetTexture ("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_"+gl.CompanyLogoIndex[0]).texture);
					Color tempColor = modelLogo.color;
					tempColor.a = 1;
					modelLogo.color = tempColor;
				}
			}
			else
			{
				if(gl.UserRank[0, nRank-1].logo_idx<0)
				{
					modelLogo.SetTexture ("_MainTex", Resources.Load <Sprite>("Sprite/Logo/no_logo").texture);
					
					Color tempColor = Color.white;
					tempColor.a = 0;
					modelLogo.color = tempColor;
				}
				else if(gl.UserRank[0, nRank-1].logo_idx>=0)
				{
					modelLogo.SetTexture ("_MainTex", Resources.Load <Sprite>("Sprite/Logo/logo_"+gl.UserRank[0, nRank-1].logo_idx).texture);
					Color tempColor = modelLogo.color;
					tempColor.a = 1;
					modelLogo.color = tempColor;
				}
			}
		}

		// Ground height is set against model 28 as reference. Example: reference height 20 and
		// model height 15 give 8.5 - 5/1.765 ≈ 5.67. Results below 2.5 are raised to 2.5.
		baseHeight = 8.5f - (gl.PlaneInfo [28].height - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[randomIdx]].height)/1.765f;
		if (baseHeight <= 2.5f) 
		{
			baseHeight = 2.5f;
		}
		// Stand offsets grow as the model gets smaller than model 28. Example: a wingspan 31.48
		// shorter moves the stand 1 unit in X.
		offsetPosX = (gl.PlaneInfo [28].wing_span - gl.PlaneInfo [gl.CurrentRunningPlaneModelIdx [randomIdx]].wing_span)/31.48f;
		offsetPosZ = (gl.PlaneInfo [28].length - gl.PlaneInfo [gl.CurrentRunningPlaneModelIdx [randomIdx]].length)/3f;
	}

	/// <summary>
	/// The model is built first so that the cut's positions use its baseHeight and offsets.
	/// </summary>
	void OnEnable()
	{
		SetPlaneModel ();
		SetAnimationCut (gl.SetPlaneAnimationCut [2]);
		// Sound follows the setting read through SceneLoader.gl, not the gl field found in Awake.
		if(SceneLoader .gl.SoundOn == 0)	// 소리 끄기
		{
			GetComponent<AudioSource> ().enabled = false;
		}
		else			// 소리 키기
		{
			GetComponent<AudioSource>().enabled = true;
		}
		Debug.Log ("Plane 2 : " + gl.SetPlaneAnimationCut [2]);
	}

	void OnDisable()
	{
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Moves along the plane's own facing; ForwardWorld instead always moves along world -X,
	/// whatever the rotation.
	/// </summary>
	void ForwardLocal(float _speed)
	{
		transform.Translate(Vector3.forward * _speed * Time.deltaTime, Space.Self);
	}

	void ForwardWorld(float _speed)
	{
		transform.Translate(Vector3.left * _speed * Time.deltaTime, Space.World);
	}

	/// <summary>
	/// Local backward movement; at heading 180 it pushes the plane toward world +Z.
	/// </summary>
	void Back(float _speed)
	{
		transform.Translate(Vector3.back * _speed * Time.deltaTime, Space.Self);
	}

	void Down(float _speed)
	{
		transform.Translate(Vector3.down * _speed * Time.deltaTime, Space.World);
	}

	void Up(float _speed)
	{
		transform.Translate(Vector3.up * _speed * Time.deltaTime, Space.World);
	}

	void Stop ()
	{
		transform.Translate (Vector3.zero * Time.deltaTime, Space.World);
	}

	/// <summary>
	/// Turns at _speed degrees per second. The returned y angle is read back in the 0–360 range,
	/// which the step checks in Update depend on.
	/// </summary>
	void TurnLeft (float _speed)
	{
		transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y - _speed * Time.deltaTime, transform.localEulerAngles.z);
	}

	void TurnRight (float _speed)
	{
		transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y + _speed * Time.deltaTime, transform.localEulerAngles.z);
	}

	/// <summary>
	/// Rotates by a fixed angle per call, not scaled by deltaTime.
	/// </summary>
	void TurnVertical(float _angle)
	{
		transform.Rotate (Vector3.right * _angle, Space.Self);
	}

	void TurnDown(float _angle)
	{
		transform.Rotate (Vector3.left * _angle, Space.Self);
	}

	// Update is called once per frame
	void Update () {
		// 비행기가 자동으로 왔다갔다 하는 경우
		switch(currentStep)
		{
		// Arrival from x 3000 at height 204: the plane flies along world -X, eases its pitch
		// toward -8 degrees and descends at speed/12 until it reaches baseHeight, where it snaps
		// down and moves to the landing roll.
		case 0:
			ForwardWorld(speed);
			change_angle = Quaternion.Euler (-8, 270,0f);
			transform.localRotation = Quaternion.Slerp (transform.localRotation, change_angle, Time.deltaTime*0.1f);
			
			if(transform.position.y>baseHeight)
			{
				Down (speed/12);
			}
			else
			{
				transform.position= new Vector3(transform.position.x, baseHeight, transform.position.z);
				currentStep = 1;
			}
			break;
		case 1:
			// Speed decays 0.2% per frame down to forwardSpeed while the pitch levels out; passing
			// x -1016 starts the first turn.
			if(speed>forwardSpeed)
			{
				speed *= 0.998f;
			}
			else
			{
				speed = forwardSpeed;
			}
			ForwardWorld(speed);
			change_angle = Quaternion.Euler (0, 270,0f);
			transform.localRotation = Quaternion.Slerp (transform.localRotation, change_angle, Time.deltaTime*0.2f);

			if(transform.position.x< - 1016)
			{
				currentStep = 2;
			}
			break;
		case 2:
			ForwardLocal(speed);
			// Turns from 270 to 180; at 15 degrees per second the 90-degree turn takes about 6
			// seconds.
			TurnLeft (forwardSpeed);
			if(transform.localEulerAngles.y<=180f)
			{
				transform.localEulerAngles = new Vector3 (0f, 180f, 0f);
				currentStep = 3;
			}
			break;
		case 3:
			ForwardLocal(speed);
			// Taxis along world -Z and snaps to z 160.
			if(transform.position.z < 160)
			{
				transform.position = new Vector3(transform.position.x, transform.position.y, 160);
				currentStep = 4;
			}
			break;
		case 4:
			ForwardLocal(speed);
			TurnLeft (forwardSpeed);
			if(transform.localEulerAngles.y<=90f)
			{
				transform.localEulerAngles = new Vector3 (0f, 90f, 0f);
				currentStep = 5;
			}
			break;
		case 5:
			ForwardLocal(speed);

			{
				// Each level's threshold lies 58 units short of the stand X used by cut 3 (203.5
				// vs 261.5), leaving room for the right turn. An unlisted level leaves x at 0, so
				// any x ≥ 0 ends the step at once.
				float x=0;
				if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==2)
				{
					x = 203.5f+offsetPosX;
				}
				else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==3)
				{
					x = 390+offsetPosX;
				}
				else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==4)
				{
					x = 269+offsetPosX;
				}
				else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==5)
				{
					x = 431-offsetPosX;
				}
				else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==6)
				{
					x = 488.5f-offsetPosX;
				}
				else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==7)
				{
					x = 473.5f-offsetPosX;
				}

				if(transform.position.x>=x)
				{
					currentStep = 6;
				}
			}
			break;
		case 6:
			ForwardLocal(speed);
			TurnRight (forwardSpeed);
			if(transform.localEulerAngles.y>=180f)
			{
				transform.localEulerAngles = new Vector3 (0f, 180f, 0f);
				currentStep = 7;
			}
			break;
		case 7:
			// The plane creeps toward its stand, slowing 0.2% per frame to no less than 1.
			if(speed>1)
			{
				speed *= 0.998f;
			}
			else
			{
				speed = 1;
			}
			ForwardLocal(speed);
			{
				// Stop Z per level matches cut 3's stand Z, so arriving here and jumping in
				// through cut 3 give the same parked position.
				float temp=0;
				if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==2)
				{
					temp = -290.5f-offsetPosZ;
				}
				else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==3)
				{
					temp = -85.5f-offsetPosZ;
				}
				else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==4)
				{
					temp = -64.5f-offsetPosZ;
				}
				else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==5)
				{
					temp = -261.5f-offsetPosZ;
				}
				else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==6)
				{
					temp = -3.5f-offsetPosZ;
				}
				else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level==7)
				{
					temp = -16f-offsetPosZ;
				}

				if(transform.position.z<=temp)
				{
					transform.position = new Vector3(transform.position.x, transform.position.y, temp);
					currentStep = 8;
					speed = 0;
				}
			}
			break;
		case 8:
			// Parked wait; speed 0.5 seeds the multiplicative push-back ramp, which could not grow
			// from 0.
			delayTime+= 0.1f;
			if(delayTime>waitingTime)
			{
				delayTime = 0;
				currentStep = 9;
				speed = 0.5f;
			}
			break;
		case 9:
			// Push-back accelerates 1% per frame up to backSpeed and stops at z 60.
			if(speed<backSpeed)
			{
				speed *= 1.01f;
			}
			else
			{
				speed = backSpeed;
			}
			Back(speed);
			if(transform.position.z>=60)
			{
				transform.position = new Vector3(transform.position.x, transform.position.y, 60);
				currentStep = 10;
			}
			break;
		case 10:
			// The plane keeps reversing while slowing to no less than 0.1 and turns left at
			// backSpeed until heading 90.
			if(speed>0.1f)
			{
				speed *= 0.994f;
			}
			else
			{
				speed = 0.1f;
			}
			Back(speed);
			TurnLeft (backSpeed);
			if(transform.localEulerAngles.y<=90f)
			{
				transform.localEulerAngles = new Vector3 (0f, 90f, 0f);
				currentStep = 11;
			}
			break;
		case 11:
			// Accelerates back to forwardSpeed and taxis east to x 790.
			if(speed<forwardSpeed)
			{
				speed *= 1.01f;
			}
			else
			{
				speed = forwardSpeed;
			}
			ForwardLocal(speed);
			if(transform.position.x>=790)
			{
				transform.position = new Vector3(790, transform.position.y, transform.position.z);
				currentStep = 12;
			}
			break;
		case 12:
			ForwardLocal(speed);
			TurnLeft (forwardSpeed);
			// Turning left from 90 passes 0 and wraps to about 359, so the stop test is y < 1, not
			// y ≤ 0.
			if(transform.localEulerAngles.y<1)
			{
				transform.localEulerAngles = new Vector3 (0f, 0f, 0f);
				currentStep = 13;
			}
			break;
		case 13:
			ForwardLocal(speed);
			if(transform.position.z>=344)
			{
				transform.position = new Vector3(transform.position.x, transform.position.y, 344);
				currentStep = 14;
			}
			break;
		case 14:
			ForwardLocal(speed);
			TurnLeft (forwardSpeed);
			// Starting at 0, the first left turn wraps y to about 359, so the step waits until y
			// falls into (180, 270), just past 270, then snaps to 270.
			if(transform.localEulerAngles.y>180f && transform.localEulerAngles.y<270)
			{
				transform.localEulerAngles = new Vector3 (0f, 270, 0f);
				currentStep = 15;
			}
			break;
		case 15:
			// Takeoff roll: speed grows 1% per frame with no clamp, so it may pass takeOffSpeed by
			// up to 1%. Beyond x -580 the nose pitches up and the plane climbs at 3 units per
			// second.
			if(speed<takeOffSpeed)
			{
				speed *= 1.01f;
			}
			ForwardWorld(speed);
			if(transform.position.x<-580)
			{
				change_angle = Quaternion.Euler (-10, 270,0f);
				transform.localRotation = Quaternion.Slerp (transform.localRotation, change_angle, Time.deltaTime*1f);
				Up (3f);
			}

			if(transform.position.x<= -650)
			{
				transform.position = new Vector3(-650, transform.position.y, transform.position.z);
				currentStep = 16;
			}
			break;
		case 16:
			// Steeper climb at 15 units per second toward -16 degrees pitch until x -5000.
			if(speed<takeOffSpeed)
			{
				speed *= 1.01f;
			}
			ForwardWorld(speed);
			change_angle = Quaternion.Euler (-16, 270,0f);
			transform.localRotation = Quaternion.Slerp (transform.localRotation, change_angle, Time.deltaTime*1f);
			Up (15f);
			if(transform.position.x<=-5000)
			{
				transform.position = new Vector3(-5000, transform.position.y, transform.position.z);
				currentStep = 17;
			}
			break;
		case 17:
			// After the second wait the plane returns to the arrival start. The position is reset
			// before SetPlaneModel, so the new model and its baseHeight take effect for the next
			// descent.
			delayTime+= 0.1f;
			if(delayTime>waitingTime)
			{
				delayTime = 0;
				currentStep = 0;
				speed = 60;
				transform.position = new Vector3 (3000, 204, 402);
				SetPlaneModel();
			}
			break;
		default:
			break;
		}
	}
}
