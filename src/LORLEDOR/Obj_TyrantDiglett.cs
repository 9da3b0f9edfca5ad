/*
 * An NPC that steals a weapon or item and keeps its progress in shared Behavior tree variables
 * (isInit, targetObject, isAimTarget, isStealItem, isAppear). InitTyrantDiglett picks the target.
 * LockItem locks it and teleports beside it, and StoreStealItem hides it under the NPC. The two
 * steal-item fields are set and cleared together, so Die can rely on both when it puts the item
 * back into the world where the NPC fell. A hide trigger is switched off by HitByPlayer and
 * switched on again by SetHideTrigger. DisAppear is the removal path that does not drop the item.
 */
using BehaviorDesigner.Runtime;
using Ez.Pooly;
using UnityEngine;
using UnityEngine.AI;

namespace Multiverse.LORLEDOR {
    /// <summary>
    /// Tyrant diglett.
    /// When player enters room, steal item, move to a hidden hole wait player.
    /// </summary>
    public class Obj_TyrantDiglett : Obj_NonHumanType_NPC {
        /// <summary>
        /// The stolen object as a GameObject, kept alongside m_stealItem so it can be hidden,
        /// reparented and moved without casting.
        /// </summary>
        public GameObject m_stealItemGameObj;
        private LORLEDOR_Object m_stealItem;
        private bool isStealItem;
        /// <summary>
        /// Turned off by HitByPlayer and turned back on 0.3 seconds after SetHideTrigger runs.
        /// </summary>
        [SerializeField]
        private GameObject m_hideTrigger;
        /// <summary>
        /// Once true, GenerateHeadEffect stops spawning HUD effects, so none appear during the 0.1
        /// second delay before destruction.
        /// </summary>
        private bool m_isDisAppear = false;
        /// <summary>
        /// Makes SetHideTrigger schedule only one reactivation until HitByPlayer or SetHit clears
        /// it.
        /// </summary>
        private bool m_canHit;

        /// <summary>
        /// Fetches components and starting values directly. base.Awake is not called here.
        /// </summary>
        protected override void Awake () {
            animationController = GetComponent<AnimationController> ();
            behavior = GetComponent<Behavior> ();
            m_rigidbody = GetComponent<Rigidbody>();
            currentHP = maxHP;
            IsSuperArmor = false;
            // 用于受击闪烁效果
            defaultMaterial = GetComponent<SpriteRenderer>().material;
            // 用于寻路
            m_meshAgent = GetComponent<NavMeshAgent>();
            // Caches the NavMeshAgent's configured speed at startup.
            m_speed = m_meshAgent.speed;
            // 用于温度
            burnTemperature = 100f;
            // 用于温度
            temperature = MonoSingleton<Common>.Instance.currEnvironmentTemperature;
            // isInit stays false until InitTyrantDiglett accepts a valid item.
            behavior.SetVariableValue("isInit", false);
            UpdateBloodUI();
            m_isRival = true;
            m_stealItemGameObj = null;
            m_stealItem = null;
        }

        /// <summary>
        /// Only an Obj_Base_Weapon or Obj_Base_Item is accepted. Any other object, or null,
        /// destroys this NPC at once. If the object is accepted, the NPC moves to _position under
        /// the dynamic layer and gives the item to the tree as its target.
        /// </summary>
        public void InitTyrantDiglett(LORLEDOR_Object _item, Vector3 _position) {
            if(_item is Obj_Base_Weapon || _item is Obj_Base_Item) {
                m_stealItemGameObj = _item.transform.gameObject;
                m_stealItem = _item;
                transform.position = _position;
                transform.parent = MonoSingleton<ObjectManager>.Instance.m_dynamicLayer;
                // 寻找目标 偷东西
                behavior.SetVariableValue("targetObject", m_stealItemGameObj);
                // 设置一些属性
                m_isGod = false;
                m_isDead = false;
                behavior.SetVariableValue("isInit", true);
            }
            else {
                Debug.Log("Should not generate TyrantDiglett");
                Destroy(transform.gameObject);
            }
        }

        /// <summary>
        /// The item and weapon branches behave the same. If the player has already picked the
        /// target up, the target is dropped and isAimTarget becomes false. Otherwise the target is
        /// locked, the player's interaction with it ends, and the NPC teleports 0.4 units along
        /// world +z from it.
        /// </summary>
        public void LockItem() {
            // 锁定偷得物体
            if(m_stealItem != null) {
                if(m_stealItem is Obj_Base_Item) {
                    if((m_stealItem as Obj_Base_Item).hasPicked) {
                        m_stealItem = null;
                        m_stealItemGameObj = null;
                        behavior.SetVariableValue("isAimTarget", false);
                        behavior.SetVariableValue("targetObject", m_stealItemGameObj);
                    }
                    else {
                        (m_stealItem as Obj_Base_Item).isLocked = true;
                        behavior.SetVariableValue("isAimTarget", true);
                        // 取消选中的东西
                        MonoSingleton<Multiverse.LORLEDOR.UI.UIManager>.Instance.m_playerController.m_playerInteract.FinishInteract(m_stealItem);
                        // 主动寻敌
                        transform.position = m_stealItemGameObj.transform.position + Vector3.forward * 0.4f;
                        // Warp moves the NavMeshAgent's internal position to the teleported
                        // transform, so pathing starts from the new spot rather than the old one.
                        m_meshAgent.Warp(transform.position);
                    }
                }
                else if(m_stealItem is Obj_Base_Weapon) {
                    if((m_stealItem as Obj_Base_Weapon).hasPicked) {
                        m_stealItem = null;
                        m_stealItemGameObj = null;
                        behavior.SetVariableValue("isAimTarget", false);
                        behavior.SetVariableValue("targetObject", m_stealItemGameObj);
                    }
                    else {
                        (m_stealItem as Obj_Base_Weapon).isLocked = true;
                        behavior.SetVariableValue("isAimTarget", true);
                        // 取消选中的东西
                        MonoSingleton<Multiverse.LORLEDOR.UI.UIManager>.Instance.m_playerController.m_playerInteract.FinishInteract(m_stealItem);
                        // 主动寻敌
                        transform.position = m_stealItemGameObj.transform.position + Vector3.forward * 0.4f;
                        m_meshAgent.Warp(transform.position);
                    }
                }
                
            }
            else {
                Debug.Log("No Steal Target");
            }
        }

        /// <summary>
        /// Does the hit by player.
        /// </summary>
        public void HitByPlayer() {
            // Stopping the agent and clearing m_canHit means the next SetHideTrigger call will
            // schedule a fresh reactivation.
            behavior.SendEvent("HitByPlayer");
            m_hideTrigger.SetActive(false);
            m_meshAgent.isStopped = true;
            m_canHit = false;
        }

        /// <summary>
        /// After base death handling, the stolen item is unlocked, shown again, placed at the NPC's
        /// position and reparented to the static layer. This keeps it in the world when the NPC is
        /// destroyed.
        /// </summary>
        public override void Die() {
            base.Die();
            if(m_stealItem != null) {
                if(m_stealItem is Obj_Base_Weapon) {
                    (m_stealItem as Obj_Base_Weapon).isLocked = false;
                }
                else if(m_stealItem is Obj_Base_Item) {
                    (m_stealItem as Obj_Base_Item).isLocked = false;
                }
                
                m_stealItemGameObj.SetActive(true);
                m_stealItemGameObj.transform.position = transform.position;
                m_stealItemGameObj.transform.parent = MonoSingleton<ObjectManager>.Instance.m_staticLayer;
            }
        }

        /// <summary>
        /// Turns off animation and HUD, then destroys the NPC after 0.1 seconds. The stolen item
        /// stays hidden as a child and is destroyed with it.
        /// </summary>
        public void DisAppear() {
            m_isDisAppear = true;
            GetComponent<Animator>().enabled = false;
            DespawnAllHUD();
            Destroy(transform.gameObject, 0.1f);
        }

        /// <summary>
        /// Parenting the item under the NPC makes it travel with the NPC while hidden. The two tree
        /// flags mark the theft as complete.
        /// </summary>
        public void StoreStealItem() {
            if(m_stealItemGameObj != null) {
                m_stealItemGameObj.transform.parent = transform;
                m_stealItemGameObj.SetActive(false);
                isStealItem = true;
                // 设置状态为已偷盗到物品
                behavior.SetVariableValue("isStealItem", true);
                behavior.SetVariableValue("isAppear", false);
            }
        }

        /// <summary>
        /// Example: the first call sets m_canHit and schedules EnableGameObject. Repeated calls do
        /// nothing until HitByPlayer or SetHit resets the flag.
        /// </summary>
        public void SetHideTrigger() {
            if(!m_canHit) {
                m_canHit = true;
                // The method is invoked by its name as a string, so renaming EnableGameObject
                // breaks this without a compile error.
                Invoke("EnableGameObject", 0.3f);
            }
        }

        public void EnableGameObject() {
            m_hideTrigger.SetActive(true);
        }

        public void SetHit() {
            m_canHit = false;
        }

        /// <summary>
        /// Empty override, so knockback never moves this NPC.
        /// </summary>
        public override void DoKnockBack(float _knockBackDistance, Vector3 _knockBackDirection) {

        }

        /// <summary>
        /// Empty override, so toughness is never reduced.
        /// </summary>
        public override void ReduceToughness(float _amount, float _stiffness)
        {
            
        }

        public override void DoSuperArmor()
        {
            return;
        }

        /// <summary>
        /// Existing HUD is despawned first, so only one head effect is shown at a time.
        /// </summary>
        public override void GenerateHeadEffect(UI.HeadEffectType _headEffectType)
        {
            if(!m_isDisAppear) {
                DespawnAllHUD();
                m_headEffect = MonoSingleton<Multiverse.LORLEDOR.UI.HUDManager>.Instance.GenerateHUDEffect(m_HUDTransform, _headEffectType, -1f);
            }
        }

        /// <summary>
        /// The clip key is built from the action, for example "Hit" becomes "TyrantDiglett_Hit".
        /// </summary>
        public void PlaySound(string _action) {
            MonoSingleton<AudioManager>.Instance.PlaySound("TyrantDiglett_" + _action, AudioType.TyrantDiglett);
        }

        public void PlayMoveLoop() {
            MonoSingleton<AudioManager>.Instance.PlaySoundLoop("TyrantDiglett_Move", AudioType.TyrantDiglett);
        }

        private void OnTriggerEnter(Collider other) {
            
        }
    }
}
