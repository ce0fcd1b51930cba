/*
 * Shows the upgrade offer for the selected airport and carries it out. Start draws the fixed texts
 * and asks the server for the upgrade cost and the slot total. That reply fills the cost and slot
 * texts and enables the button when cash covers the cost. After the player confirms, a second
 * request runs the upgrade. On success the airport's level, slots and runway count are updated
 * locally, cash is charged, other views are refreshed and the panel closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class UpgradeAirportManager : NetworkObject {
  /// <summary>
  /// updateView shows this as whole hours (7200 / 3600 = 2), so a value that is not a multiple of
  /// 3600 would be shown rounded down.
  /// </summary>
  private const int UpgradeAirportTime = 7200; // 2시간 (초단위)

  public Text textTitle;
  public Image imageAirport;
  public Text textUpgradeLevel, textUpgradeSlot, textUpgradeTime,textUpgradeCost;
  public Button buttonUpgrade;

  /// <summary>
  /// Both stay 0 until the GET_AIRPORT_INFO reply arrives; upgradeTotalSlot is copied into
  /// AirportInfo after a successful upgrade.
  /// </summary>
  private int upgradeCost, upgradeTotalSlot;

  // 통신 시 응답에 대한 분기를 처리
  private enum REQUEST{
    GET_AIRPORT_INFO, UPGRADE_AIRPORT
  }
  private REQUEST request_idx;

  /// <summary>
  /// The info request sends a fixed "1" as its third field, between the airport index and the user
  /// ID.
  /// </summary>
  void Start(){
    updateView();
    string condition = gl.SelectedCityforAirport.ToString()+"` "+
                  gl.SelectedAirportforAirport.ToString()+"` 1` "+
                  gl.UserID+"` "+
                  gl.Passwd;
    request_idx = REQUEST.GET_AIRPORT_INFO;
    RequestToServer("airport/get_airport_info.php", condition);
  }

  private void updateView(){
    Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang("language", "upgradeairport_" + gl.Language.ToString());

    textTitle.text = lang.getString("title");
    // Art and level label both use the stored level plus 2, so a stored level of 0 loads
    // "airport_up2" and shows level 2.
    imageAirport.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Airport/airport_up" + (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level+2).ToString());
    textUpgradeLevel.text = lang.getString("level") + (gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level+2).ToString();
    textUpgradeTime.text = ((int)(UpgradeAirportTime/3600)).ToString() + lang.getString("hours");
    // Slot and cost texts stay blank until the info reply fills them.
    textUpgradeSlot.text = string.Empty;
    textUpgradeCost.text = string.Empty;
    buttonUpgrade.transform.FindChild("Text").GetComponent<Text>().text = lang.getString("upgrade");
  }

  /// <summary>
  /// The button is active and white when cash is at least the cost, and inactive and gray when it
  /// is below.
  /// </summary>
  private void updateCost(){
    textUpgradeCost.text = Currency.currency(upgradeCost) + "K";
    if(gl.CompanyCash >= upgradeCost){
      buttonUpgrade.interactable = true;
      buttonUpgrade.image.color = Color.white;
    }else{
      buttonUpgrade.interactable = false;
      buttonUpgrade.image.color = Color.gray;
    }
  }

  public void UpgradeAirport(){
    if(gl.CompanyCash < upgradeCost){
      showMessageBox((int)Anim.MESSAGE_OK, 44); // 돈이 없습니다.
    }else{
      showMessageBox((int)Anim.MESSAGE_YN, 115); // 업그레이드 하려는 확인
    }
  }

  new public void Close(){
    gl.PlaySound_ClosingPage();
    gl.IsAirportSubView = false;
    Destroy(transform.parent.gameObject);
  }

  protected override void closeMessageYes(){
    base.closeMessageYes();

    // Only the Yes answer to message 115 starts an upgrade; Yes answers to other messages do
    // nothing here.
    if(gl.MessageIndex == 115){
      string condition = gl.SelectedCityforAirport.ToString()+"` "+
                    gl.SelectedAirportforAirport.ToString()+"` "+
                    gl.UserID+"` "+
                    gl.Passwd;
      request_idx = REQUEST.UPGRADE_AIRPORT;
      RequestToServer("airport/upgrade_airport_1.php", condition);
    }
  }

  protected override void ResponseFromServer(string content){
    if(request_idx == REQUEST.GET_AIRPORT_INFO){
      // Reply fields are split on a backtick and a space. The last field must be the success
      // token, field 0 is the cost and field 1 the slot total, and int.Parse throws on a
      // non-numeric value.
      string[] GetData = Regex.Split(content, "` ");

      if(string.Compare(GetData[GetData.Length-1], "get_airport_info_ok") == 0){
        upgradeCost = int.Parse(GetData[0]);
        upgradeTotalSlot = int.Parse(GetData[1]);

        Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang("language", "upgradeairport_" + gl.Language.ToString());

        textUpgradeSlot.text = lang.getString("totalslot") + Currency.currency(upgradeTotalSlot);
        updateCost();
      }else{
        gl.MessageAdd = string.Format("[{0}]", content);
        showMessageBox((int)Anim.MESSAGE_OK, 15);
      }
    }else if(request_idx == REQUEST.UPGRADE_AIRPORT){
      if(string.Compare(content, "upgrade_airport_ok") == 0){
        gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].total_slot = upgradeTotalSlot;
        // The runway count follows the new level: 5 or more gives 3, 2 to 4 gives 2, and anything
        // lower gives 1. Upgrading from level 1 to 2, for example, gives 2.
        gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level++;
        if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level >= 5){
          gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].runaway_num = 3;
        }else if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].level >= 2){
          gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].runaway_num = 2;
        }else{
          gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].runaway_num = 1;
        }
        // Charges the cost fetched when the panel opened, not a freshly requested one.
        gl.CompanyCash -= upgradeCost;
        UpdateMoneyView();
        SceneLoader.AirportScene._AirportUIManager.updateTotalView();
        SceneLoader.AirportScene._AirportUIManager._AirportManager.updateAirportObject();
        SceneLoader.MainButtonMgr.gameObject.GetComponent<SideStatusManager>().UpdateView();
        // Close runs only after all views have been refreshed, and it destroys the panel.
        Close();
      }else{
        gl.MessageAdd = string.Format("[{0}]", content);
        showMessageBox((int)Anim.MESSAGE_OK, 15);
      }
    }
  }
}
