/*
 * Alliance variant of the sent-message row, adding nothing to SendMessageItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class SendAllianceItem : SendMessageItem
{
}
