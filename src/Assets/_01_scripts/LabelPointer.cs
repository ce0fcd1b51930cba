/*
 * Holds the Text labels for a city name and its airport slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabelPointer : MonoBehaviour {
	public Text cityName;
	public Text[] airportSlot;
}
