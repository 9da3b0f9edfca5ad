/*
 * Metal wall with no behaviour beyond the base Obj_Base_Wall.
 */
namespace Multiverse.LORLEDOR
{
	public class Obj_MetalWall : Obj_Base_Wall
	{
	}
}
