// Stand-in for Unity: ScriptableObject, a data asset that is not attached to a GameObject.
using System;

namespace UnityEngine {
    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) {
            var so = (ScriptableObject)Engine.CreateInstance(type);
            Serializer.FillDefaults(so);
            return so;
        }
    }
}
