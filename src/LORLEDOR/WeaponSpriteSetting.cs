/*
 * Keeps a held weapon's sprites drawn in line with the hand it sits under. Each frame it copies
 * the parent hand sprite's sorting order to the weapon sprite, the optional hand sprites and the
 * trail. When mirroring is on, it flips the hand and weapon sprites and mirrors the weapon's x
 * offset and z rotation for animation directions above 5. The component disables itself in Awake
 * and runs only once something enables it, as AttackEvent's EquipWeapon does; disabling resets the
 * weapon sprite and trail orders to 0.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class WeaponSpriteSetting : MonoBehaviour
    {
        public Vector3 m_spriteOffsetPosition;
        public Vector3 m_spriteOffsetRotation;
        public bool m_isPlayAnimationWhileAttacking;
        [SerializeField]
        private bool m_needMirrorSpriteAccordingToDirection;
        public SpriteRenderer m_spriteRendererInChildSprite;
        public SpriteRenderer m_spriteRendererInChildHandSprite;
        [SerializeField]
        private TrailRenderer m_trailRendererInChildTrail;
        private AnimationController m_animatorControllerAtRoot;
        private int m_orderInLayerOfRoot;
        private SpriteRenderer m_handSpriteRenderer;
        /// <summary>
        /// Working copies of the offset fields that mirroring reads. OnEnable fills them only when
        /// mirroring is on.
        /// </summary>
        public Vector3 m_spritePosition;
        public Vector3 m_spriteRotation;
        [SerializeField]
        private SpriteRenderer m_leftHanfSpriteRenderer;


        /// <summary>
        /// Disabling in Awake keeps OnEnable and Update from running until another component
        /// enables this one.
        /// </summary>
        private void Awake()
        {
            transform.GetComponent<WeaponSpriteSetting>().enabled = false;
        }

        private void OnEnable()
        {
            // Acts only when the weapon is parented and has its own SpriteRenderer.
            // AnimationController is looked up on the root, which mirroring needs in Update.
            if (transform.parent && transform.GetComponent<SpriteRenderer>())
            {
                m_animatorControllerAtRoot = transform.root.GetComponent<AnimationController>();

                // With mirroring off, the working copies keep their serialized values; Update
                // doesn't read them in that case.
                if (m_needMirrorSpriteAccordingToDirection)
                {
                    m_spritePosition = m_spriteOffsetPosition;
                    m_spriteRotation = m_spriteOffsetRotation;
                }
                else
                {
                }
            }
        }

        private void Update()
        {
            if (transform.parent && transform.GetComponent<SpriteRenderer>())
            {
                // The parent must carry a SpriteRenderer, and m_spriteRendererInChildSprite must
                // be assigned. The parent's renderer is fetched every frame, so moving the weapon
                // to another hand takes effect at once.
                m_handSpriteRenderer = transform.parent.GetComponent<SpriteRenderer>();
                m_spriteRendererInChildSprite.sortingOrder = m_handSpriteRenderer.sortingOrder;
                if(m_leftHanfSpriteRenderer!=null)
                {
                    m_leftHanfSpriteRenderer.sortingOrder = m_handSpriteRenderer.sortingOrder;
                }
                if(m_spriteRendererInChildHandSprite!=null)
                {
                    m_spriteRendererInChildHandSprite.sortingOrder = m_handSpriteRenderer.sortingOrder;
                }
                if (m_needMirrorSpriteAccordingToDirection)
                {
                    // With offset position (0.2, 0.1, 0) and rotation z 30, direction 6 puts the
                    // sprite at (−0.2, 0.1, 0) with z −30, while direction 5 keeps (0.2, 0.1, 0)
                    // and 30.
                    if ((int)m_animatorControllerAtRoot.GetAnimationDirection() > 5)
                    {
                        m_handSpriteRenderer.flipX = true;
                        m_spriteRendererInChildSprite.transform.localPosition = new Vector3(-m_spritePosition.x, m_spritePosition.y, m_spritePosition.z);
                        m_spriteRendererInChildSprite.transform.localRotation = Quaternion.Euler(m_spriteRotation.x, m_spriteRotation.y, -m_spriteRotation.z);
                        m_spriteRendererInChildSprite.flipX = true;
                    }
                    else
                    {
                        m_handSpriteRenderer.flipX = false;
                        m_spriteRendererInChildSprite.transform.localPosition = new Vector3(m_spritePosition.x, m_spritePosition.y, m_spritePosition.z);
                        m_spriteRendererInChildSprite.transform.localRotation = Quaternion.Euler(m_spriteRotation.x, m_spriteRotation.y, m_spriteRotation.z);
                        m_spriteRendererInChildSprite.flipX = false;
                    }
                }
                else
                {
                    m_handSpriteRenderer.flipX = false;
                }
                if (m_trailRendererInChildTrail)
                {
                    // The trail takes the weapon sprite's order, which was just copied from the
                    // hand, so all of them end up equal.
                    m_trailRendererInChildTrail.sortingOrder = m_spriteRendererInChildSprite.sortingOrder;
                }
            }
        }

        private void OnDisable()
        {
            // Runs when the weapon is deactivated, for example when EquipWeapon switches away from
            // it, leaving its renderers at order 0.
            if (m_spriteRendererInChildSprite)
            {
                m_spriteRendererInChildSprite.sortingOrder = 0;
            }
            if (m_trailRendererInChildTrail)
            {
                m_trailRendererInChildTrail.sortingOrder = 0;
            }
        }

        /// <summary>
        /// Gives other code access to the trail whose order Update syncs and OnDisable resets.
        /// </summary>
        public TrailRenderer WeaponTrail
        {
            get { return m_trailRendererInChildTrail; }
            set { m_trailRendererInChildTrail = value; }
        }
    }
}
