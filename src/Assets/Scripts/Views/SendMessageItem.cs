/*
 * References for one sent-message row: reply and remove buttons and its texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class SendMessageItem : MonoBehaviour
{
	public Button replyBtn;
	public Button removeBtn;

	public Text user_nickname;
	public Text sendTime;
	public Text message;
}
