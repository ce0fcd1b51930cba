/*
 * Shows a help page whose title and body come from the language table for the current language,
 * with HelpNum choosing the body. The body is filled shortly after Start, and the scroll layer is
 * then resized to fit it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

using Etc.Classes.Lang;

public class Help : MonoBehaviour
{
	private Global gl;

    private Lang lang_mgr;

	public Text textTitle;

	public Text textContents;

    public RectTransform scrollLayer;

	// Use this for initialization
	void Start ()
    {
        gl = GameObject.FindWithTag("Global").GetComponent<Global>();

        lang_mgr = new Lang("language", "help_" + gl.Language.ToString());

		textTitle.text = lang_mgr.getString("help_title");
        textContents.text = string.Empty;

        StartCoroutine(Init());
	}

    /// <summary>
    /// Fills the body after a 0.01 s wait instead of inside Start.
    /// </summary>
    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.01f);
        updateView();
    }

	void updateView()
	{
		if (gl != null)
		{
			textContents.text = lang_mgr.getString("help_content_" + gl.HelpNum);

            Vector2 temp = scrollLayer.sizeDelta;
            // Sets the layer to the text's preferred height plus 200, then shifts it down by half
            // the growth. For example, a height change from 1000 to 1500 sets y to -250.
            scrollLayer.sizeDelta = new Vector2(scrollLayer.sizeDelta.x, textContents.preferredHeight + 200.0f);
            scrollLayer.anchoredPosition = new Vector2(0, -((scrollLayer.sizeDelta.y - temp.y) / 2.0f));
            textContents.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollLayer.sizeDelta.x, textContents.preferredHeight + 200.0f);
		}
	}

	public void Close()
	{
        // Help page 0 also clears the airport sub-view flag.
        if (gl.HelpNum == 0 && gl.IsAirportSubView)
            gl.IsAirportSubView = false;

        gl.PlaySound_ClosingPage();
	    Destroy(this.gameObject);
    }
}
