/*
 * Runs one IMapProcess step on a NodeDataMap and returns that step's success flag.
 */
using Multiverse.LORLEDOR.UI;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    public static class NodeMapExtension
    {
        public static bool Filter(this NodeDataMap self, IMapProcess rule)
        {
            return rule.Process(ref self);
        }
    }
}
