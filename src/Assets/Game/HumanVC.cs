/*
 * Runs a personnel screen. Start localizes labels, recomputes each route's seat totals, then calls
 * UpdateView, which derives salaries and head counts into the shared Global data and fills the
 * rate graphs, satisfaction indicator and monthly costs. The rate and salary buttons step
 * EmployeeRate and SalaryRate within 0 to 4, redraw, and mark the data as changed. On close,
 * changed rates are posted to the server and the screen is destroyed once the reply arrives;
 * otherwise it is destroyed at once. CalcTotalSeat runs before UpdateView because the head-count
 * step reads the seat totals.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using Etc.Classes.Lang;

public class HumanVC : NetworkObject {
	private Lang lang_mgr;
	public RectTransform frame;
	public Text humanTitle;
	public Text[] humanEmptype;
	public Text[] humanTotalsalary;
	public Text humanChangeemprate;
	public Text humanChangeempsalary;
	public Text humanSatisfaction;
	public Text humanEmptotalsalary;
	public Text[] empRate;
	public Text[] empSalary;
	public Text[] empTotalSalary;
	public Sprite[] levelImg;
	public Image[] imageEmpRateGraph;
	public Image[] imageEmpSalaryGraph;
	public Button[] empRateBtn;
	public Button[] empSalaryBtn;
	public Sprite[] satisImg;
	public Image empSatisImg;
	public Text empSatis;
	public Text totalSalary;
	private bool is_changed_data;
	/// <summary>
	/// Base monthly salary for each of the five employee types, scaled by SalaryRate in
	/// UpdateEmployeeNum.
	/// </summary>
	private int[] salary_basic = new int[]{8200, 3800, 5900, 4300, 5800};
	enum REQUEST {
		CHANGE_HUMAN,
	}
	private REQUEST request_idx;
	void Start () {
		InitView ();
		CalcTotalSeat ();
		UpdateView ();
		StartCoroutine (DelayInit ());
	}
	private IEnumerator DelayInit () {
		yield return new WaitForSeconds (0.01f);
		frame.anchoredPosition = new Vector2(0f, -26f);
	}
	void InitView () {
		if (gl==null) {
			return;
		}
		//-- Lang
		lang_mgr = new Lang ("language", "human_"+gl.Language.ToString());
		humanTitle.text = lang_mgr.getString ("title");
		for (int i = 0; i < 5; i++) {
			humanEmptype [i].text = lang_mgr.getString ("emptype_"+i);
			humanTotalsalary [i].text = lang_mgr.getString ("totalsalary");
		}
		humanChangeemprate.text = lang_mgr.getString ("changeemprate");
		humanChangeempsalary.text = lang_mgr.getString ("changeempsalary");
		humanSatisfaction.text = lang_mgr.getString ("satisfaction");
		humanEmptotalsalary.text = lang_mgr.getString ("emptotalsalary");
	}
	void UpdateView () {
		if (gl==null) {
			return;
		}
		//-- Rate Button
		if(gl.EmployeeRate <= 0) {
			SetGui.SetButtonDisable (empRateBtn [0]);
			SetGui.SetButtonEnable (empRateBtn [1]);
		} else if(gl.EmployeeRate >= 4) {
			SetGui.SetButtonEnable (empRateBtn [0]);
			SetGui.SetButtonDisable (empRateBtn [1]);
		} else {
			SetGui.SetButtonEnable (empRateBtn [0]);
			SetGui.SetButtonEnable (empRateBtn [1]);
		}
		//-- Salary Button
		if(gl.SalaryRate <= 0) {
			SetGui.SetButtonDisable (empSalaryBtn [0]);
			SetGui.SetButtonEnable (empSalaryBtn [1]);
		} else if(gl.SalaryRate >= 4) {
			SetGui.SetButtonEnable (empSalaryBtn [0]);
			SetGui.SetButtonDisable (empSalaryBtn [1]);
		} else {
			SetGui.SetButtonEnable (empSalaryBtn [0]);
			SetGui.SetButtonEnable (empSalaryBtn [1]);
		}
		//-- Employee Rate Graph
		for (int i = 0; i < imageEmpRateGraph.Length; i++) {
			// Graph slots up to and including the current rate show their own level sprite, and
			// the rest show levelImg[5]. For example, rate 2 lights slots 0, 1 and 2.
			if (i <= gl.EmployeeRate) {
				imageEmpRateGraph [i].sprite = levelImg [i];
			} else {
				imageEmpRateGraph [i].sprite = levelImg [5];
			}
		}
		//-- Employee Salary Graph
		for (int i = 0; i < imageEmpSalaryGraph.Length; i++) {
			if (i <= gl.SalaryRate) {
				imageEmpSalaryGraph [i].sprite = levelImg [i];
			} else {
				imageEmpSalaryGraph [i].sprite = levelImg [5];
			}
		}
		//-- Employee Satisfaction
		if(gl.SalaryRate < gl.User.salary_basis) {
			empSatisImg.sprite = satisImg [1];
			empSatis.text	= lang_mgr.getString ("unsatisfied");
			empSatis.color	= new Color (1f, 40f/255f, 0f, 1f);
		} else {
			empSatisImg.sprite = satisImg [0];
			empSatis.text	= lang_mgr.getString ("satisfied");
			empSatis.color	= new Color (160f/255f, 1f, 10f/255f, 1f);
		}
		UpdateEmployeeNum ();
		for (int i = 0; i < 5; i++) {
			empRate [i].text = Currency.currency(gl.EmployeeNum [i]);
			empSalary [i].text = Currency.currency(gl.EmployeeSalary [i]) + "/" + lang_mgr.getString("month");
			// Row cost is head count times salary in thousands: 1,000 staff at 5900 gives 5900.
			int cost = (int)(gl.EmployeeNum [i] * ((float)gl.EmployeeSalary [i] / 1000f));
			empTotalSalary [i].text = Currency.currencyL(cost) + "/" + lang_mgr.getString ("month");
		}
		// The total uses integer arithmetic and divides each term by 1000 separately, so it can
		// differ slightly from the sum of the float-based row costs.
		long total_cost = (long)gl.EmployeeNum [0] * (long)gl.EmployeeSalary [0] / 1000 + 
			(long)gl.EmployeeNum [1] * (long)gl.EmployeeSalary [1] / 1000 + 
			(long)gl.EmployeeNum [2] * (long)gl.EmployeeSalary [2] / 1000 + 
			(long)gl.EmployeeNum [3] * (long)gl.EmployeeSalary [3] / 1000 +
			(long)gl.EmployeeNum [4] * (long)gl.EmployeeSalary [4] / 1000;
		totalSalary.text = Currency.currencyL(total_cost) + "/" + lang_mgr.getString ("month");
	}
	void UpdateEmployeeNum() {
		// 1 : Operation
		// 2 : Craftsman
		// 3 : Engineer
		// 4 : Manager
		// 5 : Desk
		for (int i = 0; i < 5; i++) {
			// prot : salary_basic[i] * 1f,	salary_basic[i] * 1.1f,	salary_basic[i] * 1.2f,	salary_basic[i] * 1.3f,	salary_basic[i] * 1.4f
			gl.EmployeeSalary [i] = (int)(salary_basic[i] * (float)((float)gl.SalaryRate * 0.1f + 1f));
		}

		for (int i = 0; i < 5; i++) {
			gl.EmployeeNum [i] = 0;
		}
		// Only planes with order_status at or below 0 count. Each adds its model's employee figure
		// to index 0 (40% of it if classnum is not positive) and 80% of it to index 2, both
		// truncated.
		for (int i = 0; i < gl.PlaneNum [0]; i++) {
			//- Aircraft Owner
			if (gl.Plane [0, i].order_status <= 0) {
				//- Operation
				if (gl.PlaneInfo [gl.Plane [0, i].model].classnum > 0) {
					gl.EmployeeNum [0] += gl.PlaneInfo [gl.Plane [0, i].model].employee;
				} else {
					gl.EmployeeNum [0] += (int)(gl.PlaneInfo [gl.Plane [0, i].model].employee * 0.4f);
				}

				//- Department of Repair
				gl.EmployeeNum [2] += (int)(gl.PlaneInfo [gl.Plane [0, i].model].employee * 0.8f);
			}
		}

		//- Department of Customer Service
		gl.EmployeeNum [1] = 10;
		// Index 1 starts at 10 and gains 6 per UserAirport cell with an owned slot. It then gains
		// 0.1% of each route's summed total_seat, so it relies on CalcTotalSeat having run.
		for (int i = 0; i < 487; i++) {
			for (int j = 0; j < 3; j++) {
				if (gl.UserAirport [i, j].owned_slot > 0) {
					gl.EmployeeNum [1] += 6;
				}
			}
		}
		for (int i = 0; i < gl.RouteNum [0]; i++) {
			gl.EmployeeNum [1] += (int)((float)(gl.Route [0, i].total_seat [0]+
				gl.Route [0, i].total_seat [1]+gl.Route [0, i].total_seat [2])*0.001f);
			gl.EmployeeNum [4] += 5;
		}

		// Department of Engineering
		gl.EmployeeNum [3] = (int)((gl.EmployeeNum [0] + gl.EmployeeNum [1] + gl.EmployeeNum [2] + gl.EmployeeNum [4]) * 0.1f);
		for (int i = 0; i < 487; i++) {
			for (int j = 0; j < 3; j++) {
				if (gl.AirportInfo [i, j].own == gl.UserIDNum[gl.CompanyIndex]) {
					gl.EmployeeNum [3] += 120;
					gl.EmployeeNum [4] += 28;
				}
			}
		}

		int total_num = 0;
		for (int i = 0; i < 5; i++) {
			total_num += gl.EmployeeNum [i];
		}
		// Scale factor grows with total head count: 900 staff gives 1 + 1/10 = 1.1, and it is
		// capped at 3.5.
		float top_multi = (1f + Mathf.Pow (((float)total_num / 900f), 0.93f) / 10f);
		if (top_multi > 3.5f) {
			top_multi = 3.5f;
		}
		for (int i = 0; i < 5; i++) {
			// prot : gl.EmployeeNum [i] * (0.85f), (0.85f + 0.15f * 1), (0.85f + 0.15f * 2), (0.85f + 0.15f * 3), (0.85f + 0.15f * 4)
			gl.EmployeeNum [i] = (int)(gl.EmployeeNum [i] * ((float)gl.EmployeeRate * 0.15f + 0.85f) * top_multi);
		}
		//total
		gl.EmployeeNum [5] = 0;
		// Index 5 holds the sum of the five scaled types.
		for (int i = 0; i < 5; i++) {
			gl.EmployeeNum [5] += gl.EmployeeNum [i];
			Debug.Log (i+":"+gl.EmployeeNum [i]);
		}
	}
	void CalcTotalSeat() {
		// Each route's schedule is spread over up to five plane slots in order. Each plane flies
		// at most GetMaxSchedule flights for its speed and the route's two cities, and the rest
		// passes to the next slot. Seats per class add seat_num × flights × 4. For example,
		// schedule 10 with a first plane limited to 6 gives 6 flights there and 4 on the second.
		// The loop stops at the first slot not above 0, or once the remainder fits.
		for (int i = 0; i < gl.RouteNum [0]; i++) {
			for (int j = 0; j < 3; j++) {
				gl.Route [0, i].total_seat [j] = 0;
			}
			int tmp_schedule = gl.Route [0, i].schedule;
			for (int j = 0; j < 5; j++) {
				if (gl.Route [0, i].plane_idx [j] > 0) {
					int max_num = gl.GetMaxSchedule (gl.Route [0, i].city [0], gl.Route [0, i].city [1], gl.Plane [0, gl.getPlaneArrayIndex(gl.Route [0, i].plane_idx [j])].speed);
					if (tmp_schedule > max_num) {
						for (int k = 0; k < 3; k++) {
							gl.Route [0, i].total_seat [k] += gl.Plane [0, gl.getPlaneArrayIndex(gl.Route [0, i].plane_idx [j])].seat_num [k] * max_num * 4;
						}
						tmp_schedule = tmp_schedule - max_num;
					} else {
						for (int k = 0; k < 3; k++) {
							gl.Route [0, i].total_seat [k] += gl.Plane [0, gl.getPlaneArrayIndex(gl.Route [0, i].plane_idx [j])].seat_num [k] * tmp_schedule * 4;
						}
						break;
					}
				} else {
					break;
				}
			}
		}
	}
	public void OnTouchHelp () {
		if (gl != null) {
			gl.HelpNum = 15;
		}
		gl.PlaySound_HelpButton ();
		Instantiate (Resources.Load ("SubView/HelpVC"));
	}
	public void OnTouchRateButton (int index) {
		if (gl==null) {
			return;
		}
		if (gl.EmployeeRate <= 0 && index == 0) {
			return;
		}
		if (gl.EmployeeRate >= 4 && index == 1) {
			return;
		}
		gl.PlaySound_PlusMinus ();
		if (index == 0) {
			gl.EmployeeRate --;
		} else {
			gl.EmployeeRate ++;
		}
		UpdateView ();
		is_changed_data = true;
	}
	public void OnTouchSalaryButton (int index) {
		if (gl==null) {
			return;
		}
		if (gl.SalaryRate <= 0 && index == 0) {
			return;
		}
		if (gl.SalaryRate >= 4 && index == 1) {
			return;
		}
		// Raising the salary rate to or beyond salary_basis needs confirmation: message 99 is
		// shown, and closeMessageYes performs the increase.
		if (index == 1 && gl.SalaryRate >= gl.User.salary_basis) {
			showMessageBox (3, 99);
			return;
		}
		gl.PlaySound_PlusMinus ();
		if (index == 0) {
			gl.SalaryRate --;
		} else {
			gl.SalaryRate ++;
		}
		UpdateView ();
		is_changed_data = true;
	}
	protected override void closeMessageYes () {
		base.closeMessageYes ();
		// Message index 99 is the salary confirmation from OnTouchSalaryButton; other messages get
		// only the base handling.
		if(gl.MessageIndex == 99) {
			gl.SalaryRate ++;
			UpdateView ();
			is_changed_data = true;
		}
	}
	public void OnTouchClose () {
		if (is_changed_data) {
			// Fields are joined with "` " in the order SalaryRate, EmployeeRate, UserID, Passwd.
			string _content = gl.SalaryRate.ToString()+"` "+
				gl.EmployeeRate.ToString()+"` "+
				gl.UserID+"` "+
				gl.Passwd;
			request_idx = REQUEST.CHANGE_HUMAN;
			RequestToServer ("invest/change_human.php", _content);
		} else {
			gl.PlaySound_ClosingPage ();
			Destroy (gameObject);
		}
	}
	protected override void ResponseFromServer (string content) {
		// The screen closes whatever the reply; any reply other than change_human_ok is shown in
		// message 15 first.
		if (request_idx == REQUEST.CHANGE_HUMAN) {
			if (content.Equals ("change_human_ok")) {
			} else {
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox (2, 15);
			}
			gl.PlaySound_ClosingPage ();
			Destroy (gameObject);
		}
	}
}
