/*
 * Registers itself with SceneLoader and starts hidden; SetAirportObject shows or hides it,
 * refreshing the airport UI in airport view.
 */
using UnityEngine;

public class AirportObjectManager : MonoBehaviour {

	public AirportUIManager _AirportUIManager;

	void Start() {
		SceneLoader.AirportScene = this;
		gameObject.SetActive(false);
	}

	public void SetAirportObject(bool state){
		gameObject.SetActive(state);
		if (SceneLoader.gl.IsAirportView) {
			_AirportUIManager.updateTotalView ();
		}

	}
}
