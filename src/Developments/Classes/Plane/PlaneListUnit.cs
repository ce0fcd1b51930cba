/*
 * Holds Inspector-assigned text fields for one plane list summary row; no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaneListUnit : MonoBehaviour {
	public Text textModel;
	public Text textCargo;
	public Text textTotal;
	public Text textUsed;
	public Text textUnused;
	public Text textOrder;
	public Text textLease;
}
