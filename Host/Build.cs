// What the scene builders use to make objects the way Unity's scene and prefab files hold them:
// objects with components, serialized fields set by name (private ones too, as the inspector does),
// serializable dictionaries filled as deserialization fills them, and plain UI pieces.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host {
    public static class Build {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>A new object under a parent (or a root), with components added in order.</summary>
        public static GameObject Object(string name, Transform parent = null, params Type[] components) {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>A new object holding one component, which it returns.</summary>
        public static T Object<T>(string name, Transform parent = null) where T : Component {
            return Object(name, parent).AddComponent<T>();
        }

        /// <summary>A prefab asset: built outside every scene, never awake, cloned by Instantiate.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build) {
            return Engine.BuildAsset(() => {
                var go = new GameObject(name);
                build(go);
                return go;
            });
        }

        /// <summary>Sets a serialized field by name, private or inherited, as the inspector does.</summary>
        public static T Set<T>(T target, string field, object value) {
            for (Type t = target.GetType(); t != null; t = t.BaseType) {
                FieldInfo f = t.GetField(field, Fields);
                if (f == null) continue;
                f.SetValue(target, value);
                return target;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Reads a field by name, private or inherited (for show and the tests).</summary>
        public static object Get(object target, string field) {
            for (Type t = target.GetType(); t != null; t = t.BaseType) {
                FieldInfo f = t.GetField(field, Fields);
                if (f != null) return f.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Fills one of the game's serializable dictionaries through its key and value lists, then lets it
        /// rebuild itself, as Unity's deserialization does (so Instantiate copies it too).</summary>
        public static D Dict<D, K, V>(D dict, IEnumerable<KeyValuePair<K, V>> entries) where D : Dictionary<K, V> {
            var keys = (List<K>)Get(dict, "_keys");
            var values = (List<V>)Get(dict, "_values");
            foreach (var e in entries) { keys.Add(e.Key); values.Add(e.Value); }
            ((ISerializationCallbackReceiver)dict).OnAfterDeserialize();
            return dict;
        }

        // ---- UI ----
        /// <summary>A UI object with a RectTransform of the given size, centred in its parent.</summary>
        public static RectTransform Rect(string name, Transform parent, float width = 100, float height = 100) {
            var go = new GameObject(name, typeof(RectTransform));
            var rt = (RectTransform)go.transform;
            if (parent != null) rt.SetParent(parent, false);
            rt.sizeDelta = new Vector2(width, height);
            return rt;
        }

        public static Image Image(string name, Transform parent, string sprite = null, float width = 100, float height = 100) {
            Image image = Rect(name, parent, width, height).gameObject.AddComponent<Image>();
            if (sprite != null) image.sprite = new Sprite(sprite);
            return image;
        }

        public static Text Text(string name, Transform parent, string text = "", float width = 200, float height = 40) {
            Text t = Rect(name, parent, width, height).gameObject.AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>A button whose onClick calls a method of a game component, wired as the inspector wires it.</summary>
        public static Button Button(string name, Transform parent, UnityAction onClick = null, float width = 160, float height = 60) {
            Image image = Image(name, parent, null, width, height);
            Button b = image.gameObject.AddComponent<Button>();
            b.targetGraphic = image;
            if (onClick != null) b.onClick.AddPersistentListener(onClick);
            return b;
        }
    }
}
