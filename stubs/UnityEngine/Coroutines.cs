// Stand-in for Unity: coroutines and the yield instructions they wait on, resumed by Engine's frame loop.
using System;
using System.Collections;

namespace UnityEngine {
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly string m_methodName;
        internal bool m_done;
        internal object m_wait;          // what the routine yielded last
        internal int m_yieldFrame;
        internal double m_wakeTime;
        internal Coroutine m_child;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
            m_owner = owner; m_routine = routine; m_methodName = methodName;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction {
        readonly float m_seconds;
        double m_until = -1;
        public WaitForSecondsRealtime(float time) { m_seconds = time; }
        public override bool keepWaiting {
            get {
                if (m_until < 0) m_until = Time.s_realtime + m_seconds;
                if (Time.s_realtime < m_until) return true;
                m_until = -1;
                return false;
            }
        }
    }
    public sealed class WaitUntil : CustomYieldInstruction {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return !m_predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction {
        readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return m_predicate(); } }
    }

    public class AsyncOperation : YieldInstruction {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A handler added after Finish is never called in this stub, unlike Unity, which calls one
        /// that is added after completion at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Finish() { progress = 1f; isDone = true; completed?.Invoke(this); }
    }
}
