/*
 * Draws and scrolls the map UI. GenerateLine runs after MapDataManager has created the nodes. It
 * sizes routeContent to the node layout and creates one NodeLine per distinct directed segment
 * across all routes. It binds scrollView input once, computes scroll limits and fires the first
 * select and move events for (0,0). ObservedNode scrolls to a node within those limits.
 * PresentNode and SelectNode find lines through nodeConnectingLine.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using static Multiverse.LORLEDOR.Map.NodeLine;

namespace Multiverse.LORLEDOR.Map
{
    [System.Serializable]
    public class MapUIManager
    {
        private Map map;
        private MapDataManager mapDataManager;
        /// <summary>
        /// Keyed by source position, then destination position; one NodeLine per directed pair.
        /// </summary>
        public Dictionary<Vector2Int, Dictionary<Vector2Int, NodeLine>> nodeConnectingLine { get; private set; }

        /// <summary>
        /// Padding added to routeContent's width and height beyond the node span.
        /// </summary>
        private Vector2 boardOffset = new Vector2(120, 180);
        public RectTransform scrollView;
        public RectTransform routeRoot;
        public RectTransform routeContent;
        /// <summary>
        /// Base scroll offset and clamp bounds, set by GenerateLine and read by ObservedNode; zero
        /// until GenerateLine runs.
        /// </summary>
        private Vector2 contentOriginalPosition;
        private Vector2 contentMoveLimit;
        /// <summary>
        /// Killed before a new scroll or when a drag begins, so the old tween cannot override the
        /// new movement.
        /// </summary>
        private Tween contentMoveTween;

        public void Init(Map map)
        {
            this.map = map;
            // Reads map.mapDataManager now, so Map must have assigned it before calling Init.
            mapDataManager = map.mapDataManager;
        }

        /// <summary>
        /// Keeps regeneration from adding duplicate EventTrigger entries to scrollView.
        /// </summary>
        private bool binding = false;

        /// <summary>
        /// 创建图片背景及拖拽事件
        /// </summary>
        public void GenerateLine()
        {
            // The node size below comes from the dictionary indexer at (0,0), so a map without a
            // node there throws KeyNotFoundException.
            var nodeDataMap = mapDataManager.nodeDataMap;

            // 将 routeBackground RectTransform 的宽高设置为正确的大小
            var nodeSize = mapDataManager.nodes[new Vector2Int(0, 0)].GetComponent<RectTransform>().sizeDelta;
            var processNodePosition = map.mapDataManager.processNodePosition;

            // 获取正确的 x
            var indexX = Mathf.CeilToInt((nodeDataMap.mapWidth + 1) / 2f) - 1;
            // indexX is the middle column: mapWidth 7 gives Ceil(8/2)−1 = 3, mapWidth 8 gives
            // Ceil(9/2)−1 = 4. Its first and last entries whose type isn't None bound the height.
            var minYNodeData = nodeDataMap.levelNodes[indexX].Find(node => node.nodeType != SceneType.None);     //取最小y
            var maxYNodeData = nodeDataMap.levelNodes[indexX].FindLast(node => node.nodeType != SceneType.None);   //取最大y
            var minYNode = mapDataManager.GetNode(minYNodeData.mapPosition);
            var maxYNode = mapDataManager.GetNode(maxYNodeData.mapPosition);

            var zeroNode = mapDataManager.GetNode(new Vector2Int(0, 0));
            var xNode = mapDataManager.GetNode(new Vector2Int(nodeDataMap.mapWidth - 1, 0));

            // Width = x span of (0,0) to (mapWidth−1,0) + routeRoot x + half a node + padding;
            // height = y span of the column bounds + a node height + randomMaxi + padding.
            routeContent.sizeDelta = new Vector2(xNode.screenPosition.x - zeroNode.screenPosition.x + routeRoot.anchoredPosition.x + nodeSize.x / 2f + boardOffset.x, minYNode.screenPosition.y - maxYNode.screenPosition.y + nodeSize.y + processNodePosition.randomMaxi + boardOffset.y);

            // 节点连线
            nodeConnectingLine = new Dictionary<Vector2Int, Dictionary<Vector2Int, NodeLine>>();

            // 防止节点重复连线 
            var pointLiningDic = new Dictionary<Vector2Int, List<Vector2Int>>();

            // Each call adds a new Line Root; only ResetMap's clearing of routeRoot removes the
            // old one.
            var lineRoot = new GameObject("Line Root").transform;
            lineRoot.SetParent(routeRoot);
            lineRoot.SetAsFirstSibling(); //设置第一个顺序是为了不会被传送带盖住

            foreach (var route in mapDataManager.routes.Values)
            {
                // Consecutive nodes form segments, so a 5-node route yields 4 candidate lines.
                for (int i = 0; i < route.routeNodeData.nodesData.Count - 1; i++)
                {
                    var fromNode = route.routeNodeData.nodesData[i];
                    var toNode = route.routeNodeData.nodesData[i + 1];
                    // Lines run from the earlier to the later node of the route.
                    var fromMapPosition = fromNode.mapPosition;
                    var toMapPosition = toNode.mapPosition;

                    // fromNode初始化
                    if (pointLiningDic.ContainsKey(fromMapPosition)) {
                        // 如果包含toNode的信息(在当前路线 or 其他路线画过线了), 跳过
                        if (pointLiningDic[fromMapPosition].Any(position => Vector2IntExtension.Same(position, toMapPosition))) {
                            continue;
                        }
                        else { //没有画过线且缓存过 fromNode 信息的, 添加到字典中
                            pointLiningDic[fromMapPosition].Add(toMapPosition);
                        }
                    }
                    else { //没有缓存过, 添加到字典中
                        pointLiningDic.Add(fromMapPosition, new List<Vector2Int>());
                        pointLiningDic[fromMapPosition].Add(toMapPosition);
                    }

                    // pointLiningDic lets each directed segment be drawn once even when routes
                    // share it; B→A is still drawn apart from A→B.
                    Vector3 fromPosition = mapDataManager.nodes[fromNode.mapPosition].transform.position;
                    Vector3 toPosition = mapDataManager.nodes[toNode.mapPosition].transform.position;

                    Vector2 v1 = RectTransformUtility.WorldToScreenPoint(null, fromPosition);  //空代表相机认知的坐标(转换到屏幕上的坐标-相对于左下角),直接传world就好了
                    Vector2 v2 = RectTransformUtility.WorldToScreenPoint(null, toPosition);

                    GameObject line = GameObject.Instantiate(Resources.Load<GameObject>("Node Line"), lineRoot);
                    line.transform.position = Center(fromPosition, toPosition);
                    // Angle of the screen vector to→from: v1=(100,200), v2=(300,200) gives
                    // (−200,0), so 180°, and the length set below is 200.
                    line.transform.localEulerAngles = new Vector3(0, 0, Vector2.SignedAngle(Vector2.right, (v1 - v2).normalized)); //旋转;
                    RectTransform rect = line.GetComponent<RectTransform>();
                    rect.sizeDelta = new Vector2(Vector2.Distance(v1, v2), 10); //设置长度，它是相对缩放为1，也就是相对父物体的尺寸来说的（rect）
                    NodeLine nodeLine = line.GetComponent<NodeLine>();
                    nodeLine.fromMapPosition = fromMapPosition;
                    nodeLine.toMapPosition = toMapPosition;
                    // Registered exactly as drawn, so PresentNode finds a line for every segment
                    // made here.
                    if (!nodeConnectingLine.ContainsKey(fromMapPosition))
                    {
                        nodeConnectingLine.Add(fromMapPosition, new Dictionary<Vector2Int, NodeLine> { { toMapPosition, nodeLine } });
                    }
                    else if (!nodeConnectingLine[fromMapPosition].ContainsKey(toMapPosition))
                    {
                        nodeConnectingLine[fromMapPosition].Add(toMapPosition, nodeLine);
                    }
                }
            }

            if (!binding)
            {
                binding = true;
                BindingDrag();
                BindingClickCancel();
            }

            // 计算最大移动范围
            var viewWidth = scrollView.sizeDelta.x;
            // Example: a 1000×600 view with 3000×900 content gives an original position of
            // (500,150) and limits of (−2000,300).
            var viewHeight = scrollView.sizeDelta.y;
            var contentHeight = routeContent.sizeDelta.y;

            var xOffset = viewWidth / 2;
            var yOffset = (contentHeight - viewHeight) / 2;

            contentOriginalPosition = new Vector2(xOffset, yOffset);
            contentMoveLimit = new Vector2(scrollView.rect.width - routeContent.rect.width, routeContent.rect.height - scrollView.rect.height);

            // 显示节点
            ObservedNode(Vector2Int.zero, false);
            // Selecting and then moving to (0,0) sets the start state. SelectNode opens and then
            // hides its panel, PresentNode makes (0,0)'s lines available without entering a scene,
            // and MapDataManager records (0,0). The move must come after the select for the panel
            // to end hidden.
            map.InvokeSelectNode(Vector2Int.zero, Vector2Int.zero, MapEnums.SelectNodeErrorType.NONE);
            map.InvokeMoveToNode(Vector2Int.zero, Vector2Int.zero);
        }

        /// <summary>
        /// 重新生成(改层数及线路以后, 重新生成时需要重制与地图相关的东西)
        /// </summary>
        public void ResetMap()
        {
            // Object.Destroy takes effect at the end of the frame, so the old Line Root and other
            // children still exist during this frame.
            foreach (Transform transform in routeRoot)
            {
                GameObject.Destroy(transform.gameObject);
            }
        }

        /// <summary>
        /// Puts the node at contentOriginalPosition within the limits: with an original position of
        /// (500,150), limits of (−2000,300), routeRoot x 0 and a node at (800,100), the target is
        /// (−300,50).
        /// </summary>
        public void ObservedNode(Vector2Int mapPosition, bool useTween = true)
        {
            var vect2Offset = new Vector2();
            // 第一个左右移动受到约束
            // 公式的最后要有个常量来确定中心偏移
            var position = mapDataManager.GetNode(mapPosition).nodeData.anchoredPosition;
            vect2Offset.x = contentOriginalPosition.x - position.x - routeRoot.anchoredPosition.x;

            vect2Offset.y = contentOriginalPosition.y - position.y;

            vect2Offset.x = Mathf.Clamp(vect2Offset.x, contentMoveLimit.x, 0);
            vect2Offset.y = Mathf.Clamp(vect2Offset.y, 0, contentMoveLimit.y);

            if (contentMoveTween != null && !contentMoveTween.IsComplete())
                contentMoveTween.Kill();

            if (useTween)
            {
                // A 0.5-second DOTween move; useTween false snaps, as GenerateLine does for the
                // first view.
                contentMoveTween = routeContent.DOAnchorPos(vect2Offset, 0.5f);
            }
            else
            {
                routeContent.anchoredPosition = vect2Offset;
            }
        }

        private Vector3 Center(Vector3 p1, Vector3 p2)
        {
            return new Vector3((p1.x + p2.x) / 2, (p1.y + p2.y) / 2, (p1.z + p2.z) / 2);
        }

        /// <summary>
        /// scrollView must carry an EventTrigger; starting a drag stops any running scroll tween.
        /// </summary>
        private void BindingDrag()
        {
            // 防止后面与点击事件冲突, 将点击事件改到点击(因为与拖拽共用了 scrollView)
            var eventTriggerEntryBeginDrag = new EventTrigger.Entry();
            eventTriggerEntryBeginDrag.eventID = EventTriggerType.BeginDrag;
            eventTriggerEntryBeginDrag.callback.AddListener((eventData) => {
                if (contentMoveTween != null && !contentMoveTween.IsComplete())
                    contentMoveTween.Kill();
            });
            var eventTriggerBeginDrag = scrollView.GetComponent<EventTrigger>();
            eventTriggerBeginDrag.triggers.Add(eventTriggerEntryBeginDrag);
        }

        /// <summary>
        /// A click on scrollView's background cancels the selection through Map, which makes
        /// SelectNode hide its panel.
        /// </summary>
        private void BindingClickCancel()
        {
            var eventTriggerEntryPointerClick = new EventTrigger.Entry();
            eventTriggerEntryPointerClick.eventID = EventTriggerType.PointerClick;
            eventTriggerEntryPointerClick.callback.AddListener((eventData) => {
                map.InvokeCancelSelectNode();
            });
            var eventTriggerPointerClick = scrollView.GetComponent<EventTrigger>();
            eventTriggerPointerClick.triggers.Add(eventTriggerEntryPointerClick);
        }
    }
}
