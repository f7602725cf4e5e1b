// Stand-in for the Unity engine: Transform, the parent/children tree and positions of a GameObject.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		private Vector3 mLocalPosition = Vector3.zero;
		private Quaternion mLocalRotation = Quaternion.identity;
		private Vector3 mLocalScale = Vector3.one;

		internal Transform()
		{
		}

		#region Tree

		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == (object)mParent)
			{
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if (mParent != null)
			{
				mParent.mChildren.Remove(this);
			}
			else
			{
				Scene.RemoveRoot(mGameObject);
			}
			mParent = p;
			if (p != null)
			{
				p.mChildren.Add(this);
			}
			else
			{
				Scene.AddRoot(mGameObject);
			}
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = p == null ? Vector3.one : p.lossyScale;
				mLocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			Scene.Refresh(mGameObject);
		}

		public int childCount { get { return mChildren.Count; } }

		public Transform GetChild(int index)
		{
			return mChildren[index];
		}

		/// <summary>Finds a child by path "a/b". On a placeholder the missing children are created.</summary>
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				foreach (Transform child in current.mChildren)
				{
					if (child.mGameObject.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					// Unity's Find returns null for a missing child. Only this stub creates it,
					// and only under a placeholder.
					if (!current.mGameObject.mPlaceholder)
					{
						return null;
					}
					next = Scene.CreateChild(current, part);
				}
				current = next;
			}
			return current;
		}

		public IEnumerator GetEnumerator()
		{
			return mChildren.ToArray().GetEnumerator();
		}

		#endregion

		#region Positions

		public Vector3 localPosition
		{
			get { return mLocalPosition; }
			set { mLocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return mLocalRotation; }
			set { mLocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return mLocalScale; }
			set { mLocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return mLocalRotation.eulerAngles; }
			set { mLocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, position);
			return mParent == null ? p : mParent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = mParent == null ? position : mParent.InverseTransformPoint(position);
			p = Quaternion.Inverse(mLocalRotation) * (p - mLocalPosition);
			return new Vector3(Divide(p.x, mLocalScale.x), Divide(p.y, mLocalScale.y), Divide(p.z, mLocalScale.z));
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		#endregion
	}
}
