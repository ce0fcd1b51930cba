/*
 * Shows one upgrade choice as a button whose text, sprites and highlight depend on its index and
 * selection. Setting index loads the localized text and the two sprites, and setting selected
 * redraws the unit. A unit is highlighted only when it is selected and still interactable, so
 * locked units stay gray.
 */
using UnityEngine;
using TGint;
using Vectrosity;
using DG.Tweening;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class UpgradePlaneUnit : BaseObject
{
	public Image buttonBg;
	public Button buttonUnit;
	public Text textName;
	public Text textDescription;
	public Text textCredit;

	/// <summary>
	/// Index from 0 to 3, used for the text keys and, plus one, for the sprite names.
	/// </summary>
	int _index;

	bool _selected;
	public bool selected {
		get {
			return _selected;
		}
		set {
			_selected = value;

			updateView();
		}
	}

	Sprite[] spriteUnit;

	Color[] bg_color;

	/// <summary>
	/// Write-only; assigning it runs init, which fills the arrays created in Awake, so it must come
	/// after Awake.
	/// </summary>
	public int index {
		set {
			_index = value;
			init();
		}
	}

	protected override void Awake ()
	{
		base.Awake ();

		spriteUnit = new Sprite[2];

		bg_color = new Color[2];
	}

	void init ()
	{
		Lang lang_mgr = new Lang ("language", "upgrade_plane_" + gl.Language);

		textName.text = lang_mgr.getString ("unit_title_" + _index);
		textDescription.text = lang_mgr.getString ("unit_description_" + _index);
		// For languages 4 and 6 the description uses a fixed font size of 21 instead of best fit.
		if (gl.Language == 4 || gl.Language == 6) {
			textDescription.resizeTextForBestFit = false;
			textDescription.fontSize = 21;
		}

		spriteUnit [0] = Resources.Load <Sprite> ("Sprite/BuyPlane/UpgradePlane/bt_up" + (_index + 1));
		spriteUnit [1] = Resources.Load <Sprite> ("Sprite/BuyPlane/UpgradePlane/bt_up" + (_index + 1) + "_dn");

		bg_color [0] = new Color (1, 1, 1, 0.5f);
		bg_color [1] = new Color (1, 1, 1, 1);

		updateView ();
	}

	void updateView ()
	{
		// An orange name and a blue description mark a selected, interactable unit; entry 1 of the
		// sprite and background arrays is the pressed sprite with a fully opaque background.
		if (_selected && buttonUnit.IsInteractable()) {
			textName.color = new Color (242.0f/255.0f, 101.0f/255.0f, 34.0f/255.0f, 1);
			textDescription.color = gl.Blue;
		} else {
			textName.color = gl.Gray;
			textDescription.color = gl.Gray;
		}

		int image_idx;
		if (_selected && buttonUnit.IsInteractable()) {
			image_idx = 1;
		} else {
			image_idx = 0;
		}

		buttonBg.color = bg_color [image_idx];
		buttonUnit.image.sprite = spriteUnit [image_idx];
	}
}
