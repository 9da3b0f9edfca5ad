using UnityEngine;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// Base of the managers. Instance answers the one live T (or subclass of T) in the loaded scenes,
    /// looked up when asked, so subclasses keep their own Awake. It answers null when there is none or
    /// while it is being destroyed, and it never creates an object or keeps one alive.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T Instance
        {
            get { return (T)FindObjectOfType(typeof(T), true); }
        }
    }
}
