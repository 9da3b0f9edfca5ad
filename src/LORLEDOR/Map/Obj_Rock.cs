/*
 * Map rock that adds no behaviour of its own to LORLEDOR_Object.
 */
namespace Multiverse.LORLEDOR.Map
{
	public class Obj_Rock : LORLEDOR_Object
	{
	}
}
