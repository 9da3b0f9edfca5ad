/*
 * NPC that can be a task target. Hits and group break alarms make it a rival through SetRival,
 * which also writes alarmClass 1 to the behavior tree. Start creates its group's break event and
 * subscribes to it, and Die unsubscribes. When it dies as a target, it reports the kill and shows
 * its last-words dialogue. On every death it removes itself from summonList. InitTask caches the
 * task and the kill-event arguments that Die and Talk use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ez.Pooly;

namespace Multiverse.LORLEDOR
{
    public class Believer : Obj_HumanType_NPC
    {
        /// <summary>
        /// Shared list that this object removes itself from on death. List.Remove does nothing if
        /// the object is not in it.
        /// </summary>
        public List<GameObject> summonList;
        Hashtable m_eventArgs;

        Task m_task;
        void Awake()
        {
            base.Awake();
            UpdateBloodUI();
        }
        void Start()
        {
            MonoSingleton<EventManager>.Instance.AddEvent("Break" + m_groupId);
            MonoSingleton<EventManager>.Instance.AddEventListener("Break" + m_groupId, DoAlert);
        }

        public void FixedUpdate()
        {
            base.FixedUpdate();
        }

        public override void Die()
        {
            base.Die();
            DespawnAllHUD();
            MonoSingleton<EventManager>.Instance.RemoveEventListener("Break" + m_groupId, DoAlert);
            if (IsTarget)
            {
                if (m_task.TaskType.Equals(TaskType.Reward))
                {
                    m_task.m_targetList.Remove(this);
                }
                MonoSingleton<EventManager>.Instance.DispatchEvent("KillBeliever", m_eventArgs);
                TaskSpriteRenderer.gameObject.SetActive(false);
                if (m_dialog)
                {
                    Pooly.Despawn(m_dialog);
                }
                m_dialog = MonoSingleton<DialogueManager>.Instance.ShowTaskDialogue(m_HUDTransform, "Believer", "side", m_task.m_sceneID, m_task.m_taskID, "Target", "lastWords", 8);
                // Clearing IsTarget keeps a repeated Die call from reporting the kill twice.
                IsTarget = false;
            }
            summonList.Remove(gameObject);
        }

        public override void Talk(TalkType talkType, string eventName, string talkName)
        {
            if (m_dialog)
                Ez.Pooly.Pooly.Despawn(m_dialog);

            // Only a targeted believer that is already a rival speaks; otherwise Talk just clears
            // the open bubble.
            if (IsTarget && m_isRival)
            {
                m_dialog = MonoSingleton<DialogueManager>.Instance.ShowTaskDialogue(m_HUDTransform, "Believer", "side", m_task.m_sceneID, m_task.m_taskID, "Target", "beAttack", 8);
            }
        }

        public void SetRival()
        {
            GenerateHeadEffect(UI.HeadEffectType.Alert);
            m_isRival = true;
            behavior.SetVariableValue("alarmClass", 1);
        }

        public override void DoDamage(int _damageAmount, Vector2 _damageDirection, float _toughnessReduction, float _stiffness)
        {
            if (m_isGod)
                return;
            base.DoDamage(_damageAmount, _damageDirection, _toughnessReduction, _stiffness);
            SetRival();
        }

        public override void InitTask(string _taskID)
        {
            base.InitTask(_taskID);
            // Cached so that Die and Talk can read the task's scene and task IDs without another
            // lookup.
            m_task = MonoSingleton<TaskManager>.Instance.FindTaskByTaskID(((ITaskTarget)this).TaskID);
            m_eventArgs = new Hashtable();
            Multiverse.LORLEDOR.TaskEventArgs _taskEventArgs = new Multiverse.LORLEDOR.TaskEventArgs("KillBeliever", 1);
            m_eventArgs.Add("TaskID", _taskID);
            m_eventArgs.Add("TaskEventArgs", _taskEventArgs);
        }

        void DoAlert(Hashtable _args)
        {
            // There is no level check, so every alarm replays the alert effect.
            SetRival();
        }
    }
}
