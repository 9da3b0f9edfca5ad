// Stand-in for BehaviorDesigner (BehaviorDesigner.Runtime.Tasks): the built-in tasks that the Host's
// trees use besides the game's own. Wait runs for waitTime seconds (Time.time). CompareSharedVariable
// compares a shared variable with a value or another variable (Behavior Designer's Compare Shared and
// Comparison tasks, in one). InvokeMethod calls a method of a component on the owner, found by the
// name of its class or a base class, with up to two parameters (an int passes for an enum), and
// succeeds. HasReceivedEvent succeeds in the frame in which it first finds that its event was sent to
// the owner (SendEvent; however often a conditional abort runs it in that frame), else fails.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks {
    public class Wait : Action {
        public SharedFloat waitTime = 1;
        [NonSerialized] float m_end;

        public override void OnStart() { m_end = Time.time + waitTime.Value; }
        public override TaskStatus OnUpdate() { return Time.time >= m_end ? TaskStatus.Success : TaskStatus.Running; }
    }

    public class CompareSharedVariable : Conditional {
        public enum Operation { LessThan, LessThanOrEqualTo, EqualTo, NotEqualTo, GreaterThanOrEqualTo, GreaterThan }

        public SharedVariable variable;
        public Operation operation;
        public SharedVariable compareTo;

        public override TaskStatus OnUpdate() {
            int c = Comparer.Default.Compare(variable.GetValue(), compareTo.GetValue());
            bool holds = operation == Operation.LessThan ? c < 0 : operation == Operation.LessThanOrEqualTo ? c <= 0
                : operation == Operation.EqualTo ? c == 0 : operation == Operation.NotEqualTo ? c != 0
                : operation == Operation.GreaterThanOrEqualTo ? c >= 0 : c > 0;
            return holds ? TaskStatus.Success : TaskStatus.Failure;
        }
    }

    public class HasReceivedEvent : Conditional {
        public SharedString eventName;
        [NonSerialized] int m_frame;   // the frame in which the event was first seen; -1 once sent, until seen

        public override void OnAwake() { Owner.RegisterEvent(eventName.Value, () => m_frame = -1); }
        public override TaskStatus OnUpdate() {
            if (m_frame < 0) m_frame = Time.frameCount;
            return m_frame == Time.frameCount ? TaskStatus.Success : TaskStatus.Failure;
        }
    }

    public class InvokeMethod : Action {
        public SharedString componentName;
        public SharedString methodName;
        public SharedVariable parameter1, parameter2;

        public override TaskStatus OnUpdate() {
            object[] args = new[] { parameter1, parameter2 }.Where(p => p != null).Select(p => p.GetValue()).ToArray();
            Component component = gameObject.GetComponents<Component>().First(c => Named(c.GetType()));
            MethodInfo method = component.GetType().GetMethods().First(m => m.Name == methodName.Value && m.GetParameters().Length == args.Length);
            ParameterInfo[] parameters = method.GetParameters();
            for (int i = 0; i < args.Length; i++)
                if (parameters[i].ParameterType.IsEnum) args[i] = Enum.ToObject(parameters[i].ParameterType, args[i]);
            method.Invoke(component, args);
            return TaskStatus.Success;
        }

        bool Named(Type type) {
            for (; type != null; type = type.BaseType) if (type.Name == componentName.Value) return true;
            return false;
        }
    }
}
