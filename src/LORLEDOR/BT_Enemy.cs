/*
 * Enemy NPC that shares its state with its behavior tree through named tree variables. Each
 * physics step counts down the dash and fan-burst cooldowns held in the tree, and hits and group
 * alarms raise its alarm level there. A dash that touches the player damages the player and
 * launches them. It listens for its group's break event from Start until Die. When it is a task
 * target, Die reports the kill with the arguments InitTask built.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using Ez.Pooly;


namespace Multiverse.LORLEDOR
{
    public class BT_Enemy : Obj_HumanType_NPC
    {
        public BoxCollider dashCollider;
        PlayerController playerController;
        float currentDashCD;
        float currentFanBrustCD;
        Hashtable m_eventArgs;

        /// <summary>
        /// Alarm level pushed to the tree as "alarmClass". This code only ever moves it from 0 to
        /// 1.
        /// </summary>
        int alarmClass;
        void Awake()
        {
            base.Awake();
            UpdateBloodUI();
        }
        void Start()
        {
            MonoSingleton<EventManager>.Instance.AddEventListener("Break" + m_groupId, DoAlert);
        }
        public void FixedUpdate()
        {
            base.FixedUpdate();
            // The cast unboxes the tree variable, so the variable must hold a float. Example: 0.5
            // left with a 0.02 step gives 0.48, while 0.01 left gives -0.01, which is clamped to 0
            // before being written back.
            currentDashCD = (float)behavior.GetVariable("currentDashCD").GetValue();
            currentDashCD -= Time.deltaTime;
            if (currentDashCD <= 0)
            {
                currentDashCD = 0;
                behavior.SetVariableValue("currentDashCD", currentDashCD);
            }
            else
                behavior.SetVariableValue("currentDashCD", currentDashCD);
            currentFanBrustCD = (float)behavior.GetVariable("currentFanBrustCD").GetValue();
            currentFanBrustCD -= Time.deltaTime;
            if (currentFanBrustCD <= 0)
            {
                currentFanBrustCD = 0;
                behavior.SetVariableValue("currentFanBrustCD", currentFanBrustCD);
            }
            else
                behavior.SetVariableValue("currentFanBrustCD", currentFanBrustCD);

        }

        public override void Die()
        {
            base.Die();
            DespawnAllHUD();
            MonoSingleton<EventManager>.Instance.RemoveEventListener("Break" + m_groupId, DoAlert);
            // Only task targets report the kill. For Reward tasks, this enemy is first dropped
            // from the task's target list.
            if (IsTarget)
            {
                Task t = MonoSingleton<TaskManager>.Instance.FindTaskByTaskID(((ITaskTarget)this).TaskID);
                if (t.TaskType.Equals(TaskType.Reward))
                {
                    t.m_targetList.Remove(this);
                }
                MonoSingleton<EventManager>.Instance.DispatchEvent("KillSpearman", m_eventArgs);
            }
        }

        public override void InitTask(string _taskID)
        {
            base.InitTask(_taskID);
            m_eventArgs = new Hashtable();
            Multiverse.LORLEDOR.TaskEventArgs _taskEventArgs = new Multiverse.LORLEDOR.TaskEventArgs("KillSpearman", 1);
            m_eventArgs.Add("TaskID", _taskID);
            m_eventArgs.Add("TaskEventArgs", _taskEventArgs);
        }

        public override void DoKnockBack(float _knockBackDistance, Vector3 _knockBackDirection)
        {
            // Knockback is ignored while the tree reports a dash or a fan burst, so pushes don't
            // move it during those moves.
            if ((bool)behavior.GetVariable("isDashing").GetValue() || (bool)behavior.GetVariable("isFanBrust").GetValue())
            {
                return;
            }
            // VelocityChange adds direction times distance straight to velocity, regardless of
            // mass.
            m_rigidbody.AddForce(_knockBackDirection * _knockBackDistance, ForceMode.VelocityChange);
        }
        /// <summary>
        /// Left empty, so swing knocks have no effect on this enemy.
        /// </summary>
        public override void DoKnockSwing(float _knockBackDistance, Vector3 _knockBackDirection)
        {
        }

        public override void DoDamage(int _damageAmount, Vector2 _damageDirection, float _toughnessReduction, float _stiffness)
        {
            // While invulnerable, a hit neither deals damage nor raises the alarm.
            if (m_isGod)
                return;
            base.DoDamage(_damageAmount, _damageDirection, _toughnessReduction, _stiffness);

            OnHitBody();
        }

        public void OnHitBody()
        {
            alarmClass = 1;
            GenerateHeadEffect(UI.HeadEffectType.Alert);
            m_isRival = true;
            behavior.SetVariableValue("alarmClass", alarmClass);
            // Besides raising the alarm, a hit widens the tree's hearing range to 10.
            behavior.SetVariableValue("hearDistance", 10f);
        }

        void OnTriggerEnter(Collider other)
        {
            // Only contact with the player while the tree flags a dash counts; other trigger
            // contacts are ignored.
            if (other.transform.CompareTag("Player") && (bool)behavior.GetVariable("isDashing").GetValue())
            {
                playerController = other.transform.GetComponent<PlayerController>();
                Rigidbody playerRigi = other.transform.GetComponent<Rigidbody>();
                if (playerController.m_isGod)
                    return;
                MonoSingleton<AudioManager>.Instance.PlaySound("DashHit");
                // The push follows the enemy's facing, flattened onto the ground plane. Example:
                // facing (3,1,4) becomes (3,0,4), which gives a damage direction of (0.6,0.8) and
                // a push of (18,0,24).
                Vector3 forceDirection = (Vector3)behavior.GetVariable("faceDirection").GetValue();
                forceDirection.y = 0;
                Vector2 dirToPlayer = new Vector2(forceDirection.x, forceDirection.z).normalized;
                playerController.DoDamageToSelf(50, dirToPlayer);
                playerRigi.AddForce(forceDirection.normalized * 30, ForceMode.VelocityChange);
            }
        }

        void DoAlert(Hashtable _args)
        {
            // An enemy that is already alarmed ignores further group alarms. Unlike a hit, an
            // alarm shows no head effect.
            if (alarmClass == 1)
            {
            }
            else
            {
                alarmClass = 1;

                m_isRival = true;

                behavior.SetVariableValue("alarmClass", alarmClass);
            }
        }
    }
}
