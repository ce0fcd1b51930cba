/*
 * Holds the UI references for one ranking-list row, which the rank screen fills with a company's
 * rank, change, stats, logos and buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankUnit : MonoBehaviour {

	public Text textRank;
	
	public Text textRankUpDown;
	public Text textRankVariation;

	public Image imageCompanyLogo;

	public Text textStarPoint;
	public Text textCompanyName;
	public Text textNickname;
	public Text textValue;
	public Text textRoute;
	public Text textPlane;
	public Image imageAlliance;

	public Button buttonView;
	public Button buttonMail;
}
