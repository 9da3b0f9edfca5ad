/*
 * Debugger window modes; Auto is zero and therefore the default.
 */
namespace Multiverse.Tools.Debugger
{
	public enum DebuggerActiveWindowType
	{
		Auto,
		Close,
		Open
	}
}
