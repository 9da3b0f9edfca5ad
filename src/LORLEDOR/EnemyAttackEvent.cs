/*
 * Switches an enemy between its two idle hands and a single attack hand. Starting a punch shows
 * the attack hand, tints it by the NPC's slow or freeze state, shifts its parent in depth by
 * facing angle, and moves any weapon onto it with its collider and trail on. Ending reverses this
 * and puts the weapon back on the right hand. Start must run first, since it caches the default
 * colour and the hand's parent. The trail helpers clear, toggle or move a weapon child named
 * Trail.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Multiverse.LORLEDOR
{
    public class EnemyAttackEvent : MonoBehaviour
    {

        public GameObject m_leftHand, m_rightHand, m_hand, Weapon;
        bool m_isLeft;
        private Color defaultColor;
        private Transform m_parentOfHand;
        private LORLEDOR_Object m_object;
        private void Start()
        {
            // Caches this object's own material colour so the attack hand can be given it again
            // when no slow or freeze tint applies.
            defaultColor = GetComponent<SpriteRenderer>().material.color;
            m_parentOfHand = m_hand.transform.parent;
        }
        public void PunchAttachStart()
        {
            m_hand.GetComponent<SpriteRenderer>().enabled = true;
            var enemyObject = GetComponent<Obj_HumanType_NPC>();
            // Slow-down is checked before freeze, so if both flags are set the slow-down tint
            // wins.
            if (enemyObject.m_isSlowDown)
            {
                m_hand.GetComponent<SpriteRenderer>().material.color = new Color(240, 248, 255, 1);
            }
            else if (enemyObject.m_isFreeze)
            {
                m_hand.GetComponent<SpriteRenderer>().material.color = new Color(0, 205, 205, 0.5f);
            }
            else
            {
                m_hand.GetComponent<SpriteRenderer>().material.color = defaultColor;
            }

            // Facing angles above 112.5 and up to 292.5 degrees (e.g. 180) put the hand parent at
            // local z -0.2; any other angle (e.g. 0 or 300) puts it at +0.2.
            if( m_parentOfHand.localEulerAngles.z > 112.5 && m_parentOfHand.localEulerAngles.z <=292.5)
            {
                m_parentOfHand.localPosition = new Vector3(0, -0.2f, -0.2f);
            }
            else
            {
                m_parentOfHand.localPosition = new Vector3(0, -0.2f, 0.2f);
            }

            if (null != Weapon)
            {
                // Reparenting and then resetting local position, rotation and scale snaps the
                // weapon onto the hand wherever it was before; its collider is on only while the
                // attack hand is shown.
                Weapon.transform.parent = m_hand.transform;
                Weapon.transform.localPosition = new Vector3(0, 0, 0.1f);
                Weapon.transform.localRotation = Quaternion.identity;
                Weapon.transform.localScale = Vector3.one;
                Weapon.transform.GetComponent<BoxCollider>().enabled = true;
                SetTrail(true);
            }

            m_rightHand.SetActive(false);
            m_leftHand.SetActive(false);
        }
        public void PunchAttachEnd()
        {
            m_hand.GetComponent<SpriteRenderer>().enabled = false;

            m_rightHand.SetActive(true);
            m_leftHand.SetActive(true);

            if (null != Weapon)
            {
                Weapon.transform.parent = m_rightHand.transform;
                Weapon.transform.localPosition = new Vector3(0, 0, 0.1f);
                Weapon.transform.localRotation = Quaternion.identity;
                Weapon.transform.GetComponent<BoxCollider>().enabled = false;
                Weapon.transform.localScale = Vector3.one;
                SetTrail(false);
            }
        }
        public void DisableCollider()
        {
            // Requires Weapon to be assigned. Unlike PunchAttachEnd, this leaves the weapon
            // parented where it is and only turns off the collider and moves the trail back to its
            // start position.
            Weapon.transform.GetComponent<BoxCollider>().enabled = false;
            ResetTrail();
        }
        public void SetTrail(bool _isEnable = false)
        {
            var trail = Weapon.GetComponentInChildren<TrailRenderer>();
            if (trail != null)
            {
                if (_isEnable)
                {
                    // Clearing before enabling drops old trail points, so a new swing does not
                    // draw a streak from where the weapon was before.
                    trail.Clear();
                }
                trail.enabled = _isEnable;
            }
        }
        public void DisableTrail()
        {
            SetTrail(false);
        }
        public void MoveTrail()
        {
            // Moves the Trail child to the end position stored on its MoveTrail component;
            // ResetTrail returns it to the start position.
            var trail = Weapon.transform.Find("Trail");
            trail.localPosition = trail.GetComponent<MoveTrail>().m_endPos;
        }
        public void ResetTrail()
        {
            var trail = Weapon.transform.Find("Trail");
            if (trail.GetComponent<MoveTrail>())
            {
                trail.localPosition = trail.GetComponent<MoveTrail>().m_startPos;
            }
        }

        private bool RandomHideHand()
        {
            if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
            {
                return true;
            }
            return false;
        }
        private IEnumerator DelayToInvokeDo(Action action, float delaySeconds)
        {
            yield return new WaitForSeconds(delaySeconds);
            // Runs the action once after the delay, when this is started as a coroutine.
            action();
        }
    }
}
