// Stand-in for Unity: the UnityEngine.Serialization namespace, which Seek.cs imports.
using System;

namespace UnityEngine.Serialization {
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
