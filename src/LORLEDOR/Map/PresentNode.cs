/*
 * On each map move, shows the destination's title and recolours lines: the segment just taken
 * becomes passed and the destination's outgoing segments become available. Unless the destination
 * is (0,0), it then enters that node's scene after a short delay. It listens only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Multiverse.LORLEDOR.Map
{
    public class PresentNode : MonoBehaviour
    {
        public Text currentNodeNameLabel;
        
        private RectTransform followTarget;

        private Map map;

        private void OnEnable()
        {
            map = MonoSingleton<Map>.Instance;
            map.onMoveToNodeEvent += OnMoveToNodeCallback;
        }

        private void OnDisable()
        {
            map.onMoveToNodeEvent -= OnMoveToNodeCallback;
        }

        private void OnMoveToNodeCallback(Vector2Int fromMapPosition, Vector2Int toMapPosition)
        {
            var toMapNode = map.mapDataManager.GetNode(toMapPosition);
            var fromMapNode = map.mapDataManager.GetNode(fromMapPosition);
            currentNodeNameLabel.text = toMapNode.nodeSettings.title;
            followTarget = toMapNode.GetComponent<RectTransform>();

            // 重置 fromNode 的所有连线颜色
            foreach (var node in fromMapNode.nodeData.toConnectNodes)
            {
                // Uses the indexer directly, so every toConnectNodes link needs a drawn line. For
                // the (0,0)→(0,0) start move, this loop sets (0,0)'s lines NORMAL and the next
                // turns them AVAILABLE.
                var sameMapPosition = Vector2IntExtension.Same(node.mapPosition, toMapPosition);
                var nodeLineType = sameMapPosition ? NodeLine.LineColorType.PASSED : NodeLine.LineColorType.NORMAL;
                map.mapUIManager.nodeConnectingLine[fromMapPosition][node.mapPosition].SetLineColor(nodeLineType);
            }

            foreach (var node in toMapNode.nodeData.toConnectNodes)
            {
                map.mapUIManager.nodeConnectingLine[toMapPosition][node.mapPosition].SetLineColor(NodeLine.LineColorType.AVAILABLE);
            }

            // A move to (0,0), such as the start move from GenerateLine, opens no scene.
            if (!Vector2IntExtension.Same(toMapPosition, Vector2Int.zero))
                StartCoroutine(IWaitTime(toMapNode.nodeData.nodeType));
        }

        /// <summary>
        /// Waits 0.1 seconds of scaled time before Map enters the scene.
        /// </summary>
        IEnumerator IWaitTime(SceneType sceneType)
        {
            yield return new WaitForSeconds(0.1f);
            map.EnterScene(sceneType);
        }
    }
}
