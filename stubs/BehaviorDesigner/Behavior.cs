// Stand-in for BehaviorDesigner (BehaviorDesigner.Runtime): the Behavior component (BehaviorTree is
// the one put on objects) with its store of shared variables (GetVariable, SetVariable,
// SetVariableValue), EnableBehavior/DisableBehavior and events (SendEvent, RegisterEvent).
// Behaviour-tree assets are not written: the Host gives the component its variables and its tree
// (rootTask), which it ticks once a frame (in its Update) while it runs, from Start (startWhenEnabled)
// or EnableBehavior; a tree that has finished starts again from its root (as with restartWhenComplete).
// DisableBehavior stops it (the running tasks get OnEnd; EnableBehavior starts it afresh), or with
// pause holds it where it is until EnableBehavior resumes it. Bind joins a task to this owner; Tick
// runs one step of a task by hand.
using System;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime {
    public abstract class Behavior : MonoBehaviour {
        /// <summary>Start running at Start (otherwise only on EnableBehavior).</summary>
        public bool startWhenEnabled = true;
        /// <summary>The variable store (copied with the object by Instantiate).</summary>
        public List<SharedVariable> variables = new List<SharedVariable>();
        /// <summary>The tree (copied with the object by Instantiate; its tasks are bound when it first starts).</summary>
        public Task rootTask;

        [NonSerialized] bool m_running, m_paused;
        [NonSerialized] readonly List<Task> m_bound = new List<Task>();
        [NonSerialized] readonly Dictionary<string, List<System.Action>> m_events = new Dictionary<string, List<System.Action>>();

        // ---- variables ----
        public SharedVariable GetVariable(string name) {
            foreach (SharedVariable v in variables) if (v != null && v.Name == name) return v;
            return null;
        }

        /// <summary>Adds the variable under this name, or puts it in place of the one of that name (tasks linked to the old one follow).</summary>
        public void SetVariable(string name, SharedVariable item) {
            if (item == null) return;
            item.Name = name;
            item.IsShared = true;
            int i = variables.FindIndex(v => v != null && v.Name == name);
            if (i >= 0) variables[i] = item; else variables.Add(item);
            foreach (Task t in m_bound) SharedFieldLinker.Link(t, this);
        }

        /// <summary>Sets the value of the variable of that name; a new name gets the Shared type of the value.</summary>
        public void SetVariableValue(string name, object value) {
            SharedVariable v = GetVariable(name);
            if (v != null) { v.SetValue(value); return; }
            v = SharedFieldLinker.ForValue(value);
            if (v == null) {
                Debug.LogWarning("Behavior " + this.name + ": no variable '" + name + "' and no shared type for " + (value == null ? "null" : value.GetType().Name));
                return;
            }
            v.SetValue(value);
            SetVariable(name, v);
        }

        // ---- running ----
        void Start() { if (startWhenEnabled) EnableBehavior(); }

        void Update() {
            if (m_running && !m_paused) rootTask?.Run();
        }

        /// <summary>Starts the tasks (or resumes them after DisableBehavior(true)).</summary>
        public void EnableBehavior() {
            if (m_running) { m_paused = false; return; }
            m_running = true;
            m_paused = false;
            BindAll(rootTask);
        }

        void BindAll(Task task) {
            if (task == null) return;
            if (task.m_owner != this) Bind(task);
            if (task is ParentTask parent) foreach (Task child in parent.children) BindAll(child);
        }

        /// <summary>Stops the tasks (a running task gets OnEnd), or with pause only holds them where they are.</summary>
        public void DisableBehavior(bool pause = false) {
            if (!m_running) return;
            if (pause) { m_paused = true; return; }
            m_running = false;
            m_paused = false;
            rootTask?.Abort();
        }

        /// <summary>Joins a task to this owner: its transform, GetComponent... are this object's, and its
        /// shared fields are linked to the variables of the same name (the field's variable Name, or
        /// else the field's own name); unlinked null ones get an empty variable. OnAwake runs once.</summary>
        public void Bind(Task task) {
            if (task == null) return;
            task.m_owner = this;
            SharedFieldLinker.Link(task, this);
            if (!m_bound.Contains(task)) m_bound.Add(task);
            if (task.m_awoken) return;
            task.m_awoken = true;
            try { task.OnAwake(); } catch (Exception e) { Engine.LogException(e); }
        }

        /// <summary>One step of a task: OnStart if it is not running yet, OnUpdate, and OnEnd when it is done.</summary>
        public TaskStatus Tick(Task task) {
            if (task.m_owner != this) Bind(task);
            return task.Run();
        }

        // ---- events ----
        public void SendEvent(string name) {
            if (!m_events.TryGetValue(name, out var handlers)) return;
            foreach (System.Action h in handlers.ToArray()) {
                try { h(); } catch (Exception e) { Engine.LogException(e); }
            }
        }
        public void RegisterEvent(string name, System.Action handler) {
            if (!m_events.TryGetValue(name, out var handlers)) m_events[name] = handlers = new List<System.Action>();
            handlers.Add(handler);
        }
    }

    public class BehaviorTree : Behavior { }
}
