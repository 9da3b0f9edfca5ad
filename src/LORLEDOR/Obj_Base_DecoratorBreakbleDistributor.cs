/*
 * Makes a box that breaks from any hit of at least 1, since durability starts at 1. DoDamageToSelf
 * calls DoBreak once durability reaches 0. DoBreak turns off the collider, announces a "Break"
 * event and starts BoxBreak. BoxBreak shows the broken sprite, waits half a second, drops a "Box"
 * item at the spot and destroys the object. Awake needs a BoxCollider on the same GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LumenWorks.Framework.IO.Csv;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.UI;
using Multiverse.LORLEDOR.Map;
using DG.Tweening;

namespace Multiverse.LORLEDOR
{
    public class Obj_Base_DecoratorBreakbleDistributor : LORLEDOR_Object, IBreakable, IDistributor
    {
        public int m_durability { get; set; }
        public int m_currDurability { get; set; }

        private BoxCollider m_boxCollider;

        public string m_eventType
        {
            get
            {
                return "BreakBox";
            }

            set
            {
            }
        }



        void Awake()
        {
            m_durability = 1;
            m_currDurability = 1;
            m_boxCollider = GetComponent<BoxCollider>();
            m_boxCollider.enabled = true;
        }

        public void DoBreak()
        {
            // Disabling the collider at once stops further contacts during the half second before
            // the object is destroyed.
            m_boxCollider.enabled = false;
            MonoSingleton<EventManager>.Instance.DispatchEvent("Break", null);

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

        private IEnumerator BoxBreak()
        {
            SetSprite(MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Item", "Box_Broken"));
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
