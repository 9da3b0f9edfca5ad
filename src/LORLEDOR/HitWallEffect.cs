/*
 * Plays the first ParticleSystem found on this object or its children each time OnSpawned is
 * called. Awake caches it before any call.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// 碰撞墙壁之后生成的在墙壁额外的物体
    /// </summary>
    public class HitWallEffect : MonoBehaviour
    {

        ParticleSystem m_particleSystem;

        void Awake()
        {
            m_particleSystem = transform.GetComponentInChildren<ParticleSystem>();
        }

        void OnSpawned()
        {
            m_particleSystem.Play();
        }
    }

}
