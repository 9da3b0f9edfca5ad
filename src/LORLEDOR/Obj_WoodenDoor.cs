/*
 * Wooden door that can burn and break, tracking its temperature against Common's environment
 * temperature. ChangeTemperature adds a delta. Reaching burnTemperature (100) starts burning,
 * which attaches a fire effect and heats the area each second; dropping below it stops burning.
 * While not burning and away from ambient, RecoverTemperature moves the temperature 10 degrees
 * toward ambient each second.
 */
using System;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public class Obj_WoodenDoor : Obj_Base_Door, ICombustible, IBreakable
	{
		public BrokenState brokenState
		{
			get;
			set;
		}

		public float burnTemperature
		{
			get;
			set;
		}

		public float startBurnTemperature
		{
			get;
			set;
		}

		public void Start()
		{
			base.Start();
			this.brokenState = BrokenState.Intact;
			this.temperature = MonoSingleton<Common>.Instance.currEnvironmentTemperature;
			this.burnTemperature = 100f;
			this.m_isBreakable = true;
		}

		public override void DoBreak()
		{
			base.DoBreak();
			MonoSingleton<EventManager>.Instance.DispatchEvent("Break" + this.m_groupId.ToString(), null);
		}

		public void StartBurning()
		{
			this.isBurning = true;
			// Recovery is stopped while burning; ChangeTemperature schedules it again only once
			// burning has ended.
			base.CancelInvoke("RecoverTemperature");
			this.m_fireFX = MonoSingleton<FXManager>.Instance.CreateFX("Fire", base.transform.position + new Vector3(0f, 0f, 0.45f), base.transform);
			this.HeatNearbyObjects();
		}

		public void EndBurning()
		{
			this.isBurning = false;
			UnityEngine.Object.Destroy(this.m_fireFX);
		}

		public void HeatNearbyObjects()
		{
			base.InvokeRepeating("DetectAndHeatObjectWithinArea", 0f, 1f);
		}

		public void ChangeStartTemperature(float _temp)
		{
			this.startBurnTemperature = _temp;
		}

		public override void ChangeTemperature(float _temp)
		{
			this.temperature += _temp;
			// With ambient 20, a door at 95 given +10 reaches 105, which is at least 100, so it
			// starts burning; a later -10 to 95 ends it.
			if (this.temperature >= this.burnTemperature && !this.isBurning)
			{
				this.StartBurning();
			}
			else if (this.temperature < this.burnTemperature && this.isBurning)
			{
				this.EndBurning();
			}
			// The IsInvoking check keeps a single recovery loop running, and a burning door never
			// schedules one.
			if (this.temperature != MonoSingleton<Common>.Instance.currEnvironmentTemperature && !this.isBurning && !base.IsInvoking("RecoverTemperature"))
			{
				base.InvokeRepeating("RecoverTemperature", 0f, 1f);
			}
		}

		public void RecoverTemperature()
		{
			Debug.Log("RecoverTemperature" + this.temperature);
			if (this.temperature == MonoSingleton<Common>.Instance.currEnvironmentTemperature)
			{
				base.CancelInvoke("RecoverTemperature");
				return;
			}
			if (this.temperature > MonoSingleton<Common>.Instance.currEnvironmentTemperature)
			{
				// With ambient 20, a door at 45 steps to 35, 25, then 20, and the next tick
				// cancels the loop.
				this.temperature = Mathf.Max(this.temperature - 10f, MonoSingleton<Common>.Instance.currEnvironmentTemperature);
				return;
			}
			this.temperature = Mathf.Min(this.temperature + 10f, MonoSingleton<Common>.Instance.currEnvironmentTemperature);
		}

		private void DetectAndHeatObjectWithinArea()
		{
			if (!this.isBurning)
			{
				base.CancelInvoke("DetectAndHeatObjectWithinArea");
				return;
			}
			// Each burning tick costs the door 5 durability.
			this.DoDamageToSelf(5);
			this.m_detectColliders = Physics.OverlapSphere(base.transform.position, 1.2f);
			foreach (Collider collider in this.m_detectColliders)
			{
				// Non-burning combustibles within 1.2 units gain 30 degrees; the door's own
				// collider is skipped because it is burning.
				if (collider.transform.GetComponent<ICombustible>() != null && !collider.transform.GetComponent<ICombustible>().isBurning)
				{
					collider.transform.GetComponent<LORLEDOR_Object>().ChangeTemperature(30f);
				}
			}
		}

		private GameObject m_fireFX;

		private Collider[] m_detectColliders;
	}
}
