/*
 * Singleton relay that raises checkEvent with a TaskEventArgs; when nothing is subscribed, Check
 * does nothing.
 */
using System;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// 任务Message管理器
    /// </summary>
    public class MessageManager : MonoSingleton<MessageManager>
    {
        public event EventHandler<TaskEventArgs> checkEvent;
        public void Check(TaskEventArgs _e)
        {
            checkEvent?.Invoke(this, _e);
        }
    }
}
