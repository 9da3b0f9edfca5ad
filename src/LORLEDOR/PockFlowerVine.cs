/*
 * A stationary plant NPC with three skills that a Behavior tree chooses by name through
 * DoReleaseSkill. FixedUpdate counts down the three cooldowns stored as tree variables. VineWave
 * and VineStab fire prefab skills that are already attached. ContinuesStab uses InvokeRepeating to
 * run DoStab, which spawns eight stabs in a line toward the target, then ends the skill and
 * resets.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace Multiverse.LORLEDOR {
    public class PockFlowerVine : Obj_NonHumanType_NPC
    {
        // 藤蔓之扑
        public Skill_VineWave vineWave;
        // 藤蔓之刺
        public Skill_VineStab vineStab;
        // 连续直刺
        public GameObject m_continuesStabPrefab;
        private Skill_ContinuesStab continuesStab;
        /// <summary>
        /// Distance between stabs: stab n is spawned n times this gap from the vine.
        /// </summary>
        public float continuesStabGap;
        private float currentVineWaveCD;
        private float currentVineStabCD;
        private float currentContinuesStabCD;

        private Task m_task;

        // 连续直刺的次数
        private int index = 1;

        /// <summary>
        /// The skill direction at release, shared between DoReleaseSkill and the repeated DoStab
        /// calls.
        /// </summary>
        private Skill_VineStab m_vineStab;

        private Vector3 skillDirction;

        private Vector3 stabPosition;
        
        /// <summary>
        /// Runs base.Awake, then takes the player as target if none was assigned. The target is
        /// written to the tree even when it is still null.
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

        /// <summary>
        /// Each cooldown is read from the tree, reduced by the frame time (the fixed step inside
        /// FixedUpdate) and floored at zero. Example with a 0.02 step: 0.5 becomes 0.48, and 0.01
        /// becomes 0. The casts need these tree variables to hold floats.
        /// </summary>
        protected override void FixedUpdate()
        {
            // Set CD

            currentVineWaveCD = -Time.deltaTime + (float)behavior.GetVariable("currentVineWaveCD").GetValue();
            if(currentVineWaveCD <= 0f) {
                behavior.SetVariableValue("currentVineWaveCD", 0f);
            }
            else {
                behavior.SetVariableValue("currentVineWaveCD", currentVineWaveCD);
            }

            currentVineStabCD = -Time.deltaTime + (float)behavior.GetVariable("currentVineStabCD").GetValue();
            if(currentVineStabCD <= 0f) {
                behavior.SetVariableValue("currentVineStabCD", 0f);
            }
            else {
                behavior.SetVariableValue("currentVineStabCD", currentVineStabCD);
            }

            currentContinuesStabCD = -Time.deltaTime + (float)behavior.GetVariable("currentContinuesStabCD").GetValue();
            if(currentContinuesStabCD <= 0f) {
                behavior.SetVariableValue("currentContinuesStabCD", 0f);
            }
            else {
                behavior.SetVariableValue("currentContinuesStabCD", currentContinuesStabCD);
            }
            
        }

        public override void Die()
        {
            base.Die();
            MonoSingleton<FXManager>.Instance.CreateFX("PockFlowerVineDie", transform.position);
            MonoSingleton<AudioManager>.Instance.PlaySound("PockFlowerVine_Die", AudioType.NPC);
        }

        public override void DoReleaseSkill(string _skillName)
        {
            base.DoReleaseSkill(_skillName);
            switch(_skillName) {
                case "VineWave":
                    // Only x and z are used for the angle, so height differences do not tilt the
                    // wave.
                    skillDirction = ((GameObject)behavior.GetVariable("targetObject").GetValue()).transform.position - transform.position;
                    float _rotate = GetRotateByVector(new Vector2(skillDirction.x, skillDirction.z).normalized);
                    // 设置攻击点旋转
                    attackHand.transform.localEulerAngles = new Vector3(0f, 0f, _rotate);
                    // 释放技能
                    vineWave.ReleaseSkill();
                    MonoSingleton<AudioManager>.Instance.PlaySound("PockFlowerVine_Wave", AudioType.NPC);
                    break;
                case "VineStab":
                    // VineStab appears right under the target's current position.
                    vineStab.transform.position = ((GameObject)behavior.GetVariable("targetObject").GetValue()).transform.position;
                    vineStab.ReleaseSkill();
                    MonoSingleton<AudioManager>.Instance.PlaySound("PockFlowerVine_Stab", AudioType.NPC);
                    break;
                case "ContinuesStab":
                    skillDirction = ((GameObject)behavior.GetVariable("targetObject").GetValue()).transform.position - transform.position;
                    // Flattening and normalising makes continuesStabGap a horizontal distance in
                    // world units.
                    skillDirction.y = 0f;
                    skillDirction.Normalize();
                    MonoSingleton<AudioManager>.Instance.PlaySound("PockFlowerVine_ContinuesStab", AudioType.NPC);
                    // The first stab fires immediately and the rest follow every 0.15 seconds, so
                    // eight stabs take about 1.05 seconds.
                    InvokeRepeating("DoStab", 0f, 0.15f);

                    break;
                default:
                    Debug.Log("NO SUCH SIKLL!");
                    break;
            }
            
            
        }

        /// <summary>
        /// Moves the animation into its after-skill state when the tree ends a skill.
        /// </summary>
        public override void DoEndSkill(string _skillName)
        {
            base.DoEndSkill(_skillName);
            GetComponent<AnimationController>().SetAnimation(AnimationType.AfterSkill, 0);
        }

        /// <summary>
        /// Tells the tree the current skill has finished so it can move on.
        /// </summary>
        public override void AfterSkillFinished()
        {
            behavior.SetVariableValue("isCurrentSkillDone", true);
        }

        public override void DoKnockBack(float _knockBackDistance, Vector3 _knockBackDirection)
        {
            return;
        }

        /// <summary>
        /// Dos the stab.
        /// </summary>
        private void DoStab() {
            // Example with gap 1.5: the first stab is 1.5 units out and the eighth is 12 units out
            // along skillDirction.
            stabPosition = transform.position + skillDirction * continuesStabGap * index;
            // Each stab is parented under the vine and keeps the prefab's own rotation.
            continuesStab = Instantiate(m_continuesStabPrefab, stabPosition, m_continuesStabPrefab.transform.rotation, transform)
                .GetComponent<Skill_ContinuesStab>();
            continuesStab.ReleaseSkill();
            index++;
            // After the eighth stab, index reaches 9. Only that last stab gets an owner and ends
            // the skill. index goes back to 1 for the next cast, and CancelInvoke stops every
            // pending Invoke on this component.
            if(index > 8) {
                continuesStab.skillOwner = this;
                continuesStab.LastStabEndSkill();
                index = 1;
                CancelInvoke();
            }
            
        }
    }
}
