/*
 * Holds the Text, Image and Button references for one row of the route list, assigned in the Unity
 * inspector; the class has no logic.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RouteListUnit : MonoBehaviour {

	public Text textCity0;
	public Text textCity1;
	public Text textDistance;
	public Text textPlane;
	public Text textSchedule;
	public Text textFare;
	public Text textSatisfaction;
	public Text textPassenger;
	public Text textOccupancy;
	public Text textProfit;
	public Image imageCodeshare;
	public Image imagePassengerVariation;
	public Image imageOccupancyVariation;
	public Image imageProfitVariation;
	public Image imagePromotion0;
	public Image imagePromotion1;
	public Button buttonFavorite;

}
