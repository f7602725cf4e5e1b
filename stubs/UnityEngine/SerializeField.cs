// Stand-in for the Unity engine: [SerializeField], marks a private field as inspector data (copied by Instantiate, filled on AddComponent).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
