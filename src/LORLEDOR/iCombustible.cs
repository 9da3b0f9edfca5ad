/*
 * Extends IBreakable so objects also track burning, current and starting temperature, and a
 * BrokenState; that enum orders damage from Intact at 0 to Broken at 3.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR{
	public interface ICombustible : IBreakable {

		bool isBurning{get; set;}	// 物体是否正在燃烧
		BrokenState brokenState{get; set;}	// 破损状态
		float burnTemperature{get; set;}	// 当前温度
		float startBurnTemperature{get; set;}	// 起始温度

		void StartBurning ();
		void EndBurning ();
		void HeatNearbyObjects();	// 加热附近的物体
		void ChangeStartTemperature(float _temp);	// 改变起始温度
		void RecoverTemperature();
	}

	public enum BrokenState{
		Intact,			// 完好
		SlightDamage,	// 轻度破损
		SevereDamage,	// 重度破损
		Broken			// 破损
	}
}
