/*
 * A human NPC that adds itself to PublicSecurityManager's police list on Awake and removes itself
 * on destroy. Dialogue goes through DialogueManager. Taking damage or receiving a wanted class of
 * 1 or more makes it hostile and passes alarmClass to its Behavior tree. Dying dispatches a task
 * event and a general police-death event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR {
    /// <summary>
    /// Policeman.
    /// </summary>
    public class Policeman : Obj_HumanType_NPC
    {
        /// <summary>
        /// Set to 1 by OnHitBody and then copied into the tree.
        /// </summary>
        private int alarmClass;

        private int hateClass;

        protected override void Awake() {
            base.Awake();
            // Paired with the removal in OnDestroy so the list does not keep destroyed policemen.
            MonoSingleton<PublicSecurityManager>.Instance.policemanList.Add(this);
        }

        public override void Talk(TalkType talkType, string eventName = null, string talkName = null)
        {
            // Any current speech bubble is returned to the pool before a new one is shown.
            if (m_dialog != null)
            {
                Ez.Pooly.Pooly.Despawn(m_dialog);
            }
            switch(talkType)
            {
                case TalkType.Interact:
                    m_dialog = MonoSingleton<DialogueManager>.Instance.ShowInteractDialogue(
                        m_HUDTransform, "Policeman", "default", talkName, 4);
                    break;

                case TalkType.React:
                    m_dialog = MonoSingleton<DialogueManager>.Instance.ShowReactDialogue(
                        m_HUDTransform, "Policeman", talkName, 4);
                    break;
                case TalkType.Soliloquize:
                    m_dialog = MonoSingleton<DialogueManager>.Instance.ShowSoliloquizeDialogue(
                        m_HUDTransform, "Policeman", "default", talkName, 4);
                    break;
                case TalkType.Quest:
                    break;
                default:
                    Debug.Log("no such talk type");
                    break;
            }
        }

        /// <summary>
        /// m_isGod blocks both the damage and the alarm reaction.
        /// </summary>
        public override void DoDamage(int _damageAmount, Vector2 _damageDirection, float _toughnessReduction, float _stiffness)
        {
            if(!m_isGod) {
                base.DoDamage(_damageAmount, _damageDirection, _toughnessReduction, _stiffness);
                OnHitBody();
            }
        }

        /// <summary>
        /// Any hit raises alarm level 1, shows an alert, and marks the policeman as a rival.
        /// </summary>
        public void OnHitBody() {
            alarmClass = 1;
            GenerateHeadEffect(HeadEffectType.Alert);
            m_isRival = true;
            behavior.SetVariableValue("alarmClass", alarmClass);
        }

        public override void Die()
        {
            base.Die();

            // KillPoliceman carries a TaskEventArgs of count 1 for task progress. KillOutPoliceman
            // is sent with null args.
            TaskEventArgs _argsKillPoliceman = new TaskEventArgs("KillPoliceman", 1);
            Hashtable eventArgs = new Hashtable();
            eventArgs.Add("TaskEventArgs", _argsKillPoliceman);
            MonoSingleton<EventManager>.Instance.DispatchEvent("KillPoliceman", eventArgs);

            MonoSingleton<EventManager>.Instance.DispatchEvent("KillOutPoliceman", null);
            DespawnAllHUD();
        }

        /// <summary>
        /// Example: 0 only writes 0 to the tree. 1 shows an alert and marks rival. 2 or more marks
        /// rival with no head effect. Nothing here clears m_isRival.
        /// </summary>
        public void SetWantedClass(int wantedClass) {
            if(wantedClass >= 1) {
                if(wantedClass == 1) {
                    GenerateHeadEffect(HeadEffectType.Alert);
                }
                m_isRival = true;
            }
            behavior.SetVariableValue("alarmClass", wantedClass);
        }

        private void OnDestroy() {
            // Checks that the singleton exists before removing from its list.
            if(MonoSingleton<PublicSecurityManager>.Instance != null) {
                MonoSingleton<PublicSecurityManager>.Instance.policemanList.Remove(this);
            }
            DespawnAllHUD();
        }
    }
}
