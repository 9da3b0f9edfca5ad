/*
 * Keeps the looping burn sound playing while this fire effect exists, starting it on Start and
 * stopping the shared fire audio source when the effect is destroyed.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class FireFX : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            MonoSingleton<AudioManager>.Instance.PlaySoundLoop("Effect_Burn_fire_loop", AudioType.Fire);
        }

        private void OnDestroy()
        {
            MonoSingleton<AudioManager>.Instance.m_fireAudioSource.Stop();
        }
    }
}
