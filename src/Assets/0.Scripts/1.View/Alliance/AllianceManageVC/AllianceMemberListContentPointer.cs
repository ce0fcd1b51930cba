/*
 * Holds the badge and text references of one row in the read-only alliance member list.
 */
using UnityEngine;
using UnityEngine.UI;

public class AllianceMemberListContentPointer : MonoBehaviour
{
	public Image master_badge;
	public Text company_name;
	public Text nick_name;
	public Text rank;
	public Text company_value;
	public Text passenger;
	public Text cargo;

	public void SetTextColor(Color c)
	{
		company_name.color = c;
	}
}
