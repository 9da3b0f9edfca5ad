/*
 * Shows or hides the UI pick button as objects pass through the player's trigger.
 */
using Multiverse.LORLEDOR.UI;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class PlayerPick : MonoBehaviour
    {
        private void OnTriggerStay(Collider other)
        {
            LORLEDOR_Object obj = other.transform.GetComponent<LORLEDOR_Object>();
            // Colliders without a LORLEDOR_Object yield null and fail the IPickable test;
            // throwables qualify only while not flying, and this repeats every physics step the
            // collider stays inside.
            if (obj is IPickable && !(obj as IPickable).hasPicked)
            {
                if (!(obj is IThrowable))
                {
                    MonoSingleton<UIManager>.Instance.ShowPickButton(obj);
                }
                else if ((obj as IThrowable).isFlying.Equals(false))
                {
                    MonoSingleton<UIManager>.Instance.ShowPickButton(obj);
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            LORLEDOR_Object obj = other.transform.GetComponent<LORLEDOR_Object>();
            // The button is hidden only when the UI manager's CompareObjectWithObject matches this
            // object, so leaving some other item does not hide it.
            if (obj is IPickable && !(obj as IPickable).hasPicked && MonoSingleton<UIManager>.Instance.CompareObjectWithObject(obj))
            {
                MonoSingleton<UIManager>.Instance.HidePickButton();
            }
        }
    }
}
