/*
 * Ranged enemy crab that uses the same Awake and cooldown scheme as the cactus crab, counting down
 * "currentShootCD" instead. Every frame Update turns the straw sprite toward the target. The
 * "Shoot" skill spawns a cola projectile at the shoot point, aims it at the tree's current target,
 * gives it speed and then reports the skill as finished within the same call. SetActive starts the
 * tree and the animator and makes the straw visible.
 */
using UnityEngine;
using DG.Tweening;
using Multiverse.LORLEDOR.UI;
namespace Multiverse.LORLEDOR
{
    public class Crab_Cola : Obj_NonHumanType_NPC
    {
        private float currentShootCD;
        private Task m_task;
        public Vector3 distance;
        private Vector3 skillDirction;
        [SerializeField]
        private float m_colaFlySpeed;
        [SerializeField]
        private GameObject m_shootColaPrefab;
        [SerializeField]
        private GameObject m_shootPoint;
        private Skill_ShootCola m_shootCola;
        [SerializeField]
        private Transform m_straw;
        [SerializeField]
        private float targetOffset;
        [SerializeField]
        private float angleOffset;
        protected override void Awake()
        {
            base.Awake();
            behavior = GetComponent<BehaviorDesigner.Runtime.Behavior>();
            m_rigidbody = GetComponent<Rigidbody>();
            currentHP = maxHP;
            if (!targetObject && MonoSingleton<UIManager>.Instance.m_player)
                targetObject = MonoSingleton<UIManager>.Instance.m_player.gameObject;
            behavior.SetVariableValue("targetObject", targetObject);
            m_isGod = false;
            m_isDead = false;
            UpdateBloodUI();
            ////敌人
            m_isRival = true;
        }
        private void Update()
        {
            // Vector3.Angle is unsigned (0 to 180), so the sign of x picks the side. With a target
            // at x ≤ 0 the angle is used as it is; otherwise 360 minus it is used. An angle of 30
            // with the target at +x gives 330 plus angleOffset.
            Vector3 atob = targetObject.transform.position-transform.position;
            if(atob.x<=0)
                m_straw.transform.localRotation=Quaternion.Euler(new Vector3(0,0,Vector3.Angle(transform.forward,atob)+angleOffset));
            else
                m_straw.transform.localRotation=Quaternion.Euler(new Vector3(0,0, 360-Vector3.Angle(transform.forward, atob) + angleOffset));
        }
        protected override void FixedUpdate()
        {
            // The same read, subtract and clamp-at-0 countdown as the cactus crab, applied to the
            // tree's "currentShootCD".
            currentShootCD = (float)behavior.GetVariable("currentShootCD").GetValue() - Time.deltaTime;
            if (currentShootCD <= 0)
                behavior.SetVariableValue("currentShootCD", 0f);
            else
                behavior.SetVariableValue("currentShootCD", currentShootCD);
        }
        #region Die

        public override void Die()
        {
            base.Die();
            Debug.Log("ddddie");
            MonoSingleton<FXManager>.Instance.CreateFX("CrabColaDie",transform.position);
        }
        #endregion

        #region Skill
        public override void DoReleaseSkill(string _skillName)
        {
            base.DoReleaseSkill(_skillName);
            switch (_skillName)
            {
                case "Shoot":
                    Debug.Log("asdzvv");
                    // The aim comes from the tree's "targetObject" variable, not from the field,
                    // and is measured from the shoot point rather than the body, then shifted by
                    // targetOffset in z.
                    skillDirction = ((GameObject)behavior.GetVariable("targetObject").GetValue()).transform.position - m_shootPoint.transform.position+new Vector3(0,0,targetOffset);
                    // Only the x–z part of the aim is normalised and turned into an angle; it is
                    // used below for the projectile's z rotation.
                    float angle=GetRotateByVector(new Vector2(skillDirction.x,skillDirction.z).normalized);
                    Debug.Log(skillDirction);
                    MonoSingleton<AudioManager>.Instance.PlaySound("Crab_Cola_Attack",AudioType.NPC);
                    // The projectile is spawned with the crab's rotation. Its owner is assigned
                    // before ReleaseSkill and EndSkill are called on it.
                    m_shootCola = Instantiate(m_shootColaPrefab, m_shootPoint.transform.position, transform.rotation).GetComponent<Skill_ShootCola>();
                    m_shootCola.skillOwner = this;
                    m_shootCola.ReleaseSkill();
                    // Set after ReleaseSkill. The x of 90 lays the projectile flat, and the z
                    // angle is shifted by -90 from GetRotateByVector's result.
                    m_shootCola.transform.localEulerAngles = new Vector3(90, 0, angle - 90);
                    // The force uses the full 3D direction, including y. A projectile at rest
                    // therefore ends up moving at exactly m_colaFlySpeed.
                    m_shootCola.transform.transform.GetComponent<Rigidbody>().AddForce(skillDirction.normalized * m_colaFlySpeed, ForceMode.VelocityChange);
                    m_shootCola.EndSkill();
                    // Shooting has no wind-down: the animation is reset and the tree is told the
                    // skill is done right after launch.
                    AfterSkillFinished();
                    break;
                default:
                    Debug.Log("NO SUCH SIKLL!");
                    break;
            }
        }
        public override void DoEndSkill(string _skillName)
        {
            Debug.Log("DoEndSkill!!!");
            base.DoEndSkill(_skillName);
            GetComponent<AnimationController>().SetAnimation(AnimationType.AfterSkill);
        }

        public override void AfterSkillFinished()
        {
            Debug.Log("AfterSkillFinished!!!");
            GetComponent<AnimationController>().SetAnimation(AnimationType.AfterSkill);
            behavior.SetVariableValue("isCurrentSkillDone", true);
        }
        #endregion

        #region Animation


        public void SetActive()
        {
            Debug.Log("setAcitve");
            behavior.SetVariableValue("isActive", true);
            GetComponent<Animator>().SetBool("IsActive", true);
            // The straw sprite appears only once the crab is activated.
            m_straw.GetComponent<SpriteRenderer>().enabled = true;
        }
        public void AAA()
        {Debug.Log("AAAAAAAAAAAAAAAAAAA");}
        #endregion
    }
   
}
