/*
 * Townsperson NPC that sells healing and turns hostile when provoked. Start registers the
 * "KnockDoor" event and listens to it and to a group-wide "Break"+m_groupId event, and OnDestroy
 * removes both listeners. Hostility is counted in hateClass and mirrored into the behavior tree:
 * hits and alerts raise it, and past 1 the doctor becomes a rival, which also stops DoInteract
 * from offering the heal. When the doctor is a task target, its death sends "KillDoctor" with the
 * arguments built in InitTask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using DG.Tweening;
using Ez.Pooly;
using Multiverse.LORLEDOR.UI;
namespace Multiverse.LORLEDOR
{
    public class Doctor : Obj_HumanType_NPC, IInteract
    {
        /// <summary>
        /// 是否可以交互
        /// </summary>
        private bool m_isActive = true;
        public bool isActive
        {
            get { return m_isActive; }
            set { m_isActive = value; }
        }
        /// <summary>
        /// Cost in money and HP restored, both read by DoHeal.
        /// </summary>
        public int m_price;
        public int m_healHP;
        /// <summary>
        /// 0 is calm, 1 is wondering, 2 or more is hostile. OnHitBody and DoAlert both change it
        /// and copy it into the tree's "hateClass" variable.
        /// </summary>
        public int hateClass = 0;
        private Hashtable m_eventArgs;

        //-----------------------------初始化-------------------------------
        protected void Start()
        {
            MonoSingleton<EventManager>.Instance.AddEvent("KnockDoor");
            MonoSingleton<EventManager>.Instance.AddEventListener("KnockDoor",KnockDoorReact);
            // The listener name carries the group id, so only a break in this doctor's group
            // reaches it; OnDestroy has to build the same string to remove it.
            MonoSingleton<EventManager>.Instance.AddEventListener("Break"+m_groupId.ToString(),DoAlert);
        }
        public bool DoInteract()
        {
            // Options are offered only to a living, friendly doctor. The method returns true even
            // when it offers nothing.
            if (!m_isRival&&!m_isDead)
            {
                MonoSingleton<UIManager>.Instance.CreateOptionButton("花费20金币\n回复40血",DoHeal );
                MonoSingleton<UIManager>.Instance.CreateOptionButton("完成", () => { Debug.Log("a"); });
            }
            return true;
        }
        #region  Talk

        public override void Talk(TalkType talkType, string eventName, string talkName)
        {
            // The previous bubble goes back to the pool before a new one is shown, so at most one
            // is up at a time. A Quest talk only clears it.
            if (m_dialog != null)
            {
                Pooly.Despawn(m_dialog);
            }
            switch (talkType)
            {
                case TalkType.Interact:
                    m_dialog=MonoSingleton<DialogueManager>.Instance.ShowInteractDialogue(m_HUDTransform, "Doctor", "default", talkName, 4f);
                    break;
                case TalkType.React:
                    m_dialog =MonoSingleton<DialogueManager>.Instance.ShowReactDialogue(m_HUDTransform, "Doctor", talkName, 4f);
                    break;
                case TalkType.Soliloquize:
                    m_dialog = MonoSingleton<DialogueManager>.Instance.ShowSoliloquizeDialogue(m_HUDTransform, "Doctor", "default", talkName, 4f);
                    break;
                case TalkType.Quest:
                    break;
                default:
                    Debug.Log("no such talk type");
                    break;
            }
        }
        #endregion
        //------------------------受击-------------------------------
        #region 受击

        public override void DoKnockBack(float _knockBackDistance, Vector3 _knockBackDirection)
        {
            // The distance value is used directly as the size of the velocity change.
            m_rigidbody.AddForce(_knockBackDirection * _knockBackDistance, ForceMode.VelocityChange);
        }

        public override void DoDamage(int _damageAmount, Vector2 _damageDirection, float _toughnessReduction, float _stiffness)
        {
            // While m_isGod is set, a hit neither does damage nor raises hate.
            if(!m_isGod)
            {
                base.DoDamage(_damageAmount, _damageDirection, _toughnessReduction, _stiffness);
                OnHitBody();
            }
        }
        #endregion
        //------------------------受击-------------------------------
        public void OnHitBody()
        {
            // Every hit counts. The first hit makes it 1 and shows Wonder; the second makes it 2,
            // shows Alert and turns the doctor into a rival. If DoAlert has already set it to 1,
            // one hit is enough.
            hateClass++;

            if (hateClass > 1)
            {
                // The head effect changes only while the doctor is still friendly; later hits keep
                // raising the count with no new effect.
                if (!m_isRival&&!m_isDead)
                {
                    DespawnAllHUD();
                    m_headEffect = MonoSingleton<HUDManager>.Instance.GenerateHUDEffect(
                        m_HUDTransform, HeadEffectType.Alert);
                }

                m_isRival = true;
            }
            else
            {
                if (!m_isRival&&!m_isDead)
                {
                    DespawnAllHUD();
                    m_headEffect = MonoSingleton<HUDManager>.Instance.GenerateHUDEffect(
                    m_HUDTransform, HeadEffectType.Wonder);
                }
            }

            // The tree sees the updated level on every hit.
            behavior.SetVariableValue("hateClass", hateClass);
        }
        public override void Die()
        {

            base.Die();
            DespawnAllHUD();
            // Task-target death. A Reward task drops this doctor from its target list, and
            // "KillDoctor" is sent with the arguments from InitTask, so InitTask must have run
            // before a target dies.
            if (IsTarget)
            {
                Task task = MonoSingleton<TaskManager>.Instance.FindTaskByTaskID(((ITaskTarget)this).TaskID);
                if (task.TaskType.Equals(TaskType.Reward))
                {
                    task.m_targetList.Remove(this);
                }
                MonoSingleton<EventManager>.Instance.DispatchEvent("KillDoctor", m_eventArgs);
                TaskSpriteRenderer.gameObject.SetActive(false);
                if (m_dialog)
                {
                    Pooly.Despawn(m_dialog);
                }
                // Shows the target's last words from the task's dialogue for 8 seconds.
                m_dialog = MonoSingleton<DialogueManager>.Instance.ShowTaskDialogue(m_HUDTransform,
                    "Doctor", "side", task.m_sceneID, task.m_taskID, "Target", "lastWords", 8f);
                // Cleared so that the kill is reported only once.
                IsTarget = false;
            }


        }
        public override void InitTask(string _taskID)
        {
            base.InitTask(_taskID);
            m_eventArgs = new Hashtable();
            TaskEventArgs taskEventArgs = new TaskEventArgs("KillDoctor", 1);
            m_eventArgs.Add("TaskID", _taskID);
            m_eventArgs.Add("TaskEventArgs", taskEventArgs);
        }
        private void KnockDoorReact(Hashtable _args)
        {
            Obj_Base_Door _door = (Obj_Base_Door)_args["Door"];
            // Reacts only to doors within 10 units. The tree gets a flag and the door's position
            // to seek.
            if (Vector3.Distance(_door.transform.position, transform.position) <= 10)
            {
                behavior.SetVariableValue("isKnockDoor", true);
                behavior.SetVariableValue("seekDoorPosition", _door.transform.position);
            }
        }
        private void DoHeal()
        {
            PlayerController _playerController = MonoSingleton<UIManager>.Instance.m_playerController;
            // At full HP the player gets a message and pays nothing. With too little money nothing
            // happens and no message is shown.
            if (_playerController.CurrentHp == _playerController.TotalHp)
            {
                MonoSingleton<UIManager>.Instance.SetText("已经是满血了...",1.5f);
                return;
            }
            if(_playerController.Money>=m_price)
            {
                _playerController.ChangeMoney(-m_price);
                _playerController.ChangeHp(m_healHP, false);
            }
        }

        private void OnDestroy()
        {
            // Unregistering is skipped when the manager instance is null; the HUD is cleared in
            // both cases.
            if(MonoSingleton<EventManager>.Instance != null)
            {
                MonoSingleton<EventManager>.Instance.RemoveEventListener("KnockDoor", KnockDoorReact);
                MonoSingleton<EventManager>.Instance.RemoveEventListener("Break" + m_groupId.ToString(), DoAlert);
            }
            DespawnAllHUD();
        }

        private void DoAlert(Hashtable _args)
        {
            // A calm doctor goes to 1 with Wonder, a wondering one goes to 2 with Alert and
            // becomes a rival, and at 2 or more nothing changes.
            if (hateClass >= 2)
                return;
            if (hateClass == 1)
            {
                GenerateHeadEffect(HeadEffectType.Alert);
                hateClass = 2;
                m_isRival = true;
                behavior.SetVariableValue("hateClass", hateClass);
            }
            else
            {
                GenerateHeadEffect(HeadEffectType.Wonder);
                hateClass = 1;
                behavior.SetVariableValue("hateClass", hateClass);
            }
        }
    }
}
