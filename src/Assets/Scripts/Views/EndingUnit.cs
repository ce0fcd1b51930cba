/*
 * View holder exposing a route text for other code to fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndingUnit : MonoBehaviour
{
	public Text textRoute;
}
