/*
 * Combustible table decorator with no behaviour beyond its base class.
 */
namespace Multiverse.LORLEDOR
{
	public class Obj_Combustible_Table : Obj_Base_Decorator_Combustible
	{
	}
}
