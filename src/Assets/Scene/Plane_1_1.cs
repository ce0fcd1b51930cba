/*
 * Animates one decorative airplane through a repeating airport cycle: it descends onto the runway
 * from the positive-x end, brakes, taxis to a gate spot chosen by the selected airport's level,
 * waits, pushes back, taxis to the runway head, takes off toward negative x, then waits and
 * restarts with a newly picked model. OnEnable calls SetPlaneModel first, which builds the model
 * and computes baseHeight, offsetPosX and offsetPosZ. It then calls SetAnimationCut to jump into
 * the cycle at a step picked by gl.SetPlaneAnimationCut[3]. That order matters because most cuts
 * place the plane at baseHeight. Update is a state machine over currentStep, sharing speed and
 * delay with SetAnimationCut.
 */
using UnityEngine;

public class Plane_1_1 : MonoBehaviour {
    /// <summary>
    /// Set in Awake from the object tagged "Global"; every airport, plane-model and company table
    /// is read through it.
    /// </summary>
    Global gl;
    /// <summary>
    /// Index into Update's switch (0–17); any other value leaves the plane idle through the default
    /// case.
    /// </summary>
    int currentStep;
    /// <summary>
    /// speed is in units per second because the move helpers scale by Time.deltaTime. delay grows
    /// by 0.1 per frame, so a wait ends after about 1801 frames regardless of frame rate. The last
    /// three fields are derived per model in SetPlaneModel.
    /// </summary>
    float delay, speed = 60, takeOffSpeed = 110, forwardSpeed = 15, backSpeed = 8, waitingTime = 180, baseHeight, offsetPosX, offsetPosZ;
    /// <summary>
    /// Slot order 0–7 matches the second index of gl.CompanyPlaneColor.
    /// </summary>
    Material[] partMaterial = new Material[8];
    Material modelLogo;
    /// <summary>
    /// Target rotation that the Slerp calls ease toward.
    /// </summary>
    Quaternion change_angle;

    /// <summary>
    /// Runs before OnEnable, so gl is ready when OnEnable builds the model.
    /// </summary>
    void Awake () {
        gl = GameObject.FindWithTag("Global").GetComponent<Global>();
    }

    /// <summary>
    /// Maps cut 0–5 to steps 0, 2, 5, 8, 11 and 15 with a matching position, heading and speed; any
    /// other value only clears delay.
    /// </summary>
    void SetAnimationCut (int set) {
        // Cleared so that a waiting step entered through a cut starts its countdown from zero.
        this.delay = 0;

        /* t_off start! */
        if (set == 0) {
            this.currentStep = 0;
            this.speed = 60;
            // Cut 0 starts high at y = 204, so step 0 has a descent to make before touchdown.
            this.transform.position = new Vector3(3000, 204, 402);
            this.transform.localEulerAngles = new Vector3(0, 270, 0);
        }
        /* forward and stop */
        else if (set == 1) {
            this.currentStep = 2;
            this.speed = forwardSpeed;
            this.transform.position = new Vector3(-1016, baseHeight, 402);
            this.transform.localEulerAngles = new Vector3(0, 270, 0);
        }
        /* taxing */
        else if (set == 2) {
            this.currentStep = 5;
            this.speed = forwardSpeed;
            this.transform.position = new Vector3(-600, baseHeight, 102);
            this.transform.localEulerAngles = new Vector3(0, 90, 0);
        }
        /* back and stop */
        else if (set == 3) {
            this.currentStep = 8;
            // Speed 0 and step 8 park the plane at its gate, where it waits before pushback.
            this.speed = 0;
            this.transform.localEulerAngles = new Vector3(0, 180, 0);
            // The z values equal endGoZ from step 7, and each x is the step-5 turn point plus 58
            // (377.5 + 58 = 435.5 for level 2). For levels outside 2–7 the position is left
            // unchanged.
            if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 2)
                this.transform.position = new Vector3(435.5f + offsetPosX, baseHeight, -298 - offsetPosZ);
            else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 3)
                this.transform.position = new Vector3(363 + offsetPosX, baseHeight, -234 - offsetPosZ);
            else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 4)
                this.transform.position = new Vector3(231 + offsetPosX, baseHeight, -231 - offsetPosZ);
            else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 5)
                this.transform.position = new Vector3(400.5f - offsetPosX, baseHeight, -180 - offsetPosZ);
            else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 6)
                this.transform.position = new Vector3(374 + offsetPosX, baseHeight, -12.5f - offsetPosZ);
            else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7)
                this.transform.position = new Vector3(428.5f + offsetPosX, baseHeight, -47.5f - offsetPosZ);
        }
        /* taxing */
        else if (set == 4) {
            this.currentStep = 11;
            this.speed = forwardSpeed;
            // x = 750 leaves step 11 a 40-unit run to its stop at 790.
            this.transform.position = new Vector3(800 - 50, baseHeight, 102);
            this.transform.localEulerAngles = new Vector3(0, 90, 0);
        }
        /* t_off finish! */
        else if (set == 5) {
            this.transform.position = new Vector3(800, baseHeight, -800 + 1202);
            this.transform.localEulerAngles = new Vector3(0, 270, 0);
            this.speed = forwardSpeed;
            this.currentStep = 15;
        }
    }

    /// <summary>
    /// Swaps the child named "Plane" for a random model from the running list, paints it in a
    /// random company's colours and logo, then sizes the ground height and gate offsets against
    /// reference model 72.
    /// </summary>
    void SetPlaneModel () {
        /* Destroy exist model */
        if(this.transform.Find("Plane") != null) {
            // Destroy takes effect at the end of the frame; the new child also gets the name
            // "Plane", so the next call finds and removes it.
            Destroy(this.transform.Find("Plane").gameObject);
        }

        // The integer Random.Range excludes its upper bound, so idx runs from 0 to
        // CurrentRunningPlaneModelNum − 1.
        int idx = UnityEngine.Random.Range(0, gl.CurrentRunningPlaneModelNum);
        GameObject prefab = Instantiate(Resources.Load<GameObject>("Airplane/Modelling/" + gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[idx]].name));
        prefab.name = "Plane";
        prefab.transform.SetParent(this.transform);
        prefab.transform.localPosition = Vector3.zero;
        prefab.transform.localEulerAngles = Vector3.zero;
        prefab.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        prefab.layer = 8;

        // Renderer.materials returns per-renderer instances named with an " (Instance)" suffix,
        // which is why the names below include it and why recolouring affects only this plane.
        Material[] tmpPartMat = prefab.GetComponent<Renderer>().materials;

        for (int i = 0; i < tmpPartMat.Length; i++) {
            if (tmpPartMat[i].name.Equals("body_1 (Instance)"))
                partMaterial[0] = tmpPartMat[i];
            else if (tmpPartMat[i].name.Equals("body_2 (Instance)"))
                partMaterial[1] = tmpPartMat[i];
            else if (tmpPartMat[i].name.Equals("body_3 (Instance)"))
                partMaterial[2] = tmpPartMat[i];
            else if (tmpPartMat[i].name.Equals("wingTop (Instance)"))
                partMaterial[3] = tmpPartMat[i];
            else if (tmpPartMat[i].name.Equals("enginebody (Instance)"))
                partMaterial[4] = tmpPartMat[i];
            else if (tmpPartMat[i].name.Equals("backwing_1 (Instance)"))
                partMaterial[5] = tmpPartMat[i];
            else if (tmpPartMat[i].name.Equals("backwing_2 (Instance)"))
                partMaterial[6] = tmpPartMat[i];
            else if (tmpPartMat[i].name.Equals("body_4 (Instance)"))
                partMaterial[7] = tmpPartMat[i];
            else if (tmpPartMat[i].name.Equals("logo (Instance)"))
                modelLogo = tmpPartMat[i];
        }

        // Index 0 can be drawn only when the selected user airport has used_slot above 0.
        int min;
        if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot > 0) {
            min = 0;
        } else {
            min = 1;
        }
        // The upper bound is exclusive. With min 1 and RankUserNum[0] = 5, companies 1–4 can be
        // drawn; the cap of 20 limits the range to 0–19.
        int randomCompany = UnityEngine.Random.Range(min, Mathf.Min(20, gl.RankUserNum[0]));

        for(int index2 = 0; index2 < 8; index2++) {
            // A negative component means that part keeps the model's own colour; slots the model
            // lacks stay skipped when they are null.
            if(partMaterial[index2] != null && gl.CompanyPlaneColor[randomCompany, index2, 0] >= 0 && 
                gl.CompanyPlaneColor[randomCompany, index2, 1] >= 0 && gl.CompanyPlaneColor[randomCompany, index2, 2] >= 0) {
                // Dividing by 255 maps stored 0–255 components to Color's 0–1 range, e.g. 51
                // becomes 0.2.
                partMaterial[index2].color = new Color(gl.CompanyPlaneColor[randomCompany, index2, 0] / 255f, 
                    gl.CompanyPlaneColor[randomCompany, index2, 1] / 255f, gl.CompanyPlaneColor[randomCompany, index2, 2] / 255f);
            }
        }
        
        // A negative logo index loads no_logo and makes it fully transparent white; otherwise
        // logo_N is loaded at full alpha with its RGB kept.
        if(modelLogo != null) {
            if(randomCompany == 0) {
                if(gl.CompanyLogoIndex[0] < 0) {
                    modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
                    Color c = Color.white;
                    c.a = 0;
                    modelLogo.color = c;
                } else if(gl.CompanyLogoIndex[0] >= 0) {
                    modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.CompanyLogoIndex[0].ToString()).texture);
                    Color c = modelLogo.color;
                    c.a = 1;
                    modelLogo.color = c;
                }
            } else {
                // Company 0 reads CompanyLogoIndex, so other companies are shifted down by one in
                // UserRank's second index.
                if(gl.UserRank[0, randomCompany - 1].logo_idx < 0) {
                    modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
                    Color c = Color.white;
                    c.a = 0;
                    modelLogo.color = c;
                } else if(gl.UserRank[0, randomCompany - 1].logo_idx >= 0) {
                    modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.UserRank[0, randomCompany - 1].logo_idx.ToString()).texture);
                    Color c = modelLogo.color;
                    c.a = 1;
                    modelLogo.color = c;
                }
            }
        }

        // Model 72 sits at 6.5, and each unit of height difference lowers this by 1/1.765. A
        // difference of 3.53 gives 4.5; a difference of 10 gives about 0.83, which is raised to
        // the 2.5 floor.
        baseHeight = 6.5f - (gl.PlaneInfo[72].height - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[idx]].height) / 1.765f;
        if(baseHeight <= 2.5f) {
            baseHeight = 2.5f;
        }
        // A narrower wingspan than model 72 shifts the gate x, e.g. a 31.48 difference gives 1. A
        // length difference of 9 gives offsetPosZ 3, moving the gate z 3 units further negative.
        offsetPosX = (gl.PlaneInfo[72].wing_span - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[idx]].wing_span) / 31.48f;
        offsetPosZ = (gl.PlaneInfo[72].length - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[idx]].length) / 3f;
    }

    void OnEnable () {
        SetPlaneModel();
        // Slot 3 of SetPlaneAnimationCut selects this plane's starting cut.
        SetAnimationCut(gl.SetPlaneAnimationCut[3]);

        // Reads the sound flag through SceneLoader.gl rather than the gl field.
        if (SceneLoader.gl.SoundOn == 0) {
            this.GetComponent<AudioSource>().enabled = false;
        } else {
            this.GetComponent<AudioSource>().enabled = true;
        }

        Debug.Log("Plane 3 : " + gl.SetPlaneAnimationCut[3]);
    }

    /// <summary>
    /// If only this component is disabled, this also deactivates the whole GameObject.
    /// </summary>
    void OnDisable () {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves along the plane's own facing, so the heading set by the turn steps decides the
    /// direction.
    /// </summary>
    void ForwardLocal (float _speed) {
        this.transform.Translate(Vector3.forward * _speed * Time.deltaTime, Space.Self);
    }

    /// <summary>
    /// Moves along world −x whatever the rotation, so pitching during landing or takeoff does not
    /// bend the course.
    /// </summary>
    void ForwardWorld (float _speed) {
        this.transform.Translate(Vector3.left * _speed * Time.deltaTime, Space.World);
    }

    /// <summary>
    /// Moves along local −z, which pushes the plane tail-first.
    /// </summary>
    void Back (float _speed) {
        this.transform.Translate(Vector3.back * _speed * Time.deltaTime, Space.Self);
    }

    void Down (float _speed) {
        this.transform.Translate(Vector3.down * _speed * Time.deltaTime, Space.World);
    }

    void Up (float _speed) {
        this.transform.Translate(Vector3.up * _speed * Time.deltaTime, Space.World);
    }

    /// <summary>
    /// Translates by a zero vector, so the plane does not move.
    /// </summary>
    void Stop () {
        this.transform.Translate(Vector3.zero * Time.deltaTime, Space.World);
    }

    /// <summary>
    /// Yaw read from localEulerAngles stays in 0–360, so turning left past 0 wraps to about 359;
    /// steps 12 and 14 test for this.
    /// </summary>
    void TurnLeft (float _speed) {
        this.transform.localEulerAngles = new Vector3 (
            this.transform.localEulerAngles.x, 
            this.transform.localEulerAngles.y - _speed * Time.deltaTime, 
            this.transform.localEulerAngles.z
        );
    }

    void TurnRight (float _speed) {
        this.transform.localEulerAngles = new Vector3 (
            this.transform.localEulerAngles.x, 
            this.transform.localEulerAngles.y + _speed * Time.deltaTime, 
            this.transform.localEulerAngles.z
        );
    }

    /// <summary>
    /// Rotates about local x by a fixed angle per call, not scaled by Time.deltaTime.
    /// </summary>
    void TurnVertical (float _angle) {
        this.transform.Rotate(Vector3.right *_angle, Space.Self);
    }

    void TurnDown (float _angle) {
        this.transform.Rotate(Vector3.left *_angle, Space.Self);
    }

    /// <summary>
    /// Positions change per second, but the speed multipliers (0.998, 0.994, 1.01) and delay act
    /// per frame, so their timing depends on frame rate.
    /// </summary>
    void Update () {
        switch(currentStep) {
            // Moves along −x while sinking 5 units per second and easing pitch to −8. From y = 204
            // to a baseHeight of 6.5, the descent takes about 39.5 s.
            case 0:
                ForwardWorld(speed);
                change_angle = Quaternion.Euler(-8, 270, 0);
                this.transform.localRotation = Quaternion.Slerp(this.transform.localRotation, change_angle, Time.deltaTime* 0.1f);
                if(this.transform.position.y > baseHeight) {
                    Down(5);
                } else {
                    // Snaps to baseHeight so the ground height is exact before braking.
                    transform.position = new Vector3(transform.position.x, baseHeight, transform.position.z);
                    currentStep = 1;
                }
                break;

            case 1:
                // Braking 0.2% per frame takes 60 down to 15 in about 692 frames.
                if(speed > forwardSpeed) {
                    speed *= 0.998f;
                } else {
                    speed = forwardSpeed;
                }

                ForwardWorld(speed);

                change_angle = Quaternion.Euler(0, 270, 0);
                this.transform.localRotation = Quaternion.Slerp(this.transform.localRotation, change_angle, Time.deltaTime* 0.2f);

                // −1016 is also where cut 1 starts.
                if(this.transform.position.x < -1016) {
                    currentStep = 2;
                }
                break;

            case 2:
                ForwardLocal(speed);
                // Turning from 270 to 180 at 15 degrees per second takes 6 s; heading 180 drives
                // toward −z.
                TurnLeft(forwardSpeed);
                if(this.transform.localEulerAngles.y <= 180) {
                    this.transform.localEulerAngles = new Vector3(0, 180, 0);
                    currentStep = 3;
                }
                break;

            case 3:
                ForwardLocal(speed);
                if(this.transform.position.z < 100 + 60) {
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 160);
                    currentStep = 4;
                }
                break;

            case 4:
                ForwardLocal(speed);
                TurnLeft(forwardSpeed);
                // Heading 90 then drives toward +x along the taxiway.
                if(this.transform.localEulerAngles.y <= 90) {
                    this.transform.localEulerAngles = new Vector3(0, 90, 0);
                    currentStep = 5;
                }
                break;

            case 5:
                ForwardLocal(speed);

                // The value stays 0 for levels outside 2–7.
                float endGoX = 0;
                if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 2)
                    endGoX = 377.5f + offsetPosX;
                else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 3)
                    endGoX = 305 + offsetPosX;
                else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 4)
                    endGoX = 173 + offsetPosX;
                else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 5)
                    endGoX = 342.5f - offsetPosX;
                else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 6)
                    endGoX = 316 + offsetPosX;
                else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7)
                    endGoX = 370.5f + offsetPosX;

                if(this.transform.position.x >= endGoX) {
                    currentStep = 6;
                }
                break;

            case 6:
                ForwardLocal(speed);
                TurnRight(forwardSpeed);
                // Heading 180 again, so step 7 rolls toward −z into the gate.
                if(this.transform.localEulerAngles.y >= 180) {
                    this.transform.localEulerAngles = new Vector3(0, 180, 0);
                    currentStep = 7;
                }
                break;

            case 7:
                // Speed decays toward a 1-unit floor so the plane creeps into the gate.
                if(speed > 1) {
                    speed *= 0.998f;
                } else {
                    speed = 1;
                }

                ForwardLocal(speed);

                float endGoZ = 0;
                if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 2)
                    endGoZ = -298 - offsetPosZ;
                else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 3)
                    endGoZ = -234 - offsetPosZ;
                else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 4)
                    endGoZ = -231 - offsetPosZ;
                else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 5)
                    endGoZ = -180 - offsetPosZ;
                else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 6)
                    endGoZ = -12.5f - offsetPosZ;
                else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7)
                    endGoZ = -47.5f - offsetPosZ;

                // Snaps onto the gate z and stops; cut 3 places the plane at this same spot.
                if(this.transform.position.z <= endGoZ) {
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, endGoZ);
                    currentStep = 8;
                    speed = 0;
                }
                break;
            
            case 8:
                // At 0.1 per frame, delay passes 180 after about 1801 frames, roughly 30 s at 60
                // fps.
                delay += 0.1f;
                if(delay > waitingTime) {
                    delay = 0;
                    currentStep = 9;
                    // Pushback needs a non-zero start because step 9 grows speed by multiplying.
                    speed = 0.5f;
                }
                break;
            
            case 9:
                // Growing 1% per frame takes 0.5 up to 8 in about 279 frames.
                if(speed < backSpeed) {
                    speed *= 1.01f;
                } else {
                    speed = backSpeed;
                }

                // Facing 180, moving back goes toward +z, away from the gate.
                Back(speed);

                if(this.transform.position.z >= 60) {
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 60);
                    currentStep = 10;
                }
                break;
            
            case 10:
                if(speed > 0.1f) {
                    speed *= 0.994f;
                } else {
                    speed = 0.1f;
                }

                Back(speed);
                // Turns at backSpeed, 8 degrees per second, from 180 to 90 while still rolling
                // backward.
                TurnLeft(backSpeed);

                if(this.transform.localEulerAngles.y <= 90) {
                    this.transform.localEulerAngles = new Vector3(0, 90, 0);
                    currentStep = 11;
                }
                break;
            
            case 11:
                // Growing 1% per frame from the 0.1 floor of step 10 reaches 15 in about 503
                // frames.
                if(speed < forwardSpeed) {
                    speed *= 1.01f;
                } else {
                    speed = forwardSpeed;
                }
                
                ForwardLocal(speed);

                if(this.transform.position.x >= 800 - 10) {
                    this.transform.position = new Vector3(800 - 10, this.transform.position.y, this.transform.position.z);
                    currentStep = 12;
                }
                break;
            
            case 12:
                ForwardLocal(speed);
                TurnLeft(forwardSpeed);
                // A window below 1 degree is tested instead of reaching 0, because passing 0 wraps
                // the yaw to about 359.
                if(this.transform.localEulerAngles.y < 1f) {
                    this.transform.localEulerAngles = new Vector3(0, 0, 0);
                    currentStep = 13;
                }
                break;
            
            case 13:
                ForwardLocal(speed);
                // −858 + 1202 = 344, the runway-entry z.
                if(this.transform.position.z >= -858 + 1202) {
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -858 + 1202);
                    currentStep = 14;
                }
                break;
            
            case 14:
                ForwardLocal(speed);
                TurnLeft(forwardSpeed);
                // Turning left from 0 wraps to about 360 and counts down, so the first frame below
                // 270 ends the turn.
                if(this.transform.localEulerAngles.y > 180 && this.transform.localEulerAngles.y < 270) {
                    this.transform.localEulerAngles = new Vector3(0, 270, 0);
                    currentStep = 15;
                }
                break;
            
            case 15:
                // No clamp here, so speed can overshoot takeOffSpeed by up to 1%.
                if(speed < takeOffSpeed) {
                    speed *= 1.01f;
                }
                
                ForwardWorld(speed);

                // Past x = −580 the plane pitches toward −10 and climbs 3 units per second; before
                // that it only rolls.
                if(this.transform.position.x < -580) {
                    change_angle = Quaternion.Euler(-10, 270, 0);
                    this.transform.localRotation = Quaternion.Slerp(this.transform.localRotation, change_angle, Time.deltaTime* 1f);
                    Up(3);
                }

                if(this.transform.position.x <= -650) {
                    this.transform.position = new Vector3(-650, this.transform.position.y, this.transform.position.z);
                    currentStep = 16;
                }

                break;
            
            // Climbs 15 units per second with pitch easing toward −16 until it is far off at x =
            // −5000.
            case 16:
                if(speed < takeOffSpeed) {
                    speed *= 1.01f;
                }

                ForwardWorld(speed);
                
                change_angle = Quaternion.Euler(-16, 270, 0);
                this.transform.localRotation = Quaternion.Slerp(this.transform.localRotation, change_angle, Time.deltaTime* 1f);
                Up(15);

                if(this.transform.position.x <= -5000) {
                    this.transform.position = new Vector3(-5000, this.transform.position.y, this.transform.position.z);
                    currentStep = 17;
                }
                break;
            
            case 17:
                // Uses the same frame-count wait as step 8.
                delay += 0.1f;
                if(delay > waitingTime) {
                    delay = 0;
                    currentStep = 0;
                    speed = 60;
                    // Rotation is not reset here; step 0's Slerp eases the climb attitude toward
                    // −8 pitch.
                    this.transform.position = new Vector3(3000, 204, 402);
                    SetPlaneModel();
                }
                break;
            
            default:
                break;
        }
    }
}
