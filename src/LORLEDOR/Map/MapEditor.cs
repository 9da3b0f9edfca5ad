/*
 * Runs a grid-based tile map editor that only acts when m_editPattern is set: Awake builds a 10x10
 * map and wires up the sibling managers, and each Update snaps the mouse to the grid, moves the
 * preview tile, then handles input. The map data lives here: a 2D array of background chains per
 * cell, plus lists of static objects, dynamic objects and records. The actual drawing, erasing,
 * selection and grid frames are delegated to DrawFunctionality, SelectionManager and GridManager.
 * Each undoable edit is pushed as an Operation object onto CacheManager's undo stack.
 * InitMapEditor must finish before any other method runs, because nearly every path reads the
 * manager fields it fills.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    /// <summary>
    /// Unity adds these sibling components when the script is attached; InitMapEditor later takes
    /// each one with GetComponent rather than searching the scene.
    /// </summary>
    [RequireComponent(typeof(TileSetManager))]
    [RequireComponent(typeof(GridManager))]
    [RequireComponent(typeof(LayerManager))]
    [RequireComponent(typeof(CacheManager))]
    [RequireComponent(typeof(DrawFunctionality))]
    [RequireComponent(typeof(SelectionManager))]
    [RequireComponent(typeof(SaveAndLoadManager))]
    public class MapEditor : MonoSingleton<MapEditor>
    {
        #region Control Signal
        /// <summary>
        /// Awake and Update both test this flag: when it is false InitMapEditor never runs and no
        /// per-frame snapping or input handling happens.
        /// </summary>
        public bool m_editPattern = false;                                                                  // m_editPattern = true, the game running with the MapCreator.
        #endregion

        #region Cosmetic Data
        /// <summary>
        /// UpdatePreviewTilePosition switches between these two colours every frame in default
        /// mode; leaving the Shift, Ctrl or Alt modes resets the preview to the valid colour.
        /// </summary>
        private UnityEngine.Color m_previewTileValidColor = new UnityEngine.Color(0.6f, 1f, 0.6f, 0.6f);    // The preview tile's color if it can draw in the target position.
        private UnityEngine.Color m_previewTileInvalidColor = new UnityEngine.Color(1f, 0.6f, 0.6f, 0.6f);  // The preview tile's color if it cannot draw in the target position.
        #endregion

        #region Editor Components
        /// <summary>
        /// Width and height must match the dimensions of m_backgroundObjectInfoArray, because the
        /// loops over that array use these fields as bounds instead of the array's own lengths.
        /// </summary>
        [HideInInspector] public int m_mapWidth;                        // Map width, set by ChangeMapSize.
        [HideInInspector] public int m_mapHeight;                       // Map height, set by ChangeMapSize.
        /// <summary>
        /// Each cell holds the head of a chain linked through m_next, so one cell can hold several
        /// stacked background objects; a null cell is empty.
        /// </summary>
        [HideInInspector] public BackgroundObjectInfo[,] m_backgroundObjectInfoArray;                      // Save all background map objects.
        [HideInInspector] public List<LORLEDOR_Object> m_staticObjectList = null;                              // Save all static objects.
        [HideInInspector] public List<LORLEDOR_Object> m_dynamicObjectList = null;                             // Save all dynamic objects.
        /// <summary>
        /// Records are destroyed directly in CleanMapIfBuilded and ResizeMap and are never put into
        /// an undo operation.
        /// </summary>
        [HideInInspector] public List<Record> m_recordList;                                                // Save all records.
        /// <summary>
        /// SetSelectTile sets m_currentTileSet, m_currentSprite and m_currentLayerInfo together,
        /// and clears all three when either argument is null.
        /// </summary>
        [HideInInspector] public TileSet m_currentTileSet = null;                                   // Record the TileSet currently selected.
        [HideInInspector] public Sprite m_currentSprite = null;                                     // Record the tile's Sprite currently selected.
        /// <summary>
        /// Created once in InitMapEditor from m_previewTilePrefabs, rotated 90 degrees on X; its
        /// DetectConflict component is handed to the layer manager.
        /// </summary>
        [HideInInspector] public GameObject m_currentPreviewTile;
        [HideInInspector] public LayerInfo m_currentLayerInfo = null;
        /// <summary>
        /// Cached renderer of the preview tile, used for the per-frame colour change; the
        /// mode-switch branches of EditorHandle fetch the same renderer with GetComponent.
        /// </summary>
        private SpriteRenderer m_previewTileSpriteRenderer;
        [HideInInspector] public bool m_isEditorEnabled = false;                    // Record whether the editor window is enabled.
        /// <summary>
        /// Gates the snapping in SetValidBlockPosition, the colour update, and drawing on mouse
        /// release.
        /// </summary>
        private bool m_isSelectedTile = false;                                      // Record whether the Prefab has been selected.
        /// <summary>
        /// Recomputed every frame in default mode from tile set visibility and the conflict check;
        /// a click only draws when it is true.
        /// </summary>
        private bool m_canDraw = false;                                             // Record whether can draw.
        /// <summary>
        /// True once a press or drag has started on a valid point; a fill or frame drag only
        /// happens while it is set.
        /// </summary>
        private bool m_canDrag = false;
        // Records related to multiple selection and drawing.
        private bool m_isSelectedObject = false;
        /// <summary>
        /// Set on mouse press and cleared once the pointer moves 0.15 units or more from the anchor
        /// on either axis; on release it decides between a single draw or selection and a fill or
        /// frame selection.
        /// </summary>
        private bool m_isClickEvent;
        /// <summary>
        /// Mirrors whether the selected layer lists conflicting tile sets; when false the costly
        /// conflict check is skipped.
        /// </summary>
        private bool m_isDetectConflict;
        /// <summary>
        /// Whether the snapped point fell inside the map before it was clamped to the edge.
        /// </summary>
        private bool m_isValidPoint;
        private bool m_isTileSetVisible;
        /// <summary>
        /// Snapping resolution: 1 snaps to whole units, 2 to halves; Shift sets 6 and Ctrl or Alt
        /// set 50.
        /// </summary>
        private int m_currentSegmentPerGrid;
        /// <summary>
        /// Lowest allowed z for the snapped point: 0 on the background layer, -0.5 on other layers.
        /// </summary>
        private float m_validPosOffset;

        /// <summary>
        /// Unsnapped pointer position, stored only while a tile is selected; it is compared with
        /// the snapped position to detect movement.
        /// </summary>
        private Vector3 m_lastCoordinateOfMouse;
        private Vector3 m_worldCoordinateOfMouse;
        /// <summary>
        /// Snapped anchor of the current press, the start corner of a fill or frame selection.
        /// </summary>
        private Vector3 m_clickCoordinateOfMouse;
        /// <summary>
        /// End corner of a fill; with linear fill one of its axes is locked to the anchor.
        /// </summary>
        private Vector3 m_fillEndCoordinateOfMouse;
        /// <summary>
        /// Absolute x and z distances from the anchor, recomputed on each drag frame.
        /// </summary>
        private Vector2 m_dragDistanceVector2 = new Vector2();

        /// <summary>
        /// Which modifier mode is active; only Default applies the layer position offset in
        /// snapping and updates the preview colour.
        /// </summary>
        private OperatorStatus m_currentOperator = OperatorStatus.Default;   // Current operator of editor.
        private LORLEDOR_Object m_currentSelectedObject;                                 // Move function: current selected object.
        private LayerLevel m_currentSelectedLayerLevel;                            // Move function: current selected object layer level.
        private Vector3 m_currentSelectedPosition;                                  // Move function: current selected position.
        #endregion

        #region Cache Components
        /// <summary>
        /// Results of the last draw or erase, passed straight into the Operation pushed to the undo
        /// stack; the lists are replaced through out parameters rather than filled in place.
        /// </summary>
        private LORLEDOR_Object m_cacheNewObject;
        private LORLEDOR_Object m_cacheDeleteObject;
        private List<LORLEDOR_Object> m_cacheNewObjectList;
        private List<LORLEDOR_Object> m_cacheDeleteObjectList;
        #endregion
        
        #region Smart FSM
        /// <summary>
        /// All filled by InitMapEditor when null; ChangeMapSize needs m_userInterfaceManager and
        /// m_gridManager, and most edits need m_cacheManager.
        /// </summary>
        [HideInInspector] public TileSetManager m_tileSetManager;
        [HideInInspector] public GridManager m_gridManager;
        [HideInInspector] public LayerManager m_layerManager;
        [HideInInspector] public CacheManager m_cacheManager;
        [HideInInspector] public DrawFunctionality m_drawFunctionality;
        [HideInInspector] public SelectionManager m_selectionManager;
        [HideInInspector] public SaveAndLoadManager m_saveAndLoadManager;
        /// <summary>
        /// Not a required component: it comes from the UI prefab that SetupUI instantiates under
        /// the Canvas, and it stays null if no Canvas is found.
        /// </summary>
        [HideInInspector] public UserInterfaceManager m_userInterfaceManager;
        #endregion

        /// <summary>
        /// Instantiated once by SetupUI as a child of the object named Canvas.
        /// </summary>
        [SerializeField] private GameObject m_mapEditorUserInterface;

        public GameObject m_previewTilePrefabs;                            // DrawPreviewTile's prefab.

        /// <summary>
        /// Shown on the preview tile while Shift, Ctrl or Alt mode is active, in that order, with a
        /// white tint.
        /// </summary>
        [SerializeField] private Sprite m_eraseSprite;
        [SerializeField] private Sprite m_controlSprite;
        [SerializeField] private Sprite m_altSprite;



        /// <summary>
        /// Starts the editor at a 10x10 map; later sizes come from ChangeMapSize, RebuildMap or
        /// ResizeMap.
        /// </summary>
        private void Awake()
        {
            if(m_editPattern == true)
            {
                InitMapEditor(10, 10);
            }
        }

        /// <summary>
        /// The order matters: snapping sets m_isValidPoint and m_lastCoordinateOfMouse, which the
        /// preview update and EditorHandle then read within the same frame.
        /// </summary>
        private void Update()
        {
            if(m_editPattern == true)
            {
                // The map lies on the x-z plane, so snapping zeroes y; x and z give the grid
                // coordinates.
                m_worldCoordinateOfMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                SetValidBlockPosition(ref m_worldCoordinateOfMouse);
                UpdatePreviewTilePosition(m_worldCoordinateOfMouse);
                EditorHandle(m_worldCoordinateOfMouse);
            }
        }

        /// <summary>
        /// Shows or hides every placed object that belongs to one tile set by toggling its
        /// SpriteRenderer. Objects are matched through a tile set lookup by sprite name, and the
        /// layer level decides whether the background chains, the static list or the dynamic list
        /// is walked. m_isTileSetVisible changes only when the tile set is the selected one.
        /// </summary>
        public void SetLayerVisibility(bool _visible, TileSet _tileSet)
        {
            LayerInfo layerInfo = m_layerManager.GetLayerInfo(_tileSet);

            if (m_currentTileSet == _tileSet)
            {
                m_isTileSetVisible = _visible;
            }

            if (layerInfo.m_layerLevel == LayerLevel.BackgroundLayer)
            {
                for (int i = 0; i < m_mapWidth; i++)
                {
                    for (int j = 0; j < m_mapHeight; j++)
                    {
                        // Walks the whole chain in the cell, since several background objects can
                        // be stacked on one cell.
                        for (BackgroundObjectInfo p = m_backgroundObjectInfoArray[i, j]; p != null; p = p.m_next)
                        {
                            if (_tileSet == m_tileSetManager.GetTileSetBySpriteName(p.m_backgroundObject.m_spriteName))
                            {
                                p.m_backgroundObject.GetSpriteRenderer().enabled = _visible;
                            }
                        }
                    }
                }
            }
            else if (layerInfo.m_layerLevel == LayerLevel.StaticLayer)
            {
                foreach (LORLEDOR_Object g in m_staticObjectList)
                {
                    if (_tileSet == m_tileSetManager.GetTileSetBySpriteName(g.m_spriteName))
                    {
                        g.GetSpriteRenderer().enabled = _visible;
                    }
                }
            }
            else if (layerInfo.m_layerLevel == LayerLevel.DynamicLayer)
            {
                foreach (LORLEDOR_Object g in m_dynamicObjectList)
                {
                    if (_tileSet == m_tileSetManager.GetTileSetBySpriteName(g.m_spriteName))
                    {
                        g.GetSpriteRenderer().enabled = _visible;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the whole map with loaded data. The old map is cleaned first, which pushes an
        /// Operation_Clean, and records always start empty because none are passed in.
        /// </summary>
        public void RebuildMap(int _mapWidth, int _mapHeight, BackgroundObjectInfo[,] _backgroundObjectInfoArray, List<LORLEDOR_Object> _staticObjectList, List<LORLEDOR_Object> _dynamicObjectList)
        {

            // Must run before ChangeMapSize, because the clean loops over the old array using the
            // old width and height.
            CleanMapIfBuilded();

            ChangeMapSize(_mapWidth, _mapHeight);

            // The passed-in array and lists become the map's data; a null argument falls back to
            // an empty collection at the new size.
            m_backgroundObjectInfoArray = _backgroundObjectInfoArray ?? new BackgroundObjectInfo[_mapWidth, _mapHeight];
            m_staticObjectList = _staticObjectList ?? new List<LORLEDOR_Object>();
            m_dynamicObjectList = _dynamicObjectList ?? new List<LORLEDOR_Object>();
            m_recordList = new List<Record>();
        }

        /// <summary>
        /// Only updates the stored size, the ObjectManager height, the UI input fields and the grid
        /// drawing; the data array is not resized here, so callers must replace
        /// m_backgroundObjectInfoArray themselves.
        /// </summary>
        public void ChangeMapSize(int _width, int _height)
        {
            m_mapWidth = _width;
            m_mapHeight = _height;
            ObjectManager.Instance.m_mapHeight = _height;
            m_userInterfaceManager.SetCustomMapSizeInputField(_width, _height);
            m_gridManager.SetGridDraw(_width, _height);
        }

        /// <summary>
        /// Selects the brush. A null tile set or sprite clears the selection and resets the segment
        /// to 1 and the offset to 0. Otherwise it derives the layer info, snapping resolution,
        /// lower z bound and conflict detection from the tile set. With _isCache, the previous and
        /// new tile set and sprite pairs are pushed as Operation_ChangeTile so undo can restore the
        /// old brush.
        /// </summary>
        public void SetSelectTile(TileSet _tileSet = null, Sprite _sprite = null, bool _isDrawPreviewTile = false, bool _isCache = false)
        {
            // Captured before any field is overwritten, so the undo operation gets the previous
            // selection.
            TileSet tempTileSetCache = m_currentTileSet;
            Sprite tempSpriteCache = m_currentSprite;

            if ((null == _tileSet) || (null == _sprite))
            {
                // Clean data.
                m_validPosOffset = 0;
                m_currentTileSet = null;
                m_currentSprite = null;
                m_currentLayerInfo = null;
                m_currentSegmentPerGrid = 1;
                // Clean PreviewTile texture.
                if(_isDrawPreviewTile == true)
                {
                    m_drawFunctionality.DrawPreviewTile(null);
                }
                m_userInterfaceManager.SetPreviewTileImage(null);
                m_isSelectedTile = false;
            }
            else
            {
                m_currentTileSet = _tileSet;
                m_currentSprite = _sprite;
                // This renames the Sprite object itself, stripping the "(Clone)" suffix; leaving
                // Alt mode later looks the tile set up by this name.
                m_currentSprite.name = _sprite.name.Replace("(Clone)", string.Empty);
                m_currentLayerInfo = m_layerManager.GetLayerInfo(_tileSet);
                // A segment count of 0 or less falls back to 1, so the division in
                // SetValidBlockPosition never divides by zero.
                m_currentSegmentPerGrid = m_currentLayerInfo.m_segmentPerGrid > 0 ? m_currentLayerInfo.m_segmentPerGrid : 1;
                m_validPosOffset = m_currentLayerInfo.m_layerLevel == LayerLevel.BackgroundLayer ? 0f : -0.5f;

                if (_isDrawPreviewTile == true)
                {
                    m_drawFunctionality.DrawPreviewTile(_sprite);
                }

                // Conflict detection is turned on in both places only when the layer lists at
                // least one conflicting tile set.
                if (m_currentLayerInfo.m_conflictTileSetList.Count > 0)
                {
                    m_layerManager.m_detectConflict.m_isDetectConflictTile = true;
                    m_isDetectConflict = true;
                }
                else
                {
                    m_layerManager.m_detectConflict.m_isDetectConflictTile = false;
                    m_isDetectConflict = false;
                }
                m_userInterfaceManager.SetPreviewTileImage(_sprite);
                m_isSelectedTile = true;
                // Drawing and erasing are refused while the selected tile set is hidden, so its
                // visibility flag is copied here.
                m_isTileSetVisible = _tileSet.m_isVisiable;
            }

            if(_isCache == true)
            {
                m_cacheManager.PushUndoOperationStack(new Operation_ChangeTile(tempTileSetCache, tempSpriteCache, m_currentTileSet, m_currentSprite));
            }
        }

        /// <summary>
        /// Destroys every placed object and record and gathers the background, static and dynamic
        /// objects it erased into one Operation_Clean on the undo stack. Each collection is
        /// null-checked, so calling it before any map exists is harmless. All four collections are
        /// set to null afterwards, so callers must create new ones, as InitMap and RebuildMap do.
        /// </summary>
        public void CleanMapIfBuilded()
        {
            List<LORLEDOR_Object> eraseBGList = new List<LORLEDOR_Object>();
            List<LORLEDOR_Object> eraseStaticList = new List<LORLEDOR_Object>();
            List<LORLEDOR_Object> eraseDynamicList = new List<LORLEDOR_Object>();


            if (m_backgroundObjectInfoArray != null)
            {
                for (int i = 0; i < m_mapWidth; i++)
                {
                    for (int j = 0; j < m_mapHeight; j++)
                    {
                        // Destroy background chain if it is exsit.
                        if (m_backgroundObjectInfoArray[i, j] != null)
                        {
                            // DestroyBackgroundObject returns the objects of the whole chain, so
                            // every stacked layer in the cell goes into the undo record.
                            eraseBGList.AddRange(BackgroundObjectInfo.DestroyBackgroundObject(m_backgroundObjectInfoArray[i, j]));
                        }
                    }
                }
            }
            

            if (m_staticObjectList != null)
            {
                foreach (LORLEDOR_Object g in m_staticObjectList)
                {
                    ObjectManager.Instance.DestoryMapObjectByRemoveParent(g);
                    eraseStaticList.Add(g);
                }
                m_staticObjectList.Clear();
            }

            if (m_dynamicObjectList != null)
            {
                foreach (LORLEDOR_Object g in m_dynamicObjectList)
                {
                    ObjectManager.Instance.DestoryMapObjectByRemoveParent(g);
                    eraseDynamicList.Add(g);
                }
                m_dynamicObjectList.Clear();
            }

            if (m_recordList != null)
            {
                foreach (Record r in m_recordList)
                {
                    // Records are destroyed outright and are not part of the Operation_Clean.
                    Destroy(r.m_recordObject.gameObject);
                }
                m_recordList.Clear();
            }

            // Requires m_cacheManager to be set; on the first call from InitMapEditor-created
            // state the operation holds empty lists.
            m_cacheManager.PushUndoOperationStack(new Operation_Clean(eraseBGList, eraseStaticList, eraseDynamicList));

            m_backgroundObjectInfoArray = null;
            m_staticObjectList = null;
            m_dynamicObjectList = null;
            m_recordList = null;

            if(null != m_layerManager)
            {
                // The detector's collider list refers to objects that were just destroyed, so it
                // is emptied.
                m_layerManager.m_detectConflict.m_innerBoxColliders.Clear();
            }
        }

        /// <summary>
        /// Clears the map and creates empty collections at the current m_mapWidth by m_mapHeight,
        /// including fresh cache lists.
        /// </summary>
        public void InitMap()
        {
            CleanMapIfBuilded();

            m_backgroundObjectInfoArray = new BackgroundObjectInfo[m_mapWidth, m_mapHeight];
            m_staticObjectList = new List<LORLEDOR_Object>();
            m_dynamicObjectList = new List<LORLEDOR_Object>();
            m_recordList = new List<Record>();
            m_cacheNewObjectList = new List<LORLEDOR_Object>();
            m_cacheDeleteObjectList = new List<LORLEDOR_Object>();
        }

        /// <summary>
        /// Resizes the map in place while keeping the content that still fits. Cells inside the new
        /// bounds are copied into a new array and the chains outside are destroyed. Static, dynamic
        /// and record objects are removed when x is at least the new width or z is above the new
        /// height. With _isCache the erased objects are returned, for example for an undo
        /// operation; otherwise the returned list is empty and records are never included.
        /// </summary>
        public List<LORLEDOR_Object> ResizeMap(int _mapWidth, int _mapHeight, bool _isCache = false)
        {
            List<LORLEDOR_Object> eraseList = new List<LORLEDOR_Object>();

            BackgroundObjectInfo[,] tempBackgroundObjectInfoArray = new BackgroundObjectInfo[_mapWidth, _mapHeight];

            // Iterates over the old size, which is why ChangeMapSize is called only after all the
            // pruning.
            for (int i = 0; i < m_mapWidth; i++)
            {
                for (int j = 0; j < m_mapHeight; j++)
                {
                    if (m_backgroundObjectInfoArray[i, j] != null)
                    {
                        if (i < _mapWidth && j < _mapHeight)
                        {
                            tempBackgroundObjectInfoArray[i, j] = m_backgroundObjectInfoArray[i, j];
                        }
                        else
                        {
                            // Both branches destroy the chain; only the cached branch keeps its
                            // objects for the return value.
                            if(_isCache == true)
                            {
                                eraseList.AddRange(BackgroundObjectInfo.DestroyBackgroundObject(m_backgroundObjectInfoArray[i, j]));
                            }
                            else
                            {
                                BackgroundObjectInfo.DestroyBackgroundObject(m_backgroundObjectInfoArray[i, j]);
                            }
                        }
                    }
                }
            }

            List<LORLEDOR_Object> eraseStaticObjectList = new List<LORLEDOR_Object>();

            // The depth sorting order depends on the map height, so it needs recomputing only when
            // the height changes.
            if (_mapHeight != m_mapHeight)
            {
                foreach (LORLEDOR_Object g in m_staticObjectList)
                {
                    if ((g.transform.position.x >= _mapWidth) || (g.transform.position.z > _mapHeight))
                    {
                        eraseStaticObjectList.Add(g);
                    }
                    else
                    {
                        // Sorting order is derived from the distance to the top edge: with height
                        // 10 and z = 3.5 the order is FloorToInt(6.5 * 5) = 32, so rows lower on
                        // the map draw in front. A height change shifts every depth order, which is
                        // why the loop recomputes them only when the height differs; on-ground
                        // tiles keep order 0.
                        g.SetSpriteOrderInLayer(m_layerManager.GetLayerInfo(m_tileSetManager.GetTileSetBySpriteName(g.m_spriteName)).m_staticLayer_IsOnGround ? 0 : Mathf.FloorToInt((_mapHeight - g.transform.position.z) * 5f));
                    }
                }
            }
            else
            {
                foreach (LORLEDOR_Object g in m_staticObjectList)
                {
                    if ((g.transform.position.x >= _mapWidth) || (g.transform.position.z > _mapHeight))
                    {
                        eraseStaticObjectList.Add(g);
                    }
                }
            }
            


            // Removal happens in a second pass because removing from m_staticObjectList inside its
            // own foreach would throw InvalidOperationException.
            foreach (LORLEDOR_Object g in eraseStaticObjectList)
            {
                m_staticObjectList.Remove(g);
                if (_isCache == true)
                {
                    eraseList.Add(g);
                }
                ObjectManager.Instance.DestoryMapObjectByRemoveParent(g);
            }

            List<LORLEDOR_Object> eraseDynamicObjectList = new List<LORLEDOR_Object>();
            foreach (LORLEDOR_Object g in m_dynamicObjectList)
            {
                if ((g.transform.position.x >= _mapWidth) || (g.transform.position.z > _mapHeight))
                {
                    eraseDynamicObjectList.Add(g);
                }
            }
            foreach (LORLEDOR_Object g in eraseDynamicObjectList)
            {
                m_dynamicObjectList.Remove(g);
                if (_isCache == true)
                {
                    eraseList.Add(g);
                }
                ObjectManager.Instance.DestoryMapObjectByRemoveParent(g);
            }



            // Records use the same bounds rule but are destroyed directly and never returned.
            List<Record> eraseRecordObjectList = new List<Record>();
            foreach (Record r in m_recordList)
            {
                if ((r.m_recordObject.transform.position.x >= _mapWidth) || (r.m_recordObject.transform.position.z > _mapHeight))
                {
                    eraseRecordObjectList.Add(r);
                }
            }

            foreach (Record r in eraseRecordObjectList)
            {
                m_recordList.Remove(r);
                Destroy(r.m_recordObject.gameObject);
            }

            // Called after the loops so they could still use the old dimensions; this also updates
            // the grid and UI fields.
            ChangeMapSize(_mapWidth, _mapHeight);

            if(null != m_layerManager)
            {
                // Destroyed objects may be referenced by the detector's colliders, so the list is
                // emptied.
                m_layerManager.m_detectConflict.m_innerBoxColliders.Clear();
            }

            if (null != m_cacheManager)
            {
                m_layerManager.Init();
            }

            m_backgroundObjectInfoArray = tempBackgroundObjectInfoArray;

            // Contains objects only when _isCache is true.
            return eraseList;
        }

        #region Initialization
        /// <summary>
        /// One-time setup called from Awake. The layer manager must exist before the preview tile
        /// is created, because its m_detectConflict comes from that tile. ChangeMapSize comes last
        /// because it needs both the UI manager and the grid manager.
        /// </summary>
        private void InitMapEditor(int _width,int _height)
        {
            // Gives the snapping a nonzero resolution before any tile is selected.
            if(0 == m_currentSegmentPerGrid)
            {
                m_currentSegmentPerGrid = 1;
            }

            // Init fields which define in the editor window.
            m_isEditorEnabled = true;
            m_isSelectedTile = false;
            m_canDraw = false;
            m_backgroundObjectInfoArray = new BackgroundObjectInfo[_width, _height];
            m_staticObjectList = new List<LORLEDOR_Object>();
            m_dynamicObjectList = new List<LORLEDOR_Object>();
            m_recordList = new List<Record>();
            m_cacheNewObjectList = new List<LORLEDOR_Object>();
            m_cacheDeleteObjectList = new List<LORLEDOR_Object>();

            // Init fields which not define in the editor window.
            if (null == m_tileSetManager)
            {
                m_tileSetManager = GetComponent<TileSetManager>();
                m_tileSetManager.Init();
            }

            if (null == m_layerManager)
            {
                m_layerManager = GetComponent<LayerManager>();
                m_layerManager.Init();
            }

            if (null == m_gridManager)
            {
                m_gridManager = GetComponent<GridManager>();
                m_gridManager.Init();
            }

            if (null == m_cacheManager)
            {
                m_cacheManager = GetComponent<CacheManager>();
                m_cacheManager.Init();
            }
            
            if (null == m_drawFunctionality)
            {
                m_drawFunctionality = GetComponent<DrawFunctionality>();
                m_drawFunctionality.Init();
            }

            if (null == m_selectionManager)
            {
                m_selectionManager = GetComponent<SelectionManager>();
                m_selectionManager.Init();
            }

            // The save and load manager is only fetched; no Init is called for it here.
            if (null == m_saveAndLoadManager)
            {
                m_saveAndLoadManager = GetComponent<SaveAndLoadManager>();
            }

            if (null == m_userInterfaceManager)
            {
                SetupUI();
            }

            if (null == m_currentPreviewTile)
            {
                // Spawned at the origin with a 90 degree X rotation, so the sprite lies on the x-z
                // map plane.
                m_currentPreviewTile = Instantiate(m_previewTilePrefabs, Vector3.zero, Quaternion.Euler(90, 0, 0));
                m_previewTileSpriteRenderer = m_currentPreviewTile.GetComponent<SpriteRenderer>();
                m_layerManager.m_detectConflict = m_currentPreviewTile.GetComponent<DetectConflict>();
                m_layerManager.m_detectConflict.Init();
            }

            ChangeMapSize(_width, _height);

            m_currentOperator = OperatorStatus.Default;
        }

        /// <summary>
        /// A GameObject named Canvas must exist when this runs; otherwise the error is logged,
        /// m_userInterfaceManager stays null, and the ChangeMapSize call at the end of
        /// InitMapEditor dereferences it.
        /// </summary>
        private void SetupUI()
        {
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas)
            {
                GameObject tempUserInterface = Instantiate(m_mapEditorUserInterface, canvas.transform);
                tempUserInterface.name = "MapEditorUserInterface";
                m_userInterfaceManager = tempUserInterface.GetComponent<UserInterfaceManager>();
                m_userInterfaceManager.Init();
            }
            else
            {
                Debug.LogError("Cannot find Canvas");
            }
        }

        /// <summary>
        /// Snaps the position in place to 1/m_currentSegmentPerGrid steps, adds the layer offset in
        /// default mode, records whether the point lies in the map, then clamps it. For example,
        /// with segment 2 an x of 3.3 gives RoundToInt(6.6) = 7, then 3.5. With a width of 10, an x
        /// of 9.5 is above 9, so the point is invalid and clamped to 9. Nothing changes while no
        /// tile is selected.
        /// </summary>
        private void SetValidBlockPosition(ref Vector3 _mousePos)
        {
            if (m_isSelectedTile == true)
            {
                // The raw position is saved before snapping; later it is compared with the snapped
                // one.
                m_lastCoordinateOfMouse = _mousePos;

                _mousePos.x = ((float)(Mathf.RoundToInt(_mousePos.x * m_currentSegmentPerGrid))) / m_currentSegmentPerGrid;
                _mousePos.y = 0;
                _mousePos.z = ((float)(Mathf.RoundToInt(_mousePos.z * m_currentSegmentPerGrid))) / m_currentSegmentPerGrid;

                // The layer offset applies only in default mode, so the Shift, Ctrl and Alt modes
                // select on the bare grid.
                if (m_currentOperator == OperatorStatus.Default)
                {
                    _mousePos.x += m_currentLayerInfo.m_posOffset.x;
                    _mousePos.z += m_currentLayerInfo.m_posOffset.y;
                }

                // Validity is tested before clamping, so the preview stays at the edge while
                // drawing there is refused.
                if ((_mousePos.x < 0) || (_mousePos.x > (m_mapWidth - 1)) || (_mousePos.z < m_validPosOffset) || (_mousePos.z > (m_mapHeight - 1)))
                {
                    m_isValidPoint = false;
                }
                else
                {
                    m_isValidPoint = true;
                }

                _mousePos.x = _mousePos.x < 0 ? 0 : _mousePos.x;
                _mousePos.x = _mousePos.x > (m_mapWidth - 1) ? (m_mapWidth - 1) : _mousePos.x;
                _mousePos.z = _mousePos.z < m_validPosOffset ? m_validPosOffset : _mousePos.z;
                _mousePos.z = _mousePos.z > (m_mapHeight - 1) ? (m_mapHeight - 1) : _mousePos.z;

            }
        }

        /// <summary>
        /// Moves the preview to the snapped position and, in default mode with a tile selected,
        /// decides m_canDraw and the preview colour. The || short-circuits, so DetectConflict is
        /// called only when the layer has conflicting tile sets.
        /// </summary>
        private void UpdatePreviewTilePosition(Vector3 _pos)
        {
            if (_pos != m_lastCoordinateOfMouse)
            {
                m_currentPreviewTile.transform.position = _pos;

            }

            if (m_currentOperator == OperatorStatus.Default && m_isSelectedTile == true)
            {
                if (m_isTileSetVisible == true && (!m_isDetectConflict || m_layerManager.DetectConflict()))
                {
                    m_canDraw = true;
                    m_previewTileSpriteRenderer.color = m_previewTileValidColor;
                }
                else
                {
                    m_canDraw = false;
                    m_previewTileSpriteRenderer.color = m_previewTileInvalidColor;
                }

            }
        }
        #endregion

        private void RefleseStaticOrderInLayer()
        {
            foreach (LORLEDOR_Object g in m_staticObjectList)
            {
                if (m_layerManager.GetLayerInfo(m_tileSetManager.GetTileSetBySpriteName(g.m_spriteName)).m_staticLayer_IsOnGround == true)
                {
                    g.SetSpriteOrderInLayer(0);
                }
                else
                {
                    g.SetSpriteOrderInLayer(Mathf.FloorToInt((m_mapHeight - g.transform.position.z) * 5f));
                }
            }
        }


        /// <summary>
        /// Handles input as one if-else chain, so at most one branch runs per frame, in this
        /// priority: Shift, Ctrl, Alt, Z, Y, mouse press, drag and release, F7, F6. While a
        /// modifier is held, its branch takes the frame and the later mouse and undo branches are
        /// skipped. On the frame a modifier goes down, only its setup branch runs.
        /// </summary>
        private void EditorHandle(Vector3 _pos)
        {
            // The position is already snapped; y is forced to 0 so it matches the map plane when
            // passed on.
            _pos.y = 0;
            // Start erase mode with pushing down Shift
            if (Input.GetKeyDown(KeyCode.LeftShift))
            {
                m_currentOperator = OperatorStatus.Shift;
                m_currentPreviewTile.GetComponent<SpriteRenderer>().sprite = m_eraseSprite;
                m_currentPreviewTile.GetComponent<SpriteRenderer>().color = Color.white;
                m_canDraw = false;
                // Erase mode snaps the pointer at 1/6 unit.
                m_currentSegmentPerGrid = 6;
            }
            // Entering erase mode
            else if (Input.GetKey(KeyCode.LeftShift))
            {
                if (null != m_currentLayerInfo)
                {
                    // The selection is refreshed every held frame using the layer's own segment
                    // count and offset, not the erase-mode resolution.
                    m_selectionManager.SingleSelection(_pos, m_currentLayerInfo.m_segmentPerGrid, m_currentLayerInfo.m_posOffset, true, false); 
                }

                // Erase it!
                // cannot erase at GUI (ex: a button or a textfield)
                if (m_isTileSetVisible == true && Input.GetMouseButtonUp(0) && GUIUtility.hotControl == 0 && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                {
                    if (m_selectionManager.m_selectedObjectList.Count > 0)
                    {
                        // Names containing Wall but not Door use the wall erase, which returns
                        // deleted objects and, through out, new objects; both go into
                        // Operation_Delete_Wall so undo can reverse the two.
                        if (m_selectionManager.m_selectedObjectList[0].m_spriteName.Contains("Wall") && !m_selectionManager.m_selectedObjectList[0].m_spriteName.Contains("Door"))
                        {
                            m_cacheDeleteObjectList = m_drawFunctionality.EraseTile(out m_cacheNewObjectList, m_selectionManager.m_selectedObjectList[0], m_currentLayerInfo);
                            m_cacheManager.PushUndoOperationStack(new Operation_Delete_Wall(m_cacheNewObjectList, m_cacheDeleteObjectList));
                        }
                        else
                        {
                            m_cacheDeleteObject = m_drawFunctionality.EraseTile(m_selectionManager.m_selectedObjectList[0], _pos, m_currentLayerInfo);
                            // The deleted object's position is stored with it so undo can put it
                            // back in place.
                            m_cacheManager.PushUndoOperationStack(new Operation_Delete(m_cacheDeleteObject, m_cacheDeleteObject.transform.position));
                        }
                    }

                    m_selectionManager.FinishSelection();

                    // Clears the anchor so a later drag starts fresh.
                    m_clickCoordinateOfMouse = Vector3.zero;
                }
            }
            // Leaving erase mode with releasing Shift
            else if (Input.GetKeyUp(KeyCode.LeftShift))
            {
                // Restores the brush sprite, colour and snapping resolution; m_canDraw is
                // recomputed by UpdatePreviewTilePosition on the next frame.
                m_currentPreviewTile.GetComponent<SpriteRenderer>().sprite = m_currentSprite;
                m_currentPreviewTile.GetComponent<SpriteRenderer>().color = m_previewTileValidColor;
                m_canDraw = true;
                if (null != m_currentLayerInfo)
                {
                    m_currentSegmentPerGrid = m_currentLayerInfo.m_segmentPerGrid;
                }

                m_selectionManager.FinishSelection();

                m_currentOperator = OperatorStatus.Default;
            }

            // Start grid mode with pushing down Control
            else if (Input.GetKeyDown(KeyCode.LeftControl))
            {
                m_currentOperator = OperatorStatus.Ctrl;
                m_currentPreviewTile.GetComponent<SpriteRenderer>().sprite = m_controlSprite;
                m_currentPreviewTile.GetComponent<SpriteRenderer>().color = Color.white;
                // Ctrl mode snaps at 1/50 unit so frame selection follows the pointer closely.
                m_currentSegmentPerGrid = 50;
                m_canDraw = false;
            }
            else if (Input.GetKey(KeyCode.LeftControl))
            {
                // Record the data is used for draw the grid.
                if (Input.GetMouseButtonDown(0) && GUIUtility.hotControl == 0 && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                {
                    if (m_isValidPoint)
                    {
                        m_canDrag = true;
                        m_clickCoordinateOfMouse = m_worldCoordinateOfMouse;
                    }
                    else
                    {
                        m_canDrag = false;
                    }
                    m_isClickEvent = true;

                    m_selectionManager.StartSelection(false);
                }
                else if (Input.GetMouseButton(0) && GUIUtility.hotControl == 0 && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && m_lastCoordinateOfMouse != m_worldCoordinateOfMouse )
                {
                    // A press that began outside the map takes its anchor from the first valid
                    // point reached while dragging.
                    if (!m_canDrag && m_isValidPoint)
                    {
                        m_clickCoordinateOfMouse = m_worldCoordinateOfMouse;
                        m_canDrag = true;
                    }
                    // Is click event ? or Drag event ?
                    if (Mathf.Abs(m_clickCoordinateOfMouse.x - m_worldCoordinateOfMouse.x) < 0.15f && Mathf.Abs(m_clickCoordinateOfMouse.z - m_worldCoordinateOfMouse.z) < 0.15f)
                    {
                        if (!m_isClickEvent)
                        {
                            m_isClickEvent = true;
                            m_gridManager.CloseSelectedFrame();
                        }
                    }
                    else if (m_canDrag)
                    {
                        m_isClickEvent = false;
                        m_gridManager.DrawSelectedFrame(m_clickCoordinateOfMouse, m_worldCoordinateOfMouse);
                    }
                }
                else if (Input.GetMouseButtonUp(0) && GUIUtility.hotControl == 0 && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                {
                    // Is click event ? or Drag event ?
                    if (m_isClickEvent && m_isValidPoint)
                    {
                        m_selectionManager.SingleSelection(_pos, m_currentLayerInfo.m_segmentPerGrid, m_currentLayerInfo.m_posOffset, false, false);
                    }
                    else
                    {
                        m_selectionManager.FrameSelection(m_clickCoordinateOfMouse, m_worldCoordinateOfMouse);
                        m_gridManager.CloseSelectedFrame();
                    }
                }
                else if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    // Each arrow key moves every selected object 0.5 units on x or z and pushes
                    // one Operation_Move with the compass direction for undo.
                    m_selectionManager.StopSelection();

                    foreach (LORLEDOR_Object o in m_selectionManager.m_selectedObjectList)
                    {
                        m_drawFunctionality.MoveTile(o, new Vector3(0f, 0f, 0.5f));
                    }

                    m_cacheManager.PushUndoOperationStack(new Operation_Move(m_selectionManager.m_selectedObjectList, LocateDirection.N));
                }
                else if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    m_selectionManager.StopSelection();

                    foreach (LORLEDOR_Object o in m_selectionManager.m_selectedObjectList)
                    {
                        m_drawFunctionality.MoveTile(o, new Vector3(0f, 0f, -0.5f));
                    }

                    m_cacheManager.PushUndoOperationStack(new Operation_Move(m_selectionManager.m_selectedObjectList, LocateDirection.S));
                }
                else if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    m_selectionManager.StopSelection();

                    foreach (LORLEDOR_Object o in m_selectionManager.m_selectedObjectList)
                    {
                        m_drawFunctionality.MoveTile(o, new Vector3(-0.5f, 0f, 0f));
                    }

                    m_cacheManager.PushUndoOperationStack(new Operation_Move(m_selectionManager.m_selectedObjectList, LocateDirection.W));
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    m_selectionManager.StopSelection();

                    foreach (LORLEDOR_Object o in m_selectionManager.m_selectedObjectList)
                    {
                        m_drawFunctionality.MoveTile(o, new Vector3(0.5f, 0f, 0f));
                    }

                    m_cacheManager.PushUndoOperationStack(new Operation_Move(m_selectionManager.m_selectedObjectList, LocateDirection.E));
                }
                else if(Input.GetKeyUp(KeyCode.D))
                {
                    // D deletes the whole selection; the layer info is taken from the first
                    // selected object and used for all of them.
                    if (m_selectionManager.m_selectedObjectList.Count > 0)
                    {
                        if (m_selectionManager.m_selectedObjectList[0].m_spriteName.Contains("Wall") && !m_selectionManager.m_selectedObjectList[0].m_spriteName.Contains("Door"))
                        {
                            m_cacheDeleteObjectList = m_drawFunctionality.EraseTile(out m_cacheNewObjectList, m_selectionManager.m_selectedObjectList, m_layerManager.GetLayerInfo(m_tileSetManager.GetTileSetBySpriteName(m_selectionManager.m_selectedObjectList[0].m_spriteName)));
                            // An undo operation is pushed only when something was actually
                            // deleted.
                            if (m_cacheDeleteObjectList.Count > 0)
                            {
                                m_cacheManager.PushUndoOperationStack(new Operation_DeleteMulti_Wall(m_cacheNewObjectList, m_cacheDeleteObjectList));
                            }
                        }
                        else
                        {
                            m_cacheDeleteObjectList = m_drawFunctionality.EraseTile(m_selectionManager.m_selectedObjectList, m_layerManager.GetLayerInfo(m_tileSetManager.GetTileSetBySpriteName(m_selectionManager.m_selectedObjectList[0].m_spriteName)));
                            if (m_cacheDeleteObjectList.Count > 0)
                            {
                                m_cacheManager.PushUndoOperationStack(new Operation_DeleteMulti(m_cacheDeleteObjectList));
                            }
                        }
                    }

                    m_selectionManager.FinishSelection();
                }

            }
            // Exit grid mode with releasing Control
            else if (Input.GetKeyUp(KeyCode.LeftControl))
            {
                // Restores the brush as in leaving Shift mode, and also refreshes the UI preview
                // image.
                m_currentPreviewTile.GetComponent<SpriteRenderer>().sprite = m_currentSprite;
                m_currentPreviewTile.GetComponent<SpriteRenderer>().color = m_previewTileValidColor;
                m_canDraw = true;
                if(null != m_currentLayerInfo)
                {
                    m_currentSegmentPerGrid = m_currentLayerInfo.m_segmentPerGrid;
                }
                
                m_userInterfaceManager.SetPreviewTileImage(m_currentSprite);
                m_selectionManager.FinishSelection();
                m_currentOperator = OperatorStatus.Default;
            }
            // Start fetch mode with pushing down Alt
            else if (Input.GetKeyDown(KeyCode.LeftAlt))
            {
                m_currentOperator = OperatorStatus.Alt;
                m_currentPreviewTile.GetComponent<SpriteRenderer>().sprite = m_altSprite;  //change preview tile.
                m_currentPreviewTile.GetComponent<SpriteRenderer>().color = Color.white;
                // Fetch mode snaps at 1/50 unit, like Ctrl mode.
                m_currentSegmentPerGrid = 50;
                m_canDraw = false;
            }
            // Fetch a tile which it's tileset visible
            else if (m_isTileSetVisible == true && Input.GetKey(KeyCode.LeftAlt))
            {
                // Single Select
                if (Input.GetMouseButtonDown(0) && GUIUtility.hotControl == 0 && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                {
                    m_selectionManager.SingleSelection(m_worldCoordinateOfMouse, m_currentLayerInfo.m_segmentPerGrid, m_currentLayerInfo.m_posOffset, true, false);
                }

                // Picks the brush from exactly one selected object and records the change for
                // undo; SetSelectTile resets the segment count, so it is set back to 50
                // afterwards.
                if (Input.GetMouseButtonUp(0) && GUIUtility.hotControl == 0 && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && m_selectionManager.m_selectedObjectList.Count == 1)
                {
                    //change current sprite and change current Tileset.
                    m_currentSprite = m_selectionManager.m_selectedObjectList[0].GetSprite();

                    SetSelectTile(m_tileSetManager.GetTileSetBySpriteName(m_selectionManager.m_selectedObjectList[0].m_spriteName), m_currentSprite, false, true);

                    m_currentSegmentPerGrid = 50;
                }

            }
            // Exit fetch mode with releasing Left Alt
            else if (Input.GetKeyUp(KeyCode.LeftAlt))
            {
                m_currentPreviewTile.GetComponent<SpriteRenderer>().color = m_previewTileValidColor;
                m_canDraw = true;
                m_selectionManager.FinishSelection();

                // Reselecting with _isDrawPreviewTile redraws the preview for the fetched brush;
                // this call pushes no undo.
                if (null == m_currentSprite)
                {
                    SetSelectTile(null, null, true, false);
                }
                else
                {
                    SetSelectTile(m_tileSetManager.GetTileSetBySpriteName(m_currentSprite.name), m_currentSprite, true, false);
                }

                m_currentOperator = OperatorStatus.Default;
            }
            else if (Input.GetKeyDown(KeyCode.Z))
            {
                m_cacheManager.Undo();
            }
            else if (Input.GetKeyDown(KeyCode.Y))
            {
                m_cacheManager.Redo();
            }
            // In the default operator mode, the Editor mode can : 
            // 1. Draw a tile (limit : When it conflicts with other tiles, It can't draw.).
            // 2. Fill an area by dragging.
            else if (Input.GetMouseButtonDown(0) && GUIUtility.hotControl == 0 && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            // GUIUtility.hotControl == 0 means cannot draw when GUI window is currently selected.
            {
                if (m_isValidPoint)
                {
                    m_canDrag = true;
                    m_clickCoordinateOfMouse = m_worldCoordinateOfMouse;
                }
                else
                {
                    m_canDrag = false;
                }
                m_isClickEvent = true;


            }
            else if (Input.GetMouseButton(0) && GUIUtility.hotControl == 0 && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && m_lastCoordinateOfMouse != m_worldCoordinateOfMouse )
            {
                if (!m_canDrag && m_isValidPoint)
                {
                    m_clickCoordinateOfMouse = m_worldCoordinateOfMouse;
                    m_canDrag = true;
                }

                m_dragDistanceVector2.x = Mathf.Abs(m_clickCoordinateOfMouse.x - m_worldCoordinateOfMouse.x);
                m_dragDistanceVector2.y = Mathf.Abs(m_clickCoordinateOfMouse.z - m_worldCoordinateOfMouse.z);

                // Is click event ? or Drag event ?
                if (m_dragDistanceVector2.x < 0.15f && m_dragDistanceVector2.y < 0.15f)
                {
                    if (!m_isClickEvent)
                    {
                        m_isClickEvent = true;
                        m_gridManager.CloseSelectedFrame();
                    }
                }
                else if (m_canDrag)
                {
                    if (m_isClickEvent)
                    {
                        m_isClickEvent = false;
                    }

                    // Linear fill locks the fill to the dominant axis: a click at (2, 2) with the
                    // pointer at (5, 3) gives dx 3 > dy 1, so the end becomes (5, 2), a horizontal
                    // line.
                    if (m_currentLayerInfo.m_isLinearFill)
                    {
                        if (m_dragDistanceVector2.x > m_dragDistanceVector2.y)
                        {
                            m_fillEndCoordinateOfMouse.x = m_worldCoordinateOfMouse.x;
                            m_fillEndCoordinateOfMouse.z = m_clickCoordinateOfMouse.z;
                        }
                        else
                        {
                            m_fillEndCoordinateOfMouse.x = m_clickCoordinateOfMouse.x;
                            m_fillEndCoordinateOfMouse.z = m_worldCoordinateOfMouse.z;
                        }
                    }
                    else
                    {
                        m_fillEndCoordinateOfMouse.x = m_worldCoordinateOfMouse.x;
                        m_fillEndCoordinateOfMouse.z = m_worldCoordinateOfMouse.z;
                    }

                    m_gridManager.DrawSelectedFrame(m_clickCoordinateOfMouse, m_fillEndCoordinateOfMouse);
                }
            }
            else if (Input.GetMouseButtonUp(0) && GUIUtility.hotControl == 0 && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && m_isSelectedTile && m_isTileSetVisible)
            {
                // Is click event ? or Drag event ?
                if (m_isClickEvent && m_canDraw && m_isValidPoint)
                {
                    // Wall-but-not-Door sprites use the wall draw, which returns lists of deleted
                    // and new objects for Operation_Draw_Wall.
                    if (m_currentSprite.name.Contains("Wall") && !m_currentSprite.name.Contains("Door"))
                    {
                        m_cacheDeleteObjectList = m_drawFunctionality.DrawTile(_pos, out m_cacheNewObjectList);
                        m_cacheManager.PushUndoOperationStack(new Operation_Draw_Wall(m_cacheNewObjectList, m_cacheDeleteObjectList));
                    }
                    else
                    {
                        m_cacheDeleteObject = m_drawFunctionality.DrawTile(_pos, out m_cacheNewObject);
                        m_cacheManager.PushUndoOperationStack(new Operation_Draw(m_cacheNewObject, m_cacheDeleteObject, _pos));
                    }
                }
                else if (!m_isClickEvent && m_canDrag)
                {
                    if (m_currentSprite.name.Contains("Wall") && !m_currentSprite.name.Contains("Door"))
                    {
                        m_cacheDeleteObjectList = m_drawFunctionality.FillTile(m_clickCoordinateOfMouse, m_fillEndCoordinateOfMouse, out m_cacheNewObjectList);

                        // A fill that created nothing pushes no undo operation.
                        if (m_cacheNewObjectList.Count > 0)
                        {
                            m_cacheManager.PushUndoOperationStack(new Operation_Fill_Wall(m_cacheNewObjectList, m_cacheDeleteObjectList));
                        }
                    }
                    else
                    {
                        m_cacheDeleteObjectList = m_drawFunctionality.FillTile(m_clickCoordinateOfMouse, m_fillEndCoordinateOfMouse, out m_cacheNewObjectList);

                        if (m_cacheNewObjectList.Count > 0)
                        {
                            m_cacheManager.PushUndoOperationStack(new Operation_Fill(m_cacheNewObjectList, m_cacheDeleteObjectList));
                        }
                    }
                }

                // The selection frame is hidden after any release that reaches this branch.
                m_gridManager.CloseSelectedFrame();
            }
            else if (Input.GetKeyDown(KeyCode.F7))
            {
                m_userInterfaceManager.OpenOrCloseTips();
            }
            else if (Input.GetKeyDown(KeyCode.F6))
            {
                // F6 resets the conflict state: it clears the detector's collider list and shows
                // the valid colour; in default mode UpdatePreviewTilePosition recomputes both on
                // the next frame.
                m_canDraw = true;
                m_previewTileSpriteRenderer.color = m_previewTileValidColor;
                m_layerManager.m_detectConflict.m_innerBoxColliders.Clear();
            }
        }
    }
}
