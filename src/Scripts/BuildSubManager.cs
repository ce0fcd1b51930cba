/*
 * Shows one airport facility, warehouse (4), maintenance depot (5) or lounge (6) by
 * gl.SelectedFacility, with its monthly cost and either its credit build cost or a running state.
 * Build sends a toggle request: remove if the facility is running, build otherwise, with local
 * checks first. ResponseFromServer applies the new state to gl.UserAirport, charges credits for
 * depots and lounges, refreshes the parent view and closes.
 */
using System.Text.RegularExpressions;
using UnityEngine;

using UnityEngine.UI;

using Etc.Classes.Lang;

public class BuildSubManager : NetworkObject
{
	private AirportUIManager _AirportUIManager;
		
	public Image imageTitle;

	public Sprite spriteCargo;
	
	public Sprite spriteMaintenance;
	
	public Sprite spriteLounge;	
	
	public Text textTitle;
	
	public Image imageIcon1;

	public Text textMonthlyCostText;
	
	public Text textMonthlyCost;
	
	public Image imageIcon2;

	public Text textBuildCostText;

	public Text textBuildCost;

	public Button buttonBuild;
	
	public Sprite spriteBuild;
	
	public Sprite spriteRemove;
	
	/// <summary>
	/// Credit price of building: the global maintenance or lounge credit for facilities 5 and 6,
	/// and 0 otherwise, so a warehouse always passes the credit check.
	/// </summary>
	private int creditFacility = 0;
	
	/// <summary>
	/// True when the facility's state is above 0; Build and the response both derive the requested
	/// state from it, 0 to remove and 1 to build.
	/// </summary>
	private bool isBuild;
	
	private REQUEST request_idx;
	private enum REQUEST
	{
		REQUEST_FACILITY
	}

	
	void Start ()  
	{
        _AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();

		if (gl.SelectedFacility == 5) {
			this.creditFacility = gl.MaintenanceCredit;
		}
		else if (gl.SelectedFacility == 6) {
			this.creditFacility = gl.LoungeCredit;
		}
		else {
			this.creditFacility = 0;
		}
		
		this.updateView();
		this.updateText();
	}
	
	private void updateView() {

		// Facility values outside 4–6 leave the sprite, cost and button unchanged.
		if (gl.SelectedFacility == 4) {
            
			this.imageTitle.sprite = this.spriteCargo;			
			this.textMonthlyCost.text = Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse_cost) + "K";
            setFacilityInfo(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse);            
		}
		
		else if (gl.SelectedFacility == 5) {

            this.imageTitle.sprite = this.spriteMaintenance;
            this.textMonthlyCost.text = Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].mnt_depot_cost) + "K";
            setFacilityInfo(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].mnt_depot);
		}
		
		else if (gl.SelectedFacility == 6) {

            this.imageTitle.sprite = this.spriteLounge;
            this.textMonthlyCost.text = Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge_cost) + "K";
            setFacilityInfo(gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge);
		}
    }
	
	public void updateText () {
		if (gl == null)	return;
				
		Lang lang = new Lang("language", "buildsub_" + gl.Language.ToString());
		
		// The title key adds the facility number, e.g. "title_5".
		this.textTitle.text = lang.getString("title_"+gl.SelectedFacility.ToString());
		this.textMonthlyCostText.text = lang.getString("monthlycost");
	}
	
	private void setFacilityInfo(int _state) {
	
		Lang lang = new Lang("language", "buildsub_" + gl.Language.ToString());
		
		// Any state above 0 counts as running and shows the remove button in place of a build
		// cost.
		if (_state > 0) {
			this.textBuildCostText.text = string.Empty;
			this.imageIcon2.gameObject.SetActive(false);
			this.textBuildCost.text = lang.getString("running");
						
			this.buttonBuild.image.sprite = this.spriteRemove;
			this.buttonBuild.transform.FindChild("Text").GetComponent<Text>().text = lang.getString("remove");
			this.isBuild = true;
		} else {
			this.textBuildCostText.text = lang.getString("buildcost");
			this.imageIcon2.gameObject.SetActive(true);
			this.textBuildCost.text = this.creditFacility.ToString();
									
			this.buttonBuild.image.sprite = this.spriteBuild;
			this.buttonBuild.transform.FindChild("Text").GetComponent<Text>().text = lang.getString("build");
			this.isBuild = false;
		}
	}
	
	public void Build() {

		gl.PlaySound_ClickButton();
		
		int state = this.isBuild ? 0 : 1;
		
		// Parameters are city, airport, facility, requested state, user and password, joined with
		// "` ".
		string param = string.Concat(new object[] { gl.SelectedCityforAirport.ToString(), "` ", gl.SelectedAirportforAirport.ToString(), "` ", gl.SelectedFacility.ToString(), "` ", state, "` ", gl.UserID, "` ", gl.Passwd });
		
		this.request_idx = REQUEST.REQUEST_FACILITY;
		
		/* 창고는 자사 항공편에 한정되있는 루트가 있는지 우선 확인해야 됨 */
		if (gl.SelectedFacility == 4) {
				// Removing a warehouse is refused while a route touches this airport at either end
				// with classify 1 and cs other than 1 or 2; building one, or with no such route,
				// sends at once.
				if (gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse > 0) {
					
					int is_not_selling = 0;

					/* 화물 전용기 루트 여부 확인 */
					for (int i = 0; i < gl.RouteNum[0]; i++) {
						// Only the routes in gl.Route row 0 up to gl.RouteNum[0] are checked, and
						// the scan stops at the first match.
						if (gl.Route[0, i].classify == 1 && gl.Route[0, i].cs != 1 && gl.Route[0, i].cs != 2) {
							
							if ((gl.Route[0, i].city[0] == gl.SelectedCityforAirport && gl.Route[0, i].airport[0] == gl.SelectedAirportforAirport)
								|| (gl.Route[0, i].city[1] == gl.SelectedCityforAirport && gl.Route[0, i].airport[1] == gl.SelectedAirportforAirport)) {
								is_not_selling = 1;
								break;
							}						
						}
					}		

					/* 전용기 루트에 입력 여부 확인 */
					if (is_not_selling == 1) {
						this.showMessageBox(2, 59);
						return;
						
					} else {						
						this.RequestToServer(@"airport/request_facility_1.php", param);						
					}
					
				} else {				
					this.RequestToServer(@"airport/request_facility_1.php", param);			
				}
			
			
			/* 창고 이외의 시설 */
			} else {			
				
				/* 건축중일 경우 바로 해체 요청 */
				if (this.isBuild) {					
					
					// Removing a depot or lounge needs no credit, so it is sent without checks.
					this.RequestToServer(@"airport/request_facility_1.php", param);						
					
			} else {					
				
				/* 돈이 부족하면 돈이 부족하다는 메시지 */
				if (gl.Credit < creditFacility) {
					// With too few credits no request is sent; a yes on this message opens the
					// in-app purchase view through closeMessageYes.
					this.showMessageBox (3, 58);
				} 
				
				/* 돈이 충분하면 건축 요청 */
				else {
					
					this.RequestToServer(@"airport/request_facility_1.php", param);
				}
				
			}	
		}
	}
    
	/* 돈이 부족할때 답변 */
	protected override void closeMessageYes () {
			
		base.closeMessageYes ();
		
		if (gl.MessageIndex == 58) {
			this.LoadInAppVC();		
		}		
    }



    /* 창 닫기 */
    public void Close()
    {
		
		gl.PlaySound_ClosingPage();		
		gl.IsAirportSubView = false;
		Destroy (transform.parent.gameObject);
	}


	/* php문 req 결과 확인*/
	protected override void ResponseFromServer(string content) {
		/* 건축/해제 요청 */
		if (request_idx == REQUEST.REQUEST_FACILITY) {

		    // The reply is split on "` "; the last field must be the ok marker and the first is
		    // the credit cost the server applied.
		    string[] buildRst = Regex.Split(content, "` ");
			
			if (buildRst[buildRst.Length - 1].Equals("request_ok")) {

                int cost = int.Parse(buildRst[0]);

                /* 상태값 변화 */
                int state = this.isBuild ? 0 : 1;				

				// isBuild has not changed since Build, so the state here matches the one that was
				// sent.
				if (gl.SelectedFacility == 4) {

                    gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].warehouse = state;

                }

                else if (gl.SelectedFacility == 5) {
				    gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].mnt_depot = state;

                    /* 건축 */
                    if (state > 0) {
                        // Credits are taken only when building a depot or lounge; warehouse
                        // changes and removals leave gl.Credit alone.
                        gl.Credit -= cost;
                        this.UpdateMoneyView();
                    }
                }

				else if (gl.SelectedFacility == 6) {
				    gl.UserAirport[gl.SelectedCityforAirport, gl.SelectedAirportforAirport].lounge = state;

                    /* 건축 */
                    if (state > 0) {
                        gl.Credit -= cost;
                        this.UpdateMoneyView();
                    }
                } 
				
				// The window closes right after this success message; on failure it stays open.
				this.showMessageBox (1, 26);
				
                _AirportUIManager.updateTotalView();
                Close ();

			}
			else {
				gl.MessageAdd = string.Format("[{0}]", content);
				this.showMessageBox (2, 15);	
			}
		}
	}
}
