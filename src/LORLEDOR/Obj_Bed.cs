/*
 * Breaks like its base decorator, then also dispatches the "Break" + m_groupId event so objects
 * sharing the group id hear of it.
 */
using UnityEngine;
using LumenWorks.Framework.IO.Csv;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.UI;
using Multiverse.LORLEDOR.Map;
using DG.Tweening;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// 床，可破坏通知
    /// </summary>
    public class Obj_Bed : Obj_Base_Decorator_Breakable
    {
        public override void DoBreak()
        {
            base.DoBreak();
            MonoSingleton<EventManager>.Instance.DispatchEvent("Break" + m_groupId, null);
        }
    }
}
