/*
 * Holds the inspector-assigned icon, message, date text and go/delete buttons of an alarm entry.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class AlarmItem : MonoBehaviour {
	
	public Image alarmIcon;
	public Text alarmMsg;
	public Text alarmDate;
	public Button goBtn;
	public Button deleteBtn;

	void Start () {
	}
}
