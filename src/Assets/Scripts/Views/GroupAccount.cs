/*
 * Toggles a button group's visibility on touch and hides it on close.
 */
using UnityEngine;

public class GroupAccount : MonoBehaviour
{
	public GameObject buttonGroup;

	public void OnTouchButton()
	{
		buttonGroup.SetActive(!buttonGroup.activeSelf);
	}

	public void closeButton()
	{
		buttonGroup.SetActive(false);
	}
}
