/*
 * Usable item that lays a steel trap at the player's position. DoUse does nothing when the player
 * is dead. It shows a message when a trap effect is already detected at that spot. Otherwise it
 * spawns the trap and lowers this item's durability by m_durabilityLoss.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Obj_SteelTrap : Obj_Base_Item, IUsable, IDurable
    {
        [SerializeField]
        int m_totalDurability;
        [SerializeField]
        int m_currDurability;

        [SerializeField]
        int m_durabilityLoss;

        void Awake()
        {
            m_name = "SteelTrap";
        }

        public int m_itemDurability { get { return m_totalDurability; } set { m_totalDurability = value; } }
        /// <summary>
        /// Capped only from above. Example: with a total of 3, setting 5 stores 3, while 1 minus a
        /// loss of 2 stores -1.
        /// </summary>
        public int m_currItemDurability { get { return m_currDurability; } set { if (value >= m_totalDurability) m_currDurability = m_totalDurability; else m_currDurability = value; } }

        public void DoUse(PlayerController _playerCtrl, System.Action<LORLEDOR_Object> buttonCallBack = null)
        {
            if (MonoSingleton<Multiverse.LORLEDOR.UI.UIManager>.Instance.m_playerController.CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Die))
            {
                return;
            }

            if (MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(_playerCtrl.transform.position, "Multiverse.LORLEDOR.SteelTrapEffect") != null)
            {
                MonoSingleton<Multiverse.LORLEDOR.UI.UIManager>.Instance.SetText("这个位置已经有捕兽夹了", 1.5f);
            }
            else
            {
                MonoSingleton<ObjectManager>.Instance.GenerateStaticObjectAndGet("SteelTrapDrop", _playerCtrl.transform.position, "null");
                m_currItemDurability -= m_durabilityLoss;
            }
        }
    }
}
