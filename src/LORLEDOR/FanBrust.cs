/*
 * Runs a Behavior Designer action that makes an enemy stab several times across a fan-shaped arc.
 * OnStart turns off the Animator and shows the hand sprite. It moves the right-hand weapon onto
 * the hand with its collider on, turns faceDirection into an angle, centres a rangeAngle-wide arc
 * on it, and starts the first SingleStab coroutine. Each stab rotates attackHand, punches the hand
 * outward, then advances the angle or the stab count and raises isFinished, which OnUpdate uses to
 * start the next stab. The weapon and Animator are restored when the arc is done, and again in
 * OnEnd, which also starts the cooldown.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Multiverse.LORLEDOR
{
    [TaskCategory("LORLEDOR")]
    [TaskDescription("Control enemy special skill 'FanBrust'.")]
    public class FanBrust : Action
    {
        /// <summary>
        /// When true, each stab picks any angle between minAngle and maxAngle, and stabNumber sets
        /// how many stabs run; when false, stabs step through the arc by angleSnap.
        /// </summary>
        [Tooltip("is this stab direction random")]
        public bool isRandom = false;
        [Tooltip("The object is forward")]
        public SharedVector3 faceDirection;
        /// <summary>
        /// Width of the arc in degrees, split evenly on both sides of the facing angle.
        /// </summary>
        [Tooltip("This skill's range Angle")]
        public float rangeAngle = 0;
        [Tooltip("This skill's range distance")]
        public float brustDistance = 0;
        /// <summary>
        /// Read only in random mode; fixed mode ends on the angle instead.
        /// </summary>
        [Tooltip("the number of stab")]
        public int stabNumber = 0;
        [Tooltip("Seconds that one single stab takes")]
        public float singleStabTime;
        /// <summary>
        /// Degrees added to currAngle after each fixed-mode stab; with rangeAngle 90 and angleSnap
        /// 30, stabs land at offsets 0, 30 and 60, then currAngle reaches maxAngle and the task
        /// ends after three stabs.
        /// </summary>
        [Tooltip("This snap angle between every stab")]
        public float angleSnap;
        [Tooltip("is on fanbrust")]
        public SharedBool isFanBrust;
        /// <summary>
        /// Written with fanBrustCD in OnEnd, so the cooldown restarts every time the task ends.
        /// </summary>
        [Tooltip("current CD")]
        public SharedFloat currFanBrustCD;
        [Tooltip("CD")]
        public float fanBrustCD;

        AnimationController animationController;
        GameObject attackHand;
        GameObject hand;
        BT_Enemy bt_Enemy;

        GameObject weapon;

        float currTime;
        /// <summary>
        /// Set by SingleStab once its tween completes and cleared by OnUpdate before it starts the
        /// next stab, so only one stab coroutine runs at a time.
        /// </summary>
        bool isFinished;
        /// <summary>
        /// Z rotation for the next fixed-mode stab; starts at minAngle and grows by angleSnap.
        /// </summary>
        float currAngle;

        float minAngle;
        float maxAngle;
        Vector3 originalDir;
        int currStabNum;
        public override void OnStart()
        {
            currTime = 0;
            currStabNum = 0;
            isFinished = false;
            bt_Enemy = GetComponent<BT_Enemy>();
            animationController = GetComponent<AnimationController>();
            attackHand = bt_Enemy.attackHand;
            hand = bt_Enemy.attackEvent.m_hand;
            // The hand sprite and disabled Animator stay that way until the finish branch of
            // OnUpdate or OnEnd switches them back.
            hand.transform.GetComponent<SpriteRenderer>().enabled = true;
            transform.GetComponent<Animator>().enabled = false;
            bt_Enemy.attackEvent.Weapon = bt_Enemy.rightHandWeapon.gameObject;
            weapon = bt_Enemy.attackEvent.Weapon;
            if (null != weapon)
            {
                // The weapon is moved under hand before m_rightHand is deactivated, so
                // deactivating the right hand does not take the weapon with it.
                weapon.transform.parent = hand.transform;
                weapon.transform.localPosition = new Vector3(0, 0, 0.1f);
                weapon.transform.localRotation = Quaternion.identity;
                weapon.transform.localScale = Vector3.one;
                weapon.transform.GetComponent<BoxCollider>().enabled = true;
            }
            bt_Enemy.attackEvent.m_rightHand.SetActive (false);

            originalDir = attackHand.transform.forward;
            // Only the x and z of faceDirection are used; they become the 2D x and y fed to
            // GetRotateByVector.
            Vector2 dir = (new Vector2(faceDirection.Value.x, faceDirection.Value.z)).normalized;
            float angle = GetRotateByVector(dir);

            // Example: facing +x gives GetRotateByVector -90; with rangeAngle 60, currAngle and
            // minAngle are -120 and maxAngle is -60.
            currAngle = angle - 0.5f * rangeAngle;
            minAngle = currAngle;
            maxAngle = currAngle + rangeAngle;
            animationController.SetAnimation(AnimationType.FanBrust, 0);
            // Only the first stab starts here; every later one is started by OnUpdate when
            // isFinished is set.
            StartCoroutine(SingleStab());
            MonoSingleton<AudioManager>.Instance.PlaySound("FanBrust");
        }


        public override TaskStatus OnUpdate()
        {
            // In fixed mode the fan ends when currAngle passes maxAngle; in random mode only
            // currStabNum grows, so stabNumber decides the end. With angleSnap at zero and
            // isRandom off, nothing advances, so the fan never ends.
            if (currAngle >= maxAngle || (isRandom && currStabNum >= stabNumber))
            {
                hand.transform.GetComponent<SpriteRenderer>().enabled = false;
                transform.GetComponent<Animator>().enabled = true;
                if (null != weapon)
                {
                    weapon.transform.parent = bt_Enemy.attackEvent.m_rightHand.transform;
                    weapon.transform.localPosition = new Vector3(0, 0, 0.1f);
                    weapon.transform.localRotation = Quaternion.identity;
                    weapon.transform.localScale = Vector3.one;
                    weapon.transform.GetComponent<BoxCollider>().enabled = false;
                }
                bt_Enemy.attackEvent.m_rightHand.SetActive(true);
                return TaskStatus.Success;
            }

            // Clearing isFinished before starting the coroutine means each completed stab launches
            // exactly one new stab.
            if (isFinished)
            {
                isFinished = false;
                StartCoroutine(SingleStab());
                return TaskStatus.Running;
            }
            else
            {
                return TaskStatus.Running;
            }
        }

        private IEnumerator SingleStab()
        {

            animationController.SetAnimation(AnimationType.FanBrust, 0);
            if (isRandom)
            {
                // Random.Range on floats can return either bound, so a random stab may sit exactly
                // on the arc edges.
                attackHand.transform.localEulerAngles = new Vector3(0, 0, Random.Range(minAngle, maxAngle));
            } else
            {
                attackHand.transform.localEulerAngles = new Vector3(0, 0, currAngle);
            }
            // DOPunchPosition drives the hand's local position toward up times brustDistance and
            // back over singleStabTime, with a vibrato of 1.
            var _tween1 = hand.transform.DOPunchPosition(Vector3.up * brustDistance, singleStabTime, 1);
            // Waiting for the tween means currAngle or currStabNum changes only after the hand has
            // returned, so OnUpdate cannot end the skill mid-stab.
            yield return _tween1.WaitForCompletion();

            if (isRandom)
            {
                currStabNum++;
            } else
            {
                currAngle += angleSnap;
            }
            isFinished = true;
        }

        public override void OnEnd()
        {
            // Repeats the restore from OnUpdate so that an interrupted fan still gives the weapon
            // back to the right hand and turns the Animator on.
            hand.transform.GetComponent<SpriteRenderer>().enabled = false;
            transform.GetComponent<Animator>().enabled = true;
            if (null != weapon)
            {
                weapon.transform.parent = bt_Enemy.attackEvent.m_rightHand.transform;
                weapon.transform.localPosition = new Vector3(0, 0, 0.1f);
                weapon.transform.localRotation = Quaternion.identity;
                weapon.transform.localScale = Vector3.one;
                weapon.transform.GetComponent<BoxCollider>().enabled = false;
            }
            bt_Enemy.attackEvent.m_rightHand.SetActive(true);

            currFanBrustCD.Value = fanBrustCD;
            isFanBrust.Value = false;
        }

        /// <summary>
        /// Returns the direction's angle in degrees, counted counterclockwise from +x, minus 90.
        /// Components within 0.1 of zero snap to 0, 90, 180 or 270. Otherwise atan is used, with
        /// 180 added when x is negative: (-0.6, 0.8) gives atan -53.13, then 126.87, and returns
        /// 36.87. A vector below x: (0.7, -0.7) gives -45 and returns -135. A zero vector returns
        /// -90.
        /// </summary>
        private float GetRotateByVector(Vector2 _attackDir)
        {
            float _attackAngle = 0;
            float atan = 0;
            //atan是要计算的夹角弧度：
            atan = Mathf.Atan(_attackDir.y / _attackDir.x);
            if (_attackDir != Vector2.zero)
            {
                if (Mathf.Abs(_attackDir.x) < 0.1f)
                {
                    //x轴向量较小的时候：
                    if (_attackDir.y > 0.1f)
                    {
                        //向量方向为上的话为90度即可：
                        _attackAngle = 90;
                    }
                    else if (_attackDir.y < -0.1f)
                    {
                        //向量方向为下的话，则为270度：
                        _attackAngle = 270;
                    }
                }
                else if (Mathf.Abs(_attackDir.y) < 0.1f)
                {
                    //y轴向量较小的时候：
                    if (_attackDir.x > 0.1f)
                    {
                        //向量方向为右的话为0度即可：
                        _attackAngle = 0;
                    }
                    else if (_attackDir.x < -0.1f)
                    {
                        //向量方向为左的话，则为180度：
                        _attackAngle = 180;
                    }
                }
                else if (Mathf.Abs(_attackDir.y) > 0.1f && _attackDir.x > 0.1f)
                {
                    //第一象限的向量：
                    _attackAngle = atan * Mathf.Rad2Deg;
                }
                else if (Mathf.Abs(_attackDir.y) > 0.1f && _attackDir.x < -0.1f)
                {
                    //第二象限的向量：
                    _attackAngle = 180 + atan * Mathf.Rad2Deg;
                }
            }
            // Subtracting 90 makes straight up (+y) map to 0, which is the z rotation given to
            // attackHand.
            return _attackAngle - 90;
        }
    }
}
