/*
 * Ground tile that adds no behaviour of its own to LORLEDOR_Object.
 */
namespace Multiverse.LORLEDOR
{
	public class Obj_Ground : LORLEDOR_Object
	{
	}
}
