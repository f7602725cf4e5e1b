// Stand-in for the Unity engine: Input, keys and mouse (nothing is ever pressed; touches come as typed commands).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return false; }
	}
}
