/*
 * Holds the buffs attached to one GameObject, at most one per BUFFType. AddBuff either restarts an
 * existing buff of that type or adds the matching component, links it back to this container and
 * starts it. RemoveBuff and RemoveAllBuff take buffs out again, the latter through each buff's own
 * Exit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class BuffContainer : MonoBehaviour
    {
        public List<BaseBuff> m_buffList;
        public GameObject m_firePrefab;

        void Start()
        {
            // The list exists only after Start, so AddBuff and RemoveAllBuff need Start to have
            // run first.
            m_buffList = new List<BaseBuff>();
        }

        public void AddBuff(BUFFType _buffType, int _times)
        {
            // A buff of the same type already present is restarted with the new count instead of
            // gaining a second component.
            for (int i = 0; i < m_buffList.Count; i++)
            {
                if (m_buffList[i].m_buffType == _buffType)
                {
                    m_buffList[i].ReStart(_times);
                    return;
                }
            }

            switch (_buffType)
            {
                case BUFFType.Fire:

                    FireBuff fire = gameObject.AddComponent<FireBuff>();
                    fire.m_buffContainer = this;
                    fire.Begin(_times);
                    m_buffList.Add(fire);
                    break;

                case BUFFType.Poison:

                    PoisonBuff poison = gameObject.AddComponent<PoisonBuff>();
                    poison.m_buffContainer = this;
                    poison.Begin(_times);
                    m_buffList.Add(poison);

                    break;

                case BUFFType.SteelTrap:

                    SteelTrap steelTrap =gameObject.AddComponent<SteelTrap>();
                    steelTrap.m_buffContainer = this;
                    steelTrap.Begin(_times);
                    m_buffList.Add(steelTrap);

                    break;
                case BUFFType.Freeze:

                    FreezeBuff freeze = gameObject.AddComponent<FreezeBuff>();
                    freeze.m_buffContainer = this;
                    freeze.Begin(_times);
                    m_buffList.Add(freeze);

                    break;
                // Any other BUFFType adds nothing.
                default:
                    break;
            }
        }

        public void RemoveBuff(BaseBuff _buffType)
        {
            m_buffList.Remove(_buffType);
        }

        public void RemoveAllBuff()
        {
            // Runs backwards because each Exit removes its buff from this list, which would skip
            // entries in a forward loop.
            for (int i = m_buffList.Count - 1; i >= 0; i--)
            {
                m_buffList[i].Exit();
            }
        }
    }

}
