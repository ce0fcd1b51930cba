/*
 * Shows a timed toast: showToastBox sets the text, given directly or looked up in the message
 * table by index. UpdateView colours the frame blue for type 0 and red otherwise, fits its height
 * and starts startToast, which fades in, waits toastTime, fades out and destroys the object. The
 * string overload keeps the previous type, blue by default.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SetToastBox : MonoBehaviour {

	public Text toastMessage;
	public Image frameImage;
	public RectTransform frameRect;
	public CanvasGroup cg;
	private int toast_type;

	private Color red_color = new Color (0.7f, 0.15f, 0.15f);
	private Color blue_color = new Color (0.0f, 0.4f, 0.7f);
	
	private float toastTime = 0.5f;

	// Use this for initialization
	void Start () {
	}

	public void showToastBox (string toastMsg) {

		toastMessage.text = toastMsg;
		
		UpdateView ();
	}

	public void showToastBox (int toastType, int toastIdx) {

		toast_type = toastType;
		toastMessage.text = SceneLoader.gl.MessageContent [toastIdx];

		UpdateView ();
	}

	public void showToastBox (int toastType, int toastIdx, float toastTime) {

		toast_type = toastType;
		toastMessage.text = SceneLoader.gl.MessageContent [toastIdx];
		this.toastTime = toastTime;

		UpdateView ();
	}

	public void UpdateView ()
	{
		if (toast_type == 0) {
			frameImage.color = blue_color;
		} else {
			frameImage.color = red_color;
		}

		// The width is fixed at 360; example: text height 60 gives a frame 100 high.
		frameRect.sizeDelta = new Vector2 (360, toastMessage.preferredHeight + 40);

		StartCoroutine ("startToast");
	}

	public void closeMessage ()
	{
		Destroy(this.gameObject);
		StopCoroutine ("startToast");
	}

	protected IEnumerator startToast ()
	{
		for (int i=0; i<10; i++) {
			yield return new WaitForSeconds (0.01f);
			// Fades in over ten steps of at least 0.01 s, with alpha from 0.1 to 1.0.
			cg.alpha = (float)(i + 1) * 0.1f;
		}

		yield return new WaitForSeconds (toastTime);

		for (int i=0; i<10; i++) {
			yield return new WaitForSeconds (0.01f);
			// Fades out from 1.0 to 0.1, then the object is destroyed.
			cg.alpha = 1.0f - ((float)(i) / 10.0f);
		}

		closeMessage ();
	}
}
