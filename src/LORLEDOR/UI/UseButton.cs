/*
 * Listens for the ClickItemButton UI event and remembers the object held by the item button that
 * was clicked. UseItem acts only when that object implements IUsable, and it reads the player's
 * animation direction from the PlayerController.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins;

namespace Multiverse.LORLEDOR.UI
{
    public class UseButton : MonoBehaviour
    {
        private LORLEDOR_Object m_object;
        private ItemButton m_itemButton;
        public void Start()
        {
            // Registration happens in Start, so clicks raised before this component starts are not
            // seen.
            MonoSingleton<UIManager>.Instance.AttachEvent(UIEvent.ClickItemButton, UpdateItem);
        }

        public void UpdateItem(params object[] _args)
        {
            // Expects the first event argument to be the clicked ItemButton, and the cast throws
            // if it is not.
            m_itemButton = (ItemButton)_args[0];
            m_object = m_itemButton.m_object;
        }

        public void UseItem()
        {
            if (m_object != null && m_object is IUsable)
            {
                Transform _player = MonoSingleton<UIManager>.Instance.m_player;
                Vector2 _animDir = _player.GetComponent<PlayerController>().GetAnimDirection();
                Vector3 _axis = new Vector3(_animDir.x, _animDir.y, 0) + _player.position;
            }
        }
    }
}
