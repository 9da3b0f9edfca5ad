/*
 * Boss NPC driven by a behavior tree. FixedUpdate counts down four skill cooldowns kept in the
 * tree. A hit that gets through starts the tree and refreshes the boss HP bar, while the empty
 * toughness and super-armor overrides keep the base handling from running. Death clears the
 * player's interactables, plays an effect, reports the task kill, destroys every summon the tree
 * recorded and, 3 seconds later, opens the settlement screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using DG.Tweening;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR
{
    public class Hierarch : Obj_HumanType_NPC
    {
        private PlayerController playerController;
        //CD
        private float currentExploreGasCD;
        private float currentSummonCD;
        private float currentThrowAcidCD;
        private float currentCommonCD;

        private Hashtable m_eventArgs;

        //-----------------------------初始化-------------------------------


        protected override void Awake()
        {
            base.Awake();
            UpdateBloodUI();

        }
        #region  Update
        
        public void FixedUpdate()
        {
            // The base step runs first. Then each of the four tree cooldowns is read, reduced by
            // deltaTime and written back, clamped at 0; 0.01 left with a step of 0.02 is written
            // as 0.
            base.FixedUpdate();
            currentExploreGasCD = (float)behavior.GetVariable("currentExploreGasCD").GetValue() - Time.deltaTime;
            if (currentExploreGasCD <= 0)
                behavior.SetVariableValue("currentExploreGasCD", 0f);
            else
                behavior.SetVariableValue("currentExploreGasCD", currentExploreGasCD);

            currentSummonCD = (float)behavior.GetVariable("currentSummonCD").GetValue() - Time.deltaTime;
            if (currentSummonCD <= 0)
                behavior.SetVariableValue("currentSummonCD", 0f);
            else
                behavior.SetVariableValue("currentSummonCD", currentSummonCD);

            currentThrowAcidCD = (float)behavior.GetVariable("currentThrowAcidCD").GetValue() - Time.deltaTime;
            if (currentThrowAcidCD <= 0)
                behavior.SetVariableValue("currentThrowAcidCD", 0f);
            else
                behavior.SetVariableValue("currentThrowAcidCD", currentThrowAcidCD);

            currentCommonCD = (float)behavior.GetVariable("currentCommonCD").GetValue() - Time.deltaTime;
            if (currentCommonCD <= 0)
                behavior.SetVariableValue("currentCommonCD", 0f);
            else
                behavior.SetVariableValue("currentCommonCD", currentCommonCD);

        }
        #endregion
        #region Die

        public override void Die()
        {
            base.Die();
            // Empties the player's list of interactable objects as soon as the boss dies.
            MonoSingleton<UIManager>.Instance.m_playerController.m_playerInteract.ClearAllInteractObj();
            MonoSingleton<FXManager>.Instance.CreateFX("BossDead",transform.position);
            if (IsTarget)
            {
                MonoSingleton<EventManager>.Instance.DispatchEvent("KillHierarch", m_eventArgs);
                TaskSpriteRenderer.gameObject.SetActive(false);
                IsTarget = false;
            }
            // The summoned objects are stored in the tree's "summonObjects" list. Each one is
            // destroyed and the list is then emptied, so it keeps no references to destroyed
            // objects.
            foreach (GameObject g in (List<GameObject>)behavior.GetVariable("summonObjects").GetValue())
            {
                Destroy(g);
            }
            ((List<GameObject>)behavior.GetVariable("summonObjects").GetValue()).Clear();
            // After 3 seconds the settlement panel is pushed. FinshAllLevel is called on it only
            // when CompareUIStack confirms "SettlementUI".
            StartCoroutine(MonoSingleton<TimeManager>.Instance.DelayToInvokeDo(()=>
            {
                MonoSingleton<UIController>.Instance.PushUIPanel("SettlementUI", false);
                if(MonoSingleton<UIController>.Instance.CompareUIStack("SettlementUI"))
                {
                    MonoSingleton<UIController>.Instance.PeekUIPanel().transform.GetComponentInChildren<SettlementUI>().FinshAllLevel();
                }
            },3f));
        }

        #endregion

        #region TaskEvent
        public override void InitTask(string _taskID)
        {
            base.InitTask(_taskID);
            // The minimap task marker is hidden right after the base setup; the kill is reported
            // through "KillHierarch" with these arguments.
            TaskMinimapSpriteRenderer.gameObject.SetActive(false);
            m_eventArgs = new Hashtable();
            TaskEventArgs taskEventArgs = new TaskEventArgs("KillHierarch", 1);
            m_eventArgs.Add("TaskID", _taskID);
            m_eventArgs.Add("TaskEventArgs", taskEventArgs);
        }
        #endregion
        #region Attack
        public void OnAttackBegan()
        {
            // Each call raises the right-hand weapon by 0.3 along its parent's y axis.
            rightHandWeapon.transform.localPosition += new Vector3(0, 0.3f, 0);
        }
        public void OnAttackEnd()
        {

        }
        #endregion
        #region  Talk

        public override void Talk(TalkType talkType, string eventName, string talkName)
        {
            if (m_dialog != null)
            {
                Ez.Pooly.Pooly.Despawn(m_dialog);
            }
            switch (talkType)
            {
                case TalkType.Interact:
                    // Bubbles last 3 seconds here, against 4 for the townsfolk.
                    m_dialog=MonoSingleton<DialogueManager>.Instance.ShowInteractDialogue(m_HUDTransform, "Hierarch", "default", talkName, 3f);
                    break;
                case TalkType.React:
                    m_dialog =MonoSingleton<DialogueManager>.Instance.ShowReactDialogue(m_HUDTransform, "Hierarch", talkName, 3f);
                    break;
                case TalkType.Soliloquize:
                    m_dialog = MonoSingleton<DialogueManager>.Instance.ShowSoliloquizeDialogue(m_HUDTransform, "Hierarch", "default", talkName, 3f);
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

        public override void DoDamage(int _damageAmount, Vector2 _damageDirection, float _toughnessReduction, float _stiffness)
        {
            if(!m_isGod)
            {
                // StartBehavior runs before the damage is applied. The HP bar is updated
                // afterwards, so it shows the health left after this hit.
                StartBehavior();
                base.DoDamage(_damageAmount, _damageDirection, _toughnessReduction, _stiffness);
                MonoSingleton<UIManager>.Instance.m_playerAndBossInfoUI.UpdateBossHpUI(currentHP, maxHP);
            }
        }

        /// <summary>
        /// Empty override: the base toughness handling never runs for this boss.
        /// </summary>
        public override void ReduceToughness(float _amount, float _stiffness)
        {
        }

        /// <summary>
        /// Empty override: nothing happens when super armor is triggered on this boss.
        /// </summary>
        public override void DoSuperArmor()
        {
        }

       

        #endregion
    }
}
