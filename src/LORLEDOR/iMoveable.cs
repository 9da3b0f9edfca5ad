/*
 * Movement contract combining speed, weight and a FreezeType that decides whether forces or
 * sliding apply.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
public interface IMoveable
{
	float MoveSpeed{get; set;} // 移动速度
	float EscapadeForce{get; set;}	// 仍需添加动量（冻结状态）
	float Weight {get; set;}	// 重量（配合力参数影响移动速度）
	FreezeType MoveFreezeType {get; set;}	// 移动冻结情况

	bool DoEscapade(float _force);							// 滑行操作
    /// <summary>
    /// _escapdeForce defaults to 0, so callers may omit it.
    /// </summary>
    bool AddForce(Vector3 _forceAmount, ForceMode _forceMode,float _escapdeForce = 0);		// 造成伤害后给予速度的加速度
}
}
