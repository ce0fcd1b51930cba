/*
 * Base class for the game's MonoBehaviours. Awake finds the shared Global. The message-box helpers
 * store the box type and message index in it, spawn the box prefab and send its button presses to
 * virtual hooks that subclasses override. showDelayMessageBox does the same one frame later, and
 * LoadInAppVC spawns the shop view.
 */
using UnityEngine;
using System.Collections;

public class BaseObject : MonoBehaviour
{
	protected Global gl;

	protected virtual void Awake()
	{
		// The static reference comes first, then the object tagged Global; if neither exists, gl
		// stays null.
		gl = SceneLoader.gl;
		if (gl == null)
		{
			GameObject global_obj = GameObject.FindGameObjectWithTag("Global");
			if (global_obj != null)
				gl = global_obj.GetComponent<Global>();
		}
	}

	//////////////////////////////////////////////
	// 메시지 박스
	//////////////////////////////////////////////
	public void showMessageBox(int type, int msgIdx)
	{
		showMessageBox(type, msgIdx, 0);
	}

	// tag != 0 : 메시지 박스가 닫힐 때 ChangeViewByMessageClose 호출
	public void showMessageBox(int type, int msgIdx, int tag)
	{
		// The box is handed neither value directly, so they travel through gl and must be set
		// before the prefab is created.
		gl.MessageGroup = type;
		gl.MessageIndex = msgIdx;

		GameObject box = Instantiate(Resources.Load<GameObject>("Prefabs/Misc/MessageBoxVC")) as GameObject;
		MessageMgr msg_mgr = box.transform.GetComponentInChildren<MessageMgr>();

		// 버튼을 누르면 박스를 닫고 나서 콜백 호출
		msg_mgr.setFunction(delegate { msg_mgr.closeMessage(); closeMessageYes(); });
		msg_mgr.setCancelFunction(delegate { msg_mgr.closeMessage(); closeMessageNo(); });
		// Any nonzero tag, not only one particular value, sends the close button to
		// ChangeViewByMessageClose.
		if (tag != 0)
			msg_mgr.setCloseFunction(delegate { msg_mgr.closeMessage(); ChangeViewByMessageClose(); });
		else
			msg_mgr.setCloseFunction(msg_mgr.closeMessage);
	}

	// 현재 박스가 닫힌 뒤(다음 프레임)에 표시
	public void showDelayMessageBox(int type, int msgIdx)
	{
		showDelayMessageBox(type, msgIdx, 0);
	}

	public void showDelayMessageBox(int type, int msgIdx, int tag)
	{
		StartCoroutine(DelayMessageBox(type, msgIdx, tag));
	}

	IEnumerator DelayMessageBox(int type, int msgIdx, int tag)
	{
		yield return null;

		showMessageBox(type, msgIdx, tag);
	}

	protected virtual void closeMessageYes()
	{
	}

	protected virtual void closeMessageNo()
	{
	}

	protected virtual void ChangeViewByMessageClose()
	{
	}

	//////////////////////////////////////////////
	// 상점
	//////////////////////////////////////////////
	public void LoadInAppVC()
	{
		Instantiate(Resources.Load<GameObject>("SubView/InApp/InAppVC"));
	}
}
