/*
 * A two-hand melee blade with a normal and a strong attack, whose damage, knockback, toughness
 * reduction and stiffness are swapped between two preset groups. Start and SetNormalAttack load
 * the normal group. StartStrongAttack freezes the player and loads the strong group, and
 * EndStrongAttack finishes the dash and restores the normal group. Picking up or buying the blade
 * parents it, inactive, to the player's right hand and switches the sub sprite to its held look.
 * Abandoning reverses this at the player's position. The dartle methods push the player along the
 * attack direction, and EndDartle zeroes the player's velocity.
 */
using Ez.Pooly;
using Multiverse.LORLEDOR.UI;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Obj_DoubleBlade : Obj_Base_MeleeWeapon
    {
        /// <summary>
        /// Child renderer whose sprite swaps between m_dropedSprite on the ground and
        /// m_pickedSprite once held.
        /// </summary>
        public SpriteRenderer m_subSpriteRenderer;
        public Sprite m_dropedSprite;
        public Sprite m_pickedSprite;
        /// <summary>
        /// Left-hand blade renderer, hidden when the blade is dropped.
        /// </summary>
        public SpriteRenderer m_leftHandSpriteRenderer;

        private int currDirection;
        private float preSpeed;

        public Obj_DoubleBlade()
        {
            m_weaponName = "DoubleBlade";
        }

        protected override void Start()
		{
			base.Start();
			// Same values as SetNormalAttack, so a fresh blade has normal stats before any strong
			// attack runs.
			MinDamage = m_minNormalDamage;
            MaxDamage = m_maxNormalDamage;
            m_knockBackDistance = m_normalBackDistance;
            m_toughnessReduction = m_normalToughnessReduction;
            m_stiffness = m_normalStiffness;
        }

        private void FixedUpdate()
        {
            if (m_attackEvent == null)
            {
                if (UIManager.Instance.m_playerController != null)
                {
                    m_attackEvent = UIManager.Instance.m_playerController.m_attackEvent;
                }
            }
            else
            {
                // There is no attacking check here, so the animator follows m_lastDir on every
                // change, even during an attack.
                if (currDirection != (int)m_attackEvent.m_playerCtrl.m_lastDir)
                {
                    currDirection = (int)m_attackEvent.m_playerCtrl.m_lastDir;
                    m_animator.SetFloat("Direction", currDirection);
                }
            }
        }

        public override void DoPick()
        {
            // A locked blade only shows a HUD message and resets its material; nothing is picked
            // up.
            if (isLocked)
            {
                UIManager.Instance.m_playerController.GenerateHUDOnPlayer("这把武器被神秘力量承包了");
                GetSpriteRenderer().material = FXManager.Instance.defaultMaterial;
                return;
            }
            // isLocked is already false at this point, so the else branch below is reached only
            // when the blade is already picked.
            if (!hasPicked && !isLocked)
            {
                if (UIManager.Instance.IsInventoryEmpty(this))
                {
                    // The blade goes under the right hand, inactive, so it sits in the inventory
                    // without showing. Its drop collider is destroyed; DoAbandon calls
                    // DropManager.SetCollider when it is dropped again.
                    transform.parent = UIManager.Instance.m_playerController.m_attackEvent.m_rightHand.transform;
                    Debug.Log("double blade do pick" + transform.name);
                    transform.localPosition = Vector3.zero;
                    transform.gameObject.SetActive(false);
                    UIManager.Instance.UpdateInventory(this);
                    Destroy(dropCollider);
                    m_boxCollider.enabled = false;
                    hasPicked = true;
                    m_subSpriteRenderer.sprite = m_pickedSprite;
                    m_animator.enabled = true;
                }
                else
                {
                    UIManager.Instance.SetText("背包满了", 1.5f);
                }
            }
            else
            {
                UIManager.Instance.SetText("暂时无法拾取", 1f);
            }
            // The material reset runs on every path that is not locked, including a full
            // inventory.
            GetSpriteRenderer().material = FXManager.Instance.defaultMaterial;
        }

        public override bool DoAbandon(Vector3 _position)
        {
            // Only a held blade can be dropped. Otherwise the method returns false so callers can
            // tell the drop did not happen.
            if (hasPicked)
            {
                transform.parent = ObjectManager.Instance.m_staticLayer;
                hasPicked = false;
                this.gameObject.SetActive(true);
                m_boxCollider.enabled = true;
                // The blade lands at the player's position under the static layer, with the
                // animator off and the sub sprite reset to its unrotated dropped look.
                transform.position = UIManager.Instance.m_player.position;
                m_weaponSpriteSetting.enabled = false;
                DropManager.Instance.SetCollider(this);
                m_animator.enabled = false;
                m_subSpriteRenderer.sprite = m_dropedSprite;
                m_subSpriteRenderer.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                m_leftHandSpriteRenderer.enabled = false;
                return true;
            }
            Debug.Log("Abandon failed!");
            return false;
        }

        public override void EndAttack()
        {
            base.EndAttack();
            // Every normal attack end also calls FinishAttackDash on the player.
            m_attackEvent.m_playerCtrl.FinishAttackDash();
        }

        public override void StartCharge()
        {
            AudioManager.Instance.PlaySound("SpecialAttack_Ready_Loop", AudioType.Charge);
            // Charging sets WeaponStatus to 1 and EndCharge sets it to -1. Neither method calls
            // the base implementation.
            m_animator.SetInteger("WeaponStatus", 1);
        }

        public override void EndCharge()
        {
            m_animator.SetInteger("WeaponStatus", -1);
        }

        public override void StartStrongAttack()
        {
            base.StartStrongAttack();
            // Any knockback coroutine is stopped and the player is frozen with
            // FreezeType.CanAddForce before the strong stats are loaded.
            m_attackEvent.m_playerCtrl.StopBeatBackCoroutine();
            m_attackEvent.m_playerCtrl.CurrRoleFSMMgr.ChangeToFreeze(FreezeType.CanAddForce);
            SetStrongAttack();
        }

        public override void EndStrongAttack()
        {
            base.EndStrongAttack();
            m_attackEvent.m_playerCtrl.FinishAttackDash();
            SetNormalAttack();
        }

        public void StartDartle()
        {
            // The 2D attack direction's y maps to world z and is normalized, with VelocityChange
            // passed through. For example, attackDir (3,4) with velocity 10 gives (6,0,8).
            m_attackEvent.m_playerCtrl.AddForce(
                m_normalDartleVelocity * new Vector3(m_attackEvent.m_playerCtrl.m_attackDir.x, 0, m_attackEvent.m_playerCtrl.m_attackDir.y).normalized, ForceMode.VelocityChange, 0);
        }

        public void StartStrongDartle()
        {
            m_attackEvent.m_playerCtrl.AddForce(
                m_strongDartleVelocity * new Vector3(m_attackEvent.m_playerCtrl.m_attackDir.x, 0, m_attackEvent.m_playerCtrl.m_attackDir.y).normalized, ForceMode.VelocityChange, 0);
        }

        public void EndDartle()
        {
            // Zeroing the Rigidbody velocity ends the dartle push in one step.
            m_attackEvent.m_playerCtrl.Rigidbody.velocity = Vector3.zero;
            Debug.Log("EndDartle");
        }

        private void OnEnable()
        {
            if (m_attackEvent)
            {
                currDirection = (int)m_attackEvent.m_playerCtrl.m_lastDir;
                m_animator.SetFloat("Direction", currDirection);
            }
        }

        public void SetNormalAttack()
        {
            MinDamage = m_minNormalDamage;
            MaxDamage = m_maxNormalDamage;
            m_knockBackDistance = m_normalBackDistance;
            m_toughnessReduction = m_normalToughnessReduction;
            m_stiffness = m_normalStiffness;
        }

        public void SetStrongAttack()
        {
            MinDamage = m_minStrongDamage;
            MaxDamage = m_maxStrongDamage;
            m_knockBackDistance = m_strongBackDistance;
            m_toughnessReduction = m_strongToughnessReduction;
            m_stiffness = m_strongStiffness;
        }

        public override void DoBuy()
        {
            // Same as a successful DoPick but without the lock, inventory-space or hasPicked
            // checks.
            transform.parent = UIManager.Instance.m_playerController.m_attackEvent.m_rightHand.transform;
            transform.localPosition = Vector3.zero;
            transform.gameObject.SetActive(false);
            UIManager.Instance.UpdateInventory(this);
            Destroy(dropCollider);
            m_boxCollider.enabled = false;
            hasPicked = true;
            GetSpriteRenderer().material = FXManager.Instance.defaultMaterial;
            m_subSpriteRenderer.sprite = m_pickedSprite;
            m_animator.enabled = true;
        }

        public void SetSpriteRenderer()
        {
            SpriteRenderer _spriteRenderer = transform.GetComponentInChildren<SpriteRenderer>();
            _spriteRenderer.gameObject.SetActive(true);
        }
    }
}
