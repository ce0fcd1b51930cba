/*
 * On every enable, this rebuilds a random airplane model under this object, colors and badges it
 * for a random company, and parks it at a spot that depends on the selected airport's level.
 * SetPlaneModel has to come first because it fills baseHeight and the two offsets that
 * setParkingPosition uses. Only levels 5, 6 and 7 have a spot here.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParkingPlane4 : MonoBehaviour {
	
	private Global gl;
	private float baseHeight;
	private float offsetPosX, offsetPosZ;
	private Material modelLogo;
	/// <summary>
	/// Slot i holds the part material painted from CompanyPlaneColor[company, i, *]; the logo
	/// material is kept separately in modelLogo.
	/// </summary>
	private Material[] partMaterial = new Material[8];
	
	// Use this for initialization
	void Awake () {
		gl = GameObject.FindWithTag("Global").GetComponent<Global>();
	}
	
	void OnEnable()
	{
		SetPlaneModel();
		setParkingPosition();
		
		// The AudioSource follows the global sound flag, read through SceneLoader.gl rather than
		// this object's gl.
		if( SceneLoader.gl.SoundOn == 0 ){	
			GetComponent<AudioSource>().enabled = false;
		}
		else{
			GetComponent<AudioSource>().enabled = true;
		}	
	}
	
	void OnDisable()
	{		
		gameObject.SetActive(false);
	}
	
	void SetPlaneModel()
	{
		//===== airplanemodel
		if( this.transform.FindChild("Plane") != null )
		{
			Destroy( this.transform.FindChild("Plane").gameObject );
		}		
		int rnd_num = Random.Range(0, gl.CurrentRunningPlaneModelNum);		
		
		GameObject modelPlane = Instantiate(Resources.Load<GameObject>("Airplane/Modelling/"+gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[rnd_num]].name));
		modelPlane.name = "Plane";
		modelPlane.transform.SetParent( transform );
		modelPlane.transform.localPosition = Vector3.zero;
		modelPlane.transform.localEulerAngles = Vector3.zero;
		modelPlane.transform.localScale = new Vector3(1.2f,1.2f,1.2f);		
		modelPlane.layer = 8;	//miniplane
		
		Material[] planeModel = modelPlane.GetComponent<Renderer>().materials;		
		
		for( int i=0; i<planeModel.Length; i++)
		{
			if( planeModel[i].name.Equals("body_1 (Instance)") )
			{
				partMaterial[0] = planeModel[i];
			}
			else if( planeModel[i].name.Equals("body_2 (Instance)") )
			{
				partMaterial[1] = planeModel[i];
			}
			else if( planeModel[i].name.Equals("body_3 (Instance)") )
			{
				partMaterial[2] = planeModel[i];
			}
			else if( planeModel[i].name.Equals("wingTop (Instance)") )
			{
				partMaterial[3] = planeModel[i];
			}
			else if( planeModel[i].name.Equals("enginebody (Instance)") )
			{
				partMaterial[4] = planeModel[i];
			}
			else if( planeModel[i].name.Equals("backwing_1 (Instance)") )
			{
				partMaterial[5] = planeModel[i];
			}
			else if( planeModel[i].name.Equals("backwing_2 (Instance)") )
			{
				partMaterial[6] = planeModel[i];
			}
			else if( planeModel[i].name.Equals("body_4 (Instance)") )
			{
				partMaterial[7] = planeModel[i];
			}
			else if( planeModel[i].name.Equals("logo (Instance)") ) 
			{
				modelLogo = planeModel[i];
			}
		}
		
		int param;
		if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot > 0){
			// Index 0 means the user's company, which is eligible only if the selected airport has
			// a used slot.
			param = 0; //from user
		}
		else{
			param = 1;
		}
		// For example, RankUserNum[0] = 30 is cut to 20, giving 0..19 or 1..19.
		int rnd_company_index = Random.Range( param, Mathf.Min( 20, gl.RankUserNum[0] ) );
		
		
		//apply color		
		for( int i=0; i<8; i++){
			// All three channels must be non-negative before the part is recolored; each channel
			// is divided by 255 to fit Color's 0..1 range.
			if( partMaterial[i] != null && gl.CompanyPlaneColor[rnd_company_index, i, 0]>=0 && gl.CompanyPlaneColor[rnd_company_index, i, 1]>=0 && gl.CompanyPlaneColor[rnd_company_index, i, 2]>=0){
				partMaterial[i].color = new Color(gl.CompanyPlaneColor[rnd_company_index, i, 0]/255f, gl.CompanyPlaneColor[rnd_company_index, i, 1]/255f, gl.CompanyPlaneColor[rnd_company_index, i, 2]/255f);
			}
		}
		
		//company logo
		if( modelLogo != null )
		{
			if(rnd_company_index == 0)
			{
				if(gl.CompanyLogoIndex[0] < 0)
				{
					//use no_logo	
					modelLogo.SetTexture("_MainTex", (Resources.Load<Sprite>("Sprite/Logo/no_logo") as Sprite).texture);  
					Color newColor2 = Color.white; 	newColor2.a = 0.0f; 	modelLogo.color = newColor2;
				}
				else if(gl.CompanyLogoIndex[0] >= 0)
				{
					//use logo
					modelLogo.SetTexture("_MainTex", (Resources.Load<Sprite>("Sprite/Logo/logo_"+gl.CompanyLogoIndex[0].ToString()) as Sprite).texture); 
					// This branch keeps the material's RGB and only forces alpha back to 1,
					// undoing an earlier hide.
					Color newColor2 = modelLogo.color; 	newColor2.a = 1.0f; 	modelLogo.color = newColor2;
				}
			}
			else
			{
				// Rival companies are stored one lower in UserRank because index 0 is the user.
				if(gl.UserRank[0, rnd_company_index-1].logo_idx < 0)
				{
					//use no_logo	
					modelLogo.SetTexture("_MainTex", (Resources.Load<Sprite>("Sprite/Logo/no_logo") as Sprite).texture);  
					Color newColor2 = Color.white; 	newColor2.a = 0.0f; 	modelLogo.color = newColor2;
				}
				else if(gl.UserRank[0, rnd_company_index-1].logo_idx >= 0)
				{
					//use logo
					modelLogo.SetTexture("_MainTex", (Resources.Load<Sprite>("Sprite/Logo/logo_"+gl.UserRank[0, rnd_company_index-1].logo_idx.ToString()) as Sprite).texture); 
					Color newColor2 = modelLogo.color; 	newColor2.a = 1.0f; 	modelLogo.color = newColor2;
				}
			}				
		}
		
		//==== change parking image position
		baseHeight = 8.5f - (gl.PlaneInfo[28].height - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[rnd_num]].height) / 1.765f;	
		if( baseHeight <= 2.5f) baseHeight = 2.5f;
		// A wing span 31.48 smaller than entry 28 gives offsetPosX = 1; a length 6 shorter gives
		// offsetPosZ = 2.
		offsetPosX = (gl.PlaneInfo[28].wing_span - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[rnd_num]].wing_span) / 31.48f;
		offsetPosZ = (gl.PlaneInfo[28].length - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[rnd_num]].length) / 3f;
	}
	
	void setParkingPosition()
	{
		// Levels other than 5 to 7 fall to the return and leave the transform unchanged.
		if( gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 5 )
		{
			transform.localPosition = new Vector3(767.5f, baseHeight, -320f);
			transform.localEulerAngles = new Vector3(0, 265f, 0);
			// After the heading is set, the offsets are applied in local space; spots at 265 and
			// 270 degrees use negative X.
			transform.Translate(-offsetPosX, 0, offsetPosZ, Space.Self);
		}
		else if( gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 6 )
		{
			transform.localPosition = new Vector3(738.5f, baseHeight, -334f);
			transform.localEulerAngles = new Vector3(0, 120f, 0);
			transform.Translate(offsetPosX, 0, offsetPosZ, Space.Self);
		}
		else if( gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level == 7 )
		{
			transform.localPosition = new Vector3(597, baseHeight, -174f);
			transform.localEulerAngles = new Vector3(0, 270f, 0);
			transform.Translate(-offsetPosX, 0, offsetPosZ, Space.Self);
		}
		else
		{
			return;
		}
	}
}
