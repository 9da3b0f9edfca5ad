public enum RoleState
{
	/// <summary>
	/// None is 0, so a new RoleState reads as unknown, not Idle.
	/// </summary>
	None,       // 角色状态未知
	Idle,       // 待机状态
	Move,       // 移动状态
	Attack,     // 攻击状态
	Hurt,       // 受伤状态
	Die,        // 死亡状态
	Dodge,      // 翻滚状态
    /// <summary>
    /// Adding members after Charge keeps the ints of earlier members unchanged.
    /// </summary>
    HoldGun,     // 举枪状态
    Charge,      // 蓄力状态
}
