// Stand-in for the Unity engine: Debug, log lines written to the player's output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Player.Print(message == null ? "Null" : message.ToString());
		}

		public static void LogError(object message)
		{
			Player.Print("Error: " + (message == null ? "Null" : message.ToString()));
		}

		public static void LogException(Exception exception)
		{
			Player.Print("Exception: " + exception);
		}
	}
}
