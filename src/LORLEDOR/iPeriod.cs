/*
 * Two-call lifecycle: Begin with an integer _times count, then Exit.
 */
namespace Multiverse.LORLEDOR
{
    public interface IPeriod
    {
        void Begin(int _times);

        void Exit();
    }
}
