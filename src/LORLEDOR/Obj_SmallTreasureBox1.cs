/*
 * Small treasure box that breaks on any hit of 1 or more. It raises a "Break" event tagged as a
 * box and shows its opened sprite. After half a second it drops "Box" loot and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Obj_SmallTreasureBox1 : LORLEDOR_Object, IBreakable, IDistributor
    {
        BoxCollider m_boxCollider;

        public int m_durability { get; set; }
        public int m_currDurability { get; set; }

        /// <summary>
        /// Always "BreakBox"; assigned values are discarded.
        /// </summary>
        public string m_eventType {
            get { return "BreakBox"; }
            set { }
        }
        void Awake()
        {
            // With durability 1, one hit of 1 or more breaks the box, while a hit of 0 leaves it
            // intact.
            m_durability = 1;
            m_currDurability = 1;
            m_boxCollider = GetComponent<BoxCollider>();
            m_boxCollider.enabled = true;
        }

        public void DoBreak()
        {
            // The collider is switched off at once, so the box gets no further collider contacts
            // during the half-second delay before removal.
            m_boxCollider.enabled = false;

            Hashtable args = new Hashtable();
            args.Add("ObjectType", "Box");
            MonoSingleton<EventManager>.Instance.DispatchEvent("Break", args);
            StartCoroutine(BoxBreak());
        }
        public void DoDamageToSelf(int _damageAmount)
        {
            m_currDurability -= _damageAmount;
            if (m_currDurability <= 0)
            {
                DoBreak();
            }
        }

        IEnumerator BoxBreak()
        {
            SetSprite(MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Item", "SmallTreasureBox1_Opened"));
            yield return new WaitForSeconds(0.5f);
            m_boxCollider.enabled = false;
            MonoSingleton<DropManager>.Instance.DropItemByName("Box", transform.position);
            Destroy(gameObject);
        }

        public void RegisterDistributor()
        {
        }

        public void RemoveDistributor()
        {
        }
    }
}
