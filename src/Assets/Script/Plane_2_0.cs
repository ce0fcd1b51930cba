/*
 * Drives one airplane through a scripted loop around an airport. It arrives descending from the
 * east, taxis through a chain of turns to a stand whose position depends on the selected airport's
 * level, waits, backs out, taxis to the far side, takes off westward and, after another wait,
 * starts over. Update is a state machine keyed on currentStep: each case moves or turns the
 * transform by a per-frame amount and advances the step once a coordinate or heading threshold is
 * crossed. SetPlaneModel picks a random running model and livery from Global and derives
 * baseHeight and the two offsets that the stand coordinates use. SetAnimationCut can then drop the
 * plane straight into the middle of the loop.
 */
using UnityEngine;

public class Plane_2_0 : MonoBehaviour
{
    /// <summary>
    /// Shared game state found by tag; it supplies the airport level, plane specs, company colours
    /// and logos, and the starting cut index.
    /// </summary>
    private Global gl;

    /// <summary>
    /// Recolourable body materials, filled by material name in SetPlaneModel; the slot index
    /// matches the second dimension of CompanyPlaneColor.
    /// </summary>
    private Material[] partMaterial = new Material[8];
    private Material modelLogo;
    
    /// <summary>
    /// Current movement speed in units (or degrees) per second. Steps ease it toward forwardSpeed,
    /// 1, backSpeed or takeOffSpeed by multiplying it each frame.
    /// </summary>
    private float speed = 60;
    private float takeOffSpeed = 110;
    private float forwardSpeed = 15;
    private float backSpeed = 8;
    /// <summary>
    /// Compared against delayTime, which grows 0.1 per frame, so a wait lasts about 1800 frames
    /// whatever the frame rate.
    /// </summary>
    private float waitingTime = 180;

    private int currentStep;
    private float delayTime;

    /// <summary>
    /// Target rotation that the descent and climb steps Slerp toward.
    /// </summary>
    private Quaternion change_angle;

    /// <summary>
    /// Taxi height for the current model, set in SetPlaneModel and used by every ground position.
    /// </summary>
    private float baseHeight;

    /// <summary>
    /// Shift the stand coordinates for models of a different size from reference model 28; both are
    /// zero for that model.
    /// </summary>
    private float offsetPosX;
    private float offsetPosZ;

    /// <summary>
    /// Awake runs before OnEnable, so gl is ready when OnEnable calls SetPlaneModel.
    /// </summary>
    void Awake()
    {
        gl = GameObject.FindWithTag("Global").GetComponent<Global>();
    }

    /// <summary>
    /// Places the plane at the start of one of six segments and sets the matching step and speed.
    /// delayTime is cleared so a wait step starts from zero. Values outside 0..5 leave position,
    /// speed and step unchanged.
    /// </summary>
    void SetAnimationCut(int set)
    {
        delayTime = 0;

        switch (set)
        {
            // Full approach from altitude at x 3000, heading 270 (toward world -X), which is the
            // same state step 17 restores.
            case 0:
                currentStep = 0;
                speed = 60;
                this.transform.position = new Vector3(3000, 204, 558);
                this.transform.localEulerAngles = new Vector3(0, 270, 0);
                break;

            // The point where step 1 hands over to the first left turn.
            case 1:
                currentStep = 2;
                speed = forwardSpeed;
                this.transform.position = new Vector3(-1016, baseHeight, 558);
                this.transform.localEulerAngles = new Vector3(0, 270, 0);
                break;

            case 2:
                currentStep = 5;
                speed = forwardSpeed;
                this.transform.position = new Vector3(-600, baseHeight, 102);
                this.transform.localEulerAngles = new Vector3(0, 90, 0);
                break;

            // Parked at the stand with the same coordinates step 7 snaps to, so the step 8 wait
            // runs next. For levels other than 5, 6 or 7 the position is not set.
            case 3:
                currentStep = 8;
                speed = 0;
                this.transform.localEulerAngles = new Vector3(0, 180, 0);

                if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 5)
                {
                    this.transform.position = new Vector3(309 + offsetPosX, baseHeight, -100.5f - offsetPosZ);
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 6)
                {
                    this.transform.position = new Vector3(239.5f + offsetPosX, baseHeight, -62 - offsetPosZ);
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7)
                {
                    this.transform.position = new Vector3(185 - offsetPosX, baseHeight, -124 - offsetPosZ);
                }
                break;

            // Start of the straight taxi along the far line at heading 90, as after step 10.
            case 4:
                currentStep = 11;
                speed = forwardSpeed;
                this.transform.position = new Vector3(750, baseHeight, 102);
                this.transform.localEulerAngles = new Vector3(0, 90, 0);
                break;

            // Heading 270 toward the takeoff run handled by step 15.
            case 5:
                this.transform.position = new Vector3(800, baseHeight, 558);
                this.transform.localEulerAngles = new Vector3(0, 270, 0);
                speed = forwardSpeed;
                currentStep = 15;
                break;
        }
    }

    /// <summary>
    /// Replaces the child named "Plane" with a freshly loaded random model, recolours it with one
    /// company's palette and sets its logo. It also recomputes baseHeight and the offsets from that
    /// model's size. OnEnable calls it, and step 17 calls it again on restart.
    /// </summary>
    void SetPlaneModel()
    {
        if (transform.FindChild("Plane") != null)
        {
            Destroy(transform.FindChild("Plane").gameObject);
        }

        // Random.Range with int arguments excludes the maximum, so rand is
        // 0..CurrentRunningPlaneModelNum-1, an index into CurrentRunningPlaneModelIdx.
        var rand = Random.Range(0, gl.CurrentRunningPlaneModelNum);

        // The prefab path is built from the chosen model's name in PlaneInfo.
        var _plane = Instantiate(Resources.Load<GameObject>("Airplane/Modelling/" + gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[rand]].name));
        _plane.name = "Plane";

        _plane.transform.SetParent(this.transform);
        _plane.transform.localPosition = Vector3.zero;
        _plane.transform.localEulerAngles = Vector3.zero;

        _plane.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

        _plane.layer = 8;

        // Renderer.materials returns per-renderer instances whose names end in " (Instance)",
        // which is why the comparisons below include that suffix.
        var mesh = _plane.GetComponent<Renderer>().materials;

        for (int i = 0; i < mesh.Length; i++)
        {
            if (mesh[i].name.Equals("body_1 (Instance)")) { partMaterial[0] = mesh[i]; }
            else if (mesh[i].name.Equals("body_2 (Instance)")) { partMaterial[1] = mesh[i]; }
            else if (mesh[i].name.Equals("body_3 (Instance)")) { partMaterial[2] = mesh[i]; }
            else if (mesh[i].name.Equals("wingTop (Instance)")) { partMaterial[3] = mesh[i]; }
            else if (mesh[i].name.Equals("enginebody (Instance)")) { partMaterial[4] = mesh[i]; }
            else if (mesh[i].name.Equals("backwing_1 (Instance)")) { partMaterial[5] = mesh[i]; }
            else if (mesh[i].name.Equals("backwing_2 (Instance)")) { partMaterial[6] = mesh[i]; }
            else if (mesh[i].name.Equals("body_4 (Instance)")) { partMaterial[7] = mesh[i]; }
            else if (mesh[i].name.Equals("logo (Instance)")) { modelLogo = mesh[i]; }
        }

        // 자신은 0, random 1
        var minRand = 0;

        // When the player's airport has used slots, index 0 (the player's company) can be drawn.
        // Otherwise the draw starts at 1, so only ranked companies appear.
        if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot > 0)
        {
            minRand = 0;
        }
        else
        {
            minRand = 1;
        }

        // The upper bound is exclusive. With RankUserNum[0] = 5, rand_num is 0..4 (or 1..4). The
        // cap of 20 limits it to at most 19.
        var rand_num = Random.Range(minRand, Mathf.Min(20, gl.RankUserNum[0]));

        for (int i = 0; i < 8; i++)
        {
            // A negative channel leaves that part's colour untouched. Channels in 0..255 are
            // scaled to 0..1, so (255, 128, 0) becomes (1, 0.502, 0).
            if ((partMaterial[i] != null) && (gl.CompanyPlaneColor[rand_num, i, 0] >= 0) && (gl.CompanyPlaneColor[rand_num, i, 1] >= 0) && (gl.CompanyPlaneColor[rand_num, i, 2] >= 0))
            {
                partMaterial[i].color = new Color(gl.CompanyPlaneColor[rand_num, i, 0] / 255f, gl.CompanyPlaneColor[rand_num, i, 1] / 255f, gl.CompanyPlaneColor[rand_num, i, 2] / 255f);
            }
        }
        
        if (modelLogo != null)
        {
            // Index 0 uses the player's own logo; other draws read UserRank row rand_num - 1, one
            // below the drawn index.
            if (rand_num == 0)
            // 자신 꺼 로고
            {
                // A negative logo index loads the placeholder and makes the logo fully
                // transparent. A valid index loads logo_N and restores alpha to 1 while keeping
                // the current RGB.
                if (gl.CompanyLogoIndex[0] < 0)
                {
                    modelLogo.SetTexture("_MainTex", (Texture)Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
                    var alpha = Color.white; alpha.a = 0;
                    modelLogo.color = alpha;
                }
                else if (gl.CompanyLogoIndex[0] >= 0)
                {
                    modelLogo.SetTexture("_MainTex", (Texture)Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.CompanyLogoIndex[0].ToString()).texture);
                    var alpha = modelLogo.color; alpha.a = 1;
                    modelLogo.color = alpha;
                }
            }
            else
            {
                if (gl.UserRank[0, rand_num - 1].logo_idx < 0)
                {
                    modelLogo.SetTexture("_MainTex", (Texture)Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
                    var alpha = Color.white; alpha.a = 0;
                    modelLogo.color = alpha;
                }
                else if (gl.UserRank[0, rand_num - 1].logo_idx >= 0)
                {
                    // rand_num - 1
                    modelLogo.SetTexture("_MainTex", (Texture)Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.UserRank[0, rand_num - 1].logo_idx.ToString()).texture);
                    var alpha = modelLogo.color; alpha.a = 1;
                    modelLogo.color = alpha;
                }
            }
        }

        // Height is derived from reference model 28. If model 28 is 10 taller, the result is 8.5 -
        // 10/1.765 ≈ 2.83. A difference of 12 gives about 1.70, which is raised to the 2.5 floor.
        baseHeight = 8.5f - ((gl.PlaneInfo[28].height - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[rand]].height) / 1.765f);
        if (baseHeight <= 2.5f)
        {
            baseHeight = 2.5f;
        }

        // If the chosen model is 9 shorter than model 28, offsetPosZ is 3, moving the stand z 3
        // units further negative.
        offsetPosX = (gl.PlaneInfo[28].wing_span - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[rand]].wing_span) / 31.48f;
        offsetPosZ = (gl.PlaneInfo[28].length - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[rand]].length) / 3f;
    }

    /// <summary>
    /// The model is set before the cut because SetAnimationCut reads baseHeight and the offsets;
    /// the cut index comes from slot 4.
    /// </summary>
    void OnEnable()
    {
        SetPlaneModel();

        SetAnimationCut(gl.SetPlaneAnimationCut[4]);

        // Audio follows the global sound setting each time the plane is enabled, read through
        // SceneLoader.gl.
        if (SceneLoader.gl.SoundOn == 0)
        {
            this.GetComponent<AudioSource>().enabled = false;
        }
        else
        {
            this.GetComponent<AudioSource>().enabled = true;
        }

        Debug.Log("Plane 4 : " + gl.SetPlaneAnimationCut[4]);
    }

    /// <summary>
    /// Disabling this component also deactivates its GameObject.
    /// </summary>
    void OnDisable()
    {
        this.gameObject.SetActive(false);
    }

    void ForwardLocal(float _speed)
    {
        // Moves along the plane's own facing and traces arcs when combined with a turn.
        this.transform.Translate(Vector3.forward * _speed * Time.deltaTime, Space.Self);
    }

    void ForwardWorld(float _speed)
    {
        // Moves along world -X whatever the heading; used where the plane is lined up at yaw 270.
        this.transform.Translate(Vector3.left * _speed * Time.deltaTime, Space.World);
    }

    void Back(float _speed)
    {
        // Local -Z; at yaw 180 this moves toward world +Z, as step 9 expects.
        this.transform.Translate(Vector3.back * _speed * Time.deltaTime, Space.Self);
    }

    void Down(float _speed)
    {
        this.transform.Translate(Vector3.down * _speed * Time.deltaTime, Space.World);
    }

    void Up(float _speed)
    {
        this.transform.Translate(Vector3.up * _speed * Time.deltaTime, Space.World);
    }

    void Stop()
    {
        this.transform.Translate(Vector3.zero * Time.deltaTime, Space.World);
    }

    void TurnLeft(float _speed)
    {
        // Yaw drops by _speed degrees per second. localEulerAngles reports y in 0..360, so passing
        // below 0 wraps to near 360.
        this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x, this.transform.localEulerAngles.y - (_speed * Time.deltaTime), this.transform.localEulerAngles.z);
    }

    void TurnRight(float _speed)
    {
        this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x, this.transform.localEulerAngles.y + (_speed * Time.deltaTime), this.transform.localEulerAngles.z);
    }

    void TurnVertical(float _angle)
    {
        this.transform.Rotate(Vector3.right * _angle, Space.Self);
    }

    void TurnDown(float _angle)
    {
        this.transform.Rotate(Vector3.left * _angle, Space.Self);
    }









    /// <summary>
    /// One step runs per frame. When a threshold is crossed, the coordinate or yaw is snapped
    /// exactly so the next step starts from a known point.
    /// </summary>
    void Update()
    {
        switch (currentStep)
        {
            // 상승하여 안착
            case 0:
                ForwardWorld(speed);
                change_angle = Quaternion.Euler(-8f, 270, 0);
                // A 0.1 * deltaTime factor eases slowly toward a -8 degree pitch while the plane
                // sinks 5 units per second toward baseHeight.
                transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 0.1f);

                if (this.transform.position.y > baseHeight)
                {
                    Down(5f);
                }
                else
                {
                    this.transform.position = new Vector3(this.transform.position.x, baseHeight, this.transform.position.z);
                    currentStep = 1;
                }

                break;

            // 건물 경계선 까지 일직선 이동
            case 1:
                if (speed > forwardSpeed)
                {
                    // Speed shrinks 0.2% per frame. From 60 to 15 takes about 692 frames.
                    speed *= 0.998f;
                }
                else
                {
                    speed = forwardSpeed;
                }
                

                ForwardWorld(speed);
                change_angle = Quaternion.Euler(0, 270, 0);
                transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 0.2f);

                if (this.transform.position.x < -1016)
                {
                    currentStep = 2;
                }

                break;

            // 건물들 피해가며 하역장으로 이동
            case 2:
                ForwardLocal(speed);
                // Turns from 270 to 180 at 15 degrees per second, about 6 seconds, while moving
                // forward.
                TurnLeft(forwardSpeed);

                if (this.transform.localEulerAngles.y <= 180)
                {
                    this.transform.localEulerAngles = new Vector3(0, 180, 0);
                    currentStep = 3;
                }

                break;

            // 하역장 쪽으로 경계선까지 이동
            case 3:
                ForwardLocal(speed);

                if (this.transform.position.z < 160)
                {
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 160);
                    currentStep = 4;
                }

                break;

            case 4:
                ForwardLocal(speed);
                // Second left turn from 180 to 90, now heading toward world +X.
                TurnLeft(forwardSpeed);

                if (this.transform.localEulerAngles.y <= 90)
                {
                    this.transform.localEulerAngles = new Vector3(0, 90, 0);
                    currentStep = 5;
                }

                break;

            // 하역장 중앙라인 따라서 이동
            case 5:
                ForwardLocal(speed);
                
                // The stand line depends on airport level. Level 7 subtracts the offset where 5
                // and 6 add it. For other levels _x stays 0.
                var _x = 0f;

                if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 5)
                {
                    _x = 251f + offsetPosX;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 6)
                {
                    _x = 181.5f + offsetPosX;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7)
                {
                    _x = 127 - offsetPosX;
                }

                if (this.transform.position.x >= _x)
                {
                    currentStep = 6;
                }

                break;

            case 6:
                ForwardLocal(speed);
                // Right turn from 90 back to 180, lining up with the stand.
                TurnRight(forwardSpeed);

                if (this.transform.localEulerAngles.y >= 180)
                {
                    this.transform.localEulerAngles = new Vector3(0, 180, 0);
                    currentStep = 7;
                }

                break;

            // 하역장 중앙으로 이동
            case 7:
                // Eases down toward 1 before parking.
                if (speed > 1f)
                {
                    speed *= 0.998f;
                }
                else
                {
                    speed = 1f;
                }

                ForwardLocal(speed);

                var _pos_z = 0f;

                if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 5)
                {
                    _pos_z = -100.5f - offsetPosZ;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 6)
                {
                    _pos_z = -62 - offsetPosZ;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7)
                {
                    _pos_z = -124 - offsetPosZ;
                }

                if (this.transform.position.z <= _pos_z)
                {
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, _pos_z);
                    currentStep = 8;
                    // Zero speed makes step 8 a pure wait.
                    speed = 0;
                }

                break;

            // 하역장 중앙에서 대기
            case 8:
                // delayTime grows per frame rather than per second. Exceeding 180 takes about 1800
                // frames, roughly 30 seconds at 60 fps.
                delayTime += 0.1f;

                if (waitingTime < delayTime)
                {
                    delayTime = 0;
                    currentStep = 9;
                    // Backing starts slowly at 0.5 and is grown by step 9.
                    speed = 0.5f;
                }

                break;

            // 하역장 중앙에서 일정거리 후진
            case 9:
                if (speed < backSpeed)
                {
                    // Grows 1% per frame. From 0.5 to 8 takes about 279 frames.
                    speed *= 1.01f;
                }
                else
                {
                    speed = backSpeed;
                }

                Back(speed);

                if (this.transform.position.z >= 60)
                {
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 60);
                    currentStep = 10;
                }

                break;

            // 상역장 중앙으로 가는 라인으로 회전
            case 10:
                if (speed > 0.1f)
                {
                    // Speed fades toward 0.1 while the plane backs and turns 90 degrees at 8
                    // degrees per second, about 11 seconds.
                    speed *= 0.994f;
                }
                else
                {
                    speed = 0.1f;
                }

                Back(speed);
                TurnLeft(backSpeed);

                if (this.transform.localEulerAngles.y <= 90)
                {
                    this.transform.localEulerAngles = new Vector3(0, 90, 0);
                    currentStep = 11;
                }

                break;

            // 상역장 중앙라인으로 일자 주행
            case 11:
                if (speed < forwardSpeed)
                {
                    // Speeds back up toward 15 heading world +X until x 790.
                    speed *= 1.01f;
                }
                else
                {
                    speed = forwardSpeed;
                }
                    
                ForwardLocal(speed);

                if (this.transform.position.x >= 790)
                {
                    this.transform.position = new Vector3(790, this.transform.position.y, this.transform.position.z);
                    currentStep = 12;
                }

                break;

            // 상역장에서 건물 쪽 방향으로 회전
            case 12:
                ForwardLocal(speed);
                TurnLeft(forwardSpeed);

                // Turns until yaw falls below 1 degree, then snaps to 0, facing world +Z.
                if (this.transform.localEulerAngles.y < 1)
                {
                    this.transform.localEulerAngles = new Vector3(0, 0, 0);
                    currentStep = 13;
                }

                break;

            // 건물 쪽 이동
            case 13:
                ForwardLocal(speed);

                if (this.transform.position.z >= 498)
                {
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 498);
                    currentStep = 14;
                }

                break;

            // 일자로 가는 라인으로 회전
            case 14:
                ForwardLocal(speed);
                TurnLeft(forwardSpeed);

                // The left turn from 0 wraps to just under 360. The check above 180 ignores the
                // frames before the wrap, and the turn snaps to 270 on dropping below it.
                if (this.transform.localEulerAngles.y > 180)
                {
                    if (this.transform.localEulerAngles.y < 270)
                    {
                        this.transform.localEulerAngles = new Vector3(0, 270, 0);
                        currentStep = 15;
                    }
                }

                break;

            // 건물들 피해가며 하역장까지 이동
            case 15:
                if (speed < takeOffSpeed)
                {
                    // Grows 1% per frame with no clamp, so speed can exceed takeOffSpeed by up to
                    // 1%. From 15 to 110 takes about 200 frames.
                    speed *= 1.01f;
                }

                ForwardWorld(speed);

                // West of x -580 the nose eases to -10 degrees and the plane starts climbing 3
                // units per second.
                if (this.transform.position.x < -580)
                {
                    change_angle = Quaternion.Euler(-10, 270, 0);
                    transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 1f);
                    Up(3f);
                }

                if (this.transform.position.x <= -650)
                {
                    this.transform.position = new Vector3(-650, this.transform.position.y, this.transform.position.z);
                    currentStep = 16;
                }

                break;

            // 이륙
            case 16:
                if (speed < takeOffSpeed)
                {
                    speed *= 1.01f;
                }

                ForwardWorld(speed);
                change_angle = Quaternion.Euler(-16, 270, 0);
                // Steeper -16 degree pitch and a 15 unit per second climb until x -5000.
                transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 1f);
                Up(15f);

                if (this.transform.position.x <= -5000)
                {
                    this.transform.position = new Vector3(-5000, this.transform.position.y, this.transform.position.z);
                    currentStep = 17;
                }

                break;

            // 사라진 후 대기
            case 17:
                // Same frame-counted wait as step 8, then a reset to the cut 0 start with a new
                // model. The rotation is left for step 0's Slerp to ease.
                delayTime += 0.1f;

                if (waitingTime < delayTime)
                {
                    delayTime = 0;

                    currentStep = 0;
                    speed = 60;
                    this.transform.position = new Vector3(3000, 204, 558);

                    SetPlaneModel();
                }

                break;
        }
    }
}
