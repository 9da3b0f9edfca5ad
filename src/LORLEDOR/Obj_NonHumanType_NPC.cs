/*
 * Non-humanoid NPC with the same temperature state machine as the humanoid variant: ignition at
 * 100, refresh of the Fire buff, then freeze and slow through the Freeze buff. It adds empty skill
 * hooks, keeps the base Die and DespawnAllHUD (which clears only the head effect), and shows head
 * effects whether or not the NPC is dead or a rival.
 */
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.AI;

namespace Multiverse.LORLEDOR
{
	/// <summary>
	/// 非人形NPC.
	/// </summary>
	public class Obj_NonHumanType_NPC : Obj_Base_NPC, ICombustible, IBreakable
	{
		// Burning属性
		public bool isBurning { get; set; }
		public float burnTemperature { get; set; }
		public float startBurnTemperature { get; set; }
		public BrokenState brokenState { get; set; }

		public GameObject attackHand;                         // 近战判定武器(血牢)

		// 物品属性
		public int m_durability { get; set; }                    // 总耐受值
		public int m_currDurability { get; set; }                    // 当前耐受值
		
		// 特效
		protected GameObject m_fireFX;		// 火焰特效
		protected override void Awake()
		{
			base.Awake();
			// Same ignition threshold as the humanoid NPC, and the starting temperature comes from
			// the environment.
			burnTemperature = 100;
			temperature = MonoSingleton<Common>.Instance.currEnvironmentTemperature;
		}

		/// <summary>
		/// The three skill hooks do nothing here.
		/// </summary>
		public virtual void DoReleaseSkill(string _skillName)
		{
			
		}

		public virtual void DoEndSkill(string _skillName)
		{
			
		}

		public virtual void AfterSkillFinished()
		{
			
		}
		
		/// <summary>
		/// 改变燃烧起始温度
		/// </summary>
		/// <param name="_temp"></param>
		public void ChangeStartTemperature(float _temp)
		{
			// Flags a Fire buff refresh when a burning NPC gets a start temperature at or above
			// the current one.
			if (isBurning && _temp >= startBurnTemperature)
			{
				Debug.Log("in");
				isRefreshFireBuff = true;
			}

			startBurnTemperature = _temp;
		}
		
		private bool isRefreshFireBuff = false;
		
		public override void ChangeTemperature(float _temp)
		{
			base.ChangeTemperature(_temp);
			
			// Positive changes are dropped while burning, and the temperature is logged only when
			// it actually changes.
			if (_temp <= 0 || !isBurning)
			{
				temperature += _temp;
				Debug.Log("new  temp === " + temperature);
			}
			
			// Ignition sets the temperature to startBurnTemperature, and burning continues only
			// while it stays at or above 100.
			if (temperature >= burnTemperature && !isBurning)		// 点燃状态    等待最低温度后直接修改为起始燃烧温度
			{	
				temperature = startBurnTemperature;
				StartBurning();
			}
			else if (isRefreshFireBuff && temperature >= burnTemperature && isBurning)			//刷新状态
			{
				// On refresh, the temperature resets and the Fire buff is attached again for 5
				// seconds.
				temperature = startBurnTemperature;
				Debug.Log("new  temp2 === " + temperature);
				isRefreshFireBuff = false;
				MonoSingleton<BuffSystem>.Instance.AttachBuff(BUFFType.Fire, gameObject, 5);
			}
			else if (temperature < burnTemperature && isBurning)		// 燃烧结束
			{
				EndBurning();
			}
			else if (temperature <= m_frozenTemperature && !m_isFreeze)			// 温度低于 -100 冰冻
			{
				
				Debug.Log("hhhhhhhhhhh111");
				// At -100 or below, any slow is dropped and the Freeze buff is attached again for
				// the frozen state.
				m_isSlowDown = false;
				MonoSingleton<BuffSystem>.Instance.ReleaseBuff(BUFFType.Freeze, gameObject);
				m_isFreeze = true;
				m_freezeType = FreezeType.CanAddForce;
				// After freezing, the temperature jumps to the configured start value.
				temperature = m_startFrozenTemperature;
				MonoSingleton<BuffSystem>.Instance.AttachBuff(BUFFType.Freeze, gameObject, 5);
			}
			else if (temperature > m_frozenTemperature && m_isFreeze)			// 从冰冻状态恢复,变为减速
			{
				Debug.Log("hhhhhhhhhhh2222");
				// Leaving the frozen state moves the NPC into the slowed state.
				m_isFreeze = false;
				MonoSingleton<BuffSystem>.Instance.ReleaseBuff(BUFFType.Freeze, gameObject);
				m_isSlowDown = true;
				MonoSingleton<BuffSystem>.Instance.AttachBuff(BUFFType.Freeze, gameObject, 5);
			}
			else if (temperature < m_slowDownTemperature && !m_isSlowDown && !m_isFreeze)		// 未减速状态  进入减速
			{
				Debug.Log("hhhhhhhhhhh3333");
				m_isFreeze = false;
				// Entering the slowed state releases the Freeze buff and attaches it again.
				MonoSingleton<BuffSystem>.Instance.ReleaseBuff(BUFFType.Freeze, gameObject);
				m_isSlowDown = true;
				MonoSingleton<BuffSystem>.Instance.AttachBuff(BUFFType.Freeze, gameObject, 5);
			}
			else if (temperature > m_slowDownTemperature && m_isSlowDown)              // 从减速状态恢复,变为不减速
			{
				Debug.Log("hhhhhhhhhhh4444");
				// Above -50, the slowed state ends and the Freeze buff is released with no
				// replacement.
				m_isSlowDown = false;
				MonoSingleton<BuffSystem>.Instance.ReleaseBuff(BUFFType.Freeze, gameObject);
			}
		}

		public void DoBreak()
		{
		}
		
		/// <summary>
		/// 对自己造成伤害
		/// </summary>
		/// <param name="_damageAmount"></param>
		public void DoDamageToSelf(int _damageAmount)
		{
			// Zero toughness loss and zero stiffness mean this damage never interrupts the NPC.
			if (!m_isDead)
				base.DoDamage(_damageAmount, Vector2.zero, 0, 0);
		}

		public void HeatNearbyObjects()
		{
		}

		public void RecoverTemperature()
		{
		}
		
		/// <summary>
		/// 开启燃烧 BUFF
		/// </summary>
		public void StartBurning()
		{
			isBurning = true;
			MonoSingleton<BuffSystem>.Instance.AttachBuff(BUFFType.Fire, gameObject, 5);
		    // The fire effect is parented 0.45 units along z and is destroyed by EndBurning.
		    m_fireFX = MonoSingleton<FXManager>.Instance.CreateFX("Fire", transform.position + new Vector3(0,0,0.45f), transform);
		}

		/// <summary>
		/// 结束燃烧 BUFF
		/// </summary>
		public void EndBurning()
		{
			Debug.Log("EndBurning");
			isBurning = false;
			Destroy(m_fireFX);
		}

		public override void GenerateHeadEffect(HeadEffectType _headEffectType)
		{
			// Clears the previous head effect before creating a new one, with no dead or rival
			// check.
			DespawnAllHUD();
			m_headEffect = MonoSingleton<HUDManager>.Instance.GenerateHUDEffect(m_HUDTransform,
				_headEffectType);
		}
	}
}
