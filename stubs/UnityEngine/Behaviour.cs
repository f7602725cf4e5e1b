// Stand-in for the Unity engine: Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		[SerializeField]
		private bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value)
				{
					return;
				}
				mEnabled = value;
				Scene.Refresh(this);
			}
		}
	}
}
