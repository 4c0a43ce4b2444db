// Stand-in for Unity's LayerMask: a bit mask, and the layer names (Unity's built-in ones and the project's).
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        // The project's layers "BgObj" and "UpObj" sit at 8 and 9, the first user layers.
        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            names[8] = "BgObj"; names[9] = "UpObj";
        }

        int mask;

        public int value { get => mask; set => mask = value; }

        public static implicit operator LayerMask(int bits) => new LayerMask { mask = bits };

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
    }
}
