/*
 * A width-by-height grid of NodeData used as a map in which x is the level, or column, and routes
 * run from column 0 toward column mapWidth - 1. The grid is stored as map[y, x], and levelNodes
 * groups the same nodes by x so callers can walk one level at a time. The start and end nodes are
 * looked up lazily from levelNodes. RouteCount counts paths by following outgoing links
 * depth-first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

namespace Multiverse.LORLEDOR.Map
{
    public class NodeDataMap
    {
        public int mapWidth;
        public int mapHeight;
        public NodeData[,] map;
        public Dictionary<int, List<NodeData>> levelNodes;

        private NodeData m_startNode;
        private NodeData m_endNode;

        private int routeCount;

        public NodeDataMap(int width, int height)
        {
            mapWidth = width;
            mapHeight = height;
            // The first index is y and the second is x; GetNode and ToString use the same order.
            map = new NodeData[height, width];
            levelNodes = new Dictionary<int, List<NodeData>>();
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    var nodeData = new NodeData(i, j);
                    map[j, i] = nodeData;
                    if (!levelNodes.ContainsKey(i))
                    {
                        levelNodes.Add(i, new List<NodeData>());
                    }
                    // Because the outer loop runs over x, each level list is ordered by ascending
                    // y. startNode and endNode rely on that order.
                    levelNodes[i].Add(nodeData);
                }
            }
        }

        public NodeDataMap(NodeDataMap other)
        {
            // map receives fresh copies of each node, but levelNodes below is filled with other's
            // original node objects. The two structures therefore refer to different instances.
            CopyNodeMap(other.map);
            levelNodes = new Dictionary<int, List<NodeData>>();
            foreach (var pair in other.levelNodes)
            {
                levelNodes.Add(pair.Key, new List<NodeData>());
                foreach (var node in pair.Value)
                {
                    levelNodes[pair.Key].Add(node);
                }
            }
        }

        public NodeData GetNode(Vector2Int mapPosition)
        {
            return map[mapPosition.y, mapPosition.x];
        }

        private void CopyNodeMap(NodeData[,] nodes)
        {
            mapHeight = nodes.GetLength(0);
            mapWidth = nodes.GetLength(1);
            map = new NodeData[mapHeight, mapWidth];
            for (var i = 0; i < mapHeight; i++)
            {
                for (var j = 0; j < mapWidth; j++)
                {
                    map[i, j] = new NodeData(nodes[i, j]);
                }
            }
        }

        public NodeData startNode
        {
            get
            {

                if (m_startNode == null)
                {
                    m_startNode = levelNodes[0][0];
                }
                return m_startNode;

            }
        }

        public NodeData endNode
        {
            get
            {
                if (m_endNode == null)
                {
                    // This is the node at x = mapWidth - 1, y = 0; the start node is likewise x =
                    // 0, y = 0.
                    m_endNode = levelNodes[mapWidth - 1][0];
                }
                return m_endNode;
            }
        }

        public int RouteCount()
        {
            routeCount = 0;
            foreach (var node in levelNodes[0])
            {
                FindRoute(node);
            }
            return routeCount;
        }

        /// <summary>
        /// Every path is counted separately, not every end node. On a width-3 map, if (0,0) links
        /// to (1,0) and (1,1) and both link to (2,0), the count rises by 2. A link that reaches the
        /// last column stops the recursion there.
        /// </summary>
        private void FindRoute(NodeData from)
        {
            if (from.toConnectNodes.Count > 0)
            {
                foreach (var node in from.toConnectNodes)
                {
                    if (node.mapPosition.x == mapWidth - 1)
                    {
                        routeCount++;
                    }
                    else
                    {
                        FindRoute(node);
                    }
                }
            }
        }

        public override string ToString()
        {
            string result = string.Empty;
            for (int i = 0; i < mapHeight; i++)
            {
                for (int j = 0; j < mapWidth; j++)
                {
                    result += (map[i, j].nodeType) + " ";
                }
                result += "\n";
            }
            return result;
        }
    }
}
