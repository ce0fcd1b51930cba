/*
 * Fills the news summary panel from the shared game state gl: localized menu labels, the current
 * game month, and the latest traveler index and fuel price with their change from the previous
 * entry. Start registers the panel in SceneLoader and fills it. OnTouchBack tells the money view
 * to refresh its news mark, stores the turn in PlayerPrefs and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Etc.Classes.Lang;


public class News : BaseObject {
	public Text news_date;

	public Text traveler_index;
	public Text traveler_index_change;

	public Text fuel_price;
	public Text fuel_price_change;

	public Image image_traveler_index_change;
	public Image image_fuel_price_change;

	public Sprite[] change_image;

	public Text[] language_label;

	void Start() {
		SceneLoader.iNewsVC = this;
		UpdateText();
		UpdateView();
	}

	void UpdateText() {
		if( null == gl )	return;

		Lang lang = new Lang("language", string.Format("news_{0}", gl.Language ));
		language_label[0].text = lang.getString("news_menu_0");
		language_label[1].text = lang.getString("news_menu_1");
		language_label[2].text = lang.getString("news_menu_2");
		lang = null;
	}

	void UpdateView() {
    	if( null == gl )	return;
	
		// Each turn is one month counted from January 1960: TurnNum 25 gives 1960+2 = 1962 and
		// month 25%12+1 = 2, shown as "1962.02".
		news_date.text = string.Format("{0}.{1:00}", (1960+gl.TurnNum/12), (gl.TurnNum%12)+1);

		traveler_index.text = string.Format("{0:F1}", gl.TravelerHistory[0]);
		// Entry 0 is compared with entry 1. The text always shows the positive size of the change
		// and the sprite carries its sign, so 12.3 after 11.8 shows "0.5" with sprite 3.
		if(gl.TravelerHistory[0]-gl.TravelerHistory[1] > 0) {
			image_traveler_index_change.sprite = change_image[3];
			traveler_index_change.text = string.Format("{0:F1}", gl.TravelerHistory[0]-gl.TravelerHistory[1]);
		}
		else if(gl.TravelerHistory[0]-gl.TravelerHistory[1] < 0) {
			image_traveler_index_change.sprite = change_image[4];
			traveler_index_change.text = string.Format("{0:F1}", gl.TravelerHistory[1]-gl.TravelerHistory[0]);
		}
		else {
			image_traveler_index_change.sprite = change_image[2];
			traveler_index_change.text = string.Empty; 
		}

		// Fuel uses sprites 0 and 1 for rise and fall. For both values, sprite 2 with empty text
		// marks no change.
		fuel_price.text = string.Format("${0:F1}K", gl.FuelPriceHistory[0]);
		if(gl.FuelPriceHistory[0]-gl.FuelPriceHistory[1] > 0) {
			image_fuel_price_change.sprite = change_image[0];
			fuel_price_change.text = string.Format("${0:F1}K", gl.FuelPriceHistory[0]-gl.FuelPriceHistory[1]);
		}
		else if(gl.FuelPriceHistory[0]-gl.FuelPriceHistory[1] < 0) {
			image_fuel_price_change.sprite = change_image[1];
			fuel_price_change.text = string.Format("${0:F1}K", gl.FuelPriceHistory[1]-gl.FuelPriceHistory[0]);
		}
		else {
			image_fuel_price_change.sprite = change_image[2];
			fuel_price_change.text = string.Empty; 
		}
		
		// Showing the panel clears gl.NewNewsCount, and OnTouchBack then asks the money view to
		// redraw its news mark.
		gl.NewNewsCount = 0;
	}

	public void OnTouchBack() {
		SceneLoader.MoneyVCmgr.SendMessage("UpdateNewNewsMark", SendMessageOptions.DontRequireReceiver);
		if( null != gl ) {	
			gl.PlaySound_ClosingPage();
			PlayerPrefs.SetInt("NEWS_TURN", gl.TurnNum);
			SceneLoader.iNewsVC = null;
		}
		else {
			// Without gl the stored turn falls back to 0.
			PlayerPrefs.SetInt("NEWS_TURN", 0);
		}

		Destroy(this.gameObject);
	}
}
