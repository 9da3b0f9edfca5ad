// Stand-in for Unity: the part of Unity's serialization that Instantiate and new components rely on.
// A clone gets a copy of every serialized field (public or [SerializeField], of a serializable type;
// every field of the stand-in's own classes but those marked [NonSerialized]); references that point
// inside the cloned hierarchy are re-pointed at the clones. Serialized fields are never null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public interface ISerializationCallbackReceiver {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    internal static class Serializer {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly HashSet<Type> s_core = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject) };

        static bool IsBcl(Type t) { return t.Assembly != s_stubs && (t.Assembly == typeof(object).Assembly || t.Namespace != null && t.Namespace.StartsWith("System")); }

        static bool IsSerializableType(Type t, int depth = 0) {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object) || t.IsPointer) return false;
            if (depth == 0 && t.IsArray && t.GetArrayRank() == 1) return IsSerializableType(t.GetElementType(), 1);
            if (depth == 0 && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], 1);
            if (t.IsArray || IsBcl(t)) return false;
            return t.Assembly == s_stubs || t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>The fields that Unity would serialize for an object of this type.</summary>
        static FieldInfo[] SerializedFields(Type type) {
            if (s_fields.TryGetValue(type, out var result)) return result;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && !s_core.Contains(t) && !IsBcl(t); t = t.BaseType) {
                bool stub = t.Assembly == s_stubs;
                foreach (FieldInfo f in t.GetFields(Fields)) {
                    if (f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false) && !stub) continue;
                    if (stub || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType)) list.Add(f);
                }
            }
            return s_fields[type] = list.ToArray();
        }

        /// <summary>Gives every null serialized field of a new object its empty value, as Unity's serializer does.</summary>
        internal static void FillDefaults(object o, int depth = 0) {
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(o.GetType())) {
                if (f.DeclaringType.Assembly == s_stubs || f.GetValue(o) != null) continue;
                object v = EmptyValue(f.FieldType, depth);
                if (v != null) f.SetValue(o, v);
            }
        }

        static object EmptyValue(Type t, int depth) {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsValueType || typeof(Object).IsAssignableFrom(t)) return null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            object o = NewPlain(t);
            FillDefaults(o, depth + 1);
            if (o is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
            return o;
        }

        /// <summary>A serialized plain object. Its finalizer is not run: Unity's Mono ignores an exception
        /// thrown there, where .NET ends the process (MapDataManager's unsubscribes from the Map it was
        /// given in Init, which a serialized copy never was).</summary>
        static object NewPlain(Type t) {
            object o = Engine.CreateInstance(t);
            GC.SuppressFinalize(o);
            return o;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth) {
            if (v == null) return null;
            // Copies by the value's runtime type, so a derived instance in a base-typed field
            // stays derived; Unity's serializer (without SerializeReference) goes by the field's
            // declared type and gives back a base-type object there.
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a) {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object e in list) copy.Add(CopyValue(e, map, depth));
                return copy;
            }
            if (depth > 10 || IsBcl(t)) return t.IsValueType ? v : null;
            if (v is ISerializationCallbackReceiver before) before.OnBeforeSerialize();
            object target = t.IsValueType ? v : NewPlain(t);
            CopyFields(v, ref target, map, depth + 1);
            if (target is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
            return target;
        }

        static void CopyFields(object src, ref object dst, Dictionary<Object, Object> map, int depth) {
            foreach (FieldInfo f in SerializedFields(src.GetType())) {
                object v = f.GetValue(src);
                if (v != null && !(v is string) && !v.GetType().IsValueType && IsBcl(v.GetType()) && !(v is IList)) continue;   // a stand-in's runtime collection: the clone keeps its own
                f.SetValue(dst, CopyValue(v, map, depth));
            }
        }

        internal static void CopySerialized(object src, object dst, Dictionary<Object, Object> map) {
            if (src is ISerializationCallbackReceiver before) before.OnBeforeSerialize();
            CopyFields(src, ref dst, map, 0);
            if (src is Behaviour b) ((Behaviour)dst).m_enabled = b.m_enabled;
            if (dst is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
            var go = new GameObject(src.name, src.m_transform.GetType());
            go.m_activeSelf = src.m_activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            Transform st = src.m_transform, t = go.m_transform;
            map[st] = t;
            if (parent != null) { t.m_parent = parent; parent.m_children.Add(t); go.m_scene = parent.gameObject.m_scene; }
            t.m_localPosition = st.m_localPosition; t.m_localRotation = st.m_localRotation; t.m_localScale = st.m_localScale;
            foreach (Component c in src.m_components)
                if (!(c is Transform) && !c.m_destroyed) map[c] = Engine.AddComponent(go, c.GetType(), false);
            foreach (Transform child in st.m_children) CloneTree(child.gameObject, t, map);
            return go;
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation) {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component)) {
                object copy = Engine.CreateInstance(original.GetType());
                CopySerialized(original, copy, new Dictionary<Object, Object>());
                ((Object)copy).name = original.name + "(Clone)";
                return (Object)copy;
            }
            GameObject srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Engine.BeginDefer();
            try {
                GameObject clone = CloneTree(srcGo, null, map);
                clone.name = srcGo.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) CopySerialized(c, pair.Value, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Transform st && st.GetType() != typeof(Transform)) CopySerialized(st, pair.Value, map);
                Transform t = clone.m_transform, s = srcGo.m_transform;
                if (parent != null) t.SetParent(parent, false);
                if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
                else if (parent == null || worldSpace) { t.position = s.position; t.rotation = s.rotation; }
            } finally {
                Engine.EndDefer();
            }
            return map[original];
        }
    }
}
