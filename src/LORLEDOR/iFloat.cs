/*
 * Floating objects expose speed, height and a flag, plus float and land calls returning bool.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public interface IFloat
	{
		float m_floatSpeed{get; set;} // 浮动速度
		float m_floatHeight{get; set;} // 浮动高度
		bool isFloating {get; set;}

		bool DoFloat(); // 浮力
		bool DoLand(); // 失去浮力
	}
}
