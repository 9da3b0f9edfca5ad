/*
 * Base class for boss skill objects. Awake freezes the object's Animator at speed 0, ReleaseSkill
 * sets it to normal speed, and EndSkill freezes it again and reports m_skillName to skillOwner.
 * Subclasses must set the name, and skillOwner must be assigned before EndSkill runs.
 */
namespace Multiverse.LORLEDOR
{
    using UnityEngine;

    /// <summary>
    /// 技能父类
    /// </summary>
    public class Skill_Base : MonoBehaviour 
    {
        protected int m_skillID;
        
        public Obj_NonHumanType_NPC skillOwner;

        protected string m_skillName;
        
        /// <summary>
        /// 受Skill的turn on控制的animator
        /// </summary>
        protected Animator m_animator;

        protected virtual void Awake()
        {
            m_animator = GetComponent<Animator>();
            m_animator.speed = 0f;
        }

        public virtual void ReleaseSkill()
        {
            m_animator.speed = 1f;
        }

        public virtual void EndSkill()
        {
            m_animator.speed = 0f;
            skillOwner.DoEndSkill(m_skillName);
        }

        
    }
}
