// Stand-in for UnityEngine.Screen and SystemInfo: plain device values (a landscape 1280x720 phone), settable by the host.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 320f;
	}

	public static class SystemInfo
	{
		public static int systemMemorySize { get; set; } = 2048;
	}
}
