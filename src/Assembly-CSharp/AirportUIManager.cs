/*
 * Drives the airport screen's bottom UI. It shows either the airport info panels with facility
 * buttons or, outside airport view, a route-opened notice, and its button handlers launch sub
 * views. State lives on the shared gl object: the selected city and airport index into UserAirport
 * and AirportInfo, and handlers set flags such as IsAirportSubView before creating a prefab under
 * this object's parent. OnEnable picks the mode, and countFuelTank must run before updateView
 * because the fuel gauge divides by its total. updateTotalView is the full refresh to call after
 * data changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TGlib;
using Etc.Classes.Utils;
using Etc.Classes.Lang;

public class AirportUIManager : BaseObject
{
	// SCENE REFERENCE
	public AirportManager _AirportManager = null;

	// ANIMATOR	
	private Animator _uiAnimator;

	// INFO
	public AirportInfoManager _AirportInfoManager = null;
	public CItyInfoManager _CityInfoManager = null;

	public GameObject _ButtonFrame;
	public GameObject _Background;

	// Slot Reference
	public Button buttonSlot;
	public Text textSlotText;
	public Text textSlotCost;
	public Text textUsedSlot;
	public Text textOwnedSlot;
	public Slider sliderSlotPer;
	public Text textSlotPer;
	public Image imageSlotPer;
	public Sprite spriteSlotOn;
	public Sprite spriteSlotOff;	
	
	// Counter
	public Button buttonCounter;
	public Text textCounterNum;
	public Slider sliderCounterPer;
	public Text textCounterPer;
	public Image imageCounterPer;
	public Text textCounterCost;
	public Sprite spriteCounterOn;
	public Sprite spriteCounterOff;

	// Office
	public Button buttonOffice;
	public Text textOfficeNum;
	public Slider sliderOfficePer;
	public Text textOfficePer;
	public Image imageOfficePer;
	public Text textOfficeCost;
	public Sprite spriteOfficeOn;
	public Sprite spriteOfficeOff;

	// FuelTank
	public Button buttonTank;
	public Text textTankNum;
	public Slider sliderTankPer;
	public Text textTankPer;
	public Image imageTankPer;
	public Text textTankCost;
	public Sprite spriteTankOn;
	public Sprite spriteTankOff;
	/// <summary>
	/// Sum of fuel_tank over all user airports, filled by countFuelTank and used as the divisor of
	/// the fuel gauge in updateView.
	/// </summary>
	int totalFuelTank;

	// Cargo
	public Button buttonCargo;
	public Text textCargoCost;
	public Sprite spriteCargoOn;
	public Sprite spriteCargoOff;

	// Maintenance
	public Button buttonMaintenance;
	public Text textMaintenanceCost;
	public Sprite spriteMaintenanceOn;
	public Sprite spriteMaintenanceOff;

	// Lounge
	public Button buttonLounge;
	public Text textLoungeCost;
	public Sprite spriteLoungeOn;
	public Sprite spriteLoungeOff;

	// Route Open Frame
	public Image imageRouteOpenFrame;
	public Text textRouteOpenTitle;
	public Text textRouteOpenMessage;
	public Text textRouteOpenCitys;
	public Text textButton;

	/// <summary>
	/// Caches the Animator that AirportDesign drives to hide or show the UI.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this._uiAnimator = base.GetComponent<Animator>();
	}

	/// <summary>
	/// Chooses the layout each time the object is activated. Airport view shows the info panels and
	/// buttons. Otherwise only the route-opened frame is shown, and only when a turn is not being
	/// processed.
	/// </summary>
	void OnEnable()
	{
		if(gl.IsAirportView == true)
		{
			_AirportInfoManager.gameObject.SetActive(true);
			_CityInfoManager.gameObject.SetActive(true);
			
			_ButtonFrame.SetActive(true);
			_Background.SetActive(false);
			
			// Count Total Fule Tank
			this.countFuelTank();
			
			this.updateView();
		}
		else
		{
			_AirportInfoManager.gameObject.SetActive(false);
			_CityInfoManager.gameObject.SetActive(false);
			
			_ButtonFrame.SetActive(false);
			
			if(gl.IsEndTurn == true) // 턴 진행중일 때
			{
				_Background.SetActive(false);
			}
			else
			{
				_Background.SetActive(true);
				this.updateRouteOpenFrame();
				
				// At tutorial step 29, showing this frame advances the tutorial to its next step.
				if(gl.TutorialOn == true && gl.TutorialIdx == 29)
					SceneLoader.tutorialMgr.Next();
			}
		}
	}
	
	// 주유탱크 Total Count 하기
	void countFuelTank()
	{
		this.totalFuelTank = 0;
		// Scans a fixed 487 by 3 block of UserAirport, so the total covers every airport in that
		// range, not just the selected city. Example: airports with 2, 1 and 0 tanks give 3.
		for(int i = 0; i < 487; i++)
		{
			for(int j = 0; j < 3; j++)
				this.totalFuelTank += gl.UserAirport[i, j].fuel_tank;
		}
	}
	
	// 전체 View를 업데이트 하기
	public void updateTotalView()
	{
		// Count Total Fule Tank
		this.countFuelTank();
		
		// Refreshes both info panels before this view, then the airport's sub buildings and
		// businesses through AirportManager.
		this._AirportInfoManager.updateView();
		this._CityInfoManager.updateView();
		this.updateView();
		
		this._AirportManager.updateSubBuiding();
		this._AirportManager.updateSubBusiness();
	}
	
	// View 업데이트
	void updateView()
	{
		// Returns early before gl exists, leaving every label unchanged.
		if(gl == null) return;
		
		// Strings come from a language table chosen by gl.Language, and the 'month' entry is
		// reused for every cost label.
		Lang _uiLang = new Lang("language", "airport_ui_" + gl.Language.ToString());

		buttonSlot.transform.FindChild("TextSlotText").GetComponent<Text>().text = _uiLang.getString("slot");

		// Outside the tutorial the slot button is always clickable. With no owned slots, each
		// facility button stays enabled only if the user already has at least one of that
		// facility. Once any slot is owned, all six facility buttons are enabled.
		if(gl.TutorialOn == false)
		{
			SetGui.SetButtonEnable(this.buttonSlot);
			
			if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot == 0)
			{
				if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter == 0)
					SetGui.SetButtonDisable(this.buttonCounter);
				else
					SetGui.SetButtonEnable(this.buttonCounter);

				if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office == 0)
					SetGui.SetButtonDisable(this.buttonOffice);
				else
					SetGui.SetButtonEnable(this.buttonOffice);

				if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge == 0)
					SetGui.SetButtonDisable(this.buttonLounge);
				else
					SetGui.SetButtonEnable(this.buttonLounge);
				
				if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank == 0)
					SetGui.SetButtonDisable(this.buttonTank);
				else
					SetGui.SetButtonEnable(this.buttonTank);

				if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse == 0)
					SetGui.SetButtonDisable(this.buttonCargo);
				else
					SetGui.SetButtonEnable(this.buttonCargo);

				if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].mnt_depot == 0)
					SetGui.SetButtonDisable(this.buttonMaintenance);
				else
					SetGui.SetButtonEnable(this.buttonMaintenance);
			}
			else
			{
				SetGui.SetButtonEnable(this.buttonCounter);
				SetGui.SetButtonEnable(this.buttonOffice);
				SetGui.SetButtonEnable(this.buttonLounge);
				SetGui.SetButtonEnable(this.buttonTank);
				SetGui.SetButtonEnable(this.buttonCargo);
				SetGui.SetButtonEnable(this.buttonMaintenance);
			}
		}
		else // TUTORIAL
		{
			// In the tutorial every facility button is locked, and the slot button opens only at
			// step 19, the step that Slot advances.
			Debug.Log("Tutorial : " + gl.TutorialIdx.ToString());
			if(gl.TutorialIdx == 19)
				SetGui.SetButtonEnable(this.buttonSlot);
			else
				SetGui.SetButtonDisable(this.buttonSlot);
			
			SetGui.SetButtonDisable(this.buttonCounter);
			SetGui.SetButtonDisable(this.buttonOffice);
			SetGui.SetButtonDisable(this.buttonLounge);
			SetGui.SetButtonDisable(this.buttonTank);
			SetGui.SetButtonDisable(this.buttonCargo);
			SetGui.SetButtonDisable(this.buttonMaintenance);
		}
		
		// The slot gauge is used over owned slots. Example: 3 used of 4 owned gives 0.75 and the
		// label '75.0%'. Zero used skips the division and shows '0%'.
		if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot > 0)
		{
			this.buttonSlot.image.sprite = this.spriteSlotOn;
			this.textSlotCost.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].slot_cost.ToString() + "K/" + _uiLang.getString("month");
			this.textUsedSlot.text = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot.ToString();
			this.textOwnedSlot.text = "/" + gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot.ToString();
			this.sliderSlotPer.gameObject.SetActive(true);
			this.sliderSlotPer.enabled = true;
			
			if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot > 0)
			{
				this.sliderSlotPer.value = (float)gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].used_slot / (float)gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].owned_slot;
				this.textSlotPer.text = (this.sliderSlotPer.value * 100.0f).ToString("f1") + "%";
			}
			else
			{
				this.sliderSlotPer.value = 0.0f;
				this.textSlotPer.text = "0%";
			}
			this.sliderSlotPer.enabled = false;
		}
		else
		{
			// With no owned slots the labels are reset to zeros, and the gauge stays visible at 0.
			this.buttonSlot.image.sprite = this.spriteSlotOn;
			this.textSlotCost.text = "0" + " /mo";
			this.textUsedSlot.text = "0";
			this.textOwnedSlot.text = "/ 0";
			this.sliderSlotPer.gameObject.SetActive(true);
			this.sliderSlotPer.value = 0.0f;
			this.textSlotPer.text = "0%";
		}
		
		// Cost labels are set even for facilities the user has none of. The count, gauge and On
		// sprite appear only when the count is positive.
		this.textCounterCost.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_cost.ToString() + "K/" + _uiLang.getString("month");
		if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter > 0)
		{
			this.buttonCounter.image.sprite = this.spriteCounterOn;
			this.textCounterNum.text = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter.ToString();
			this.sliderCounterPer.gameObject.SetActive(true);
			this.sliderCounterPer.enabled = true;
			
			// counter_usage is a percentage, so it is divided by 100 to fit the slider's 0 to 1
			// range.
			if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage == 0.0f)
			{
				this.sliderCounterPer.value = 0.0f;
				this.textCounterPer.text = "0%";
			}
			else
			{
				this.sliderCounterPer.value = (float)gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage / 100.0f;
				this.textCounterPer.text = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage.ToString("f1") + "%";

				// The colour thresholds rise with EmployeeRate: red above rate*5+80, yellow above
				// rate*5+60, green otherwise. Example: EmployeeRate 2 gives red above 90% and
				// yellow above 70%, so 75% shows yellow.
				if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage > (float)(gl.EmployeeRate * 5 + 80.0f))
					this.imageCounterPer.color = new Color(255.0f / 255.0f, 50.0f / 255.0f, 50.0f / 255.0f);
				else if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].counter_usage > (float)(gl.EmployeeRate * 5 + 60.0f))
					this.imageCounterPer.color = new Color(255.0f / 255.0f, 230.0f / 255.0f, 0.0f / 255.0f);
				else
					this.imageCounterPer.color = new Color(160.0f / 255.0f, 255.0f / 255.0f, 0.0f / 255.0f);
			}
			this.sliderCounterPer.enabled = false;
		}
		else
		{
			this.buttonCounter.image.sprite = this.spriteCounterOff;
			this.textCounterNum.text = string.Empty;
			this.sliderCounterPer.gameObject.SetActive(false);
		}				
		
		this.textOfficeCost.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_cost.ToString() + "K/" + _uiLang.getString("month");
		if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office > 0)
		{
			this.buttonOffice.image.sprite = this.spriteOfficeOn;
			this.textOfficeNum.text = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office.ToString();
			this.sliderOfficePer.gameObject.SetActive(true);
			this.sliderOfficePer.enabled = true;
			
			// Same percentage and colour-threshold scheme as the counter gauge, driven by
			// office_usage.
			if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage == 0.0f)
			{
				this.sliderOfficePer.value = 0.0f;
				this.textOfficePer.text = "0%";
			}
			else
			{
				this.sliderOfficePer.value = (float)gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage / 100.0f;
				this.textOfficePer.text = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage.ToString("f1") + "%";

				if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage > (float)(gl.EmployeeRate * 5 + 80.0f))
					this.imageOfficePer.color = new Color(255.0f / 255.0f, 50.0f / 255.0f, 50.0f / 255.0f);
				else if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].office_usage > (float)(gl.EmployeeRate * 5 + 60.0f))
					this.imageOfficePer.color = new Color(255.0f / 255.0f, 230.0f / 255.0f, 0.0f / 255.0f);
				else
					this.imageOfficePer.color = new Color(160.0f / 255.0f, 255.0f / 255.0f, 0.0f / 255.0f);
			}
			this.sliderOfficePer.enabled = false;
		}
		else
		{
			this.buttonOffice.image.sprite = this.spriteOfficeOff;
			this.textOfficeNum.text = string.Empty;
			this.sliderOfficePer.gameObject.SetActive(false);
		}	
		
		this.textTankCost.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fueltank_cost.ToString() + "K/" + _uiLang.getString("month");
		if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank > 0)
		{
			this.buttonTank.image.sprite = this.spriteTankOn;
			this.textTankNum.text = gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].fuel_tank.ToString();
			this.sliderTankPer.gameObject.SetActive(true);
			this.sliderTankPer.enabled = true;
			
			// The fill is HoldingFuel over 40 per tank times totalFuelTank, the sum from
			// countFuelTank, not this airport's own tanks. Example: 200 held with 10 tanks gives
			// 200/400 = 0.5 and the label '50.0'. A zero in either term shows 0% instead of
			// dividing.
			if(gl.HoldingFuel == 0.0f || (float)(40 * this.totalFuelTank) == 0.0f)
			{
				this.sliderTankPer.value = 0.0f;
				this.textTankPer.text = "0%";
			}
			else
			{
				this.sliderTankPer.value = gl.HoldingFuel / (float)(40 * this.totalFuelTank);
				this.textTankPer.text = ((gl.HoldingFuel / (float)(40 * this.totalFuelTank)) * 100.0f).ToString("f1");
			}
			this.sliderTankPer.enabled = false;
		}
		else
		{
			this.buttonTank.image.sprite = this.spriteTankOff;
			this.textTankNum.text = string.Empty;
			this.sliderTankPer.gameObject.SetActive(false);
		}		
		
		// Cargo, maintenance and lounge have no gauge. Only the sprite shows whether at least one
		// is built.
		this.textCargoCost.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse_cost.ToString() + "K/" + _uiLang.getString("month");
		if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse > 0)
			this.buttonCargo.image.sprite = this.spriteCargoOn;
		else
			this.buttonCargo.image.sprite = this.spriteCargoOff;

		this.textMaintenanceCost.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].mnt_depot_cost.ToString() + "K/" + _uiLang.getString("month");
		if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].mnt_depot > 0)
			this.buttonMaintenance.image.sprite = this.spriteMaintenanceOn;
		else
			this.buttonMaintenance.image.sprite = this.spriteMaintenanceOff;

		this.textLoungeCost.text = gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_cost.ToString() + "K/" + _uiLang.getString("month");
		if(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge > 0)
			this.buttonLounge.image.sprite = this.spriteLoungeOn;
		else
			this.buttonLounge.image.sprite = this.spriteLoungeOff;
	}
	
	/// <summary>
	/// Opens the slot request view unless every request slot is busy. It first checks whether the
	/// selected airport already has a pending request, then counts requests with time remaining.
	/// When all request_slot_max entries are busy, the view opens only for an airport already in
	/// that list. Otherwise a message box shows the limit through MessageAdd.
	/// </summary>
	public void Slot()
	{
		// Facility 0 is used for slots, while the other handlers take the facility from the button
		// tag.
		gl.SelectedFacility = 0;
		
		int selAirport = 0;
		for(int i = 0; i < gl.User.request_slot_max; i++)
		{
			if(gl.SlotRequestAirportIdx[i, 0] == gl.SelectedCityforAirport && 
			   gl.SlotRequestAirportIdx[i, 1] == gl.SelectedAirportforAirport)
			{
				selAirport = 1;
				break;
			}
		}

		int checkSecond = 0;
		GameObject newObject;
		for(int i = 0; i < gl.User.request_slot_max; i++)
		{
			if(gl.RemainSlotRequestSecond[i] > 0)
			{
				checkSecond++;
			}
		}
		
		if(checkSecond == gl.User.request_slot_max)
		{
			if(selAirport == 1)
			{
				gl.PlaySound_OpeningPage();
				gl.IsAirportSubView = true;
				newObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/RequestSlotsVC"));
				newObject.transform.parent = base.transform.parent;
			}
			else
			{
				gl.MessageAdd = gl.User.request_slot_max.ToString();
				showMessageBox(2, 57);
			}
		}
		else
		{
			gl.PlaySound_OpeningPage();
			gl.IsAirportSubView = true;
			newObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/RequestSlotsVC"));
			newObject.transform.parent = base.transform.parent;
			
			// Tutorial step 19 advances only on this branch, where the view actually opens.
			if(gl.TutorialOn == true && gl.TutorialIdx == 19)
				SceneLoader.tutorialMgr.Next();
		}
	}
	
	public void RequestSub()
	{
		gl.PlaySound_OpeningPage();
		// The facility index is parsed from the clicked button's tag, so every button wired here
		// needs an integer tag; int.Parse throws on anything else.
		gl.SelectedFacility = int.Parse(EventSystem.current.currentSelectedGameObject.tag);
		gl.IsAirportSubView = true;
		GameObject newObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/RequestSubVC"));
		newObject.transform.parent = base.transform.parent;
	}
	
	public void BuildSub()
	{
		gl.PlaySound_OpeningPage();
		// Same tag-based facility selection as RequestSub, but it opens the build view instead.
		gl.SelectedFacility = int.Parse(EventSystem.current.currentSelectedGameObject.tag);
		gl.IsAirportSubView = true;
		GameObject newObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/BuildSubVC"));
		newObject.transform.parent = base.transform.parent;
	}
	
	public void AirportManagement()
	{
		gl.PlaySound_OpeningPage();
		gl.IsAirportSubView = true;
		GameObject newObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/AirportManagementVC"));
		newObject.transform.parent = base.transform.parent;
	}
	
	/// <summary>
	/// Leaves the airport for the route list. The origin flags tell the list it came from the
	/// airport, then the airport objects are hidden and the main scene is shown before the
	/// unparented RouteListVC is created.
	/// </summary>
	public void ViewRoute()
	{
		gl.PlaySound_ClickButton();

		// Route목록으로 가기 위한 세팅 클래스 Set
		gl.IsRouteListFromAirport = true;
		gl.IsAirportSubView = false;	
		gl.IsAirportView = false;
		gl.IsRouteDetailFromAllianceMail = false;
		gl.IsRouteDetailFromGameMain = false;
		gl.IsRouteDetailFromPlaneDetail = false;
		SceneLoader.AirportScene.SetAirportObject(false);
		SceneLoader.GameMainScene.SetGameMainObject(true, true);
		
		GameObject.Instantiate(Resources.Load<GameObject>("SubView/RouteListVC"));
	}
	
	public void CompanyList()
	{
		gl.PlaySound_OpeningPage();
		gl.IsAirportSubView = true;
		GameObject newObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/CompanyListVC"));
		newObject.transform.parent = base.transform.parent;
	}
	
	public void BuyAirport()
	{
		GameObject newObject;
		// If the user's company owns this airport, the button opens the upgrade view. Otherwise
		// buying is refused with a message when the company already owns any of the city's three
		// airports, so this path buys at most one airport per city.
		if(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].own == gl.UserIDNum[gl.CompanyIndex])
		{
			gl.PlaySound_OpeningPage();
			gl.IsAirportSubView = true;
			newObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/UpgradeAirportVC"));
			newObject.transform.parent = base.transform.parent;
		}
		else
		{
			bool ownComp = false;
			for(int i = 0; i < 3; i++)
			{
				if(gl.AirportInfo[gl.SelectedCityforAirport, i].own == gl.UserIDNum[gl.CompanyIndex])
				{
					ownComp = true;
					break;
				}
			}
			
			if(ownComp)
			{
                showMessageBox(1, 113);
			}
			else
			{
				gl.PlaySound_OpeningPage();
				gl.IsAirportSubView = true;
				newObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/BuyAirportVC"));
				newObject.transform.parent = base.transform.parent;
			}
		}
	}
	
	public void SubBusiness()
	{
		gl.PlaySound_OpeningPage();
		gl.IsAirportSubView = true;
		GameObject newObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/SubBusinessVC"));
		newObject.transform.parent = base.transform.parent;
	}
	
	public void AirportDesign()
	{
		// Toggles design mode and keeps the animator's IsUIHide flag in step, so the UI hides
		// while designing and returns when design mode is toggled off.
		this._AirportManager.isAirportDesingMode = !this._AirportManager.isAirportDesingMode;
		this._uiAnimator.SetBool("IsUIHide", this._AirportManager.isAirportDesingMode);
		
		Debug.Log("Design Mode State :" + this._AirportManager.isAirportDesingMode.ToString());
	}
	
	public void Promotion()
	{
		// Open Sub View of Promotion
		gl.PlaySound_OpeningPage();
		gl.IsAirportSubView = true;
		GameObject newObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("SubView/PromotionVC"));
		newObject.transform.parent = this.transform.parent;
	}
	
	/// <summary>
	/// Returns to the main scene, and at tutorial step 22 this advances the tutorial.
	/// </summary>
	public void Back()
	{
		gl.PlaySound_BackButton();
		gl.IsAirportSubView = false;
		gl.IsAirportView = false;
		SceneLoader.AirportScene.SetAirportObject(false);
		SceneLoader.GameMainScene.SetGameMainObject(true, false);

		if(gl.TutorialOn == true && gl.TutorialIdx == 22)
			SceneLoader.tutorialMgr.Next();
		
		// When the airport was opened from route creation, the matching route editor is reopened.
		// CityForRoute[2] == -1 means a two-city route; any other value opens the stopover editor.
		// The flag is cleared so the next Back goes straight home.
		if(gl.IsAirportFromMakeRoute == true)
		{
			if(gl.CityForRoute[2] == -1)
			{
				GameObject.Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/MakeRouteVC"));
			}
			else
			{
				GameObject.Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/MakeRouteStopOverVC"));
			}
			
			gl.IsAirportFromMakeRoute = false;
		}
	}
	
	public void updateRouteOpenFrame()
	{
		if(gl == null) return; // 웹 서버와 통신전이면 Return;
		
		Debug.Log("Screen Size : " + ((float)Screen.height / (float)Screen.width).ToString());
		// The frame height grows with the screen's height-to-width ratio: 530 at 0.5625, plus 560
		// per unit above that. Example: a 0.75 ratio gives 530 + 0.1875*560 = 635.
		imageRouteOpenFrame.GetComponent<RectTransform>().sizeDelta = new Vector2(imageRouteOpenFrame.GetComponent<RectTransform>().rect.width, 
		                                                                        530.0f + (((float)Screen.height / (float)Screen.width) - (0.5625f)) * 560.0f);
		Lang _uiLang = new Lang("language", "routeopenframe_" + gl.Language.ToString());
		this.textRouteOpenTitle.text = _uiLang.getString("title");
		this.textRouteOpenMessage.text = _uiLang.getString("message");
		// Lists two cities, or three when a stopover city is set.
		if(gl.CityForRoute[2] == -1)
			this.textRouteOpenCitys.text = gl.City[gl.CityForRoute[0]].name + " - " + gl.City[gl.CityForRoute[1]].name;
		else
			this.textRouteOpenCitys.text = gl.City[gl.CityForRoute[0]].name + " - " + gl.City[gl.CityForRoute[1]].name + " - " + gl.City[gl.CityForRoute[2]].name;
		
		this.textButton.text = _uiLang.getString("button");
	}
	
	/// <summary>
	/// Closes the route-opened frame and flags a newly completable quest for the home screen.
	/// </summary>
	public void BackForRouteOpen()
	{
		gl.PlaySound_ClosingPage();
		gl.IsAirportSubView = false;
		gl.IsAirportView = false;

		// 일반 Quest클리어 닫힐 때 체크. for문 : 완료안한 퀘스트 체크
		int RouteNum = 0;
		// Counts the company's routes whose cs is 0, 3 or 4 toward the route quests.
		for (int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++)
		{
			if (gl.Route[0, i].cs == 0 || gl.Route[0, i].cs == 3 || gl.Route[0, i].cs == 4)
				RouteNum++;
		}
		
		// Quest i is newly completable when enough routes exist and i is at or beyond
		// QuestComplete[0]. Example: QuestComplete[0] = 2, QuestRouteNum[2] = 3 and 3 routes sets
		// the flag, while indices 0 and 1 are skipped.
		for (int i = 0; i < 5; i++)
		{
			if (RouteNum >= gl.QuestRouteNum[i] && gl.QuestComplete[0] - 1 < i)
			{
				gl.IsNewQuestComplete = true;
				break;
			}
		}

		// 홈 화면 퀘스트 마크 업데이트
		SceneLoader.MainButtonMgr.UpdateNewQuestMark();

        SceneLoader.Cmgr.SetCityLabel();

        // From tutorial step 30 on, the tutorial advances instead, and the airport objects are not
        // hidden here.
        if (gl.TutorialOn == true && gl.TutorialIdx >= 30)
			SceneLoader.tutorialMgr.Next();
		else
		{
			SceneLoader.AirportScene.SetAirportObject(false);		
		}
	}
}
