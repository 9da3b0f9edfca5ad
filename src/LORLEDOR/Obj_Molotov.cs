/*
 * A molotov weapon whose throw instantiates a flying bottle that carries the fire object it leaves
 * behind. Awake copies the weapon's temperature and buff settings onto that fire object.
 * FixedUpdate keeps the held weapon's animator facing the player's last direction. Pickup and
 * abandon toggle parent, active state, collider size and animator together, each undoing the
 * other.
 */
using System;
using UnityEngine;
using Ez.Pooly;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR
{
    public class Obj_Molotov : Obj_Base_ThrowWeapon
    {

        [SerializeField]
        private float m_range;
        [SerializeField]
        private float m_speed;
        [SerializeField]
        private float m_explosionForce;

        /// <summary>
        /// Last direction pushed to the animator; compared on each physics step so the parameter is
        /// written only when it changes.
        /// </summary>
        private int currDirection;

        private Animator m_animator;

        //molotov 对象池prefab名称
        public string m_molotovfabName;
        public GameObject m_molotovFly;
        public GameObject m_fire;

        protected override void Awake()
        {
            base.Awake();
            m_animator = GetComponent<Animator>();
            // The same fire object is passed to every thrown bottle, so its temperature and buff
            // values are set once here from the weapon's own settings.
            m_fire.GetComponent<Obj_MolotovFire>().m_resultTemperature = m_resultTemperature;
            m_fire.GetComponent<Obj_MolotovFire>().m_temperatureChange = m_temperatureChange;
            m_fire.GetComponent<Obj_MolotovFire>().m_buffType = m_buffType;
        }

        private void FixedUpdate()
        {
            // The attack event is fetched lazily because the player controller may not exist yet;
            // direction tracking begins on a later step.
            if(m_attackEvent == null)
            {
                if(UIManager.Instance.m_playerController != null)
                {
                    m_attackEvent = UIManager.Instance.m_playerController.m_attackEvent;
                }
            }
            else if (currDirection != (int)m_attackEvent.m_playerCtrl.m_lastDir)
            {
                currDirection = (int)m_attackEvent.m_playerCtrl.m_lastDir;
                m_animator.SetFloat("Direction", currDirection);
            }

        }
        public override void DoHit(Transform _owner, Quaternion _rotate, Vector2 _dir, Vector3 _endPos)
        {
            base.DoHit(_owner, _rotate, _dir, _endPos);
            int damage = UnityEngine.Random.Range(MinDamage, MaxDamage);

             // Unlike the grenade, each throw instantiates a new bottle instead of drawing one
             // from a pool.
             GameObject  molotovFlyObj = Instantiate(m_molotovFly, transform.position,transform.rotation, transform);
            molotovFlyObj.GetComponent<MolotovController>().Init(damage, m_range, m_speed, _endPos, _owner, m_fire);
            molotovFlyObj.transform.localRotation = _rotate;

        }

        public override void DoPick()
        {
            // A locked weapon only shows a HUD message and returns before the material reset at
            // the end.
            if (isLocked)
            {
                UIManager.Instance.m_playerController.GenerateHUDOnPlayer("这把武器被神秘力量承包了");
                return;
            }

            if (!hasPicked && !isLocked)
            {

                if (UIManager.Instance.IsInventoryEmpty(this))
                {
                    // A held weapon sits inactive at the player's right hand.
                    transform.parent = UIManager.Instance.m_playerController.m_attackEvent.m_rightHand.transform;
                    Debug.Log("base do pick" + transform.name);
                    transform.localPosition = Vector3.zero;
                    transform.gameObject.SetActive(false);
                    //设置背包和武器栏
                    UIManager.Instance.UpdateInventory(this);
                    
                    Destroy(dropCollider);

                    // The collider is shrunk by 1.5 here and grown by 1.5 in DoAbandon, so a
                    // pick-and-drop pair restores its size.
                    m_boxCollider.size = m_boxCollider.size / 1.5f;
                    m_boxCollider.enabled = false;


                    hasPicked = true;
                    m_animator.enabled = true;
                }
                else
                {
                    UIManager.Instance.SetText("背包满了", 1.5f);
                }
            }
            else
            {
                UIManager.Instance.SetText("暂时无法拾取", 1);
            }
            // Runs on every unlocked path, including the full-inventory and already-picked cases.
            GetSpriteRenderer().material = MonoSingleton<FXManager>.Instance.defaultMaterial;
        }

        override public bool DoAbandon(Vector3 _position)
        {
            if (hasPicked)
            {
                // Dropping moves the weapon to the static layer at the player's position and
                // reactivates it; if the weapon is not held, nothing changes and false is
                // returned.
                transform.parent = MonoSingleton<ObjectManager>.Instance.m_staticLayer;
                hasPicked = false;

                transform.gameObject.SetActive(true);
                m_boxCollider.enabled = true;
                transform.position = UIManager.Instance.m_player.position;

                m_weaponSpriteSetting.enabled = false;
                m_boxCollider.size = m_boxCollider.size * 1.5f;
                MonoSingleton<DropManager>.Instance.SetCollider(this);
                m_animator.enabled = false;
                return true;
            }
            Debug.Log("Abandon failed!");
            return false;
        }
    }
}
