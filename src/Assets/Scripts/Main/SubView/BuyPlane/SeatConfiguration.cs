/*
 * Runs a seat layout screen for a plane being bought, leased or renovated: up to two sliders split
 * the fuselage width into as many as three class sections, and each change recomputes class
 * ratios, seat counts, price and satisfaction in gl's fields. Start sizes the layout, hides
 * controls for planes with fewer classes, seeds the sliders from the saved ratios, and then
 * creates the seat images before the first updateView, updateBar and setImageSeatPosition.
 * Single-touch input in Update selects a bar, or starts a coroutine that nudges the selected
 * slider by 0.01 until the touch ends. OnNext packs seat type and options into gl.BuyPlaneSeat,
 * then opens the next screen or asks to confirm a renovation. The confirmed renovation goes to the
 * server, and ResponseFromServer applies the reply to one plane or to every matching plane of the
 * model, charging cash.
 */
using System.Collections;
using System.Collections.Generic;
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Overrides closeMessageYes, ChangeViewByMessageClose and ResponseFromServer to react to message
/// boxes and server replies.
/// </summary>
public class SeatConfiguration : NetworkObject
{
	Lang lang_mgr;

	public GameObject	SeatDetailVC;

	public Text	textTitle;
	public Text	textPlaneName;
	public Text	textTotalSeat;
	public Text	textTotalSeatValue;
	public Text[]	textSeatNum;
	public Text	textSatisfaction;
	public Text	textSatisfactionValue;
	public Text	textPrice;
	public Text	textNext;

	public Button	buttonBack;
	public Button	buttonClose;
	public Button	buttonHelp;
	public Button	buttonMoveBarLeft;
	public Button	buttonMoveBarRight;
	public Button	buttonFirstBar;
	public Button	buttonSecondBar;

	public Image[]	imageClass;
	public Button[]	buttonSeatDetail;
	public RectTransform[]	rectTrSeatDetail;

	public Slider	sliderFirst;	// 비지니스 obj or 프리미엄 obj
	public Slider	sliderSecond;	// 이코노미 obj
	public RectTransform	rectTrBar;
	public Sprite[]	spriteBar;

	public Transform[]	trGroupSeatClass;
	public GameObject[]	prefabImageSeat;
	/// <summary>
	/// Indexed [class, seat] and sized 3 by Image_Seat_Num in Start; only rows below classnum are
	/// filled, and every loop over it stops at classnum.
	/// </summary>
	public Transform[,]	trSeatClass;

	private const float	Seat_Detail_Btn_Ofs_y = 100f;
	private const int	Image_Seat_Num = 20;
	private const float	Seat_Init_Pos = 15f;

	/// <summary>
	/// 0 also occurs, when the plane has a single class and no bar can be selected.
	/// </summary>
	private int	select_bar;	// 1 or 2
	private float	plane_box_width;
	/// <summary>
	/// Share of the slider range left for seats once the middle bar's width is removed; it stays 1
	/// with fewer than three classes.
	/// </summary>
	private float	total_rate;	// if num of class is 3, body's scroll area width is changed

	private float	bar_width;
	/// <summary>
	/// Example: plane_box_width 600 and bar_width 60 give 60 / (600 + 30) ≈ 0.095 of the slider
	/// range.
	/// </summary>
	private float	bar_width_rate;	// 바디(보링 부분)에 대비해서 바의 비율.

	private bool	is_initialized;
	private bool	btn_repeating;
	/// <summary>
	/// 0.5 s before the first repeat, then 0.05 s between later steps.
	/// </summary>
	private float	btn_repeat_inteval;
	/// <summary>
	/// 0 means no repeat, 1 moves the selected slider left (down) and 2 moves it right (up).
	/// </summary>
	private int	btn_repeat_type;

	/// <summary>
	/// Per-class pixel spans: setGroupSeat moves each class group to class_start and hides its seat
	/// images at or beyond class_end.
	/// </summary>
	private float[]	seat_image_width;
	private float[] class_end;
	private float[] class_start;

	private enum REQUEST {
		RENOVATE_PLANE = 0,
		RENOVATE_PLANE_MODEL,
	}
	private REQUEST	request_idx;

	void	Start()
	{
		buttonFirstBar.transform.parent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		buttonSecondBar.transform.parent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

		lang_mgr = new Lang("language", "seat_configuration_" + gl.Language);

		textTitle.text = lang_mgr.getString("seat_configuration");
		textTotalSeat.text = lang_mgr.getString("total_seat");
		textSatisfaction.text = lang_mgr.getString("satisfaction");
		textNext.text = lang_mgr.getString("next");

		textPlaneName.text = gl.PlaneInfo[gl.BuyPlaneIdx].name;

		// Slider values from 0 to 1 are turned into pixels by multiplying with this width in
		// setGroupSeat and updateView.
		plane_box_width= sliderFirst.gameObject.GetComponent<RectTransform>().sizeDelta.x;
		bar_width = rectTrBar.sizeDelta.x;	// 바 크기는 절대변경되지 않는다.
		bar_width_rate = bar_width / (plane_box_width + bar_width / 2f);

		// Fewer than three classes removes index 2 and the first slider, leaving one bar between
		// indices 1 and 0.
		if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum < 3)	// break-down 최대값이 3
		{
			textSeatNum[2].gameObject.SetActive(false);	// prem
			imageClass[2].gameObject.SetActive(false);	// prem
			buttonSeatDetail[2].gameObject.SetActive(false);	// prem
			sliderFirst.gameObject.SetActive(false);	// business
			rectTrSeatDetail[2].gameObject.SetActive(false);	// premium obj info
		}
		// With one class no bar remains, and the economy info is centred at x = 0.
		if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum < 2)	// break-down 최대값이 3
		{
			textSeatNum[1].gameObject.SetActive(false);	// business
			imageClass[1].gameObject.SetActive(false);	// business
			buttonSeatDetail[1].gameObject.SetActive(false);	// business
			sliderSecond.gameObject.SetActive(false);	// economy
			rectTrSeatDetail[1].gameObject.SetActive(false);	// business obj info
			rectTrSeatDetail[0].localPosition = new Vector3(0f, Seat_Detail_Btn_Ofs_y, 0f);	// economy obj info
		}

		// Turns the saved seat counts into ratios before the sliders are placed from them.
		calcClassRatio();

		select_bar = 0;
		total_rate = 1f;
		if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 2)
		{
			select_bar = 2;
			sliderSecond.value = gl.BuyPlaneClassRatio[1];
		}
		else if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 3)
		{
			// Example: ratios [0.5, 0.3, 0.2] with bar_width_rate 0.1 give total_rate 0.9,
			// sliderFirst 0.18 and sliderSecond 0.27 + 0.18 + 0.1 = 0.55; updateView turns these
			// back into 0.5 and 0.3.
			select_bar = 1;
			total_rate = 1f - bar_width_rate;
			sliderFirst.value = gl.BuyPlaneClassRatio[2] * total_rate;
			sliderSecond.value = gl.BuyPlaneClassRatio[1] * total_rate + gl.BuyPlaneClassRatio[2] * total_rate + bar_width_rate;
		}

		class_start = new float[3];
		class_end = new float[3];
		seat_image_width = new float[3];
		float[]	seat_window = new float[3]{0.75f, 0.85f, 0.75f}; // 좌석간 간격을 사이즈로 나누어서 0 ~ 1 실수
		for (int i = 0; i < gl.PlaneInfo[gl.BuyPlaneIdx].classnum; i++)
		{
			class_start[i] = 0f;
			class_end[i] = 0f;
			// Horizontal step between seat images, scaled from the prefab width by the per-class
			// factor.
			seat_image_width[i] = prefabImageSeat[i].GetComponent<RectTransform>().sizeDelta.x * seat_window[i];
		}

		// Index 0 runs to the right edge less one seat image; setGroupSeat never changes this
		// value.
		class_end[0] = plane_box_width - seat_image_width[0];
		trSeatClass = new Transform[3, Image_Seat_Num];

		// Seat images must exist before updateView, because updateView calls setGroupSeat, which
		// reads trSeatClass.
		initImageSeat();
		updateView();
		updateBar();
		setImageSeatPosition();

		// Until this is set, OnChangeSlider does nothing, so the slider values assigned above
		// cause no recalculation.
		is_initialized = true;

		// During the tutorial the user cannot leave this screen by back or close.
		if (gl.TutorialOn)
		{
			SetGui.SetButtonDisable(buttonBack);
			SetGui.SetButtonDisable(buttonClose);
		}
	}

	void	OnDestroy()
	{
		// Stops the repeat coroutine so it does not outlive the view.
		repeatOff();
	}

	void	Update()
	{
		touchBegan();
		touchEnded();
	}

	void	touchBegan()
	{
		// Ignores multi-touch; only a fresh single touch selects a bar or starts repeating.
		if (Input.touchCount != 1)
			return;
		if (Input.GetTouch(0).phase != TouchPhase.Began)
			return;

		// Tapping a bar makes it the selected one and makes its slider interactable; touchEnded
		// makes both sliders non-interactable again.
		if (buttonFirstBar.gameObject == EventSystem.current.currentSelectedGameObject)
		{
			gl.PlaySound_PlusMinus();

			select_bar = 1;
			sliderFirst.interactable = true;

			updateBar();
		}
		else if (buttonSecondBar.gameObject == EventSystem.current.currentSelectedGameObject)
		{
			gl.PlaySound_PlusMinus();

			select_bar = 2;
			sliderSecond.interactable = true;

			updateBar();
		}

		// The coroutine is started by name so repeatOff can stop it with
		// StopCoroutine("RepeatButton").
		if (buttonMoveBarLeft.gameObject == EventSystem.current.currentSelectedGameObject)
		{
			btn_repeat_type = 1;
			StartCoroutine("RepeatButton");
		}
		else if (buttonMoveBarRight.gameObject == EventSystem.current.currentSelectedGameObject)
		{
			btn_repeat_type = 2;
			StartCoroutine("RepeatButton");
		}
	}

	void	touchMoved()
	{
		if (Input.touchCount != 1)
			return;
		if (Input.GetTouch(0).phase != TouchPhase.Moved)
			return;
	}

	void	touchEnded()
	{
		// Any touch count from one up is accepted, so the end of the first touch stops repeating
		// and makes both sliders non-interactable.
		if (Input.touchCount < 1)
			return;
		if (Input.GetTouch(0).phase != TouchPhase.Ended)
			return;

		repeatOff();

		sliderFirst.interactable = false;
		sliderSecond.interactable = false;
	}

	IEnumerator	RepeatButton()
	{
		// Steps once at once, again after 0.5 s, then about every 0.05 s, so holding for one
		// second gives roughly twelve steps.
		btn_repeating = true;
		btn_repeat_inteval = 0.5f;

		while (btn_repeating == true)
		{
			gl.PlaySound_PlusMinus();

			repeatMinusPlus();

			yield return new WaitForSeconds(btn_repeat_inteval);

			btn_repeat_inteval = 0.05f;
		}
	}

	void	repeatOff()
	{
		StopCoroutine("RepeatButton");
		btn_repeat_type = 0;
		btn_repeating = false;
	}

	void	repeatMinusPlus()
	{
		// Each step moves the selected slider by 0.01 of its range, and the slider clamps the
		// value to its limits.
		if (btn_repeat_type == 1)
		{
			if (select_bar == 1)
				sliderFirst.value -= 0.01f;
			else if (select_bar == 2)
				sliderSecond.value -= 0.01f;
		}
		else if (btn_repeat_type == 2)
		{
			if (select_bar == 1)
				sliderFirst.value += 0.01f;
			else if (select_bar == 2)
				sliderSecond.value += 0.01f;
		}
	}

	void	initImageSeat()
	{
		for (int i = 0; i < gl.PlaneInfo[gl.BuyPlaneIdx].classnum; i++)
		{
			for (int j = 0; j < Image_Seat_Num; j++)
			{
				// Creates Image_Seat_Num seat images for each present class under that class's
				// group, all starting at the group origin.
				GameObject seat = Instantiate(prefabImageSeat[i]);
				trSeatClass[i, j] = seat.transform;
				trSeatClass[i, j].SetParent(trGroupSeatClass[i]);
				trSeatClass[i, j].localScale = Vector3.one;
				trSeatClass[i, j].localRotation = Quaternion.Euler(new Vector3(0, 0, 15.9f));
				trSeatClass[i, j].localPosition = Vector3.zero;
			}
		}
	}

	void	setGroupSeat()
	{
		if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 3)
		{
			class_start[2] = 0f;	// 수행 순서 중요. 바의 좌표에 의존함
			// Example: width 600, bar 60, sliderFirst 0.18 and sliderSecond 0.55 give starts 120
			// and 342 and ends 36 and 270, so each section begins 0.2 bar widths after its bar and
			// ends before the next one.
			class_start[1] = plane_box_width * sliderFirst.value + bar_width * 0.2f;
			class_start[0] = plane_box_width * sliderSecond.value + bar_width * 0.2f;
			class_end[2] = class_start[1] - bar_width * 1.4f;
			class_end[1] = class_start[0] - bar_width * 1.2f;
		}
		else if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 2)
		{
			class_start[1] = 0f;
			class_start[0] = plane_box_width * sliderSecond.value + bar_width * 0.2f;
			class_end[1] = class_start[0] - bar_width * 1.2f;
		}
		else if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 1)
		{
			class_start[0] = 0f;
		}

		for (int i = 0; i < gl.PlaneInfo[gl.BuyPlaneIdx].classnum; i++)
		{
			trGroupSeatClass[i].localPosition = new Vector3(class_start[i], 0f, 0f);

			for (int j = 0; j < Image_Seat_Num; j++)
			{
				// Compares the seat's position in the box (its own x plus the group's x) with
				// class_end, so moving a bar shows or hides seats without moving them inside the
				// group.
				if (trSeatClass[i, j].localPosition.x + trGroupSeatClass[i].localPosition.x >= class_end[i])
					trSeatClass[i, j].gameObject.SetActive(false);
				else
					trSeatClass[i, j].gameObject.SetActive(true);
			}
		}
	}

	void	setImageSeatPosition()
	{
		for (int i = 0; i < gl.PlaneInfo[gl.BuyPlaneIdx].classnum; i++)
		{
			for (int j = 0; j < Image_Seat_Num; j++)
			{
				// Spacing grows with pitch above the minimum: seat width 30, pitch 36 and minimum
				// 30 give a factor of 1 + 6 × 0.6 / 30 = 1.12, so seat j sits at j × 33.6.
				trSeatClass[i, j].localPosition = new Vector3(j * seat_image_width[i] * (1f + (gl.BuyPlanePitch[i] - gl.MinSeatPitch[i]) * 0.6f / gl.MinSeatPitch[i]), 0f, 0f);
			}
		}

		// Visibility depends on the new seat positions, so it is recomputed after they change.
		setGroupSeat();
	}

	void	updateView()
	{
		if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 1)
		{
			// A single class takes the whole cabin at index 0.
			gl.BuyPlaneClassRatio[0] = 1f;
			gl.BuyPlaneClassRatio[1] = gl.BuyPlaneClassRatio[2] = 0f;
		}
		else if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 2)
		{
			gl.BuyPlaneClassRatio[0] = 1f - sliderSecond.value;
			gl.BuyPlaneClassRatio[1] = 1f - gl.BuyPlaneClassRatio[0];
			gl.BuyPlaneClassRatio[2] = 0f;
			// Detail buttons sit at the middle of their section, measured from the box centre:
			// ratios 0.6 and 0.4 on a width of 600 put index 0 at 120 and index 1 at -180.
			rectTrSeatDetail[0].localPosition = new Vector3((gl.BuyPlaneClassRatio[0] / 2 + gl.BuyPlaneClassRatio[1] - 0.5f) * plane_box_width, Seat_Detail_Btn_Ofs_y, 0f);
			rectTrSeatDetail[1].localPosition = new Vector3((gl.BuyPlaneClassRatio[1] / 2 - 0.5f) * plane_box_width, Seat_Detail_Btn_Ofs_y, 0f);
		}
		else if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 3)
		{
			// Dividing by total_rate removes the bar width, so the three ratios again describe
			// seat space only.
			gl.BuyPlaneClassRatio[0] = (1f - sliderSecond.value) / total_rate;
			gl.BuyPlaneClassRatio[1] = (sliderSecond.value - sliderFirst.value - bar_width_rate) / total_rate;
			// Index 2 is taken as the remainder, so the three ratios add up to 1.
			gl.BuyPlaneClassRatio[2] = 1f - gl.BuyPlaneClassRatio[0] - gl.BuyPlaneClassRatio[1];
			rectTrSeatDetail[0].localPosition = new Vector3((gl.BuyPlaneClassRatio[0] / 2 + gl.BuyPlaneClassRatio[1] + gl.BuyPlaneClassRatio[2] - 0.5f) * plane_box_width, Seat_Detail_Btn_Ofs_y, 0f);
			rectTrSeatDetail[1].localPosition = new Vector3((gl.BuyPlaneClassRatio[1] / 2 + gl.BuyPlaneClassRatio[2] - 0.5f) * plane_box_width, Seat_Detail_Btn_Ofs_y, 0f);
			rectTrSeatDetail[2].localPosition = new Vector3((gl.BuyPlaneClassRatio[2] / 2 - 0.5f) * plane_box_width, Seat_Detail_Btn_Ofs_y, 0f);
		}

		for (int i = 0; i < gl.PlaneInfo[gl.BuyPlaneIdx].classnum; i++)
		{
			// Seats equal payload share over seat ratio and relative pitch, truncated: 0.5 × 200 /
			// 1 / 1.2 = 83.3 gives 83, and a class with zero seats loses its detail button.
			gl.BuyPlaneSeatNum[i] = (int)(gl.BuyPlaneClassRatio[i] * gl.PlaneInfo[gl.BuyPlaneIdx].max_payload / gl.SeatRatio[i] / ((float)gl.BuyPlanePitch[i] / gl.MinSeatPitch[i]));

			if (gl.BuyPlaneSeatNum[i] == 0)
				buttonSeatDetail[i].gameObject.SetActive(false);
			else
				buttonSeatDetail[i].gameObject.SetActive(true);
		}
		// Truncation leaves part of the payload unused; calcClassRatio spreads it over the classes
		// that have seats and recounts them before pricing.
		calcClassRatio();		// set ratio by seat num

		calcPlanePriceSatisfaction();

		setGroupSeat();

		// These adjustments run after calcPlanePriceSatisfaction has copied the unadjusted price
		// into gl.BuyModelPrice, which ResponseFromServer later charges per plane.
		if (gl.IsRenovation)
		{
			if (gl.IsSelectSeatFromPlaneDetail)
			{
				if (gl.Plane[0, gl.SelectedPlaneIndex].lifetime_left > 180)	// 15 years or more
					gl.BuyPlanePrice = (int)(gl.BuyPlanePrice * 0.4f);
			}
			else
			{
				// These conditions match the ones in ResponseFromServer, so the total shown equals
				// the sum charged there; with no matching plane the price becomes 0.
				int all_moddel_price = 0;
				for (int i = 0; i < gl.PlaneNum[0]; i++)
				{
					if (gl.Plane[0, i].model == gl.SelectedModelIndex
						&& gl.Plane[0, i].order_status == 0
						&& gl.Plane[0, i].lifetime_left > 0
						&& gl.Plane[0, i].value > 0
						&& gl.Plane[0, i].satisfaction <= gl.SetRenovationPercent * 10
						&& gl.PlaneInfo[gl.Plane[0, i].model].classnum != 0)
					{
						if (gl.Plane[0, i].lifetime_left > 180)	// 15 years or more
							all_moddel_price += (int)(gl.BuyPlanePrice * 0.4f);
						else
							all_moddel_price += gl.BuyPlanePrice;
					}
				}

				gl.BuyPlanePrice = all_moddel_price;
			}
		}

		for (int i = 0; i < gl.PlaneInfo[gl.BuyPlaneIdx].classnum; i++)
			textSeatNum[i].text = string.Format("{0}({1} %)", gl.BuyPlaneSeatNum[i], (int)(gl.BuyPlaneClassRatio[i] * 100 + 0.5f));
		textTotalSeatValue.text = (gl.BuyPlaneSeatNum[0] + gl.BuyPlaneSeatNum[1] + gl.BuyPlaneSeatNum[2]).ToString();
		// gl.BuyPlaneSatisfaction is shown divided by 10, so 853 appears as 85.3%.
		textSatisfactionValue.text = string.Format("{0:###.#}%", gl.BuyPlaneSatisfaction / 10f);
		// Only a lease price is shown per month.
		if (!gl.IsRenovation && !gl.IsBuying)
			textPrice.text = Currency.currencyL(gl.BuyPlanePrice) + "/" + lang_mgr.getString("month");
		else
			textPrice.text = Currency.currencyL(gl.BuyPlanePrice);

		updateMoveButton();
	}

	void	updateBar()
	{
		if (select_bar == 1)
		{
			// spriteBar[1] marks the selected bar and spriteBar[0] the other one.
			buttonFirstBar.image.sprite = spriteBar[1];
			buttonSecondBar.image.sprite = spriteBar[0];
		}
		else if (select_bar == 2)
		{
			buttonFirstBar.image.sprite = spriteBar[0];
			buttonSecondBar.image.sprite = spriteBar[1];
		}

		updateMoveButton();
	}

	void	updateMoveButton()
	{
		// With no bar selected both arrows stay disabled.
		if (select_bar == 0)
		{
			SetGui.SetButtonDisable(buttonMoveBarLeft);
			SetGui.SetButtonDisable(buttonMoveBarRight);
		}
		else if (select_bar == 1)
		{
			if (sliderFirst.value == 0f)
				SetGui.SetButtonDisable(buttonMoveBarLeft);
			else
				SetGui.SetButtonEnable(buttonMoveBarLeft);

			// Right is blocked once a further 0.01 step would push the first bar into the gap
			// reserved before the second bar.
			if (sliderFirst.value + bar_width_rate + 0.01f >= sliderSecond.value)
				SetGui.SetButtonDisable(buttonMoveBarRight);
			else
				SetGui.SetButtonEnable(buttonMoveBarRight);
		}
		else if (select_bar == 2)
		{
			// && binds tighter than ||, so this tests the bar gap for three classes and the slider
			// reaching 0 for other plane layouts.
			if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 3
				&& sliderFirst.value + bar_width_rate + 0.01f >= sliderSecond.value
				|| gl.PlaneInfo[gl.BuyPlaneIdx].classnum != 3
				&& sliderSecond.value == 0f)
				SetGui.SetButtonDisable(buttonMoveBarLeft);
			else
				SetGui.SetButtonEnable(buttonMoveBarLeft);

			if (sliderSecond.value == 1f)
				SetGui.SetButtonDisable(buttonMoveBarRight);
			else
				SetGui.SetButtonEnable(buttonMoveBarRight);
		}
	}

	void	calcClassRatio()
	{
		float	ratio = 1f;
		int	class_idx = 0;	// class has seat

		for (int i = 0; i < 3; i++)
		{
			// Payload share used by a class: seats × seat ratio × pitch over minimum pitch,
			// divided by max_payload.
			gl.BuyPlaneClassRatio[i] = gl.BuyPlaneSeatNum[i] * gl.SeatRatio[i] * ((float)gl.BuyPlanePitch[i] / gl.MinSeatPitch[i])
				/ gl.PlaneInfo[gl.BuyPlaneIdx].max_payload;

			ratio -= gl.BuyPlaneClassRatio[i];

			if (gl.BuyPlaneClassRatio[i] > 0)
				class_idx++;
		}

		// Leftover share is split equally: shares 0.49, 0.3 and 0.2 leave 0.01, and each class
		// gains about 0.0033; with no seats nothing is added, so class_idx 0 is never divided by.
		for (int i = 0; i < 3; i++)
		{
			if (gl.BuyPlaneSeatNum[i] > 0 && ratio > 0f)
				gl.BuyPlaneClassRatio[i] += ratio / class_idx;
		}

		for (int i = 0; i < 3; i++)
		{
			// Recounts seats from the widened ratios with the same truncating formula as
			// updateView; classes with no seats stay at zero.
			if (gl.BuyPlaneSeatNum[i] > 0)
				gl.BuyPlaneSeatNum[i] =
					(int)(gl.BuyPlaneClassRatio[i] * gl.PlaneInfo[gl.BuyPlaneIdx].max_payload / gl.SeatRatio[i] / ((float)gl.BuyPlanePitch[i] / gl.MinSeatPitch[i]));
		}
	}

	void	calcPlanePriceSatisfaction()
	{
		int	seat_cost = 0;
		// Rows are classes and columns are options; each chosen option adds seats × entry / 10
		// with integer division, so 83 seats and an entry of 16 add 132.
		int[,] seat_option_price = new int[3, 4] {
			{10, 3, 16, 24},
			{14, 3, 24, 24},
			{18, 3, 36, 24}
		};

		float	renovation_price_discount;	// 가격 할인 %
		// A renovation is charged 0.1 of the plane's listed price, while a purchase or lease uses
		// the full price.
		if (gl.IsRenovation)
			renovation_price_discount = 0.1f;
		else
			renovation_price_discount = 1f;

		gl.BuyPlanePrice = (int)(gl.PlaneInfo[gl.BuyPlaneIdx].price * renovation_price_discount) - gl.PlaneInfo[gl.BuyPlaneIdx].max_payload;
		for (int i = 0; i < 3; i++)	// class
		{
			// Each seat type level adds 30 % to the seat price: type 2 multiplies it by 1.6.
			gl.BuyPlanePrice += (int)(gl.BuyPlaneSeatNum[i] * gl.SeatPrice[i] * (gl.BuyPlaneSeatType[i] * 0.3f + 1));
			seat_cost += (int)(gl.BuyPlaneSeatNum[i] * gl.SeatPrice[i] * (gl.BuyPlaneSeatType[i] * 0.3f + 1));
		}
		for (int i = 0; i < 3; i++)	// class
		{
			for (int j = 0; j < 4; j++)	// option
			{
				if (gl.BuyPlaneSeatOption[i, j])
				{
					gl.BuyPlanePrice += gl.BuyPlaneSeatNum[i] * seat_option_price[i, j] / 10;
					seat_cost += gl.BuyPlaneSeatNum[i] * seat_option_price[i, j] / 10;
				}
			}
		}

		// 리스 가격, 쉬운 세팅용으로 가격 낮춘다.
		if (!gl.IsRenovation && !gl.IsBuying)
			gl.BuyPlanePrice = (int)(gl.BuyPlanePrice * 0.013f);

		// The base falls as turns pass: preference × 25 at turn 0 and preference × 20 at turn 120.
		gl.BuyPlaneSatisfaction = gl.PlaneInfo[gl.BuyPlaneIdx].preference * 1000f / (gl.TurnNum / 12f + 40f);
		// Each class adds or loses score by how far its pitch ratio lies above or below 1.2,
		// weighted by its cabin share.
		gl.BuyPlaneSatisfaction += ((float)gl.BuyPlanePitch[0] / gl.MinSeatPitch[0] - 1.2f) * 1000f * gl.BuyPlaneClassRatio[0] + ((float)gl.BuyPlanePitch[1] / gl.MinSeatPitch[1] - 1.2f) * 1000f * gl.BuyPlaneClassRatio[1] + ((float)gl.BuyPlanePitch[2] / gl.MinSeatPitch[2] - 1.2f) * 1000f * gl.BuyPlaneClassRatio[2] + 1;
		// Spending on seats and options raises satisfaction in proportion to the plane's listed
		// price.
		gl.BuyPlaneSatisfaction += seat_cost / (float)gl.PlaneInfo[gl.BuyPlaneIdx].price * 5000;

		// Saved before any renovation adjustment in updateView, so it stays the price for one
		// plane.
		gl.BuyModelPrice = gl.BuyPlanePrice;

		if (gl.IsRenovation)
		{
			// 마지막 증가치
			float	satisfaction_price = (gl.Plane[0, gl.SelectedPlaneIndex].lifetime_left + 24f) / 240;
			// Example: 120 turns of life left give 144 / 240 = 0.6, raised to the 0.85 floor; 216
			// or more give the full 1.
			if (satisfaction_price > 1f)
				satisfaction_price = 1f;
			else if (satisfaction_price < 0.85f)
				satisfaction_price = 0.85f;

			gl.BuyPlaneSatisfaction = gl.BuyPlaneSatisfaction * satisfaction_price;
		}
	}

	public void OnChangeSlider(int slider_idx)
	{
		if (is_initialized == true)
		{
			if (slider_idx == 0)	// 비지니스 클래스가 프레스 할 경우
			{
				// Holds the first bar at least one bar width to the left of the second.
				if (sliderFirst.value > sliderSecond.value - bar_width_rate)
					sliderFirst.value = sliderSecond.value - bar_width_rate;
			}
			else if (slider_idx == 1 && gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 3)	// 이코노미 클래스, 분할이 3개일 경우에 하나의 슬라이더가 조절될 때 같이 조절
			{
				// With three classes the second bar is pushed right instead of overlapping the
				// first; with two, the first slider is hidden and no limit applies.
				if (sliderSecond.value < sliderFirst.value + bar_width_rate)
					sliderSecond.value = sliderFirst.value + bar_width_rate;
			}

			updateView();
		}
	}

	public void OnSeatDetail(int _class)
	{
		// A second tap while the detail panel is open does nothing.
		if (SeatDetailVC.activeSelf == false)
		{
			gl.PlaySound_OpeningPage();

			gl.SelectedClass = _class;
			SeatDetailVC.SetActive(true);
		}
	}

	public void OnNext()
	{
		for (int i = 0; i < 3; i++)
		{
			// Packs the seat type with option j at bit j + 3: type 2 with options 0 and 2 gives 2
			// + 8 + 32 = 42; types 0 to 7 stay clear of the option bits.
			gl.BuyPlaneSeat[i] = gl.BuyPlaneSeatType[i];

			for (int j = 0; j < 4; j++)
			{
				int k = (gl.BuyPlaneSeatOption[i, j] ? 1 : 0);
				gl.BuyPlaneSeat[i] = gl.BuyPlaneSeat[i] + k * (1 << ((j + 3) & 31));
			}
		}

		if (gl.IsRenovation)
		{
			// Renovation waits for confirmation; the request itself is sent from closeMessageYes.
			showMessageBox(3, 38);
		}
		else
		{
			gl.PlaySound_OpeningPage();
			// 구매, 리스 페이지에서 바로 구매시
			if (gl.IsBuying)
			{
				// Purchase moves straight to the next screen and destroys this one, advancing the
				// tutorial at step 11.
				GameObject vc = (GameObject)Resources.Load<GameObject>("SubView/BuyPlane/UpgradePlaneVC");
				Instantiate(vc);

				if (gl.TutorialOn && gl.TutorialIdx == 11)
					SceneLoader.tutorialMgr.Next();

				Destroy(gameObject);
			}
			else
			{
				// A lease opens a confirmation view that receives this object through setParent
				// and leaves this view alive.
				GameObject vc = (GameObject)Resources.Load<GameObject>("SubView/BuyPlane/ConfirmBuyPlaneVC");
				GameObject obj = (GameObject)Instantiate(vc);
				obj.SendMessage("setParent", gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void OnBack()
	{
		gl.PlaySound_BackButton();

		if (gl.IsRenovation)
		{
			// Leaving a renovation clears the flag and goes back to whichever plane view started
			// it.
			gl.IsRenovation = false;
			if (gl.IsSelectSeatFromPlaneDetail)
			{
				gl.IsSelectSeatFromPlaneDetail = false;
				GameObject vc = (GameObject)Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC");
				Instantiate(vc);
			}
			else
			{
				GameObject vc = (GameObject)Resources.Load<GameObject>("SubView/PlaneList/PlaneListDetailVC");
				Instantiate(vc);
			}
		}
		else if (gl.IsBuying)
		{
			// Marks the purchase screen as reopened from this screen.
			gl.IsBuyPlaneFromSeatOrUpgrade = true;
			GameObject vc = (GameObject)Resources.Load<GameObject>("SubView/BuyPlane/BuyPlaneVC");
			Instantiate(vc);
		}
		else
		{
			GameObject vc = (GameObject)Resources.Load<GameObject>("SubView/BuyPlane/LeasePlaneVC");
			Instantiate(vc);
		}

		Destroy(gameObject);
	}

	public void OnClose()
	{
		if (gl.TutorialOn)
			return;

		// Confirmation by message 50 destroys this view in closeMessageYes.
		showMessageBox(3, 50);
	}

	public void OnHelp()
	{
		gl.PlaySound_HelpButton();
		gl.HelpNum = 9;
		
		GameObject vc = (GameObject)Resources.Load<GameObject>("SubView/HelpVC");
		Instantiate(vc);
	}

	protected override void closeMessageYes()
	{
		base.closeMessageYes();

		// Message 50 closes the view; message 38 sends the confirmed renovation.
		switch (gl.MessageIndex)
		{
			case 50:
				gl.IsSelectSeatFromPlaneDetail = false;	// 혹시 몰라서 초기화

				Destroy(gameObject);
				break;
			case 38:
				///////////// 개조
				if (gl.IsSelectSeatFromPlaneDetail)
				{
					// Thirteen fields joined by a backtick and a space: the plane's idx and model,
					// seats, pitches and packed seats per class, then the user ID and password.
					string param = string.Format(
						"{0}` {1}` {2}` {3}` {4}` {5}` {6}` {7}` {8}` {9}` {10}` {11}` {12}",
						gl.Plane[0, gl.SelectedPlaneIndex].idx
						, gl.Plane[0, gl.SelectedPlaneIndex].model
						, gl.BuyPlaneSeatNum[0]
						, gl.BuyPlaneSeatNum[1]
						, gl.BuyPlaneSeatNum[2]
						, gl.BuyPlanePitch[0]
						, gl.BuyPlanePitch[1]
						, gl.BuyPlanePitch[2]
						, gl.BuyPlaneSeat[0]
						, gl.BuyPlaneSeat[1]
						, gl.BuyPlaneSeat[2]
						, gl.UserID
						, gl.Passwd);

					// Set before sending so ResponseFromServer knows how to read the reply.
					request_idx = REQUEST.RENOVATE_PLANE;
					RequestToServer("plane/renovate_plane.php", param);
				}
				else
				{
					// Renovates every plane of the model: sends the model instead of a plane idx,
					// and adds the same satisfaction limit that updateView uses to select planes.
					string param = string.Format(
						"{0}` {1}` {2}` {3}` {4}` {5}` {6}` {7}` {8}` {9}` {10}` {11}` {12}",
						gl.Plane[0, gl.SelectedPlaneIndex].model
						, gl.BuyPlaneSeatNum[0]
						, gl.BuyPlaneSeatNum[1]
						, gl.BuyPlaneSeatNum[2]
						, gl.BuyPlanePitch[0]
						, gl.BuyPlanePitch[1]
						, gl.BuyPlanePitch[2]
						, gl.BuyPlaneSeat[0]
						, gl.BuyPlaneSeat[1]
						, gl.BuyPlaneSeat[2]
						, gl.SetRenovationPercent * 10	// 80 = 8.0 percent
						, gl.UserID
						, gl.Passwd);

					request_idx = REQUEST.RENOVATE_PLANE_MODEL;
					RequestToServer("plane/renovate_plane_model.php", param);
				}
				break;
		}
	}

	protected override void ChangeViewByMessageClose()
	{
		base.ChangeViewByMessageClose();

		// Message 40 goes back; message 163 reopens the plane view and ends the renovation.
		if (gl.MessageIndex == 40)
			OnBack();
		else if (gl.MessageIndex == 163)	// 개조 완료
		{
			if (gl.IsSelectSeatFromPlaneDetail)
			{
				GameObject vc = (GameObject)Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC");
				Instantiate(vc);
			}
			else
			{
				GameObject vc = (GameObject)Resources.Load<GameObject>("SubView/PlaneList/PlaneListDetailVC");
				Instantiate(vc);
			}

			gl.IsRenovation = false;
			Destroy(gameObject);
		}
	}

	protected override void ResponseFromServer(string content)
	{
		switch (request_idx)
		{
			case REQUEST.RENOVATE_PLANE:
				// Only the exact text "renovate_ok" counts as success; any other reply is shown in
				// brackets with message 15.
				if (content.Equals("renovate_ok"))
				{
					for (int i = 0; i < 3; i++)
					{
						// Copies the new layout into the plane, charges gl.BuyPlanePrice, already
						// adjusted by updateView, and adds half of it to the plane's value.
						gl.Plane[0, gl.SelectedPlaneIndex].seat_num[i] = gl.BuyPlaneSeatNum[i];
						gl.Plane[0, gl.SelectedPlaneIndex].seat_pitch[i] = gl.BuyPlanePitch[i];
						gl.Plane[0, gl.SelectedPlaneIndex].seat_classify[i] = gl.BuyPlaneSeat[i];
					}
					gl.Plane[0, gl.SelectedPlaneIndex].satisfaction = (int)gl.BuyPlaneSatisfaction;
					gl.CompanyCash -= gl.BuyPlanePrice;
					gl.Plane[0, gl.SelectedPlaneIndex].value += gl.BuyPlanePrice / 2;
					gl.Plane[0, gl.SelectedPlaneIndex].renovated_turn = gl.TurnNum;
					gl.MessageAdd = gl.PlaneInfo[gl.Plane[0, gl.SelectedPlaneIndex].model].name;
					showDelayMessageBox(1, 163, 1);
					UpdateMoneyView();
				}
				else
				{
					gl.MessageAdd = string.Format("[{0}]", content);
					showMessageBox(2, 15);
				}
				break;
			case REQUEST.RENOVATE_PLANE_MODEL:
				if (content.Equals("renovate_ok"))
				{
					// Charges each matching plane separately from gl.BuyModelPrice: 1000 per
					// plane, with one plane over 180 turns and one under, costs 400 + 1000 = 1400.
					long	cash_before_renovate = gl.CompanyCash;
					int	count = 0;
					for (int i = 0; i < gl.PlaneNum[0]; i++)
					{
						if (gl.Plane[0, i].model == gl.SelectedModelIndex
							&& gl.Plane[0, i].order_status == 0
							&& gl.Plane[0, i].lifetime_left > 0
							&& gl.Plane[0, i].value > 0
							&& gl.Plane[0, i].satisfaction <= gl.SetRenovationPercent * 10
							&& gl.PlaneInfo[gl.Plane[0, i].model].classnum != 0)
						{
							count++;
							for (int j = 0; j < 3; j++)
							{
								gl.Plane[0, i].seat_num[j] = gl.BuyPlaneSeatNum[j];
								gl.Plane[0, i].seat_pitch[j] = gl.BuyPlanePitch[j];
								gl.Plane[0, i].seat_classify[j] = gl.BuyPlaneSeat[j];
							}
							gl.Plane[0, i].satisfaction = (int)gl.BuyPlaneSatisfaction;
							if (gl.Plane[0, i].lifetime_left > 180)	// 15년 이상
							{
								gl.CompanyCash -= (int)(gl.BuyModelPrice * 0.4f);
								gl.Plane[0, i].value += (int)(gl.BuyModelPrice * 0.4f / 2f);
							}
							else
							{
								gl.CompanyCash -= gl.BuyModelPrice;
								gl.Plane[0, i].value += (int)(gl.BuyModelPrice / 2f);
							}
							gl.Plane[0, i].renovated_turn = gl.TurnNum;
						}
					}
					// The total is taken as the drop in cash, so it matches exactly what the loop
					// charged.
					gl.MessageAdd = string.Format("Total Cost: ${0}, {1} planes", Currency.currency((int)(cash_before_renovate - gl.CompanyCash)), count);
					showDelayMessageBox(2, 163, 1);
					UpdateMoneyView();
				}
				else
				{
					gl.MessageAdd = string.Format("[{0}]", content);
					showMessageBox(2, 15);
				}
				break;
		}
	}
}
