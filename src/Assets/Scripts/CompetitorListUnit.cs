/*
 * Holds references to the widgets of one competitor row. Promotion toggles the visibility of the
 * promo city button, and ClosePromotion always hides it.
 */
using Etc;
using UnityEngine;
using UnityEngine.UI;

public class CompetitorListUnit : MonoBehaviour {
  public Image     imageCodeShare;
  public Text      textCompany;
  public Text      textPlane;
  public Text      textSchedule;
  public Text      textFare;
  public Text      textSatisfaction;
  public Text      textOccupancy;
  public Text      textPassenger;
  public Text      textProfit;
  public Image     imageAlliance;
  public Button    buttonView;
  public Button    buttonMail;
  public Button    buttonCodeShare;
  public Button    buttonPromo;
  public Button    buttonPromoCity;

  /// <summary>
  /// Toggles the promo city button, so calling it twice leaves the button as it was.
  /// </summary>
  public void Promotion() {
    if (buttonPromoCity.gameObject.activeSelf) {
            buttonPromoCity.gameObject.SetActive(false);
        } else {
            buttonPromoCity.gameObject.SetActive(true);
        }
  }

  public void ClosePromotion() {
    buttonPromoCity.gameObject.SetActive(false);
  }

}
