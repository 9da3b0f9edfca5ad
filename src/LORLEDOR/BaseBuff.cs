/*
 * Base component for a timed buff: Begin stores the lifetime count, ReStart re-runs Begin with a
 * new count, and Exit unregisters the buff from its BuffContainer, then destroys the component
 * when isDestroy is set.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// buff base type;
    /// </summary>
    public class BaseBuff : MonoBehaviour, IPeriod
    {
        public int m_lifeTimes;
        public BUFFType m_buffType;
        public BuffContainer m_buffContainer;
        public bool isDestroy = true;

        public virtual void Begin(int _times)
        {
            m_lifeTimes = _times;
        }
        public virtual void ReStart(int _times)
        {
            Begin(_times);
        }

        public virtual void Exit()
        {
            m_buffContainer.RemoveBuff(this);

            if (isDestroy)
            {
                Destroy(this);
            }
        }
    }
}
