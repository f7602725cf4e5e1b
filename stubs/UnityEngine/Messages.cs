// Stand-in for the Unity engine: calling scripts' methods by name (lifecycle methods and SendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		private const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		private static readonly Dictionary<(Type, string, int), MethodInfo> sCache = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>The most derived method of that name taking <paramref name="parameterCount"/> parameters (any visibility).</summary>
		internal static MethodInfo Find(Type type, string name, int parameterCount)
		{
			(Type, string, int) key = (type, name, parameterCount);
			MethodInfo found;
			lock (sCache)
			{
				if (sCache.TryGetValue(key, out found))
				{
					return found;
				}
			}
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(Flags))
				{
					if (method.Name == name && !method.IsGenericMethodDefinition && method.GetParameters().Length == parameterCount)
					{
						found = method;
						break;
					}
				}
			}
			lock (sCache)
			{
				sCache[key] = found;
			}
			return found;
		}

		internal static object Invoke(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static void CallLifecycle(MonoBehaviour behaviour, string name)
		{
			MethodInfo method = Find(behaviour.GetType(), name, 0);
			if (method != null)
			{
				Invoke(behaviour, method, null);
			}
		}

		/// <summary>SendMessage to one object: every script with a method of that name gets it. True if one did.</summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component component in go.mComponents.ToArray())
			{
				if (!(component is MonoBehaviour) || component.mDestroyed)
				{
					continue;
				}
				MethodInfo withValue = Find(component.GetType(), name, 1);
				MethodInfo without = Find(component.GetType(), name, 0);
				Type parameter = withValue == null ? null : withValue.GetParameters()[0].ParameterType;
				bool fits = parameter != null && (value == null ? !parameter.IsValueType : parameter.IsInstanceOfType(value));
				// A value goes to the method that takes it; no value prefers the method without a parameter.
				if (fits && (value != null || without == null))
				{
					received = true;
					Invoke(component, withValue, new object[] { value });
				}
				else if (without != null)
				{
					received = true;
					Invoke(component, without, null);
				}
			}
			return received;
		}
	}
}
