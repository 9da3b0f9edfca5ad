/*
 * Outcome of a node selection, delivered to onSelectNodeEvent listeners.
 */
namespace Multiverse.LORLEDOR.Map
{
	public class MapEnums
	{
		public enum SelectNodeErrorType
		{
			NONE,
			NOT_CONNECTING_NODE,
			CANCEL,
		}
	}
}
