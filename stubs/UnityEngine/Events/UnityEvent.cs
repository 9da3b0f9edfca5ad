// Stand-in for Unity: UnityEngine.Events (UnityAction, UnityEventBase, UnityEvent, UnityEvent<T0>).
// An event holds two kinds of listeners:
// - persistent ones, which the inspector wires in a scene or prefab (target object + method name +
//   optional fixed argument). They are serialized, so Instantiate copies them and re-points a target
//   inside the cloned hierarchy at its clone; they are called by reflection, before the runtime ones.
//   The Host adds them with AddPersistentListener, playing the inspector's part.
// - runtime ones (AddListener/RemoveListener/RemoveAllListeners), never serialized.
// Invoke calls a snapshot of the listeners, so a listener may add or remove listeners meanwhile.
// An exception thrown by a listener goes to the caller of Invoke, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public enum PersistentListenerMode { EventDefined = 0, Void = 1, Argument = 2 }

    /// <summary>One inspector-wired listener: a method of a scene or prefab object, found by name.</summary>
    [Serializable]
    public class PersistentCall {
        public Object target;
        public string methodName;
        public PersistentListenerMode mode;
        public object argument;
        [NonSerialized] internal MethodInfo m_method;
    }

    [Serializable]
    public abstract class UnityEventBase {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] readonly List<Delegate> m_calls = new List<Delegate>();

        protected abstract Type[] ArgumentTypes { get; }

        /// <summary>Removes the runtime listeners (the persistent ones stay, as in Unity).</summary>
        public void RemoveAllListeners() { m_calls.Clear(); }

        /// <summary>Plays the inspector's part: wires a method without arguments of a UnityEngine.Object
        /// (e.g. `button.onClick.AddPersistentListener(startUI.StartGame)`).</summary>
        public void AddPersistentListener(UnityAction call) { AddPersistent(call, PersistentListenerMode.Void, null); }
        /// <summary>Plays the inspector's part: wires a one-argument method of a UnityEngine.Object with a
        /// fixed argument (e.g. `button.onClick.AddPersistentListener(ui.MenuBarToggle, true)`).</summary>
        public void AddPersistentListener<TArg>(UnityAction<TArg> call, TArg argument) { AddPersistent(call, PersistentListenerMode.Argument, argument); }

        protected void AddPersistent(Delegate call, PersistentListenerMode mode, object argument) {
            if (call == null) throw new ArgumentNullException(nameof(call));
            if (!(call.Target is Object target) || call.Method.IsStatic || call.Method.Name.Contains("<"))
                throw new ArgumentException("A persistent listener is a named method of a UnityEngine.Object, not " + call.Method.Name);
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = call.Method.Name, mode = mode, argument = argument });
        }

        protected void AddCall(Delegate call) { if (call != null) m_calls.Add(call); }
        protected void RemoveCall(Delegate call) { m_calls.Remove(call); }

        /// <summary>Calls the persistent listeners with the event's arguments, then returns the runtime ones to call.</summary>
        protected Delegate[] InvokePersistent(object[] args) {
            foreach (PersistentCall call in m_PersistentCalls.ToArray()) {
                if (call.target == null || string.IsNullOrEmpty(call.methodName)) continue;
                MethodInfo m = call.m_method ?? (call.m_method = FindMethod(call));
                if (m == null) { Debug.LogError("Missing method " + call.target.GetType().Name + "." + call.methodName + " for a persistent listener"); continue; }
                object[] callArgs = call.mode == PersistentListenerMode.Void ? null
                    : call.mode == PersistentListenerMode.Argument ? new[] { call.argument } : args;
                try { m.Invoke(call.target, callArgs); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            return m_calls.ToArray();
        }

        MethodInfo FindMethod(PersistentCall call) {
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = call.target.GetType(); t != null; t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(F)) {
                    if (m.Name != call.methodName || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    switch (call.mode) {
                        case PersistentListenerMode.Void: if (ps.Length == 0) return m; break;
                        case PersistentListenerMode.Argument:
                            if (ps.Length == 1 && (call.argument == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(call.argument))) return m;
                            break;
                        default:
                            Type[] types = ArgumentTypes;
                            if (ps.Length != types.Length) break;
                            bool ok = true;
                            for (int i = 0; i < ps.Length; i++) ok &= ps[i].ParameterType.IsAssignableFrom(types[i]);
                            if (ok) return m;
                            break;
                    }
                }
            }
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        protected override Type[] ArgumentTypes { get { return Type.EmptyTypes; } }
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() {
            foreach (Delegate d in InvokePersistent(null)) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase {
        protected override Type[] ArgumentTypes { get { return new[] { typeof(T0) }; } }
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        /// <summary>Plays the inspector's part: wires a method that takes the event's argument ("dynamic" listener).</summary>
        public void AddPersistentListener(UnityAction<T0> call) { AddPersistent(call, PersistentListenerMode.EventDefined, null); }
        public void Invoke(T0 arg0) {
            foreach (Delegate d in InvokePersistent(new object[] { arg0 })) ((UnityAction<T0>)d)(arg0);
        }
    }
}
