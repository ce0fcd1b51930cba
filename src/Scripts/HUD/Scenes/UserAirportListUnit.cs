/*
 * Holds the inspector-assigned text fields of one airport row, which
 * UserAirportList.UpdateScrollView fills in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UserAirportListUnit : MonoBehaviour {
	public Text textCity;
	public Text textAirport;
	public Text textLevel;
	public Text textTotalSlot;
	public Text textUsedSlot;
	public Text textProfit;
}
