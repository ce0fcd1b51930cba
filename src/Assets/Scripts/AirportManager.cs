/*
 * Builds the 3D scene of the selected airport from Global data. OnEnable chooses between two
 * modes. The full airport view reshuffles the plane animation order, rebuilds tanks, warehouse,
 * maintenance, sub-business objects, the terminal model, the ground and the parked planes, and
 * uses the airport camera. The route-opening animation from the city map rebuilds only the ground
 * and switches to the animation camera. Each rebuild destroys earlier spawned children, found by
 * name, before it instantiates a Resources prefab under a fixed parent, so a spawned object's name
 * must match the name used to find it. OnDisable hides the planes again.
 */
using UnityEngine;
using UnityEngine.UI;

public class AirportManager : MonoBehaviour {

	private Global gl;

	public Camera _AirportCamera;
	public Camera _AnimationCamera;

	[HideInInspector]
	public bool isAirportDesingMode;
	public GameObject RouteOpenAnimation;

	public GameObject Airport;
	public GameObject AirportField;
	public GameObject Warehouse;
	public GameObject WarehouseIcon;
	public GameObject Maintenance;
	public GameObject MaintenanceIcon;
	public GameObject Lounge;
	public GameObject Hotel;
	public GameObject Limousine;
	public GameObject TravelAgent;

	/// <summary>
	/// There are three runways, and Planes holds two planes per runway: runway i owns entries i*2
	/// and i*2+1.
	/// </summary>
	public GameObject[] Runaways = new GameObject[3];
	public GameObject[] Planes = new GameObject[3 * 2];
	public GameObject[] ParkingPlanes = new GameObject[6];

	/// <summary>
	/// Three anchors for fuel tanks; updateSubBuiding fills them in index order.
	/// </summary>
	public GameObject[] Tanks = new GameObject[3];

	void Awake() {
		
		gl = GameObject.FindWithTag("Global").GetComponent<Global>();

	}

	void OnEnable() {



		// This condition is the same as IsAirportView || IsEndTurn. If it is false and CityInfoOn
		// is also false, enabling the object changes nothing.
		if (this.gl.IsAirportView || (this.gl.IsEndTurn && !this.gl.IsAirportView)) {
			setAirportAnimation();
			updateSubBuiding ();
			updateSubBusiness ();
			updateAirportObject();
			updateAirportField();
			updateParkingPlanes();

			this._AirportCamera.gameObject.SetActive(true);
			this._AnimationCamera.gameObject.SetActive(false);
			RouteOpenAnimation.SetActive (false);
		} else if (this.gl.CityInfoOn) {	//show animation from citymap
			updateAirportField();
			this._AirportCamera.gameObject.SetActive(false);	
			this._AnimationCamera.gameObject.SetActive(true);	
			RouteOpenAnimation.SetActive (true);
		}

	}

	/// <summary>
	/// updateParkingPlanes and updateAirportObject only switch planes on. Hiding all six here keeps
	/// planes from an earlier visit from showing on a lower-level airport.
	/// </summary>
	void OnDisable() {
		for (int i=0;i<6;++i) {
			ParkingPlanes [i].SetActive (false);

			Planes [i].SetActive (false);
		}
	}

	public void updateAirportObject() {
		
		// DestroyImmediate removes any Airport_Lv1 to Lv8 child at once, so no old model with the
		// same name remains when the new one is added.
		for (int i=0; i<8; i++) {
			if (this.Airport.transform.FindChild("Airport_Lv" + (i+1).ToString()) != null) {
				DestroyImmediate(this.Airport.transform.FindChild("Airport_Lv" + (i+1).ToString()).gameObject);							
			} 
		}
		
		GameObject obj = Instantiate (Resources.Load ("Prefabs/AirportObject/Airport/Airport_Lv" + (this.gl.AirportInfo [this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].level + 1).ToString())) as GameObject;
		obj.name = string.Format("Airport_Lv{0}", (this.gl.AirportInfo [this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].level + 1).ToString());
		obj.transform.SetParent(this.Airport.transform);
		obj.transform.localPosition = new Vector3 (0f, 1f, 0f);
		obj = null;

		// For example, runaway_num 2 activates runways 0 and 1 and planes 0 to 3, and hides runway
		// 2 with planes 4 and 5.
		for (int i=0; i<3; i++) {
			if(i < this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].runaway_num) {
				Runaways[i].SetActive(true);
				Planes[i*2].SetActive(true);
				Planes[i*2+1].SetActive(true);
			} else {
				Runaways[i].SetActive(false);
				Planes[i*2].SetActive(false);
				Planes[i*2+1].SetActive(false);
			}
		}       

	}

	public void setAirportAnimation() {

		// Random.Range with int bounds excludes the upper bound, so the start is 0 to 5 and the
		// rest follow in order modulo 6; a start of 4 gives 4,5,0,1,2,3.
		this.gl.SetPlaneAnimationCut[0] = Random.Range(0, 3*2);

		for (int i=1; i< 3*2; i++) {
			this.gl.SetPlaneAnimationCut[i] = (this.gl.SetPlaneAnimationCut[0] + i) % (3*2);
		}
		
	}

	public void updateAirportField() {
		
		if (this.AirportField.transform.FindChild("AirportGround") != null) {
			DestroyImmediate(this.AirportField.transform.FindChild("AirportGround").gameObject);							
		} 

		// In airport view the city comes from SelectedCityforAirport, otherwise from the route's
		// first city. The airport index is SelectedAirportforAirport in both cases.
		int selectedIndex;
		if (this.gl.IsAirportView || (this.gl.IsEndTurn && !this.gl.IsAirportView)) {
			selectedIndex = this.gl.SelectedCityforAirport;
		} else {
			selectedIndex = this.gl.CityForRoute [0];
		}

		int bgImage = this.gl.AirportInfo[selectedIndex, this.gl.SelectedAirportforAirport].background_img;
		string filename;
		// Values 1 to 4 choose sand, sea or snow grounds; any other value, including 0, uses
		// Ground_A.
		if (bgImage == 1) {
			filename = "Sand_A";				
		} else if (bgImage == 2) {
			filename = "Sea_A";				
		} else if (bgImage == 3) {
			filename = "Sea_B";				
		} else if (bgImage == 4) {
			filename = "Snow_A";				
		} else {
			filename = "Ground_A";
		}
		
		
		GameObject obj = Instantiate (Resources.Load ("Prefabs/AirportObject/AirportField/" + filename)) as GameObject;
		obj.name = "AirportGround";
		obj.transform.SetParent(this.AirportField.transform);
		obj.transform.localPosition = new Vector3 (0f, -2f, 0f);
		obj = null;
		
	}

	public void updateSubBuiding() {
		// Clears Tank_Lv1 to Lv3 from all three anchors before fuel_tank new tanks are placed.
		for (int i=0; i<3; i++) {
			for (int j=0; j<3; j++) {
				if (this.Tanks[i].transform.FindChild("Tank_Lv" + (j+1).ToString()) != null) {
					DestroyImmediate(this.Tanks[i].transform.FindChild("Tank_Lv" + (j+1).ToString()).gameObject);							
				}
			}
		}
		for (int i=0; i < this.gl.UserAirport[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].fuel_tank; i++) {
			// Model tier is level/3+1: levels 0 to 2 give Lv1, 3 to 5 give Lv2, and 6 to 8 give
			// Lv3.
			GameObject obj = Instantiate (Resources.Load ("Prefabs/AirportObject/Tanks/Tank_Lv" + (this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].level / 3+1).ToString())) as GameObject;
			obj.name = "Tank_Lv" + (this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].level / 3+1).ToString(); 
			obj.transform.SetParent(this.Tanks[i].transform);
			obj.transform.localPosition = new Vector3 (0f, 1f, 0f);
			obj.transform.localRotation = Quaternion.identity;
			obj = null;
		}
		
		
		// The placeholder icon is shown first and hidden only when a warehouse model is built.
		for (int i=0; i<3; i++) {
			if (this.Warehouse.transform.FindChild("Warehouse_Lv" + (i+1).ToString()) != null) {
				DestroyImmediate(this.Warehouse.transform.FindChild("Warehouse_Lv" + (i+1).ToString()).gameObject);							
			}	
			WarehouseIcon.SetActive(true);	
		}
		if (this.gl.UserAirport[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].warehouse > 0) {
			GameObject obj = Instantiate (Resources.Load ("Prefabs/AirportObject/Warehouse/Warehouse_Lv" + (this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].level / 3+1).ToString())) as GameObject;
			obj.name = "Warehouse_Lv" + (this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].level / 3+1).ToString(); 
			obj.transform.SetParent(this.Warehouse.transform);
			obj.transform.localPosition = new Vector3 (0f, 1f, 0f);
			obj = null;
			WarehouseIcon.SetActive(false);
		}

		// Same clear-then-build step as the warehouse, using mnt_depot and its own icon.
		for (int i=0; i<3; i++) {
			if (this.Maintenance.transform.FindChild("Maintenance_Lv" + (i+1).ToString()) != null) {
				DestroyImmediate(this.Maintenance.transform.FindChild("Maintenance_Lv" + (i+1).ToString()).gameObject);							
			}	
			MaintenanceIcon.SetActive(true);	
		}
		if (this.gl.UserAirport[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].mnt_depot > 0) {
			GameObject obj = Instantiate (Resources.Load ("Prefabs/AirportObject/Maintenance/Maintenance_Lv" + (this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].level / 3+1).ToString())) as GameObject;
			obj.name = "Maintenance_Lv" + (this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].level / 3+1).ToString(); 
			obj.transform.SetParent(this.Maintenance.transform);
			obj.transform.localPosition = new Vector3 (0f, 1f, 0f);
			obj = null;	
			MaintenanceIcon.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// Any positive count shows the matching business object; 0 or less hides it.
	/// </summary>
	public void updateSubBusiness() {

		if (this.gl.UserAirport[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].hotel > 0) {
			Hotel.SetActive(true);
		} else {
			Hotel.SetActive(false);
		}

		if (this.gl.UserAirport[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].limousine > 0) {
			Limousine.SetActive(true);
		} else {
			Limousine.SetActive(false);
		}

		if (this.gl.UserAirport[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].travel_agency > 0) {
			TravelAgent.SetActive(true);
		} else {
			TravelAgent.SetActive(false);
		}
		
	}	

	
	/// <summary>
	/// Level maps to parked planes as follows: 0 or less gives 0, 1 gives 1, 2 and 3 give 2, 4
	/// gives 4, and 5 or more gives 6. Only the first active_plane_num planes are switched on, and
	/// turning them off is left to OnDisable.
	/// </summary>
	public void updateParkingPlanes() {
		int active_plane_num = 0;
		if (this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].level <= 0) {
			active_plane_num = 0;
		} else if (this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].level == 1) {
			active_plane_num = 1;
		} else if (this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].level == 2) {
			active_plane_num = 2;
		} else if (this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].level == 3) {
			active_plane_num = 2;
		} else if (this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].level == 4) {
			active_plane_num = 4;
		} else if (this.gl.AirportInfo[this.gl.SelectedCityforAirport,this.gl.SelectedAirportforAirport].level >= 5) {
			active_plane_num = 6;
		}

		for (int i=0;i<active_plane_num;++i) {
			ParkingPlanes[i].SetActive(true);
		}
		
	}

}
