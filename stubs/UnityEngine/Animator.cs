// Stand-in for Unity: Animator, AnimatorStateInfo and StateMachineBehaviour. The Animator is a store
// of parameters (bools, ints, floats; a trigger is a bool that SetTrigger sets and that stays true, as
// GetBool reads it, until a transition that it fires or SetBool(false) consumes it) and
// plays its controller (AnimatorController.cs: the data that the Host declares for Unity's controller
// asset and clips). Once a frame after Update (Engine.AfterUpdate), while the animator is enabled,
// each layer's state advances by deltaTime * speed; its clip's events and values fall due, then the
// first transition whose conditions hold (Any State's first) leaves the state: the old state's
// behaviours get OnStateExit, what its clip set goes back to false, and the new state starts with
// OnStateEnter and the clip's values and events at time 0. Play asks for a state, which is entered at
// that update. An animator without a controller only records the state that Play asks for and
// consumes the pending triggers when it changes.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine {
    public abstract class StateMachineBehaviour : ScriptableObject {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo {
        internal string m_name, m_fullPath;
        internal float m_normalizedTime, m_length;

        public bool IsName(string name) { return m_name != null && (name == m_name || name == m_fullPath); }
        public float normalizedTime { get { return m_normalizedTime; } }
        /// <summary>The clip's length; a state without a clip is taken to last 1 s.</summary>
        public float length { get { return m_length; } }
    }

    public sealed class Animator : Behaviour {
        sealed class Layer {
            public string state, pending;
            public AnimatorState node;
            public float time, pendingTime;
            public bool hasPending;
            public float Length { get { return node != null && node.motion != null && node.motion.length > 0 ? node.motion.length : 1f; } }
        }

        float m_speed = 1f;
        RuntimeAnimatorController m_controller;
        readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly HashSet<string> m_triggers = new HashSet<string>();
        readonly List<Layer> m_layers = new List<Layer>();

        static bool s_hooked;
        public Animator() {
            if (s_hooked) return;
            s_hooked = true;
            Engine.AfterUpdate += UpdateAll;
        }

        public float speed { get { return m_speed; } set { m_speed = value; } }
        public RuntimeAnimatorController runtimeAnimatorController { get { return m_controller; } set { m_controller = value; } }

        // ---- parameters ----
        public bool GetBool(string name) { return m_bools.TryGetValue(name, out bool v) && v; }
        public void SetBool(string name, bool value) {
            m_bools[name] = value;
            if (!value) m_triggers.Remove(name);
        }
        public void SetTrigger(string name) { m_bools[name] = true; m_triggers.Add(name); }
        public int GetInteger(string name) {
            if (m_ints.TryGetValue(name, out int v)) return v;
            return m_controller != null && m_controller.m_intDefaults.TryGetValue(name, out v) ? v : 0;
        }
        public void SetInteger(string name, int value) { m_ints[name] = value; }
        public float GetFloat(string name) { return m_floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetFloat(string name, float value) { m_floats[name] = value; }

        // ---- states ----
        Layer GetLayer(int index) {
            if (index < 0) index = 0;
            while (m_layers.Count <= index) m_layers.Add(new Layer());
            return m_layers[index];
        }

        /// <summary>Asks for a state; negative infinity keeps the current state running if it is the one asked for.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) {
            Layer l = GetLayer(layer);
            string current = l.hasPending ? l.pending : l.state;
            if (float.IsNegativeInfinity(normalizedTime) && current == stateName) return;
            l.pending = stateName;
            l.pendingTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            l.hasPending = true;
        }

        /// <summary>For the Host's show: the state that a layer plays.</summary>
        public string StateName(int layerIndex) { return GetLayer(layerIndex).state; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            return Info(GetLayer(layerIndex), layerIndex < 0 ? 0 : layerIndex);
        }

        static AnimatorStateInfo Info(Layer l, int index) {
            string layerName = index == 0 ? "Base Layer" : "Layer " + index;
            return new AnimatorStateInfo {
                m_name = l.state, m_fullPath = l.state == null ? null : layerName + "." + l.state,
                m_normalizedTime = l.time / l.Length, m_length = l.Length
            };
        }

        public static int StringToHash(string name) {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name)) {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        // ---- the update ----
        static void UpdateAll() {
            foreach (Object o in Engine.FindAll(typeof(Animator), false)) {
                var a = (Animator)o;
                if (a.m_enabled && a.m_gameObject.activeInHierarchy) a.UpdateStates(Time.deltaTime);
            }
        }

        void UpdateStates(float dt) {
            int count = m_controller != null ? m_controller.m_layers.Count : m_layers.Count;
            for (int i = 0; i < count; i++) {
                Layer l = GetLayer(i);
                if (m_controller == null) {
                    if (!l.hasPending) { if (l.state != null) l.time += dt * m_speed; continue; }
                    l.hasPending = false;
                    foreach (string t in m_triggers) m_bools[t] = false;
                    m_triggers.Clear();
                    l.state = l.pending;
                    l.time = l.pendingTime;
                    continue;
                }
                if (l.hasPending) {
                    l.hasPending = false;
                    AnimatorState asked = m_controller.Find(l.pending, i);
                    if (asked != null) Enter(l, i, asked, l.pendingTime);
                } else if (l.node == null) {
                    Enter(l, i, m_controller.m_layers[i][0], 0f);
                } else {
                    float from = l.time;
                    l.time += dt * m_speed;
                    Clip(l.node.motion, from, l.time);
                    if (!Alive()) return;
                    Notify(l, i, (b, info, layer) => b.OnStateUpdate(this, info, layer));
                    AnimatorTransition next = Next(l, i);
                    if (next != null) {
                        foreach (var c in next.conditions) if (c.mode == AnimatorTransition.Mode.If && m_triggers.Remove(c.parameter)) m_bools[c.parameter] = false;
                        Enter(l, i, next.destination, 0f);
                    }
                }
                if (!Alive()) return;
            }
        }

        bool Alive() { return !m_destroyed && m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; }

        AnimatorTransition Next(Layer l, int index) {
            foreach (AnimatorTransition t in m_controller.m_anyState[index])
                if (t.destination != l.node && Holds(t, l)) return t;
            foreach (AnimatorTransition t in l.node.transitions)
                if (Holds(t, l)) return t;
            return null;
        }

        bool Holds(AnimatorTransition t, Layer l) {
            if (t.exitTime >= 0 && l.time < t.exitTime * l.Length) return false;
            foreach (var c in t.conditions) {
                bool holds = c.mode == AnimatorTransition.Mode.If ? GetBool(c.parameter)
                    : c.mode == AnimatorTransition.Mode.IfNot ? !GetBool(c.parameter) : GetInteger(c.parameter) == c.value;
                if (!holds) return false;
            }
            return true;
        }

        void Enter(Layer l, int index, AnimatorState state, float normalizedTime) {
            if (l.node != null) {
                Notify(l, index, (b, info, layer) => b.OnStateExit(this, info, layer));
                if (l.node.motion != null)
                    foreach (var k in l.node.motion.keys) if (k.property != null) Apply(k.property, false);
            }
            l.node = state;
            l.state = state.name;
            l.time = normalizedTime * l.Length;
            Notify(l, index, (b, info, layer) => b.OnStateEnter(this, info, layer));
            if (Alive()) Clip(state.motion, l.time - 1e-6f, l.time);
        }

        /// <summary>The clip's events and values that fall due after `from` up to `to` (seconds since the state began), in time order.</summary>
        void Clip(AnimationClip clip, float from, float to) {
            if (clip == null) return;
            var due = new List<(float time, int order)>();
            for (int k = 0; k < clip.keys.Count; k++) {
                float t = clip.keys[k].time;
                if (!clip.isLooping || clip.length <= 0) { if (t > from && t <= to) due.Add((t, k)); continue; }
                for (float c = Mathf.Max(0f, Mathf.Floor(from / clip.length) * clip.length); c + t <= to; c += clip.length)
                    if (c + t > from) due.Add((c + t, k));
            }
            due.Sort();
            foreach (var d in due) {
                var key = clip.keys[d.order];
                if (key.property != null) Apply(key.property, key.value);
                else m_gameObject.SendMessage(key.function, key.parameter, SendMessageOptions.RequireReceiver);
                if (!Alive()) return;
            }
        }

        void Apply(string property, bool value) {
            int slash = property.LastIndexOf('/');
            if (slash < 0) { SetBool(property, value); return; }
            Transform child = transform.Find(property.Substring(0, slash));
            if (child == null) return;
            Collider collider = child.GetComponent<Collider>();
            if (collider != null) collider.enabled = value;
            else if (child.GetComponent<Behaviour>() is Behaviour behaviour) behaviour.enabled = value;
        }

        void Notify(Layer l, int index, Action<StateMachineBehaviour, AnimatorStateInfo, int> call) {
            foreach (StateMachineBehaviour b in l.node.behaviours.ToArray()) {
                try { call(b, Info(l, index), index); }
                catch (Exception e) { Engine.LogException(e); }
            }
        }
    }
}
