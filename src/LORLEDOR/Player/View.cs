/*
 * Base for views that read a Model on the same GameObject. Awake finds the Model before calling
 * OnAwake and then ObserveModelProperties, so both hooks can use it.
 */
namespace Multiverse.LORLEDOR.Player
{
    using UnityEngine;

    public abstract class View : MonoBehaviour
    {
        Model m_model;

        protected View() { }

        public Model Model
        {
            get { return m_model; }
        }

        protected virtual void Awake()
        {
            m_model = GetComponent<Model>();

            OnAwake();

            ObserveModelProperties();
        }

        protected virtual void ObserveModelProperties() { }

        protected virtual void OnAwake() { }
    }
}
