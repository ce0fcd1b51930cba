/*
 * Spawns a fixed airplane model under model_spawn_point, gives its transform to the PlaneRotate
 * component on this object, and then paints it. UpdateView finds the model's materials by instance
 * name and puts them in eight part slots and one logo slot. It tints each part it found from row 1
 * of gl.CompanyPlaneColor and sets the logo texture from gl.CompanyLogoIndex[1]. Start must create
 * modeling before UpdateView runs, because UpdateView reads its renderer.
 */
using UnityEngine;

public class OtherCompanyAirplanePainting : BaseObject {

	public RectTransform model_spawn_point;
	
	private GameObject modeling;
	private Transform modeling_transform;
	
	private Material[] partMaterial;
	private Material modelLogo;
	
	void Start () {
		modeling = Instantiate (Resources.Load<GameObject> ("Airplane/Modelling/B707-120")) as GameObject;
		modeling_transform = modeling.transform;
		modeling_transform.SetParent (model_spawn_point);
		modeling_transform.localPosition = Vector3.zero;
		modeling_transform.localScale = new Vector3 (8f, 8f, 8f);
		modeling.layer = LayerMask.NameToLayer("UIwith3D");

		PlaneRotate pr = GetComponent<PlaneRotate> ();
		// GetComponent returns null when this object has no PlaneRotate, so the call would throw.
		pr.setModelling (modeling_transform);		

		UpdateView ();
	}

	private void UpdateView(){
		// A part the model lacks keeps a null slot, and the tint loop below skips it.
		partMaterial = new Material[8];
		for (int i=0; i<8; i++) {
			partMaterial [i] = null;
		}
		
		// Renderer.materials returns per-renderer copies whose names carry the " (Instance)"
		// suffix that the comparisons below match.
		Material[] mate_list = modeling.GetComponent<Renderer> ().materials;
		for (int i=0; i<mate_list.Length; i++)
		{
			if(mate_list [i].name.Equals("body_1 (Instance)")){
				partMaterial[0] = mate_list[i];
			}
			else if(mate_list [i].name.Equals("body_2 (Instance)")){
				partMaterial[1] = mate_list[i];
			}
			else if(mate_list [i].name.Equals("body_3 (Instance)")){
				partMaterial[2] = mate_list[i];
			}
			else if(mate_list [i].name.Equals("wingTop (Instance)")){
				partMaterial[3] = mate_list[i];
			}
			else if(mate_list [i].name.Equals("enginebody (Instance)")){
				partMaterial[4] = mate_list[i];
			}
			else if(mate_list [i].name.Equals("backwing_1 (Instance)")){
				partMaterial[5] = mate_list[i];
			}
			else if(mate_list [i].name.Equals("backwing_2 (Instance)")){
				partMaterial[6] = mate_list[i];
			}
			else if(mate_list [i].name.Equals("body_4 (Instance)")){
				partMaterial[7] = mate_list[i];
			}
			else if(mate_list [i].name.Equals("logo (Instance)")){
				modelLogo = mate_list[i];
			}
		}
		
		// Slot i takes row 1, part i of CompanyPlaneColor, scaled from 0–255 to 0–1; for example,
		// 255, 128, 0 gives about (1, 0.502, 0).
		for (int i=0; i<8; i++) {
			if(partMaterial[i]!=null)
				partMaterial [i].color = new Color (gl.CompanyPlaneColor [1,i, 0]/255.0f, gl.CompanyPlaneColor [1,i,1]/255.0f, gl.CompanyPlaneColor [1,i,2]/255.0f);
		}
		
		// A negative index loads no_logo with alpha 0 so no logo shows; index 3 would load
		// "Sprite/Logo/logo_3" with alpha 1.
		if (gl.CompanyLogoIndex [1] < 0) {
			modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
			Color color = modelLogo.color;
			color.a = 0.0f;
			modelLogo.color = color;
		} else if (gl.CompanyLogoIndex [1] >= 0) {
			modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_"+gl.CompanyLogoIndex [1].ToString ()).texture);
			Color color = modelLogo.color;
			color.a = 1.0f;
			modelLogo.color = color;
		}
	}
}
