/*
 * DoUse takes the player controller and an optional callback that defaults to null.
 */
using System;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public interface IUsable
    {
        void DoUse(PlayerController _playerCtrl, Action<LORLEDOR_Object> buttonCallBack = null);
    }
}
