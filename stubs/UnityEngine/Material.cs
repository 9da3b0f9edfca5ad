// Stand-in for Unity: Material and Shader. A material keeps its shader, colour and the float
// properties the game sets; nothing is drawn. Shader.Find answers a placeholder of that name.
using System.Collections.Generic;

namespace UnityEngine {
    public class Shader : Object {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        /// <summary>The shader of that name (the same placeholder each time it is asked).</summary>
        public static Shader Find(string name) {
            if (!s_shaders.TryGetValue(name, out var shader) || shader == null) s_shaders[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Material : Object {
        [SerializeField] Shader m_shader;
        [SerializeField] Color m_color = Color.white;
        [SerializeField] List<string> m_floatNames = new List<string>();
        [SerializeField] List<float> m_floatValues = new List<float>();

        public Material(Shader shader) { m_shader = shader; }
        /// <summary>A copy of another material: its shader and every property.</summary>
        public Material(Material source) {
            name = source.name;
            m_shader = source.m_shader;
            m_color = source.m_color;
            m_floatNames.AddRange(source.m_floatNames);
            m_floatValues.AddRange(source.m_floatValues);
        }
        Material() { }

        public Shader shader { get { return m_shader; } set { m_shader = value; } }
        /// <summary>The main colour ("_Color"); white until set.</summary>
        public Color color { get { return m_color; } set { m_color = value; } }

        public void SetFloat(string name, float value) {
            int i = m_floatNames.IndexOf(name);
            if (i < 0) { m_floatNames.Add(name); m_floatValues.Add(value); } else m_floatValues[i] = value;
        }
        /// <summary>The value last set, or 0.</summary>
        public float GetFloat(string name) {
            int i = m_floatNames.IndexOf(name);
            return i < 0 ? 0f : m_floatValues[i];
        }
        /// <summary>Activates a pass for GL drawing: there is no drawing, so it only says the pass exists.</summary>
        public bool SetPass(int pass) { return pass == 0; }
    }
}
