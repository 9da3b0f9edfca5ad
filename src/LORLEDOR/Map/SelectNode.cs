/*
 * Shows an info panel for the selected node and keeps it beside that node. A successful selection
 * fills the title and description rows and starts a per-frame tracking coroutine. Cancelling, an
 * unconnected selection, a move or entering the node hides the panel and stops tracking.
 * Successful and unconnected selections also scroll the map to the node. It listens to events only
 * while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Multiverse.LORLEDOR.Map
{
    public class SelectNode : MonoBehaviour
    {
        /// <summary>
        /// Row height; content height adds one extra row, so 2 descriptions give 3×2+3 = 9.
        /// </summary>
        private const float DESCRIPTION_HEIGHT = 3f;

        /// <summary>
        /// Panel offset from the node; its x flips to the other side when the panel would pass the
        /// scroll view's width.
        /// </summary>
        public Vector3 distanceOffset;
        public RectTransform selectNodePlane;
        public Text title;
        public RectTransform descriptionContent;
        public RectTransform selectBlock;

        private RectTransform followTarget;

        private Map map;

        /// <summary>
        /// The panel and the block under the node are toggled together.
        /// </summary>
        public void SetPlaneVisible(bool visible)
        {
            selectNodePlane.gameObject.SetActive(visible);
            selectBlock.gameObject.SetActive(visible);
        }

        /// <summary>
        /// 再次点击选中的节点
        /// </summary>
        public void EnterNode()
        {
            // When Map disallows entering, nothing changes here.
            if (!map.EnterNodeCondition())
                return;

            map.EnterNode();
            SetPlaneVisible(false);
            FollowTarget(null, false);
        }

        public void SetInfo(string title, string[] descriptions)
        {
            this.title.text = title;

            // 显示
            int count = descriptions.Length;

            // Destroyed rows vanish only at the end of the frame, so old and new rows coexist for
            // that frame.
            foreach (Transform transform in descriptionContent)
            {
                Destroy(transform.gameObject);
            }

            // An empty array hides the description area instead of showing an empty box.
            if (count != 0)
            {
                descriptionContent.gameObject.SetActive(true);
                descriptionContent.sizeDelta = new Vector2(0f, DESCRIPTION_HEIGHT * descriptions.Length + DESCRIPTION_HEIGHT);
                for (var i = 0; i < descriptions.Length; i++)
                {
                    var node = Resources.Load("Node Description") as GameObject;
                    GameObject go = Instantiate(node, descriptionContent);
                    Text text = go.GetComponent<Text>();
                    text.text = descriptions[i];
                }
            }
            else
            {
                descriptionContent.gameObject.SetActive(false);
            }

        }

        private void Awake()
        {
            // Starts hidden until the first successful selection.
            SetPlaneVisible(false);
        }

        private void OnEnable()
        {
            map = MonoSingleton<Map>.Instance;
            map.onSelectNodeEvent += SelectNodeCallback;
            map.onMoveToNodeEvent += OnMoveToNodeCallback;
        }

        private void OnDisable()
        {
            map.onSelectNodeEvent -= SelectNodeCallback;
            map.onMoveToNodeEvent -= OnMoveToNodeCallback;
        }

        private void SelectNodeCallback(Vector2Int fromMapPosition, Vector2Int toMapPosition,
            MapEnums.SelectNodeErrorType errorType)
        {
            switch (errorType)
            {
                case MapEnums.SelectNodeErrorType.NONE:
                    var toMapNode = map.mapDataManager.GetNode(toMapPosition);
                    SetInfo(toMapNode.nodeSettings.title, toMapNode.nodeSettings.descriptions);
                    FollowTarget(toMapNode.GetComponent<RectTransform>(), true);
                    break;
                case MapEnums.SelectNodeErrorType.NOT_CONNECTING_NODE:
                case MapEnums.SelectNodeErrorType.CANCEL:
                    SetPlaneVisible(false);
                    FollowTarget(null, false);
                    break;
            }
            // CANCEL hides without scrolling; the other two cases tween the view to the clicked
            // node.
            if (errorType == MapEnums.SelectNodeErrorType.NONE || errorType == MapEnums.SelectNodeErrorType.NOT_CONNECTING_NODE)
            {
                map.mapUIManager.ObservedNode(toMapPosition, true);
            }
        }

        private void OnMoveToNodeCallback(Vector2Int fromMapPosition, Vector2Int toMapPosition)
        {
            SetPlaneVisible(false);
            FollowTarget(null, false);
        }

        /// <summary>
        /// StopCoroutine by name stops only coroutines started by name, so IFollowTarget is started
        /// with a string; follow false just stops tracking.
        /// </summary>
        private void FollowTarget(RectTransform followTarget, bool follow)
        {
            StopCoroutine("IFollowTarget");
            this.followTarget = followTarget;
            if (follow)
            {
                StartCoroutine("IFollowTarget");
            }
        }

        /// <summary>
        /// 在followTarget不为空的情况下展现这个选中板
        /// </summary>
        /// <returns></returns>
        private IEnumerator IFollowTarget()
        {
            Vector3 toPosition = new Vector3();

            // 获取偏离节点的目标偏移位置
            toPosition = followTarget.position + distanceOffset;
            // 传送带直接窝在节点的正下方
            selectBlock.position = followTarget.position;
            // 让选中面板不超出 scrollView 的宽度
            if (toPosition.x > map.mapUIManager.scrollView.rect.width)
            {
                // Example: node x 900, offset x 200, width 1000: 1100 exceeds 1000, so x becomes
                // 900−200 = 700.
                toPosition.x = followTarget.position.x - distanceOffset.x;
            }
            selectNodePlane.position = toPosition;

            // Positions are set first, so the panel appears at the node on its first visible
            // frame.
            SetPlaneVisible(true);

            yield return new WaitUntil(() => followTarget != null);
            // Repeats every frame until FollowTarget stops it, keeping the block and panel on the
            // node while routeContent scrolls.
            while (true)
            {
                // 随时getPosition属性值
                selectBlock.position = followTarget.position;

                toPosition = followTarget.position + distanceOffset;
                // 让选中板宽度不超过scroll的viewRect的宽度
                if (toPosition.x > map.mapUIManager.scrollView.rect.width)
                {
                    toPosition.x = followTarget.position.x - distanceOffset.x;
                }

                selectNodePlane.position = toPosition;
                yield return null;
            }
        }
    }
}
