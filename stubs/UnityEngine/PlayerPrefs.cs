// Stand-in for the Unity engine: PlayerPrefs, saved settings kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> sValues;

		// Each value is stored with its kind in front: "i:" or "s:".
		private static Dictionary<string, string> Values
		{
			get
			{
				if (sValues == null)
				{
					string file = FilePath;
					sValues = File.Exists(file)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
						: new Dictionary<string, string>();
				}
				return sValues;
			}
		}

		private static string FilePath
		{
			// Unity keeps prefs in a platform store such as the Windows registry, not in a file
			// under this path.
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		private static string Get(string key, string kind)
		{
			string value;
			return Values.TryGetValue(key, out value) && value.StartsWith(kind) ? value.Substring(kind.Length) : null;
		}

		private static void Set(string key, string value)
		{
			Values[key] = value;
			// Writes the file on every set, where Unity writes on quit or on Save.
			Save();
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static string GetString(string key) { return GetString(key, string.Empty); }

		public static int GetInt(string key, int defaultValue)
		{
			string value = Get(key, "i:");
			return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, "s:") ?? defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }

		public static void DeleteAll()
		{
			Values.Clear();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}
}
