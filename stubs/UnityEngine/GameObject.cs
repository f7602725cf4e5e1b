// Stand-in for the Unity engine: GameObject, a node of the scene holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal readonly Transform mTransform;
		internal bool mActiveSelf = true;
		/// <summary>Root of an asset (Resources.Load): not in the scene, never updated.</summary>
		internal bool mAsset;
		/// <summary>Stands in for a missing prefab: Transform.Find and GetComponent fill in what is asked for.</summary>
		internal bool mPlaceholder;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			Scene.AddRoot(this);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = mTransform.mParent;
				return mActiveSelf && (parent == null || parent.mGameObject.activeInHierarchy);
			}
		}

		/// <summary>In the scene: not part of an asset and not destroyed.</summary>
		internal bool isLive
		{
			get
			{
				Transform t = mTransform;
				while (t.mParent != null)
				{
					t = t.mParent;
				}
				return !mDestroyed && !t.mGameObject.mAsset;
			}
		}

		public void SetActive(bool value)
		{
			if (mActiveSelf == value)
			{
				return;
			}
			mActiveSelf = value;
			Scene.Refresh(this);
		}

		public static GameObject Find(string name)
		{
			return Scene.FindActive(name);
		}

		#region Components

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform))
			{
				return mTransform;
			}
			Component component = Scene.CreateComponent(this, componentType);
			Scene.FillFields(component);
			Scene.Refresh(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in mComponents)
			{
				if (type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			// A placeholder object adds and returns a missing non-abstract component here, while
			// Unity's GetComponent never adds one and gives null.
			if (mPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				return AddComponent(type);
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component component in mComponents)
			{
				if (component is T)
				{
					list.Add((T)(object)component);
				}
			}
			return list.ToArray();
		}

		/// <summary>On a placeholder that has none, as GetComponent: a T is added to the object itself.</summary>
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			// When this object is inactive, the fallback still returns its own component, while
			// Unity's GetComponentInChildren finds components only on active objects.
			return all.Length > 0 ? all[0] : GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		private void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component component in mComponents)
			{
				if (component is T)
				{
					list.Add((T)(object)component);
				}
			}
			foreach (Transform child in mTransform.mChildren)
			{
				child.mGameObject.CollectInChildren(list, includeInactive);
			}
		}

		#endregion

		#region Messages

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			// The message reaches the scripts even when the object is inactive, while Unity's
			// documentation says that messages are not sent to inactive objects.
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		private bool Broadcast(string methodName, object parameter)
		{
			if (!activeInHierarchy)
			{
				return false;
			}
			bool received = Messages.Send(this, methodName, parameter);
			foreach (Transform child in mTransform.mChildren.ToArray())
			{
				received |= child.mGameObject.Broadcast(methodName, parameter);
			}
			return received;
		}

		#endregion
	}
}
