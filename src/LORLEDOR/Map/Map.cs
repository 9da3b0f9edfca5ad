/*
 * Tracks the player's place on the node map and turns node clicks into moves. A click reaches
 * SelectNodeCondition, which checks the move and broadcasts onSelectNodeEvent. Map listens to that
 * event itself and stores the selected position and whether the move is allowed. EnterNode then
 * acts on that stored result and raises onMoveToNodeEvent for the node views. EnterMap sets up the
 * UI and data managers once, and afterwards resets them only when ResetMap has been called.
 * EnterScene leaves the map for a level and sets a flag that blocks entering another node until
 * ExitNode clears it.
 */
using System;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Multiverse.LORLEDOR.Map
{
    public class Map : MonoSingleton<Map>
    {
        public MapDataManager mapDataManager = null;
        public MapUIManager   mapUIManager   = null;
        public MapSetting     mapSetting     = null;

        /// <summary>
        /// When true, a selection is judged only by its column: the target must be exactly one
        /// column to the right, whatever its row or links.
        /// </summary>
        public bool useJumpNode = false;
        /// <summary>
        /// When true, Start calls EnterMap itself, and EnterScene only records the scene type
        /// without loading any scenes.
        /// </summary>
        public bool testStart   = false;

        /// <summary>
        /// x is the column index and y the row, matching how the map processes use mapPosition.x.
        /// </summary>
        public Vector2Int currentNodePosition = Vector2Int.zero;
        public Vector2Int selectNodePosition  = Vector2Int.zero;
        /// <summary>
        /// Written only by SelectNodeCallback; true only when the last selection event carried
        /// NONE.
        /// </summary>
        public bool       selectNodeIsAvailableMove { get; private set; }
        public SceneType  currentSceneType          { get; private set; }

        public event Action<Vector2Int, Vector2Int, MapEnums.SelectNodeErrorType> onSelectNodeEvent;
        public event Action<Vector2Int, Vector2Int>                               onMoveToNodeEvent;

        /// <summary>
        /// Set by EnterScene outside test mode and cleared by ExitNode or a map reset;
        /// EnterNodeCondition reports its negation.
        /// </summary>
        private bool enterNodeFlag = false;
        private bool inited        = false;
        /// <summary>
        /// Deferred reset request, consumed and cleared by the next EnterMap.
        /// </summary>
        private bool needResetMap  = false;

        public void EnterNode()
        {
            bool canMove = selectNodeIsAvailableMove;

            // Blocks moves to an earlier column even when the selection passed, e.g. current x=3
            // and selected x=2.
            if (selectNodePosition.x < currentNodePosition.x)
            {
                canMove = false;
            }

            if (canMove)
            {
                UIManager.Instance.OpenDragViewArea();
                UIManager.Instance.OpenMinimap();
                // Raised before currentNodePosition changes, so handlers receive the old position
                // as "from" and can run leave and arrive hooks.
                InvokeMoveToNode(currentNodePosition, selectNodePosition);
                currentNodePosition = selectNodePosition;
            }
        }

        public void SelectNodeCondition(Vector2Int toMapPosition)
        {
            var currentNode = mapDataManager.GetNode(currentNodePosition);
            var error       = MapEnums.SelectNodeErrorType.NONE;

            // For example, from (2,0) the target (3,4) gives NONE, but (4,0) or (2,1) gives
            // NOT_CONNECTING_NODE.
            if (useJumpNode)
                error = currentNodePosition.x == toMapPosition.x - 1
                            ? MapEnums.SelectNodeErrorType.NONE
                            : MapEnums.SelectNodeErrorType.NOT_CONNECTING_NODE;
            else
                error = currentNode.SelectNodeCondition(toMapPosition);

            InvokeSelectNode(currentNodePosition, toMapPosition, error);
        }

        public void InvokeMoveToNode(
            Vector2Int fromMapPosition,
            Vector2Int toMapPosition)
        {
            if (onMoveToNodeEvent != null)
            {
                onMoveToNodeEvent.Invoke(fromMapPosition, toMapPosition);
            }
        }

        public void InvokeCancelSelectNode()
        {
            // Clears the selection and broadcasts CANCEL, so SelectNodeCallback marks the
            // selection as not movable.
            selectNodePosition = Vector2Int.zero;
            InvokeSelectNode(currentNodePosition, selectNodePosition, MapEnums.SelectNodeErrorType.CANCEL);
        }

        public void InvokeSelectNode(
            Vector2Int fromMapPosition,
            Vector2Int toMapPosition,
            MapEnums.SelectNodeErrorType errorType)
        {
            if (onSelectNodeEvent != null)
            {
                onSelectNodeEvent.Invoke(fromMapPosition, toMapPosition, errorType);
            }
        }

        public void EnterMap()
        {
            // The UI manager is initialized before the data manager on the first call; later calls
            // do nothing unless a reset is pending.
            if (!inited)
            {
                inited = true;
                mapUIManager.Init(this);
                mapDataManager.Init(this, mapSetting);
            }
            else
            {
                if (needResetMap)
                {
                    needResetMap = false;
                    enterNodeFlag = false;
                    currentNodePosition = Vector2Int.zero;
                    selectNodePosition = Vector2Int.zero;
                    currentSceneType = SceneType.None;
                    mapUIManager.ResetMap();
                    mapDataManager.ResetMap();
                }
            }
        }

        public void ResetMap()
        {
            // Only flags the reset; the state is cleared on the next EnterMap.
            needResetMap = true;
        }

        public void EnterScene(SceneType sceneType)
        {
            currentSceneType = sceneType;

            // In test mode only the scene type is recorded, and enterNodeFlag stays clear.
            if (!testStart)
            {
                enterNodeFlag = true;
                // The destination scene name is stored before Loading_Scene is loaded.
                Globe.nextSceneName = "Main_Scene";
                SceneManager.LoadScene("Loading_Scene");
                UIController.Instance.PushUIPanel("LoadingUI", null);
                SettlementManager.Instance.InitLevel(sceneType.ToString());
            }
        }

        public void ExitNode()
        {
            enterNodeFlag = false;
        }

        public bool EnterNodeCondition()
        {
            return !enterNodeFlag;
        }

        private void Start()
        {
            if (testStart)
            {
                EnterMap();
            }
        }

        private void OnEnable()
        {
            // While this component is disabled, selections are not recorded in selectNodePosition.
            onSelectNodeEvent += SelectNodeCallback;
        }

        private void OnDisable()
        {
            onSelectNodeEvent -= SelectNodeCallback;
        }

        private void SelectNodeCallback(
            Vector2Int fromNodePosition,
            Vector2Int toNodePosition,
            MapEnums.SelectNodeErrorType errorType)
        {
            selectNodePosition        = toNodePosition;
            selectNodeIsAvailableMove = errorType == MapEnums.SelectNodeErrorType.NONE;
        }
    }
}
