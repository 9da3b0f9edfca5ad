/*
 * Declares enums for the UI: button actions, head effects, input sequences, joystick areas and UI
 * events.
 */
namespace Multiverse.LORLEDOR.UI
{
    /// <summary>
    /// button功能
    /// </summary>
    public enum ButtonFunc
    {
        /// <summary>
        /// None is zero, so an unset ButtonFunc is None.
        /// </summary>
        None,
        Pick,
        Buy,
        Interact
    }

    /// <summary>
    /// 頭頂表情
    /// </summary>
    public enum HeadEffectType
    {
        Alert,
        Wonder,
        Panic,
        Dizzy
    }

    public enum InputSequence
    {
        Attack,
        Charge
    }
    /// <summary>
    /// joystick的指向區域
    /// </summary>
    public enum JoystickArea_Enum
    {
        /// <summary>
        /// None is zero, so a JoystickArea_Enum left at its default reads as None.
        /// </summary>
        None,
        In,
        Out
    }

    /// <summary>
    /// UI事件
    /// </summary>
    public enum UIEvent
    {
        Move,
        Fire,
        OpenMap,
        CloseMap,
        ClickItemButton,
        Die,
        EquipWeapon,
        RemoveWeapon,
        TimeScale,
        Charge,
        Dodge
    }

}
