/*
 * Carries out the map editor's tile edits: previewing, drawing, erasing, rectangle filling and
 * moving objects, each routed by the current or given layer level. Creation goes through
 * CreateTile, which asks ObjectManager for an object and registers it in the MapEditor list or
 * background array for its layer. DeleteTile undoes that registration and detaches the object.
 * Static-layer walls also pass through TileCorrection, which inspects the four neighbours, picks
 * the wall variant that matches them, and swaps neighbours via ReplaceTile. The overloads with out
 * lists return what was removed and what was created, and the _Cache methods re-apply such saved
 * results; Init must run in edit mode before anything that reads the cached MapEditor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    public class DrawFunctionality : MonoSingleton<DrawFunctionality>
    {
        /// <summary>
        /// Filled only by Init in edit mode; the methods that read them hit null references until
        /// then.
        /// </summary>
        private MapEditor m_mapEditor = null;
        private ObjectManager m_objectManager = null;
        /// <summary>
        /// Scratch state for TileCorrection: the split sprite name, the probe point and the last
        /// neighbour found. Nested calls overwrite all three, which is why each direction block
        /// resets m_currentPosition from _position before probing.
        /// </summary>
        private string[] m_spriteNameArray = null;
        private Vector3 m_currentPosition = new Vector3();
        private LORLEDOR_Object m_obj = null;

        public void Init()
        {
            if (MonoSingleton<MapEditor>.Instance.m_editPattern)
            {
                m_mapEditor = MonoSingleton<MapEditor>.Instance;
                m_objectManager = MonoSingleton<ObjectManager>.Instance;
            }
        }

        /// <summary>
        /// Shows _sprite on the preview tile and, for the static and Record layers, reshapes the
        /// preview's BoxColliders so its conflict trigger matches the footprint of what would be
        /// placed. A null sprite only clears the image and leaves the colliders as they were.
        /// </summary>
        public void DrawPreviewTile(Sprite _sprite = null)
        {
            // Prepare preview tile. Only change the preview tile sprite.
            m_mapEditor.m_currentPreviewTile.GetComponent<SpriteRenderer>().sprite = _sprite;

            // Change the selected sprite. Change box collider info.
            if (_sprite != null && m_mapEditor.m_currentLayerInfo.m_layerLevel == LayerLevel.StaticLayer)
            {
                // Generate a object to get the original box collider info.
                var _tempObj = MonoSingleton<ObjectManager>.Instance.GenerateStaticObjectAndGet(_sprite.name.Replace("(Clone)", string.Empty), new Vector3(-100, -100, -100), true);
                // The throwaway object above is spawned far off at (-100,-100,-100) only so its
                // colliders can be read, using the sprite name with "(Clone)" stripped, and it is
                // destroyed once they are copied.
                var _objBoxColliderArray = _tempObj.GetComponents<BoxCollider>();
                var _pre_BoxColliders = m_mapEditor.m_currentPreviewTile.GetComponents<BoxCollider>();

                for (int i = 0; i < _pre_BoxColliders.Length; i++)
                {
                    if (i < _objBoxColliderArray.Length)
                    {
                        _pre_BoxColliders[i].enabled = true;
                        // Preview collider i copies object collider i, shrunk by 0.02 on x and y
                        // and given depth 10; e.g. a 1 x 2 box becomes 0.98 x 1.98 x 10, so
                        // neighbours that merely share an edge do not overlap it.
                        _pre_BoxColliders[i].size = new Vector3(_objBoxColliderArray[i].size.x - 0.02f, _objBoxColliderArray[i].size.y - 0.02f, 10f);
                        _pre_BoxColliders[i].center = _objBoxColliderArray[i].center;
                    }
                    else
                    {
                        // Preview colliders beyond the object's count are disabled and zeroed so
                        // shapes left from a previous sprite trigger nothing.
                        _pre_BoxColliders[i].enabled = false;
                        _pre_BoxColliders[i].size = Vector3.zero;
                    }
                }


                GameObject.Destroy(_tempObj.gameObject);
            }
            else if (_sprite != null && m_mapEditor.m_currentLayerInfo.m_layerLevel == LayerLevel.Record)
            {
                var _pre_BoxColliders = m_mapEditor.m_currentPreviewTile.GetComponents<BoxCollider>();

                for (int i = 0; i < _pre_BoxColliders.Length; i++)
                {
                    // Record tiles always get a single 1 x 1 box centred on the tile, so only the
                    // first preview collider stays on.
                    if (i == 0)
                    {
                        _pre_BoxColliders[i].enabled = true;
                        _pre_BoxColliders[i].size = new Vector3(1, 1, 10);
                        _pre_BoxColliders[i].center = new Vector3(0, 0, 0);
                    }
                    else
                    {
                        _pre_BoxColliders[i].enabled = false;
                        _pre_BoxColliders[i].size = Vector3.zero;
                    }
                }
            }
        }

        /// <summary>
        /// Creates one tile of the editor's current sprite on the current layer at _pos. The
        /// returned value is CreateTile's, which is non-null only for background tiles; the created
        /// object comes back through _newObject, null if creation failed.
        /// </summary>
        public LORLEDOR_Object DrawTile(Vector3 _pos, out LORLEDOR_Object _newObject)
        {
            var _spriteName = m_mapEditor.m_currentSprite.name;
            if (m_mapEditor.m_currentLayerInfo.m_layerLevel == LayerLevel.StaticLayer)
            {
                if (m_mapEditor.m_currentSprite.name.Contains("Wall") && !m_mapEditor.m_currentSprite.name.Contains("Wall"))
                    Debug.LogError("!!!");
            }
            return CreateTile(_spriteName, _pos, m_mapEditor.m_currentLayerInfo, out _newObject);
        }

        /// <summary>
        /// Draws a static-layer wall with neighbour correction; other sprites or layers log an
        /// error and return null for both outputs. TileCorrection runs first with _isCreate true,
        /// so neighbours already gain a link toward this cell and are swapped, and the name it
        /// returns is the variant for the new tile itself.
        /// </summary>
        public List<LORLEDOR_Object> DrawTile(Vector3 _pos, out List<LORLEDOR_Object> _newObjectList)
        {
            if (m_mapEditor.m_currentLayerInfo.m_layerLevel == LayerLevel.StaticLayer && m_mapEditor.m_currentSprite.name.Contains("Wall"))
            {
                LORLEDOR_Object _newObj;
                var _newObjList = new List<LORLEDOR_Object>();
                _newObjectList = new List<LORLEDOR_Object>();
                var _currentSpriteName = m_mapEditor.m_currentSprite.name;
                // By argument order, the out list receives the neighbour replacements that were
                // created and the returned list the neighbours they replaced; the new wall is then
                // appended to the out list.
                _currentSpriteName = TileCorrection(ref _newObjectList, ref _newObjList, true, _currentSpriteName, _pos, true);
                CreateTile(_currentSpriteName, _pos, m_mapEditor.m_currentLayerInfo, out _newObj);
                _newObjectList.Add(_newObj);
                return _newObjList;
            }
            Debug.LogError("Isnt wall");
            _newObjectList = null;
            return null;
        }

        /// <summary>
        /// Re-registers an object that already exists, reattaching it through ObjectManager and
        /// adding it back to the background array or the static or dynamic list for its layer;
        /// Record objects are only reattached. A null object is logged and ignored.
        /// </summary>
        public void DrawTile_Cache(LORLEDOR_Object _newObject, Vector3 _pos, LayerInfo _layerInfo)
        {
            if (_newObject)
            {
                MonoSingleton<ObjectManager>.Instance.CreateMapObjectByMoveToParent(_newObject, _layerInfo.m_layerLevel);
                switch (_layerInfo.m_layerLevel)
                {
                    case LayerLevel.BackgroundLayer:
                        BackgroundObjectInfo.Add_BackgroundObject(m_mapEditor.m_backgroundObjectInfoArray, _pos, _newObject);
                        break;
                    case LayerLevel.StaticLayer:
                        m_mapEditor.m_staticObjectList.Add(_newObject);
                        break;
                    case LayerLevel.DynamicLayer:
                        m_mapEditor.m_dynamicObjectList.Add(_newObject);
                        break;
                    case LayerLevel.Record:
                        break;
                    default:
                        Debug.LogError("Wrong layerlevel");
                        break;
                }
            }
            else
            {
                Debug.LogError("Null new obj");
            }
        }

        /// <summary>
        /// Removes one object according to _layerInfo and returns it. Background and Record objects
        /// are located by position, static and dynamic ones are removed from their lists directly.
        /// </summary>
        public LORLEDOR_Object EraseTile(LORLEDOR_Object _sceneObject, Vector3 _pos, LayerInfo _layerInfo)
        {
            // Background layer.
            if (_layerInfo.m_layerLevel == LayerLevel.BackgroundLayer || _layerInfo.m_layerLevel == LayerLevel.Record)
            {
                DeleteTile(_sceneObject, _pos, _layerInfo);
                return _sceneObject;
            }
            else if (_layerInfo.m_layerLevel == LayerLevel.StaticLayer)
            {
                // Plain walls are not erased on this path: the object is returned untouched and an
                // error is logged. Names with "Door" and all non-wall static objects are deleted.
                if (_sceneObject.m_spriteName.Contains("Wall") && !_sceneObject.m_spriteName.Contains("Door"))
                {
                    Debug.LogError("!!!");
                    return _sceneObject;
                }
                else
                {
                    DeleteTile(_sceneObject, _layerInfo.m_layerLevel);
                    return _sceneObject;
                }
            }
            else
            {
                DeleteTile(_sceneObject, _layerInfo.m_layerLevel);
                return _sceneObject;
            }
        }

        /// <summary>
        /// Erases each object and returns what each DeleteTile call reported, so entries can be
        /// null when a background object was not in the array or was a Record. An empty input
        /// returns null rather than an empty list.
        /// </summary>
        public List<LORLEDOR_Object> EraseTile(List<LORLEDOR_Object> _objectList, LayerInfo _layerInfo)
        {
            if (_objectList.Count == 0)
                return null;
            var _newObjectList = new List<LORLEDOR_Object>();
            if (_layerInfo.m_layerLevel == LayerLevel.BackgroundLayer || _layerInfo.m_layerLevel == LayerLevel.Record)
            {
                foreach (var _sceneObject in _objectList)
                {
                    _newObjectList.Add(DeleteTile(_sceneObject, _sceneObject.transform.position, _layerInfo));
                }
            }
            else
            {
                foreach (var _sceneObject in _objectList)
                {
                    _newObjectList.Add(DeleteTile(_sceneObject, _layerInfo.m_layerLevel));
                }
            }
            return _newObjectList;
        }

        /// <summary>
        /// Deletes one wall, then corrects its neighbours with _isCreate false, so each drops its
        /// link toward the vacated cell and is swapped for the matching variant. Name and position
        /// are read before deletion because correction needs them afterwards. Returns the deleted
        /// wall plus the replaced neighbours, with the replacements in the out list. The gate
        /// checks the editor's current sprite, not the object being erased.
        /// </summary>
        public List<LORLEDOR_Object> EraseTile(out List<LORLEDOR_Object> _newObjectList, LORLEDOR_Object _deleteObject, LayerInfo _layerInfo)
        {
            if (m_mapEditor.m_currentLayerInfo.m_layerLevel == LayerLevel.StaticLayer && m_mapEditor.m_currentSprite.name.Contains("Wall"))
            {
                var _deleteObjList = new List<LORLEDOR_Object>();
                _newObjectList = new List<LORLEDOR_Object>();
                var _currentSpriteName = _deleteObject.m_spriteName;
                var _position = _deleteObject.transform.position;
                DeleteTile(_deleteObject, _layerInfo.m_layerLevel);
                _deleteObjList.Add(_deleteObject);
                TileCorrection(ref _newObjectList, ref _deleteObjList, false, _currentSpriteName, _position, true);
                return _deleteObjList;
            }
            Debug.LogError("Isnt wall");
            _newObjectList = null;
            return null;
        }

        /// <summary>
        /// Batch form of the wall erase: every wall is deleted before any correction runs, and
        /// correction then runs once per deleted position. Names and positions are captured in
        /// parallel lists, index i belonging to the i-th deleted object.
        /// </summary>
        public List<LORLEDOR_Object> EraseTile(out List<LORLEDOR_Object> _newObjectList, List<LORLEDOR_Object> _deleteObjectList, LayerInfo _layerInfo)
        {
            if (m_mapEditor.m_currentLayerInfo.m_layerLevel == LayerLevel.StaticLayer && m_mapEditor.m_currentSprite.name.Contains("Wall"))
            {
                var _deleteObjList = new List<LORLEDOR_Object>();
                var _newObjList = new List<LORLEDOR_Object>();
                var _spriteNameList = new List<string>();
                var _positionList = new List<Vector3>();
                foreach (var _s in _deleteObjectList)
                {
                    _spriteNameList.Add(_s.m_spriteName);
                    _positionList.Add(_s.transform.position);
                    DeleteTile(_s, _layerInfo.m_layerLevel);
                    _deleteObjList.Add(_s);
                }

                for (int i = 0; i < _spriteNameList.Count; i++)
                {
                    TileCorrection(ref _newObjList, ref _deleteObjList, false, _spriteNameList[i], _positionList[i], true);
                }

                _newObjectList = _newObjList;
                return _deleteObjList;
            }
            Debug.LogError("Isnt wall");
            _newObjectList = null;
            return null;
        }

        /// <summary>
        /// Repeats a deletion without returning anything, using the same layer routing as the
        /// single EraseTile but with no wall check.
        /// </summary>
        public void EraseTile_Cache(LORLEDOR_Object _deleteObject, Vector3 _pos, LayerInfo _layerInfo)
        {
            if (_layerInfo.m_layerLevel == LayerLevel.BackgroundLayer || _layerInfo.m_layerLevel == LayerLevel.Record)
                DeleteTile(_deleteObject, _pos, _layerInfo);
            else
                DeleteTile(_deleteObject, _layerInfo.m_layerLevel);
        }

        /// <summary>
        /// Only background objects are found by their current transform position; every other
        /// layer, Record included, goes to the layer-level DeleteTile.
        /// </summary>
        public void EraseTile_Cache(List<LORLEDOR_Object> _deleteObjectList, LayerInfo _layerInfo)
        {
            if (_layerInfo.m_layerLevel == LayerLevel.BackgroundLayer)
            {
                foreach (var _deleteObject in _deleteObjectList)
                {
                    DeleteTile(_deleteObject, _deleteObject.transform.position, _layerInfo);
                }
            }
            else
            {
                foreach (var _deleteObject in _deleteObjectList)
                {
                    DeleteTile(_deleteObject, _layerInfo.m_layerLevel);
                }
            }
        }

        /// <summary>
        /// Fills the rectangle between two corner positions with the current sprite, one cell per
        /// whole step, skipping cells where the layer manager's DetectConflict check returns false.
        /// The returned list mixes neighbours replaced by wall correction with CreateTile's return
        /// values, which are null except for background tiles; the out list holds the created tiles
        /// and the created neighbour replacements.
        /// </summary>
        public List<LORLEDOR_Object> FillTile(Vector3 _beginPos, Vector3 _endPos, out List<LORLEDOR_Object> _newObjectList)
        {
            var _objList = new List<LORLEDOR_Object>();
            var _newObjList = new List<LORLEDOR_Object>();

            Vector3 _pos = new Vector3();
            var _startPos = Vector3.zero;
            var _endingPos = Vector3.zero;

            // Calculate filling tiles’ start position and ending position.
            if (_beginPos.x <= _endPos.x && _beginPos.z <= _endPos.z)
            {
                _startPos = new Vector3(_beginPos.x, 0, _beginPos.z);
                _endingPos = new Vector3(_endPos.x, 0, _endPos.z);
            }
            else if (_beginPos.x >= _endPos.x && _beginPos.z <= _endPos.z)
            {
                _startPos = new Vector3(_endPos.x, 0, _beginPos.z);
                _endingPos = new Vector3(_beginPos.x, 0, _endPos.z);
            }
            else if (_beginPos.x <= _endPos.x && _beginPos.z >= _endPos.z)
            {
                _startPos = new Vector3(_beginPos.x, 0, _endPos.z);
                _endingPos = new Vector3(_endPos.x, 0, _beginPos.z);
            }
            else
            {
                _startPos = new Vector3(_endPos.x, 0, _endPos.z);
                _endingPos = new Vector3(_beginPos.x, 0, _beginPos.z);
            }
            // The branches above order the corners so _startPos has the smaller x and z, with y
            // flattened to 0; e.g. begin (3,0,1) and end (1,0,4) take the second branch, giving
            // start (1,0,1) and end (3,0,4), so x runs 1..3 and z 1..4 for 12 cells. Steps are 1
            // from the start's own fraction, so a start x of 0.5 visits 0.5, 1.5 and so on.
            for (float x = _startPos.x; x <= _endingPos.x; x++)
            {
                for (float z = _startPos.z; z <= _endingPos.z; z++)
                {
                    _pos.x = x;
                    _pos.z = z;

                    // Check if empty
                    if (m_mapEditor.m_layerManager.DetectConflict(new Vector3(_pos.x, _pos.y, _pos.z + 1f / 2f)))
                    {
                        LORLEDOR_Object _newObj;
                        var _currentSpriteName = m_mapEditor.m_currentSprite.name;
                        if (m_mapEditor.m_currentLayerInfo.m_layerLevel == LayerLevel.StaticLayer)
                        {
                            // Walls other than doors are corrected against the neighbours already
                            // placed before the tile itself is created, and the corrected name is
                            // what gets created.
                            if (m_mapEditor.m_currentSprite.name.Contains("Wall") && !m_mapEditor.m_currentSprite.name.Contains("Door"))
                                _currentSpriteName = TileCorrection(ref _newObjList, ref _objList, true, _currentSpriteName, _pos, true);
                        }
                        var _sceneObject = CreateTile(_currentSpriteName, _pos, m_mapEditor.m_currentLayerInfo, out _newObj);
                        // Only successfully created tiles are recorded; for non-background layers
                        // the value added to _objList is null.
                        if (_newObj)
                        {
                            _newObjList.Add(_newObj);
                            _objList.Add(_sceneObject);
                        }
                    }
                }
            }
            _newObjectList = _newObjList;
            return _objList;
        }

        /// <summary>
        /// Re-registers the objects of a saved fill. The layer is looked up once, from the sprite
        /// name of the first non-null entry, and applied to that entry and every later non-null
        /// one, after which the method returns; null entries, such as those FillTile records for
        /// non-background layers, are skipped.
        /// </summary>
        public void FillTile_Cache(ref List<LORLEDOR_Object> _sceneObjectList)
        {
            for (int i = 0; i < _sceneObjectList.Count; i++)
            {
                if (_sceneObjectList[i])
                {
                    var _tileSetInfo = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(_sceneObjectList[i].m_spriteName);
                    var _layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(_tileSetInfo);
                    for (int j = i; j < _sceneObjectList.Count; j++)
                    {
                        if (_sceneObjectList[j])
                        {
                            MonoSingleton<ObjectManager>.Instance.CreateMapObjectByMoveToParent(_sceneObjectList[j], _layerInfo.m_layerLevel);
                            switch (_layerInfo.m_layerLevel)
                            {
                                case LayerLevel.BackgroundLayer:
                                    BackgroundObjectInfo.Add_BackgroundObject(m_mapEditor.m_backgroundObjectInfoArray, _sceneObjectList[j].transform.position, _sceneObjectList[j]);
                                    break;
                                case LayerLevel.StaticLayer:
                                    m_mapEditor.m_staticObjectList.Add(_sceneObjectList[j]);
                                    break;
                                case LayerLevel.DynamicLayer:
                                    m_mapEditor.m_dynamicObjectList.Add(_sceneObjectList[j]);
                                    break;
                                case LayerLevel.Record:
                                    break;
                                default:
                                    Debug.LogError("Wrong layerlevel");
                                    break;
                            }
                        }
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Shifts an object by _direction and recomputes its sort order from its new z. The layer
        /// test reads the editor's current layer, not the object's, and refuses background and
        /// Record with a log message.
        /// </summary>
        public void MoveTile(LORLEDOR_Object _object, Vector3 _direction)
        {
            if (m_mapEditor.m_currentLayerInfo.m_layerLevel == LayerLevel.StaticLayer || m_mapEditor.m_currentLayerInfo.m_layerLevel == LayerLevel.DynamicLayer)
            {
                _object.transform.position += _direction;
                // Order is floor((mapHeight - z) * 5), so objects lower on the map draw on top;
                // e.g. mapHeight 20 and z 3.5 give floor(82.5) = 82, while z 4 gives 80.
                _object.SetSpriteOrderInLayer(Mathf.FloorToInt((m_mapEditor.m_mapHeight - _object.transform.position.z) * 5f));
            }
            else
            {
                Debug.Log("背景层不给移！！！");
            }
        }

        /// <summary>
        /// Create tile function.
        /// </summary>
        /// <param name="_spriteName"></param>
        /// <param name="_pos">World position</param>
        /// <returns></returns>
        private LORLEDOR_Object CreateTile(string _spriteName, Vector3 _pos, LayerInfo _layerInfo, out LORLEDOR_Object _newObject)
        {
            // Each branch spawns through ObjectManager for its layer, sets the sort order and
            // registers the object with MapEditor; _newObject stays null if spawning fails or, on
            // the Record layer, if the name lacks "Record_" or "Exit". Only the background branch
            // returns a value, the result of Add_BackgroundObject; every other path returns null.
            _newObject = null;
            if (_layerInfo.m_layerLevel == LayerLevel.BackgroundLayer)
            {
                var _tempObj = m_objectManager.GenerateBackgroundObjectAndGet(_spriteName, _pos, true);
                if (_tempObj)
                {
                    _newObject = _tempObj;
                    // Background tiles share one fixed order from the layer info instead of a
                    // z-based one.
                    _tempObj.SetSpriteOrderInLayer(_layerInfo.m_backGroundLayer_OrderInLayer);
                    return BackgroundObjectInfo.Add_BackgroundObject(m_mapEditor.m_backgroundObjectInfoArray, _pos, _tempObj);
                }
                else
                {
                    Debug.LogError("Null background tile object");
                }
            }
            else if (_layerInfo.m_layerLevel == LayerLevel.StaticLayer)
            {
                var _tempObj = m_objectManager.GenerateStaticObjectAndGet(_spriteName, _pos, true);
                if (_tempObj)
                {
                    _newObject = _tempObj;
                    // Ground static tiles get order 0 so every z-sorted object draws over them;
                    // the others use the same z-based order as MoveTile.
                    m_mapEditor.m_staticObjectList.Add(_tempObj);

                    // Ground layer.
                    if (_layerInfo.m_staticLayer_IsOnGround)
                        _tempObj.SetSpriteOrderInLayer(0);
                    else
                        _tempObj.SetSpriteOrderInLayer(Mathf.FloorToInt((m_mapEditor.m_mapHeight - _pos.z) * 5f));
                }
                else
                {
                    Debug.LogError("Null static tile object");
                }
            }
            else if (_layerInfo.m_layerLevel == LayerLevel.DynamicLayer)
            {
                var _tempObj = m_objectManager.GenerateDynamicObjectAndGet(_spriteName, _pos, true);
                if (_tempObj)
                {
                    _newObject = _tempObj;
                    _tempObj.SetSpriteOrderInLayer(Mathf.FloorToInt((m_mapEditor.m_mapHeight - _pos.z) * 5f));
                    m_mapEditor.m_dynamicObjectList.Add(_tempObj);
                }
            }
            else if (_layerInfo.m_layerLevel == LayerLevel.Record)
            {
                // Only exit records are created; any other Record sprite yields nothing and logs
                // nothing.
                if (_spriteName.Contains("Record_") && _spriteName.Contains("Exit"))
                {
                    var _tempObj = m_objectManager.GenerateRecordObjectAndGet(_spriteName, _pos);
                    if (_tempObj)
                    {
                        _newObject = _tempObj;
                        _tempObj.SetSpriteOrderInLayer(_layerInfo.m_backGroundLayer_OrderInLayer);
                        // Each exit is tracked as a BuildingExit Record holding the spawned
                        // object, which the positional DeleteTile later finds by object identity.
                        m_mapEditor.m_recordList.Add(new Record(RecordType.BuildingExit, _spriteName, _tempObj));
                    }
                }
            }
            else
            {
                Debug.LogError("Error layerlevel");
            }
            return null;
        }

        /// <summary>
        /// Removes the background entry at _pos for the layer's order; if none is there, it falls
        /// back to the record list and destroys the matching Record's object. Returns the removed
        /// background object, or null in the Record and not-found cases.
        /// </summary>
        private LORLEDOR_Object DeleteTile(LORLEDOR_Object _selectedObject, Vector3 _pos, LayerInfo _layerInfo)
        {
            var _selectedObj = BackgroundObjectInfo.Remove_BackgroundObject(m_mapEditor.m_backgroundObjectInfoArray, _layerInfo.m_backGroundLayer_OrderInLayer, _pos);
            if (_selectedObj != null)
            {
                MonoSingleton<ObjectManager>.Instance.DestoryMapObjectByRemoveParent(_selectedObj);
                m_mapEditor.m_layerManager.RemoveCollider(_selectedObject);
                return _selectedObj;
            }
            else
            {
                Record _delRecord = null;
                foreach (var _reco in m_mapEditor.m_recordList)
                {
                    if (_selectedObject == _reco.m_recordObject)
                    {
                        _delRecord = _reco;
                        break;
                    }
                }
                if (_delRecord != null)
                {
                    m_mapEditor.m_recordList.Remove(_delRecord);
                    DestroyImmediate(_delRecord.m_recordObject);
                }
                else
                {
                    Debug.LogError("Null background object" + _selectedObject.m_spriteName);
                }
            }
            return null;
        }

        /// <summary>
        /// Unregisters a static or dynamic object from its list, detaches it through ObjectManager
        /// and removes its collider from the layer manager, returning the same object; any other
        /// layer logs an error and returns null.
        /// </summary>
        private LORLEDOR_Object DeleteTile(LORLEDOR_Object _selectedObject, LayerLevel _layerLevel)
        {
            if (_layerLevel == LayerLevel.StaticLayer)
            {
                m_mapEditor.m_staticObjectList.Remove(_selectedObject);
                MonoSingleton<ObjectManager>.Instance.DestoryMapObjectByRemoveParent(_selectedObject);
                m_mapEditor.m_layerManager.RemoveCollider(_selectedObject);
                return _selectedObject;
            }
            else if (_layerLevel == LayerLevel.DynamicLayer)
            {
                m_mapEditor.m_dynamicObjectList.Remove(_selectedObject);
                MonoSingleton<ObjectManager>.Instance.DestoryMapObjectByRemoveParent(_selectedObject);
                m_mapEditor.m_layerManager.RemoveCollider(_selectedObject);
                return _selectedObject;
            }
            else
            {
                Debug.LogError("Error layerLevel" + _layerLevel);
            }
            return null;
        }

        private void ReplaceNewAndDeleteListObject(LORLEDOR_Object _preObj, LORLEDOR_Object _newObj)
        {

        }

        /// <summary>
        /// Swaps a placed wall for a new sprite at the same position, adding the old object to
        /// _deleteObjList and the new one to _newObjList and updating the static list. Returns
        /// false with no change when the name is already current, true otherwise.
        /// </summary>
        private bool ReplaceTile(ref List<LORLEDOR_Object> _newObjList, ref List<LORLEDOR_Object> _deleteObjList, LORLEDOR_Object _preObject, string _newSpriteName)
        {
            if (_newSpriteName.Equals(_preObject.m_spriteName))
                return false;
            var _newObj = m_objectManager.GenerateStaticObjectAndGet(_newSpriteName, _preObject.transform.position, true);
            if (_newObj)
            {
                _newObjList.Add(_newObj);
                _deleteObjList.Add(_preObject);
                _newObj.SetSpriteOrderInLayer(Mathf.FloorToInt((m_mapEditor.m_mapHeight - _newObj.transform.position.z) * 5f));
                m_mapEditor.m_staticObjectList.Remove(_preObject);
                m_mapEditor.m_staticObjectList.Add(_newObj);
                MonoSingleton<ObjectManager>.Instance.DestoryMapObjectByRemoveParent(_preObject);
            }
            else
            {
                Debug.LogError("@!!");
            }
            return true;
        }

        /// <summary>
        /// Works out the connected wall variant for a wall at _position from its four same-material
        /// neighbours, returning the new sprite name. The name must split on '_' into at least
        /// three parts, index 1 being "Wall" and index 2 the material. With _isRecursive each
        /// neighbour found is recomputed non-recursively and replaced. _directionToSurroundTile,
        /// set only by such nested calls, marks the side where the calling wall sits, so that side
        /// counts when creating and not when erasing, and _selfObj is excluded from the search.
        /// </summary>
        private string TileCorrection(ref List<LORLEDOR_Object> _newObjList, ref List<LORLEDOR_Object> _deleteObjList, bool _isCreate, string _currentSpriteName, Vector3 _position, bool _isRecursive, int _directionToSurroundTile = -1, LORLEDOR_Object _selfObj = null)
        {
            m_spriteNameArray = _currentSpriteName.Split('_');
            if (m_spriteNameArray[1].Equals("Wall") && !_currentSpriteName.Contains("Door"))
            {
                var _surroundRoadArray = new int[4];
                var _typeName = "Multiverse.LORLEDOR.Obj_";

                // Top
                m_currentPosition = _position;
                // Probes sit half a cell above the tile position: the cell above is at z + 1.5,
                // right and left use z + 0.5 with x ± 1, and bottom uses z - 0.5. Only objects of
                // type Obj_ plus the material whose name contains "Wall_" plus the material count.
                m_currentPosition.z += 1.5f;
                if (_directionToSurroundTile == 2 || ((m_obj = MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(m_currentPosition, _typeName + m_spriteNameArray[2])) != null && m_obj.m_spriteName.Contains("Wall_" + m_spriteNameArray[2]) && _selfObj != m_obj))
                {
                    // Judge if there is door directly.
                    if (MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(new Vector3(m_currentPosition.x, m_currentPosition.y, m_currentPosition.z - 1f), "Multiverse.LORLEDOR.Obj_WoodenDoor") != null)
                    {
                        // A wooden door at z + 0.5, the tile's own probe point, leaves the top bit
                        // clear and stops the neighbour above from being recomputed.
                        _surroundRoadArray[0] = 0;
                    }
                    else
                    {
                        // When erasing, the side matching the caller's code stays 0 because that
                        // wall is being removed; when creating it is set.
                        if (_isCreate || _directionToSurroundTile != 2)
                            _surroundRoadArray[0] = 1;
                        // m_obj is passed before the nested call runs and overwrites it, since C#
                        // evaluates arguments left to right; the nested call returns the
                        // neighbour's new name and ReplaceTile swaps it only if that name differs.
                        if (_isRecursive)
                            ReplaceTile(ref _newObjList, ref _deleteObjList, m_obj, TileCorrection(ref _newObjList, ref _deleteObjList, _isCreate, m_obj.m_spriteName, m_obj.transform.position, false, 0, _selfObj));
                    }
                }

                // Right
                m_currentPosition = _position;
                m_currentPosition.z += 0.5f;
                m_currentPosition.x++;
                if (_directionToSurroundTile == 3 || ((m_obj = MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(m_currentPosition, _typeName + m_spriteNameArray[2])) != null && m_obj.m_spriteName.Contains("Wall_" + m_spriteNameArray[2]) && _selfObj != m_obj))
                {
                    if (_isCreate || _directionToSurroundTile != 3)
                        _surroundRoadArray[1] = 1;
                    if (_isRecursive)
                        ReplaceTile(ref _newObjList, ref _deleteObjList, m_obj, TileCorrection(ref _newObjList, ref _deleteObjList, _isCreate, m_obj.m_spriteName, m_obj.transform.position, false, 1, _selfObj));
                }

                // Bottom
                m_currentPosition = _position;
                m_currentPosition.z -= 0.5f;
                if (_directionToSurroundTile == 0 || ((m_obj = MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(m_currentPosition, _typeName + m_spriteNameArray[2])) != null && m_obj.m_spriteName.Contains("Wall_" + m_spriteNameArray[2]) && _selfObj != m_obj))
                {
                    // Judge if there is door directly.
                    if (MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(m_currentPosition, "Multiverse.LORLEDOR.Obj_WoodenDoor") != null)
                    {
                        // Here the door check uses the bottom probe point itself, z - 0.5.
                        _surroundRoadArray[2] = 0;
                    }
                    else
                    {
                        if (_isCreate || _directionToSurroundTile != 0)
                            _surroundRoadArray[2] = 1;
                        if (_isRecursive)
                            ReplaceTile(ref _newObjList, ref _deleteObjList, m_obj, TileCorrection(ref _newObjList, ref _deleteObjList, _isCreate, m_obj.m_spriteName, m_obj.transform.position, false, 2, _selfObj));
                    }
                }

                // Left
                m_currentPosition = _position;
                m_currentPosition.z += 0.5f;
                m_currentPosition.x--;
                if (_directionToSurroundTile == 1 || ((m_obj = MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(m_currentPosition, _typeName + m_spriteNameArray[2])) != null && m_obj.m_spriteName.Contains("Wall_" + m_spriteNameArray[2]) && _selfObj != m_obj))
                {
                    if (_isCreate || _directionToSurroundTile != 1)
                        _surroundRoadArray[3] = 1;
                    if (_isRecursive)
                        ReplaceTile(ref _newObjList, ref _deleteObjList, m_obj, TileCorrection(ref _newObjList, ref _deleteObjList, _isCreate, m_obj.m_spriteName, m_obj.transform.position, false, 3, _selfObj));
                }

                // Bits pack as decimal digits top, right, bottom, left; e.g. walls above and below
                // give 1010, which for material M yields M + "Whole_Wall_" + M + "_Vertical".
                // Every mask with the top bit set uses a "Whole" prefix, the rest "Half", except
                // 10, which uses "Quarter".
                var _neighbourMask = _surroundRoadArray[0] * 1000 + _surroundRoadArray[1] * 100 + _surroundRoadArray[2] * 10 + _surroundRoadArray[3];
                switch (_neighbourMask)
                {
                    case 0:
                        _currentSpriteName = m_spriteNameArray[2] + "Half_" + m_spriteNameArray[1] + "_" + m_spriteNameArray[2] + "_Single";
                        break;
                    case 1:
                        _currentSpriteName = m_spriteNameArray[2] + "Half_" + m_spriteNameArray[1] + "_" + m_spriteNameArray[2] + "_Horizontal_Right";
                        break;
                    case 10:
                        _currentSpriteName = m_spriteNameArray[2] + "Quarter_" + m_spriteNameArray[1] + "_" + m_spriteNameArray[2] + "_Vertical_Top";
                        break;
                    case 100:
                        _currentSpriteName = m_spriteNameArray[2] + "Half_" + m_spriteNameArray[1] + "_" + m_spriteNameArray[2] + "_Horizontal_Left";
                        break;
                    case 1000:
                        _currentSpriteName = m_spriteNameArray[2] + "Whole_" + m_spriteNameArray[1] + "_" + m_spriteNameArray[2] + "_Vertical_Bottom";
                        break;
                    case 11:
                        _currentSpriteName = m_spriteNameArray[2] + "Half_" + m_spriteNameArray[1] + "_" + m_spriteNameArray[2] + "_Corner_NE";
                        break;
                    case 101:
                        _currentSpriteName = m_spriteNameArray[2] + "Half_" + m_spriteNameArray[1] + "_" + m_spriteNameArray[2] + "_Horizontal";
                        break;
                    case 1001:
                        _currentSpriteName = m_spriteNameArray[2] + "Whole_" + m_spriteNameArray[1] + "_" + m_spriteNameArray[2] + "_Corner_SE";
                        break;
                    case 110:
                        _currentSpriteName = m_spriteNameArray[2] + "Half_" + m_spriteNameArray[1] + "_" + m_spriteNameArray[2] + "_Corner_NW";
                        break;
                    case 1010:
                        _currentSpriteName = m_spriteNameArray[2] + "Whole_" + m_spriteNameArray[1] + "_" + m_spriteNameArray[2] + "_Vertical";
                        break;
                    case 1100:
                        _currentSpriteName = m_spriteNameArray[2] + "Whole_" + m_spriteNameArray[1] + "_" + m_spriteNameArray[2] + "_Corner_SW";
                        break;
                    case 111:
                        _currentSpriteName = m_spriteNameArray[2] + "Half_" + m_spriteNameArray[1] + "_" + m_spriteNameArray[2] + "_T_N";
                        break;
                    case 1011:
                        _currentSpriteName = m_spriteNameArray[2] + "Whole_" + m_spriteNameArray[1] + "_" + m_spriteNameArray[2] + "_T_E";
                        break;
                    case 1101:
                        _currentSpriteName = m_spriteNameArray[2] + "Whole_" + m_spriteNameArray[1] + "_" + m_spriteNameArray[2] + "_T_S";
                        break;
                    case 1110:
                        _currentSpriteName = m_spriteNameArray[2] + "Whole_" + m_spriteNameArray[1] + "_" + m_spriteNameArray[2] + "_T_W";
                        break;
                    case 1111:
                        _currentSpriteName = m_spriteNameArray[2] + "Whole_" + m_spriteNameArray[1] + "_" + m_spriteNameArray[2] + "_X";
                        break;
                    default:
                        // All sixteen combinations of 0/1 bits have a case, so this branch is
                        // reached only if the array held some other value.
                        Debug.LogError("Cant find surround array!!!");
                        break;
                }
            }
            // Non-wall names and doors come back unchanged, as does the input name when the
            // default case logs.
            return _currentSpriteName;
        }
    }
}
