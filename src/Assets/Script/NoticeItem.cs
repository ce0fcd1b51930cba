/*
 * Holds the new-mark image and message text for one notice.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeItem : MonoBehaviour {
    public Image newMark;
    public Text noticeMsg;
}
