/*
 * Fills the introduction panel's text and icon from an object. The weapon version builds a
 * multi-line label from the IWeapon name, damage range and attack speed, then adds either the
 * current durability or an infinity sign. The item version writes a fixed label prefix and sets
 * the icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Multiverse.LORLEDOR.UI
{
    public class ShowIntroduction : MonoBehaviour
    {
        [SerializeField]
        private Text m_text;
        [SerializeField]
        private Image m_icon;

        private void Awake()
        {
        }

        public void ShowWeaponIntroduction(LORLEDOR_Object _obj)
        {
            // Requires an IWeapon. Example: MinDamage 3 and MaxDamage 7 show as "3-7".
            m_text.text = "武器：  " + (_obj as IWeapon).Name + "\n" +
                    "伤害：  " + (_obj as IWeapon).MinDamage + "-" + (_obj as IWeapon).MaxDamage + "\n" +
                    "攻速：  " + (_obj as IWeapon).AttackSpeed + "\n";
            // IDurable objects show their current durability, and all others show ∞.
            if(_obj is IDurable)
            {
                m_text.text += "耐久度：" + (_obj as IDurable).m_currItemDurability;
            }
            else
            {
                m_text.text += "耐久度：∞";
            }
            m_icon.sprite = _obj.SpriteForUI;
        }

        public void ShowItemIntroduction(LORLEDOR_Object _obj)
        {
            m_text.text = "道具名：  ";
            m_icon.sprite = _obj.SpriteForUI;
        }
    }
}
