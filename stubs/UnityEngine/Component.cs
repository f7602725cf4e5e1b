// Stand-in for the Unity engine: Component, a part attached to a GameObject.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;
		internal bool mAwoken;
		internal bool mStarted;
		internal bool mEnabledCalled;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.mTransform; } }

		public override string name
		{
			get { return mGameObject.name; }
			set { mGameObject.name = value; }
		}

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { mGameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { mGameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { mGameObject.BroadcastMessage(methodName, parameter, options); }
	}
}
