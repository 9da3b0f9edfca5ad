/*
 * Replaces some BattleLand nodes with other scene types by walking the routes stored in the Map's
 * data manager, so it must run after those routes are registered. Quotas come from the count of
 * nodes that are not None, StartLand or EndLand: 10% PeacefulLand and 20% for each of the two
 * later passes, rounded up. Each pass repeatedly picks a random route and walks it from its
 * second-to-last node back to its second, and gives up after about a thousand rounds. The
 * PeacefulLand pass favours nodes with several incoming links, skips nodes next to an existing
 * PeacefulLand, and drops routes that already hold two.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    public class MapProcessNodeGenerate : IMapProcess
    {
        public bool Process(ref NodeDataMap nodeDataMap)
        {
            int sceneTypeCount   = System.Enum.GetNames(typeof(SceneType)).Length;
            int minSceneTypeEnum = 0;
            int maxSceneTypeEnum = 0;
            for (int currentSceneTypeEnum = 0; currentSceneTypeEnum < sceneTypeCount; currentSceneTypeEnum++)
            {
                if (currentSceneTypeEnum == (int) SceneType.BattleLand)
                {
                    minSceneTypeEnum = currentSceneTypeEnum + 1;
                }
                else if (currentSceneTypeEnum == (int) SceneType.EndLand)
                {
                    maxSceneTypeEnum = currentSceneTypeEnum - 1;
                }
            }

            IEnumerable<NodeData> allNodes = nodeDataMap.levelNodes.Values.SelectMany(node => node);
            int mapWidth   = nodeDataMap.mapWidth;
            int mapHeight = nodeDataMap.mapHeight;
            // For example, 23 candidate nodes give peace ceil(2.3) = 3 and event and random
            // ceil(4.6) = 5 each.
            int allExistsNodeCount = allNodes.Count(node => node.nodeType != SceneType.None && node.nodeType != SceneType.StartLand && node.nodeType != SceneType.EndLand);
            int loopGuard = 0;
            int peaceLandCount = Mathf.CeilToInt(allExistsNodeCount * 0.1f);
            int eventLandCount = Mathf.CeilToInt(allExistsNodeCount * 0.2f);
            int randomLandCount = Mathf.CeilToInt(allExistsNodeCount * 0.2f);
            int repComparisonCount          = allExistsNodeCount - (peaceLandCount + eventLandCount + randomLandCount);
            int repNodeCount        = 0;
            MapDataManager mapDataManager = MonoSingleton<Map>.Instance.mapDataManager;
            Dictionary<int, Route> routes            = mapDataManager.routes;
            int routeCount = routes.Count;
            List<int> possibilityRouteIndex = new List<int>();
            // A working copy of the routes, so the PeacefulLand pass can drop routes without
            // changing the manager's dictionary.
            Dictionary<int, Route> tempRoutes = new Dictionary<int, Route>();
            foreach (var route in routes)
            {
                tempRoutes.Add(route.Key, route.Value);
                possibilityRouteIndex.Add(route.Key);
            }

            int routeIndex = 0;
            while (repNodeCount < peaceLandCount)
            {
                // Caps each pass at about 1001 rounds, so a quota can go unmet.
                if (loopGuard++ > 1000)
                {
                    break;
                }

                List<int> removeRouteKey = new List<int>();
                // A route with two or more PeacefulLand nodes leaves the candidate set, and the
                // pass ends once no routes remain.
                foreach (var route in tempRoutes)
                {
                    int peacefulCount = route.Value.routeNodeData.nodesData.Count(n => n.nodeType == SceneType.PeacefulLand);
                    if (peacefulCount >= 2)
                    {
                        removeRouteKey.Add(route.Key);
                    }
                }
                foreach (int key in removeRouteKey)
                {
                    tempRoutes.Remove(key);
                    possibilityRouteIndex.Remove(key);
                }

                if (possibilityRouteIndex.Count == 0)
                {
                    break;
                }

                routeIndex = possibilityRouteIndex[Random.Range(0, possibilityRouteIndex.Count)];
                if (removeRouteKey.Any(removeRoute => removeRoute == routeIndex))
                {
                    continue;
                }
                // The routes built by MapProcessRouteGenerate hold one node per column, so indices
                // mapWidth-2 down to 1 skip the start and end nodes.
                for (int i = mapWidth - 2; i > 0; i--)
                {
                    NodeData node = tempRoutes[routeIndex].routeNodeData.nodesData[i];

                    bool isRand;
                    int randomNumber = Random.Range(0, 100);
                    // A node with more than one incoming link converts with 97% chance (3..99);
                    // other nodes convert with 3% chance (97..99).
                    if (node.fromConnectNodes.Count > 1)
                    {
                        isRand = randomNumber >= 3;
                    }
                    else
                    {
                        isRand = randomNumber >= 97;
                    }

                    // With maxiLevel 2, only the node itself and its direct successors are checked
                    // for PeacefulLand.
                    if (isRand && NotSameSceneType(node, SceneType.PeacefulLand, 2))
                    {
                        node.nodeType = SceneType.PeacefulLand;

                        if (++repNodeCount >= peaceLandCount)
                        {
                            break;
                        }
                    }
                }
            }

            repNodeCount    = 0;
            loopGuard = 0;
            while (repNodeCount < randomLandCount)
            {
                if (loopGuard++ > 1000)
                {
                    break;
                }

                // Treats route keys as 0..Count-1, which matches the keys MapProcessRouteGenerate
                // assigns.
                routeIndex = Random.Range(0, routes.Count);

                for (int i = routes[routeIndex].routeNodeData.nodesData.Count - 2; i > 0; i--)
                {
                    NodeData currentNode = routes[routeIndex].routeNodeData.nodesData[i];

                    // Only BattleLand nodes pass this filter.
                    if (currentNode.nodeType == SceneType.EventLand || currentNode.nodeType == SceneType.PeacefulLand ||
                        currentNode.nodeType != SceneType.BattleLand) continue;

                    foreach (NodeData toNode in currentNode.toConnectNodes)
                    {
                        if (toNode.nodeType == SceneType.BattleLand)
                        {
                            // Each successor that is BattleLand gives a 30% chance (7, 8 or 9 out
                            // of 0..9); after one conversion the loop breaks, so a node converts
                            // at most once.
                            int randomNumber = Random.Range(0, 10);
                            if (randomNumber >= 7)
                            {
                                currentNode.nodeType = SceneType.EventLand;
                                // The route walk continues after the quota is met, so one round
                                // can push the count past it.
                                repNodeCount++;
                                break;
                            }
                        }
                    }
                }
            }

            repNodeCount    = 0;
            loopGuard = 0;
            while (repNodeCount < eventLandCount)
            {
                if (loopGuard++ > 1000)
                {
                    break;
                }

                routeIndex = Random.Range(0, routes.Count);

                for (int i = routes[routeIndex].routeNodeData.nodesData.Count - 2; i > 0; i--)
                {
                    NodeData currentNode = routes[routeIndex].routeNodeData.nodesData[i];

                    if (currentNode.nodeType == SceneType.EventLand || currentNode.nodeType == SceneType.PeacefulLand ||
                        currentNode.nodeType == SceneType.RandomLand || currentNode.nodeType != SceneType.BattleLand) continue;

                    foreach (NodeData toNode in currentNode.toConnectNodes)
                    {
                        if (toNode.nodeType == SceneType.BattleLand)
                        {
                            int randomNumber = Random.Range(0, 10);
                            // Uses the same rules as the previous pass, but writes RandomLand and
                            // runs until eventLandCount is reached.
                            if (randomNumber >= 7)
                            {
                                currentNode.nodeType = SceneType.RandomLand;
                                repNodeCount++;
                                break;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when fromNode is not of findSceneType and, with maxiLevel 2, none of its
        /// direct successors are; other maxiLevel values recurse through every successor down the
        /// graph.
        /// </summary>
        private bool NotSameSceneType(NodeData fromNode, SceneType findSceneType, int maxiLevel, int level = 0)
        {
            bool isNotSame = fromNode.nodeType != findSceneType;
            foreach (NodeData toNode in fromNode.toConnectNodes)
            {
                if (maxiLevel == 2)
                {
                    isNotSame &= toNode.nodeType != findSceneType;
                }
                else
                {
                    isNotSame &= NotSameSceneType(toNode, findSceneType, maxiLevel, level + 1);
                }
            }

            return isNotSame;
        }
    }
}
