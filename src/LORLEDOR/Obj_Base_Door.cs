/*
 * Runs a door that opens and closes by player interaction or when NPCs pass through, announces
 * knocks, and loses durability and is destroyed when m_isBreakable is set. Open means the sprite
 * and optional shadow are hidden and the BoxCollider becomes a trigger, so bodies pass through.
 * Closed reverses both and pushes nearby players clear of the doorway. isClosed is the shared flag
 * read by DoInteract and DoDamageToSelf, and isLocking blocks opening by interaction and by
 * trigger contact. Awake registers the "KnockDoor" event that DoDamageToSelf later dispatches with
 * this door in its args.
 */
using LumenWorks.Framework.IO.Csv;
using System;
using System.Collections;
using System.Collections.Generic;
using Multiverse.LORLEDOR.Map;
using Multiverse.LORLEDOR.UI;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Obj_Base_Door : LORLEDOR_Object, IBreakable, IDistributor, IInteract
    {
        //障碍物破坏相关
        protected bool m_isBreakable;
        public int m_durability
        {
            get;
            set;
        }
        /// <summary>
        /// m_currDurability has no storage of its own: reads and writes go to m_durability, so both
        /// always hold the same value.
        /// </summary>
        public int m_currDurability
        {
            get { return m_durability; }
            set { m_durability = value; }
        }
        public bool isLocking;

        public bool isClosed;
        [SerializeField]
        private SpriteRenderer m_shadowSpriteRender;
        private Shader shader;
        private Material defaultMaterial;
        private Material m_material;
        private Hashtable args;
        public bool isBurning
        {
            get;
            set;
        }

        private SpriteRenderer spriteRenderer;

        private BoxCollider boxCollider;

        public float m_closeDoorForce;

        public DoorType doorType;

        public string m_eventType
        {
            get
            {
                return "KnockDoor";
            }

            set
            {
            }
        }

        /// <summary>
        /// Always reports true; the setter discards whatever is assigned.
        /// </summary>
        public bool isActive
        {
            get
            {
                return true;
            }

            set
            {
            }
        }

        public void Awake()
        {
            isClosed = true;
            isLocking = false;
            // Both writes land in the same property, so durability starts at 30; hits of 10 would
            // need three to break the door.
            m_durability = 30;
            m_currDurability = 30;
            spriteRenderer = GetComponent<SpriteRenderer>();
            boxCollider = GetComponent<BoxCollider>();
            // The args table carries this door under the key "Door" with every knock event, and it
            // is built once here.
            args = new Hashtable();
            args.Add("Door", this);
            RegisterDistributor();
        }

        public void Start()
        {
        }

        private void OnDestroy()
        {
            // Removing the door changes where agents can walk, so the nav mesh is rebaked, except
            // when no MapManagement exists or it reports it is cleaning the map.
            if (MonoSingleton<MapManagement>.Instance != null &&
                MonoSingleton<MapManagement>.Instance.m_isCleaning == false)
            {
                MonoSingleton<MapManagement>.Instance.BakeNavMesh();
            }
        }

        /// <summary>
        /// 通过碰撞体判定NPC碰撞，用于开门
        /// </summary>
        /// <param name="other"></param>
        public void OnTriggerStay(Collider other)
        {
            // While unlocked, any NPC- or Enemy-tagged collider reported by OnTriggerStay opens
            // the door. This repeats on every physics step, like OpenDoor but without its sound.
            if (isLocking == false)
            {
                if (other.transform.CompareTag("NPC")||other.transform.CompareTag("Enemy"))
                {
                    spriteRenderer.enabled = false;
                    boxCollider.isTrigger = true;
                    isClosed = false;
                    if (m_shadowSpriteRender)
                    {
                        m_shadowSpriteRender.enabled = false;
                    }
                }
            }
        }
        #region 类Colliders类

        public void OnTriggerExit(Collider other)
        {
            // Only NPC-tagged colliders close the door on exit, so an Enemy leaving keeps it open;
            // the lock state is not checked here.
            if(other.transform.CompareTag("NPC"))
            {
                MonoSingleton<AudioManager>.Instance.PlaySound("CloseDoor");
                spriteRenderer.enabled = true;
                GetComponent<BoxCollider>().isTrigger = false;
                if (m_shadowSpriteRender)
                {
                    m_shadowSpriteRender.enabled = true;
                }
                isClosed = true;
            }
        }

        #endregion

        /// <summary>
        /// 被攻击
        /// </summary>
        /// <param name="_damageAmount"></param>
        public void DoDamageToSelf(int _damageAmount)
        {
            // A knock is announced on every hit while the door is closed, even when it is not
            // breakable; losing durability needs both m_isBreakable and a closed door.
            if (isClosed)
                MonoSingleton<EventManager>.Instance.DispatchEvent(m_eventType, args);
            if (m_isBreakable && isClosed)
            {
                // The flash shader, the original material and the flash material are each fetched
                // or created on the first damaging hit and reused afterwards.
                if (shader == null)
                {
                    shader = Shader.Find("Custom/ColorAlways Shader");
                }
                if (defaultMaterial == null)
                {
                    defaultMaterial = GetComponentInChildren<SpriteRenderer>().material;
                }
                if (m_material == null)
                {
                    m_material = new Material(shader);
                }
                GetComponentInChildren<SpriteRenderer>().material = m_material;
                // The flash material is swapped in now, and ResetHurtMaterial restores the
                // original shortly after.
                StartCoroutine(ResetHurtMaterial(0.1f));
                // With durability 30 and hits of 12, durability falls to 18, then 6, and the third
                // hit takes it to -6, which calls DoBreak.
                m_currDurability -= _damageAmount;
                if (m_currDurability <= 0)
                {
                    DoBreak();
                }
            }
        }

        public virtual void DoBreak()
        {
            MonoSingleton<EventManager>.Instance.DispatchEvent("Break", null);

            // Before the door is destroyed, the player's interaction with it is ended through the
            // player controller.
            MonoSingleton<UIManager>.Instance.m_playerController.m_playerInteract.FinishInteract(this);
            Destroy(gameObject);
        }

        public void RegisterDistributor()
        {
            MonoSingleton<EventManager>.Instance.AddEvent(m_eventType);
        }

        public void RemoveDistributor()
        {
            MonoSingleton<EventManager>.Instance.RemoveEvent(m_eventType);
        }

        /// <summary>
        /// When unlocked, toggles between open and closed and returns true; a locked door stays as
        /// it is and false is returned.
        /// </summary>
        public bool DoInteract()
        {
            if (isLocking == false)
            {
                if (isClosed)
                {
                    OpenDoor();
                }
                else
                {
                    CloseDoor();
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        private IEnumerator ResetHurtMaterial(float _second)
        {
            // WaitForSeconds counts scaled time, so multiplying by Time.timeScale makes the flash
            // last about _second of real time. At timeScale 0.5 the wait is 0.05 scaled seconds,
            // which is still 0.1 real seconds.
            yield return new WaitForSeconds(Time.timeScale * _second);
            GetComponent<SpriteRenderer>().material = defaultMaterial;
        }

        private void OpenDoor()
        {
            LORLEDOR_Object obj = new LORLEDOR_Object();

            MonoSingleton<AudioManager>.Instance.PlaySound("OpenDoor");



            spriteRenderer.enabled = false;
            if (m_shadowSpriteRender)
            {
                m_shadowSpriteRender.enabled = false;
            }
            boxCollider.isTrigger = true;
            isClosed = false;
        }

        private void CloseDoor()
        {
            // Finds colliders on the Player layer within 1 unit of the door's position; the bit
            // shift turns the layer index into a mask.
            Collider[] players = Physics.OverlapSphere(transform.position, 1.0f, (1 << LayerMask.NameToLayer("Player")));
            for (int i = 0; i < players.Length; i++)
            {
                // Uses the root transform, so the whole player hierarchy is moved and not just the
                // collider's object.
                Vector3 pushDirection = players[i].transform.root.position - transform.position;
                Debug.Log(doorType);
                if (doorType.Equals(DoorType.Vertical))
                {
                    // Vertical doors push along x only: the x offset is normalized to ±1, scaled
                    // to 0.5 and shifted 0.3 along +z. A player offset of (0.2, 0, 0.4) ends at
                    // door + (0.5, 0, 0.3). An x offset of exactly 0 normalizes to zero in Unity,
                    // leaving the player at door + (0, 0, 0.3).
                    pushDirection = new Vector3(pushDirection.x, 0, 0);
                    pushDirection.Normalize();
                    pushDirection *= 0.5f;
                    pushDirection += Vector3.forward * 0.3f;
                    players[i].transform.root.position = transform.position + pushDirection;
                }
                else
                {
                    // Horizontal doors push along z only, placing the player 0.5 from the door on
                    // the side it was already on.
                    pushDirection = new Vector3(0, 0, pushDirection.z);
                    pushDirection.Normalize();

                    players[i].transform.root.position = transform.position + 0.5f * pushDirection;
                }
            }
            // Players are moved before the collider stops being a trigger, so no player is left
            // inside the now solid box.
            MonoSingleton<AudioManager>.Instance.PlaySound("CloseDoor");
            spriteRenderer.enabled = true;
            if (m_shadowSpriteRender)
            {
                m_shadowSpriteRender.enabled = true;
            }
            boxCollider.isTrigger = false;
            isClosed = true;

        }


        private void Displace()
        {
            // Casts a 500-unit ray down from 100 units above the player, so it finds everything
            // within that vertical span under and over the player.
            PlayerController playerController = MonoSingleton<UIManager>.Instance.m_playerController;
            Vector3 playerOrigin = playerController.transform.position + new Vector3(0, 100, 0);
            Ray ray = new Ray(playerOrigin, Vector3.down);

            RaycastHit[] rayHits = Physics.RaycastAll(ray, 500);
            Vector3 playerPosition = playerController.transform.position;
            foreach (RaycastHit rayHit in rayHits)
            {
                Debug.Log(rayHit.transform.gameObject.name);
                // Each hit on a wall moves the player another 0.6 away from the door along the
                // door's axis. playerPosition accumulates, so two wall hits shift the player 1.2.
                if (rayHit.collider.transform.GetComponent<LORLEDOR_Object>() is Obj_Base_Wall)
                {
                    if (doorType.Equals(DoorType.Vertical))
                    {
                        if (playerPosition.x - transform.position.x > 0)
                        {
                            playerPosition.x += 0.6f;
                            playerController.transform.position = playerPosition;
                        }
                        else
                        {
                            playerPosition.x -= 0.6f;
                            playerController.transform.position = playerPosition;
                        }
                    }
                    else
                    {
                        if (playerPosition.z - transform.position.z > 0)
                        {
                            playerPosition.z += 0.6f;
                            playerController.transform.position = playerPosition;
                        }
                        else
                        {
                            playerPosition.z -= 0.6f;
                            playerController.transform.position = playerPosition;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Vertical doors move players along x and Horizontal doors along z, both in CloseDoor and in
    /// Displace.
    /// </summary>
    public enum DoorType {
        Vertical,
        Horizontal
    }
}
