/*
 * Base for stack-managed panels. Subclasses return fixed names such as "OptionUI", the same
 * strings passed to PushUIPanel, and override the empty enter, pause, resume and exit hooks.
 * UIDictionary is a serialisable string-to-GameObject map.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class UIBase : MonoBehaviour {
        public virtual string Name { get; set; }

        public virtual void DoOnEntering(object obj = null) { }

        public virtual void DoOnPausing() { }

        public virtual void DoOnResuming() { }

        public virtual void DoOnExiting() { }
    }

    [System.Serializable]
    public class UIDictionary : SerializableDictionary<string, GameObject> {

    }
}
