// Stand-in for Unity: Animator, AnimatorStateInfo, RuntimeAnimatorController and StateMachineBehaviour.
// There is no controller graph and there are no clips (so no animation events fire). The Animator is
// a store of parameters (bools, ints, floats; a trigger is a bool that SetTrigger sets and that stays
// true, as GetBool reads it, until ResetTrigger, SetBool(false) or the next state change consumes it)
// and a record, per layer, of the state that Play/CrossFade last asked for. As in Unity the change
// takes effect at the animator's update, once a frame after Update (Engine.AfterUpdate): then the
// old state's behaviours get OnStateExit, pending triggers are consumed, and the new state's
// behaviours get OnStateEnter. A state's normalizedTime advances by deltaTime * speed over an
// assumed length of 1 s while the animator is enabled. StateMachineBehaviours are added by the Host
// (as the controller asset would hold them) with AddBehaviour; without a graph, one added with no
// state name is attached to every state.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine {
    public class RuntimeAnimatorController : Object { }

    public abstract class StateMachineBehaviour : ScriptableObject {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo {
        internal string m_name, m_fullPath;
        internal float m_normalizedTime;

        public bool IsName(string name) { return m_name != null && (name == m_name || name == m_fullPath); }
        public int shortNameHash { get { return Animator.StringToHash(m_name ?? ""); } }
        public int fullPathHash { get { return Animator.StringToHash(m_fullPath ?? ""); } }
        public float normalizedTime { get { return m_normalizedTime; } }
        /// <summary>Every state is taken to last 1 s.</summary>
        public float length { get { return Animator.StateLength; } }
    }

    public sealed class Animator : Behaviour {
        internal const float StateLength = 1f;

        sealed class Layer {
            public string state, pending;
            public float time, pendingTime;
            public bool hasPending;
        }

        float m_speed = 1f;
        RuntimeAnimatorController m_controller;
        List<StateMachineBehaviour> m_behaviours = new List<StateMachineBehaviour>();
        List<string> m_behaviourStates = new List<string>();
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

        /// <summary>For the Host: attaches a behaviour to a state (to every state when stateName is null).</summary>
        public void AddBehaviour(StateMachineBehaviour behaviour, string stateName = null) {
            m_behaviours.Add(behaviour);
            m_behaviourStates.Add(stateName);
        }

        // ---- parameters ----
        public bool GetBool(string name) { return m_bools.TryGetValue(name, out bool v) && v; }
        public void SetBool(string name, bool value) {
            m_bools[name] = value;
            if (!value) m_triggers.Remove(name);
        }
        public void SetTrigger(string name) { m_bools[name] = true; m_triggers.Add(name); }
        public void ResetTrigger(string name) { m_bools[name] = false; m_triggers.Remove(name); }
        public int GetInteger(string name) { return m_ints.TryGetValue(name, out int v) ? v : 0; }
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
        /// <summary>Without clips a cross-fade is a cut to the state.</summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) {
            Play(stateName, layer, normalizedTimeOffset);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            return Info(GetLayer(layerIndex), layerIndex < 0 ? 0 : layerIndex);
        }

        static AnimatorStateInfo Info(Layer l, int index) {
            string layerName = index == 0 ? "Base Layer" : "Layer " + index;
            return new AnimatorStateInfo {
                m_name = l.state, m_fullPath = l.state == null ? null : layerName + "." + l.state,
                m_normalizedTime = l.time / StateLength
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
                if (a.m_enabled) a.UpdateStates(Time.deltaTime);
            }
        }

        void UpdateStates(float dt) {
            for (int i = 0; i < m_layers.Count; i++) {
                Layer l = m_layers[i];
                if (l.hasPending) {
                    l.hasPending = false;
                    if (l.state != null) Notify(l.state, Info(l, i), i, (b, info, layer) => b.OnStateExit(this, info, layer));
                    foreach (string t in m_triggers) m_bools[t] = false;
                    m_triggers.Clear();
                    l.state = l.pending;
                    l.time = l.pendingTime * StateLength;
                    Notify(l.state, Info(l, i), i, (b, info, layer) => b.OnStateEnter(this, info, layer));
                    if (m_destroyed || !m_enabled) return;
                } else if (l.state != null) {
                    l.time += dt * m_speed;
                    Notify(l.state, Info(l, i), i, (b, info, layer) => b.OnStateUpdate(this, info, layer));
                }
            }
        }

        void Notify(string state, AnimatorStateInfo info, int layer, Action<StateMachineBehaviour, AnimatorStateInfo, int> call) {
            for (int i = 0; i < m_behaviours.Count; i++) {
                StateMachineBehaviour b = m_behaviours[i];
                string on = i < m_behaviourStates.Count ? m_behaviourStates[i] : null;
                if (b == null || on != null && on != state) continue;
                try { call(b, info, layer); }
                catch (Exception e) { Engine.LogException(e); }
            }
        }
    }
}
