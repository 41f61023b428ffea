// Stand-in for the Unity engine: layer names and numbers (the built-in layers, then each new name on first use)
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public static int NameToLayer(string layerName)
        {
            int layer = names.IndexOf(layerName);
            if (layer < 0 && !string.IsNullOrEmpty(layerName) && names.Count < 32)
            {
                layer = names.Count;
                names.Add(layerName);
            }
            return layer;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < names.Count ? names[layer] : "";
        }
    }
}
