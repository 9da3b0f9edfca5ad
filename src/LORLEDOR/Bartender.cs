/*
 * Bartender NPC that trades gold for health and can publish a task. DoInteract builds the option
 * buttons from its state. It offers nothing while hostile, inactive or dead. Otherwise it offers a
 * paid heal, plus a task button that calls ReceiveTask before the task is accepted or FinishTask
 * once it is finished. Hits and group alarms raise hateClass in steps and push it to the behavior
 * tree, and at level 2 the bartender becomes a rival. It also walks to nearby knocked doors and
 * reports its death when it is a task target.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Ez.Pooly;
using BehaviorDesigner.Runtime;

namespace Multiverse.LORLEDOR
{
    public class Bartender : Obj_HumanType_NPC, IInteract
    {
        /// <summary>
        /// Gold taken by DoHeal. If the player has less than this, nothing happens.
        /// </summary>
        public int m_price;

        /// <summary>
        /// HP passed to ChangeHp on a successful heal.
        /// </summary>
        public int m_healHP;

        /// <summary>
        /// Hostility level shared with the tree as "hateClass". It is 0 before any hit or alarm and
        /// 1 after the first, which shows Wonder. At 2 or more it shows Alert and sets m_isRival.
        /// </summary>
        public int hateClass;

        Hashtable m_eventArgs;
        /// <summary>
        /// Published task, assigned only in ReceiveTask. FinishTask depends on it having been set.
        /// </summary>
        Task m_task;

        /// <summary>
        /// Cleared when the bartender stops publishing, through hostility or a finished task, so
        /// DoInteract offers nothing more. InitPublishTask sets it again.
        /// </summary>
        bool m_isActive = true;

        protected void Start()
        {
            MonoSingleton<EventManager>.Instance.AddEvent("KnockDoor");
            MonoSingleton<EventManager>.Instance.AddEventListener("KnockDoor", KnockDoorReact);
            MonoSingleton<EventManager>.Instance.AddEventListener("Break" + m_groupId, DoAlert);
        }

        public bool isActive
        {
            get => m_isActive;
            set
            {
                m_isActive = value;
            }
        }


        public bool DoInteract()
        {
            // Every path returns true, so the return value does not tell whether any options were
            // shown.
            if (m_isRival)
                return true;
            if (!isActive)
                return true;
            if (m_isDead)
            {
                return true;
            }

            MonoSingleton<Multiverse.LORLEDOR.UI.UIManager>.Instance.CreateOptionButton("花费20金币\n回复40血", DoHeal);
            MonoSingleton<Multiverse.LORLEDOR.UI.UIManager>.Instance.CreateOptionButton("完成", () => { Debug.Log("a"); });
            // The two state checks cannot both hold, so at most one task button joins the heal
            // option.
            if (IsPublisher)
            {
                if (CurrentTaskState.Equals(TaskState.UnAccept))
                {
                    Task t = MonoSingleton<TaskManager>.Instance.FindTaskByTaskID(PublishTaskID);
                    MonoSingleton<Multiverse.LORLEDOR.UI.UIManager>.Instance.CreateOptionButton("任务：" + t.Name, ReceiveTask);
                    return true;
                }
            }
            if (IsPublisher)
            {
                if (CurrentTaskState.Equals(TaskState.Finish))
                {
                    MonoSingleton<Multiverse.LORLEDOR.UI.UIManager>.Instance.CreateOptionButton("完成任务", FinishTask);
                    return true;
                }
            }

            return true;
        }

        public override void Talk(TalkType talkType, string eventName, string talkName)
        {
            // Any open bubble is despawned first so that only one dialogue shows. A Quest talk
            // therefore just clears the bubble.
            if (m_dialog != null)
                Ez.Pooly.Pooly.Despawn(m_dialog);

            switch (talkType)
            {
                case TalkType.Interact:
                    m_dialog = MonoSingleton<DialogueManager>.Instance.ShowInteractDialogue(m_HUDTransform, "Bartender", "default", talkName, 4);
                    break;
                case TalkType.React:
                    m_dialog = MonoSingleton<DialogueManager>.Instance.ShowReactDialogue(m_HUDTransform, "Bartender", talkName, 4);
                    break;
                case TalkType.Soliloquize:
                    m_dialog = MonoSingleton<DialogueManager>.Instance.ShowSoliloquizeDialogue(m_HUDTransform, "Bartender", "default", talkName, 4);
                    break;

                case TalkType.Quest:

                    break;
                default:
                    Debug.Log("no such talk type");
                    break;
            }
        }

        public override void DoKnockBack(float _knockBackDistance, Vector3 _knockBackDirection)
        {
            // Always pushed: direction times distance is added to velocity regardless of mass.
            m_rigidbody.AddForce(_knockBackDirection * _knockBackDistance, ForceMode.VelocityChange);
        }

        public override void DoDamage(int _damageAmount, Vector2 _damageDirection, float _toughnessReduction, float _stiffness)
        {
            if (m_isGod)
                return;
            base.DoDamage(_damageAmount, _damageDirection, _toughnessReduction, _stiffness);
            OnHitBody();
        }

        public void OnHitBody()
        {
            // Each hit raises hostility by one. Example: the first hit takes it from 0 to 1 and
            // shows Wonder. The second takes it from 1 to 2, shows Alert and makes the bartender a
            // rival; if it was publishing, it also withdraws the task offer and hides the marker.
            hateClass++;
            if (hateClass > 1)
            {
                GenerateHeadEffect(UI.HeadEffectType.Alert);
                m_isRival = true;
                if (IsPublisher)
                {
                    isActive = false;
                    IsPublisher = false;
                    TaskSpriteRenderer.gameObject.SetActive(false);
                }
            }
            else
            {
                GenerateHeadEffect(UI.HeadEffectType.Wonder);
            }
            behavior.SetVariableValue("hateClass", hateClass);
        }

        public override void Die()
        {
            base.Die();
            // Only task targets report the death. IsTarget is cleared afterwards so that a later
            // Die call does not report again.
            if (IsTarget)
            {
                Task t = MonoSingleton<TaskManager>.Instance.FindTaskByTaskID(((ITaskTarget)this).TaskID);
                if (t.TaskType.Equals(TaskType.Reward))
                {
                    t.m_targetList.Remove(this);
                }
                MonoSingleton<EventManager>.Instance.DispatchEvent("KillBartender", m_eventArgs);
                TaskSpriteRenderer.gameObject.SetActive(false);
                IsTarget = false;
            }
            DespawnAllHUD();
        }

        public override void InitTask(string _taskID)
        {
            base.InitTask(_taskID);

            m_eventArgs = new Hashtable();
            Multiverse.LORLEDOR.TaskEventArgs _taskEventArgs = new Multiverse.LORLEDOR.TaskEventArgs("KillBartender", 1);
            m_eventArgs.Add("TaskID", _taskID);
            m_eventArgs.Add("TaskEventArgs", _taskEventArgs);
        }

        /// <summary>
        /// Re-enables interaction, which hostility or a finished task may have switched off.
        /// </summary>
        public override void InitPublishTask(string _taskID)
        {
            base.InitPublishTask(_taskID);
            isActive = true;
        }
        void KnockDoorReact(Hashtable _args)
        {
            // The arguments must hold an Obj_Base_Door under "Door". A missing key gives null, and
            // the distance check then throws.
            Obj_Base_Door door = (Obj_Base_Door)_args["Door"];
            // Only reacts to knocks within 10 units, and goes to the knocked door.
            if (Vector3.Distance(door.transform.position, transform.position) <= 10)
            {
                behavior.SetVariableValue("isKnockDoor", true);
                behavior.SetVariableValue("seekDoorPosition", door.transform.position);
            }
        }

        void DoHeal()
        {
            // Heals the player held by UIManager. Example: with m_price 20 and 15 gold, nothing
            // happens; with 30 gold, 20 is taken and m_healHP is added.
            PlayerController pc = MonoSingleton<UI.UIManager>.Instance.m_playerController;
            // A player at full health gets a message and is not charged.
            if (pc.CurrentHp == pc.TotalHp)
            {
                MonoSingleton<UI.UIManager>.Instance.SetText("已经是满血了...", 1.5f);
                return;
            }
            if (pc.Money < m_price)
            {
                return;
            }
            pc.ChangeMoney(-m_price);
            pc.ChangeHp(m_healHP, false);
        }


        void OnDestroy()
        {
            // Listeners are removed only when an EventManager instance is available, but the HUD
            // is despawned either way.
            if (MonoSingleton<EventManager>.Instance != null)
            {
                MonoSingleton<EventManager>.Instance.RemoveEventListener("KnockDoor", KnockDoorReact);
                MonoSingleton<EventManager>.Instance.RemoveEventListener("Break" + m_groupId, DoAlert);
            }

            DespawnAllHUD();
        }



        /// <summary>
        /// Each group alarm moves hateClass up one step, 0 to 1 to 2; at 2 or more it is already
        /// hostile and nothing changes.
        /// </summary>
        void DoAlert(Hashtable _args)
        {
            if (hateClass >= 2)
            {
            }
            else if (hateClass == 1)
            {
                GenerateHeadEffect(UI.HeadEffectType.Alert);
                hateClass = 2;

                m_isRival = true;

                behavior.SetVariableValue("hateClass", hateClass);
            }
            else
            {
                GenerateHeadEffect(UI.HeadEffectType.Wonder);
                hateClass = 1;

                behavior.SetVariableValue("hateClass", hateClass);
            }
        }

        void FinishTask()
        {
            // Pays the reward, then stops publishing and disables interaction, so DoInteract
            // offers no finish button again.
            m_task.m_taskItem.Reward();
            TaskSpriteRenderer.gameObject.SetActive(false);
            IsPublisher = false;
            isActive = false;
            if (m_dialog)
            {
                Pooly.Despawn(m_dialog);
            }
            m_dialog = MonoSingleton<DialogueManager>.Instance.ShowTaskDialogue(m_HUDTransform, "Bartender", "side", m_task.m_sceneID, m_task.m_taskID, "Publisher", "finish", 8);
        }

        void ReceiveTask()
        {
            // Marks the task as executing. New marker sprites are set, and the Execute state stops
            // DoInteract from offering the task again.
            TaskSpriteRenderer.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Task", "Executed");
            TaskMinimapSpriteRenderer.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Task", "Executed_Minimap");
            CurrentTaskState = TaskState.Execute;

            m_task = MonoSingleton<TaskManager>.Instance.FindTaskByTaskID(PublishTaskID);
            // Links the task back to this publisher and lists the task in the task table.
            m_task.m_taskPublisher = this;
            MonoSingleton<Multiverse.LORLEDOR.UI.UIManager>.Instance.m_taskTable.AddItem(m_task);

            // Shows a reward-target marker, including its minimap icon, on every target in the
            // task's list.
            for (int i = 0; i < m_task.m_targetList.Count; ++i)
            {
                ((ITaskTarget)m_task.m_targetList[i]).TaskSpriteRenderer.gameObject.SetActive(true);
                ((ITaskTarget)m_task.m_targetList[i]).TaskSpriteRenderer.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Task", "Target_Reward");
                ((ITaskTarget)m_task.m_targetList[i]).TaskMinimapSpriteRenderer.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Task", "Target_Reward_Minimap");
            }
            if (m_dialog)
            {
                Pooly.Despawn(m_dialog);
            }
            m_dialog = MonoSingleton<DialogueManager>.Instance.ShowTaskDialogue(m_HUDTransform, "Bartender", "side", m_task.m_sceneID, m_task.m_taskID, "Publisher", "begin", 8);
        }
    }
}
