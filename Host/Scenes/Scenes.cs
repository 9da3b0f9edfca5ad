// The scene builders: each creates the objects that the game's scene of that name would hold and sets
// their serialized fields, as Unity loads them. The order is the build order (build index).
using UnityEngine;

namespace Host {
    public static partial class Scenes {
        static bool s_registered;

        public static void RegisterAll() {
            if (s_registered) return;
            s_registered = true;
        }
    }
}
