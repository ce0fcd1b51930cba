using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns buttons on and off: interactable, and the image tinted white (on) or gray (off).
/// </summary>
public static class SetGui {
	public static void SetButton(Button button, bool enabled) {
		if(enabled) {
			SetButtonEnable(button);
		}
		else {
			SetButtonDisable(button);
		}
	}

	public static void SetButtonEnable(Button button) {
		if(button == null) {
			return;
		}
		button.interactable = true;
		if(button.image != null) {
			button.image.color = Color.white;
		}
	}

	public static void SetButtonDisable(Button button) {
		if(button == null) {
			return;
		}
		button.interactable = false;
		if(button.image != null) {
			button.image.color = Color.gray;
		}
	}
}
