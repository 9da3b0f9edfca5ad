namespace Multiverse.LORLEDOR
{
	/// <summary>
	/// The eight facing directions, counter-clockwise from Down (y up) as
	/// AnimationController.GetAnimEightDirByVector counts them; the int is the animator's "Direction" value.
	/// </summary>
	public enum CurrentDir
	{
		Down,
		DownRight,
		Right,
		UpRight,
		Up,
		UpLeft,
		Left,
		DownLeft
	}
}
