/*
 * Each enable spawns a random airliner model under this object, tints its parts and logo from a
 * randomly chosen ranking row, and parks it at a level-specific spot. It follows the same steps as
 * ParkingPlane0 but uses its own positions, which exist only for airport levels 4 to 7.
 * SetPlaneModel fills baseHeight and the offsets before setParkingPosition reads them, and the
 * Global component found in Awake supplies all the data.
 */
using UnityEngine;

public class ParkingPlane2 : MonoBehaviour {

	private Global gl;

	private float baseHeight;		// 높이
	private float offsetPosX, offsetPosZ;
	private Material modelLogo;
	/// <summary>
	/// Slot order is fixed and doubles as the part index into CompanyPlaneColor.
	/// </summary>
	private Material[] partMaterial = new Material[8];

	void Awake()
	{
		gl = GameObject.FindWithTag("Global").GetComponent<Global>();
	}

	void OnEnable()
	{
		SetPlaneModel();
		setParkingPosition();
		
		// Reads SceneLoader.gl, not the gl field; 0 mutes the AudioSource and any other value
		// enables it.
		if(SceneLoader.gl.SoundOn == 0)
		{
			GetComponent<AudioSource>().enabled = false;
		}
		else
		{
			GetComponent<AudioSource>().enabled = true;
		}
	}

	void OnDisable()
	{
		gameObject.SetActive(false);
	}

	#region 함수
	void SetPlaneModel()
	{
		// Removes the model left from an earlier enable before a new one is spawned.
		if(transform.FindChild("Plane") != null)
		{
			Destroy (transform.FindChild("Plane").gameObject);
		}

		// The integer overload excludes its upper bound, so the index runs from 0 to
		// CurrentRunningPlaneModelNum - 1.
		int randIdx = Random.Range(0, gl.CurrentRunningPlaneModelNum);

		GameObject model = (GameObject)Instantiate(
			Resources.Load("Airplane/Modelling/" + gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[randIdx]].name));
		model.name = "Plane";
		model.transform.SetParent(transform);
		model.transform.localPosition = Vector3.zero;
		model.transform.localEulerAngles = Vector3.zero;
		model.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		model.layer = 8;

		// Instanced materials get the " (Instance)" suffix, so the names matched below must
		// include it.
		Material[] MT = model.GetComponent<Renderer>().materials;
		for(int i=0;i<MT.Length;i++)
		{
			if(MT[i].name.Equals("body_1 (Instance)"))
			{
				partMaterial[0] = MT [i];
			}
			else if(MT[i].name.Equals("body_2 (Instance)"))
			{
				partMaterial[1] = MT [i];
			}
			else if(MT[i].name.Equals("body_3 (Instance)"))
			{
				partMaterial[2] = MT [i];
			}
			else if(MT[i].name.Equals("wingTop (Instance)"))
			{
				partMaterial[3] = MT [i];
			}
			else if(MT[i].name.Equals("enginebody (Instance)"))
			{
				partMaterial[4] = MT [i];
			}
			else if(MT[i].name.Equals("backwing_1 (Instance)"))
			{
				partMaterial[5] = MT [i];
			}
			else if(MT[i].name.Equals("backwing_2 (Instance)"))
			{
				partMaterial[6] = MT [i];
			}
			else if(MT[i].name.Equals("body_4 (Instance)"))
			{
				partMaterial[7] = MT [i];
			}
			else if(MT[i].name.Equals("logo (Instance)"))
			{
				modelLogo = MT [i];
			}
		}

		// set colors
		int idx = 0;
		// An airport with no used slots skips row 0 in the draw below.
		if (gl.UserAirport [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot > 0)
		{
			idx = 0;
		}
		else
		{
			idx = 1;
		}
		
		// For example, 12 ranked users with idx 0 gives rows 0 to 11.
		int RandomNumber = Random.Range(idx, Mathf.Min(20, gl.RankUserNum [0]));				// 내항공사 포함, 20등 중에 선택한다.
		
		for (int i = 0; i < 8; i++)
		{
			if (partMaterial [i] != null)
			{
				// Only a row with all three channels at or above 0 recolours the part; 255 maps to
				// 1.0.
				if (gl.CompanyPlaneColor [RandomNumber, i, 0] >= 0 && gl.CompanyPlaneColor [RandomNumber, i, 1] >= 0 && gl.CompanyPlaneColor [RandomNumber, i, 2] >= 0)
				{
					partMaterial [i].color = new Color(gl.CompanyPlaneColor [RandomNumber, i, 0] / 255.0f, gl.CompanyPlaneColor [RandomNumber, i, 1] / 255.0f, gl.CompanyPlaneColor [RandomNumber, i, 2] / 255.0f);
				}
			}
		}
		
		// logo setting
		if(modelLogo != null)
		{
			// Row 0 uses CompanyLogoIndex[0], and row n uses UserRank[0, n - 1].
			if (RandomNumber == 0)
			{
				if (gl.CompanyLogoIndex [0] < 0)
				{
					modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
					Color temp = Color.white;
					temp.a = 0;
					modelLogo.color = temp;
				}
				else if (gl.CompanyLogoIndex [0] >= 0)
				{
					modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.CompanyLogoIndex [0].ToString()).texture);
					// Full opacity is restored while the existing RGB is kept, undoing an earlier
					// transparent tint.
					Color temp = modelLogo.color;
					temp.a = 1;
					modelLogo.color = temp;
				}
			}
			else
			{
				if (gl.UserRank [0, RandomNumber -1].logo_idx < 0)
				{
					modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
					Color temp = Color.white;
					temp.a = 0;
					modelLogo.color = temp;
				}
				else if (gl.UserRank [0, RandomNumber -1].logo_idx >= 0)
				{
					modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.UserRank [0, RandomNumber -1].logo_idx.ToString()).texture);
					Color temp = modelLogo.color;
					temp.a = 1;
					modelLogo.color = temp;
				}
			}
		}
		
		// set position
		baseHeight = 8.5f - ((gl.PlaneInfo[28].height - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[randIdx]].height) / 1.765f);
		// For example, a height gap of 5.3 to entry 28 gives 8.5 - 3.0 = 5.5, and anything that
		// would fall to 2.5 or lower becomes 2.5.
		if(baseHeight <= 2.5f)
		{
			baseHeight = 2.5f;
		}
		
		// Equal dimensions to entry 28 give zero offsets; a length gap of 9 moves the plane 3
		// along its own Z.
		offsetPosX = (gl.PlaneInfo[28].wing_span - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[randIdx]].wing_span) / 31.48f;
		offsetPosZ = (gl.PlaneInfo[28].length - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[randIdx]].length) / 3;
	}

	void setParkingPosition()
	{
		// Position and heading are set first, and then the offset is applied in Space.Self so it
		// follows the rotated axes; spot 5 negates the X offset.
		if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 4)
		{
			transform.localPosition = new Vector3(546.5f, baseHeight, -339.0f);
			transform.localEulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
			transform.Translate(offsetPosX, 0, offsetPosZ, Space.Self);
		}
		else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 5)
		{
			transform.localPosition = new Vector3(474.0f, baseHeight, -369.0f);
			transform.localEulerAngles = new Vector3(0.0f, 240.0f, 0.0f);
			transform.Translate(-offsetPosX, 0, offsetPosZ, Space.Self);
		}
		else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 6)
		{
			transform.localPosition = new Vector3(506.0f, baseHeight, -398.0f);
			transform.localEulerAngles = new Vector3(0.0f, 166.0f, 0.0f);
			transform.Translate(offsetPosX, 0, offsetPosZ, Space.Self);
		}
		else if (gl.AirportInfo [gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7)
		{
			transform.localPosition = new Vector3(410.0f, baseHeight, -235.0f);
			transform.localEulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
			transform.Translate(offsetPosX, 0, offsetPosZ, Space.Self);
		}
		else
		{
			// Levels 1 to 3 and any others leave the transform unchanged.
			return;
		}
	}
	#endregion 함수
}
