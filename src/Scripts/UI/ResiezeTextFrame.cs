/*
 * Copies this object's Text content into SetText each time the object is enabled.
 */
using UnityEngine;


public class ResiezeTextFrame : MonoBehaviour 
{
    public UnityEngine.UI.Text SetText;
	
	void OnEnable ()
    {
        updateFrame();
	}

    void updateFrame()
    {
        SetText.text = GetComponent<UnityEngine.UI.Text>().text;
    }
}
