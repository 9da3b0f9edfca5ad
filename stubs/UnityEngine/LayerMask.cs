// Stand-in for Unity: LayerMask and the project's layer table. Only the members the game calls; values are computed for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers (0-5) and the project's, as far as the code shows them:
        // 12 is "area" (ObjectManager excludes 1 << 12), 15 and 17 are the pair NPCCollider and Wall
        // (RoleStateHoldGun masks (1 << 15) | (1 << 17) where PlayerController names them; the
        // order between the two is not shown by the code), 19 holds the lobby characters
        // (CharacterManager). The other indexes are free choices.
        static readonly string[] s_names = new string[32];
        static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>();

        static LayerMask() {
            Add(0, "Default"); Add(1, "TransparentFX"); Add(2, "Ignore Raycast"); Add(4, "Water"); Add(5, "UI");
            Add(8, "Player"); Add(9, "NPC"); Add(10, "DestructiveObjects"); Add(11, "Item");
            Add(12, "area"); Add(13, "Weapons"); Add(14, "Door");
            Add(15, "NPCCollider"); Add(17, "Wall"); Add(19, "Character");
        }
        static void Add(int layer, string name) { s_names[layer] = name; s_layers[name] = layer; }

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        // -1 for an unknown name.
        public static int NameToLayer(string layerName) {
            int layer;
            return layerName != null && s_layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
        // "" for an unnamed or out-of-range layer.
    }
}
