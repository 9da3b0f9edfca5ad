/*
 * Coroutine helpers for per-frame loops and delayed calls, plus spawning of a set enemy prefab at
 * a fixed position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// 时间管理器
    /// </summary>
    public class TimeManager : MonoSingleton<TimeManager> {
        public GameObject m_enemy;
        public Vector3 m_enemyGeneratePosition;

        /// <summary>
        /// 计时器
        /// </summary>
        public IEnumerator Timer(Action _execution, Action _end, Func<bool> _endCondition)
        {
            // The condition is tested before each step, so if it is already true only _end runs;
            // until then _execution runs once per frame.
            while (!_endCondition())
            {
                _execution();
                yield return 0;
            }
            _end();
        }

        /// <summary>
        /// 延时调用
        /// </summary>
        public IEnumerator DelayToInvokeDo(System.Action action, float delaySeconds)
        {
            yield return new WaitForSeconds(delaySeconds);
            action();
        }

        public void GenerateEnemy()
        {
            // With no prefab assigned, nothing is spawned.
            if (m_enemy)
            {
                GameObject enemy = GameObject.Instantiate(m_enemy, m_enemyGeneratePosition, Quaternion.identity);
            }
        }
    }
}
