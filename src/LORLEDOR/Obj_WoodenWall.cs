/*
 * Combustible wall whose Start and DoBreak only call the base versions.
 */
namespace Multiverse.LORLEDOR
{
	public class Obj_WoodenWall : Obj_Base_Wall_Combustible
	{
		protected override void Start()
		{
			base.Start();
		}

		public override void DoBreak()
		{
			base.DoBreak();
		}
	}
}
