using UnityEngine;
using Xunit;

// The rules the route jobs rest on: distance, flight time and basic fare between two cities.
public class GlobalRulesTests
{
	/// <summary>
	/// Takes longitude, latitude pairs in degrees and stores them in radians, longitude first.
	/// </summary>
	static Global GlobalWithCities(params float[] lonLatDegrees)
	{
		Global gl = new GameObject("Global").AddComponent<Global>();
		gl.City = new Global.city_info[lonLatDegrees.Length / 2];
		for (int i = 0; i < gl.City.Length; i++) {
			gl.City[i] = new Global.city_info();
			gl.City[i].location = new float[] { lonLatDegrees[2 * i] * Mathf.Deg2Rad, lonLatDegrees[2 * i + 1] * Mathf.Deg2Rad };
		}
		return gl;
	}

	[Fact]
	public void DistanceFlightTimeAndFareFollowTheGreatCircle()
	{
		// London and New York: about 5,570 km apart on the globe.
		Global gl = GlobalWithCities(-0.1278f, 51.5074f, -74.006f, 40.7128f);

		int distance = gl.GetDistance(0, 1);
		Assert.InRange(distance, 5550, 5600);
		// Distance is symmetric, and a city to itself is 0 km.
		Assert.Equal(distance, gl.GetDistance(1, 0));
		Assert.Equal(0, gl.GetDistance(0, 0));

		// minutes: distance / (Mach * 1224 km/h) plus 25 minutes on the ground
		Assert.Equal((int)(distance / (0.8f * 1224) * 60 + 25), gl.GetFlightTime(0, 1, 0.8f));
		Assert.Equal(25, gl.GetFlightTime(0, 0, 0.8f));

		// economy and the other classes: the same curve, business and first cost 5.5 times more
		int economy = gl.GetBasicFare(0, 1, 0);
		int business = gl.GetBasicFare(0, 1, 1);
		Assert.InRange(economy, 560, 570);
		// Classes 1 and 2 share one fare.
		Assert.Equal(business, gl.GetBasicFare(0, 1, 2));
		Assert.InRange(business / (float)economy, 5.4f, 5.6f);
	}
}
