/*
 * Defines both sides of a task: a publisher that holds a TaskState and can pay out its reward, and
 * a target tied to a task ID.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public interface ITaskPublisher
    {
        TaskState CurrentTaskState { get; set; }

        bool IsPublisher { get; set; }

        // 任务标识状态
        //  0 锁定状态
        //  1 代办任务
        //  2 领取奖励状态
        string PublishTaskID { get; set; } // 发布任务标识

        /// <summary>
        /// 使对象成为任务发布者
        /// </summary>
        void InitPublishTask(string _taskID);
        /// <summary>
        /// 领取任务奖励
        /// </summary>
        void FinishRewardTask();
    }

    /// <summary>
    /// Targets carry their own task ID and two sprite renderers, one named for the minimap, and
    /// receive the ID through InitTask.
    /// </summary>
    public interface ITaskTarget
    {
        bool IsTarget { get; set; }

        string TaskID { get; set; }

        SpriteRenderer TaskSpriteRenderer { get; set; }

        SpriteRenderer TaskMinimapSpriteRenderer { get; set; }

        void InitTask(string _taskID);
    }
}
