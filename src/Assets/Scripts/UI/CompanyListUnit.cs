/*
 * References to one company row's texts and View/Mail buttons, filled by CompanyList.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompanyListUnit : MonoBehaviour {
	public Text textCompany;
	public Text textNickname;
	public Text textOwnedSlot;
	public Text textUsedSlot;
	public Button buttonView;
	public Button buttonMail;
}
