// Stand-in for Unity: QualitySettings and ColorSpace. The colour space is a project setting; this
// project is taken as Linear (the Host may change it).
namespace UnityEngine {
    public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }

    public static class QualitySettings {
        public static ColorSpace activeColorSpace { get; set; } = ColorSpace.Linear;
    }
}
