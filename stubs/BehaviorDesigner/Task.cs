// Stand-in for BehaviorDesigner (BehaviorDesigner.Runtime.Tasks): the task base classes (Task,
// Action, Conditional), TaskStatus, and the attributes the tasks carry (TaskDescription,
// TaskCategory, Tooltip). A task is a plain object joined to its Behavior owner by Behavior.Bind:
// then transform, gameObject, Owner, GetComponent, StartCoroutine and its shared fields work.
// Run is one tick of a task as its tree gives it: OnStart when it starts running, OnUpdate, and
// OnEnd once it returns Success or Failure (an exception is logged and counts as Failure); Abort
// stops a running task with OnEnd.
using System;
using System.Collections;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks {
    public enum TaskStatus { Inactive, Failure, Success, Running }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TaskDescriptionAttribute : Attribute {
        public readonly string Description;
        public TaskDescriptionAttribute(string description) { Description = description; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TaskCategoryAttribute : Attribute {
        public readonly string Category;
        public TaskCategoryAttribute(string category) { Category = category; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute {
        public readonly string Tooltip;
        public TooltipAttribute(string tooltip) { Tooltip = tooltip; }
    }

    public abstract class Task {
        [NonSerialized] internal Behavior m_owner;
        [NonSerialized] internal bool m_awoken, m_running;
        /// <summary>What its last tick returned (Inactive until it runs).</summary>
        [NonSerialized] internal TaskStatus m_status;

        /// <summary>The Behavior component that runs this task.</summary>
        public Behavior Owner { get { return m_owner; } }
        protected GameObject gameObject { get { return m_owner != null ? m_owner.gameObject : null; } }
        protected Transform transform { get { return m_owner != null ? m_owner.transform : null; } }

        /// <summary>Once, when the task is first bound to its owner.</summary>
        public virtual void OnAwake() { }
        /// <summary>Each time the task starts running.</summary>
        public virtual void OnStart() { }
        /// <summary>Each tick while running; a task without its own OnUpdate succeeds at once.</summary>
        public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
        /// <summary>When the task stops: it returned Success or Failure, or the behaviour was stopped.</summary>
        public virtual void OnEnd() { }
        /// <summary>Puts the inspector values back (called by an editor's reset, not at run time).</summary>
        public virtual void OnReset() { }
        public virtual void OnDrawGizmos() { }

        internal TaskStatus Run() {
            try {
                if (!m_running) { m_running = true; OnStart(); }
                m_status = OnUpdate();
            } catch (Exception e) {
                Engine.LogException(e is System.Reflection.TargetInvocationException t ? t.InnerException : e);
                m_status = TaskStatus.Failure;
            }
            if (m_status != TaskStatus.Running) Abort();
            return m_status;
        }

        internal virtual void Abort() {
            if (!m_running) return;
            m_running = false;
            try { OnEnd(); } catch (Exception e) { Engine.LogException(e); }
        }

        protected T GetComponent<T>() { return m_owner.GetComponent<T>(); }
        protected Coroutine StartCoroutine(IEnumerator routine) { return m_owner.StartCoroutine(routine); }
        protected static T Instantiate<T>(T original) where T : UnityEngine.Object { return UnityEngine.Object.Instantiate(original); }
        protected static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : UnityEngine.Object {
            return UnityEngine.Object.Instantiate(original, position, rotation);
        }
    }

    public abstract class Action : Task { }
    public abstract class Conditional : Task { }
}
