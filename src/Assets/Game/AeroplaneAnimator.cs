/*
 * Drives the visuals of an aeroplane run by AeroplaneController. Start recolours named body
 * materials and applies the company logo from the shared Global data. Each frame, Update compares
 * the requested gear state with the controller's LandingGearState; when they differ and no tween
 * is running, it starts three iTween rotations. Only the front gear's completion callback,
 * CompleteGearRotating, clears the busy flag and flips LandingGearState. Update also hides the
 * trails object on the runway and shows it off the runway.
 */
using UnityEngine;
using LandingSimulation.Vehicles.Aeroplane;

public class AeroplaneAnimator: MonoBehaviour {
	const float Gear_Down_Duration = 6f;

	public Transform PlaneModel;
	public GameObject FrontGear;
	public GameObject LeftGear;
	public GameObject RightGear;
	public GameObject trails;
	public bool TargetGearUpDown;
	private AeroplaneController aeroplane;
	/// <summary>
	/// Stops a second set of tweens from starting while one runs. A target changed mid-rotation is
	/// picked up by the first Update after the current rotation completes.
	/// </summary>
	private bool is_gear_rotating = false;
	private bool target_gear_state = false;

	private void Awake ()
	{
		this.aeroplane = GetComponent<AeroplaneController>();
	}

	void Start() {
		if (SceneLoader.gl != null) {
			Global gl = SceneLoader.gl;
			string[] colormat_list = new string[]{
				"body_1 (Instance)",
				"body_2 (Instance)",
				"body_3 (Instance)",
				"wingTop (Instance)",
				"enginebody (Instance)",
				"backwing_1 (Instance)",
				"backwing_2 (Instance)",
				"body_4 (Instance)",
				"logo (Instance)",
			};
			// Renderer.materials returns per-renderer material instances, whose names carry the "
			// (Instance)" suffix matched in the list above.
			Renderer[] components = this.PlaneModel.GetComponentsInChildren<Renderer> ();
			for (int i = 0; i < components.Length; i++) {
				Material[] materials = components [i].materials;
				for (int j = 0; j < materials.Length; j++) {
					for (int k = 0; k < colormat_list.Length; k++) {
						if (materials [j].name.Equals (colormat_list [k])) {
							// Index 8 is the logo entry, which gets the company logo texture and a
							// white tint so the texture shows unaltered. Indexes 0 to 7 take RGB
							// from CompanyPlaneColor[0, k, 0..2], scaled from 0–255 to 0–1.
							if (k == 8) {
								materials [j].SetTexture ("_MainTex", (Resources.Load<Sprite> ("Sprite/Logo/logo_" + gl.CompanyLogoIndex [0]).texture));
								materials [j].color = new Color (1f, 1f, 1f, 1f);
							} else {
								materials[j].color = new Color (gl.CompanyPlaneColor [0, k, 0] / 255f, gl.CompanyPlaneColor [0, k, 1] / 255f, gl.CompanyPlaneColor [0, k, 2] / 255f);
							}
							break;
						}
					}
				}
			}
		}
	}

	private void TestLanding()
	{
		this.target_gear_state = true;
		// Sets world rotations, while the tweens in Update use local ones.
		this.FrontGear.transform.rotation = Quaternion.identity;
		this.LeftGear.transform.rotation = Quaternion.identity;
		this.RightGear.transform.rotation = Quaternion.identity;
	}

	private void Update()
	{

		if (!this.is_gear_rotating && this.target_gear_state != aeroplane.LandingGearState)
		{
			this.is_gear_rotating = true;
			if (this.target_gear_state)
			{
				// Lowering tweens every gear to zero local rotation over 6 seconds. Raising folds
				// the front gear 90° about X and the side gears 90° and 270° about Z. Only the
				// front tween calls back, so all three share one completion.
				iTween.RotateTo(this.FrontGear, iTween.Hash("rotation", Vector3.zero, "time", Gear_Down_Duration, "islocal", true, "oncomplete", "CompleteGearRotating", "oncompletetarget", this.gameObject));
				iTween.RotateTo(this.LeftGear, iTween.Hash("rotation", Vector3.zero, "time", Gear_Down_Duration, "islocal", true));
				iTween.RotateTo(this.RightGear, iTween.Hash("rotation", Vector3.zero, "time", Gear_Down_Duration, "islocal", true));
			}
			else
			{
				iTween.RotateTo(this.FrontGear, iTween.Hash("rotation", Vector3.right * 90f, "time", Gear_Down_Duration, "islocal", true, "oncomplete", "CompleteGearRotating", "oncompletetarget", this.gameObject));
				iTween.RotateTo(this.LeftGear, iTween.Hash("rotation", Vector3.forward * 90f, "time", Gear_Down_Duration, "islocal", true));
				iTween.RotateTo(this.RightGear, iTween.Hash("rotation", Vector3.forward * 270f, "time", Gear_Down_Duration, "islocal", true));
			}
		}
		if (this.aeroplane.isOnRunway && this.trails.activeSelf)
		{
			this.trails.SetActive(false);
			return;
		}
		if (!this.aeroplane.isOnRunway && !this.trails.activeSelf)
		{
			this.trails.SetActive(true);
		}
	}

	public void UpDownLandingGear(bool down)
	{
		this.target_gear_state = down;
	}
	public void CompleteGearRotating()
	{
		this.is_gear_rotating = false;
		// Toggles rather than assigns, so each completed tween is taken to have moved the gear to
		// the opposite of its previous state.
		this.aeroplane.LandingGearState = !this.aeroplane.LandingGearState;
	}

}
