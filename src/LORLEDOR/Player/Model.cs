/*
 * Base class that lets other code observe value changes on ModelProperty fields declared in a
 * subclass. Each typed overload forwards to one of two generic methods, which find the named
 * private or protected field by reflection and add the callback to its no-parameter or parameter
 * event. Fields must be non-public instance fields holding an already-created ModelProperty of the
 * matching type, or the call only logs an error.
 */
using UnityEngine;


namespace Multiverse.LORLEDOR.Player
{
    public abstract class Model : MonoBehaviour
    {
        /// <summary>
        /// The typed overloads let callers pass a method group without naming T. They simply pick
        /// the generic overload for that type.
        /// </summary>
        public void ObserveModelBoolProperty(string fieldName, ModelProperty<bool>.ValueChangedCallback callback)
        {
            ObserveModelProperty(fieldName, callback);
        }

        public void ObserveModelBoolProperty(string fieldName, ModelProperty<bool>.ValueChangedCallbackParameter callback)
        {
            ObserveModelProperty(fieldName, callback);
        }

        public void ObserveModelIntProperty(string fieldName, ModelProperty<int>.ValueChangedCallback callback)
        {
            ObserveModelProperty(fieldName, callback);
        }

        public void ObserveModelIntProperty(string fieldName, ModelProperty<int>.ValueChangedCallbackParameter callback)
        {
            ObserveModelProperty(fieldName, callback);
        }

        public void ObserveModelFloatProperty(string fieldName, ModelProperty<float>.ValueChangedCallback callback)
        {
            ObserveModelProperty(fieldName, callback);
        }

        public void ObserveModelFloatProperty(string fieldName, ModelProperty<float>.ValueChangedCallbackParameter callback)
        {
            ObserveModelProperty(fieldName, callback);
        }

        public void ObserveModelStringProperty(string fieldName, ModelProperty<string>.ValueChangedCallback callback)
        {
            ObserveModelProperty(fieldName, callback);
        }

        public void ObserveModelStringProperty(string fieldName, ModelProperty<string>.ValueChangedCallbackParameter callback)
        {
            ObserveModelProperty(fieldName, callback);
        }

        public void ObserveModelVector3Property(string fieldName, ModelProperty<Vector3>.ValueChangedCallback callback)
        {
            ObserveModelProperty(fieldName, callback);
        }

        public void ObserveModelVector3Property(string fieldName, ModelProperty<Vector3>.ValueChangedCallbackParameter callback)
        {
            ObserveModelProperty(fieldName, callback);
        }

        /// <summary>
        /// Callbacks are added with +=, so calling this twice with the same callback makes it run
        /// twice. Nothing here removes callbacks.
        /// </summary>
        public void ObserveModelProperty<T>(string fieldName, ModelProperty<T>.ValueChangedCallback callback)
        {
            ModelProperty<T> property = FindPropertyInHierarchy<T>(fieldName);

            // Null means either no field was found by that name or the field holds no instance
            // yet.
            if (property == null)
            {
                Debug.LogError("Failed to cast the field info value into a bindable property");
                return;
            }

            // This callback fires from the Value setter, which always dispatches with a null
            // parameter.
            property.OnValueChanged += callback;
        }

        /// <summary>
        /// 添加带参数带观察者
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fieldName"></param>
        /// <param name="callback"></param>
        public void ObserveModelProperty<T>(string fieldName, ModelProperty<T>.ValueChangedCallbackParameter callback)
        {
            ModelProperty<T> property = FindPropertyInHierarchy<T>(fieldName);

            if (property == null)
            {
                Debug.LogError("Failed to cast the field info value into a bindable property");
                return;
            }

            // Fires only when ValueChanged is called with a non-null parameter, which the Value
            // setter never does.
            property.OnValueChangedParameter += callback;
        }

        /// <summary>
        ///在本身以及父层寻找指定类型的项
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private ModelProperty<T> FindPropertyInHierarchy<T>(string fieldName)
        {
            System.Type modelType = GetType();

            System.Type searchType = modelType;
            System.Reflection.FieldInfo field = null;

            // Reflection with these flags does not return private fields declared on base classes,
            // so the search climbs one base type at a time. It stops before Model itself.
            while (searchType != typeof(Model))
            {
                // Only non-public fields are searched, so a public field of that name is not found
                // and produces the error below.
                field = searchType.GetField(fieldName,
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

                if (field != null)
                {
                    break;
                }

                searchType = searchType.BaseType;
            }

            if (field == null)
            {
                Debug.LogError("Could not find field " + fieldName + " in the model hierarchy of class " + modelType + ". " +
                    "Make sure that the field is declared as private/protected.");
                return null;
            }

            object property = field.GetValue(this);

            // If the field exists but holds a property of another type, this explicit cast throws
            // rather than returning null.
            return (ModelProperty<T>)(property);
        }
    }
}
