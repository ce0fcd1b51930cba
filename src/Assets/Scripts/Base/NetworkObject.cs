/*
 * Adds server traffic to BaseObject. RequestToServer can show a connecting overlay, then starts a
 * coroutine. The coroutine encodes the body, posts it as the form field ato and closes the
 * overlay. It then shows an error box, handles one of two reserved replies, or passes the text to
 * the ResponseFromServer override. Subclasses join request fields with the backquote plus a space.
 * The file also adds typed showMessageBox overloads, a money-view refresh and a toast box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TGlib;

public class NetworkObject : BaseObject
{
	public const string SEPARATOR_CHAR = "`";

	const string DEFAULT_SERVER = "http://203.0.113.10:";

	GameObject connecting_vc;

	// 기본 서버 주소(http://203.0.113.10:PORT/)를 PlayerPrefs SERVER_URL 로 바꿈
	public static string ServerURL(string url)
	{
		string server_url = PlayerPrefs.GetString("SERVER_URL", string.Empty);
		if (string.IsNullOrEmpty(server_url) || !url.StartsWith(DEFAULT_SERVER))
			return url;

		// The search starts after the prefix, so it skips the port digits. For prefix +
		// "8284/AT_Online2/a.php" it finds the slash after 8284, and with SERVER_URL "S" the
		// result is "S/AT_Online2/a.php". A URL with no slash after the port is kept as it is.
		int path_start = url.IndexOf('/', DEFAULT_SERVER.Length);
		if (path_start < 0)
			return url;

		if (!server_url.EndsWith("/"))
			server_url += "/";

		return server_url + url.Substring(path_start + 1);
	}

	//////////////////////////////////////////////
	// 서버 통신
	//////////////////////////////////////////////
	protected void RequestToServer(string php_file, string body)
	{
		RequestToServer(php_file, body, true);
	}

	protected void RequestToServer(string php_file, string body, bool showConnectingVC)
	{
		if (showConnectingVC)
		{
			loadConnectingVC();
		}

		StartCoroutine(Request(php_file, body));
	}

	IEnumerator Request(string php_file, string body)
	{
		// Going through ServerURL lets a saved SERVER_URL redirect every request.
		string url = ServerURL("http://203.0.113.10:8284/AT_Online2/" + php_file);

		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/x-www-form-urlencoded; charset=utf-8");
		headers.Add("User-Agent", "AirTycoonOnline2");

		string data = "ato=" + TGEncode.Encode(body);

		WWW www = new WWW(url, System.Text.Encoding.UTF8.GetBytes(data), headers);
		yield return www;

		// The overlay is closed before any branch, so it also goes away on errors and reserved
		// replies.
		closeConnectingVC();

		if (www.error != null)
		{
			Debug.Log("response error:" + www.error);

			gl.MessageAdd = string.Format("[{0}]", www.error);
			showMessageBox(2, 69);
		}
		else
		{
			string content = www.text;

			// Reserved replies must match the whole text and never reach ResponseFromServer.
			if (content.Equals("turn_over"))
			{	// 턴 마감시 메시지
				showMessageBox(2, 188);
			}
			else if (content.Equals("userinfo_mismatch"))
			{	// 다중 접속시 메시지
				// Outside GameMain this reply is dropped without a box. Reason 2 is stored first
				// because GameManager.logOut picks its box by gl.LogoutReason.
				if (Application.loadedLevelName.Equals("GameMain"))
				{
					gl.LogoutReason = 2;
					GameObject gm = GameObject.FindGameObjectWithTag("GameManager");
					if (gm != null)
						gm.GetComponent<GameManager>().logOut();
				}
			}
			else
			{
				ResponseFromServer(content);
			}
		}
	}

	protected virtual void ResponseFromServer(string content)
	{
	}

	void loadConnectingVC()
	{
		// An existing overlay is reused, so overlapping requests share one, and the first reply to
		// arrive closes it for all of them.
		if (connecting_vc == null)
		{
			connecting_vc = Instantiate(Resources.Load<GameObject>("Prefabs/Misc/ConnectingVC")) as GameObject;
		}
	}

	void closeConnectingVC()
	{
		if (connecting_vc != null)
		{
			Destroy(connecting_vc);
			connecting_vc = null;
		}
	}

	//////////////////////////////////////////////
	// 메시지 박스 (타입 이름)
	//////////////////////////////////////////////
	public void showMessageBox(MessageType type, int msgIdx)
	{
		// The typed overloads only cast to the numeric box type defined by
		// MessageBoxWindow.BUTTON_TYPE.
		showMessageBox((int)type, msgIdx);
	}

	public void showMessageBox(MainProcess.MessageType type, int msgIdx)
	{
		showMessageBox((int)type, msgIdx);
	}

	public void showDelayMessageBox(MessageType type, int msgIdx)
	{
		showDelayMessageBox((int)type, msgIdx);
	}

	public void showDelayMessageBox(MessageType type, int msgIdx, int tag)
	{
		showDelayMessageBox((int)type, msgIdx, tag);
	}

	//////////////////////////////////////////////
	// 돈 표시, 토스트
	//////////////////////////////////////////////
	public void UpdateMoneyView()
	{
		if (SceneLoader.MoneyVCmgr != null)
			SceneLoader.MoneyVCmgr.UpdateMoneyVC();
	}

	public void showToastBox(string message)
	{
		GameObject toast = Instantiate(Resources.Load<GameObject>("Prefabs/Misc/ToastBoxVC")) as GameObject;
		toast.GetComponent<SetToastBox>().showToastBox(message);
	}
}
