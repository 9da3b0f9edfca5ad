/*
 * Breakable decorator with no behaviour beyond its base class.
 */
namespace Multiverse.LORLEDOR
{
	public class Obj_Infusion : Obj_Base_Decorator_Breakable
	{
	}
}
