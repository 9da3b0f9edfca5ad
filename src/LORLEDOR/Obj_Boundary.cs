/*
 * Outside edit mode, boundary pieces named Boundary_UnderGround_NULL have their sprite cleared so
 * they don't render during play.
 */
using System;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public class Obj_Boundary : LORLEDOR_Object
	{
		private void Start()
		{
			if (!MonoSingleton<global::Multiverse.LORLEDOR.Map.MapEditor>.Instance.m_editPattern && this.m_spriteName.Equals("Boundary_UnderGround_NULL"))
			{
				base.GetSpriteRenderer().sprite = null;
			}
		}
	}
}
