// Stand-in for the Unity engine: Resources, loading assets by path (no assets exist: each load gives a placeholder).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		/// <summary>
		/// The asset at <paramref name="path"/>: a prefab is a placeholder GameObject named after the last segment that carries
		/// the behaviour named like it (a component type gives that component of it); art and other types are blank objects.
		/// The same path and type give the same asset.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			string key = type.FullName + ":" + path;
			Object asset;
			if (sLoaded.TryGetValue(key, out asset) && asset)
			{
				return asset;
			}
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Object) || type == typeof(GameObject))
			{
				asset = Scene.CreatePlaceholder(name);
			}
			else if (typeof(Component).IsAssignableFrom(type))
			{
				asset = Scene.CreatePlaceholder(name).GetComponent(type);
			}
			else
			{
				asset = (Object)Activator.CreateInstance(type, true);
				asset.name = name;
			}
			sLoaded[key] = asset;
			return asset;
		}

		internal static void Clear()
		{
			sLoaded.Clear();
		}
	}
}
