/// <summary>
/// 冻结类型（仅对非玩家对象有效）
/// </summary>
public enum FreezeType
{
    /// <summary>
    /// CanAddForce is 0, so an unset FreezeType allows forces.
    /// </summary>
    CanAddForce,    // 只能被添加力
    CanEscapade,    // 不能被添加力，但是可以滑行
    Immovability     // 完全冻结，不能移动
}
