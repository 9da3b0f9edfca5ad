/*
 * Singleton that spawns a copy of a popup prefab under a given parent and sets the copy's Text
 * label. The copy is destroyed after a delay of five seconds by default.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR.Map
{
    public class PopupWindowController : MonoSingleton<PopupWindowController>
    {
        [SerializeField]
        private GameObject m_popupWindow;
        
        public void PopupWindow(Transform _parent, string _text, float _second = 5)
        {
            GameObject popupWindowClone;
            
            popupWindowClone = Instantiate(m_popupWindow, _parent);
            // The prefab needs a direct child named Text with a UI Text component, or this line
            // throws.
            popupWindowClone.transform.Find("Text").GetComponent<Text>().text = _text;
            
            Destroy(popupWindowClone, _second);
        }
    }
}
