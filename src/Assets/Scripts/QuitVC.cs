/*
 * A quit-confirmation dialog: Start finds the object tagged "Global" and fills the labels from the
 * "quit_" table for its language. Quit exits the application, and close destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class QuitVC : MonoBehaviour {
    private Lang lang_mgr;
	private Global gl;
	public Text textTitle;
	public Text textMessage;
	public Text textCancel;
	public Text textQuit;

	// Use this for initialization
	void Start () {
		gl = GameObject.FindWithTag("Global").GetComponent<Global>();
		
        lang_mgr = new Lang ("language", "quit_" + gl.Language);
        textTitle.text = lang_mgr.getString ("title");
        textMessage.text = lang_mgr.getString ("message");
        textCancel.text = lang_mgr.getString ("cancel");
        textQuit.text = lang_mgr.getString ("appquit");
	}
	public void OnTouchQuit() {
		// Application.Quit has no effect inside the Unity editor.
		Application.Quit();
	}

	public void OnTouchClose () {
		Destroy (gameObject);
	}
}
