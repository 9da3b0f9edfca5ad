/*
 * Breakable decorator that also dispatches its group's Break event after the base break.
 */
namespace Multiverse.LORLEDOR
{
	public class Obj_Table : Obj_Base_Decorator_Breakable
	{
		public override void DoBreak()
		{
			base.DoBreak();
			MonoSingleton<EventManager>.Instance.DispatchEvent("Break" + this.m_groupId.ToString(), null);
		}
	}
}
