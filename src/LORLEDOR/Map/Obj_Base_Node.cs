/*
 * Base MonoBehaviour for a clickable node on the map UI. It forwards clicks to
 * Map.SelectNodeCondition with its own position, and it answers that check by looking for the
 * target among its outgoing connections. It subscribes to Map.onMoveToNodeEvent and calls
 * OnLeaveHere or OnArrivalHere when a move starts or ends at its position. Subclasses supply those
 * two hooks.
 */
using System.Linq;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace Multiverse.LORLEDOR.Map
{
    public abstract class Obj_Base_Node : MonoBehaviour
    {
        public NodeData nodeData = null;
        public Vector2 screenPosition
        {
            get { return rectTransform.position; }
        }

        protected Map map { get; private set; }
        public NodeSettings nodeSettings;
        protected RectTransform rectTransform;
        public virtual void InitNode(NodeData nodeData)
        {
            // Stores a NodeData built from the argument in place of the reference passed in.
            this.nodeData = new NodeData(nodeData);
        }

        public virtual MapEnums.SelectNodeErrorType SelectNodeCondition(Vector2Int toMapPosition)
        {
            MapEnums.SelectNodeErrorType error = MapEnums.SelectNodeErrorType.NONE;
            // Returns NONE only when a connected node has exactly the target position.
            if (!nodeData.toConnectNodes.Any((node) => node.mapPosition.Same(toMapPosition)))
            {
                error = MapEnums.SelectNodeErrorType.NOT_CONNECTING_NODE;
            }

            return error;
        }

        public virtual void OnClickNode()
        {
            map.SelectNodeCondition(nodeData.mapPosition);
        }

        protected abstract void OnArrivalHere();
        protected abstract void OnLeaveHere();

        protected virtual void Awake()
        {
            map            = Map.Instance;
            rectTransform = GetComponent<RectTransform>();

            // Logs an error when the node's type is still None at Awake.
            if (nodeData.nodeType == SceneType.None)
            {
                Debug.LogError("未配置节点类型");
            }
        }

        protected virtual void Start()
        {
            // The subscription lasts until OnDestroy, so a disabled node still receives move
            // events.
            map.onMoveToNodeEvent += OnMoveToNodeCallback;
        }

        protected virtual void OnDestroy()
        {
            map.onMoveToNodeEvent -= OnMoveToNodeCallback;
        }

        private void OnMoveToNodeCallback(Vector2Int fromMapPosition, Vector2Int toMapPosition)
        {
            // The two checks are independent; a move whose from and to are the same would run both
            // hooks.
            if (nodeData.mapPosition.Same(fromMapPosition))
            {
                OnLeaveHere();
            }

            if (nodeData.mapPosition.Same(toMapPosition))
            {
                OnArrivalHere();
            }
        }
    }
}
