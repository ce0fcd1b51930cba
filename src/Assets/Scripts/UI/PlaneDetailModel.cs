/*
 * Builds the 3D preview of the selected airplane under this object and tints it with the company's
 * colors and logo. LoadModelPlane destroys any earlier model, loads the prefab named by the
 * plane's model info, sizes it, and hands its transform to the PlaneRotate component on this
 * object. For a used plane it stops there. Otherwise it finds up to eight body-part materials plus
 * the logo material by name and paints them from shared global color and logo settings.
 */
using UnityEngine;

public class PlaneDetailModel : BaseObject 
{
	private GameObject modelling;

	Material[] partMaterial;
	Material modelLogo;

	// Use this for initialization
	void Start ()
	{
	
	}

	public void LoadModelPlane()
	{
		// Destroying the earlier instance first means repeated calls replace the preview instead
		// of stacking models under this transform.
		if( modelling != null )
			GameObject.Destroy(modelling);

		if(gl.IsUsedPlaneDetail)
		{
			// Create Model.
			modelling = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Airplane/Modelling/" + gl.PlaneInfo[gl.SelectedUsedPlane.model].name));
			modelling.transform.SetParent(this.transform);
			modelling.transform.localPosition = Vector3.zero;
			modelling.transform.localEulerAngles = Vector3.zero;
			// Scales every model so that its listed length maps to 62 units; for example, a length
			// of 31 gives a uniform scale of 2, so long and short planes appear at a similar size.
			modelling.transform.localScale = new Vector3 (62.0f/gl.PlaneInfo[gl.SelectedUsedPlane.model].length, 62.0f/gl.PlaneInfo[gl.SelectedUsedPlane.model].length, 62.0f/gl.PlaneInfo[gl.SelectedUsedPlane.model].length);
			modelling.layer = LayerMask.NameToLayer("UI");
		}
		else
		{
			// Create Model.
			modelling = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Airplane/Modelling/" + gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].name));
			modelling.transform.SetParent(this.transform);
			modelling.transform.localPosition = Vector3.zero;
			modelling.transform.localEulerAngles = Vector3.zero;
			modelling.transform.localScale = new Vector3 (62.0f/gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].length, 62.0f/gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].length, 62.0f/gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model].length);
			modelling.layer = LayerMask.NameToLayer("UI");
		}

		PlaneRotate planeRotate = this.GetComponent<PlaneRotate>();
		// PlaneRotate receives the new transform through SendMessage, so it must expose a method
		// named setModelling that takes a Transform.
		planeRotate.SendMessage("setModelling", modelling.transform);

		// Used planes keep their prefab materials; only the selected owned plane gets the
		// company's colors and logo.
		if( gl.IsUsedPlaneDetail )
			return;

		partMaterial = new Material[8];
		for(int i=0; i<8; i++)
		{
			partMaterial[i] = null;
		}

		// Renderer.materials returns per-renderer material instances, which is why each name
		// carries the " (Instance)" suffix. Any part whose material is not found stays null in the
		// slot array.
		Material[] mat = modelling.GetComponent<Renderer>().materials;
		for(int i=0; i<mat.Length; i++)
		{
			if (mat [i].name.Equals ("body_1 (Instance)")) 
			{
				partMaterial[0] = mat [i];
			} 
			else if (mat [i].name.Equals ("body_2 (Instance)")) 
			{
				partMaterial[1] = mat [i];
			} 
			else if (mat [i].name.Equals ("body_3 (Instance)")) 
			{
				partMaterial[2] = mat [i];
			} 
			else if (mat [i].name.Equals ("wingTop (Instance)")) 
			{
				partMaterial[3] = mat [i];
			} 
			else if (mat [i].name.Equals ("enginebody (Instance)")) 
			{
				partMaterial[4] = mat [i];
			} 
			else if (mat [i].name.Equals ("backwing_1 (Instance)")) 
			{
				partMaterial[5] = mat [i];
			} 
			else if (mat [i].name.Equals ("backwing_2 (Instance)")) 
			{
				partMaterial[6] = mat [i];
			} 
			else if (mat [i].name.Equals ("body_4 (Instance)")) 
			{
				partMaterial[7] = mat [i];
			} 
			else if (mat [i].name.Equals ("logo (Instance)")) 
			{
				modelLogo = mat[i];
			} 
		}
		
		for(int i=0; i<8; i++)
		{
			if( partMaterial[i] != null )
			{
				// Color channels are stored as 0–255 and scaled to 0–1; for example, 255, 128, 0
				// becomes about (1, 0.502, 0). The row always read is company row 0.
				partMaterial[i].color = new Color(gl.CompanyPlaneColor [0, i, 0] / 255.0f, gl.CompanyPlaneColor [0, i, 1] / 255.0f, gl.CompanyPlaneColor [0, i, 2] / 255.0f);
			}
		}

		// A negative logo index hides the logo by setting alpha to 0. Any other value loads the
		// sprite logo_N and makes it fully opaque.
		if(gl.CompanyLogoIndex[0] < 0) 
		{
			modelLogo.SetTexture( "_MainTex", Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
			Color color = modelLogo.color;
			color.a = 0;
			modelLogo.color = color;
		}
		else if(gl.CompanyLogoIndex[0] >= 0)
		{
			modelLogo.SetTexture( "_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.CompanyLogoIndex[0].ToString()).texture);
			Color color = modelLogo.color;
			color.a = 1.0f;
			modelLogo.color = color;
		}
	}
}
