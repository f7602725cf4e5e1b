// Stand-in for the Unity engine: Texture and AudioClip, blank art assets that only carry a name.
namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class AudioClip : Object
	{
	}
}
