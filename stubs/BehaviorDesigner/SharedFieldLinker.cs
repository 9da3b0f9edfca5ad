// Stand-in for BehaviorDesigner (the bare BehaviorDesigner namespace, imported by Talk, Summon and
// other tasks, so it must exist): how a task's shared fields are linked to its owner's variables,
// and which Shared type a new variable gets from its value (Behavior.SetVariableValue).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner {
    internal static class SharedFieldLinker {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Each Shared* field of the task takes the owner's variable named as the field's
        /// variable (its Name) or, if that has no Name, as the field; a null field left unlinked gets a new one.</summary>
        internal static void Link(Task task, Behavior owner) {
            for (Type t = task.GetType(); t != null && t != typeof(Task); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(Fields)) {
                    if (!typeof(SharedVariable).IsAssignableFrom(f.FieldType) || f.IsInitOnly) continue;
                    var current = (SharedVariable)f.GetValue(task);
                    string name = !string.IsNullOrEmpty(current?.Name) ? current.Name : f.Name;
                    SharedVariable v = owner.GetVariable(name);
                    if (v != null && f.FieldType.IsInstanceOfType(v)) f.SetValue(task, v);
                    else if (current == null && !f.FieldType.IsAbstract) f.SetValue(task, Activator.CreateInstance(f.FieldType));
                }
            }
        }

        internal static SharedVariable ForValue(object value) {
            switch (value) {
                case int _: return new SharedInt();
                case float _: return new SharedFloat();
                case bool _: return new SharedBool();
                case string _: return new SharedString();
                case Vector3 _: return new SharedVector3();
                case GameObject _: return new SharedGameObject();
                case List<GameObject> _: return new SharedGameObjectList();
                default: return null;
            }
        }
    }
}
