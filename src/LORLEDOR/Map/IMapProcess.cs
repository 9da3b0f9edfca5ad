/*
 * Defines one processing step that works on a node data map and reports a bool.
 */
namespace Multiverse.LORLEDOR.Map
{
    public interface IMapProcess
    {
        /// <summary>
        /// Because the map is passed by ref, an implementation can replace the caller's map
        /// instance, not only change its contents.
        /// </summary>
        bool Process(ref NodeDataMap nodeDataMap);
    }
}
