/*
 * Holds references to one list row's seven text columns and three business icons, which
 * AirportList fills in.
 */
using UnityEngine;
using UnityEngine.UI;


public class AirportListUnit : MonoBehaviour {

    public Text textCity;
    public Text textAirport;
    public Text textOwned;
    public Text textUnused;
    public Text textRequest;
    public Text textCounter;
    public Text textOffice;

    public Image[] imageIcons = new Image[3];
}
