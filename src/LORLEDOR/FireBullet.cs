/*
 * Pooled fire projectile holding the heat and damage values that FireParticleTrigger reads on
 * contact. Init stores those values and the owner, unparents the object, flattens it onto y = 0,
 * and has TimeManager despawn it through Pooly one second later. Instances are reused, so
 * OnSpawned restarts the particles, animator and trigger box that OnDespawned switched off, each
 * only when assigned.
 */
using Ez.Pooly;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public class FireBullet : MonoBehaviour
	{
		public void Init(BUFFType _buffType, Transform _owner, float _temperatureChange, float _resultTemperature, int _damage)
		{
			this.m_owner = _owner;
			this.m_buffType = _buffType;
			this.m_damage = _damage;
			this.m_temperatureChange = _temperatureChange;
			this.m_resultTemperature = _resultTemperature;
			// Unparenting leaves the flame where it was spawned instead of having it move with the
			// shooter.
			base.transform.parent = null;
			base.transform.position = new Vector3(base.transform.position.x, 0f, base.transform.position.z);
			base.StartCoroutine(MonoSingleton<TimeManager>.Instance.DelayToInvokeDo(delegate()
			{
				Pooly.Despawn(base.transform);
			}, 1f));
		}

		private void OnSpawned()
		{
			if (this.m_particleSystem)
			{
				this.m_particleSystem.Play();
			}
			if (this.m_animator)
			{
				this.m_animator.enabled = true;
			}
			if (this.m_frieTrigger)
			{
				this.m_frieTrigger.enabled = true;
			}
		}

		private void OnDespawned()
		{
			if (this.m_particleSystem)
			{
				this.m_particleSystem.Stop();
			}
			if (this.m_animator)
			{
				this.m_animator.enabled = false;
			}
			if (this.m_frieTrigger)
			{
				this.m_frieTrigger.enabled = false;
			}
		}

		[SerializeField]
		private ParticleSystem m_particleSystem;

		public BUFFType m_buffType;

		public Transform m_owner;

		[SerializeField]
		private Animator m_animator;

		[SerializeField]
		private BoxCollider m_frieTrigger;

		public float m_temperatureChange;

		public float m_resultTemperature;

		public int m_damage;
	}
}
