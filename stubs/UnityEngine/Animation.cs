// Stand-in for the Unity engine: Animation, a clip player (no clips exist, so nothing plays and nothing moves).
namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		/// <summary>False: there is no clip of that name to play.</summary>
		public bool Play(string animation)
		{
			return false;
		}

		public void Stop()
		{
		}
	}
}
