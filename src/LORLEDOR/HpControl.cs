/*
 * Draws a world-space health bar with three pieces: a background, a red current-health bar and a
 * trailing fade bar, each scaled on x by the ratio of health to total. On a loss, the fade bar
 * lags behind and shrinks over one second. On a gain, the red bar grows into the new value. Unless
 * m_isAlwaysShowHP is set, the bar shows on each update and hides one second after the last one.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class HpControl : MonoBehaviour
    {
        /// <summary>
        /// 背景掉血条Transform
        /// </summary>
        [SerializeField]
        Transform m_HPFade;

        /// <summary>
        /// 红色当前血量方块
        /// </summary>
        [SerializeField]
        Transform m_currentHP;

        /// <summary>
        /// 整体血量背景方块
        /// </summary>
        [SerializeField]
        Transform m_HPBackGround;

        /// <summary>
        /// When true, UpdateHP shows the background and never starts the hide timer.
        /// </summary>
        [SerializeField]
        bool m_isAlwaysShowHP;

        void Start()
        {
            m_HPBackGround.gameObject.SetActive(false);
        }

        /// <summary>
        /// 更新HP
        /// </summary>
        /// <param name="_oldHP">旧的HP</param>
        /// <param name="_newHP">新的HP</param>
        public void UpdateHP(float _oldHP, float _newHP, float _totalHP, bool _isLoseHp = true)
        {
            if (!m_isAlwaysShowHP)
            {
                // Stopping and restarting by name resets the one-second timer on every update, so
                // rapid hits keep the bar visible. The string must match the coroutine's method
                // name.
                StopCoroutine("HideHpBackGround");
                StartCoroutine("HideHpBackGround");
            }
            m_HPBackGround.gameObject.SetActive(true);
            float tarScale = 1;
            if (_isLoseHp)
            {
                // Loss example: old 80, new 50, total 100. The fade bar is set to 0.8, the red bar
                // jumps to 0.5, and the fade bar then tweens down to 0.5.
                tarScale = _oldHP / _totalHP;
                m_HPFade.localScale = new Vector3(tarScale, 1, 1);
                tarScale = _newHP / _totalHP;
                m_currentHP.localScale = new Vector3(tarScale, 1, 1);
                m_HPFade.DOScaleX(tarScale, 1f);
            }
            else
            {
                // Gain example: old 50, new 70, total 100. The red bar starts at 0.5, the fade bar
                // jumps to 0.7, and the red bar tweens up to 0.7.
                tarScale = _oldHP / _totalHP;
                m_currentHP.localScale = new Vector3(tarScale, 1, 1);
                tarScale = _newHP / _totalHP;
                // A ratio above 1 from overhealing is capped, so the bars never exceed full width.
                if (tarScale >= 1)
                {
                    tarScale = 1;
                }
                m_HPFade.localScale = new Vector3(tarScale, 1, 1);
                m_currentHP.DOScaleX(tarScale, 1f);
            }

        }

        IEnumerator HideHpBackGround()
        {
            yield return new WaitForSeconds(1);
            m_HPBackGround.gameObject.SetActive(false);
        }

    }
}
