// Stand-in for the Unity engine: LayerMask.NameToLayer, Unity's built-in layers, then the project's own in the order first named.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly Dictionary<string, int> sLayers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};

		public static int NameToLayer(string layerName)
		{
			int layer;
			if (!sLayers.TryGetValue(layerName, out layer))
			{
				layer = 8 + sLayers.Count - 5;
				if (layer > 31)
				{
					return -1;
				}
				sLayers[layerName] = layer;
			}
			return layer;
		}
	}
}
