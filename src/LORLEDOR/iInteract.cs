/*
 * Interactable objects expose an isActive flag and a DoInteract call returning bool.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public interface IInteract
    {
        bool isActive{get; set;}

        /// <summary>
        /// 交互
        /// </summary>
        /// <returns></returns>
        bool DoInteract();
    }
}
