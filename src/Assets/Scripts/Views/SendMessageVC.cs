/*
 * Compose view for personal or alliance messages. SetMessageInfo fills in the recipient and tab,
 * and OnTouchSend posts the message. A successful reply records the message in the parent
 * MessageVC's sent list and closes this view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class SendMessageVC : NetworkObject
{
	public InputField inputNickname;
	public InputField inputMessage;

	[HideInInspector]
	public bool IsFromOtherCompany = false;

	GameObject parent_vc;
	string nickname = string.Empty;
	string message = string.Empty;
	int msg_tab = 0;		// 0 : 개인 메시지,  1 : 동맹 메시지

	public void SetParentVC(GameObject parent)
	{
		parent_vc = parent;
	}

	// info[0] : 받는 사람,  info[1] : 탭 ("0" | "1")
	public void SetMessageInfo(string[] info)
	{
		nickname = info[0];
		msg_tab = int.Parse(info[1]);

		inputNickname.text = nickname;
		// IsFromOtherCompany is read only here, so it must be set before this call to lock the
		// recipient field.
		inputNickname.interactable = !IsFromOtherCompany;
	}

	public void OnTouchSend()
	{
		nickname = inputNickname.text;
		message = inputMessage.text;

		// An empty message is never sent, and an empty recipient is allowed only when the tab is
		// not 0.
		if (message.Length == 0 || (msg_tab == 0 && nickname.Length == 0))
			return;

		gl.PlaySound_ClickButton();

		// 새 메시지는 message_id -1
		string packet = nickname + SEPARATOR_CHAR + " " + message + SEPARATOR_CHAR + " " +
			msg_tab + SEPARATOR_CHAR + " " + (-1) + SEPARATOR_CHAR + " " +
			gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;

		RequestToServer("message/send_message.php", packet);
	}

	public void OnTouchClose()
	{
		gl.PlaySound_BackButton();
		Destroy(gameObject);
	}

	protected override void ResponseFromServer(string content)
	{
		string[] content_list = Regex.Split(content, SEPARATOR_CHAR + " ");

		// Only the last field is checked, so any fields before it in the reply are ignored.
		if (content_list[content_list.Length - 1].Equals("message_send_ok"))
		{
			// 보낸 메시지함에 기록
			if (parent_vc != null)
			{
				MessageVC message_vc = parent_vc.GetComponent<MessageVC>();
				string[] data = {nickname, message};
				if (msg_tab == 0)
					message_vc.writeSendMessage(data);
				else
					message_vc.writeSendAlliance(data);
			}

			Destroy(gameObject);
		}
		else
		{
			gl.MessageAdd = string.Format("[{0}]", content);
			showMessageBox(2, 15);
		}
	}
}
