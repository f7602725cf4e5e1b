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
	}
}
