/*
 * An ordered list of the nodes on one route, with no two nodes sharing a map position. AddNode
 * ignores a node whose position is already present, so the order of first insertion is kept. The
 * copy constructor builds a new list holding the same NodeData objects. Lookups and removal match
 * by position, and RemoveNode removes the first match.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    public class RouteNodeData
    {
        public readonly List<NodeData> nodesData;

        public RouteNodeData()
        {
            nodesData = new List<NodeData>();
        }

        public RouteNodeData(RouteNodeData other)
        {
            nodesData = new List<NodeData>(other.nodesData);
        }

        public void AddNode(NodeData node)
        {
            if (!ContainNode(node.mapPosition))
            {
                nodesData.Add(node);
            }
        }

        public void RemoveNode(Vector2Int position)
        {
            if (ContainNode(position))
            {
                nodesData.Remove(nodesData.Find(node => node.mapPosition.x == position.x && node.mapPosition.y == position.y));
            }
        }

        public bool ContainNode(Vector2Int mapPosition)
        {
            return nodesData.Any(node => node.mapPosition.x == mapPosition.x && node.mapPosition.y == mapPosition.y);
        }
    }
}
