/*
 * Plain state holder: a runway-contact flag and a landing-gear property, with no behaviour.
 */
using UnityEngine;

namespace LandingSimulation.Vehicles.Aeroplane
{
	public class AeroplaneController : MonoBehaviour
	{
		public bool isOnRunway;

		public bool LandingGearState { get; set; }
	}
}
