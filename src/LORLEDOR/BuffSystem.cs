/*
 * Global entry point that attaches or removes buffs on a GameObject through its BuffContainer; a
 * null target is ignored when attaching.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class BuffSystem : MonoSingleton<BuffSystem>
    {
        public BUFFType m_buffChoose;

        public void AttachBuff(BUFFType _buffType, GameObject _go, int _times)
        {
            if (_go != null)
            {
                _go.GetComponent<BuffContainer>().AddBuff(_buffType, _times);
            }
        }

        public bool ReleaseBuff(BUFFType _buffType, GameObject _go)
        {
            BuffContainer container = _go.GetComponent<BuffContainer>();

            // Only the first buff of the requested type exits; the return value tells whether one
            // was found.
            for (int i = 0; i < container.m_buffList.Count; i++)
            {
                if (container.m_buffList[i].m_buffType == _buffType)
                {
                    container.m_buffList[i].Exit();
                    return true;
                }
            }

            return false;
        }
    }

}
