// Stand-in for Unity: GUIUtility. There is no immediate-mode GUI, so no control ever holds the mouse:
// hotControl stays 0 unless something sets it.
namespace UnityEngine {
    public static class GUIUtility {
        public static int hotControl { get; set; }
    }
}
