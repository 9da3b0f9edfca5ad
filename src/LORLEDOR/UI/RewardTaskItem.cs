/*
 * A task row for reward tasks. Once TaskItem.Init finds the conditions met, it notifies the task's
 * publisher through ITaskPublisher.FinishRewardTask, or shows a message if the publisher is gone.
 * Reward then grants the item named by m_rewardID, removes this row from the task table and
 * dispatches "FinishTask".
 */
using UnityEngine;

namespace Multiverse.LORLEDOR.UI
{
    public class RewardTaskItem : TaskItem
    {
        /// <summary>
        /// Set by TaskItem.Init only when the task is found finished, taken from the matching index
        /// of the task's reward IDs.
        /// </summary>
        public string m_rewardID;

        /// <summary>
        /// 初始化奖励任务信息
        /// </summary>
        /// <param name="_task"></param>
        public override void Init(Task _task)
        {
            base.Init(_task);
        }
        /// <summary>
        /// 任务完成与否
        /// </summary>
        /// <param name="isFinish"></param>
        /// <param name="_task"></param>
        public override void Finish(bool isFinish,Task _task)
        {
            // When finished, the progress text becomes the first talk line, and it is overwritten
            // by the publisher-gone message if there is no publisher. When unfinished, each
            // condition is appended to the existing text as name:current/target, for example
            // Kill:2/5.
            if (isFinish)
            {
                m_taskProcess = _task.m_talkContent[0];
                if (m_task.m_taskPublisher != null)
                {
                    //执行奖励任务完成接口
                    (m_task.m_taskPublisher as ITaskPublisher).FinishRewardTask();
                }
                else
                {
                    m_taskProcess = "任务发布者已死亡，该任务已无法完成！！！";
                }
            }
            else
            {
                for (int i = 0; i < _task.taskConditions.Count; i++)
                {
                    m_taskProcess = m_taskProcess +
                        _task.taskConditions[i].m_conditionName + ":" +
                        _task.taskConditions[i].m_currAmount + "/" +
                        _task.taskConditions[i].m_targetAmount + "     ";
                }
            }
            SetTaskLabel();
        }

        /// <summary>
        /// The "Or" form: i picks the finished condition's talk line, and the publisher is told as
        /// in the "And" form.
        /// </summary>
        public override void Finish(bool isFinish, Task _task, int i)
        {
            base.Finish(isFinish, _task, i);
            if (isFinish)
            {
                if (m_task.m_taskPublisher != null)
                {
                    //执行奖励任务完成接口
                    (m_task.m_taskPublisher as ITaskPublisher).FinishRewardTask();
                }
                else
                {
                    m_taskProcess = "任务发布者已死亡，该任务已无法完成！！！";
                    SetTaskLabel();
                }
            }
        }

        public override void Reward()
        {             
            Debug.Log("奖励" + m_rewardID);
			MonoSingleton <DropManager>.Instance.RewardItemByName(m_rewardID);
            // Removing the row destroys this GameObject at the end of the frame; the TaskManager
            // dictionary entry is left as it is.
            MonoSingleton<UIManager>.Instance.m_taskTable.RemoveItem(m_task);
            MonoSingleton<EventManager>.Instance.DispatchEvent("FinishTask", null);
        }
    }
}
