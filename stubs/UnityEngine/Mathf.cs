// Stand-in for the Unity engine: Mathf, float maths helpers.
using System;

namespace UnityEngine
{
	public struct Mathf
	{
		public const float PI = 3.1415927f;

		public static int Abs(int value) { return Math.Abs(value); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Clamp01(float value) { return value < 0f ? 0f : (value > 1f ? 1f : value); }
		public static float Atan(float f) { return (float)Math.Atan(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
	}
}
