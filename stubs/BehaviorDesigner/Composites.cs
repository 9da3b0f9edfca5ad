// Stand-in for BehaviorDesigner (BehaviorDesigner.Runtime.Tasks): the parent tasks that the Host's trees
// are built of. A composite runs its children in order, one tick at a time: a Sequence stops at the
// first that fails and succeeds when all have, a Selector stops at the first that succeeds and fails
// when none has. Conditional aborts (abortType) as in Behavior Designer: while a child runs, Self
// re-evaluates the composite's own conditionals before it, and LowerPriority, set on an earlier
// composite, re-evaluates that composite's conditionals; one whose status has changed since it last
// ran stops the running child (OnEnd), and the run goes back to it.
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime.Tasks {
    public enum AbortType { None, Self, LowerPriority, Both }

    public abstract class ParentTask : Task {
        public List<Task> children = new List<Task>();

        internal override void Abort() {
            foreach (Task child in children) child.Abort();
            base.Abort();
        }
    }

    public abstract class Composite : ParentTask {
        public AbortType abortType;
        [System.NonSerialized] int m_index;

        /// <summary>The status on which the next child runs: Success in a Sequence, Failure in a Selector.</summary>
        protected abstract TaskStatus Next { get; }

        public override void OnStart() {
            m_index = 0;
            foreach (Task child in children) child.m_status = TaskStatus.Inactive;
        }

        public override TaskStatus OnUpdate() {
            if (m_index < children.Count && children[m_index].m_running) {
                int back = Reevaluate();
                if (back >= 0) {
                    children[m_index].Abort();
                    m_index = back;
                }
            }
            for (; m_index < children.Count; m_index++) {
                TaskStatus status = children[m_index].Run();
                if (status != Next) return status;
            }
            return Next;
        }

        /// <summary>The earlier child to go back to, or -1.</summary>
        int Reevaluate() {
            for (int i = 0; i < m_index; i++) {
                if (children[i] is Conditional && Aborts(abortType, AbortType.Self) && Changed(children[i])) return i;
                if (children[i] is Composite c && Aborts(c.abortType, AbortType.LowerPriority) && c.children.Exists(t => t is Conditional && Changed(t))) return i;
            }
            return -1;
        }

        static bool Aborts(AbortType type, AbortType kind) { return type == kind || type == AbortType.Both; }

        static bool Changed(Task conditional) {
            TaskStatus was = conditional.m_status;
            return was != TaskStatus.Inactive && conditional.Run() != was;
        }
    }

    public class Sequence : Composite {
        protected override TaskStatus Next { get { return TaskStatus.Success; } }
    }

    public class Selector : Composite {
        protected override TaskStatus Next { get { return TaskStatus.Failure; } }
    }
}
