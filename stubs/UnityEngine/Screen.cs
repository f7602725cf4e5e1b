// Stand-in for the Unity engine: Screen, the display size (a setting, 960x640 by default).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
	}
}
