/*
 * Plays clips by name from a serialized name-to-clip dictionary, through the main AudioSource or
 * one of eight category sources chosen by AudioType. One-shot methods mix the clip over whatever
 * the source is playing. Loop methods replace the source's clip and restart it, so each source
 * holds at most one looping clip. An unknown name or type logs an error and plays nothing. Start
 * subscribes to the UI time-scale event, which sets the main source's pitch, and starts the
 * character-select music.
 */
namespace Multiverse.LORLEDOR
{
    using System;
    using UnityEngine;
    using UI;

    public class AudioManager : MonoSingleton<AudioManager>
    {
        /// <summary>
        /// Used by the overloads that take no AudioType. SetVolume and the time-scale pitch change
        /// affect only this source.
        /// </summary>
        public AudioSource m_audioSource;

        public AudioSource m_weaponAudioSource;

        public AudioSource m_NPCAudioSource;

        public AudioSource m_fireAudioSource;

        public AudioSource m_boxAudioSource;
        public AudioSource m_pockFlowerVineAudioSource;
        public AudioSource m_tyrantDiglettAudioSource;
        public AudioSource m_hookAudioSource;
        public AudioSource m_chargeAudioSource;

        /// <summary>
        /// The keys are the names passed to every PlaySound and PlaySoundLoop call.
        /// </summary>
        public AudioClipDictionary AudioClipDictionary;

        /// <summary>
        /// A scratch field reused by every lookup; it holds the last clip found.
        /// </summary>
        private AudioClip m_audioClip;

        private void Start()
        {
            // UIManager.Instance must exist when this Start runs.
            UIManager.Instance.AttachEvent(UIEvent.TimeScale, TimeScaleChanged);
            // This music is on the main source, so any later PlaySoundLoop without a type, such as
            // BOSSBGM, replaces it.
            AudioManager.Instance.PlaySoundLoop("PickCharacterBgm");
        }

        public void PlaySound(string _soundName)
        {
            if (AudioClipDictionary.TryGetValue(_soundName, out m_audioClip))
            {
                // PlayOneShot plays over the current looping music without stopping it.
                m_audioSource.PlayOneShot(m_audioClip);
            }
            else
            {
                Debug.LogError("Can not find sound:" + _soundName);
            }
        }

        public void PlaySoundLoop(string _soundName)
        {
            if (AudioClipDictionary.TryGetValue(_soundName, out m_audioClip))
            {
                // Setting a new clip replaces the loop that was playing, and Play restarts from
                // the beginning.
                m_audioSource.clip = m_audioClip;
                m_audioSource.loop = true;
                m_audioSource.Play();
            }
            else
            {
                Debug.LogError("Can not find sound:" + _soundName);
            }
        }

        
        public void PlaySound(string _soundName, AudioType _audioType)
        {
            if (AudioClipDictionary.TryGetValue(_soundName, out m_audioClip))
            {
                // Each case sends the clip to the source for one AudioType member.
                switch (_audioType)
                {
                    case AudioType.Weapon:
                        m_weaponAudioSource.PlayOneShot(m_audioClip);
                        break;

                    case AudioType.NPC:
                        m_NPCAudioSource.PlayOneShot(m_audioClip);
                        break;
                    case AudioType.Fire:
                        m_fireAudioSource.PlayOneShot(m_audioClip);
                        break;
                    case AudioType.Box:
                        m_boxAudioSource.PlayOneShot(m_audioClip);
                        break;
                    case AudioType.PockFlowerVine:
                        m_pockFlowerVineAudioSource.PlayOneShot(m_audioClip);
                        break;
                    case AudioType.TyrantDiglett:
                        m_tyrantDiglettAudioSource.PlayOneShot(m_audioClip);
                        break;
                    case AudioType.Hook:
                        m_hookAudioSource.PlayOneShot(m_audioClip);
                        break;
                    case AudioType.Charge:
                        m_chargeAudioSource.PlayOneShot(m_audioClip);
                        break;

                    // Reached for any other AudioType value. The clip was found, but nothing
                    // plays.
                    default:
                        Debug.LogError("Can not find audioType:" + _audioType);
                        break;
                }
            }
            else
            {
                Debug.LogError("Can not find sound:" + _soundName);
            }
        }

        /// <summary>
        /// 循环播放
        /// </summary>
        /// <param name="_soundName"></param>
        /// <param name="_audioType"></param>
        public void PlaySoundLoop(string _soundName, AudioType _audioType)
        {
            // Uses the same type-to-source mapping as the one-shot overload, but replaces and
            // loops the source's clip.
            if (AudioClipDictionary.TryGetValue(_soundName, out m_audioClip))
            {
                switch (_audioType)
                {
                    case AudioType.Weapon:
                        m_weaponAudioSource.clip = m_audioClip;
                        m_weaponAudioSource.loop = true;
                        m_weaponAudioSource.Play();
                        break;

                    case AudioType.NPC:
                        m_NPCAudioSource.clip = m_audioClip;
                        m_NPCAudioSource.loop = true;
                        m_NPCAudioSource.Play();
                        break;

                    case AudioType.Fire:
                        m_fireAudioSource.clip = m_audioClip;
                        m_fireAudioSource.loop = true;
                        m_fireAudioSource.Play();
                        break;

                    case AudioType.Box:
                        m_boxAudioSource.clip = m_audioClip;
                        m_boxAudioSource.loop = true;
                        m_boxAudioSource.Play();
                        break;
                    case AudioType.PockFlowerVine:
                        m_pockFlowerVineAudioSource.clip = m_audioClip;
                        m_pockFlowerVineAudioSource.loop = true;
                        m_pockFlowerVineAudioSource.Play();
                        break;
                    case AudioType.TyrantDiglett:
                        m_tyrantDiglettAudioSource.clip = m_audioClip;
                        m_tyrantDiglettAudioSource.loop = true;
                        m_tyrantDiglettAudioSource.Play();
                        break;
                    case AudioType.Hook:
                        m_hookAudioSource.clip = m_audioClip;
                        m_hookAudioSource.loop = true;
                        m_hookAudioSource.Play();
                        break;
                    case AudioType.Charge:
                        m_chargeAudioSource.clip = m_audioClip;
                        m_chargeAudioSource.loop = true;
                        m_chargeAudioSource.Play();
                        break;

                    default:
                        Debug.LogError("Can not find audioType:" + _audioType);
                        break;
                }
            }
            else
            {
                Debug.LogError("Can not find sound:" + _soundName);
            }
        }

        /// <summary>
        /// Only the main source changes; the category sources keep their own volumes.
        /// </summary>
        public void SetVolume(float _value)
        {
            m_audioSource.volume = _value;
        }

        private void TimeScaleChanged(params object[] _timeScale)
        {
            // The first event argument must be a boxed float, or the cast throws. Example: a time
            // scale of 0.5 gives pitch 0.5, so the music plays at half speed and an octave lower.
            m_audioSource.pitch = (float)_timeScale[0];
        }
    }

    /// <summary>
    /// A concrete, non-generic subclass marked Serializable so Unity can serialize the field that
    /// uses it.
    /// </summary>
    [Serializable]
    public class AudioClipDictionary : SerializableDictionary<string, AudioClip> { }

}
