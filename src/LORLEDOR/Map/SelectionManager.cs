/*
 * Selected tiles are gathered in two ways. Tiles on static or dynamic layers are collected by this
 * object's box trigger through OnTriggerEnter and OnTriggerExit, which act only while
 * m_isTriggerSelecting is true. Background tiles are looked up by position through
 * BackgroundObjectInfo. SingleSelection sizes the box to one grid cell around a click, and
 * FrameSelection stretches it between two drag corners; each enables the box and then decides
 * whether trigger contacts count. Every pick is kept in m_selectedObjectList and tinted with
 * m_selectColor, and RemoveSelectedTiles, SetSelectedTiles(false) and FinishSelection restore
 * m_normalColor. Init must run before any other call because it stores the editor and the
 * BoxCollider they all use.
 */
namespace Multiverse.LORLEDOR.Map
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Selects tiles by enabling a box trigger over the map and collecting the LORLEDOR_Object colliders
    /// it touches, tinting them with m_selectColor; background tiles are looked up by position
    /// instead of by collider.
    /// </summary>
    public class SelectionManager : MonoBehaviour
    {
        /// <summary>
        /// Current selection; every method here reads or changes it without a null check, so it
        /// must already hold a list.
        /// </summary>
        [HideInInspector]
        public List<LORLEDOR_Object> m_selectedObjectList;

        /// <summary>
        /// BoxCollider on this object; each selection call rewrites its center and size before
        /// enabling it.
        /// </summary>
        private BoxCollider _boxTrigger;
        private MapEditor m_mapEditor;
        /// <summary>
        /// When true, trigger contacts accept any tile whose tile set's layer is not the background
        /// layer, instead of only tiles of the editor's current tile set.
        /// </summary>
        private bool m_ignoreLayer;
        /// <summary>
        /// When true, tiles leaving the box are deselected in OnTriggerExit.
        /// </summary>
        private bool m_needClean;
        /// <summary>
        /// Gate for both trigger callbacks: contacts reported while it is false change nothing.
        /// </summary>
        private bool m_isTriggerSelecting;
        private bool m_isSingle;
        /// <summary>
        /// Holds the result of the latest background-tile lookup.
        /// </summary>
        private LORLEDOR_Object m_checkSelectTileObject;
        private Color m_normalColor = new Color(1f, 1f, 1f, 1f);
        private Color m_selectColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

        /// <summary>
        /// Unity calls this for each collider entering the enabled box. The repeat-click flag is
        /// passed as true, so a tile that is already selected is deselected when it enters again.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (m_isTriggerSelecting)
            {
                if (m_ignoreLayer)
                {
                    if (null != other.GetComponent<LORLEDOR_Object>())
                    {
                        // The tile set is resolved from the sprite name, and its layer info
                        // decides whether the tile is a background tile, which is skipped here.
                        if (m_mapEditor.m_layerManager.GetLayerInfo(m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(other.GetComponent<LORLEDOR_Object>().m_spriteName)).m_layerLevel != LayerLevel.BackgroundLayer)
                        {
                            AddSelectedTiles(other.GetComponent<LORLEDOR_Object>(), true, true);
                        }
                    }
                }
                else
                {
                    if (null != other.GetComponent<LORLEDOR_Object>() && m_mapEditor.m_currentTileSet == m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(other.GetComponent<LORLEDOR_Object>().m_spriteName))
                    {
                        AddSelectedTiles(other.GetComponent<LORLEDOR_Object>(), true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors OnTriggerEnter while m_needClean is set, so shrinking a frame drops tiles that
        /// fall outside it. In ignore-layer mode any LORLEDOR_Object is removed, without the
        /// background check.
        /// </summary>
        private void OnTriggerExit(Collider other)
        {
            if (m_isTriggerSelecting && m_needClean)
            {
                if (m_ignoreLayer)
                {
                    if (null != other.GetComponent<LORLEDOR_Object>())
                    {
                        RemoveSelectedTiles(other.GetComponent<LORLEDOR_Object>());
                    }
                }
                else
                {
                    if (null != other.GetComponent<LORLEDOR_Object>() && m_mapEditor.m_currentTileSet == m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(other.GetComponent<LORLEDOR_Object>().m_spriteName))
                    {
                        RemoveSelectedTiles(other.GetComponent<LORLEDOR_Object>());
                    }
                }
            }
        }

        /// <summary>
        /// Sets references only in edit pattern; outside it the editor and collider stay unset.
        /// </summary>
        public void Init()
        {
            if (MapEditor.Instance.m_editPattern)
            {
                m_mapEditor = MapEditor.Instance;

                _boxTrigger = GetComponent<BoxCollider>();
                _boxTrigger.enabled = false;
            }
        }

        #region manager method

        /// <summary>
        /// Starts the selection.
        /// </summary>
        public void StartSelection(bool _needClean)
        {
            // Disabling the box stops contacts until SingleSelection or FrameSelection re-enables
            // it; only the clean flag is recorded.
            _boxTrigger.enabled = false;
            m_needClean = _needClean;
        }

        /// <summary>
        /// Singles the selection.
        /// </summary>
        /// <param name="_pos">Pos.</param>
        /// <param name="_needClean">If set to <c>true</c> need clean.</param>
        public void SingleSelection(Vector3 _pos, int _segmentPerGrid, Vector2 _posOffset, bool _needClean, bool _ignoreLayer = false)
        {
            // X rounds to the nearest cell and z floors. With _segmentPerGrid 2, zero offset and
            // _pos (3.3, y, 3.3): x gives RoundToInt(6.6)=7, so 3.5, and z gives
            // FloorToInt(6.6)=6, so 3.0.
            _boxTrigger.center = new Vector3((Mathf.RoundToInt((_pos.x - _posOffset.x) * _segmentPerGrid)) / (float)_segmentPerGrid, 0,
                ((Mathf.FloorToInt((_pos.z - _posOffset.y) * _segmentPerGrid))) / (float)_segmentPerGrid);
            // The box covers 0.9 of a cell so neighbouring cells are not touched; with
            // _segmentPerGrid 2 it is 0.45 wide. The height of 100 covers every vertical position.
            _boxTrigger.size = new Vector3(1f * .9f / _segmentPerGrid, 100, 1f * .9f / _segmentPerGrid);
            _boxTrigger.enabled = true;

            // Trigger collection stays off while the mode is set up, and is switched on below only
            // on paths that collect by contact.
            m_isTriggerSelecting = false;
            m_isSingle = true;
            m_needClean = _needClean;
            m_ignoreLayer = _ignoreLayer;

            if (_ignoreLayer)
            {
                // A single remaining selection is kept only when it lies under the box, so clicking
                // that tile again reaches AddSelectedTiles and toggles it off.
                if (_needClean && (m_selectedObjectList.Count > 1
                    || (m_selectedObjectList.Count == 1 && !IsInsideBox(m_selectedObjectList[0]))))
                {
                    SetSelectedTiles(false);
                }

                // The background tile at the click is tinted and added without the repeat-click
                // toggle, and trigger collection is then enabled for tiles on other layers.
                m_checkSelectTileObject = BackgroundObjectInfo.Get_BackgroundObject(m_mapEditor.m_backgroundObjectInfoArray, _pos, string.Empty);
                if (null != m_checkSelectTileObject)
                {
                    AddSelectedTiles(m_checkSelectTileObject, true, false);
                }
                m_isTriggerSelecting = true;
            }
            else
            {
                // On the background layer the lookup is limited to the current layer's order in
                // layer, and the toggle is on, so clicking a selected background tile deselects
                // it.
                if (m_mapEditor.m_currentLayerInfo != null && m_mapEditor.m_currentLayerInfo.m_layerLevel == LayerLevel.BackgroundLayer)
                {
                    if (_needClean)
                    {
                        SetSelectedTiles(false);
                    }

                    m_checkSelectTileObject = BackgroundObjectInfo.Get_BackgroundObject(m_mapEditor.m_backgroundObjectInfoArray, m_mapEditor.m_currentLayerInfo.m_backGroundLayer_OrderInLayer, _pos);
                    if (null != m_checkSelectTileObject)
                    {
                        AddSelectedTiles(m_checkSelectTileObject, true, true);
                    }
                }
                else if (m_mapEditor.m_currentLayerInfo != null)
                {
                    // Nothing is added directly here; the enabled box's contacts will add the
                    // tiles.
                    if (m_mapEditor.m_currentLayerInfo.m_layerLevel == LayerLevel.StaticLayer
                        || m_mapEditor.m_currentLayerInfo.m_layerLevel == LayerLevel.DynamicLayer)
                    {
                        m_isTriggerSelecting = true;
                    }
                }
            }
        }

        /// <summary>
        /// The box spans the drag rectangle: begin (1,0,1) and end (4,0,3) give center (2.5,0,2)
        /// and size (3,100,2). m_needClean and m_ignoreLayer keep the values from the last call
        /// that set them.
        /// </summary>
        public void FrameSelection(Vector3 _beginPos, Vector3 _endPos)
        {
            _boxTrigger.center = new Vector3((_beginPos.x + _endPos.x) / 2f, 0, (_beginPos.z + _endPos.z) / 2f);
            _boxTrigger.size = new Vector3(_endPos.x - _beginPos.x, 100, _endPos.z - _beginPos.z);
            _boxTrigger.enabled = true;

            m_isTriggerSelecting = false;
            m_isSingle = false;

            // Background tiles have their corners put in min-to-max order so both loops count
            // upward.
            if (m_mapEditor.m_currentLayerInfo != null && m_mapEditor.m_currentLayerInfo.m_layerLevel == LayerLevel.BackgroundLayer)
            {
                Vector3 _posTemp = Vector3.zero;
                Vector3 _formPos;
                Vector3 _toPos;
                //1
                if (_beginPos.x < _endPos.x && _beginPos.z < _endPos.z)
                {
                    _formPos = new Vector3(_beginPos.x, 0, _beginPos.z);
                    _toPos = new Vector3(_endPos.x, 0, _endPos.z);
                }
                //2
                else if (_beginPos.x > _endPos.x && _beginPos.z < _endPos.z)
                {
                    _formPos = new Vector3(_endPos.x, 0, _beginPos.z);
                    _toPos = new Vector3(_beginPos.x, 0, _endPos.z);
                }
                //3
                else if (_beginPos.x < _endPos.x && _beginPos.z > _endPos.z)
                {
                    _formPos = new Vector3(_beginPos.x, 0, _endPos.z);
                    _toPos = new Vector3(_endPos.x, 0, _beginPos.z);
                }
                else
                {
                    _formPos = new Vector3(_endPos.x, 0, _endPos.z);
                    _toPos = new Vector3(_beginPos.x, 0, _beginPos.z);
                }

                // Steps one unit from the lower corner, excluding the upper one: x from 1 to 4
                // visits 1, 2 and 3.
                for (float _x = _formPos.x; _x < _toPos.x; _x++)
                {
                    for (float _z = _formPos.z; _z < _toPos.z; _z++)
                    {
                        _posTemp.x = _x;
                        _posTemp.z = _z;

                        m_checkSelectTileObject = BackgroundObjectInfo.Get_BackgroundObject(m_mapEditor.m_backgroundObjectInfoArray, m_mapEditor.m_currentLayerInfo.m_backGroundLayer_OrderInLayer, _posTemp);
                        if (null != m_checkSelectTileObject)
                        {
                            // Tiles are added untinted here, and then SetSelectedTiles(true) tints
                            // the whole list at once, including tiles selected earlier.
                            AddSelectedTiles(m_checkSelectTileObject, false, false);
                        }
                    }
                }
                SetSelectedTiles(true);
            }
            else if (m_mapEditor.m_currentLayerInfo != null)
            {
                if (m_mapEditor.m_currentLayerInfo.m_layerLevel == LayerLevel.StaticLayer
                    || m_mapEditor.m_currentLayerInfo.m_layerLevel == LayerLevel.DynamicLayer)
                {
                    m_isTriggerSelecting = true;
                }
            }
        }

        /// <summary>
        /// Stops accepting contacts but leaves the box enabled and the selection intact.
        /// </summary>
        public void StopSelection()
        {
            m_isTriggerSelecting = false;
        }

        /// <summary>
        /// Ends the session: the box is disabled, every selected tile gets its normal colour back,
        /// and the list is emptied.
        /// </summary>
        public void FinishSelection()
        {
            _boxTrigger.enabled = false;
            m_isTriggerSelecting = false;
            SetSelectedTiles(false);
        }

        /// <summary>
        /// A tile is never added twice. With the toggle off, an existing entry is left as it is.
        /// With _isColor false, the tile is added without a tint.
        /// </summary>
        private void AddSelectedTiles(LORLEDOR_Object _tileObject, bool _isColor, bool _isUnSelectedWhileRepeatClick)
        {
            if (null != _tileObject)
            {
                //如果单点选择时，重复点击将取消选择
                if (_isUnSelectedWhileRepeatClick && m_selectedObjectList.Contains(_tileObject))
                {
                    RemoveSelectedTiles(_tileObject);
                }
                else if (!m_selectedObjectList.Contains(_tileObject))
                {
                    m_selectedObjectList.Add(_tileObject);
                    if (_isColor)
                    {
                        _tileObject.GetComponent<SpriteRenderer>().color = m_selectColor;
                    }
                } 
                
            }
            else
            {
                Debug.LogError("null _tileObject");
            }
        }

        /// <summary>
        /// Compares the world-space bounding boxes of the trigger and the tile's collider; a null
        /// tile or one without a collider counts as outside.
        /// </summary>
        private bool IsInsideBox(LORLEDOR_Object _tileObject)
        {
            Collider _collider = null != _tileObject ? _tileObject.GetComponent<Collider>() : null;
            return null != _collider && _boxTrigger.bounds.Intersects(_collider.bounds);
        }

        /// <summary>
        /// Restores the normal colour even when the tile is not in the list.
        /// </summary>
        private void RemoveSelectedTiles(LORLEDOR_Object _tileObject)
        {
            if (null != _tileObject)
            {
                _tileObject.GetComponent<SpriteRenderer>().color = m_normalColor;
                m_selectedObjectList.Remove(_tileObject);
            }
            else
            {
                Debug.LogError("null _tileObject");
            }
        }

        /// <summary>
        /// True re-tints every entry. False resets the colour of every entry that is not null and
        /// then clears the list; an empty list is left untouched.
        /// </summary>
        private void SetSelectedTiles(bool _isSelected)
        {
            if (_isSelected)
            {
                foreach (var _tempItem in m_selectedObjectList)
                {
                    _tempItem.GetComponent<SpriteRenderer>().color = m_selectColor;
                }
            }
            else if (!_isSelected && 0 < m_selectedObjectList.Count)
            {
                foreach (var _tempItem in m_selectedObjectList)
                {
                    if (null != _tempItem)
                    {
                        _tempItem.GetComponent<SpriteRenderer>().color = m_normalColor;
                    }
                }
                m_selectedObjectList.Clear();
            }
        }

        #endregion

        /// <summary>
        /// Coroutine that disables the given collider after 0.1 seconds.
        /// </summary>
        private IEnumerator WaitForCloseCollider(BoxCollider _collider)
        {
            yield return new WaitForSeconds(0.1f);
            _collider.enabled = false;
        }
    }
}
