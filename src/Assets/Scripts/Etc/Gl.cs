public static class Gl {
	/// <summary>Planes on one route (SelectedPlanes[5], plane_idx[5]).</summary>
	public const int AIRPLANE_MAX_NUM = 5;

	/// <summary>Seat class index.</summary>
	public enum UserClass {
		ECONOMY = 0,
		BUSINESS = 1,
		FIRST = 2
	};
}
