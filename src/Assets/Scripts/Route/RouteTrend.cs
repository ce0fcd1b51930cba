/*
 * Shows the trend panel for the selected route of the current company: current profit, occupancy
 * and passenger or cargo figures, their change against an earlier month, per-class occupancy
 * percentages, and three line graphs. All data is read from the global SceneLoader.gl, indexed by
 * CompanyIndex and SelectedRoute. Start fills the labels, then the values, and after a short delay
 * copies the route history into the shared GraphData array, where a GraphView per series reads it
 * and draws onto a panel's RectTransform. Close destroys the VectorLine canvas together with the
 * panel's parent object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using Vectrosity;

public class RouteTrend : MonoBehaviour {
	/// <summary>
	/// History length per series; updateGraph reads indices 0 to 12 of the route's profit,
	/// occupancy and passenger arrays, so each needs at least this many entries.
	/// </summary>
	const int HISTORY_NUM = 13;
	public Text textTitle;
	public Text textProfitText;
	public Text textProfit;
	public Image imageProfitVariation;
	public Text textProfitVariation;
	public Text textOccupancyText;
	public Text textOccupancy;
	public Image imageOccupancyVariation;
	public Text textOccupancyVariation;
	public Text textPassengerText;
	public Text textPassenger;
	public Image imagePassengerVariation;
	public Text textPassengerVariation;
	public Image imageEcoState;
	public Text textEcoPer;
	public Image imageBusState;
	public Text textBusPer;
	public Image imageFirstState;
	public Text textFirstPer;

	public Text textProfitGraphText;
	public Text textOccupancyGraphText;
	public Text textPassengerGraphText;
	public Image imageProfitGraph;
	public Image imageOccupancyGraph;
	public Image imagePassengerGraph;

	/// <summary>
	/// The two arrows are chosen by the sign of each change, and spriteCargo is put on the economy
	/// class image on cargo routes.
	/// </summary>
	public Sprite spriteArrowUp;
	public Sprite spriteArrowDown;
	public Sprite spriteCargo;

	/// <summary>
	/// Labels and values are set at once, while graph drawing is left to the coroutine.
	/// </summary>
	void Start () {
		updateText ();
		updateView ();
		StartCoroutine (Init ());
	}

	/// <summary>
	/// WaitForSeconds resumes on a later frame than Start, so the graphs are built after the text
	/// and values are already set.
	/// </summary>
	IEnumerator Init(){
		yield return new WaitForSeconds (0.01f);
		updateGraph ();
	}

	/// <summary>
	/// Returns early when gl is null and leaves the designer's text. Passenger labels are not set
	/// here, because updateView picks them by route type.
	/// </summary>
	void updateText(){
		if (SceneLoader.gl == null) {
			return;
		}

		// The string file name is built from the language number, e.g. Language 2 gives
		// "routemanagement_2".
		Etc.Classes.Lang.Lang ll = new Etc.Classes.Lang.Lang ("language", "routemanagement_" + SceneLoader.gl.Language.ToString());

		textTitle.text = ll.getString ("route_trend");
		textProfitText.text = ll.getString ("profit");
		textProfitGraphText.text = ll.getString ("profit");

		textOccupancyText.text = ll.getString ("occupancy");
		textOccupancyGraphText.text = ll.getString ("occupancy");

		ll = null;
	}

	/// <summary>
	/// Fills labels and figures that depend on the route; does nothing when gl is null.
	/// </summary>
	void updateView(){
		if (SceneLoader.gl == null) {
			return;
		}

		// classify 0 is treated as a passenger route and any other value as cargo. Only Language
		// values 0 to 7 are handled; any other value leaves both passenger labels unchanged.
		if (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].classify == 0) { 
			if (SceneLoader.gl.Language == 0) {
				textPassengerText.text = "Passenger:";
				textPassengerGraphText.text = "Passenger";
			}else if (SceneLoader.gl.Language == 1) {
				textPassengerText.text = "승객 :";
				textPassengerGraphText.text = "승객";
			}else if (SceneLoader.gl.Language == 2) {
				textPassengerText.text = "Pasajero :";
				textPassengerGraphText.text = "Pasajero";
			}else if (SceneLoader.gl.Language == 3) {
				textPassengerText.text = "Passagier :";
				textPassengerGraphText.text = "Passagier";
			}else if (SceneLoader.gl.Language == 4) {
				textPassengerText.text = "乘客 :";
				textPassengerGraphText.text = "乘客";
			}else if (SceneLoader.gl.Language == 5) {
				textPassengerText.text = "乗客 :";
				textPassengerGraphText.text = "乗客";
			}else if (SceneLoader.gl.Language == 6) {
				textPassengerText.text = "乘客 :";
				textPassengerGraphText.text = "乘客";
			}else if (SceneLoader.gl.Language == 7) {
				textPassengerText.text = "Пассажиры :";
				textPassengerGraphText.text = "Пассажиры";
			}
			
			imageEcoState.gameObject.SetActive (true);
			imageBusState.gameObject.SetActive (true);
			imageFirstState.gameObject.SetActive (true);
		} else { 
			if (SceneLoader.gl.Language == 0) {
				textPassengerText.text = "Cargo:";
				textPassengerGraphText.text = "Cargo";
			}else if (SceneLoader.gl.Language == 1) {
				textPassengerText.text = "화물:";
				textPassengerGraphText.text = "화물";
			}else if (SceneLoader.gl.Language == 2) {
				textPassengerText.text = "Carga:";
				textPassengerGraphText.text = "Carga";
			}else if (SceneLoader.gl.Language == 3) {
				textPassengerText.text = "Fracht:";
				textPassengerGraphText.text = "Fracht";
			}else if (SceneLoader.gl.Language == 4) {
				textPassengerText.text = "貨物:";
				textPassengerGraphText.text = "貨物";
			}else if (SceneLoader.gl.Language == 5) {
				textPassengerText.text = "貨物:";
				textPassengerGraphText.text = "貨物";
			}else if (SceneLoader.gl.Language == 6) {
				textPassengerText.text = "货物:";
				textPassengerGraphText.text = "货物";
			}else if (SceneLoader.gl.Language == 7) {
				textPassengerText.text = "Груз:";
				textPassengerGraphText.text = "Груз";
			}
			// On cargo routes the economy class image is given the cargo sprite before the class
			// images are hidden.
			imageEcoState.sprite = spriteCargo;
			imageEcoState.gameObject.SetActive (false);
			imageBusState.gameObject.SetActive (false);
			imageFirstState.gameObject.SetActive (false);
		}

		// These ClassCheck checks run after the route-type branch, so they set the final
		// visibility of the three class images on both route types.
		if (SceneLoader.gl.ClassCheck [0] == 0) {
			imageEcoState.gameObject.SetActive (false);
		} else {
			imageEcoState.gameObject.SetActive (true);
		}

		if (SceneLoader.gl.ClassCheck [1] == 0) {
			imageBusState.gameObject.SetActive (false);
		} else {
			imageBusState.gameObject.SetActive (true);
		}

		if (SceneLoader.gl.ClassCheck [2] == 0) {
			imageFirstState.gameObject.SetActive (false);
		} else {
			imageFirstState.gameObject.SetActive (true);
		}
		
		// IncrementRoutes 0 compares the latest entry with index 1; any other value compares it
		// with index 12.
		int compareMonth = 0;
		if (SceneLoader.gl.IncrementRoutes == 0) {
			compareMonth = 1;
		} else {
			compareMonth = 12;
		}

		//수익
		textProfit.text = "$" + Currency.currency (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit [0]) + "K";
		// A positive difference shows a green up arrow and a negative one a red down arrow; the
		// amount is always printed positive. Example: profit[0] 120 and profit[compareMonth] 150
		// give -30, so the down arrow shows with Currency.currency(150 - 120) and "K". When the
		// values are equal the arrow is hidden but the variation text keeps its previous value.
		if (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit [0] - SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit [compareMonth] > 0) {
			imageProfitVariation.sprite = spriteArrowUp;
			imageProfitVariation.gameObject.SetActive (true);
			textProfitVariation.text = Currency.currency (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit [0] - SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit [compareMonth]) + "K";
			textProfitVariation.color = SceneLoader.gl.Green;
		} else if (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit [0] - SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit [compareMonth] < 0) {
			imageProfitVariation.sprite = spriteArrowDown;
			imageProfitVariation.gameObject.SetActive (true);
			textProfitVariation.text = Currency.currency (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit [compareMonth] - SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit [0]) + "K";
			textProfitVariation.color = SceneLoader.gl.Red;
		} else {
			imageProfitVariation.gameObject.SetActive (false);
		}
		//점유율
		textOccupancy.text = SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy [0].ToString () + "%";
		// Same sign test as profit, with a "%" suffix and the difference formatted through
		// Currency.currency.
		if (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy [0] - SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy [compareMonth] > 0) {
			imageOccupancyVariation.sprite = spriteArrowUp;
			imageOccupancyVariation.gameObject.SetActive (true);
			textOccupancyVariation.text = Currency.currency (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy [0] - SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy [compareMonth]) + "%";
			textOccupancyVariation.color = SceneLoader.gl.Green;
		} else if (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy [0] - SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy [compareMonth] < 0) {
			imageOccupancyVariation.sprite = spriteArrowDown;
			imageOccupancyVariation.gameObject.SetActive (true);
			textOccupancyVariation.text = Currency.currency (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy [compareMonth] - SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy [0]) + "%";
			textOccupancyVariation.color = SceneLoader.gl.Red;
		} else {
			imageOccupancyVariation.gameObject.SetActive (false);
		}

		//승객수
		textPassenger.text = Currency.currency (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger [0]);
		// Same sign test again, with no unit suffix.
		if (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger [0] - SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger [compareMonth] > 0) {
			imagePassengerVariation.sprite = spriteArrowUp;
			imagePassengerVariation.gameObject.SetActive (true);
			textPassengerVariation.text = Currency.currency (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger [0] - SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger [compareMonth]);
			textPassengerVariation.color = SceneLoader.gl.Green;
		} else if (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger [0] - SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger [compareMonth] < 0) {
			imagePassengerVariation.sprite = spriteArrowDown;
			imagePassengerVariation.gameObject.SetActive (true);
			textPassengerVariation.text = Currency.currency (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger [compareMonth] - SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger [0]);
			textPassengerVariation.color = SceneLoader.gl.Red;
		} else {
			imagePassengerVariation.gameObject.SetActive (false);
		}
		// Per-class percentages are written even when their images are hidden.
		textEcoPer.text = SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy_class [0].ToString () + "%";
		textBusPer.text = SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy_class [1].ToString () + "%";
		textFirstPer.text = SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy_class [2].ToString () + "%";
	}

	/// <summary>
	/// Fills rows 0, 1 and 2 of the shared GraphData in reverse, so history index 0 goes to column
	/// 12 and index 12 to column 0. Profit is multiplied by 1000 because it is stored in thousands,
	/// shown elsewhere with a "K" suffix. Each call overwrites these rows, so the graphs must be
	/// drawn after the loop.
	/// </summary>
	void updateGraph(){
		for (int i = 0; i < HISTORY_NUM; i++) {
			SceneLoader.gl.GraphData [0, HISTORY_NUM - 1 - i] = (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit [i]*1000);
			SceneLoader.gl.GraphData [1, HISTORY_NUM - 1 - i] = SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy[i];
			SceneLoader.gl.GraphData [2, HISTORY_NUM - 1 - i] = SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger[i];
		}

		// Each call draws one line from its own GraphData row with a white frame and a grid gap of
		// 2. Occupancy is given a y_max_value of 100 and the other two series 0.
		AddGraph (0, 1, SceneLoader.gl.Yellow, 2.5f, Color.white, 2.5f, HISTORY_NUM, 2, string.Empty, string.Empty, 0, imageProfitGraph);
		AddGraph (1, 1, new Color(0f/255f,255f/255f,255f/255f), 2.5f, Color.white, 2.5f, HISTORY_NUM, 2, string.Empty, string.Empty, 100, imageOccupancyGraph);
		AddGraph (2, 1, SceneLoader.gl.Green, 2.5f, Color.white, 2.5f, HISTORY_NUM, 2, string.Empty, string.Empty, 0, imagePassengerGraph);
	}

	/// <summary>
	/// Copies every argument into a new GraphView and draws it into the panel's RectTransform, with
	/// gl passed as the source of GraphData.
	/// </summary>
	void AddGraph(int start_array_idx, int lines, UnityEngine.Color line_color, float line_width, Color frame_color, float frame_width, int x_points, int x_grid_gap, string x_axis_label, string y_axis_label, long y_max_value, Image _panel)
	{
		GraphView g = new GraphView ();
		g.start_array_idx = start_array_idx;
		g.lines = lines;
		g.line_color = line_color;
		g.line_width =  line_width;
		g.frame_color = frame_color;
		g.frame_width = frame_width;
		g.x_points = x_points;
		g.x_grid_gap = x_grid_gap;
		g.x_axis_label =  x_axis_label;
		g.y_axis_label = y_axis_label; 
		g.y_max_value = y_max_value;
		g.drawGraph (SceneLoader.gl, _panel.rectTransform);
	}


	/// <summary>
	/// Plays the closing sound, then destroys the VectorLine canvas and this object's parent, which
	/// removes the whole panel along with this component.
	/// </summary>
	public void Close () {
		StopCoroutine ("Init");
		SceneLoader.gl.PlaySound_ClosingPage ();
		Destroy (VectorLine.canvas.gameObject);
		Destroy (gameObject.transform.parent.gameObject);
	}
}
