/*
 * References to one news row's mark, texts and images, for other code to fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsUnit : MonoBehaviour
{
	public Image newMark;
	public Text textNewsDate;
	public Text textNewsTitle;
	public Text textNewsText;
	public Image imageAirplane;
	public Image imageNews;
}
