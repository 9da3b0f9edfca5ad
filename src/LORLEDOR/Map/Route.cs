/*
 * Holds one route's node data together with a new GameObject named "Route n", parented under the
 * Map's mapUIManager.routeRoot with its local transform reset. The constructor reads the Map
 * singleton, so Map and its UI manager must exist before it runs. routeNodeData is not set here,
 * so the caller assigns it.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    public class Route
    {
        public Transform routeRoot { get; private set; }
        protected Map    map       { get; private set; }

        public RouteNodeData routeNodeData;

        public Route(int routeIndex)
        {
            map                                                   = MonoSingleton<Map>.Instance;
            GameObject go = new GameObject("Route " + routeIndex);
            routeRoot                                             = go.transform;
            routeRoot.transform.SetParent(map.mapUIManager.routeRoot);
            routeRoot.localPosition = Vector3.zero;
            routeRoot.localRotation = Quaternion.identity;
            routeRoot.localScale    = Vector3.one;
        }
    }
}
