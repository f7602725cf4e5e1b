// Stand-in for the Unity engine: Application, the platform (setting UNITY_PLATFORM), data folders (STREAMING_ASSETS, UNITY_PERSISTENT_DATA), OpenURL and Quit.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public static class Application
	{
		private static string sStreamingAssetsPath = Environment.GetEnvironmentVariable("STREAMING_ASSETS") ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		/// <summary>UNITY_PLATFORM (a RuntimePlatform name), Android by default.</summary>
		public static RuntimePlatform platform
		{
			get
			{
				RuntimePlatform value;
				string setting = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
				return Enum.TryParse(setting, true, out value) ? value : RuntimePlatform.Android;
			}
		}

		/// <summary>STREAMING_ASSETS (the settings of a channel build), else the shipped StreamingAssets folder.</summary>
		public static string streamingAssetsPath
		{
			get { return sStreamingAssetsPath; }
			set { sStreamingAssetsPath = value; }
		}

		/// <summary>UNITY_PERSISTENT_DATA, else a folder under the temp dir.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Path.GetTempPath(), "unity-player-data");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url)
		{
			Player.Print("[application] OpenURL " + url);
		}

		/// <summary>Prints and ends the typed-command loop.</summary>
		public static void Quit()
		{
			Player.Print("[application] Quit");
			Player.sQuit = true;
		}
	}
}
