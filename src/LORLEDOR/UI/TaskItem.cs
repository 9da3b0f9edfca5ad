/*
 * Base task row. Init copies a Task's name, description and condition progress into strings, links
 * the task back to this row and writes the strings into the Text label through SetTaskLabel. For
 * reward tasks, Init also decides completion from the task's "And" or "Or" condition relationship
 * and calls the RewardTaskItem Finish overloads, so reward tasks must sit on a RewardTaskItem.
 * Modify rebuilds the progress line from the current condition counts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR.UI
{
    public class TaskItem : MonoBehaviour
    {
        //内部任务结构体
        protected Task m_task;
        [SerializeField]
        protected Text m_taskContent;
        //任务类型
        public TaskType m_taskType;
        //任务图标
        protected string m_iconName;
        //任务名称
        public string m_taskName;
        //任务要求
        public string m_taskCaption;
        //任务完成情况
        public string m_taskProcess;
        //是否完成
        public string m_isTaskFinish;
        //奖励
        public string m_taskReward;

        //初始化任务信息，不含奖励
        public virtual void Init(Task _task)
        {
            m_iconName = _task.Icon;
            m_task = _task;
            m_task.m_taskItem = this;
            m_taskName = "任务：" + m_task.Name;
            m_taskCaption = "介绍：" + m_task.Description;
            // Finish(false) appends to this prefix, so the prefix must be set before the condition
            // checks run.
            m_taskProcess = "进度：";

            //任务类型是奖励任务
            if (_task.TaskType.Equals(TaskType.Reward))
            {
                //如果需要完成所有条件
                if (_task.conditionsRelationship == ConditionRelationship.And.ToString())
                {
                    //检查所有条件是否结束
                    for (int i = 0; i < _task.taskConditions.Count; i++)
                    {
                        if (_task.taskConditions[i].isFinish == false)
                        {
                            (this as RewardTaskItem).Finish(false,m_task);
                            return;
                        }                        
                    }
                    (this as RewardTaskItem).Finish(true,_task);
                    (this as RewardTaskItem).m_rewardID = _task.m_rewardID[0];
                }
                //如果只需要完成其中一个条件
                else if (_task.conditionsRelationship == ConditionRelationship.Or.ToString())
                {
                    //检查是否有条件已完成
                    for (int i = 0; i < _task.taskConditions.Count; i++)
                    {
                        if (_task.taskConditions[i].isFinish == true)
                        {
                            (this as RewardTaskItem).Finish(true, _task, i);
                            (this as RewardTaskItem).m_rewardID = _task.m_rewardID[i];
                            // If no condition is finished under "Or", the progress text is
                            // written after the loop.
                            return;
                        }
                    }
                    (this as RewardTaskItem).Finish(false, m_task);
                }
                else
                {
                    // Any other relationship string is shown as plain progress.
                    Modify();
                }
            }
            else
            {
                Modify();
            }
        }

        public void Modify()
        {
            // Restarts from the prefix so repeated calls don't pile up. Each condition then adds "
            // name:current/target", such as Kill:2/5.
            m_taskProcess = "进度：";
            for (int i = 0; i < m_task.taskConditions.Count; i++)
            {
                m_taskProcess = m_taskProcess + "  " +
                    m_task.taskConditions[i].m_conditionName + ":" +
                    m_task.taskConditions[i].m_currAmount + "/" +
                    m_task.taskConditions[i].m_targetAmount + "     ";
            }
            SetTaskLabel();
        }

        /// <summary>
        /// 任务完成
        /// </summary>
        /// <param name="isFinish"></param>
        /// <param name="_task"></param>
        public virtual void Finish(bool isFinish, Task _task)
        {
            if (isFinish)
            {
                m_taskProcess = _task.m_talkContent[0];

            }
            else
            {
                // Unlike Modify, this appends to whatever m_taskProcess already holds.
                for (int i = 0; i < m_task.taskConditions.Count; i++)
                {
                    m_taskProcess = m_taskProcess + "  " +
                        m_task.taskConditions[i].m_conditionName + ":" +
                        m_task.taskConditions[i].m_currAmount + "/" +
                        m_task.taskConditions[i].m_targetAmount + "     ";
                }
                
                
            }
            SetTaskLabel();
        }

        public virtual void Finish(bool isFinish, Task _task , int i)
        {
            // Does nothing when not finished; the caller writes the progress text instead.
            if (isFinish)
            {
                m_taskProcess = _task.m_talkContent[i];
                SetTaskLabel();

            }
        }

        public virtual void Reward()
        {

        }

        public virtual void Cancel()
        {

        }

        /// <summary>
        /// 把内容设置到任务条上
        /// </summary>
        public virtual void SetTaskLabel()
        {
            // Name, caption and progress go on three lines of the one Text.
            m_taskContent.text = m_taskName + "\n" + m_taskCaption + "\n" + m_taskProcess;
        }

    }
}
