using System;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map {
    /// <summary>
    /// 地图生成器基类
    /// Base of the per-scene map generators. MapGenerateManager finds it on the generator object
    /// of the chosen scene type and calls GenerateMapLayout, which runs the steps in the order the
    /// scene generator wants. The helpers below are shared by every generator and work only on the
    /// model passed to them.
    /// Cells are the model's grid cells (x, y); the world position of cell (x, y) is (x, 0, y).
    /// </summary>
    public abstract class MapGeneratorBase : MonoBehaviour {
        /// <summary>
        /// 地图生成管理器
        /// </summary>
        protected MapGenerateManager m_mapGenerateManager;

        /// <summary>
        /// 地图宽度、高度
        /// </summary>
        protected int m_mapWidth;
        protected int m_mapHeight;

        /// <summary>
        /// 地图中心
        /// </summary>
        protected Vector2 m_mapCenter;

        /// <summary>
        /// Attempts for one NPC position before it is given up.
        /// </summary>
        private const int c_npcTimeLimit = 100;

        /// <summary>
        /// Members of an NPC group stand at most this many cells from the first member on each
        /// axis.
        /// </summary>
        private const int c_npcGroupRadius = 2;

        /// <summary>
        /// Surround and NearLake NPCs stand at most this many cells from the building or the water.
        /// </summary>
        private const int c_npcNearDistance = 3;

        /// <summary>
        /// Ground an NPC or a decorator may stand on outside buildings.
        /// </summary>
        private static readonly SpriteType[] s_openGroundSpriteTypes = new SpriteType[] { SpriteType.Ground_Grass_Grass, SpriteType.Ground_Ground_Ground_Earth };

        #region 生成步骤
        public abstract void Init();

        public abstract void GenerateMapLayout();

        public abstract void GenerateIslandGround();

        public abstract void GenerateBuilding();

        /// <summary>
        /// The base lays no terrain of its own: each scene generator lays its terrain pieces with
        /// GenerateTerrain_RectangularExtension after calling this.
        /// </summary>
        public virtual void GenerateTerrain() {
        }

        public abstract void GenerateRoad();

        public abstract void GenerateBoundary();

        public abstract void GenerateRandomStaticItem();

        public abstract void CheckTaskTarget();
        #endregion

        #region 生成NPC
        /// <summary>
        /// 生成NPC
        /// Every NPCConfig of _config.CustomNPC is tried GenerateNum times. Each try happens with a
        /// chance of Probability percent (Random.Range(0, 100) &lt; Probability) and places one NPC,
        /// or, when IsGroup is set, a group of Random.Range(MinNumPerGroup, MaxNumPerGroup + 1)
        /// NPCs. Each NPC's type is drawn from the config's NPCType array and turned into its
        /// sprite with NPCConfig.s_npcTypeDictionary (a type missing there is logged and skipped).
        /// Where it stands follows LocalType:
        /// Random: anywhere in the map, 10% away from each edge.
        /// Surround: within c_npcNearDistance cells of one randomly chosen building of the model.
        /// NearLake: within c_npcNearDistance cells of a random lake water cell.
        /// InsideHouse: inside one randomly chosen building, off its outer row and column, on a
        /// cell with background and no static or dynamic object within one cell.
        /// (Surround and InsideHouse fall back to Random when the model has no building, NearLake
        /// when it has no water.) Outside buildings the cell must pass CanContain on grass or
        /// earth (accept type 1), so occupied cells, water and house ground are refused. The
        /// members of a group after the first stand within c_npcGroupRadius cells of the first one
        /// (and, for InsideHouse, inside the same building). Each NPC gets up to c_npcTimeLimit
        /// positions and is dropped when none is free. A placed NPC becomes a MapDynamicObjectNode
        /// (group -1) at its cell in the dynamic layer, and its cell is marked occupied.
        /// </summary>
        public void GenerateNPC(MapGlobalModelBase _model, MapGenerateConfigBase _config) {
            if (_config == null || _config.CustomNPC == null) {
                return;
            }
            List<Vector2> _waterCellList = null;
            foreach (NPCConfig _npcConfig in _config.CustomNPC) {
                if (_npcConfig == null || _npcConfig.NPCType == null || _npcConfig.NPCType.Length == 0) {
                    continue;
                }
                LocationType _locationType = _npcConfig.LocalType;
                if (_locationType == LocationType.NearLake) {
                    if (_waterCellList == null) {
                        _waterCellList = GetCellsOfKind(_model, SpriteType.Water_Water_Water_Lake);
                    }
                    if (_waterCellList.Count == 0) {
                        _locationType = LocationType.Random;
                    }
                }
                if ((_locationType == LocationType.Surround || _locationType == LocationType.InsideHouse) && _model.m_buildingInfoList.Count == 0) {
                    _locationType = LocationType.Random;
                }

                for (int i = _npcConfig.GenerateNum; i > 0; i--) {
                    if (UnityEngine.Random.Range(0, 100) >= _npcConfig.Probability) {
                        continue;
                    }
                    int _num = 1;
                    if (_npcConfig.IsGroup) {
                        int _min = Mathf.Max(0, _npcConfig.MinNumPerGroup);
                        int _max = Mathf.Max(_min, _npcConfig.MaxNumPerGroup);
                        _num = UnityEngine.Random.Range(_min, _max + 1);
                    }
                    BuildingModel _building = null;
                    if (_locationType == LocationType.Surround || _locationType == LocationType.InsideHouse) {
                        _building = _model.m_buildingInfoList[UnityEngine.Random.Range(0, _model.m_buildingInfoList.Count)];
                    }

                    bool _hasLeader = false;
                    Vector2 _leaderPos = Vector2.zero;
                    for (int n = 0; n < _num; n++) {
                        string _typeName = _npcConfig.NPCType[UnityEngine.Random.Range(0, _npcConfig.NPCType.Length)].ToString();
                        SpriteType _spriteType;
                        if (!NPCConfig.s_npcTypeDictionary.TryGetValue(_typeName, out _spriteType)) {
                            Debug.LogError("Unknow NPC type " + _typeName);
                            continue;
                        }
                        for (int _timeLimit = c_npcTimeLimit; _timeLimit > 0; _timeLimit--) {
                            Vector2 _pos;
                            if (_hasLeader) {
                                _pos = new Vector2(_leaderPos.x + UnityEngine.Random.Range(-c_npcGroupRadius, c_npcGroupRadius + 1),
                                                   _leaderPos.y + UnityEngine.Random.Range(-c_npcGroupRadius, c_npcGroupRadius + 1));
                            } else {
                                _pos = GetNPCCandidatePosition(_model, _locationType, _building, _waterCellList);
                            }
                            if (!IsNPCPositionFree(_model, _locationType, _building, (int)_pos.x, (int)_pos.y)) {
                                continue;
                            }
                            _model.m_mapDynamicLayerInfo.Add_MapDynamicObjectNode(new MapDynamicObjectNode(_spriteType, _pos, -1));
                            _model.m_mapOccupyPosHashSet.Add(_pos);
                            if (_npcConfig.IsGroup && !_hasLeader) {
                                _hasLeader = true;
                                _leaderPos = _pos;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One random candidate cell for an NPC of the given location type (not yet tested).
        /// </summary>
        private Vector2 GetNPCCandidatePosition(MapGlobalModelBase _model, LocationType _locationType, BuildingModel _building, List<Vector2> _waterCellList) {
            switch (_locationType) {
                case LocationType.Surround:
                    return new Vector2(
                        UnityEngine.Random.Range((int)_building.m_minPos.x - c_npcNearDistance, (int)(_building.m_minPos.x + _building.m_size.x) + c_npcNearDistance),
                        UnityEngine.Random.Range((int)_building.m_minPos.y - c_npcNearDistance, (int)(_building.m_minPos.y + _building.m_size.y) + c_npcNearDistance));
                case LocationType.NearLake:
                    Vector2 _water = _waterCellList[UnityEngine.Random.Range(0, _waterCellList.Count)];
                    return new Vector2(_water.x + UnityEngine.Random.Range(-c_npcNearDistance, c_npcNearDistance + 1),
                                       _water.y + UnityEngine.Random.Range(-c_npcNearDistance, c_npcNearDistance + 1));
                case LocationType.InsideHouse:
                    return new Vector2(
                        UnityEngine.Random.Range((int)_building.m_minPos.x + 1, (int)(_building.m_minPos.x + _building.m_size.x) - 1),
                        UnityEngine.Random.Range((int)_building.m_minPos.y + 1, (int)(_building.m_minPos.y + _building.m_size.y) - 1));
                default:
                    return new Vector2(Mathf.FloorToInt(UnityEngine.Random.Range(_model.m_mapWidth * 0.1f, _model.m_mapWidth * 0.9f)),
                                       Mathf.FloorToInt(UnityEngine.Random.Range(_model.m_mapHeight * 0.1f, _model.m_mapHeight * 0.9f)));
            }
        }

        /// <summary>
        /// Whether an NPC may stand on cell (_x, _y).
        /// </summary>
        private bool IsNPCPositionFree(MapGlobalModelBase _model, LocationType _locationType, BuildingModel _building, int _x, int _y) {
            if (_locationType != LocationType.InsideHouse) {
                return _model.CanContain(_x, _y, 1, 1, s_openGroundSpriteTypes, 1);
            }
            // 房间内部：建筑的外圈是墙，不放
            if (_x < (int)_building.m_minPos.x + 1 || _x >= (int)(_building.m_minPos.x + _building.m_size.x) - 1 ||
                _y < (int)_building.m_minPos.y + 1 || _y >= (int)(_building.m_minPos.y + _building.m_size.y) - 1) {
                return false;
            }
            if (_model.GetMapBackgroundLayerSpriteTypesByPosition(_x, _y) == null) {
                return false;
            }
            foreach (MapStaticObjectNode _node in _model.m_mapStaticLayerInfo.m_mapStaticObjectList) {
                if (Mathf.Abs(_node.m_position.x - _x) < 1 && Mathf.Abs(_node.m_position.y - _y) < 1) {
                    return false;
                }
            }
            foreach (MapDynamicObjectNode _node in _model.m_mapDynamicLayerInfo.m_mapDynamicObjectList) {
                if (Mathf.Abs(_node.m_position.x - _x) < 1 && Mathf.Abs(_node.m_position.y - _y) < 1) {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region 边缘调整
        /// <summary>
        /// 调整边界
        /// Settles the edge sprites of the ground. The cells looked at are those of
        /// m_mapBackgroundEdgeDetectHashSet, for grass (Ground_Grass_Grass), and those of
        /// m_mapBackgroundEdgeInfoList, for the sprite kind each entry names (the lake water, or
        /// the grass around an earth patch). A cell that holds that kind (its base sprite or any
        /// "kind_..." variant) gets the kind's edge sprite that fits its eight neighbours; a
        /// neighbour counts as the same kind when it holds that kind too (cells off the map or
        /// empty do not). The project holds no table for this: RandomSearchTable uses the numbered
        /// sprites (Ground_Grass_Grass_1.._9, Ground_Ground_Ground_Earth_1.._11) as random looks of
        /// the plain ground, and SpriteType names one edge set of 47 pieces for grass (and the same
        /// naming for Edge_ and Road_), of which the lake has 12. The names read as follows, north
        /// being +y: a side letter (N, E, S, W) is a side whose neighbour is not the same kind; a
        /// diagonal (NE, NW, SE, SW) is an inner corner: both sides next to it are the same kind
        /// but the diagonal neighbour is not; "I" with a diagonal (INE...) is an outer corner, both
        /// of its sides open; E_W and S_N have two opposite sides open; IE, IW, IS, IN are the tips
        /// with three sides open (IE: only the west neighbour is the same kind); I is open on all
        /// four sides. Inner corners follow the side part in the order SE, SW, NE, NW, e.g.
        /// Ground_Grass_Grass_E_SW_NW, Ground_Grass_Grass_INE_SW, Ground_Grass_Grass_SE_SW_NE_NW.
        /// When the kind has no sprite of that name (the lake lacks the combined ones), the inner
        /// corners are dropped, and when there is still none, the kind's "_Edge" sprite is used;
        /// a kind without that either is left unchanged. Earth gets no edges: no step records it,
        /// it lies under the grass everywhere. A cell with no open side and no inner corner keeps its sprite. The
        /// sprite is replaced in place in the cell's node (same tile set, so the same order).
        /// </summary>
        public void ModifyMapEdge(MapGlobalModelBase _model) {
            foreach (Vector2 _pos in _model.m_mapBackgroundEdgeDetectHashSet) {
                ModifyEdgeCell(_model, (int)_pos.x, (int)_pos.y, SpriteType.Ground_Grass_Grass);
            }
            foreach (MapBackgroundEdgeNode _edgeNode in _model.m_mapBackgroundEdgeInfoList) {
                ModifyEdgeCell(_model, (int)_edgeNode.m_position.x, (int)_edgeNode.m_position.y, _edgeNode.m_spriteType);
            }
        }

        private void ModifyEdgeCell(MapGlobalModelBase _model, int _x, int _y, SpriteType _kind) {
            string _kindName = _kind.ToString();
            MapBackgroundObjectNode _node = GetNodeOfKind(_model, _x, _y, _kindName);
            if (_node == null) {
                return;
            }
            SpriteType _edgeType;
            if (GetEdgeSpriteType(_kindName,
                    GetNodeOfKind(_model, _x, _y + 1, _kindName) != null,
                    GetNodeOfKind(_model, _x + 1, _y, _kindName) != null,
                    GetNodeOfKind(_model, _x, _y - 1, _kindName) != null,
                    GetNodeOfKind(_model, _x - 1, _y, _kindName) != null,
                    GetNodeOfKind(_model, _x + 1, _y + 1, _kindName) != null,
                    GetNodeOfKind(_model, _x - 1, _y + 1, _kindName) != null,
                    GetNodeOfKind(_model, _x + 1, _y - 1, _kindName) != null,
                    GetNodeOfKind(_model, _x - 1, _y - 1, _kindName) != null,
                    out _edgeType)) {
                _node.m_cellType = _edgeType;
            }
        }

        /// <summary>
        /// The edge sprite of a kind for the given neighbours (true = the neighbour is the same
        /// kind); false when the cell is no edge or the kind has no fitting sprite.
        /// </summary>
        private static bool GetEdgeSpriteType(string _kindName, bool _n, bool _e, bool _s, bool _w, bool _ne, bool _nw, bool _se, bool _sw, out SpriteType _edgeType) {
            _edgeType = SpriteType.NULL;
            List<string> _corners = new List<string>();
            if (_s && _e && !_se) {
                _corners.Add("SE");
            }
            if (_s && _w && !_sw) {
                _corners.Add("SW");
            }
            if (_n && _e && !_ne) {
                _corners.Add("NE");
            }
            if (_n && _w && !_nw) {
                _corners.Add("NW");
            }

            string _side = null;
            switch ((_n ? 0 : 1) + (_e ? 0 : 1) + (_s ? 0 : 1) + (_w ? 0 : 1)) {
                case 0:
                    break;
                case 1:
                    _side = !_n ? "N" : !_e ? "E" : !_s ? "S" : "W";
                    break;
                case 2:
                    if (!_e && !_w) {
                        _side = "E_W";
                    } else if (!_n && !_s) {
                        _side = "S_N";
                    } else {
                        _side = "I" + (!_n ? "N" : "S") + (!_e ? "E" : "W");
                    }
                    break;
                case 3:
                    _side = _w ? "IE" : _e ? "IW" : _n ? "IS" : "IN";
                    break;
                default:
                    _side = "I";
                    break;
            }
            if (_side == null && _corners.Count == 0) {
                return false;
            }

            string _cornerPart = string.Join("_", _corners);
            string _fullName = _side == null ? _cornerPart : (_corners.Count > 0 ? _side + "_" + _cornerPart : _side);
            if (TryGetSpriteType(_kindName + "_" + _fullName, out _edgeType)) {
                return true;
            }
            if (_side != null && TryGetSpriteType(_kindName + "_" + _side, out _edgeType)) {
                return true;
            }
            return TryGetSpriteType(_kindName + "_Edge", out _edgeType);
        }

        private static bool TryGetSpriteType(string _name, out SpriteType _spriteType) {
            if (Enum.IsDefined(typeof(SpriteType), _name)) {
                _spriteType = (SpriteType)Enum.Parse(typeof(SpriteType), _name);
                return true;
            }
            _spriteType = SpriteType.NULL;
            return false;
        }

        /// <summary>
        /// The first node of cell (_x, _y) whose sprite is the kind or one of its "kind_..."
        /// variants; null off the map or when there is none.
        /// </summary>
        private static MapBackgroundObjectNode GetNodeOfKind(MapGlobalModelBase _model, int _x, int _y, string _kindName) {
            if (_x < 0 || _y < 0 || _x >= _model.m_mapWidth || _y >= _model.m_mapHeight) {
                return null;
            }
            for (MapBackgroundObjectNode _node = _model.m_mapBackgroundLayerInfo.m_mapBackgroundObjectNodesArray[_x, _y]; _node != null; _node = _node.m_next) {
                string _name = _node.m_cellType.ToString();
                if (_name == _kindName || _name.StartsWith(_kindName + "_")) {
                    return _node;
                }
            }
            return null;
        }

        private static List<Vector2> GetCellsOfKind(MapGlobalModelBase _model, SpriteType _kind) {
            List<Vector2> _cellList = new List<Vector2>();
            string _kindName = _kind.ToString();
            for (int x = 0; x < _model.m_mapWidth; x++) {
                for (int y = 0; y < _model.m_mapHeight; y++) {
                    if (GetNodeOfKind(_model, x, y, _kindName) != null) {
                        _cellList.Add(new Vector2(x, y));
                    }
                }
            }
            return _cellList;
        }
        #endregion

        #region 地形
        /// <summary>
        /// 生成矩形扩展地形
        /// Lays one terrain piece: the core rectangle of _realSize cells with its lower-left cell
        /// at _pos, extended irregularly on each of its four sides towards _rectSize (the core
        /// centred in it, so up to (_rectSize - _realSize) / 2 cells beyond each side), in the
        /// manner of the island step: each side is walked in strips of Random.Range(w, 2w) cells
        /// (w = max(2, L/4), L the side's length; the last strip is cut at the side's end), and
        /// each strip reaches out as deep as a depth that starts at Random.Range(0, max + 1) and
        /// drifts by Random.Range(-1, 2) per strip, kept within 0..max (max the side's share of
        /// the extension). The corners beyond the core are not filled. A cell is taken
        /// only when CanContain(x, y, 1, 1, _detect, 1) passes (in the map, not occupied, every
        /// sprite in it one of _detect). _isIsland: the feature is an island inside the ground
        /// (the lake): its sprite is added on top of each taken cell, and the taken cells with a
        /// neighbour (of eight) outside the piece go into m_mapBackgroundEdgeInfoList as edges of
        /// the feature. Otherwise the piece is a hole in the feature (an earth patch in the
        /// grass): the feature sprite is removed from each taken cell, and the cells of the map
        /// around the piece go into m_mapBackgroundEdgeInfoList as edges of the feature. The
        /// config is not read: the caller has already turned it into the two sizes.
        /// </summary>
        public void GenerateTerrain_RectangularExtension(MapGlobalModelBase _model, Vector2 _pos, Vector2 _realSize, Vector2 _rectSize, TerrianConfig _config,
                                                         SpriteType _feature, SpriteType[] _detect, bool _isIsland) {
            int _x0 = (int)_pos.x;
            int _y0 = (int)_pos.y;
            int _width = (int)_realSize.x;
            int _height = (int)_realSize.y;
            int _extendX = Mathf.Max(0, ((int)_rectSize.x - _width) / 2);
            int _extendY = Mathf.Max(0, ((int)_rectSize.y - _height) / 2);
            HashSet<Vector2> _terrainCells = new HashSet<Vector2>();

            //中央的方块
            for (int x = _x0; x < _x0 + _width; x++) {
                for (int y = _y0; y < _y0 + _height; y++) {
                    LayTerrainCell(_model, _terrainCells, x, y, _feature, _detect, _isIsland);
                }
            }

            //四个方向的扩展
            ExtendTerrainSide(_model, _terrainCells, _x0, _y0 + _height, 1, 0, 0, 1, _width, _extendY, _feature, _detect, _isIsland);
            ExtendTerrainSide(_model, _terrainCells, _x0 + _width, _y0, 0, 1, 1, 0, _height, _extendX, _feature, _detect, _isIsland);
            ExtendTerrainSide(_model, _terrainCells, _x0, _y0 - 1, 1, 0, 0, -1, _width, _extendY, _feature, _detect, _isIsland);
            ExtendTerrainSide(_model, _terrainCells, _x0 - 1, _y0, 0, 1, -1, 0, _height, _extendX, _feature, _detect, _isIsland);

            //记录边缘
            HashSet<Vector2> _edgeCells = new HashSet<Vector2>();
            foreach (Vector2 _cell in _terrainCells) {
                for (int dx = -1; dx <= 1; dx++) {
                    for (int dy = -1; dy <= 1; dy++) {
                        Vector2 _neighbour = new Vector2(_cell.x + dx, _cell.y + dy);
                        if ((dx == 0 && dy == 0) || _terrainCells.Contains(_neighbour)) {
                            continue;
                        }
                        if (_isIsland) {
                            _edgeCells.Add(_cell);
                        } else if (_neighbour.x >= 0 && _neighbour.y >= 0 && _neighbour.x < _model.m_mapWidth && _neighbour.y < _model.m_mapHeight) {
                            _edgeCells.Add(_neighbour);
                        }
                    }
                }
            }
            foreach (Vector2 _cell in _edgeCells) {
                _model.m_mapBackgroundEdgeInfoList.Add(new MapBackgroundEdgeNode(_feature, _cell));
            }
        }

        /// <summary>
        /// Walks one side of the core: cell i of the side is (_startX, _startY) + i * along, and
        /// depth d goes d * outward from it.
        /// </summary>
        private void ExtendTerrainSide(MapGlobalModelBase _model, HashSet<Vector2> _terrainCells, int _startX, int _startY, int _alongX, int _alongY,
                                       int _outX, int _outY, int _length, int _maxDepth, SpriteType _feature, SpriteType[] _detect, bool _isIsland) {
            if (_length <= 0 || _maxDepth <= 0) {
                return;
            }
            // 和岛屿一样，每段的宽度在 [w, 2w) 之间
            int _stripMin = Mathf.Max(2, _length / 4);
            int _stripMax = _stripMin * 2;
            int _depth = UnityEngine.Random.Range(0, _maxDepth + 1);
            int i = 0;
            while (i < _length) {
                int _stripEnd = Mathf.Min(i + UnityEngine.Random.Range(_stripMin, _stripMax), _length);
                _depth = Mathf.Clamp(_depth + UnityEngine.Random.Range(-1, 2), 0, _maxDepth);
                for (; i < _stripEnd; i++) {
                    for (int d = 0; d < _depth; d++) {
                        LayTerrainCell(_model, _terrainCells, _startX + _alongX * i + _outX * d, _startY + _alongY * i + _outY * d, _feature, _detect, _isIsland);
                    }
                }
            }
        }

        private void LayTerrainCell(MapGlobalModelBase _model, HashSet<Vector2> _terrainCells, int _x, int _y, SpriteType _feature, SpriteType[] _detect, bool _isIsland) {
            Vector2 _cell = new Vector2(_x, _y);
            if (_terrainCells.Contains(_cell) || !_model.CanContain(_x, _y, 1, 1, _detect, 1)) {
                return;
            }
            if (_isIsland) {
                _model.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(_feature), _x, _y);
            } else {
                _model.m_mapBackgroundLayerInfo.Remove_MapBackgroundObjectNode(_feature, _x, _y);
            }
            _terrainCells.Add(_cell);
        }
        #endregion

        #region 静态装饰物
        /// <summary>
        /// 生成静态装饰物
        /// Places one static decorator of _type whose footprint is the _size block of cells with
        /// its lower-left cell at _center (floored), if CanContain passes there with accept type 1
        /// (every cell in the map, not occupied, every sprite in it one of _detect). The node is a
        /// MapStaticObjectNode at _bottomLeft (the sprite position the caller computed; for the
        /// random box, the middle of the 2×2 block) with the order
        /// FloorToInt((mapHeight - _bottomLeft.y) * 5) and group -1, and the footprint cells are
        /// marked occupied so later decorators and trees keep off them. Returns whether it placed
        /// one.
        /// </summary>
        public bool GenerateStaticDecorator(MapGlobalModelBase _model, SpriteType _type, Vector2 _center, Vector2 _size, SpriteType[] _detect, Vector2 _bottomLeft) {
            int _x = Mathf.FloorToInt(_center.x);
            int _y = Mathf.FloorToInt(_center.y);
            int _width = Mathf.Max(1, Mathf.CeilToInt(_size.x));
            int _height = Mathf.Max(1, Mathf.CeilToInt(_size.y));
            if (!_model.CanContain(_x, _y, _width, _height, _detect, 1)) {
                return false;
            }
            _model.m_mapStaticLayerInfo.Add_MapStaticObjectNode(
                new MapStaticObjectNode(_type, _bottomLeft, Mathf.FloorToInt((_model.m_mapHeight - _bottomLeft.y) * 5), -1));
            for (int x = _x; x < _x + _width; x++) {
                for (int y = _y; y < _y + _height; y++) {
                    _model.m_mapOccupyPosHashSet.Add(new Vector2(x, y));
                }
            }
            return true;
        }
        #endregion
    }
}
