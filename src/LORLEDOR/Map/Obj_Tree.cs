/*
 * Map tree that adds no behaviour of its own to LORLEDOR_Object.
 */
namespace Multiverse.LORLEDOR.Map
{
	public class Obj_Tree : LORLEDOR_Object
	{
	}
}
