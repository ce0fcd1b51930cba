/*
 * Holds Inspector-assigned UI fields for one detailed plane list row; it has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaneListDetailUnit : MonoBehaviour {
	public Image 	imageStopOver;
	public Text 	textModel;
	public Text 	textRoute;
	public Text 	textPayload;
	public Text 	textRange;		
	public Text 	textLife;
	public Text 	textValue;			
	public Text		textSatisfaction;
}
