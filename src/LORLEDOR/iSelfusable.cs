/*
 * DoUseToSelf takes a callback that receives a LORLEDOR_Object, and returns bool.
 */
using System;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public interface ISelfusable
    {
        bool DoUseToSelf(Action<LORLEDOR_Object> buttonCallBack);
    }
}
