// Stand-in for the Unity engine: Random, ranges from one shared generator.
namespace UnityEngine
{
	public static class Random
	{
		private static readonly System.Random sRandom = new System.Random();

		/// <summary>An int in [min, max) (min when max &lt;= min).</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : sRandom.Next(min, max);
		}

		/// <summary>A float in [min, max].</summary>
		public static float Range(float min, float max)
		{
			return min + (float)sRandom.NextDouble() * (max - min);
		}
	}
}
