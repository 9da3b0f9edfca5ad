/*
 * Plain Unity component holding a current and total HP pair, exposed both as public fields and as
 * matching pass-through properties.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class PlayerInfo : MonoBehaviour
    {
        public int m_currentHp;
        public int m_totalHp;

        public int CurrentHp
        {
            get { return m_currentHp; }
            set { m_currentHp = value; }
        }

        public int TotalHp
        {
            get { return m_totalHp; }
            set { m_totalHp = value; }
        }
    }
}
