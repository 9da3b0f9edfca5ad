/*
 * A cell of the route map grid, holding its grid position, scene type, UI anchored position, and
 * lists of outgoing and incoming links to other nodes. Links are node references matched by
 * mapPosition, so at most one outgoing link per target position is kept. Serialization keeps only
 * the type and positions, because both link lists are marked NonSerialized.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using System;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR.Map
{
    [Serializable]
    public class NodeData
    {
        public SceneType nodeType = SceneType.None;
        public Vector2 anchoredPosition;
        public Vector2Int mapPosition;
        [NonSerialized]
        public List<NodeData> toConnectNodes;
        [NonSerialized]
        public List<NodeData> fromConnectNodes;

        public NodeData(int x, int y)
        {
            mapPosition = new Vector2Int(x, y);
            toConnectNodes = new List<NodeData>();
            fromConnectNodes = new List<NodeData>();
        }

        public NodeData(NodeData other)
        {
            mapPosition = new Vector2Int(other.mapPosition.x, other.mapPosition.y);
            toConnectNodes = new List<NodeData>();
            fromConnectNodes = new List<NodeData>();
            // The link lists are new lists, but they hold the same node objects as other's lists,
            // not copies of them.
            toConnectNodes.AddRange(other.toConnectNodes);
            fromConnectNodes.AddRange(other.fromConnectNodes);
            nodeType = other.nodeType;
            anchoredPosition = other.anchoredPosition;
        }

        public string ConnectNodeToString()
        {
            if (nodeType == SceneType.None)
            {
                return "NONE";
            }
            // Produces text like "(0, 0)=>(1, 0)|(1, 2)|", or "NONE" for a cell with no type.
            string t = mapPosition.ToString() + "=>";
            foreach (var node in toConnectNodes)
            {
                t += node.mapPosition + "|";
            }
            return t;
        }

        public void AddConnectNode(NodeData node)
        {
            // Only the outgoing list is updated; the target's fromConnectNodes is left unchanged.
            if (!ContainConnectNode(node.mapPosition))
            {
                toConnectNodes.Add(node);
            }
        }

        public void RemoveConnectNode(Vector2Int position)
        {
            if (ContainConnectNode(position))
            {
                var nodeToRemove = toConnectNodes.Find(__ => __.mapPosition.x == position.x && __.mapPosition.y == position.y);
                toConnectNodes.Remove(nodeToRemove);
            }
        }

        public bool ContainConnectNode(Vector2Int position)
        {
            return toConnectNodes.Any(__ => __.mapPosition.x == position.x && __.mapPosition.y == position.y);
        }
    }
}
