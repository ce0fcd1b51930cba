/*
 * Plays a short takeoff of the player's selected plane after a route is opened, then leaves the
 * airport view. OnEnable builds the model from the company's first selected plane and colours it
 * with row 0 of the company colour table and the player's logo. It then sets baseHeight, places
 * the plane on the runway and plays a sound. Update runs the takeoff and climb steps 15 and 16. At
 * step 17 it clears the airport view flags, advances the tutorial when it is on from step 30, and
 * hides the airport object.
 */
using UnityEngine;

public class RouteOpenAnimation : MonoBehaviour
{
    Global gl;
    /// <summary>
    /// Only steps 15, 16 and 17 do anything here.
    /// </summary>
    int currentStep;

    float baseHeight;

    float speed = 60;
    float takeOffSpeed = 110;

    Material[] partMaterial = new Material[8];
    Material modelLogo;
    Quaternion change_angle;

    // Use this for initialization
    void Awake()
    {
        gl = GameObject.FindWithTag("Global").GetComponent<Global>();
    }

    /// <summary>
    /// Places the plane already rolling at 60 on the runway at x -550, facing -x. It reads
    /// baseHeight, so SetPlaneModel must run before it.
    /// </summary>
    void SetAnimationCut()
    {
        transform.position = new Vector3(-550f, baseHeight, 246);
        transform.localEulerAngles = new Vector3(0, 270f, 0);
        speed = 60; currentStep = 15;
    }

    /// <summary>
    /// Builds the model of the company's first selected plane, colours it with the player's colours
    /// and logo, and sets baseHeight relative to the model at PlaneInfo index 28.
    /// </summary>
    void SetPlaneModel()
    {
        // 먼저 기존에 있던 비행기 제거
        if (transform.FindChild("Plane") != null)        
            Destroy(transform.FindChild("Plane").gameObject);       

        // Create Prefab of plane model
        Debug.Log("Model : " + gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[0]].model].name);
        GameObject go = Instantiate(Resources.Load<GameObject>("Airplane/Modelling/" + gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[0]].model].name));
        go.name = "Plane";
        go.transform.SetParent(transform); go.transform.localPosition = Vector3.zero; go.transform.localEulerAngles = Vector3.zero;
        go.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f); go.layer = 8;

        // Clearing the slots keeps a model that lacks some part from being coloured through a
        // material left over from the previously destroyed model.
        for (int i = 0; i < 8; i++)
            partMaterial[i] = null;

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
                modelLogo = mat[i];
        }

        for (int i = 0; i < 8; i++)
        {
            // Unlike the looping planes, every matched part is recoloured from row 0 without
            // checking for negative components.
            if (partMaterial[i] != null)
                partMaterial[i].color = new Color(gl.CompanyPlaneColor[0, i, 0] / 255f, gl.CompanyPlaneColor[0, i, 1] / 255f, gl.CompanyPlaneColor[0, i, 2] / 255f);
        }

        // With no logo, a placeholder texture with a transparent tint hides the decal; otherwise
        // the player's logo is shown with the material's tint made opaque.
        if (gl.CompanyLogoIndex[0] < 0)
        {
            modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
            Color a = Color.white; a.a = 0f; modelLogo.color = a;
        }
        else if (gl.CompanyLogoIndex[0] >= 0)
        {
            modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.CompanyLogoIndex[0]).texture);
            Color a = modelLogo.color; a.a = 1f; modelLogo.color = a;
        }

        // Set Plane Height
        baseHeight = 8.5f - (gl.PlaneInfo[28].height - gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[0]].model].height) / 1.765f;
        // baseHeight is 8.5 for a model as tall as the reference at index 28 and drops one unit
        // per 1.765 of height difference. For example, a model 1.765 shorter gives 7.5. The result
        // never goes below 2.5.
        if (baseHeight <= 2.5f)
            baseHeight = 2.5f;
    }

    void OnEnable() // Set animation cut
    {
        SetPlaneModel();
        SetAnimationCut();
        // The sound plays on every enable, together with the takeoff.
        gl.PlaySound_AfterOpeningNewRoute();
    }
    void OnDisable()
    {
        gameObject.SetActive(false);
    }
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
            case 15:
                // Increase speed
                if (speed < takeOffSpeed)
                {
                    speed *= 1.01f;
                }
                ForwardWorld(speed);
                // Past x -650 the plane climbs at 6 per second and pitches toward 10 degrees; at x
                // -800 the steeper climb begins.
                if (transform.position.x < -650)
                {
                    change_angle = Quaternion.Euler(-10f, 270f, 0f);   // 카메라가 회전할 각도    
                    transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 1f);
                    Up(6);
                }
                if (transform.position.x <= -800)
                {
                    transform.position = new Vector3(-800, transform.position.y, transform.position.z);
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
                // Climbs at 12 per second until x -2500, then ends the animation.
                Up(12);
                if (transform.position.x <= -2500f)
                {
                    transform.position = new Vector3(-2500f, transform.position.y, transform.position.z);
                    currentStep = 17;
                }
                break;
            case 17:
                // currentStep is not changed here, so this step runs again on every Update while
                // the component stays active.
                gl.IsAirportSubView = false;
                gl.IsAirportView = false;
                // The tutorial only advances when it is on and its index is at least 30.
                if (gl.TutorialOn && gl.TutorialIdx >= 30)
                    SceneLoader.tutorialMgr.Next();
                SceneLoader.AirportScene.SetAirportObject(false);
                break;
            default:
                break;
        }
    }
}
