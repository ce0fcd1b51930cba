/*
 * References for one received-message row: reply, remove and report buttons, company and alliance
 * images, and its texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReceiveMessageItem : MonoBehaviour
{
	public Button replyBtn;
	public Button removeBtn;
	public Button reportBtn;

	public Image companyImage;
	public Image allienceImage;

	public Text companyName;
	public Text userNickName;
	public Text receiveTime;
	public Text message;
}
