/*
 * Water item that can be drunk and combined with other reactants. DoUseToSelf plays a drink sound,
 * sets and fades in a line on the UIManager text, and always returns true. DoReact asks
 * ReactManager what the water and the other reactant become. On null nothing changes. On "Empty"
 * both objects are destroyed and null is returned. Any other name spawns that static object at the
 * water's position, destroys both inputs and returns the new object.
 */
using System;
using Multiverse.LORLEDOR.UI;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public class Obj_Water : LORLEDOR_Object, ISelfusable, IReact
	{
		public Obj_Water(bool _isConsumable = false, bool _isBeloaded = false) : base("Water")
		{
			this.isConsumable = _isConsumable;
			this.isBeLoaded = _isBeloaded;
		}

		public bool isConsumable
		{
			get;
			set;
		}

		public bool isBeLoaded
		{
			get;
			set;
		}

		public string m_reactName
		{
			get;
			set;
		}

		private void Awake()
		{
			this.m_reactName = "Water";
		}

		public bool DoUseToSelf(Action<LORLEDOR_Object> buttonCallBack)
		{
			MonoSingleton<AudioManager>.Instance.PlaySound("Drink");
			MonoSingleton<global::Multiverse.LORLEDOR.UI.UIManager>.Instance.m_text.text = "喝了一口水";
			// The text fades to full opacity over one second of scaled time.
			MonoSingleton<global::Multiverse.LORLEDOR.UI.UIManager>.Instance.m_text.CrossFadeAlpha(1f, 1f, false);
			return true;
		}

		public LORLEDOR_Object DoReact(IReact _other)
		{
			string _react = MonoSingleton<ReactManager>.Instance.ReactProcess(this, _other);
			if (_react != null)
			{
				if (_react.Equals("Empty"))
				{
					Destroy(base.gameObject);
					Destroy(((_other as LORLEDOR_Object).gameObject));
					return null;
				}
				LORLEDOR_Object _obj = MonoSingleton<ObjectManager>.Instance.GenerateStaticObjectAndGet(_react, base.transform.position, "null");
				Destroy(base.gameObject);
				Destroy(((_other as LORLEDOR_Object).gameObject));
				return _obj;
			}
			return null;
		}
	}
}
