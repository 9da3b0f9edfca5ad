/*
 * Townsperson NPC that can hand out one task. InitPublishTask activates it; DoInteract then offers
 * to accept the task while its state is UnAccept, and a finish button once the state is Finish,
 * which pays the reward and retires the farmer as publisher. Any hit that gets through makes it
 * hostile at once, with alarmClass mirrored into the behavior tree, and a hostile farmer offers
 * nothing.
 */
using System.Collections;
using UnityEngine;
using BehaviorDesigner.Runtime;
using DG.Tweening;
using Ez.Pooly;
using Multiverse.LORLEDOR.UI;
namespace Multiverse.LORLEDOR
{
    public class Farmer : Obj_HumanType_NPC, IInteract
    {
        public override void Talk(TalkType talkType, string eventName, string talkName)
        {
            // The old bubble is returned to the pool first, so only one is shown at a time; a
            // Quest talk only clears it.
            if (m_dialog != null)
            {
                Pooly.Despawn(m_dialog);
            }
            switch (talkType)
            {
                case TalkType.Interact:
                    m_dialog=MonoSingleton<DialogueManager>.Instance.ShowInteractDialogue(m_HUDTransform, "Farmer", "default", talkName, 4f);
                    break;
                case TalkType.React:
                    m_dialog =
                        MonoSingleton<DialogueManager>.Instance.ShowReactDialogue(m_HUDTransform, "Farmer", talkName,
                            4f);
                    break;
                case TalkType.Soliloquize:
                    m_dialog = MonoSingleton<DialogueManager>.Instance.ShowSoliloquizeDialogue(m_HUDTransform,
                        "Farmer", "default", talkName, 4f);
                    break;
                case TalkType.Quest:
                    break;
                default:
                    Debug.Log("no such talk type");
                    break;
            }
        }
        private Hashtable m_eventArgs;
        /// <summary>
        /// Defaults to false, so no options are offered until InitPublishTask runs.
        /// </summary>
        private bool m_isActive;

        public bool isActive
        {
            get { return m_isActive; }
            set { m_isActive = value; }
        }
        /// <summary>
        /// Set only to 1 here; the tree reads it as "alarmClass".
        /// </summary>
        private int alarmClass;

        //-----------------------------受击-------------------------------


        public override void DoDamage(int _damageAmount, Vector2 _damageDirection, float _toughnessReduction,
            float _stiffness)
        {
            if(!m_isGod)
            {
                base.DoDamage(_damageAmount, _damageDirection, _toughnessReduction, _stiffness);
                OnHitBody();
            }
        }
        public void OnHitBody()
        {
                // There is no wondering stage: a single hit shows Alert and makes the farmer a
                // rival.
                GenerateHeadEffect(HeadEffectType.Alert);
                alarmClass = 1;
                m_isRival = true;
            

            behavior.SetVariableValue("alarmClass", alarmClass);
        }

        public override void InitPublishTask(string _taskID)
        {
            base.InitPublishTask(_taskID);
            isActive = true;
        }
        public bool DoInteract()
        {
            // Shows the quest button only while it is active, friendly, alive, a publisher and its
            // quest not yet accepted, or the finish button once its quest is done; otherwise returns false.
            if (isActive&&!m_isRival&&!m_isDead&&IsPublisher)
            {
                if (CurrentTaskState.Equals(TaskState.UnAccept))
                {
                    // The task found here is also passed as the button's argument, so the
                    // callback's _task is this same task.
                    Task task = MonoSingleton<TaskManager>.Instance.FindTaskByTaskID(PublishTaskID);
                    // Picking the button passes the task to the task table's AddItem, marks it accepted
                    // and records this farmer as its publisher, who gives the reward when it is finished.
                    MonoSingleton<UIManager>.Instance.CreateOptionButton(task.Name, _task =>
                    {
                        MonoSingleton<UIManager>.Instance.m_taskTable.AddItem(_task);
                        CurrentTaskState = TaskState.Execute;
                        _task.m_taskPublisher = this;
                    }, task);
                    return true;
                }
                // While the task is in Execute, neither branch matches and the method falls
                // through to return false.
                if (CurrentTaskState.Equals(TaskState.Finish))
                {
                    // The reward, then no longer a publisher, as the trader and the bartender do.
                    MonoSingleton<UIManager>.Instance.CreateOptionButton("完成任务", () =>
                    {
                        // The task is looked up again at click time and its item's Reward is
                        // called.
                        MonoSingleton<TaskManager>.Instance.FindTaskByTaskID(PublishTaskID).m_taskItem.Reward();
                        TaskSpriteRenderer.gameObject.SetActive(false);
                        IsPublisher = false;
                        isActive = false;
                    });
                    return true;
                }
            }
            return false;
        }

        public override void Die()
        {

            base.Die();
            // The HUD is cleared both on death and on destruction.
            DespawnAllHUD();
        }
        private void OnDestroy()
        {
            
            DespawnAllHUD();
            
        }
    }

}
