/*
 * An ice sword that dashes the player on each swing and handles its own hits. On a hit it damages
 * and chills enemies and NPCs, or breaks breakable objects. StartAttack starts an attack dash, and
 * EndAttack finishes it before the base end. OnTriggerEnter acts only for a picked-up sword whose
 * root is tagged Player. It casts a ray toward the hit collider against the Wall layer; if a wall
 * blocks it, the result is at most a wall effect instead of damage. An unblocked enemy or NPC
 * takes rolled damage, a temperature drop, optional knockback and an Attack event.
 */
using Ez.Pooly;
using Multiverse.LORLEDOR.UI;
using System;
using System.Collections;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Obj_IceSword : Obj_Base_MeleeWeapon
    {
        private int currDirection;

        public Obj_IceSword()
        {
            m_weaponName = "IceSword";
        }

        public override void StartAttack()
        {
            base.StartAttack();
            m_attackEvent.m_playerCtrl.AddAttackDash(m_normalDartleVelocity);
            AudioManager.Instance.PlaySound("IceSword_Attack", AudioType.Weapon);
        }

        public override void EndAttack()
        {
            // FinishAttackDash runs before base.EndAttack, the reverse of StartAttack's order.
            m_attackEvent.m_playerCtrl.FinishAttackDash();
            base.EndAttack();
        }

        protected override void OnTriggerEnter(Collider other)
        {
            // A sword lying on the ground has hasPicked false, so its trigger does nothing.
            if (hasPicked == false)
            {
                return;
            }
            if (other.gameObject != transform.root)
            {
                var _lorledorObj = other.transform.GetComponentInParent<LORLEDOR_Object>();
                string _triggerName = transform.root.gameObject.name;
                // Only a sword whose root is tagged Player deals damage here.
                if (transform.root.gameObject.CompareTag("Player"))
                {
                    RaycastHit _hitInfo;
                    Vector3 _toTarget;
                    if (other is BoxCollider)
                    {
                        // For a BoxCollider the aim point is offset by the collider's center, with
                        // center.y used as the world z offset. For example, center (1,2,0) on a
                        // target at (5,0,5) aims at (6,0,7) before subtracting the root position.
                        _toTarget = other.transform.position + new Vector3((other as BoxCollider).center.x, 0, (other as BoxCollider).center.y) - transform.root.position;
                    }
                    else
                    {
                        _toTarget = other.transform.position - transform.root.position;
                    }

                    // Flattening y keeps the ray horizontal. Its length is the flat distance, so
                    // only walls between the player and the target block the hit.
                    _toTarget.y = 0;
                    if (Physics.Raycast(transform.root.position, _toTarget, out _hitInfo, _toTarget.magnitude, 1 << LayerMask.NameToLayer("Wall")))
                    {
                        // m_canHitWall is cleared after one effect, so later wall contacts spawn
                        // nothing until it is set true again.
                        if (_lorledorObj is Obj_Base_Wall && m_canHitWall)
                        {
                            Transform hitWallEffect = Pooly.Spawn("HitWallEffect", _lorledorObj.transform.position, Quaternion.identity);
                            m_canHitWall = false;
                            TimeManager.Instance.StartCoroutine(TimeManager.Instance.DelayToInvokeDo(() =>
                            {
                                Pooly.Despawn(hitWallEffect);
                            }
                            , 1f)); ;
                        }
                    }
                    else
                    {
                        // _lorledorObj came from GetComponentInParent, so a hit on a child
                        // collider still finds the owning object.
                        if (other.transform.CompareTag("Enemy") || other.transform.CompareTag("NPC"))
                        {
                            Obj_Base_NPC _monster = _lorledorObj.GetComponent<Obj_Base_NPC>();
                            // Monsters with m_isGod set take no damage, temperature change or
                            // knockback.
                            if (_monster != null && !_monster.m_isGod)
                            {
                                DoHit(out int _damage, out BUFFType resultBuff);
                                // Random.value lies in [0,1], so a probability of 0.25 takes the
                                // critical branch about one hit in four. Both branches set the
                                // same start frozen temperature and differ only in how far the
                                // temperature drops.
                                if (UnityEngine.Random.value < m_criticalFrozenProbability)
                                {
                                    _monster.SetStartFrozenTemperature(m_startFrozenTemperature);
                                    _monster.ChangeTemperature(m_criticalDecreaseTemp);
                                }
                                else
                                {
                                    _monster.SetStartFrozenTemperature(m_startFrozenTemperature);
                                    _monster.ChangeTemperature(m_normalDecreaseTemp);
                                }
                                // The direction runs from the player root to the target. It is
                                // flattened to x/z for DoDamage and the event, and normalized for
                                // knockback.
                                Vector3 _knockBackDir = other.transform.position - transform.root.position;
                                Vector2 _direction = new Vector2(_knockBackDir.x, _knockBackDir.z);
                                _monster.DoDamage(_damage, _direction, m_toughnessReduction, m_stiffness);
                                if (UIManager.Instance.m_playerController.isSuckingBlood)
                                {
                                    // Life steal heals half the damage plus one, truncated. For
                                    // example, 7 damage heals (int)(3.5 + 1) = 4.
                                    UIManager.Instance.m_playerController.ChangeHp((int)(_damage * 0.5f + 1), true);
                                }
                                AudioManager.Instance.PlaySound(((IWeapon)this).Name + "Hit");
                                // The hit effect gets a random yaw, is parented to the target so
                                // it follows it, and is destroyed after one second.
                                float _angle = UnityEngine.Random.value * 360f;
                                Quaternion _quaternion = Quaternion.Euler(90, _angle, 0);
                                GameObject _tempEffect = GameObject.Instantiate(m_hitEffect, other.transform.position, _quaternion, other.transform);
                                GameObject.Destroy(_tempEffect, 1f);
                                AudioManager.Instance.PlaySound("HurtBody");
                                // Only KnockBack and KnockSwing move the target; any other effect
                                // leaves it in place.
                                if (m_attackEffect == AttackEffect.KnockBack)
                                {
                                    _knockBackDir = new Vector3(_knockBackDir.x, 0, _knockBackDir.z).normalized;
                                    _monster.DoKnockBack(m_knockBackDistance, _knockBackDir);
                                }
                                else if (m_attackEffect == AttackEffect.KnockSwing)
                                {
                                    _knockBackDir = new Vector3(_knockBackDir.x, 0, _knockBackDir.z).normalized;
                                    _monster.DoKnockSwing(m_knockBackDistance, _knockBackDir);
                                }
                                Hashtable _hashtable = new Hashtable();
                                _hashtable.Add("Direction", _direction);
                                EventManager.Instance.DispatchEvent("Attack", _hashtable);
                            }
                        }
                        else if (other.transform.root != transform.root && _lorledorObj is IBreakable)
                        {
                            if (_lorledorObj is Obj_Base_Decorator_Breakable)
                            {
                                // Breakable decorators take m_maxDamage rather than a rolled
                                // value.
                                Vector3 _knockBackDir = other.transform.position - transform.root.position;
                                Vector2 _direction = new Vector2(_knockBackDir.x, _knockBackDir.z);
                                GameObject _tempEffect = GameObject.Instantiate(m_hitEffect, other.transform.position, m_hitEffect.transform.rotation);
                                GameObject.Destroy(_tempEffect, 1f);
                                (_lorledorObj as Obj_Base_Decorator_Breakable).DoDamageToSelf(m_maxDamage);
                                Hashtable _hashtable = new Hashtable();
                                _hashtable.Add("Direction", _direction);
                                EventManager.Instance.DispatchEvent("Attack", _hashtable);
                            }
                            else
                            {
                                // Other breakables first clear the player's hidden state, then
                                // take rolled damage through the IBreakable found on the collider
                                // or its parents.
                                transform.root.GetComponent<PlayerController>().SetNotHiden();
                                if (other.transform.GetComponentInParent<IBreakable>() != null)
                                {
                                    other.transform.GetComponentInParent<IBreakable>().DoDamageToSelf(UnityEngine.Random.Range(MinDamage, MaxDamage));
                                    GameObject _tempEffect = GameObject.Instantiate(m_hitEffect, other.transform.position, m_hitEffect.transform.rotation);
                                    GameObject.Destroy(_tempEffect, 1f);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
