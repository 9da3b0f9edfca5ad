// Stand-in for Unity's animator controller asset and its animation clips, as data that the Host
// declares and the Animator plays (Animator.cs). A controller (RuntimeAnimatorController) holds, per
// layer, its parameters' defaults, its states (the first one is the layer's default) with their state machine behaviours, the
// transitions between them (from a state, or from Any State when `from` is null) on conditions over
// the animator's parameters and at exit time, and each state's clip. A clip (AnimationClip) has a
// length, may loop, and holds its events (the method that Unity's animation event calls on the
// animator's object, by SendMessage) and the values it sets while it plays: an animator bool
// parameter, or "Child/enabled" for the first collider or behaviour on a child. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
    public class RuntimeAnimatorController : Object {
        internal readonly List<List<AnimatorState>> m_layers = new List<List<AnimatorState>>();
        internal readonly List<List<AnimatorTransition>> m_anyState = new List<List<AnimatorTransition>>();
        internal readonly Dictionary<string, int> m_intDefaults = new Dictionary<string, int>();

        public RuntimeAnimatorController(string name) { this.name = name; }

        /// <summary>The value that an int parameter has until the code sets it (otherwise 0).</summary>
        public void AddParameter(string name, int defaultInt) { m_intDefaults[name] = defaultInt; }

        /// <summary>Adds a state with its clip to a layer; the first state of a layer is its default.</summary>
        public AnimatorState AddState(string name, AnimationClip clip, int layer = 0) {
            while (m_layers.Count <= layer) { m_layers.Add(new List<AnimatorState>()); m_anyState.Add(new List<AnimatorTransition>()); }
            var state = new AnimatorState { name = name, motion = clip };
            m_layers[layer].Add(state);
            return state;
        }

        /// <summary>A transition from the state `from` (from Any State when null) to the state `to`, checked in the order added.</summary>
        public AnimatorTransition AddTransition(string from, string to, int layer = 0) {
            var transition = new AnimatorTransition { destination = Find(to, layer) };
            (from == null ? m_anyState[layer] : Find(from, layer).transitions).Add(transition);
            return transition;
        }

        internal AnimatorState Find(string name, int layer) {
            return m_layers[layer].Find(s => s.name == name);
        }
    }

    public sealed class AnimatorState {
        public string name;
        public AnimationClip motion;
        internal readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        internal readonly List<AnimatorTransition> transitions = new List<AnimatorTransition>();

        public T AddStateMachineBehaviour<T>() where T : StateMachineBehaviour {
            T behaviour = ScriptableObject.CreateInstance<T>();
            behaviours.Add(behaviour);
            return behaviour;
        }
    }

    public sealed class AnimatorTransition {
        internal AnimatorState destination;
        internal float exitTime = -1f;
        internal enum Mode { If, IfNot, Equal }
        internal readonly List<(string parameter, Mode mode, int value)> conditions = new List<(string, Mode, int)>();

        /// <summary>The bool or trigger is set (a trigger is consumed by the transition that it fires).</summary>
        public AnimatorTransition If(string parameter) { conditions.Add((parameter, Mode.If, 0)); return this; }
        public AnimatorTransition IfNot(string parameter) { conditions.Add((parameter, Mode.IfNot, 0)); return this; }
        /// <summary>The int parameter equals the value.</summary>
        public AnimatorTransition Equal(string parameter, int value) { conditions.Add((parameter, Mode.Equal, value)); return this; }
        /// <summary>The state's clip has played to this normalized time (1: its end).</summary>
        public AnimatorTransition ExitTime(float normalizedTime = 1f) { exitTime = normalizedTime; return this; }
    }

    public sealed class AnimationClip : Object {
        public readonly float length;
        public readonly bool isLooping;
        internal readonly List<(float time, string function, object parameter, string property, bool value)> keys = new List<(float, string, object, string, bool)>();

        public AnimationClip(string name, float length, bool loop = false) {
            this.name = name;
            this.length = length;
            isLooping = loop;
        }

        /// <summary>An animation event: at `time` (seconds), the method `function` on the animator's object.</summary>
        public AnimationClip Event(float time, string function, object parameter = null) {
            keys.Add((time, function, parameter, null, false));
            return this;
        }

        /// <summary>From `time` on, while the clip plays, an animator bool or "Child/enabled" has this value;
        /// when its state ends, what the clip set goes back to false.</summary>
        public AnimationClip Set(float time, string property, bool value = true) {
            keys.Add((time, null, null, property, value));
            return this;
        }
    }
}
