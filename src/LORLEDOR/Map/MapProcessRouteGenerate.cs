/*
 * Lists every path from the start node to the last column with a depth-first walk over
 * toConnectNodes. Each path becomes a RouteNodeData keyed by discovery order 0, 1, 2 and so on,
 * and addRouteData is raised for each one after the walk. Process clears the routes from earlier
 * runs first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    public class MapProcessRouteGenerate : IMapProcess
    {
        private int                              mapWidth;
        private Dictionary<int, RouteNodeData> routes;
        public  event Action<RouteNodeData>      addRouteData;

        public MapProcessRouteGenerate()
        {
            routes = new Dictionary<int, RouteNodeData>();
        }

        public bool Process(ref NodeDataMap nodeMap)
        {
            mapWidth = nodeMap.mapWidth;
            routes.Clear();
            FindRoute(nodeMap.startNode, new List<NodeData>());
            foreach (RouteNodeData path in routes.Values)
            {
                addRouteData(path);
            }
            return true;
        }

        private void FindRoute(NodeData from, List<NodeData> preNode)
        {
            if (from.toConnectNodes.Count > 0)
            {
                // Copies the prefix so that sibling branches extend their own lists, not a shared
                // one.
                List<NodeData> nowNodes = new List<NodeData>(preNode);
                nowNodes.Add(from);

                foreach (NodeData node in from.toConnectNodes)
                {
                    // x is the column, so reaching the last column completes a route.
                    if (node.mapPosition.x == mapWidth - 1)
                    {
                        // Adds the end node to the shared prefix copy for this route only;
                        // it is removed again once the route has been built.
                        nowNodes.Add(node);

                        RouteNodeData currentRoute = new RouteNodeData();
                        foreach (NodeData nowNode in nowNodes)
                        {
                            currentRoute.AddNode(nowNode);
                        }

                        // Using the current count as the key gives consecutive keys starting at 0.
                        routes.Add(routes.Count, currentRoute);
                        nowNodes.RemoveAt(nowNodes.Count - 1);
                    }
                    else
                    {
                        FindRoute(node, nowNodes);
                    }
                }
            }
            else
            {
                // A node with no outgoing links before the last column logs an error, and its
                // branch yields no route.
                Debug.LogError("没有连接点???");
                return;
            }
        }
    }
}
