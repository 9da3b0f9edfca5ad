/*
 * Handles a trap hit. Begin finds the nearest LORLEDOR_Object in the parents, calls DoDizzy with
 * _times when that object is an Obj_Base_NPC, and starts DoDamage. DoDamage deals m_damage every
 * m_fireInterval seconds until m_lifeTimes runs out, then exits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ez.Pooly;
using Multiverse.LORLEDOR;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// Buff：夹伤
    /// </summary>
    public class SteelTrap : BaseBuff
    {
        public Transform m_fire;
        public int m_damage;    // 每秒造成多少伤害
        public float m_fireInterval;    // 燃烧伤害间隔，标准为1：每秒
        public bool m_isEnemy;
        public float m_speed;
        public LORLEDOR_Object m_obj;
        public UnityEngine.AI.NavMeshAgent m_meshAgent;

        public SteelTrap()
        {
            m_buffType = BUFFType.SteelTrap;
        }

        void Awake()
        {
            m_damage = 5;
            m_fireInterval = 0.5f;
        }

        public override void Begin(int _times)
        {
            base.Begin(_times);
            // GetComponentInParent checks this object first, then its parents.
            m_obj = GetComponentInParent<LORLEDOR_Object>();
            if (m_obj is Obj_Base_NPC)
            {
                (m_obj as Obj_Base_NPC).DoDizzy(_times);
            }

            StartCoroutine(DoDamage());

        }
        public void Update()
        {
        }
        public override void Exit()
        {
            base.Exit();
        }

        IEnumerator DoDamage()
        {
            // Example: 4 ticks at 0.5 s and 5 damage deal 20 over 2 s; a non-NPC object only
            // counts down.
            while (m_lifeTimes > 0)
            {
                yield return new WaitForSeconds(m_fireInterval);
                if (m_obj is Obj_Base_NPC)
                {
                    (m_obj as Obj_Base_NPC).DoDamage(m_damage, Vector2.up, 0, 0);
                }
                m_lifeTimes--;
            }
            Exit();
        }
    }
}
