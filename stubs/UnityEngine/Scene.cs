// Stand-in for the Unity engine: the scene behind the API (roots, activity, Awake/OnEnable/OnDisable/OnDestroy,
// deferred Destroy, Instantiate's copy, and the placeholder rule for missing prefabs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Scene
	{
		private const int MaxFillDepth = 4;
		/// <summary>How many slots a prefab's array field gets (children named field0, field1, ...): rows index their first few slots.</summary>
		private const int FillArrayLength = 4;

		private static readonly List<GameObject> sRoots = new List<GameObject>();
		private static readonly List<KeyValuePair<Object, float>> sPendingDestroys = new List<KeyValuePair<Object, float>>();
		private static readonly List<Type> sFilling = new List<Type>();
		private static readonly Dictionary<Type, List<FieldInfo>> sFieldCache = new Dictionary<Type, List<FieldInfo>>();
		private static readonly Dictionary<string, Type> sBehaviourTypes = new Dictionary<string, Type>();

		#region Roots

		internal static void AddRoot(GameObject go)
		{
			sRoots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			sRoots.Remove(go);
		}

		/// <summary>Root objects in the scene (not assets, not destroyed).</summary>
		internal static List<GameObject> LiveRoots()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in sRoots)
			{
				if (!go.mAsset && !go.mDestroyed)
				{
					list.Add(go);
				}
			}
			return list;
		}

		/// <summary>Every object of the scene, parents before children.</summary>
		internal static List<GameObject> LiveObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in LiveRoots())
			{
				Collect(root, list);
			}
			return list;
		}

		private static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.mTransform.mChildren)
			{
				Collect(child.mGameObject, list);
			}
		}

		/// <summary>GameObject.Find: a path from a root if the name has '/', else any active object of that name.</summary>
		internal static GameObject FindActive(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject root in LiveRoots())
				{
					if (root.name != parts[0] || !root.activeSelf)
					{
						continue;
					}
					Transform t = root.mTransform;
					for (int i = 1; i < parts.Length && t != null; i++)
					{
						t = ActiveChild(t, parts[i]);
					}
					if (t != null)
					{
						return t.mGameObject;
					}
				}
				return null;
			}
			foreach (GameObject go in LiveObjects())
			{
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		private static Transform ActiveChild(Transform parent, string name)
		{
			foreach (Transform child in parent.mChildren)
			{
				if (child.mGameObject.name == name && child.mGameObject.activeSelf)
				{
					return child;
				}
			}
			return null;
		}

		internal static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					return go;
				}
				foreach (Component component in go.mComponents)
				{
					if (type.IsInstanceOfType(component))
					{
						return component;
					}
				}
			}
			return null;
		}

		#endregion

		#region Lifecycle

		internal static Component CreateComponent(GameObject go, Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.mGameObject = go;
			go.mComponents.Add(component);
			return component;
		}

		/// <summary>Brings the object's subtree in line with its activity: Awake, OnEnable, OnDisable.</summary>
		internal static void Refresh(GameObject go)
		{
			foreach (Component component in go.mComponents.ToArray())
			{
				Refresh(component);
			}
			foreach (Transform child in go.mTransform.mChildren.ToArray())
			{
				Refresh(child.mGameObject);
			}
		}

		internal static void Refresh(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour == null || behaviour.mDestroyed)
			{
				return;
			}
			GameObject go = behaviour.mGameObject;
			bool active = go.isLive && go.activeInHierarchy;
			if (active && !behaviour.mAwoken)
			{
				behaviour.mAwoken = true;
				Messages.CallLifecycle(behaviour, "Awake");
			}
			bool enable = active && behaviour.enabled && !behaviour.mDestroyed;
			if (enable && !behaviour.mEnabledCalled)
			{
				behaviour.mEnabledCalled = true;
				Messages.CallLifecycle(behaviour, "OnEnable");
			}
			else if (!enable && behaviour.mEnabledCalled)
			{
				behaviour.mEnabledCalled = false;
				Messages.CallLifecycle(behaviour, "OnDisable");
			}
			if (!active)
			{
				Coroutine.StopAll(behaviour);
			}
		}

		internal static void DestroyLater(Object obj, float delay)
		{
			if ((object)obj == null)
			{
				return;
			}
			sPendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		/// <summary>End of frame: destroys what Destroy asked for and is due.</summary>
		internal static void DestroyPending()
		{
			foreach (KeyValuePair<Object, float> pending in sPendingDestroys.ToArray())
			{
				if (Time.time >= pending.Value - 1e-4f)
				{
					sPendingDestroys.Remove(pending);
					DestroyNow(pending.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.mDestroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				Transform parent = go.mTransform.mParent;
				if (parent != null)
				{
					parent.mChildren.Remove(go.mTransform);
				}
				else
				{
					sRoots.Remove(go);
				}
				DestroyTree(go);
			}
			else if (component is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
			}
			else if (component != null)
			{
				Disable(component);
				Finish(component);
				component.mGameObject.mComponents.Remove(component);
			}
			else
			{
				obj.mDestroyed = true;
			}
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Component component in go.mComponents.ToArray())
			{
				Disable(component);
			}
			foreach (Transform child in go.mTransform.mChildren.ToArray())
			{
				DestroyTree(child.mGameObject);
			}
			foreach (Component component in go.mComponents.ToArray())
			{
				Finish(component);
			}
			go.mDestroyed = true;
		}

		private static void Disable(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && behaviour.mEnabledCalled)
			{
				behaviour.mEnabledCalled = false;
				Messages.CallLifecycle(behaviour, "OnDisable");
			}
		}

		private static void Finish(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				Coroutine.StopAll(behaviour);
				InvokeTimer.Cancel(behaviour, null);
				if (behaviour.mAwoken)
				{
					Messages.CallLifecycle(behaviour, "OnDestroy");
				}
			}
			component.mDestroyed = true;
		}

		/// <summary>Destroys every object (assets too) and forgets pending destroys. Objects that an OnDestroy makes
		/// meanwhile (a manager's hidden object made again) go too.</summary>
		internal static void Clear()
		{
			while (sRoots.Count > 0)
			{
				foreach (GameObject go in sRoots.ToArray())
				{
					DestroyNow(go);
				}
			}
			sPendingDestroys.Clear();
			sFilling.Clear();
		}

		#endregion

		#region Placeholders and field fill

		internal static Transform CreateChild(Transform parent, string name)
		{
			GameObject child = new GameObject(name);
			child.mPlaceholder = parent.mGameObject.mPlaceholder;
			child.mTransform.SetParent(parent, false);
			return child.mTransform;
		}

		/// <summary>The fields Unity would serialize: public ones and [SerializeField] ones, from the type and its bases.</summary>
		internal static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> fields;
			if (sFieldCache.TryGetValue(type, out fields))
			{
				return fields;
			}
			fields = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
					{
						continue;
					}
					if (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
					{
						fields.Add(field);
					}
				}
			}
			sFieldCache[type] = fields;
			return fields;
		}

		private static bool IsEngineAssembly(Assembly assembly)
		{
			return assembly == typeof(Object).Assembly || assembly.GetName().Name == "NGUI";
		}

		private static bool IsFillable(Type type)
		{
			return type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);
		}

		/// <summary>On AddComponent: inspector fields of the game's classes that are still null get a child named after the field,
		/// array fields FillArrayLength children named after the field and the index.</summary>
		internal static void FillFields(Component component)
		{
			// Unity's AddComponent leaves unassigned object fields null and makes no children;
			// this stub fills null serialized fields of the game's own classes with children or
			// their components, nesting at most MaxFillDepth components deep.
			if (sFilling.Count >= MaxFillDepth)
			{
				return;
			}
			sFilling.Add(component.GetType());
			try
			{
				foreach (FieldInfo field in SerializedFields(component.GetType()))
				{
					if (IsEngineAssembly(field.DeclaringType.Assembly) || field.GetValue(component) != null)
					{
						continue;
					}
					Type type = field.FieldType;
					if (type.IsArray && IsFillable(type.GetElementType()))
					{
						Array slots = Array.CreateInstance(type.GetElementType(), FillArrayLength);
						for (int i = 0; i < slots.Length; i++)
						{
							slots.SetValue(FieldChild(component.mGameObject, field.Name + i, type.GetElementType()), i);
						}
						field.SetValue(component, slots);
					}
					else if (IsFillable(type) && !sFilling.Contains(type))
					{
						field.SetValue(component, FieldChild(component.mGameObject, field.Name, type));
					}
				}
			}
			finally
			{
				sFilling.RemoveAt(sFilling.Count - 1);
			}
		}

		private static object FieldChild(GameObject go, string name, Type type)
		{
			Transform child = go.mTransform.Find(name) ?? CreateChild(go.mTransform, name);
			if (type == typeof(GameObject))
			{
				return child.mGameObject;
			}
			return child.mGameObject.GetComponent(type) ?? child.mGameObject.AddComponent(type);
		}

		/// <summary>The MonoBehaviour class that stands for an asset named <paramref name="name"/>: X, else UIX, else XController for XModule or XWindow, else XController (a screen prefab of its module).</summary>
		internal static Type BehaviourTypeFor(string name)
		{
			Type type;
			if (sBehaviourTypes.TryGetValue(name, out type))
			{
				return type;
			}
			type = FindBehaviourType(name) ?? FindBehaviourType("UI" + name);
			foreach (string suffix in new[] { "Module", "Window", "" })
			{
				if (type == null && name.EndsWith(suffix))
				{
					type = FindBehaviourType(name.Substring(0, name.Length - suffix.Length) + "Controller");
				}
			}
			sBehaviourTypes[name] = type;
			return type;
		}

		private static Type FindBehaviourType(string name)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type type in types)
				{
					if (type != null && type.Name == name && !type.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(type))
					{
						return type;
					}
				}
			}
			return null;
		}

		/// <summary>A blank placeholder asset named <paramref name="name"/>, carrying the behaviour named like it.</summary>
		internal static GameObject CreatePlaceholder(string name)
		{
			// Unity's Resources.Load gives null for a path with no asset; here every path gets
			// this placeholder, kept out of the scene's roots by mAsset and carrying the behaviour
			// BehaviourTypeFor picks, if any.
			GameObject go = new GameObject(name);
			go.mAsset = true;
			go.mPlaceholder = true;
			Type type = BehaviourTypeFor(name);
			if (type != null)
			{
				go.AddComponent(type);
			}
			return go;
		}

		#endregion

		#region Instantiate

		internal static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			Component component = original as Component;
			if (go == null && component == null)
			{
				// Unity's Instantiate copies the serialized fields of such an object; this stub
				// makes a fresh instance with default values and copies only the name.
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(go ?? component.mGameObject, null, map);
			root.name = root.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					foreach (FieldInfo field in SerializedFields(pair.Key.GetType()))
					{
						if (IsSerializable(field.FieldType))
						{
							field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), map, 0));
						}
					}
				}
			}
			Refresh(root);
			return go != null ? root : map[component];
		}

		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			if (parent != null)
			{
				go.mTransform.SetParent(parent, false);
			}
			go.mActiveSelf = source.mActiveSelf;
			go.mPlaceholder = source.mPlaceholder;
			go.layer = source.layer;
			go.mTransform.localPosition = source.mTransform.localPosition;
			go.mTransform.localRotation = source.mTransform.localRotation;
			go.mTransform.localScale = source.mTransform.localScale;
			map[source] = go;
			map[source.mTransform] = go.mTransform;
			foreach (Component component in source.mComponents)
			{
				if (!(component is Transform))
				{
					map[component] = CreateComponent(go, component.GetType());
				}
			}
			foreach (Transform child in source.mTransform.mChildren)
			{
				CopyTree(child.mGameObject, go.mTransform, map);
			}
			return go;
		}

		/// <summary>Unity's rule for what a field may hold to be copied: primitives, strings, enums, engine objects and
		/// values, [Serializable] classes of the game, and arrays/lists of those. Other fields keep the new object's own value.</summary>
		private static bool IsSerializable(Type type)
		{
			if (type.IsArray)
			{
				return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializableElement(type.GetGenericArguments()[0]);
			}
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
			{
				return true;
			}
			if (type.IsValueType && type.Assembly == typeof(Object).Assembly)
			{
				return true;
			}
			return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !type.IsGenericType
				&& !typeof(Delegate).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly;
		}

		private static bool IsSerializableElement(Type type)
		{
			return !type.IsArray && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(type);
		}

		/// <summary>The copy Instantiate gives a field value: objects of the copied tree become their copies, arrays, lists
		/// and [Serializable] class values are copied in turn.</summary>
		private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null array, list or [Serializable] class field stays null in the copy; Unity's
			// serializer gives an empty array or list, or a new instance of the class, instead.
			if (value == null)
			{
				return null;
			}
			Object obj = value as Object;
			if ((object)obj != null)
			{
				Object copy;
				return map.TryGetValue(obj, out copy) ? copy : obj;
			}
			Type type = value.GetType();
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(CopyValue(copy.GetValue(i), map, depth), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					copy.Add(CopyValue(item, map, depth));
				}
				return copy;
			}
			if (type.IsClass && type != typeof(string))
			{
				if (depth >= 10)
				{
					return null;
				}
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true)
					: RuntimeHelpers.GetUninitializedObject(type);
				foreach (FieldInfo field in SerializedFields(type))
				{
					if (IsSerializable(field.FieldType))
					{
						field.SetValue(copy, CopyValue(field.GetValue(value), map, depth + 1));
					}
				}
				return copy;
			}
			return value;
		}

		#endregion
	}
}
