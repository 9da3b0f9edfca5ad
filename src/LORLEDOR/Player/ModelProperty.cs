/*
 * An observable value. Setting Value to something not equal to the current value stores it and
 * notifies OnValueChanged with the new and old values. The typed subclasses exist so Unity can
 * serialize concrete types and give each a default starting value. Model finds these fields by
 * name and subscribes to them.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR.Player
{
    [System.Serializable]
    public class ModelProperty<T>
    {
        public delegate void ValueChangedCallback(T newValue, T oldValue);
        public delegate void ValueChangedCallbackParameter(T newValue, T oldValue, object parameter);

        public ValueChangedCallback OnValueChanged;
        public ValueChangedCallbackParameter OnValueChangedParameter;

        public T Value
        {
            get { return m_value; }

            set
            {
                // Equality uses object.Equals, so assigning an equal value, including null to
                // null, raises no notification.
                if (!Equals(m_value, value))
                {
                    T oldValue = m_value;
                    m_value = value;
                    // The setter always passes null, which routes notification to OnValueChanged
                    // only.
                    ValueChanged(m_value, oldValue, null);
                }
            }
        }

        [SerializeField]
        protected T m_value;

        protected void ValueChanged(T newValue, T oldValue,object parameter)
        {
            // Exactly one event fires per call: the no-parameter one when parameter is null,
            // otherwise the parameter one. Nothing fires if the chosen delegate has no
            // subscribers.
            if(parameter == null&&OnValueChanged!=null)
            {
                OnValueChanged(newValue, oldValue);
            }
            else if(parameter!=null&& OnValueChangedParameter != null)
            {
                OnValueChangedParameter(newValue, oldValue,parameter);
            }
        }

        public override string ToString()
        {
            // A null value prints as "null" instead of throwing.
            return Value != null ? Value.ToString() : "null";
        }
    }

    [System.Serializable]
    public class BoolProperty : ModelProperty<bool>
    {
        /// <summary>
        /// The parameterless constructors give serialization a default starting value. Here that is
        /// false, 0, 0f, an empty string or the zero vector.
        /// </summary>
        public BoolProperty() : this(false) { }

        public BoolProperty(bool value)
        {
            m_value = value;
        }
    }

    [System.Serializable]
    public class IntProperty : ModelProperty<int>
    {
        public IntProperty() : this(0) { }

        public IntProperty(int value)
        {
            m_value = value;
        }
    }

    [System.Serializable]
    public class FloatProperty : ModelProperty<float>
    {
        public FloatProperty() : this(0f) { }

        public FloatProperty(float value)
        {
            m_value = value;
        }
    }

    [System.Serializable]
    public class StringProperty : ModelProperty<string>
    {
        public StringProperty() : this(string.Empty) { }

        public StringProperty(string value)
        {
            m_value = value;
        }
    }

    [System.Serializable]
    public class Vector3Property : ModelProperty<Vector3>
    {
        public Vector3Property() : this(Vector3.zero) { }

        public Vector3Property(Vector3 value)
        {
            m_value = value;
        }
    }
}
