// Stand-in for the Unity engine: AndroidJavaClass/AndroidJavaObject, the device side of the channel SDKs.
// Each call is printed as "[android] Class.method(args)"; nothing answers by itself (answers come through the typed command send).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private readonly string mClassName;

		public AndroidJavaObject(string className, params object[] args)
		{
			mClassName = className;
			Player.Print("[android] new " + className + "(" + Format(args) + ")");
		}

		internal AndroidJavaObject(string className, bool quiet)
		{
			mClassName = className;
		}

		public void Call(string methodName, params object[] args)
		{
			Print(methodName, args);
		}

		/// <summary>An object field gives a Java object of its own; other fields have no value here.</summary>
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			Player.Print("[android] " + mClassName + "." + fieldName);
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(FieldType)))
			{
				return (FieldType)(object)new AndroidJavaObject(mClassName + "." + fieldName, true);
			}
			return default(FieldType);
		}

		private void Print(string methodName, object[] args)
		{
			Player.Print("[android] " + mClassName + "." + methodName + "(" + Format(args) + ")");
		}

		private static string Format(object[] args)
		{
			if (args == null)
			{
				return string.Empty;
			}
			List<string> parts = new List<string>();
			foreach (object arg in args)
			{
				if (arg is string || arg == null)
				{
					parts.Add(arg == null ? "null" : "\"" + arg + "\"");
				}
				else if (arg is IEnumerable)
				{
					List<object> items = new List<object>();
					foreach (object item in (IEnumerable)arg)
					{
						items.Add(item);
					}
					parts.Add("[" + Format(items.ToArray()) + "]");
				}
				else
				{
					parts.Add(arg.ToString());
				}
			}
			return string.Join(", ", parts);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true)
		{
		}
	}
}
