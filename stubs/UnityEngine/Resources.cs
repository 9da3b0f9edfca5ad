// Stand-in for Unity: Resources and TextAsset. Text assets are the files under <dataPath>/Resources/;
// prefabs and other assets come from a registry that the Host fills; art that nobody registered is a
// blank placeholder named as asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine {
    public class TextAsset : Object {
        readonly string m_text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_text = text; }
        public string text { get { return m_text; } }
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(m_text); } }
        public override string ToString() { return m_text; }
    }

    public static class Resources {
        static readonly Dictionary<string, Object> s_registry = new Dictionary<string, Object>();
        static readonly string[] s_textExtensions = { ".txt", ".xml", ".json", ".csv", ".bytes", ".html", ".yaml" };

        /// <summary>Registers an asset (a prefab built with Engine.BuildAsset, an atlas...) under its Resources path.</summary>
        public static void Register(string path, Object asset) { s_registry[path] = asset; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance) {
            if (s_registry.TryGetValue(path, out var asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) {
                string file = s_textExtensions.Select(e => Path.Combine(Application.dataPath, "Resources", path + e)).FirstOrDefault(File.Exists);
                if (file != null) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            if (systemTypeInstance == typeof(Object) || typeof(GameObject).IsAssignableFrom(systemTypeInstance)
                || typeof(Component).IsAssignableFrom(systemTypeInstance) || systemTypeInstance.IsAbstract) return null;
            var placeholder = (Object)Engine.CreateInstance(systemTypeInstance);
            placeholder.name = path.Split('/').Last();
            s_registry[path] = placeholder;
            return placeholder;
        }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }
}
