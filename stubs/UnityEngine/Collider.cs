// Stand-in for the Unity engine: Collider and BoxCollider, the touch area of a widget (kept, not simulated).
namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField]
		private bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}
	}

	public sealed class BoxCollider : Collider
	{
		[SerializeField]
		private Vector3 mSize = Vector3.one;
		[SerializeField]
		private Vector3 mCenter = Vector3.zero;

		public Vector3 size
		{
			get { return mSize; }
			set { mSize = value; }
		}

		public Vector3 center
		{
			get { return mCenter; }
			set { mCenter = value; }
		}
	}
}
