/*
 * Breakable generator with 50 durability and a health bar. DoDamageToSelf swaps in a flash
 * material briefly, plays a hit sound, subtracts the damage and rescales the bar. It calls DoBreak
 * once durability reaches zero. DoBreak dispatches the general Break event and the group event
 * that InitEvent registers. For task targets, it also leaves the task and dispatches
 * BreakOxygenGenerator with the arguments built by InitTask, so InitTask must run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public class Obj_OxygenGenerator : LORLEDOR_Object, IBreakable
	{
		public int m_durability
		{
			get;
			set;
		}

		public int m_currDurability
		{
			get;
			set;
		}

		public void Awake()
		{
			this.m_durability = 50;
			this.m_currDurability = 50;
		}

		public virtual void InitEvent()
		{
			MonoSingleton<EventManager>.Instance.AddEvent("Break" + this.m_groupId.ToString());
		}

		public void DoBreak()
		{
			MonoSingleton<EventManager>.Instance.DispatchEvent("Break", null);
			MonoSingleton<EventManager>.Instance.DispatchEvent("Break" + this.m_groupId.ToString(), null);
			if (base.IsTarget)
			{
				Task task = MonoSingleton<TaskManager>.Instance.FindTaskByTaskID(this.TaskID);
				task.m_targetList.Remove(this);
				MonoSingleton<EventManager>.Instance.DispatchEvent("BreakOxygenGenerator", this.m_eventArgs);
			}
			MonoSingleton<FXManager>.Instance.CreateFX("OxygenBroken", base.transform.position);
			Destroy(base.gameObject);
		}

		public void DoDamageToSelf(int _damageAmount)
		{
			// Hits after durability reaches zero are ignored, so DoBreak runs only once.
			if (this.m_currDurability <= 0)
			{
				return;
			}
			// The shader and both materials are fetched or built on the first hit and reused
			// afterwards.
			if (this.shader == null)
			{
				this.shader = Shader.Find("Custom/ColorAlways Shader");
			}
			if (this.defaultMaterial == null)
			{
				this.defaultMaterial = base.GetComponentInChildren<SpriteRenderer>().material;
			}
			if (this.m_material == null)
			{
				this.m_material = new Material(this.shader);
			}
			base.GetComponentInChildren<SpriteRenderer>().material = this.m_material;
			base.StartCoroutine(this.ResetHurtMaterial(0.1f));
			MonoSingleton<AudioManager>.Instance.PlaySound("OxygenGenaratorHit");
			this.m_currDurability -= _damageAmount;
			this.UpdateBloodUI();
			if (this.m_currDurability <= 0)
			{
				this.DoBreak();
			}
		}

		public override void InitTask(string _taskID)
		{
			base.InitTask(_taskID);
			this.m_eventArgs = new Hashtable();
			// The task ID and a TaskEventArgs are stored under fixed keys so DoBreak can send them
			// with the BreakOxygenGenerator event.
			TaskEventArgs eventArgs = new TaskEventArgs("BreakOxygenGenerator", 1);
			this.m_eventArgs.Add("TaskID", _taskID);
			this.m_eventArgs.Add("TaskEventArgs", eventArgs);
		}

		private void UpdateBloodUI()
		{
			// Bar width is the remaining fraction: 30 of 50 durability gives 0.6.
			float bloodScaleX = (float)this.m_currDurability / (float)this.m_durability;
			this.m_bloodBar.localScale = new Vector3(bloodScaleX, 1f, 1f);
		}

		private IEnumerator ResetHurtMaterial(float _second)
		{
			yield return new WaitForSeconds(Time.timeScale * _second);
			base.GetComponent<SpriteRenderer>().material = this.defaultMaterial;
			yield break;
		}

		[SerializeField]
		protected Transform m_bloodBar;

		private Shader shader;

		private Material defaultMaterial;

		private Material m_material;

		private Hashtable m_eventArgs;
	}
}
