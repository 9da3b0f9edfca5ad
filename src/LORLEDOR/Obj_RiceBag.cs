/*
 * Interactable object that always offers one option button. Its callback, Do, has an empty body,
 * so choosing the option changes nothing.
 */
using UnityEngine;


namespace Multiverse.LORLEDOR
{
    public class Obj_RiceBag : LORLEDOR_Object, IInteract
    {
        public bool isActive { get; set; } = true;
        public bool DoInteract()
        {

            Debug.Log("asdad");

            MonoSingleton<Multiverse.LORLEDOR.UI.UIManager>.Instance.CreateOptionButton("下毒",Do);
            return true;
        }
        private void Do()
        {
            
        }
    }
}
