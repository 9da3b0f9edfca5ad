/*
 * Applies hits from the chain of a chain-anchor weapon whenever its trigger touches something, but
 * only while the weapon's root object is tagged Player. Damage is rolled from the owning
 * Obj_ChainAnchor's chain range. Enemies and NPCs that are not invulnerable get damage, a hit
 * effect, a sound, an optional push and an "Attack" event carrying the 2D hit direction. Breakable
 * objects take the same rolled damage through their own damage method instead.
 */
using System;
using System.Collections;
using UnityEngine;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR
{
    public class Obj_ChainAnchorChain : MonoBehaviour
    {
        /// <summary>
        /// Chooses whether an NPC hit pushes the target straight away (KnockBack) or swings it
        /// (KnockSwing); any other value applies no push.
        /// </summary>
        public AttackEffect m_attackEffect;

        /// <summary>
        /// Distance passed to both the knockback and the knock-swing call.
        /// </summary>
        public float m_knockBackDistance;

        private int m_maxDamage;
        private int m_minDamage;

        /// <summary>
        /// Supplies the damage range, toughness reduction, stiffness and hit-effect prefab, and is
        /// told of each NPC hit through ChainDoHit.
        /// </summary>
        public Obj_ChainAnchor m_chainAnchor;


        protected void OnTriggerEnter(Collider other)
        {
            if (other.gameObject != transform.root)
            {
                LORLEDOR_Object temp = other.transform.GetComponentInParent<LORLEDOR_Object>();
                string str = transform.root.gameObject.name;
                if (transform.root.gameObject.CompareTag("Player"))
                {
                    // Unity's integer Random.Range excludes the upper bound, so a chain range of 5
                    // to 10 yields 5 through 9.
                    int realDamage = UnityEngine.Random.Range(m_chainAnchor.m_minChainDamage, m_chainAnchor.m_maxChainDamage);

                    if (other.transform.CompareTag("Enemy") || other.transform.CompareTag("NPC"))
                    {

                        // Invulnerable NPCs (m_isGod) are skipped entirely: no damage, effect,
                        // sound or event.
                        if (temp.GetComponent<Obj_Base_NPC>() is Obj_Base_NPC attacked && !attacked.m_isGod)
                        {
                            m_chainAnchor.ChainDoHit();

                            // Direction runs from the wielder's root to the target; its X and Z
                            // form the 2D direction used for damage and for the Attack event.
                            Vector3 dir = (other.transform.position - transform.root.position);
                            Vector2 dir2D = new Vector2(dir.x, dir.z);
                            attacked.DoDamage(realDamage,dir2D, m_chainAnchor.m_toughnessReduction, m_chainAnchor.m_stiffness);
                            // While the player is sucking blood, it heals half the damage plus
                            // one, truncated: 7 damage heals (int)4.5 = 4.
                            if(UIManager.Instance.m_playerController.isSuckingBlood)
                            {
                                UIManager.Instance.m_playerController.ChangeHp((int)(realDamage*0.5f + 1),true);
                            }
                            // The effect is laid flat (90 degrees about X) with a random spin and
                            // parented to the target, so it follows the target for its one-second
                            // life.
                            float angleRnd = UnityEngine.Random.value * 360;
                            Quaternion quat = Quaternion.Euler(90, angleRnd, 0);

                            GameObject clone = Instantiate(m_chainAnchor.m_hitEffect, other.transform.position, quat, other.transform);
                            Destroy(clone, 1f);
                            Vector3 knockBackDir;
                            // This branch handles a target on the wielder's Z axis. Otherwise dir
                            // (2, 0, 4) gives (2, 0, 4).
                            if (dir.x == 0)
                            {
                                knockBackDir = new Vector3(0, 0, Mathf.Sign(dir.z));
                            }
                            else
                            {
                                knockBackDir = new Vector3(dir.x, 0, dir.z);
                            }
                            MonoSingleton<AudioManager>.Instance.PlaySound("HurtBody");

                            if(m_attackEffect == AttackEffect.KnockBack)
                            {
                                // Only X and Z are kept and the result is normalized, so the push
                                // is horizontal and of unit length; the distance comes from
                                // m_knockBackDistance.
                                knockBackDir = new Vector3(knockBackDir.x, 0, knockBackDir.z).normalized;
                                attacked.DoKnockBack(m_knockBackDistance, knockBackDir);
                            }
                            else if(m_attackEffect == AttackEffect.KnockSwing)
                            {
                                // The swing uses the raw wielder-to-target direction, not the
                                // axis-adjusted knockBackDir.
                                dir = new Vector3(dir.x, 0, dir.z).normalized;
                                attacked.DoKnockSwing(m_knockBackDistance, dir);
                            }
                  


                            // Listeners of the Attack event read the hit direction under the
                            // "Direction" key.
                            Hashtable directionData = new Hashtable();
                            directionData.Add("Direction", dir2D);
                            MonoSingleton<EventManager>.Instance.DispatchEvent("Attack", directionData);
                        }
                    }
                    else if (other.transform.root != transform.root && temp is IBreakable)
                    {
                        // Decorator breakables get an unparented effect at the prefab's own
                        // rotation and also raise the Attack event.
                        if (temp is Obj_Base_Decorator_Breakable)
                        {
                            Vector3 dir = (other.transform.position - transform.root.position);
                            Vector2 dir2D = new Vector2(dir.x, dir.z);
                            GameObject clone = Instantiate(m_chainAnchor.m_hitEffect, other.transform.position, m_chainAnchor.m_hitEffect.transform.rotation);
                            Destroy(clone, 1f);

                            (temp as Obj_Base_Decorator_Breakable).DoDamageToSelf(realDamage);

                            Hashtable directionData = new Hashtable();
                            directionData.Add("Direction", dir2D);
                            MonoSingleton<EventManager>.Instance.DispatchEvent("Attack", directionData);
                        }
                        else
                        {

                            // Other breakables first clear the player's hidden state, then take
                            // damage through the IBreakable found up the hierarchy.
                            transform.root.GetComponent<PlayerController>().SetNotHiden();
                            if (other.transform.GetComponentInParent<IBreakable>() != null)
                            {
                                other.transform.GetComponentInParent<IBreakable>().DoDamageToSelf(realDamage);
                                GameObject clone = Instantiate(m_chainAnchor.m_hitEffect, other.transform.position, m_chainAnchor.m_hitEffect.transform.rotation);
                                Destroy(clone, 1f);
                            }
                        }
                    }
                }
            }
        }
    }
}
