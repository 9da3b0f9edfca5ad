/*
 * A human merchant NPC that starts non-hostile and listens to per-group Break and Buy events. Each
 * Break event raises alarmClass one step from 0 to 3. At 3 it becomes a rival, withdraws any task
 * it published, and broadcasts OnGoodNonInteractive for its group. Direct hits raise hateClass,
 * and the second hit also turns it hostile. As a task publisher, DoInteract offers an accept or
 * finish button, and ReceiveTask sets m_task, which FinishTask and the in-progress dialogue in
 * Talk later rely on.
 */
using System.Collections;
using UnityEngine;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR {
    /// <summary>
    /// Trader.
    /// 根据交易物败坏程度不同增加警惕值
    /// </summary>
    public class Trader : Obj_HumanType_NPC, IInteract
    {
        // 不会报警，会发布任务
        // 警戒值范围为0-3，当警戒值为3时会跟玩家战斗
        
        public int alarmClass;

        public int hateClass;
        
        private Task m_task;

        /// <summary>
        /// Set true by InitPublishTask, and false when the trader turns hostile or its task is
        /// finished.
        /// </summary>
        private bool m_isActive;

        public int Alert { get; set; }

        public bool isActive {
            get {
                return m_isActive;
            }
            set {
                m_isActive = value;
            }
        }

        /// <summary>
        /// Traders start non-hostile.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            m_isRival = false;
        }

        /// <summary>
        /// Event names carry the group id, for example group 2 uses "Break2" and "Buy2", so every
        /// trader with that id reacts to the same events. Each event is registered before a
        /// listener is attached.
        /// </summary>
        private void Start() {
            MonoSingleton<EventManager>.Instance.AddEvent("Break" + m_groupId.ToString());
            MonoSingleton<EventManager>.Instance.AddEvent("Buy" + m_groupId.ToString());

            MonoSingleton<EventManager>.Instance.AddEventListener("Break" + m_groupId.ToString(), DoAlert);
            MonoSingleton<EventManager>.Instance.AddEventListener("Buy" + m_groupId.ToString(), DoBuy);
        }

        public void FixedUpdate()
        {
            base.FixedUpdate();
        }

        /// <summary>
        /// Registers the group's OnGoodNonInteractive event, which Die and DoAlert later dispatch.
        /// </summary>
        public override void InitEvent()
        {
            base.InitEvent();
            MonoSingleton<EventManager>.Instance.AddEvent("OnGoodNonInteractive" + m_groupId.ToString());
        }

        /// <summary>
        /// While its published task is in Execute state, the trader shows only the in-progress task
        /// dialogue and ignores talkType.
        /// </summary>
        public override void Talk(TalkType talkType, string eventName = null, string talkName = null)
        {
            if(m_dialog) {
                Ez.Pooly.Pooly.Despawn(m_dialog);
            }

            // 如果有未完成的任务发布，显示任务NPC对话
            if(IsPublisher) {
                // 执行中且完成可以结算
                if(CurrentTaskState.Equals(TaskState.Execute)) {
                    m_dialog = MonoSingleton<DialogueManager>.Instance.ShowTaskDialogue(m_HUDTransform, "Trader", "side",
                        m_task.m_sceneID, m_task.m_taskID, "Publisher", "during", 8f);
                    return;
                }
            }

            switch (talkType)
            {
                case TalkType.Interact:
                    m_dialog = MonoSingleton<DialogueManager>.Instance.ShowInteractDialogue(
                        m_HUDTransform, "Trader", "default", talkName, 4);
                    break;

                case TalkType.React:
                    m_dialog = MonoSingleton<DialogueManager>.Instance.ShowReactDialogue(
                        m_HUDTransform, "Trader", talkName, 4);
                    break;
                case TalkType.Soliloquize:
                    m_dialog = MonoSingleton<DialogueManager>.Instance.ShowSoliloquizeDialogue(
                        m_HUDTransform, "Trader", "default", talkName, 4);
                    break;
                default:
                    Debug.Log("no such talk type");
                    break;
            }
        }

        /// <summary>
        /// Unsubscribes from the group events before broadcasting that the group's goods are no
        /// longer interactive.
        /// </summary>
        public override void Die()
        {
            base.Die();
            MonoSingleton<EventManager>.Instance.RemoveEventListener("Break" + m_groupId.ToString(), DoAlert);
            MonoSingleton<EventManager>.Instance.RemoveEventListener("Buy" + m_groupId.ToString(), DoBuy);
            MonoSingleton<EventManager>.Instance.DispatchEvent("OnGoodNonInteractive" + m_groupId.ToString(), null);
        }

        /// <summary>
        /// m_isGod blocks both the damage and the hate reaction.
        /// </summary>
        public override void DoDamage(int _damageAmount, Vector2 _damageDirection, float _toughnessReduction, float _stiffness)
        {
            if(!m_isGod) {
                base.DoDamage(_damageAmount, _damageDirection, _toughnessReduction, _stiffness);
                OnHitBody();
            }
        }

        /// <summary>
        /// The push is applied as an instant velocity change equal to direction times distance.
        /// </summary>
        public override void DoKnockBack(float _knockBackDistance, Vector3 _knockBackDirection)
        {
            m_rigidbody.AddForce(_knockBackDirection * _knockBackDistance, ForceMode.VelocityChange);
        }

        /// <summary>
        /// Example: the first hit sets hateClass to 1 and shows Wonder. The second sets it to 2,
        /// shows Alert, makes the trader a rival, and withdraws its task marker.
        /// </summary>
        public void OnHitBody() {
            hateClass++;
            if(hateClass > 1) {
                GenerateHeadEffect(HeadEffectType.Alert);
                m_isRival = true;
                if(IsPublisher) {
                    isActive = false;
                    IsPublisher = false;
                    TaskSpriteRenderer.gameObject.SetActive(false);
                }
            }
            else {
                GenerateHeadEffect(HeadEffectType.Wonder);
            }
            behavior.SetVariableValue("hateClass", hateClass);
        }

        /// <summary>
        /// alarmClass is not changed here. Only a value of 3 triggers the hostile reaction, and
        /// lower values show Wonder.
        /// </summary>
        public void OnHitGoods() {
            if(alarmClass > 2) {
                GenerateHeadEffect(HeadEffectType.Alert);
                m_isRival = true;
                if(IsPublisher) {
                    isActive = false;
                    IsPublisher = false;
                    TaskSpriteRenderer.gameObject.SetActive(false);
                }
            }
            else {
                GenerateHeadEffect(HeadEffectType.Wonder);
            }
            behavior.SetVariableValue("alarmClass", alarmClass);
        }

        public override void InitPublishTask(string _taskID)
        {
            base.InitPublishTask(_taskID);
            isActive = true;
        }
        
        /// <summary>
        /// Escalation per Break event is 0 to 1, 1 to 2, and 2 to 3. Reaching 3 also makes the
        /// trader hostile, withdraws its task and notifies the group. Further events at 3 are
        /// ignored.
        /// </summary>
        private void DoAlert(Hashtable _args) {
            if(alarmClass == 3) {
                return;
            }
            else if(alarmClass == 2) {
                alarmClass = 3;

                m_isRival = true;
                if(IsPublisher) {
                    isActive = false;
                    IsPublisher = false;
                    TaskSpriteRenderer.gameObject.SetActive(false);
                }

                behavior.SetVariableValue("alarmClass", alarmClass);
                // 触发警报时也通知所有商家
                MonoSingleton<EventManager>.Instance.DispatchEvent("OnGoodNonInteractive" + m_groupId.ToString(), null);
            }
            else if(alarmClass == 1) {
                alarmClass = 2;
                behavior.SetVariableValue("alarmClass", alarmClass);
            }
            else {
                alarmClass = 1;
                behavior.SetVariableValue("alarmClass", alarmClass);
            }
        }

        /// <summary>
        /// Returns true only when an option button was created: an accept button while the task is
        /// UnAccept, or a finish button when it is Finish. Rivals, dead traders and non-publishers
        /// return false.
        /// </summary>
        public bool DoInteract() {
            if(!m_isRival && !m_isDead) {
                if(IsPublisher) {
                    if(CurrentTaskState.Equals(TaskState.UnAccept)) {
                        Task _temp = MonoSingleton<TaskManager>.Instance.FindTaskByTaskID(PublishTaskID);
                        MonoSingleton<UI.UIManager>.Instance.CreateOptionButton("任务：" + _temp.Name, ReceiveTask);
                        return true;
                    }
                }
                if(IsPublisher) {
                    if(CurrentTaskState.Equals(TaskState.Finish)) {
                            MonoSingleton<UI.UIManager>.Instance.CreateOptionButton("完成任务", FinishTask);
                            return true;
                        }
                    }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Depends on m_task having been set by ReceiveTask. It grants the reward, hides the task
        /// marker and ends publishing before showing the finish dialogue.
        /// </summary>
        private void FinishTask() {
            m_task.m_taskItem.Reward();
            TaskSpriteRenderer.gameObject.SetActive(false);
            IsPublisher = false;
            isActive = false;
            if(m_dialog) {
                Ez.Pooly.Pooly.Despawn(m_dialog);
            }
            m_dialog = MonoSingleton<DialogueManager>.Instance.ShowTaskDialogue(m_HUDTransform, "Trader", "side",
                m_task.m_sceneID, m_task.m_taskID, "Publisher", "finish", 8f);
        }

        /// <summary>
        /// Moves the task into Execute, records this trader as publisher, adds the task to the task
        /// table, and switches every target's marker and minimap icon to the reward sprites.
        /// </summary>
        private void ReceiveTask() {
            TaskSpriteRenderer.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Task", "Executed");
            TaskMinimapSpriteRenderer.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Task", "Executed_Minimap");
            CurrentTaskState = TaskState.Execute;
            m_task = MonoSingleton<TaskManager>.Instance.FindTaskByTaskID(PublishTaskID);
            m_task.m_taskPublisher = this;
            MonoSingleton<UI.UIManager>.Instance.m_taskTable.AddItem(m_task);
            
            for(int i = 0; i < m_task.m_targetList.Count; i++) {
                (m_task.m_targetList[i] as ITaskTarget).TaskSpriteRenderer.gameObject.SetActive(true);
                (m_task.m_targetList[i] as ITaskTarget).TaskSpriteRenderer.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Task", "Target_Reward");
                (m_task.m_targetList[i] as ITaskTarget).TaskMinimapSpriteRenderer.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Task", "Target_Reward_Minimap");
            }
            if(m_dialog) {
                Ez.Pooly.Pooly.Despawn(m_dialog);
            }
            m_dialog = MonoSingleton<DialogueManager>.Instance.ShowTaskDialogue(m_HUDTransform, "Trader", "side",
                m_task.m_sceneID, m_task.m_taskID, "Publisher", "begin", 8f);
        }

        private void DoBuy(Hashtable _args) {

        }

        /// <summary>
        /// Clears any HUD elements still attached when the trader is destroyed.
        /// </summary>
        private void OnDestroy() {
            DespawnAllHUD();
        }
    }
}
