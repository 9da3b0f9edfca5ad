/*
 * A melee hit component that the player's attack event drives. StartAttack reparents it onto the
 * attack hand, turns its box collider on and starts a dash. EndAttack moves it back onto the right
 * hand with the collider off and ends the dash. While the collider is on, OnTriggerEnter sorts the
 * contact by holder and target, rolls damage through DoHit, and applies damage, buffs, knockback,
 * hit effects and the weapon event. The wall-hit effect spawns once and then stays off until the
 * shared AttackAnimationFinish event runs DoAttackFinish, which re-arms it and carries out any
 * pending destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// The IWeapon properties read and write the public inspector fields. A value set in the
    /// inspector and a value set through the interface therefore share one store.
    /// </summary>
    public class Obj_Punch : LORLEDOR_Object, IWeapon, IDistributor
    {
        /// <summary>
        /// Cached in Start and fetched again in MoveToAttackHand if it is still null. Every hand,
        /// dash and player-animation call in this class goes through it.
        /// </summary>
        [HideInInspector]
        public AttackEvent m_attackEvent;
        /// <summary>
        /// DoHit rolls with Random.Range(int, int), whose upper bound is exclusive. A living target
        /// therefore takes m_minDamage to m_maxDamage - 1: bounds 3 and 6 give 3, 4 or 5, and equal
        /// bounds give that value. Breakable and combustible decorations take m_maxDamage itself.
        /// </summary>
        public int m_minDamage;
        public int m_maxDamage;
        /// <summary>
        /// Registered as an event in Awake and dispatched after hits. The m_eventType property
        /// reads and writes this same field.
        /// </summary>
        public string m_weaponEventName = "Attack";

        public SoundType m_soundType;
        /// <summary>
        /// Passed to DoKnockBack or DoKnockSwing, depending on m_attackEffect.
        /// </summary>
        public float m_knockBackDistance;

        //Dartle 突进速度，这个值乘以角色的速度即得到子弹模式下攻击时的突进速度，将该速度传入角色的AddForce()即可
        [SerializeField]
        private float m_dartleVelocity;

        /*耐久 改变之后 true 动画状态改变时改变耐久(只会在动画状态变为none时变成false)
        这样可以防止在攻击动画还在播放时 可被攻击到 可以造成额外的伤害*/
        private bool m_durabilityChanged;

        //是否可被摧毁 判断为false时在动画播放结束时 修改为true 然后摧毁
        private bool m_canBeDestroyed;

        //角色2D右手图片
        [SerializeField]
        private SpriteRenderer m_handSpriteRenderer;
        //角色2D右手动画
        private Animator m_animator;
        /// <summary>
        /// Cached and disabled in Awake, so the punch hurts nothing until MoveToAttackHand turns it
        /// on. The enemy-held branch also measures its hit direction from this collider's bounds
        /// centre.
        /// </summary>
        private BoxCollider m_boxCollider;
        public BUFFType m_buffType;

        public GameObject m_hitEffect;

        /// <summary>
        /// Cleared after the first wall effect spawns. Only DoAttackFinish sets it again.
        /// </summary>
        private bool m_canHitWall = true;

        /// <summary>
        /// Unity applies serialized field values after construction, so a saved m_attackSpeed
        /// replaces this default of 1.
        /// </summary>
        public Obj_Punch()
        {
            m_attackSpeed = 1f;
        }

        #region Obj_IWeapon Members

        public float m_attackSpeed;
        public WeaponType WeaponType
        {
            get;
            set;
        }

        public int m_itemDurability
        {
            get;
            set;
        }

        public int m_currItemDurability
        {
            get;
            set;
        }

        public float DartleVelocity
        {
            get
            {
                return m_dartleVelocity;
            }
            set { m_dartleVelocity = value; }
        }

        /// <summary>
        /// 最小攻击力
        /// </summary>
        public int MinDamage
        {
            get
            {
                return m_minDamage;
            }
            set
            { m_minDamage = value; }
        }

        /// <summary>
        /// 攻击力上限
        /// </summary>
        public int MaxDamage
        {
            get
            {
                return m_maxDamage;
            }
            set
            { m_maxDamage = value; }
        }

        public float AttackSpeed
        {
            get
            {
                return m_attackSpeed;
            }
            set
            { m_attackSpeed = value; }
        }

        /// <summary>
        /// Explicit implementation: the name is fixed and the setter discards its input.
        /// OnTriggerEnter reads this name through an IWeapon cast to build the hit sound key
        /// "PunchHit".
        /// </summary>
        string IWeapon.Name
        {
            get
            {
                return "Punch";
            }
            set
            {
            }
        }

        /// <summary>
        /// 武器攻击的声音类型
        /// </summary>
        public SoundType WeaponSoundType { get { return m_soundType; } set { m_soundType = value; } }

        /// <summary>
        /// 武器造成的伤害效果
        /// </summary>
        public AttackEffect m_attackEffect = AttackEffect.KnockSwing;
        public AttackEffect WeaponAttackEffect { get { return m_attackEffect; } set { m_attackEffect = value; } }

        /// <summary>
        /// 攻击事件类型名称
        /// </summary>
        public string m_eventType { get { return m_weaponEventName; } set { m_weaponEventName = value; } }

        public float m_attackDelaySpeed;
        /// <summary>
        /// 后摇时间
        /// </summary>
        public float DelaySpeed
        {
            get
            {
                return m_attackDelaySpeed;
            }
            set
            { m_attackDelaySpeed = value; }
        }

        /// <summary>
        /// Always returns 1, and assignments are ignored.
        /// </summary>
        public float ChargeTime
        {
            get
            {
                return 1;
            }
            set
            {
            }
        }

        #endregion

        /// <summary>
        /// Registers the weapon event name before any hit can dispatch it. The collider is turned
        /// off so a newly spawned punch cannot hit while it is not on the attack hand.
        /// </summary>
        private void Awake()
        {
            MonoSingleton<EventManager>.Instance.AddEvent(m_eventType);

            m_boxCollider = GetComponent<BoxCollider>();
            m_boxCollider.enabled = false;
            m_animator = GetComponent<Animator>();
        }
        /// <summary>
        /// Registers the shared AttackAnimationFinish name before subscribing to it, so
        /// DoAttackFinish runs on every dispatch of that event.
        /// </summary>
        private void Start()
        {
            MonoSingleton<EventManager>.Instance.AddEvent("AttackAnimationFinish");
            MonoSingleton<EventManager>.Instance.AddEventListener("AttackAnimationFinish", DoAttackFinish);

            m_attackEvent = UIManager.Instance.m_playerController.m_attackEvent;
        }

        public float m_toughnessReduction ;  //韧性消耗
        public float m_stiffness ;  //僵直

        /// <summary>
        /// Reads the bounds through the properties, so anything that changes MinDamage or MaxDamage
        /// changes the roll. The buff comes from the inspector field.
        /// </summary>
        public void DoHit(out int damage,out BUFFType buffType)
        {
            damage = Random.Range(MinDamage, MaxDamage);
            buffType = m_buffType;
        }

        /// <summary>
        /// 用于 PlayerController 中的 AttackEvent
        /// </summary>
        public void StartAttack()
        {
            // The punch is placed on the attack hand with its trigger on before the animator is
            // set to status 0 and the dash is added.
            MoveToAttackHand();
            m_animator.SetInteger("WeaponStatus", 0);
            m_attackEvent.m_playerCtrl.AddAttackDash(DartleVelocity);
        }
        /// <summary>
        /// 用于 PlayerController 中的 AttackEvent
        /// </summary>
        public void EndAttack()
        {
            // Reverses StartAttack: the collider goes off and the punch returns to the right hand
            // first. Then animator status -1 is set, the player plays AttackFinish and the dash
            // stops.
            RemoveFromAttackHand();
            m_animator.SetInteger("WeaponStatus", -1);
            m_attackEvent.m_playerCtrl.AnimationController.SetAnimation(AnimationType.AttackFinish, 0);
            m_attackEvent.m_playerCtrl.FinishAttackDash();
        }

        /// <summary>
        /// Resets the local transform after reparenting, so the hand pose alone decides where the
        /// punch sits. The z offset of 0.1 matches the one RemoveFromAttackHand uses.
        /// </summary>
        private void MoveToAttackHand()
        {
            // Covers a call made before Start has cached the attack event.
            if (m_attackEvent == null)
            {
                m_attackEvent = UIManager.Instance.m_playerController.m_attackEvent;
            }
            this.transform.parent = m_attackEvent.m_hand.transform;

            this.transform.localPosition = new Vector3(0, 0, 0.1f);
            this.transform.localRotation = Quaternion.identity;
            this.transform.localScale = Vector3.one;

            // Enables the trigger that makes OnTriggerEnter deal hits.
            this.transform.GetComponent<BoxCollider>().enabled = true;

            //可见性检查
            m_attackEvent.VisibilityHandUnderArm(HandShowType.RandomHide);

            //手部渲染层级设置
            if (m_attackEvent.m_parentOfHand.localEulerAngles.z <= 292.5f && m_attackEvent.m_parentOfHand.localEulerAngles.z > 112.5f)
            {
                // The z rotation of the attack hand's parent chooses its depth offset.
                // localEulerAngles returns values from 0 to 360. An angle of 200 lies in (112.5,
                // 292.5] and gives -0.2, while 30 or 300 give +0.2.
                m_attackEvent.m_parentOfHand.localPosition = new Vector3(0, 0, -0.2f);
            }
            else
            {
                m_attackEvent.m_parentOfHand.localPosition = new Vector3(0, 0, 0.2f);
            }

            m_handSpriteRenderer.enabled = true;
        }

        private void RemoveFromAttackHand()
        {
            // Reverses MoveToAttackHand: both hands are shown again, and the punch is parked on
            // the right hand with the same local offset, its trigger off and the hand sprite
            // hidden.
            m_attackEvent.VisibilityHandUnderArm(HandShowType.BothShow);

            this.transform.parent = m_attackEvent.m_rightHand.transform;

            Debug.Log("punch RemoveFromAttackHand"+this.transform.name);


            this.transform.localPosition = new Vector3(0, 0, 0.1f);
            this.transform.localRotation = Quaternion.identity;
            this.transform.GetComponent<BoxCollider>().enabled = false;
            this.transform.localScale = Vector3.one;


            m_handSpriteRenderer.enabled = false;
        }

        /// <summary>
        /// The branch depends on who holds the punch. A holder whose root is tagged Player hits
        /// enemies, NPCs and breakables. Any other holder hits the player or breakables that are
        /// not BT_Enemy. Contacts with the holder's own root object are ignored.
        /// </summary>
        protected void OnTriggerEnter(Collider other)
        {
            //排除空武器碰撞到武器持有者
            if (other.gameObject != transform.root.gameObject)
            {
                Transform otherTransform = other.transform;
                // Null when the collider has no LORLEDOR_Object above it. The "is" checks below
                // are false for null, but the Enemy/NPC branch calls GetComponent on it and needs
                // one to exist.
                LORLEDOR_Object hurtedObject = otherTransform.GetComponentInParent<LORLEDOR_Object>();

                //玩家（手）攻击的对象必须是怪或者东西
                if (transform.root.gameObject.CompareTag("Player"))
                {
                    //检查玩家的射线 如果有墙则返回
                    Vector3 direct;

                    //方向计算
                    if (other is BoxCollider)
                    {
                        // Aims at the box centre, with center.x added to x and center.y added to
                        // z. Example: a target at (4,0,2), centre (1,0.5) and holder at the origin
                        // give (5,0,2.5). The y component is then zeroed, so the check stays on
                        // the ground plane.
                        direct = otherTransform.position + new Vector3((other as BoxCollider).center.x, 0, (other as BoxCollider).center.y) - transform.root.position;
                    }
                    else
                    {
                        direct = otherTransform.position - transform.root.position;
                    }
                    direct.y = 0;
                    // The wall effect spawns before the wall ray test, so it appears even when
                    // that wall then blocks the hit. The one-second despawn runs as a TimeManager
                    // coroutine, so it does not depend on this punch staying alive.
                    if (hurtedObject is Obj_Base_Wall && m_canHitWall)
                    {
                        Transform hitWallEffect = Ez.Pooly.Pooly.Spawn("HitWallEffect", hurtedObject.transform.position, Quaternion.identity);

                        m_canHitWall = false;

                        MonoSingleton<TimeManager>.Instance.StartCoroutine(MonoSingleton<TimeManager>.Instance.DelayToInvokeDo(() => Ez.Pooly.Pooly.Despawn(hitWallEffect), 1.0f));
                    }

                    RaycastHit rayHit;
                    // Any Wall-layer hit between the holder and the target, within the target's
                    // distance, cancels the whole hit. The direction need not be normalised
                    // because Raycast takes the maximum distance separately.
                    if (Physics.Raycast(transform.root.position, direct, out rayHit,direct.magnitude,1<<LayerMask.NameToLayer("Wall")))
                    {
                        return;
                    }
                    
                    // The player is revealed through SetNotHiden before the god-mode check, so
                    // even a hit on a god-mode NPC reveals the player.
                    if (otherTransform.CompareTag("Enemy") || otherTransform.CompareTag("NPC"))
                    {
                        transform.root.GetComponent<PlayerController>().SetNotHiden();


                        Obj_Base_NPC npc = hurtedObject.GetComponent<Obj_Base_NPC>();

                        if (npc != null && !npc.m_isGod)
                        {
                            int damage;
                            BUFFType buffType;
                            // A single roll feeds the damage, the life steal and nothing else.
                            DoHit(out damage,out buffType);

                            //Hurt the target
                            switch (buffType)
                            {
                                // Fire and Poison attach a buff with argument 5 to the touched
                                // collider's object, which can be a child of the NPC. Every other
                                // buff type does nothing here.
                                case BUFFType.Null:
                                    break;
                                case BUFFType.Fire:
                                    MonoSingleton<BuffSystem>.Instance.AttachBuff(BUFFType.Fire, other.gameObject, 5);
                                    break;
                                case BUFFType.Poison:
                                    MonoSingleton<BuffSystem>.Instance.AttachBuff(BUFFType.Poison, other.gameObject, 5);
                                    break;
                                default:
                                    break;
                            }

                            // 位置修改
                            Vector3 direction = other.transform.position - transform.root.position;
                            // Flat direction from holder to target: world x and z become the 2D x
                            // and y. It is reused for the dispatched event.
                            Vector2 attackDir = new Vector2(direction.x, direction.z);
                            npc.DoDamage(damage, attackDir, m_toughnessReduction, m_stiffness);

                            //吸血
                            if (UIManager.Instance.m_playerController.isSuckingBlood)
                            {
                                // Heals half the damage plus one, truncated. For example, 7 damage
                                // gives (int)(3.5 + 1) = 4, and 0 damage still gives 1.
                                UIManager.Instance.m_playerController.ChangeHp((int)(damage * 0.5f + 1), true);
                            }

                            Debug.Log("hit 1" + other.name);
                            // Parented to the target so the effect follows it, unlike the effects
                            // in the other branches. It is destroyed after one second.
                            GameObject newHitEffect = GameObject.Instantiate(m_hitEffect, other.transform.position, m_hitEffect.transform.rotation, other.transform);
                            GameObject.Destroy(newHitEffect, 1);

                            MonoSingleton<AudioManager>.Instance.PlaySound(((IWeapon)this).Name + "Hit");

                            // KnockBack normalises the flat direction. KnockSwing passes it
                            // unnormalised, so its length, the holder-to-target distance, reaches
                            // DoKnockSwing.
                            if (m_attackEffect == AttackEffect.KnockBack)
                            {
                                direction = new Vector3(direction.x, 0, direction.z).normalized;
                                npc.DoKnockBack(m_knockBackDistance, direction);
                            }
                            else if (m_attackEffect == AttackEffect.KnockSwing)
                            {
                                direction = new Vector3(direction.x, 0, direction.z);
                                npc.DoKnockSwing(m_knockBackDistance, direction);
                            }

                            // Listeners of m_eventType get the 2D attack direction under the key
                            // "Direction". Only hits that pass the wall and god-mode checks get
                            // here.
                            Hashtable args = new Hashtable();
                            args.Add("Direction", attackDir);
                            MonoSingleton<EventManager>.Instance.DispatchEvent(m_eventType, args);
                        }
                    }
                    else if (otherTransform.transform.root != transform.root && hurtedObject is IBreakable)
                    {
                        // Reached for IBreakable targets outside the holder's hierarchy that are
                        // not tagged Enemy or NPC. Walls take no punch damage.
                        if (hurtedObject is Obj_Base_Wall)
                        {
                            return;
                        }
                        else if (hurtedObject is Obj_Base_Decorator_Breakable
                            || hurtedObject is Obj_Base_Decorator_Combustible)
                        {
                            // Breakable and combustible decorations take m_maxDamage without a
                            // roll and raise the weapon event. Unlike the other branches, this one
                            // does not reveal the player.
                            Vector3 direction = other.transform.position - transform.root.position;
                            Vector2 attackDir = new Vector2(direction.x, direction.z);

                            Debug.Log("hit 2" + other.name);
                            GameObject newHitEffect = GameObject.Instantiate(m_hitEffect, other.transform.position, m_hitEffect.transform.rotation);
                            GameObject.Destroy(newHitEffect, 1);
                            //摸过一次就消失
                            other.GetComponentInParent<IBreakable>().DoDamageToSelf(m_maxDamage);
                            Hashtable args = new Hashtable();
                            args.Add("Direction", attackDir);
                            MonoSingleton<EventManager>.Instance.DispatchEvent(m_eventType, args);
                        }else if (!(hurtedObject is Obj_Base_NPC))
                        {
                            // Any other breakable that is not an NPC reveals the player and takes
                            // a rolled amount. NPC types in this position get no effect at all.
                            transform.root.GetComponent<PlayerController>().SetNotHiden();

                            if (otherTransform.GetComponentInParent<IBreakable>() != null)
                            {
                                otherTransform.GetComponentInParent<IBreakable>().DoDamageToSelf(Random.Range(MinDamage, MaxDamage));
                                Debug.Log("hit 3 " + other.gameObject + "  " + other.name);
                                GameObject newHitEffect = GameObject.Instantiate(m_hitEffect, other.transform.position, m_hitEffect.transform.rotation);
                                GameObject.Destroy(newHitEffect, 1);
                            }

                        }
                    }
                }
                //敌人（手）攻击的对象
                else if (otherTransform.GetComponentInParent<PlayerController>() != null && otherTransform.CompareTag("Player"))
                {
                    // Enemy-held punch. This branch needs the touched collider itself tagged
                    // Player with a PlayerController above it. The direction runs from this
                    // punch's collider centre, not from the holder's root.
                    PlayerController target = otherTransform.GetComponentInParent<PlayerController>();
                    Vector3 direction = otherTransform.position - m_boxCollider.bounds.center;
                    Vector2 attackDir = new Vector2(direction.x, direction.z);

                    //Hurt the target
                    target.DoDamageToSelf(Random.Range(MinDamage, MaxDamage), attackDir);

                    target.AnimationController.SetAnimation(AnimationType.Hurt, 1);
                    Debug.Log("hit 4");
                    GameObject newHitEffect = GameObject.Instantiate(m_hitEffect, other.transform.position, m_hitEffect.transform.rotation);
                    GameObject.Destroy(newHitEffect, 1);

                }
                else if (hurtedObject is IBreakable && !(hurtedObject is BT_Enemy) && !otherTransform.root.CompareTag("Player"))
                {
                    // Enemy-held punch on a breakable that is not a BT_Enemy and not under a
                    // Player-tagged root. It takes a rolled amount, and no weapon event is raised.
                    Debug.Log("xx");
                    otherTransform.GetComponentInParent<IBreakable>().DoDamageToSelf(Random.Range(MinDamage, MaxDamage));
                    Debug.Log("hit 5");
                    GameObject newHitEffect = GameObject.Instantiate(m_hitEffect, other.transform.position, m_hitEffect.transform.rotation);
                    GameObject.Destroy(newHitEffect, 1);
                }
            }
        }

        /// <summary>
        /// Puts _material back on g's SpriteRenderer after the wait, skipping objects that were
        /// destroyed or have no SpriteRenderer.
        /// </summary>
        IEnumerator ResetHurtMaterial(GameObject g, Material _material, float _second)
        {
            yield return new WaitForSeconds(Time.timeScale * _second);
            if (g != null && g.GetComponent<SpriteRenderer>())
            {
                g.GetComponent<SpriteRenderer>().material = _material;
            }
        }

        /// <summary>
        /// Runs on every AttackAnimationFinish dispatch. It re-arms the wall effect, clears the
        /// durability flag and completes a deferred destroy.
        /// </summary>
        private void DoAttackFinish(Hashtable _args)
        {
            m_canHitWall = true;
            m_durabilityChanged = false;
            //只有当被Destroy生命的对象，且对属性动画结束后，实际Destroy
            if (m_canBeDestroyed)
            {
                // The flag is cleared before Destroy, so a repeated dispatch does not call Destroy
                // again.
                m_canBeDestroyed = false;
                Destroy(this.gameObject);
            }

        }

        public void RegisterDistributor()
        {
        }

        public void RemoveDistributor()
        {
        }
    }
}
