/*
 * A received-message row with added alliance buttons, their labels, a button panel and a codeshare
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReceiveAllianceItem : ReceiveMessageItem
{
	public Button cancelBtn;
	public Button codeshareBtn;
	public Button checkrouteBtn;

	public RectTransform btnPanel;

	public Text codeshare;
	public Text cancelBtnText;
	public Text codeshareBtnText;
	public Text checkrouteBtnText;
}
