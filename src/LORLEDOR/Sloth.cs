/*
 * A simple hostile NPC. Awake takes the player as target, and its single "Attack" skill completes
 * as soon as it is released. Each skill callback moves the animation to its after-skill state, and
 * two of them report completion to the Behavior tree.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace Multiverse.LORLEDOR {
    /// <summary>
    /// NPC《安逸的怠惰》.
    /// </summary>
    public class Sloth : Obj_NonHumanType_NPC
    {
        private Task m_task;

        public Vector3 distance;
        
        private Vector3 skillDirction;

        /// <summary>
        /// Runs base.Awake, then takes the player as target if none was assigned. The target is
        /// written to the tree even when it is null.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            behavior = GetComponent<Behavior>();
            m_rigidbody = GetComponent<Rigidbody>();
            currentHP = maxHP;
            
            // 寻找目标
            if (!targetObject && MonoSingleton<UI.UIManager>.Instance.m_player)
            {
                targetObject = MonoSingleton<UI.UIManager>.Instance.m_player.gameObject;
            }     
            behavior.SetVariableValue("targetObject", targetObject);

            // 设置一些属性
            m_isGod = false;
            m_isDead = false;
            UpdateBloodUI();
            m_isRival = true;
        }

        public override void Die()
        {
            base.Die();
        }

        public override void DoReleaseSkill(string _skillName)
        {
            base.DoReleaseSkill(_skillName);
            switch (_skillName)
            {
                // Attack reports done on the same call that releases it, so the tree never waits
                // on it.
                case "Attack":
                    behavior.SetVariableValue("isCurrentSkillDone", true);
                    GetComponent<AnimationController>().SetAnimation(AnimationType.AfterSkill, 0);
                    break;
                default:
                    Debug.Log("NO SUCH SIKLL!");
                    break;
            }
            
        }

        public override void DoEndSkill(string _skillName)
        {
            base.DoEndSkill(_skillName);
            GetComponent<AnimationController>().SetAnimation(AnimationType.AfterSkill, 0);
        }

        /// <summary>
        /// Plays the after-skill animation and reports completion, the same as a released Attack.
        /// </summary>
        public override void AfterSkillFinished()
        {
            GetComponent<AnimationController>().SetAnimation(AnimationType.AfterSkill, 0);
            behavior.SetVariableValue("isCurrentSkillDone", true);
        }
    }
}
