/*
 * Shutdown kinds; None is zero, so an unset ShutdownType is None.
 */
namespace Multiverse.Tools
{
	public enum ShutdownType
	{
		None,
		Restart,
		Quit
	}
}
