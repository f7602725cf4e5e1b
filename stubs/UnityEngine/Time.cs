// Stand-in for the Unity engine: Time, the player's clock (advanced by Player frames, not by the wall clock).
namespace UnityEngine
{
	public static class Time
	{
		private static float sTimeScale = 1f;

		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }

		public static float timeScale
		{
			get { return sTimeScale; }
			set { sTimeScale = value; }
		}

		internal static void Reset()
		{
			deltaTime = 0f;
			time = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
			sTimeScale = 1f;
		}

		internal static void Advance(float frameTime)
		{
			frameCount++;
			deltaTime = frameTime * sTimeScale;
			time += deltaTime;
			realtimeSinceStartup += frameTime;
		}
	}
}
