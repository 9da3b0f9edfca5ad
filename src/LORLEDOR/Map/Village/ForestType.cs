/*
 * Lists the forest layouts for village maps: surrounding or random.
 */
namespace Multiverse.LORLEDOR.Map.Village
{
    public enum ForestType
    {
        Surround,
        Random
    }
}
