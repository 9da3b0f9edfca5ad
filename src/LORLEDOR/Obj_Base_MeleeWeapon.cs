/*
 * A melee weapon that the player picks up or buys, holds in the right hand and swings through an
 * Animator. The Start and End calls for normal attack, charge and strong attack set the Animator's
 * WeaponStatus to 0, 1, 2 or -1 and drive the player's attack animation. The trigger callback
 * turns each contact into damage, buffs, lifesteal, knockback, effects and an "Attack" event.
 * Per-swing state (one durability loss, one wall effect, and pending destruction of a broken
 * weapon) is reset when the "AttackAnimationFinish" event reaches DoAttackFinish, so that event
 * must fire after each swing.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Ez.Pooly;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR
{
    public class Obj_Base_MeleeWeapon : Obj_Base_Weapon
    {
        /// <summary>
        /// Disabled while the weapon lies on the ground, enabled on pick-up or purchase, and
        /// disabled again when the weapon is abandoned.
        /// </summary>
        protected Animator m_animator;

        public ParticleSystem m_tailParticle;

        public BoxCollider m_attackTrigger;

        [HideInInspector]
        public int m_minStrongDamage;
        [HideInInspector]
        public int m_maxStrongDamage;
        [HideInInspector]
        public int m_minNormalDamage;
        [HideInInspector]
        public int m_maxNormalDamage;
        [HideInInspector]
        public float m_normalBackDistance;
        [HideInInspector]
        public float m_strongBackDistance;
        [HideInInspector]
        public float m_normalToughnessReduction;
        [HideInInspector]
        public float m_strongToughnessReduction;
        [HideInInspector]
        public float m_normalStiffness;
        [HideInInspector]
        public float m_strongStiffness;

        /// <summary>
        /// Lets only the first blocked wall contact of a swing spawn a hit-wall effect;
        /// DoAttackFinish resets it.
        /// </summary>
        protected bool m_canHitWall = true;

        /// <summary>
        /// Sent as the Direction argument of the Attack event when a breakable decorator is hit, in
        /// place of an attack direction.
        /// </summary>
        public float m_breakableShakeX = 0.1f;
        public float m_breakableShakeY = 0.1f;
        protected override void Awake()
        {
            base.Awake();
            // Registers the event that OnTriggerEnter dispatches for every landed hit on an NPC or
            // breakable decorator.
            MonoSingleton<EventManager>.Instance.AddEvent("Attack");
            m_animator = GetComponent<Animator>();
            m_animator.enabled = false;
        }

        protected override void Start()
        {
            base.Start();
            if (m_tailParticle)
            {
                m_tailParticle.Stop();
            }
            MonoSingleton<EventManager>.Instance.AddEvent("AttackAnimationFinish");
            // DoAttackFinish resets the per-swing flags. Without this listener, durability would
            // drop only on the first swing and a broken weapon would never be destroyed.
            MonoSingleton<EventManager>.Instance.AddEventListener("AttackAnimationFinish", DoAttackFinish);
        }

        public void EnableParticle()
        {
            if (m_tailParticle)
            {
                m_tailParticle.Play();
            }
        }

        public void DisableParticle()
        {
            if (m_tailParticle)
            {
                m_tailParticle.Stop();
            }
        }




        /// <summary>
        /// A locked weapon only shows a HUD message; otherwise pick-up needs room in the inventory.
        /// Every branch resets the sprite to the default material.
        /// </summary>
        public override void DoPick()
        {
            if (isLocked)
            {
                MonoSingleton<UI.UIManager>.Instance.m_playerController.GenerateHUDOnPlayer("这把武器被神秘力量承包了");
                this.GetSpriteRenderer().material = MonoSingleton<FXManager>.Instance.defaultMaterial;
                return;
            }
            if (!hasPicked)
            {
                if (MonoSingleton<UI.UIManager>.Instance.IsInventoryEmpty(this))
                {
                    m_attackEvent = MonoSingleton<UI.UIManager>.Instance.m_playerController.m_attackEvent;
                    // The weapon is parented to the player's right hand at zero offset and
                    // deactivated until it is used.
                    transform.parent = m_attackEvent.m_rightHand.transform;
                    Debug.Log("DoPick" + m_weaponName);
                    transform.localPosition = Vector3.zero;
                    transform.gameObject.SetActive(false);
                    MonoSingleton<UI.UIManager>.Instance.UpdateInventory(this);
                    // Ground colliders are removed or disabled while the weapon is carried;
                    // DoAbandon re-enables the box collider.
                    Destroy(dropCollider);
                    m_boxCollider.enabled = false;
                    hasPicked = true;
                    this.GetSpriteRenderer().material = MonoSingleton<FXManager>.Instance.defaultMaterial;
                    m_animator.enabled = true;
                }
                else
                {
                    MonoSingleton<UI.UIManager>.Instance.SetText("背包满了", 1.5f);
                    this.GetSpriteRenderer().material = MonoSingleton<FXManager>.Instance.defaultMaterial;
                }
            }
            else
            {
                MonoSingleton<UI.UIManager>.Instance.SetText("暂时无法拾取", 1f);
                this.GetSpriteRenderer().material = MonoSingleton<FXManager>.Instance.defaultMaterial;
            }
            
        }

        /// <summary>
        /// Returns false when the weapon is not held. Otherwise it drops the weapon at the player's
        /// position under the static layer, sets the animator's Direction to -1 before disabling
        /// it, and clears m_attackEvent. The attack methods then need a new pick-up or purchase
        /// before they can be used.
        /// </summary>
        public override bool DoAbandon(Vector3 _position)
        {
            if (hasPicked)
            {
                transform.parent = MonoSingleton<ObjectManager>.Instance.m_staticLayer;
                hasPicked = false;
                transform.gameObject.SetActive(true);
                m_boxCollider.enabled = true;
                transform.position = MonoSingleton<UI.UIManager>.Instance.m_player.position;
                m_weaponSpriteSetting.enabled = false;
                MonoSingleton<DropManager>.Instance.SetCollider(this);
                m_animator.SetFloat("Direction", -1);
                m_animator.enabled = false;
                m_attackEvent = null;
                return true;
            }
            else
            {
                Debug.Log("Abandon failed!");
                return false;
            }
        }

        public void DoMoveWeaponToAttackHand()
        {
            MoveToAttackHand();
        }

        public override void StartAttack()
        {
            base.StartAttack();
            MoveToAttackHand();
            m_animator.SetInteger("WeaponStatus", 0);
            m_attackEvent.m_playerCtrl.AnimationController.SetAnimation(AnimationType.Attack);
        }

        public override void EndAttack()
        {
            // The attack trigger is disabled first, so no further contacts are registered once the
            // attack ends.
            m_attackTrigger.enabled = false;
            base.EndAttack();
            RemoveFromAttackHand();
            m_animator.SetInteger("WeaponStatus", -1);
            m_attackEvent.m_playerCtrl.AnimationController.SetAnimation(AnimationType.AttackFinish);
            DisableParticle();
            MonoSingleton<AudioManager>.Instance.m_weaponAudioSource.Stop();
        }

        public override void StartCharge()
        {
            base.StartCharge();
            MoveToAttackHand();
            m_animator.SetInteger("WeaponStatus", 1);
            MonoSingleton<AudioManager>.Instance.PlaySound("SpecialAttack_Ready_Loop", AudioType.Charge);
        }

        public override void EndCharge()
        {
            base.EndCharge();
            RemoveFromAttackHand();
            m_animator.SetInteger("WeaponStatus", -1);
        }

        public override void StartStrongAttack()
        {
            base.StartStrongAttack();
            MoveToAttackHand();
            m_animator.SetInteger("WeaponStatus", 2);
            // The strong attack selects variant 1 of the player's attack animation.
            m_attackEvent.m_playerCtrl.AnimationController.SetAnimation(AnimationType.Attack, 1);
            // The sound name is the weapon name followed by "_SpecialAttack".
            MonoSingleton<AudioManager>.Instance.PlaySound(m_weaponName + "_SpecialAttack");
        }

        public override void EndStrongAttack()
        {
            m_attackTrigger.enabled = false;
            base.EndStrongAttack();
            RemoveFromAttackHand();
            m_animator.SetInteger("WeaponStatus", -1);
            m_attackEvent.m_playerCtrl.AnimationController.SetAnimation(AnimationType.AttackFinish);
        }

        protected virtual void DoHit(out int _damage, out BUFFType _buffType)
        {
            // Random.Range with ints excludes its maximum, so the +1 makes MaxDamage reachable;
            // for example MinDamage 5 and MaxDamage 8 roll 5 to 8.
            _damage = Random.Range(MinDamage, MaxDamage + 1);
            _buffType = m_buffType;

            // Durability drops once per swing however many targets the swing hits; DoAttackFinish
            // clears the flag.
            if (!m_durabilityChanged)
            {
                m_durabilityChanged = true;
                m_currItemDurability -= m_durabilityLoss;
                MonoSingleton<UI.UIManager>.Instance.UpdateWeapon(this);
            }
            // A broken weapon leaves the UI at once but is destroyed only in DoAttackFinish, after
            // the swing ends.
            if (m_currItemDurability <= 0)
            {
                Debug.Log(GetName() + " break!");
                MonoSingleton<UI.UIManager>.Instance.ClearWeapon();
                m_canBeDestroyed = true;
            }
        }

        protected override void OnTriggerEnter(Collider other)
        {
            // A weapon lying on the ground never deals damage.
            if (!hasPicked)
            {
                return;
            }
            if (other.gameObject != transform.root)
            {
                LORLEDOR_Object _obj = other.transform.GetComponentInParent<LORLEDOR_Object>();
                string _ownerName = transform.root.gameObject.name;
                // Only contacts from a weapon held by the player are handled.
                if (transform.root.gameObject.CompareTag("Player"))
                {
                    RaycastHit hit;
                    Vector3 _direction;
                    // For box colliders the target point is offset by the box center, with its x
                    // and y used as x and z. The y is then zeroed so the wall ray stays
                    // horizontal.
                    if (other is BoxCollider)
                    {
                        _direction = other.transform.position + new Vector3((other as BoxCollider).center.x , 0 , (other as BoxCollider).center.y) - transform.root.position;
                    }
                    else
                    {
                        _direction = other.transform.position - transform.root.position;
                    }
                    _direction.y = 0;
                    // Any Wall-layer collider between the player and the target cancels the hit.
                    // If the contact is itself a wall, the first such contact per swing spawns a
                    // pooled effect, which is despawned after a delay of 1.
                    if (Physics.Raycast(transform.root.position, _direction, out hit,_direction.magnitude, 1 << (LayerMask.NameToLayer("Wall"))))    //增强检测
                    {
                        if(_obj is Obj_Base_Wall && m_canHitWall)
                        {
                            Transform _hitWallEffect = Pooly.Spawn("HitWallEffect", _obj.transform.position, Quaternion.identity);
                            m_canHitWall = false;
                            MonoSingleton<TimeManager>.Instance.StartCoroutine(MonoSingleton<TimeManager>.Instance.DelayToInvokeDo(()=> {
                                Pooly.Despawn(_hitWallEffect);
                            },1));
                        }
                        return;
                    }
                    // Enemies and NPCs take damage only if they carry Obj_Base_NPC and are not in
                    // god mode.
                    if (other.transform.CompareTag("Enemy") || other.transform.CompareTag("NPC"))
                    {
                        Obj_Base_NPC npcDate = _obj.GetComponent<Obj_Base_NPC>();
                        if (npcDate != null && !npcDate.m_isGod)
                        {
                            int hitDamage;
                            BUFFType _hitBuffType;
                            DoHit(out hitDamage, out _hitBuffType);
                            // The buff follows m_buffType, the same value DoHit returns, and is
                            // attached to the collider's object with 5 as its argument.
                            switch (m_buffType)
                            {
                                case BUFFType.Null:
                                    break;
                                case BUFFType.Fire:
                                    MonoSingleton<BuffSystem>.Instance.AttachBuff(BUFFType.Fire, other.gameObject, 5);
                                    break;
                                case BUFFType.Poison:
                                    MonoSingleton<BuffSystem>.Instance.AttachBuff(BUFFType.Poison, other.gameObject, 5);
                                    break;
                                case BUFFType.Freeze:
                                    MonoSingleton<BuffSystem>.Instance.AttachBuff(BUFFType.Freeze, other.gameObject, 5);
                                    break;
                                default:
                                    break;
                            }
                            Debug.Log(other.gameObject.name);
                            Vector3 temp = other.transform.position - transform.root.position;
                            Vector2 direction = new Vector2(temp.x, temp.z);
                            npcDate.DoDamage(hitDamage, direction, this.m_toughnessReduction, this.m_stiffness);
                            //增加吸血
                            if (MonoSingleton<UI.UIManager>.Instance.m_playerController.isSuckingBlood)
                            {
                                // Lifesteal heals half the damage plus one, truncated; 10 damage
                                // heals 6 and 9 damage heals 5.
                                MonoSingleton<UI.UIManager>.Instance.m_playerController.ChangeHp((int)(hitDamage * 1f * 0.5f + 1), true);
                            }
                            MonoSingleton<AudioManager>.Instance.PlaySound(((IWeapon)this).Name + "Hit");
                            float rotation = Random.value * 360;
                            // Random spin about the vertical with a 90-degree tilt. The effect is
                            // parented to the target so it follows it, and it lasts 1 second.
                            Quaternion _dir = Quaternion.Euler(90, rotation, 0);
                            GameObject hiteffect = Instantiate(this.m_hitEffect, other.transform.position, _dir, other.transform);//产生的特效
                            Destroy(hiteffect, 1f);
                            MonoSingleton<AudioManager>.Instance.PlaySound("HurtBody");
                            // Knockback and knock-swing use m_knockBackDistance and the flattened,
                            // normalized direction from player to target.
                            if (m_attackEffect == AttackEffect.KnockBack)
                            {
                                temp = new Vector3(temp.x, 0, temp.z).normalized;
                                npcDate.DoKnockBack(m_knockBackDistance, temp);
                            }
                            else if (m_attackEffect == AttackEffect.KnockSwing)
                            {
                                temp = new Vector3(temp.x, 0, temp.z).normalized;
                                npcDate.DoKnockSwing(m_knockBackDistance, temp);
                            }
                            // Listeners of Attack get the hit direction in the x-z plane as a
                            // Vector2.
                            Hashtable _args = new Hashtable();
                            _args.Add("Direction", direction);
                            MonoSingleton<EventManager>.Instance.DispatchEvent("Attack", _args);
                        }
                    }
                    else if(other.transform.root != this.transform.root && _obj is IBreakable)
                    {
                        // Covers breakables outside the player's hierarchy. Decorators take
                        // m_maxDamage outright and raise the Attack event with the fixed shake
                        // vector.
                        if(_obj is Obj_Base_Decorator_Breakable)
                        {
                            Vector2 direction = new Vector2(m_breakableShakeX, m_breakableShakeY);
                            GameObject hiteffect = Instantiate(m_hitEffect, other.transform.position,
                                m_hitEffect.transform.rotation);//产生的特效
                            Destroy(hiteffect, 1f);
                            (_obj as Obj_Base_Decorator_Breakable).DoDamageToSelf(m_maxDamage);
                            Hashtable _args = new Hashtable();
                            _args.Add("Direction", direction);
                            MonoSingleton<EventManager>.Instance.DispatchEvent("Attack", _args);
                        }
                        else
                        {
                            // Other breakables call SetNotHiden on the player and take
                            // Random.Range(MinDamage, MaxDamage), whose maximum is exclusive (5 to
                            // 7 for 5 and 8). Neither breakable path calls DoHit, so neither costs
                            // durability.
                            transform.root.GetComponent<PlayerController>().SetNotHiden();
                            if (other.transform.GetComponentInParent<IBreakable>() != null)
                            {
                                other.transform.GetComponentInParent<IBreakable>().DoDamageToSelf(Random.Range(MinDamage, MaxDamage));
                                GameObject hiteffect = Instantiate(m_hitEffect, other.transform.position,
                                m_hitEffect.transform.rotation);//产生的特效
                                Destroy(hiteffect, 1f);
                            }
                        }
                        
                    }
                }
            }
        }

        /// <summary>
        /// Resets the once-per-swing flags and destroys the weapon if DoHit marked it broken; the
        /// event arguments are ignored.
        /// </summary>
        protected virtual void DoAttackFinish(Hashtable _args)
        {
            m_canHitWall = true;
            m_durabilityChanged = false;
            if (m_canBeDestroyed)
            {
                m_canBeDestroyed = false;
                Destroy(gameObject);
            }
            return;
        }

        /// <summary>
        /// Runs the successful pick-up steps without the lock and inventory-space checks.
        /// </summary>
        public override void DoBuy()
        {
            m_attackEvent = MonoSingleton<UI.UIManager>.Instance.m_playerController.m_attackEvent;
            transform.parent = m_attackEvent.m_rightHand.transform;
            transform.localPosition = Vector3.zero;
            transform.gameObject.SetActive(false);
            MonoSingleton<UI.UIManager>.Instance.UpdateInventory(this);
            Destroy(dropCollider);
            m_boxCollider.enabled = false;
            hasPicked = true;
            this.GetSpriteRenderer().material = MonoSingleton<FXManager>.Instance.defaultMaterial;
            m_animator.enabled = true;
        }
    }

}
