//AnimatorCondition的枚举类型
public enum AnimatorCondition {
	
	/// <summary>
	/// Values are implicit 0 to 3, so reordering or inserting changes each member's int.
	/// </summary>
	Idle,		//idle状态
	Move,		//move状态
	Die,		//死亡
	Attack,		//攻击
}
