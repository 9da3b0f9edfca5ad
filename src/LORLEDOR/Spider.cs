/*
 * A hostile NPC that fires a web projectile at its target. FixedUpdate counts down currentSpinCD
 * in the Behavior tree and floors it at zero. DoReleaseSkill("SpinWeb") creates the projectile,
 * aims it and launches it, then ends the skill and reports completion within the same call.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace Multiverse.LORLEDOR {
    public class Spider : Obj_NonHumanType_NPC
    {
        /// <summary>
        /// The speed the web is given at launch. With VelocityChange this is its speed in units per
        /// second, whatever its mass.
        /// </summary>
        [SerializeField]
        private float m_webFlySpeed;
        [SerializeField]
        private GameObject m_spinWebPrefab;
        private Skill_SpinWeb m_spinWeb;
        
        private float currentSpinCD;

        private Vector3 skillDirction;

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
            m_isGod = false;
            m_isDead = false;
            UpdateBloodUI();
            m_isRival = true;
        }

        /// <summary>
        /// Subtracts the frame time from the tree's currentSpinCD each physics step and writes 0
        /// once it runs out. The cast needs that variable to be a float.
        /// </summary>
        protected override void FixedUpdate()
        {
            // Set CD

            currentSpinCD = -Time.deltaTime + (float)behavior.GetVariable("currentSpinCD").GetValue();
            if(currentSpinCD <= 0f) {
                behavior.SetVariableValue("currentSpinCD", 0f);
            }
            else {
                behavior.SetVariableValue("currentSpinCD", currentSpinCD);
            }
        }

        public override void Die()
        {
            base.Die();
        }

        public override void DoReleaseSkill(string _skillName)
        {
            base.DoReleaseSkill(_skillName);
            switch(_skillName) {
                case "SpinWeb":
                    // The full 3D offset to the target is kept for the launch, while the angle
                    // uses only x and z.
                    skillDirction = ((GameObject)behavior.GetVariable("targetObject").GetValue()).transform.position - transform.position;
                    float _rotate = GetRotateByVector(new Vector2(skillDirction.x, skillDirction.z).normalized);
                    
                    // The web is not parented, so it flies on independently of the spider.
                    m_spinWeb = Instantiate(m_spinWebPrefab, transform.position, transform.rotation).GetComponent<Skill_SpinWeb>();
                    m_spinWeb.skillOwner = this;
                    m_spinWeb.ReleaseSkill();
                    // Applied after ReleaseSkill. An x rotation of 90 lays the web flat, and z is
                    // the heading angle minus 90.
                    m_spinWeb.transform.localEulerAngles = new Vector3(90f, 0f, _rotate - 90f);
                    // The 3D direction is normalised, so any height difference to the target tilts
                    // the flight.
                    m_spinWeb.transform.GetComponent<Rigidbody>().AddForce(skillDirction.normalized * m_webFlySpeed, ForceMode.VelocityChange);
                    // Ending the web skill and calling AfterSkillFinished right away makes the
                    // tree treat SpinWeb as instant.
                    m_spinWeb.EndSkill();
                    AfterSkillFinished();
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

        public override void AfterSkillFinished()
        {
            behavior.SetVariableValue("isCurrentSkillDone", true);
        }
    }
}
