// Stand-in for Unity's LayerMask: a bit mask of layers that converts to and from int, plus the
// layer name table (Unity's built-in layers, then the game's layers from 8 up in alphabetical order).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        static readonly string[] layerNames = BuildLayerNames();

        int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        static string[] BuildLayerNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            string[] game = { "Breakable", "Character", "FashionItem", "Ground", "Hair", "HandheldItem", "Projectile", "Waste" };
            for (int i = 0; i < game.Length; i++)
            {
                names[8 + i] = game[i];
            }
            return names;
        }

        public static implicit operator int(LayerMask mask) { return mask.mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.mask = intVal; return m; }

        // Layer index for the name, or -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            if (layerName == null)
            {
                return -1;
            }
            for (int i = 0; i < layerNames.Length; i++)
            {
                if (layerNames[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        // Name of the layer, or an empty string for unnamed or out-of-range layers.
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= layerNames.Length || layerNames[layer] == null)
            {
                return "";
            }
            return layerNames[layer];
        }
    }
}
