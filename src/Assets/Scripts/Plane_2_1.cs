/*
 * Plays one looping airport scene for a randomly picked plane. It descends from high above and
 * lands, then taxis to a stand whose position depends on the airport level. After waiting it
 * pushes back, taxis to the runway and takes off, and after a pause it restarts with a new model.
 * OnEnable first runs SetPlaneModel, which fills baseHeight and the two offsets, and only then
 * SetAnimationCut, which uses those values to place the plane at the cut stored in
 * SetPlaneAnimationCut[5]. Update is a state machine on currentStep: each step moves or turns the
 * plane and moves on once a position or angle threshold is passed, snapping to that threshold.
 * Speed and delay changes are applied once per frame, so their timing depends on frame rate.
 */
using UnityEngine;

public class Plane_2_1 : MonoBehaviour
{
    /// <summary>
    /// Shared game-state component, found by tag in Awake; all airport, plane, company and sound
    /// data come from it.
    /// </summary>
    Global gl;
    /// <summary>
    /// Step of the Update state machine, 0 to 17; any other value leaves the plane standing still.
    /// </summary>
    int currentStep;
    /// <summary>
    /// Counter for the two waiting steps, 8 and 17, raised by 0.1 per frame and compared with
    /// waitingTime.
    /// </summary>
    float delayTime;
    /// <summary>
    /// Pivot height on the ground for the current model, set in SetPlaneModel and used by every
    /// ground position.
    /// </summary>
    float baseHeight;
    /// <summary>
    /// Corrections to the stand position for the current model: added to the x coordinates and
    /// subtracted from the z coordinates of the stand.
    /// </summary>
    float offsetPosX, offsetPosZ;

    /// <summary>
    /// Current travel speed in world units per second; each step changes it, and 60 is the approach
    /// speed.
    /// </summary>
    float speed = 60;
    float takeOffSpeed = 110;
    float forwardSpeed = 15;
    float backSpeed = 8;
    /// <summary>
    /// With delayTime rising by 0.1 per frame, 180 means about 1800 frames of waiting.
    /// </summary>
    float waitingTime = 180;

    /// <summary>
    /// Colourable part materials of the current model by slot 0–7, matched by name in
    /// SetPlaneModel; the slot matches the part index of CompanyPlaneColor.
    /// </summary>
    Material[] partMaterial = new Material[8];
    Material modelLogo;
    /// <summary>
    /// Target rotation for the Slerp easing used while descending and climbing.
    /// </summary>
    Quaternion change_angle;

    // Use this for initialization
    void Awake()
    {
        // Awake runs before OnEnable, so gl is already set when OnEnable builds the model.
        gl = GameObject.FindWithTag("Global").GetComponent<Global>();
    }

    /// <summary>
    /// Places the plane for a starting cut and sets the step it resumes from. It reads baseHeight
    /// and the offsets, so SetPlaneModel must run first. Values outside 0–5 still reset delayTime
    /// but change nothing else.
    /// </summary>
    void SetAnimationCut(int set)
    {
        delayTime = 0f;
        if (set == 0)
        {
            // Cut 0 starts high at y 204 and far out on +x, so step 0 descends while flying toward
            // -x.
            currentStep = 0; speed = 60; // move

            // 윗 쪽에 날고있는 비행기
            transform.position = new Vector3(3000f, 204f, 558);
            transform.localEulerAngles = new Vector3(0, 270f, 0);
        }
        if (set == 1)
        {
            // Cut 1 starts on the ground at x -1016, the point where step 1 hands over, so the
            // first left turn begins at once.
            currentStep = 2; speed = forwardSpeed; // move & step 1
            transform.position = new Vector3(-1016f, baseHeight, 558);
            transform.localEulerAngles = new Vector3(0, 270, 0);
        }
        if (set == 2)
        {
            // Cuts 2 and 3 both start heading +x in step 5; they differ only in how far the plane
            // is from the stand turn.
            currentStep = 5; speed = forwardSpeed;
            transform.position = new Vector3(-600f, baseHeight, 102f);
            transform.localEulerAngles = new Vector3(0, 90, 0);
        }
        if (set == 3)
        {
            currentStep = 5; speed = forwardSpeed;
            transform.position = new Vector3(50f, baseHeight, 102f);
            transform.localEulerAngles = new Vector3(0, 90, 0);
        }
        if (set == 4)
        {
            // Cut 4 parks the plane at the stand point that step 7 snaps to, facing 180 at speed
            // 0, so the step 8 wait starts immediately. For an airport level other than 5, 6 or 7
            // the position is left as it was.
            currentStep = 8; speed = 0;
            transform.localEulerAngles = new Vector3(0f, 180, 0f);
            if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 5)
            {
                transform.position = new Vector3(218.5f + offsetPosX, baseHeight, -261.5f - offsetPosZ);
            }
            else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 6)
            {
                transform.position = new Vector3(152f + offsetPosX, baseHeight, -215f - offsetPosZ);
            }
            else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7)
            {
                transform.position = new Vector3(103.5f + offsetPosX, baseHeight, -274f - offsetPosZ);
            }
        }
        if (set == 5)
        {
            // Cut 5 starts at the runway start heading -x, directly in the takeoff step.
            transform.position = new Vector3(800f, baseHeight, 558);
            transform.localEulerAngles = new Vector3(0, 270f, 0);
            speed = forwardSpeed; currentStep = 15;
        }
    }

    /// <summary>
    /// Replaces the child model with a random running model and paints it with a random ranked
    /// company's colours and logo. It also computes baseHeight and the stand offsets by comparing
    /// the model's size with the model at PlaneInfo index 72.
    /// </summary>
    void SetPlaneModel()
    {
        // 먼저 기존에 있던 비행기 제거
        if (transform.FindChild("Plane") != null)
            Destroy(transform.FindChild("Plane").gameObject);

        // 반복 비행 모델의 비행기를 임의로 선택하고
        int random = Random.Range(0, gl.CurrentRunningPlaneModelNum);
        // Create Prefab of plane model
        GameObject go = Instantiate(Resources.Load<GameObject>("Airplane/Modelling/" + gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[random]].name));
        go.name = "Plane";
        go.transform.SetParent(transform); go.transform.localPosition = Vector3.zero; go.transform.localEulerAngles = Vector3.zero;
        go.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f); go.layer = 8;

        // Set plane color
        Material[] mat = go.GetComponent<Renderer>().materials;

        for (int i = 0; i < mat.Length; i++)
        {
            if (mat[i].name.Equals("body_1 (Instance)"))
                partMaterial[0] = mat[i];
            else if (mat[i].name.Equals("body_2 (Instance)"))
                partMaterial[1] = mat[i];
            else if (mat[i].name.Equals("body_3 (Instance)"))
                partMaterial[2] = mat[i];
            else if (mat[i].name.Equals("wingTop (Instance)"))
                partMaterial[3] = mat[i];
            else if (mat[i].name.Equals("enginebody (Instance)"))
                partMaterial[4] = mat[i];
            else if (mat[i].name.Equals("backwing_1 (Instance)"))
                partMaterial[5] = mat[i];
            else if (mat[i].name.Equals("backwing_2 (Instance)"))
                partMaterial[6] = mat[i];
            else if (mat[i].name.Equals("body_4 (Instance)"))
                partMaterial[7] = mat[i];
            else if (mat[i].name.Equals("logo (Instance)"))
            {
                modelLogo = mat[i];
            }
        }
        // Row 0 of the company colour table is the player's company. It can only be picked when
        // the selected airport has a used slot; otherwise the pick starts at row 1.
        int index;
        if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot > 0)
        {
            index = 0;
        }
        else
        {
            index = 1;
        }
        // The upper bound is exclusive: with RankUserNum[0] = 25, random2 falls in 0..19, or 1..19
        // when row 0 is excluded.
        int random2 = Random.Range(index, Mathf.Min(20, gl.RankUserNum[0]));
        for (int i = 0; i < 8; i++)
        {
            // A negative colour component in the table leaves that part with its prefab colour.
            if (partMaterial[i] != null && gl.CompanyPlaneColor[random2, i, 0] >= 0 && gl.CompanyPlaneColor[random2, i, 1] >= 0 && gl.CompanyPlaneColor[random2, i, 2] >= 0)
            {
                partMaterial[i].color = new Color(gl.CompanyPlaneColor[random2, i, 0] / 255f, gl.CompanyPlaneColor[random2, i, 1] / 255f, gl.CompanyPlaneColor[random2, i, 2] / 255f);
            }
        }

        if (modelLogo != null)
        {
            // The logo follows the same row: row 0 uses the player's logo index, and row k uses
            // ranked entry k-1.
            if (random2 == 0)
            {
                if (gl.CompanyLogoIndex[0] < 0)
                {
                    modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
                    // With no logo, a placeholder texture with a fully transparent tint hides the
                    // decal.
                    Color a = Color.white; a.a = 0f; modelLogo.color = a;
                }
                else if (gl.CompanyLogoIndex[0] >= 0)
                {
                    modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.CompanyLogoIndex[0]).texture);
                    // Keeps the material's tint and only makes it opaque again, undoing any
                    // earlier transparent setting.
                    Color a = modelLogo.color; a.a = 1f; modelLogo.color = a;
                }
            }
            else
            {
                if (gl.UserRank[0, random2 - 1].logo_idx < 0)
                {
                    modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
                    Color a = Color.white; a.a = 0f; modelLogo.color = a;
                }
                else if (gl.UserRank[0, random2 - 1].logo_idx >= 0)
                {
                    modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.UserRank[0, random2 - 1].logo_idx).texture);
                    Color a = modelLogo.color; a.a = 1f; modelLogo.color = a;
                }
            }
        }

        // Set Plane Height
        baseHeight = 6.5f - (gl.PlaneInfo[72].height - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[random]].height) / 1.765f;
        // baseHeight is 6.5 for a model as tall as the reference at index 72 and drops one unit
        // for every 1.765 of height difference. For example, a model 3.53 shorter gives 6.5 - 2 =
        // 4.5. The result is clamped to at least 2.5.
        if (baseHeight <= 2.5f)
            baseHeight = 2.5f;

        // Set Position
        offsetPosX = (gl.PlaneInfo[72].wing_span - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[random]].wing_span) / 31.48f;
        // A model 6 shorter than the reference gets offsetPosZ = 2, moving its stand stop 2 units
        // further toward -z. offsetPosX works the same way from wing span divided by 31.48 and
        // shifts both the stand stop and the step 5 turn point toward +x.
        offsetPosZ = (gl.PlaneInfo[72].length - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[random]].length) / 3.0f;
    }


    /// <summary>
    /// A new model is built on every enable, and it is built before the cut is placed, because the
    /// cut positions need its baseHeight and offsets.
    /// </summary>
    void OnEnable() // Set animation cut
    {
        SetPlaneModel();
        SetAnimationCut(gl.SetPlaneAnimationCut[5]);
        // A SoundOn value of 0 mutes the plane by disabling its AudioSource; any other value
        // enables it.
        if (SceneLoader.gl.SoundOn == 0)
        {
            GetComponent<AudioSource>().enabled = false;
        }
        else
        {
            GetComponent<AudioSource>().enabled = true;
        }
        Debug.Log("Plane 5 : " + gl.SetPlaneAnimationCut[5]);
    }
    void OnDisable()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// ForwardLocal moves along the plane's own facing, while ForwardWorld always moves toward
    /// world -x, so a pitched nose during descent or climb doesn't change the ground track.
    /// </summary>
    void ForwardLocal(float _speed)
    {
        transform.Translate(Vector3.forward * _speed * Time.deltaTime);
    }
    void ForwardWorld(float _speed)
    {
        transform.Translate(Vector3.left * _speed * Time.deltaTime, Space.World);
    }
    void Back(float _speed)
    {
        transform.Translate(Vector3.back * _speed * Time.deltaTime);
    }
    void Down(float _speed)
    {
        transform.Translate(Vector3.down * _speed * Time.deltaTime, Space.World);
    }
    void Up(float _speed)
    {
        transform.Translate(Vector3.up * _speed * Time.deltaTime, Space.World);
    }
    void Stop()
    {
        transform.Translate(Vector3.zero * Time.deltaTime, Space.World);
    }
    /// <summary>
    /// The turn helpers change yaw by _speed degrees per second. localEulerAngles.y reads back in
    /// the range 0–360, and the turn steps' thresholds depend on this.
    /// </summary>
    void TurnLeft(float _speed)
    {
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y - _speed * Time.deltaTime, transform.localEulerAngles.z);
    }
    void TurnRight(float _speed)
    {
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y + _speed * Time.deltaTime, transform.localEulerAngles.z);
    }
    void TurnVertical(float _angle)
    {
        transform.Rotate(Vector3.right * _angle, Space.Self);
    }
    void TurnDown(float _angle)
    {
        transform.Rotate(Vector3.left * _angle, Space.Self);
    }

    void Update()
    {
        switch (currentStep)
        {
            case 0:
                // Sinks at 5 units per second while easing toward an 8 degree pitch on heading
                // 270. On reaching baseHeight it snaps to the ground and starts rolling out.
                ForwardWorld(speed);
                change_angle = Quaternion.Euler(-8f, 270, 0f);   // 카메라가 회전할 각도
                transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 0.1f);
                if (transform.position.y > baseHeight)
                {
                    Down(5);
                }
                else
                {
                    transform.position = new Vector3(transform.position.x, baseHeight, transform.position.z);
                    currentStep = 1;
                }
                break;
            case 1:
                // Decrease speed
                if (speed > forwardSpeed)
                {
                    // Slows by 0.2% per frame; going from 60 to 15 takes about ln(4)/0.002 ≈ 693
                    // frames.
                    speed *= 0.998f;
                }
                else
                {
                    speed = forwardSpeed;
                }
                ForwardWorld(speed);
                change_angle = Quaternion.Euler(0, 270, 0f);   // 카메라가 회전할 각도
                transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 0.2f);
                if (transform.position.x < -1016f)
                {
                    currentStep = 2;
                }
                break;
            case 2:
                ForwardLocal(speed);
                // At 15 degrees per second, each 90 degree taxi turn takes 6 seconds; here yaw
                // falls from 270 to 180.
                TurnLeft(forwardSpeed);
                if (transform.localEulerAngles.y <= 180f)
                {
                    transform.localEulerAngles = new Vector3(0, 180f, 0);
                    currentStep = 3;
                }
                break;
            case 3:
                ForwardLocal(speed);
                // Heading 180 moves toward -z; the taxi leg ends at z 160.
                if (transform.position.z < 160f)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, 160f);
                    currentStep = 4;
                }
                break;
            case 4:
                ForwardLocal(speed);
                TurnLeft(forwardSpeed);
                if (transform.localEulerAngles.y <= 90f)
                {
                    transform.localEulerAngles = new Vector3(0, 90, 0);
                    currentStep = 5;
                }
                break;
            case 5:
                ForwardLocal(speed);
                float posX = 0f;
                // The x where the plane turns onto the stand depends on the airport level; for any
                // other level posX stays 0.
                if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 5)
                {
                    posX = 160.5f + offsetPosX;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 6)
                {
                    posX = 94f + offsetPosX;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7)
                {
                    posX = 45.5f + offsetPosX;
                }
                if (transform.position.x >= posX)
                {
                    currentStep = 6;
                }
                break;
            case 6:
                ForwardLocal(speed);
                TurnRight(forwardSpeed);
                // Right turn from 90 to 180, pointing the plane toward -z into the stand.
                if (transform.localEulerAngles.y >= 180f)
                {
                    transform.localEulerAngles = new Vector3(0, 180, 0);
                    currentStep = 7;
                }
                break;
            case 7:
                // Decrease speed
                if (speed > 1f)
                {
                    // Creeps toward a floor of 1 unit per second while closing on the stand.
                    speed *= 0.998f;
                }
                else
                {
                    speed = 1f;
                }
                ForwardLocal(speed);
                float posZ = 0f;
                if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 5)
                {
                    posZ = (-261.5f - offsetPosZ);
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 6)
                {
                    posZ = (-215f - offsetPosZ);
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7)
                {
                    posZ = (-274f - offsetPosZ);
                }
                if (transform.position.z <= posZ)
                {
                    // Snaps to the same stand point that cut 4 uses, then stops.
                    transform.position = new Vector3(transform.position.x, transform.position.y, posZ);
                    currentStep = 8; speed = 0;
                }

                break;
            case 8:
                delayTime += 0.1f;
                if (waitingTime < delayTime)
                {
                    delayTime = 0f;
                    currentStep = 9;
                    // Push-back starts at 0.5 and grows by 1% per frame up to 8, reaching it after
                    // about 279 frames.
                    speed = 0.5f;
                }
                break;
            case 9:
                // Increase speed
                if (speed < backSpeed)
                {
                    speed *= 1.01f;
                }
                else
                {
                    speed = backSpeed;
                }
                // Back moves along local -z; while facing 180 this carries the plane toward +z, up
                // to z 60.
                Back(speed);

                if (transform.position.z >= 60f)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, 60f);
                    currentStep = 10;
                }
                break;
            case 10:
                // Decrease speed
                if (speed > 0.1f)
                {
                    speed *= 0.994f;
                }
                else
                {
                    speed = 0.1f;
                }
                Back(speed);

                // Reverses while turning left at 8 degrees per second from 180 to 90, so the plane
                // ends facing +x.
                TurnLeft(backSpeed);
                if (transform.localEulerAngles.y <= 90f)
                {
                    transform.localEulerAngles = new Vector3(0, 90, 0);
                    currentStep = 11;
                }
                break;
            case 11:
                // Increase speed
                if (speed < forwardSpeed)
                {
                    // From the 0.1 floor, growing by 1% per frame reaches 15 after about 500
                    // frames.
                    speed *= 1.01f;
                }
                else
                {
                    speed = forwardSpeed;
                }
                ForwardLocal(speed);
                if (transform.position.x >= 790f)
                {
                    transform.position = new Vector3(790f, transform.position.y, transform.position.z);
                    currentStep = 12;
                }
                break;
            case 12:
                ForwardLocal(speed);
                TurnLeft(forwardSpeed);
                // Turns from 90 toward 0. The test is y < 1 rather than <= 0 because passing 0
                // wraps the reading to about 359.
                if (transform.localEulerAngles.y < 1f)
                {
                    transform.localEulerAngles = new Vector3(0, 0, 0);
                    currentStep = 13;
                }
                break;
            case 13:
                ForwardLocal(speed);
                // Heading 0 moves toward +z; the taxi leg ends at z 498.
                if (transform.position.z >= 498f)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, 498f);
                    currentStep = 14;
                }
                break;
            case 14:
                ForwardLocal(speed);
                TurnLeft(forwardSpeed);
                // Turning left from 0 wraps yaw to about 359, after which it falls. The step ends
                // once yaw drops below 270 while still above 180, which means the plane has turned
                // 90 degrees to face -x.
                if (180f < transform.localEulerAngles.y)
                {
                    if (transform.localEulerAngles.y < 270f)
                    {
                        transform.localEulerAngles = new Vector3(0, 270f, 0);
                        currentStep = 15;
                    }
                }

                break;
            case 15:
                // Increase speed
                if (speed < takeOffSpeed)
                {
                    speed *= 1.01f;
                }
                ForwardWorld(speed);
                // Rolls along the runway and, past x -580, starts climbing at 3 per second while
                // pitching toward 10 degrees; at x -650 the steeper climb begins.
                if (transform.position.x < -580)
                {
                    change_angle = Quaternion.Euler(-10f, 270f, 0f);   // 카메라가 회전할 각도
                    transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 1f);
                    Up(3);
                }
                if (transform.position.x <= -650)
                {
                    transform.position = new Vector3(-650, transform.position.y, transform.position.z);
                    currentStep = 16;
                }
                break;
            case 16:
                // Increase speed
                if (speed < takeOffSpeed)
                {
                    speed *= 1.01f;
                }
                ForwardWorld(speed);
                change_angle = Quaternion.Euler(-16f, 270f, 0f);   // 카메라가 회전할 각도
                transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 1f);
                // Climbs at 15 units per second until x -5000, where the plane waits out of sight.
                Up(15);
                if (transform.position.x <= -5000f)
                {
                    transform.position = new Vector3(-5000f, transform.position.y, transform.position.z);
                    currentStep = 17;
                }
                break;
            case 17:
                delayTime += 0.1f;
                if (waitingTime < delayTime)
                {
                    delayTime = 0f;
                    // Restarts the approach from its high starting point with a freshly built
                    // model. The rotation is not reset here; step 0's Slerp eases it toward its
                    // own target.
                    currentStep = 0;
                    speed = 60f;
                    transform.position = new Vector3(3000f, 204f, 558f);
                    SetPlaneModel();
                }
                break;
            default:
                break;
        }
    }
}
