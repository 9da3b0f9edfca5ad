public enum MoveState
{
    /// <summary>
    /// Normal is 0, the value an unset MoveState holds.
    /// </summary>
    Normal,         // 正常移动
    Acceleration,   // 加速状态
    Freeze,         // 冻结状态
}
