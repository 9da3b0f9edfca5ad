// Stand-in for Unity: GL (immediate-mode drawing). Nothing is drawn: the calls are only accepted.
namespace UnityEngine {
    public static class GL {
        public const int LINES = 1;

        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Color(Color c) { }
    }
}
