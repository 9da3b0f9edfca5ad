// Stand-in for Unity: the UnityEngine.Serialization namespace, which Seek.cs imports without using
// anything from it, so it must exist. Nothing else is here.
namespace UnityEngine.Serialization {
    internal static class SerializationNamespace { }
}
