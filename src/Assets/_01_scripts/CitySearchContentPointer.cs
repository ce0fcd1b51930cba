using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the label that UpdateView fills with a city name or airport code.
/// </summary>
public class CitySearchContentPointer : MonoBehaviour {
	// Contents를 구분짓는 컴포넌트.
	public Text nation_name;
}
