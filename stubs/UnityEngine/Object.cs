// Stand-in for the Unity engine: Object, the base of everything in the scene and of assets.
using System;

namespace UnityEngine
{
	public class Object
	{
		private static int sNextId;

		private readonly int mInstanceId = ++sNextId;
		private string mName = string.Empty;
		internal bool mDestroyed;

		public virtual string name
		{
			get { return mName; }
			set { mName = value; }
		}

		public static void Destroy(Object obj)
		{
			Scene.DestroyLater(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			Scene.DestroyLater(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			Scene.DestroyNow(obj);
		}

		public static Object Instantiate(Object original)
		{
			return Scene.Instantiate(original);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Scene.Instantiate(original);
		}

		/// <summary>There is one scene and no scene loads, so every object already stays.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)Scene.FindObjectOfType(typeof(T));
		}

		// Unity's rule: a destroyed object compares equal to null.
		private static bool IsNull(Object o)
		{
			return (object)o == null || o.mDestroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && (object)o == null)
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return mInstanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}
}
