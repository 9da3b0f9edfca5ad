// Stand-in for BehaviorDesigner (BehaviorDesigner.Runtime): the shared variables. A SharedVariable
// holds one value; the Behavior component keeps its variables by Name, and a task's shared field
// that is linked to one of them (Behavior.Bind) reads and writes that same object. Field
// initializers such as `SharedFloat speed = 10;` use the implicit conversions from values.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime {
    public abstract class SharedVariable {
        string mName;
        bool mIsShared;

        public string Name { get { return mName; } set { mName = value; } }
        /// <summary>True for a variable of a Behavior's store (tasks link to it by Name).</summary>
        public bool IsShared { get { return mIsShared; } set { mIsShared = value; } }

        public abstract object GetValue();
        public abstract void SetValue(object value);
    }

    public abstract class SharedVariable<T> : SharedVariable {
        protected T mValue;

        public T Value { get { return mValue; } set { mValue = value; } }

        public override object GetValue() { return mValue; }

        /// <summary>Takes a T (or null for a reference type); numbers convert between int and float.</summary>
        public override void SetValue(object value) {
            if (value == null) {
                if (typeof(T).IsValueType) throw new InvalidCastException("Cannot set null on the " + typeof(T).Name + " variable " + Name);
                mValue = default(T);
            } else if (value is T t) {
                mValue = t;
            } else if (value is IConvertible && typeof(T).IsPrimitive) {
                mValue = (T)Convert.ChangeType(value, typeof(T));
            } else {
                throw new InvalidCastException("Cannot set a " + value.GetType().Name + " on the " + typeof(T).Name + " variable " + Name);
            }
        }

        public override string ToString() { return mValue == null ? "null" : mValue.ToString(); }
    }

    public class SharedInt : SharedVariable<int> {
        public static implicit operator SharedInt(int value) { return new SharedInt { mValue = value }; }
    }

    public class SharedFloat : SharedVariable<float> {
        public static implicit operator SharedFloat(float value) { return new SharedFloat { mValue = value }; }
    }

    public class SharedBool : SharedVariable<bool> {
        public static implicit operator SharedBool(bool value) { return new SharedBool { mValue = value }; }
    }

    public class SharedString : SharedVariable<string> {
        public static implicit operator SharedString(string value) { return new SharedString { mValue = value }; }
    }

    public class SharedVector3 : SharedVariable<Vector3> {
        public static implicit operator SharedVector3(Vector3 value) { return new SharedVector3 { mValue = value }; }
    }

    public class SharedGameObject : SharedVariable<GameObject> {
        public static implicit operator SharedGameObject(GameObject value) { return new SharedGameObject { mValue = value }; }
    }

    public class SharedGameObjectList : SharedVariable<List<GameObject>> {
        public SharedGameObjectList() { mValue = new List<GameObject>(); }
        public static implicit operator SharedGameObjectList(List<GameObject> value) { return new SharedGameObjectList { mValue = value }; }
    }
}
