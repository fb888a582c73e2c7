// Stands in for the engine's UnityEngine.LayerMask (layer bits; names from a fixed table of the project's layers).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A set of layers as bits; the layer names are the engine's built-ins plus the project's own.</summary>
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            { "player", 8 }, { "enemy", 9 }, { "floor", 10 }, { "wall", 11 }, { "door", 12 }, { "civilian", 13 },
            { "weapon", 14 }, { "pickup", 15 }, { "cartridge", 16 }, { "melee", 17 }, { "destructible", 18 },
            { "3D GUI", 19 }, { "PAUSE", 20 }, { "Score", 21 }, { "GameOver", 22 }
        };

        private int m_Mask;

        /// <summary>The mask bits.</summary>
        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        /// <summary>The mask's bits.</summary>
        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        /// <summary>A mask with the bits.</summary>
        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>The layer index of the name, or -1.</summary>
        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && s_layers.TryGetValue(layerName, out layer) ? layer : -1;
        }

        /// <summary>The name of the layer index, or "".</summary>
        public static string LayerToName(int layer)
        {
            foreach (KeyValuePair<string, int> entry in s_layers)
            {
                if (entry.Value == layer)
                {
                    return entry.Key;
                }
            }
            return "";
        }

        /// <summary>The mask of the named layers (unknown names are skipped).</summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
