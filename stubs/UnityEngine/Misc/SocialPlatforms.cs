// Stand-in for UnityEngine.Social and the UnityEngine.SocialPlatforms namespace: no game service here, the leaderboard UI does not open.
namespace UnityEngine
{
	public static class Social
	{
		public static void ShowLeaderboardUI() { }
	}
}

namespace UnityEngine.SocialPlatforms
{
	// the game only imports this namespace
	internal static class NamespaceAnchor { }
}
