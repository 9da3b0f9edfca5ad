/*
 * Behavior tree condition that picks an unpicked weapon or item near the agent and stores it as
 * the shared target item. A target that is already set is kept, and only an empty slot triggers a
 * search. The search gathers candidates from a sphere on the Weapons and Item layers and drops any
 * that the player is near. It prefers weapons over items and picks at random within the winning
 * group. The two lists are scratch space that OnUpdate empties on every call.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine.AI;
using System.Collections.Generic;

namespace Multiverse.LORLEDOR
{
    public class CanSenseItem : Conditional
    {
        public SharedGameObject m_btTargetItem;
        public SharedFloat m_btSenseDistance;
        /// <summary>
        /// Minimum distance a candidate must keep from m_btPlayer; candidates closer than this are
        /// skipped.
        /// </summary>
        public SharedFloat m_btAvoidPlayeDistance;
        public SharedGameObject m_btPlayer;

        private List<Obj_Base_Item> m_itemList;
        private List<Obj_Base_Weapon> m_weaponList;

        public override void OnStart()
        {
            m_itemList = new List<Obj_Base_Item>();
            m_weaponList = new List<Obj_Base_Weapon>();
        }

        public override TaskStatus OnUpdate()
        {
            // An existing target is not re-checked here, so it stays until something else clears
            // it.
            if (m_btTargetItem.Value == null)
            {
                m_btTargetItem.Value = FindUnPickedItem();
            }

            if (m_btTargetItem.Value != null)
            {
                // Both outcomes clear the lists, so the next search starts empty.
                m_weaponList.Clear();
                m_itemList.Clear();
                return TaskStatus.Success;
            }
            else
            {
                m_weaponList.Clear();
                m_itemList.Clear();
                return TaskStatus.Failure;
            }
        }

        /// <summary>
        /// find the unpicked item
        /// </summary>
        private GameObject FindUnPickedItem()
        {
            GameObject returnedItem = null;
            LORLEDOR_Object hitObj = null;

            // The layer bits are OR-ed together, so one query returns both weapons and items.
            Collider[] colliders = Physics.OverlapSphere(transform.position, m_btSenseDistance.Value, 1 << LayerMask.NameToLayer("Weapons") | 1 << LayerMask.NameToLayer("Item"));
            if (colliders != null && colliders.Length > 0)
            {
                for (int i = 0; i < colliders.Length; i++)
                {
                    // Colliders without a LORLEDOR_Object component yield null, fail both type
                    // tests below and are skipped.
                    hitObj = colliders[i].GetComponent<LORLEDOR_Object>();
                    if (hitObj is Obj_Base_Weapon && !(hitObj as Obj_Base_Weapon).hasPicked && IsPlayerNotNearBy(hitObj))
                    {
                        m_weaponList.Add(hitObj as Obj_Base_Weapon);
                    }
                    else if (hitObj is Obj_Base_Item && !(hitObj as Obj_Base_Item).hasPicked && IsPlayerNotNearBy(hitObj))
                    {
                        m_itemList.Add(hitObj as Obj_Base_Item);
                    }
                }

                if (m_weaponList.Count > 0)
                {
                    // Random.Range with int bounds excludes the maximum, so with 3 weapons the
                    // index is 0, 1 or 2. Items are used only when no weapon qualifies.
                    returnedItem = m_weaponList[UnityEngine.Random.Range(0, m_weaponList.Count)].gameObject;
                }
                else if (m_itemList.Count > 0)
                {
                    returnedItem = m_itemList[UnityEngine.Random.Range(0, m_itemList.Count)].gameObject;
                }
                else
                {
                    returnedItem = null;
                }
            }
            return returnedItem;
        }

        /// <summary>
        /// is item not in a prison room
        /// </summary>
        private bool IsNotInRoom(LORLEDOR_Object obj)
        {
            if (MonoSingleton<ObjectManager>.Instance.CheckIsEarthByPosition(obj.transform.position))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// is item not stucked
        /// </summary>
        private bool HasSpaceToPick(LORLEDOR_Object obj)
        {
            bool hited = Physics.Raycast(obj.transform.position, Vector3.forward, 1f, 1 << LayerMask.NameToLayer("Wall") | 1 << LayerMask.NameToLayer("Door") | 1 << LayerMask.NameToLayer("DestructiveObjects"));
            if (hited)
            {
                Debug.Log("hit so can not pick");
                return false;
            }
            return true;
        }

        /// <summary>
        /// is player not near
        /// </summary>
        private bool IsPlayerNotNearBy(LORLEDOR_Object obj)
        {
            // The test is inclusive: with m_btAvoidPlayeDistance 5, an item exactly 5 units from
            // the player is still accepted.
            if (Vector3.Distance(obj.transform.position, m_btPlayer.Value.transform.position) >= m_btAvoidPlayeDistance.Value)
            {
                return true;
            }
            Debug.Log("player near by");
            return false;
        }
    }
}
