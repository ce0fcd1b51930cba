/*
 * Edits one seat class of a plane being bought or renovated: seat style, seat pitch and add-on
 * options, all kept in shared gl arrays indexed by gl.SelectedClass. Awake derives the game year
 * from gl.TurnNum to limit how many options and seat styles are offered. OnEnable hides and clears
 * the options not yet offered, then draws the panel. Each change from the style arrows, the option
 * toggles or the held pitch buttons rewrites gl and calls updateView, which redraws the seats,
 * recalculates the renovation price and asks the grandparent object to refresh. OnConfirm asks
 * that parent to reposition its seat image and hides this panel.
 */
using System.Collections;
using UnityEngine;
using TGint;
using System.Collections.Generic;
using Vectrosity;
using DG.Tweening;
using UnityEngine.UI;
using Etc.Classes.Lang;
using UnityEngine.EventSystems;
using TGUnit;

public class SeatDetail : BaseObject
{
	#region CONSTANT
	/// <summary>
	/// Number of option buttons handled; options from index active_option up to this bound are
	/// hidden and cleared on enable.
	/// </summary>
	private const int Option_Max = 4;
	#endregion

	// LANG
	Etc.Classes.Lang.Lang lang_mgr;

	public Text textClass;
	public Image imageClass;
	public Sprite[] spriteClass;
	public Button[] buttonOptions;
	public Text[] textOptions;
	public Image[] imageOptions;
	public Button buttonPitchMinus;
	public Button buttonPitchPlus;
	public Button buttonSeatStyleLeft;
	public Button buttonSeatStyleRight;
	public Image[] imageSeatStyle;
	public Image imageSeatStyleBg;
	public Text textSeatStyle;
	public Text textOptionText;
	public Text textPitch;
	public Text textPitchValue;
	public Text textOk;

	GameObject SeatConfigurationVC;

	/// <summary>
	/// Count of options offered in the current year; options 0 to active_option-1 stay visible and
	/// are tinted by updateView.
	/// </summary>
	int active_option;
	bool btn_repeating;
	/// <summary>
	/// Delay before the next repeat step: 0.5 s after the first step, then 0.05 s.
	/// </summary>
	float btn_repeat_inteval;
	/// <summary>
	/// Direction of the held pitch button: 1 decreases, 2 increases, 0 means none.
	/// </summary>
	float btn_repeat_type;

	/// <summary>
	/// Number of seat styles the arrows cycle through; gl.BuyPlaneSeatType stays within 0 to
	/// max_seat_style-1.
	/// </summary>
	int max_seat_style;

	Transform[] trSeatStyle;
	/// <summary>
	/// Distance the second seat image is shifted per unit of pitch ratio, set to 40% of the seat
	/// image width.
	/// </summary>
	float seat_image_pitch;

	protected override void Awake ()
	{
		base.Awake ();

		lang_mgr = new Lang ("language", "seat_configuration_" + gl.Language);

		textSeatStyle.text = lang_mgr.getString("seat_style");
		textOptionText.text = lang_mgr.getString("option");
		textPitch.text = lang_mgr.getString ("pitch");
		textOk.text = lang_mgr.getString ("ok");

		for (int i = 0; i < textOptions.Length; i++) {
			textOptions[i].text = lang_mgr.getString("option_" + i);
		}

		trSeatStyle = new Transform[2];

		// The grandparent object receives the updateView and setImageSeatPosition messages, so
		// this panel must sit two levels below it.
		SeatConfigurationVC = this.transform.parent.parent.gameObject;

		// The year is gl.TurnNum / 12 + 1960 in integer division; for example TurnNum 130 gives 10
		// + 1960 = 1970, which falls in the second band with one option and two seat styles.
		if((gl.TurnNum / 12 + 1960) < 1970){
			active_option = 0;
			max_seat_style = 1;
			SetGui.SetButtonDisable(buttonSeatStyleLeft);
			SetGui.SetButtonDisable(buttonSeatStyleRight);
		}else if((gl.TurnNum / 12 + 1960) >= 1970 && (gl.TurnNum / 12 + 1960) < 1980){
			active_option = 1;
			max_seat_style = 2;
		}else if((gl.TurnNum / 12 + 1960) >= 1980 && (gl.TurnNum / 12 + 1960) < 1990){
			active_option = 2;
			max_seat_style = 3;
		}else if((gl.TurnNum / 12 + 1960) >= 1990){
			// From 1990 all four options are offered, while the seat style count still rises from
			// four to five in 2000.
			active_option = 4;
			if((gl.TurnNum / 12 + 1960) < 2000){
				max_seat_style = 4;
			}else{
				max_seat_style = 5;
			}
		}else{
			active_option = 0;
		}

		trSeatStyle [0] = imageSeatStyle [0].transform;
		trSeatStyle [1] = imageSeatStyle [1].transform;
		// The second style image is moved relative to the first in updateView to show the pitch.
		seat_image_pitch = imageSeatStyle [0].GetComponent<RectTransform> ().sizeDelta.x * 0.4f;
	}

	void OnEnable ()
	{
		// When active_option is 4 this loop does nothing; otherwise options not yet offered are
		// hidden and their flags cleared for the current class, so no flag stays set for an option
		// the player cannot see.
		for (int i = active_option; i < Option_Max; i++) {
			buttonOptions [i].gameObject.SetActive(false);
			gl.BuyPlaneSeatOption [gl.SelectedClass, i] = false;
		}

		// initView sets the class-dependent graphics before updateView draws pitch and style,
		// since the selected class may differ between enables.
		initView ();
		updateView ();
	}

	void OnDestory ()
	{
		repeatOff ();
	}

	void Update ()
	{
		touchBegan ();
		touchEnded ();
	}

	void touchBegan ()
	{
		// Only a single-finger touch starts repeating, and the button under it is found through
		// the EventSystem's current selection.
		if (Input.touchCount != 1)
			return;
		
		if (Input.GetTouch (0).phase != TouchPhase.Began)
			return;

		if (buttonPitchMinus.gameObject == UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject) {
			btn_repeat_type = 1;
			// Started by name so that repeatOff can stop it with StopCoroutine and the same
			// string.
			StartCoroutine ("RepeatButton");
		} else if (buttonPitchPlus.gameObject == UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject) {
			btn_repeat_type = 2;
			StartCoroutine ("RepeatButton");
		}
	}


	void touchEnded ()
	{
		// Any touch ending on the first finger stops the repeat, wherever it lands.
		if (Input.touchCount < 1)
			return;

		if (Input.GetTouch (0).phase != TouchPhase.Ended)
			return;
		
		repeatOff ();
	}

	/// <summary>
	/// Steps once right away, waits 0.5 s, then steps every 0.05 s until repeatOff clears
	/// btn_repeating or stops the coroutine.
	/// </summary>
	IEnumerator RepeatButton ()
	{
		btn_repeating = true;
		btn_repeat_inteval = 0.5f;
		
		while (btn_repeating) {
			repeatMinusPlus ();
			yield return new WaitForSeconds (btn_repeat_inteval);
			btn_repeat_inteval = 0.05f;
		}	
	}

	void repeatOff ()
	{
		StopCoroutine ("RepeatButton");
		btn_repeating = false;
		btn_repeat_type = 0;
	}

	void repeatMinusPlus()
	{
		if (btn_repeat_type == 1) {
			// At a limit the step is skipped without sound, but updateView still runs.
			if (gl.BuyPlanePitch[gl.SelectedClass] > gl.MinSeatPitch[gl.SelectedClass]) {
				gl.PlaySound_PlusMinus();
				gl.BuyPlanePitch [gl.SelectedClass]--;
			}
		} else if (btn_repeat_type == 2) {
			// The upper limit is the minimum pitch times 1.4, rounded by adding 0.5 before
			// truncation; a minimum of 30 gives (int)42.5 = 42, so the pitch runs from 30 to 42.
			if (gl.BuyPlanePitch [gl.SelectedClass] < (int)((gl.MinSeatPitch [gl.SelectedClass] * 1.4f) + 0.5f)) {
				gl.PlaySound_PlusMinus();
				gl.BuyPlanePitch [gl.SelectedClass]++;
			}
		}

		updateView ();
	}

	void initView ()
	{
		textClass.text = lang_mgr.getString ("class_" + gl.SelectedClass);
		imageClass.sprite = spriteClass [gl.SelectedClass];
		imageSeatStyleBg.sprite = Resources.Load<Sprite> (string.Format ("Sprite/BuyPlane/SeatDetail/seat_{0}_bg", gl.SelectedClass + 1));
	}

	void updateView ()
	{
		// The second seat sits along a fixed angle of 0.4537856 radians from the first, at
		// seat_image_pitch times pitch / minimum pitch; the expression runs left to right, so the
		// division is done on a float. At the minimum pitch the ratio is 1 and the offset equals
		// seat_image_pitch.
		float px = trSeatStyle[0].localPosition.x + (seat_image_pitch * Mathf.Cos (0.4537856f) * gl.BuyPlanePitch[gl.SelectedClass]/gl.MinSeatPitch[gl.SelectedClass]);
		float py = trSeatStyle[0].localPosition.y + (seat_image_pitch * Mathf.Sin (0.4537856f) * gl.BuyPlanePitch[gl.SelectedClass]/gl.MinSeatPitch[gl.SelectedClass]);
		trSeatStyle [1].localPosition = new Vector3 (px, py);

		// The sprite path uses the 1-based class number and the 0-based seat type, and both images
		// show the same sprite.
		Sprite sprite = Resources.Load<Sprite> (string.Format ("Sprite/BuyPlane/SeatDetail/seat_{0}_{1}", gl.SelectedClass + 1, gl.BuyPlaneSeatType[gl.SelectedClass]));
		for (int i = 0; i < 2; i++) {
			imageSeatStyle [i].sprite = sprite;
		}

		
		if (gl.IsRenovation) {
			if (gl.IsSeatConfigurationFromPlaneDetail) {
				// A renovation started from a plane's detail page prices only that plane, at 40%
				// when more than 180 of its lifetime is left.
				if (gl.Plane[0, gl.SelectedPlaneIndex].lifetime_left > 180){
					gl.BuyPlanePrice = (int)(gl.BuyPlanePrice * 0.4f);
				}
			} else {
				// Otherwise the price is summed over each owned plane of the selected model that
				// is not on order, has lifetime and value left, has satisfaction at or below
				// gl.SetRenovationPercent * 10 and whose model has classes; a base price of 1000
				// with matching planes at 200 and 100 lifetime left gives 400 + 1000 = 1400.
				int price = 0;
				for (int i = 0; i < gl.PlaneNum[0]; i++) {
					if (gl.Plane [0, i].model == gl.SelectedModelIndex) {
						if (gl.Plane [0, i].order_status == 0 && gl.Plane [0, i].lifetime_left > 0 && gl.Plane [0, i].value > 0 && gl.Plane [0, i].satisfaction <= gl.SetRenovationPercent * 10 && gl.PlaneInfo [gl.Plane [0, i].model].classnum != 0) { 
							if (gl.Plane [0, i].lifetime_left > 180) {
								price += (int)(gl.BuyPlanePrice * 0.4f);
							} else {
								price += gl.BuyPlanePrice;
							}
						}
					}
				}
				gl.BuyPlanePrice = price;
			}
		}
		// Option icons are tinted only when this class has seats: white when chosen, gray
		// otherwise.
		if (gl.BuyPlaneSeatNum [gl.SelectedClass] > 0) {
			for (int i = 0; i < active_option; i++) {
				if (gl.BuyPlaneSeatOption [gl.SelectedClass, i]) {
					imageOptions [i].color = new Color (1, 1, 1, 1);
				} else {
					imageOptions [i].color = Color.gray;
				}
			}
		}
		
		// The pitch buttons mirror the limits checked in repeatMinusPlus, so a held button greys
		// out once it reaches its end.
		if (gl.BuyPlanePitch [gl.SelectedClass] <= gl.MinSeatPitch [gl.SelectedClass]) {
			SetGui.SetButtonDisable(buttonPitchMinus);
			SetGui.SetButtonEnable(buttonPitchPlus);
		} else if (gl.BuyPlanePitch [gl.SelectedClass] >= (int)((gl.MinSeatPitch [gl.SelectedClass] * 1.4f) + 0.5f)) {
			SetGui.SetButtonEnable(buttonPitchMinus);
			SetGui.SetButtonDisable(buttonPitchPlus);
		} else {
			SetGui.SetButtonEnable(buttonPitchMinus);
			SetGui.SetButtonEnable(buttonPitchPlus);
		}
		textPitchValue.text = gl.BuyPlanePitch [gl.SelectedClass] + " " + lang_mgr.getString ("inches");

		// DontRequireReceiver lets the call pass silently if the grandparent has no updateView
		// method.
		SeatConfigurationVC.SendMessage ("updateView", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// right is 0 for the left arrow; the seat type wraps around, so with three styles stepping
	/// left from 0 gives 2 and stepping right from 2 gives 0.
	/// </summary>
	public void OnSeatStyle (int right)
	{
		gl.PlaySound_NextButton();

		if (right == 0) {
			gl.BuyPlaneSeatType [gl.SelectedClass] --;

			if (gl.BuyPlaneSeatType [gl.SelectedClass] < 0) {
				gl.BuyPlaneSeatType [gl.SelectedClass] = max_seat_style - 1;
			}
		} else {
			gl.BuyPlaneSeatType [gl.SelectedClass] ++;

			if (gl.BuyPlaneSeatType [gl.SelectedClass] >= max_seat_style) {
				gl.BuyPlaneSeatType [gl.SelectedClass] = 0;
			}
		}
		
		updateView ();
	}

	/// <summary>
	/// option indexes gl.BuyPlaneSeatOption for the current class; the stored flag is flipped and
	/// updateView re-tints the icon.
	/// </summary>
	public void OnSelectOption (int option)
	{
		gl.PlaySound_ClickButton ();

		gl.BuyPlaneSeatOption [gl.SelectedClass, option] = !gl.BuyPlaneSeatOption [gl.SelectedClass, option];

		updateView ();
	}
	
	public void OnConfirm ()
	{
		gl.PlaySound_ClosingPage ();

		// The parent is told to reposition its seat image before this panel is hidden; the next
		// show runs OnEnable again.
		SeatConfigurationVC.SendMessage ("setImageSeatPosition", SendMessageOptions.DontRequireReceiver);
		
		gameObject.SetActive (false);
	}
	
}
