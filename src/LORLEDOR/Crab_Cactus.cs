/*
 * Enemy crab driven by a Behavior Designer tree. Awake points the tree at the player and marks the
 * crab hostile, and FixedUpdate counts down the jump cooldown that the tree keeps. The skill
 * callbacks raise the tree's "isCurrentSkillDone" flag so the tree can move on. Animation events
 * GetPosition and SetPosition slide the crab toward where its target stood, and touching the
 * player hurts the player and knocks them away.
 */
using UnityEngine;
using DG.Tweening;
using Multiverse.LORLEDOR.UI;
namespace Multiverse.LORLEDOR
{
    public class Crab_Cactus : Obj_NonHumanType_NPC
    {
        private float currentJumpCD;
        private Task m_task;
        public Vector3 distance;
        private Vector3 skillDirction;
        protected override void Awake()
        {
            base.Awake();
            behavior = GetComponent<BehaviorDesigner.Runtime.Behavior>();
            m_rigidbody = GetComponent<Rigidbody>();
            currentHP = maxHP;
            // The player is used only when no target was set in the inspector; either way the
            // result is written into the tree's "targetObject" variable so the tree and this
            // component aim at the same object.
            if (!targetObject && MonoSingleton<UIManager>.Instance.m_player)
                targetObject = MonoSingleton<UIManager>.Instance.m_player.gameObject;
            behavior.SetVariableValue("targetObject", targetObject);
            m_isGod = false;
            m_isDead = false;
            UpdateBloodUI();
            ////敌人
            m_isRival = true;
        }
        protected override void FixedUpdate()
        {
            // The cooldown lives in the tree variable, and the field is only scratch space. Each
            // physics step reads the variable, subtracts deltaTime and writes it back, clamped at
            // 0. With 0.03 left and a step of 0.02, 0.01 is written; on the next step the result
            // is -0.01, so 0 is written.
            currentJumpCD = (float)behavior.GetVariable("currentJumpCD").GetValue() - Time.deltaTime;
            if (currentJumpCD <= 0)
                behavior.SetVariableValue("currentJumpCD", 0f);
            else
                behavior.SetVariableValue("currentJumpCD", currentJumpCD);
        }
        #region Die

        public override void Die()
        {
            base.Die();
            MonoSingleton<FXManager>.Instance.CreateFX("CrabCactusDie",transform.position);
        }
        #endregion

        #region Skill
        public override void DoReleaseSkill(string _skillName)
        {
            base.DoReleaseSkill(_skillName);
            // Only "Jump" is handled here; any other name only logs.
            switch (_skillName)
            {
                case "Jump":
                    // Setting this flag is what tells the tree that the jump has finished.
                    behavior.SetVariableValue("isCurrentSkillDone", true);
                    GetComponent<AnimationController>().SetAnimation(AnimationType.AfterSkill);
                    break;
                default:
                    Debug.Log("NO SUCH SIKLL!");
                    break;
            }
        }
        public override void DoEndSkill(string _skillName)
        {
            base.DoEndSkill(_skillName);
            GetComponent<AnimationController>().SetAnimation(AnimationType.AfterSkill);
        }

        public override void AfterSkillFinished()
        {
            GetComponent<AnimationController>().SetAnimation(AnimationType.AfterSkill);
            behavior.SetVariableValue("isCurrentSkillDone", true);
        }
        #endregion

        #region Animation
        public void GetPosition()
        {
            // Takes a single snapshot of the offset to the target. SetPosition reuses it, so the
            // crab heads to where the target was at that moment rather than following it.
            distance= targetObject.transform.position-transform.position;
        }

        public void SetPosition()
        {
            // Each call moves one nineteenth of the stored offset, so 19 calls cover all of it; an
            // offset of (19,0,0) gives steps of 1. Translate's default Space.Self applies the step
            // along the crab's own axes.
            transform.Translate((distance/19f));
        }

        public void SetActive()
        {
            Debug.Log("setAcitve");
            // Activation is mirrored in two places: the tree variable and the Animator's
            // "IsActive" bool.
            behavior.SetVariableValue("isActive", true);
            GetComponent<Animator>().SetBool("IsActive", true);
        }

        public void PlayAttackSound()
        {
            MonoSingleton<AudioManager>.Instance.PlaySound("Crab_Cactus_Attack",AudioType.NPC);
        }
        #endregion
        private void OnTriggerEnter(Collider other)
        {
            // Contact hit on anything tagged "Player": 20 damage with no direction, then a
            // velocity change of 5 units along the line from the crab to the player, which ignores
            // the player's mass.
            if (other.gameObject.CompareTag("Player"))
            {
                Debug.Log("crabattack!");
                other.gameObject.GetComponent<PlayerController>().DoDamageToSelf(20,Vector2.zero);
                other.gameObject.GetComponent<Rigidbody>().AddForce((other.transform.position - transform.position).normalized*5,ForceMode.VelocityChange);
            }
        }
    }
}
