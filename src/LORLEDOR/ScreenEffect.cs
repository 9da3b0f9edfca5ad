using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// The full-screen hurt flash that PlayerController starts on a hit that does not kill.
    /// </summary>
    public class ScreenEffect : MonoSingleton<ScreenEffect>
    {
        /// <summary>
        /// 全屏受伤闪烁图片
        /// </summary>
        [SerializeField]
        Image m_hurtImage;

        /// <summary>
        /// 闪烁时长
        /// </summary>
        [SerializeField]
        float m_flashTime = 0.2f;

        public void StartScreenEffect()
        {
            // Restarting by name means a new hit lengthens the flash instead of stacking it.
            StopCoroutine("Flash");
            StartCoroutine("Flash");
        }

        IEnumerator Flash()
        {
            m_hurtImage.gameObject.SetActive(true);
            yield return new WaitForSeconds(m_flashTime);
            m_hurtImage.gameObject.SetActive(false);
        }
    }
}
