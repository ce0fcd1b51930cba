/*
 * Row references for choosing a plane: background, model text and check button.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectPlanesUnit : MonoBehaviour
{
	public Image imageBg;
	public Text textModel;
	public Button buttonCheck;
}
