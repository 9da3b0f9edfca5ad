/*
 * Builds a procedural route map and holds its runtime state. Init or ResetMap checks MapSetting,
 * then GenerateMap runs a fixed series of NodeDataMap.Filter passes, turns each generated route
 * into a Route, and instantiates one node prefab per distinct map position into nodes. It then has
 * map.mapUIManager draw the lines. Afterwards, move events from Map append each reached position
 * to passedRoute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    [System.Serializable]
    public class MapDataManager
    {
        private Map map;

        private MapSetting mapSetting;

        public Dictionary<Vector2Int, Obj_Base_Node> nodes { get; private set; }

        public Dictionary<int, Route> routes { get; private set; }

        public RouteNodeData passedRoute { get; private set; }

        public NodeDataMap nodeDataMap { get; private set; }

        /// <summary>
        /// GenerateMap passes this instance to the position pass as is rather than creating one;
        /// its randomMaxi also pads the content height in MapUIManager.
        /// </summary>
        public MapProcessNodePosition processNodePosition;

        public void Init(Map map, MapSetting mapSetting)
        {
            this.map = map;
            this.mapSetting = mapSetting;

            nodes = new Dictionary<Vector2Int, Obj_Base_Node>();
            routes = new Dictionary<int, Route>();
            passedRoute = new RouteNodeData();

            // 生成地图
            if (mapSetting.levelCount < 3)
            {
                Debug.LogError("层数太窄>3");
                return;
            }
            if (mapSetting.routeCount < 1)
            {
                Debug.LogError("线路太窄>1");
                return;
            }

            // Reached only with at least 3 levels and 1 route; otherwise the collections stay
            // empty and the move event below is never subscribed.
            GenerateMap();

            // Subscribed once per Init; ResetMap regenerates without resubscribing, so this
            // handler keeps feeding passedRoute.
            map.onMoveToNodeEvent += OnMoveToNodeCallback;
        }

        /// <summary>
        /// Detaches the move handler when the manager is garbage collected, if Init stored a map.
        /// </summary>
        ~MapDataManager()
        {
            if (map != null)
                map.onMoveToNodeEvent -= OnMoveToNodeCallback;
        }

        /// <summary>
        /// 重置地图
        /// </summary>
        public void ResetMap()
        {
            // Only the dictionaries are cleared; node GameObjects created earlier are not
            // destroyed by this method.
            nodes.Clear();
            routes.Clear();
            passedRoute = new RouteNodeData();

            // 生成地图
            if (mapSetting.levelCount < 3)
            {
                Debug.LogError("层数太窄>3");
                return;
            }
            if (mapSetting.routeCount < 1)
            {
                Debug.LogError("线路太窄>1");
                return;
            }

            GenerateMap();
        }

        public void AddNode(Obj_Base_Node mapNode)
        {
            var mapPosition = mapNode.nodeData.mapPosition;
            // A position already present is ignored, so the first node added there stays.
            if (!ContainNode(mapPosition))
            {
                nodes.Add(mapPosition, mapNode);
            }
        }

        public void RemoveNode(Vector2Int mapPosition)
        {
            if (ContainNode(mapPosition))
            {
                nodes.Remove(mapPosition);
            }
        }

        /// <summary>
        /// Logs and returns null for an absent position; callers such as PresentNode use the result
        /// directly.
        /// </summary>
        public Obj_Base_Node GetNode(Vector2Int mapPosition)
        {
            if (ContainNode(mapPosition))
            {
                return nodes[mapPosition];
            }
            Debug.Log("找不到点: " + mapPosition);
            return null;
        }

        /// <summary>
        /// Scans every node with Vector2IntExtension.Same instead of a key lookup.
        /// </summary>
        public bool ContainNode(Vector2Int mapPosition) =>
            nodes.Values.Any(node => Vector2IntExtension.Same(node.nodeData.mapPosition, mapPosition));

        private GameObject GetNodeSource(SceneType nodeType, Transform root)
        {
            // The prefab is loaded from Resources by the enum member's name, so each SceneType a
            // node uses needs a prefab with exactly that name.
            return GameObject.Instantiate(Resources.Load<GameObject>(nodeType.ToString()), root);
        }

        /// <summary>
        /// 地图生成
        /// </summary>
        private void GenerateMap()
        {
            // Passes run in this order on the same nodeDataMap; only the first two report success,
            // and a failure stops before any node or line exists.
            nodeDataMap = new NodeDataMap(mapSetting.levelCount, mapSetting.routeCount);
            var seccess = false;

            // 规则1: 主线规则
            seccess = nodeDataMap.Filter(new MapProcessMain());
            if (!seccess)
            {
                Debug.LogError("main rule");
                return;
            }

            // 规则2: 处理连线
            seccess = nodeDataMap.Filter(new MapProcessConnectLines());
            if (!seccess)
            {
                Debug.LogError("generate rule");
                return;
            }

            // 规则3: 随机节点位置XY
            nodeDataMap.Filter(processNodePosition);

            // 规则4: 生成所有Route, 补全Route, 增加Route, 过滤分叉
            var processRouteGenerate = new MapProcessRouteGenerate();
            // Each route gets id routes.Count and is stored under that key, giving 0, 1, 2 in
            // generation order.
            processRouteGenerate.addRouteData += (routeNodeData) =>
            {
                var route = new Route(routes.Count);
                route.routeNodeData = new RouteNodeData(routeNodeData);
                routes.Add(routes.Count, route);
            };
            nodeDataMap.Filter(processRouteGenerate);

            // 规则5: 生成NodesData
            nodeDataMap.Filter(new MapProcessNodeGenerate());

            // 创建所有节点
            var positions = new List<Vector2Int>();
            foreach (var route in routes.Values)
            {
                foreach (var nodeData in route.routeNodeData.nodesData)
                {
                    // A position shared by several routes is instantiated once, under the
                    // routeRoot of the first route listing it.
                    if (positions.Any(position => Vector2IntExtension.Same(position, nodeData.mapPosition))) continue;

                    positions.Add(nodeData.mapPosition);
                    var nodeGo = GetNodeSource(nodeData.nodeType, route.routeRoot);
                    var nodeRectTransform = nodeGo.GetComponent<RectTransform>();
                    nodeRectTransform.anchoredPosition = nodeData.anchoredPosition;

                    var mapNode = nodeGo.GetComponent<Obj_Base_Node>();
                    mapNode.InitNode(nodeData);
                    AddNode(mapNode);
                }
            }

            // 显示线路
            map.mapUIManager.GenerateLine();
        }

        /// <summary>
        /// The source position is ignored; the destination's data from nodeDataMap is appended
        /// unless passedRoute already contains it.
        /// </summary>
        private void OnMoveToNodeCallback(Vector2Int fromMapPosition, Vector2Int toMapPosition)
        {
            if (!passedRoute.ContainNode(toMapPosition))
                passedRoute.AddNode(nodeDataMap.GetNode(toMapPosition));
        }
    }
}
