/*
 * Holds the grid and list data used while a map is being generated, and answers placement queries
 * against that data. Init builds a width-by-height grid in which each cell heads a linked list of
 * background nodes. It also creates the static, dynamic and record lists and the building,
 * occupied-cell and edge collections. FinishGenerate drops or clears all of these, so Init must
 * run before any query and again after each FinishGenerate. Background nodes take their draw order
 * from the MapGenerateManager singleton when they are built, and Add_MapBackgroundObjectNode keeps
 * each cell's list sorted by that order. CanContain reads both the grid and the occupied-cell set
 * to decide whether a rectangle suits a placement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    /// <summary>
    /// Map数据生成时各个层次的数据结构存放
    /// </summary>
    public class MapGlobalModelBase : MonoSingleton<MapGlobalModelBase>
    {
        [HideInInspector]
        public bool isBuild = false;//判断地图是否正在生成中
        /// <summary>
        /// Set by Init. GetMapBackgroundLayerSpriteTypesByPosition and CanContain check coordinates
        /// against these values, not against the grid's own size, so the two must match the grid
        /// Init allocates.
        /// </summary>
        [HideInInspector]
        public int m_mapWidth;//地图宽度
        [HideInInspector]
        public int m_mapHeight;//地图长度
        /// <summary>
        /// Replaced with a fresh empty grid on every Init and set to null by FinishGenerate; the
        /// access methods below read its grid directly, so they need it set.
        /// </summary>
        [HideInInspector]
        public MapBackgroundLayerInfo m_mapBackgroundLayerInfo;//地图背景信息层
        [HideInInspector]
        public MapStaticLayerInfo m_mapStaticLayerInfo;//地图静态信息层
        [HideInInspector]
        public MapDynamicLayerInfo m_mapDynamicLayerInfo;//地图动态信息层
        [HideInInspector]
        public MapRecordInfo m_mapRecordInfo;//地图信息记录层
        [HideInInspector]
        public HashSet<Vector2> m_mapBackgroundEdgeDetectHashSet;//地图边缘信息集合
        [HideInInspector]
        public List<MapBackgroundEdgeNode> m_mapBackgroundEdgeInfoList;//进行边缘检测的判断集合
        [HideInInspector]
        public List<BuildingModel> m_buildingInfoList;//记录建筑物布局信息的
        /// <summary>
        /// 动态计算当前已占格子的位置
        /// 这个变量暂时是为了不修改马路的数据结构而加上去的
        /// </summary>
        [HideInInspector]
        public HashSet<Vector2> m_mapOccupyPosHashSet;
        /// <summary>
        /// 地图全局，初始化。
        /// </summary>
        public void Init(int _width, int _height)
        {
            // A second Init discards everything from an earlier run, because each field below is
            // given a new object rather than cleared.
            m_mapWidth=_width;
            m_mapHeight=_height;
            // Every cell starts null, meaning no background at that position.
            m_mapBackgroundLayerInfo = new MapBackgroundLayerInfo(_width, _height);
            m_mapStaticLayerInfo = new MapStaticLayerInfo();
            // Each layer's list exists only after that layer's own Init, so the Init call has to
            // follow the constructor before any Add or Remove on the layer.
            m_mapStaticLayerInfo.Init();
            m_mapDynamicLayerInfo = new MapDynamicLayerInfo();
            m_mapDynamicLayerInfo.Init();
            m_mapRecordInfo = new MapRecordInfo();
            m_mapRecordInfo.Init();
            // Recreating these collections, rather than clearing them, means a new run starts from
            // empty sets even if FinishGenerate was never called.
            m_buildingInfoList = new List<BuildingModel>();
            m_mapOccupyPosHashSet = new HashSet<Vector2>();

            m_mapBackgroundEdgeDetectHashSet = new HashSet<Vector2>();
            m_mapBackgroundEdgeInfoList = new List<MapBackgroundEdgeNode>();
        }

        /// <summary>
        /// 生成地图结束，并且释放相关存储内存
        /// </summary>
        public void FinishGenerate()
        {
            //背景层
            m_mapBackgroundLayerInfo.m_mapBackgroundObjectNodesArray = null;
            // Requires an earlier Init, because the layer fields are dereferenced here before this
            // method sets them to null. The layer lists are emptied before their owners are
            // dropped, so any other holder of those list objects also sees them empty.
            m_mapBackgroundLayerInfo = null;
            //静态层
            m_mapStaticLayerInfo.m_mapStaticObjectList.Clear();
            m_mapStaticLayerInfo = null;
            //动态层
            m_mapDynamicLayerInfo.m_mapDynamicObjectList.Clear();
            m_mapDynamicLayerInfo = null;
            //记录层
            m_mapRecordInfo.m_mapRecordList.Clear();
            m_mapRecordInfo = null;

            // The building, occupied-cell and edge collections are cleared but kept, unlike the
            // layers, so reading them after this call gives empty collections instead of null.
            m_buildingInfoList.Clear();
            m_mapOccupyPosHashSet.Clear();
            m_mapBackgroundEdgeDetectHashSet.Clear();
            m_mapBackgroundEdgeInfoList.Clear();
        }
        #region 地图信息层的访问函数
        /// <summary>
        /// 查询指定位置中背景层次的精灵类型信息
        /// </summary>
        /// <returns></returns>
        public List<SpriteType> GetMapBackgroundLayerSpriteTypesByPosition(int _x, int _y)
        {
            // Out-of-range coordinates and empty cells both yield null, so a non-null result
            // always holds at least one type.
            if (_x < 0 || _y < 0 || _x >= m_mapWidth || _y >= m_mapHeight)
            {
                return null;
            }
            if (m_mapBackgroundLayerInfo.m_mapBackgroundObjectNodesArray[_x, _y] == null)
            {
                return null;
            }
            List<SpriteType> specifySprTypeList = new List<SpriteType>();
            // Types are returned in list order, which Add_MapBackgroundObjectNode keeps from the
            // highest m_orderInLayer to the lowest. The result is a new list, so changing it
            // leaves the grid untouched.
            for (MapBackgroundObjectNode node = m_mapBackgroundLayerInfo.m_mapBackgroundObjectNodesArray[_x, _y]; node != null; node = node.m_next)
            {
                specifySprTypeList.Add(node.m_cellType);
            }
            return specifySprTypeList;
        }


        /// <summary>
        /// 判断输入精灵信息列表，是否在所指定的区域内能够全都允许特定类型障碍物的检测！
        /// </summary>
        /// <param name="_x"></param>
        /// <param name="_y"></param>
        /// <param name="_width"></param>
        /// <param name="_height"></param>
        /// <param name="_detectCellTypeArray"></param>
        /// <param name="_acceptType"></param>
        /// <param name="_increment"></param>
        /// <returns></returns>
        public bool CanContain(int _x, int _y, int _width, int _height, SpriteType[] _detectCellTypeArray, int _acceptType, int _increment = 1)
        {
            // The far edges are tested with >=, so a region is accepted only if it ends before the
            // last column and row. On a 10-wide map, _x 2 with _width 8 is rejected while _width 7
            // passes. A zero width or height skips every loop below and returns true once this
            // check passes.
            if (_x < 0 || _y < 0 || (_x + _width) >= m_mapWidth || (_y + _height) >= m_mapHeight)
            {
                return false;
            }
            // Mode 1: every node in each sampled cell must have a type listed in
            // _detectCellTypeArray. A cell with no nodes, or with any other type, rejects the
            // whole region.
            if (_acceptType == 1)//1.表示全部必须能被检测包容
            {
                bool isContain;
                MapBackgroundObjectNode tmpBackgroundPositionNode;
                // Cells are sampled every _increment steps, and _increment must be at least 1 for
                // the loops to advance. The adjustment at the end of each pass makes the next step
                // land on the last row or column, so the edges are always tested. With _x 0,
                // _width 10 and _increment 4, columns 0, 4, 8 and 9 are checked.
                for (int i = _x; i < (_x + _width); i += _increment)
                {
                    for (int j = _y; j < (_y + _height); j += _increment)
                    {
                        if (m_mapOccupyPosHashSet.Contains(new Vector2(i, j)))//先检测当前建筑物是否动态写入过，能不重叠确信！
                        {
                            return false;
                        }
                        // An empty cell fails in every mode, including mode 3, so only cells that
                        // hold some background can be accepted.
                        tmpBackgroundPositionNode = m_mapBackgroundLayerInfo.m_mapBackgroundObjectNodesArray[i, j];
                        if (tmpBackgroundPositionNode == null)
                        {
                            return false;
                        }
                        else
                        {
                            // Walks the whole list. Each node must match one detect type, and the
                            // first node that matches none rejects the region.
                            while (tmpBackgroundPositionNode != null)
                            {
                                isContain = false;
                                foreach (var detectCellType in _detectCellTypeArray)
                                {
                                    if (detectCellType == tmpBackgroundPositionNode.m_cellType)
                                    {
                                        isContain = true;
                                        break;
                                    }
                                }
                                if (isContain)
                                {
                                    tmpBackgroundPositionNode = tmpBackgroundPositionNode.m_next;
                                }
                                else
                                {
                                    return false;
                                }
                            }


                        }
                        // With _y 0, _height 10, _increment 4 and j at 8, j becomes 5 here and the
                        // loop's j += 4 then visits 9, the last row. Once j is the last row this
                        // condition is false and the loop ends.
                        if (_increment != 1 && j != (_y + _height - 1) && j + _increment >= (_y + _height))
                        {
                            j = _y + _height - _increment - 1;
                        }
                    }
                    // Same end adjustment for columns; it runs after each full column of rows.
                    if (_increment != 1 && i != (_x + _width - 1) && i + _increment >= (_x + _width))
                    {
                        i = _x + _width - _increment - 1;
                    }
                }
            }
            else if (_acceptType == 2)//表示只需要在区域内每个小格子都存在一个或者多个检测类型，那么就认为可以包容！
            {
                // Mode 2: a cell passes as soon as any one of its nodes matches a detect type, and
                // other types in the same cell are allowed.
                bool hasDetectType;
                MapBackgroundObjectNode tmpBackgroundPositionNode;
                for (int i = _x; i < (_x + _width); i += _increment)
                {
                    for (int j = _y; j < (_y + _height); j += _increment)
                    {
                        if (m_mapOccupyPosHashSet.Contains(new Vector2(i, j)))//先检测当前建筑物是否动态写入过，能不重叠确信！
                        {
                            return false;
                        }
                        tmpBackgroundPositionNode = m_mapBackgroundLayerInfo.m_mapBackgroundObjectNodesArray[i, j];
                        if (tmpBackgroundPositionNode == null)
                        {
                            return false;
                        }
                        else
                        {
                            hasDetectType = false;
                            // The scan stops at the first matching node, so the list order affects
                            // only how far the walk goes, not the result.
                            while (tmpBackgroundPositionNode != null)
                            {
                                foreach (var detectCellType in _detectCellTypeArray)
                                {
                                    if (detectCellType == tmpBackgroundPositionNode.m_cellType)
                                    {
                                        hasDetectType = true;
                                        break;
                                    }
                                }
                                if (hasDetectType)
                                {
                                    break;
                                }
                                else
                                {
                                    tmpBackgroundPositionNode = tmpBackgroundPositionNode.m_next;
                                }
                            }
                            // A cell whose whole list was walked without a match rejects the
                            // region.
                            if (!hasDetectType)
                            {
                                return false;
                            }
                        }
                        if (_increment != 1 && j != (_y + _height - 1) && j + _increment >= (_y + _height))
                        {
                            j = _y + _height - _increment - 1;
                        }
                    }
                    if (_increment != 1 && i != (_x + _width - 1) && i + _increment >= (_x + _width))
                    {
                        i = _x + _width - _increment - 1;
                    }
                }
            }
            else if (_acceptType == 3)//表示只覆盖在空位上
            {
                // Mode 3: a cell passes only when none of its nodes matches a detect type, but it
                // still needs at least one node. An empty _detectCellTypeArray therefore accepts
                // every non-empty, unoccupied cell.
                MapBackgroundObjectNode tmpBackgroundPositionNode;
                for (int i = _x; i < (_x + _width); i += _increment)
                {
                    for (int j = _y; j < (_y + _height); j += _increment)
                    {
                        if (m_mapOccupyPosHashSet.Contains(new Vector2(i, j)))//先检测当前建筑物是否动态写入过，能不重叠确信！
                        {
                            return false;
                        }
                        tmpBackgroundPositionNode = m_mapBackgroundLayerInfo.m_mapBackgroundObjectNodesArray[i, j];
                        if (tmpBackgroundPositionNode == null)
                        {
                            return false;
                        }
                        else//限制这个位置不能是部分得建筑物
                        {
                            while (tmpBackgroundPositionNode != null)
                            {
                                foreach (var detectCellType in _detectCellTypeArray)
                                {
                                    if (detectCellType == tmpBackgroundPositionNode.m_cellType)
                                    {
                                        return false;
                                    }
                                }
                                tmpBackgroundPositionNode = tmpBackgroundPositionNode.m_next;
                            }
                        }
                        if (_increment != 1 && j != (_y + _height - 1) && j + _increment >= (_y + _height))
                        {
                            j = _y + _height - _increment - 1;
                        }
                    }
                    if (_increment != 1 && i != (_x + _width - 1) && i + _increment >= (_x + _width))
                    {
                        i = _x + _width - _increment - 1;
                    }
                }

            }
            else if (_acceptType == 10)
            {
                // Mode 10 adds a coverage test to mode 1. Every node must match a detect type, and
                // the set of types actually found in the cell must be as large as the array, so
                // each listed type has to appear in every sampled cell.
                bool isContain;
                HashSet<SpriteType> detectCellTypeHashSet = new HashSet<SpriteType>();

                MapBackgroundObjectNode tmpBackgroundPositionNode;
                for (int i = _x; i < (_x + _width); i += _increment)
                {
                    for (int j = _y; j < (_y + _height); j += _increment)
                    {
                        if (m_mapOccupyPosHashSet.Contains(new Vector2(i, j)))//先检测当前建筑物是否动态写入过，能不重叠确信！
                        {
                            return false;
                        }
                        // The set is reset for each cell, so coverage is judged cell by cell,
                        // never across the whole region.
                        detectCellTypeHashSet.Clear();
                        tmpBackgroundPositionNode = m_mapBackgroundLayerInfo.m_mapBackgroundObjectNodesArray[i, j];
                        if (tmpBackgroundPositionNode == null)
                        {
                            return false;
                        }
                        else
                        {
                            while (tmpBackgroundPositionNode != null)
                            {
                                isContain = false;
                                foreach (var detectCellType in _detectCellTypeArray)
                                {
                                    if (detectCellType == tmpBackgroundPositionNode.m_cellType)
                                    {
                                        isContain = true;
                                        detectCellTypeHashSet.Add(detectCellType);
                                        break;
                                    }
                                }
                                if (isContain)
                                {
                                    tmpBackgroundPositionNode = tmpBackgroundPositionNode.m_next;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }

                        // The count compares distinct matches with the array length, so a type
                        // listed twice in the array can never reach that length and the region is
                        // always rejected. Example: array {A, B} with cell list A, B, A gives the
                        // set {A, B}, count 2, and passes; the list A, A gives count 1 and fails.
                        if (detectCellTypeHashSet.Count != _detectCellTypeArray.Length)//必须全部都能检测到,且尽量少有别的地块！包含别的地块是最优的匹配！！
                        {
                            return false;
                        }

                        if (_increment != 1 && j != (_y + _height - 1) && j + _increment >= (_y + _height))
                        {
                            j = _y + _height - _increment - 1;
                        }
                    }
                    if (_increment != 1 && i != (_x + _width - 1) && i + _increment >= (_x + _width))
                    {
                        i = _x + _width - _increment - 1;
                    }
                }
            }
            else
            {
                // Any other mode only logs an error and then reaches the final return true, so an
                // unsupported value accepts the region once the bounds check has passed.
                Debug.LogError("Unknow acceptType");
            }
            return true;
        }
        /// <summary>
        /// 判断是否是一个空白区域的Transform，因为这样才能有空余
        /// </summary>
        /// <param name="_cellType"></param>
        /// <returns></returns>
        public bool IsTransformEmpty(SpriteType _cellType, SpriteType[] _emplyCellTypeArray)
        {
            // Linear membership test of _cellType in the array; an empty array returns false.
            foreach (var emptyCellType in _emplyCellTypeArray)
            {
                if (_cellType == emptyCellType)
                {
                    return true;
                }
            }
            return false;
        }


        #endregion

    }
    /// <summary>
    /// 地图有效基础数据层对象
    /// </summary>
    public class MapBackgroundObjectNode
    {
        /// <summary>
        /// 地砖纹理类型
        /// </summary>
        public SpriteType m_cellType;
        /// <summary>
        /// 相同格子上的显示优先级(优先级低者，进入链表后面)
        /// </summary>
        public int m_orderInLayer;
        /// <summary>
        /// 指向下一个优先级的节点
        /// </summary>
        public MapBackgroundObjectNode m_next;
        /// <summary>
        /// 初始化方法
        /// </summary>
        /// <param name="_spriteType"></param>
        public MapBackgroundObjectNode(SpriteType _spriteType)
        {
            m_cellType = _spriteType;
            // The draw order is looked up when the node is built, going from the sprite type's
            // name to its tile set and then to its layer info through the MapGenerateManager
            // singleton. That manager and its tile-set and layer managers must be ready before any
            // node is created.
            m_orderInLayer = MonoSingleton<MapGenerateManager>.Instance.m_layerManager.GetLayerInfo(
                MonoSingleton<MapGenerateManager>.Instance.m_tileSetManager.
                GetTileSetBySpriteName(_spriteType.ToString())).m_backGroundLayer_OrderInLayer;
            m_next = null;
        }
        /// <summary>
        /// 拷贝构造函数
        /// </summary>
        /// <param name="_mapBackgroundObjectNode"></param>
        public MapBackgroundObjectNode(MapBackgroundObjectNode _mapBackgroundObjectNode)
        {
            // Shallow copy: m_next is shared, so the copy continues into the same list tail.
            // Add_MapBackgroundObjectNode relies on this to split a node in place.
            m_cellType = _mapBackgroundObjectNode.m_cellType;
            m_orderInLayer = _mapBackgroundObjectNode.m_orderInLayer;
            m_next = _mapBackgroundObjectNode.m_next;
        }
    }
    /// <summary>
    /// 地图层数最小的一层，只用来放置相关地形信息，每一个位置根据瓦片级别的不同，分别挂载链表，低级（离路面近的）在靠前！
    /// </summary>
    public class MapBackgroundLayerInfo
    {
        /// <summary>
        /// 地图宽度
        /// </summary>
        public int m_width;
        /// <summary>
        /// 地图高度
        /// </summary>
        public int m_height;
        /// <summary>
        /// 上一次添加进入的节点信息
        /// </summary>
        public MapBackgroundObjectNode m_lastAddBackgroundObjectNode;
        /// <summary>
        /// 地图背景层信息,地图位置和节点链表需要一一对应
        /// </summary>
        public MapBackgroundObjectNode[,] m_mapBackgroundObjectNodesArray;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_width"></param>
        /// <param name="_height"></param>
        public MapBackgroundLayerInfo(int _width, int _height)
        {
            m_width = _width;
            m_height = _height;
            // Each cell holds only the head of its own list; null means the cell has no
            // background.
            m_mapBackgroundObjectNodesArray = new MapBackgroundObjectNode[_width, _height];
        }
        /// <summary>
        /// 根据优先级分别添加到链表指定的位置
        /// </summary>
        /// <param name="_mapBackgroundObjectNode"></param>
        /// <param name="_x"></param>
        /// <param name="_y"></param>
        public void Add_MapBackgroundObjectNode(MapBackgroundObjectNode _mapBackgroundObjectNode, int _x, int _y)
        {
            // Out-of-range positions are logged and ignored, so the node is not stored and
            // m_lastAddBackgroundObjectNode keeps its old value.
            if (_x < 0 || _y < 0 || _x >= m_width || _y >= m_height)
            {
                Debug.LogError("Oversize!!!  (" + _x + ", " + _y + ")");
                return;
            }
            // This is recorded even when the node is merged into an existing node below. In that
            // case this object is not itself linked into the grid; it is linked only when the cell
            // is empty or the node is appended at the tail.
            m_lastAddBackgroundObjectNode = _mapBackgroundObjectNode;
            if (m_mapBackgroundObjectNodesArray[_x, _y] == null)
            {
                m_mapBackgroundObjectNodesArray[_x, _y] = _mapBackgroundObjectNode;
            }
            else//优先级进入链表
            {
                // The list runs from the highest m_orderInLayer at the head to the lowest at the
                // tail. The walk stops at the first node whose order is not greater than the new
                // one.
                MapBackgroundObjectNode tempBackgroundObjectNode = m_mapBackgroundObjectNodesArray[_x, _y];

                while (true)
                {
                    // The new node's order is lower than this node's, so the walk moves on and
                    // appends the new node at the tail when the list ends.
                    if (_mapBackgroundObjectNode.m_orderInLayer < tempBackgroundObjectNode.m_orderInLayer)
                    {
                        if (tempBackgroundObjectNode.m_next == null)
                        {
                            tempBackgroundObjectNode.m_next = _mapBackgroundObjectNode;
                            break;
                        }
                        else
                        {
                            tempBackgroundObjectNode = tempBackgroundObjectNode.m_next;
                        }
                    }
                    else if (_mapBackgroundObjectNode.m_orderInLayer == tempBackgroundObjectNode.m_orderInLayer)
                    {
                        // Same order: the existing node takes the new type. Through this method,
                        // the orders along a list therefore stay strictly decreasing.
                        tempBackgroundObjectNode.m_cellType = _mapBackgroundObjectNode.m_cellType;
                        break;

                    }
                    else
                    {
                        // Higher order: the current node's contents move into a copy placed after
                        // it, and the current node is overwritten with the new values, so the head
                        // object stored in the array never changes. Example: for list 5, 2 and a
                        // new node of order 3, the walk moves on at 5; at 2 the copy keeps order
                        // 2, the node becomes 3, and the list reads 5, 3, 2.
                        MapBackgroundObjectNode tmpObjectNode = new MapBackgroundObjectNode(tempBackgroundObjectNode);
                        tempBackgroundObjectNode.m_cellType = _mapBackgroundObjectNode.m_cellType;
                        tempBackgroundObjectNode.m_orderInLayer = _mapBackgroundObjectNode.m_orderInLayer;
                        tempBackgroundObjectNode.m_next = tmpObjectNode;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 获得指定位置的背景
        /// </summary>
        /// <param name="_x"></param>
        /// <param name="_y"></param>
        /// <returns></returns>
        public MapBackgroundObjectNode Get_MapBackgroundObjectNode(int _x, int _y)
        {
            if (_x < 0 || _y < 0 || _x >= m_width || _y >= m_height)
            {
                Debug.LogError("Oversize!!!");
                return null;
            }
            // Reads the cell only to catch a failing array access, such as a null array reference;
            // in that case it logs the coordinates and returns null instead of throwing.
            try
            {
                if (m_mapBackgroundObjectNodesArray[_x, _y] == null)
                {
                }
            }
            catch
            {
                Debug.Log("@@Error ___" + _x + "," + _y);
                return null;
            }

            // Returns the head of the cell's list, or null for an empty cell; callers follow
            // m_next for the rest of the list.
            if (m_mapBackgroundObjectNodesArray[_x, _y] == null)
            {

                return null;
            }
            else
            {
                return m_mapBackgroundObjectNodesArray[_x, _y];
            }
        }
        /// <summary>
        /// 移除指定位置，以及给定尺寸范围内的背景
        /// </summary>
        /// <param name="_x"></param>
        /// <param name="_y"></param>
        /// <param name="_width"></param>
        /// <param name="_height"></param>
        public bool Remove_MapBackgroundObjectNode(SpriteType _removeSpriteType, int _x, int _y, int _width = -1, int _height = -1)
        {
            // Only the upper edges are tested. With the default -1 sizes, _x + _width is _x - 1,
            // so a single-cell call passes whenever _x and _y are below the grid's limits. A range
            // that touches the last column or row is rejected by the same >= rule that CanContain
            // uses.
            if (_x >= m_width || _y >= m_height || _x + _width >= m_width || _y + _height >= m_height)
            {
                Debug.LogError("Oversize!!!");
                return false;
            }

            // Leaving either size at -1 selects single-cell removal, and only in that form does a
            // true result report that a node was removed.
            if (_width == -1 || _height == -1)
            {
                MapBackgroundObjectNode tempBackgroundNode = m_mapBackgroundObjectNodesArray[_x, _y];
                if (tempBackgroundNode == null)
                {
                }
                else
                {
                    // Removing the head stores its successor in the array, which leaves the cell
                    // null when it was the only node.
                    if (_removeSpriteType == tempBackgroundNode.m_cellType)
                    {
                        m_mapBackgroundObjectNodesArray[_x, _y] = tempBackgroundNode.m_next;
                        return true;
                    }
                    else
                    {
                        // Trailing-pointer walk that unlinks only the first node whose type
                        // matches; later nodes of the same type stay in the list.
                        MapBackgroundObjectNode tempNextNode = tempBackgroundNode.m_next;
                        while (tempNextNode != null)
                        {
                            if (_removeSpriteType == tempNextNode.m_cellType)
                            {
                                tempBackgroundNode.m_next = tempNextNode.m_next;
                                return true;
                            }
                            else
                            {
                                tempBackgroundNode = tempNextNode;
                                tempNextNode = tempNextNode.m_next;
                            }
                        }
                    }
                }

            }
            else
            {
                // Range form: in each cell it removes at most the first matching node and skips
                // empty cells, then ends with false whatever was removed.
                for (int i = _x; i < _x + _width; i++)
                {
                    for (int j = _y; j < _y + _height; j++)
                    {
                        MapBackgroundObjectNode tempBackgroundNode = m_mapBackgroundObjectNodesArray[i, j];
                        if (tempBackgroundNode == null)
                        {
                            continue;
                        }
                        else
                        {
                            if (_removeSpriteType == tempBackgroundNode.m_cellType)
                            {
                                m_mapBackgroundObjectNodesArray[i, j] = tempBackgroundNode.m_next;
                            }
                            else
                            {
                                for (var tempNextNode = tempBackgroundNode.m_next; tempNextNode != null; tempNextNode = tempNextNode.m_next)
                                {
                                    if (_removeSpriteType == tempNextNode.m_cellType)
                                    {
                                        tempBackgroundNode.m_next = tempNextNode.m_next;
                                        break;
                                    }
                                    else
                                    {
                                        tempBackgroundNode = tempNextNode;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 移除指定位置或者指定大小范围内的背景链表值
        /// </summary>
        /// <param name="_x"></param>
        /// <param name="_y"></param>
        /// <param name="_width"></param>
        /// <param name="_height"></param>
        public void Remove_MapBackgroundObjectNode(int _x, int _y, int _width = -1, int _height = -1)
        {
            // This check only logs; the array writes below still run afterwards.
            if (_x >= m_width || _y >= m_height || _x + _width >= m_width || _y + _height >= m_height)
            {
                Debug.LogError("Oversize!!!");
            }

            if (_width == -1 || _height == -1)
            {
                // Setting the head to null detaches the cell's whole list, removing every
                // background type at that position.
                m_mapBackgroundObjectNodesArray[_x, _y] = null;
            }
            else
            {
                for (int i = _x; i < _x + _width; i++)
                {
                    for (int j = _y; j < _y + _height; j++)
                    {
                        m_mapBackgroundObjectNodesArray[i, j] = null;
                    }
                }
            }
        }

    }
    /// <summary>
    /// 静态层对象数据节点
    /// </summary>
    public class MapStaticObjectNode
    {
        /// <summary>
        /// 是否包含任务目标
        /// </summary>
        public bool m_isTaskTarget;
        /// <summary>
        /// 任务编号
        /// </summary>
        public string m_taskId;
        /// <summary>
        /// 任务目标类型
        /// </summary>
        public TaskTargetType m_taskTargetType;
        /// <summary>
        /// 纹理类型
        /// </summary>
        public SpriteType m_spriteType;
        /// <summary>
        /// 纹理制定的位置
        /// </summary>
        public Vector2 m_position;
        /// <summary>
        /// 优先级
        /// </summary>
        public int m_orderInLayer;
        /// <summary>
        /// 默认为-1，然后基于组进行赋值(例如河流，房子等)
        /// </summary>
        public int m_groupID;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="_spriteType"></param>
        /// <param name="_position"></param>
        /// <param name="_orderInLayer"></param>
        /// <param name="_groupID"></param>
        public MapStaticObjectNode(SpriteType _spriteType, Vector2 _position, int _orderInLayer, int _groupID = -1)
        {
            // A new node starts with no task; m_taskTargetType keeps its default value.
            m_isTaskTarget = false;
            m_taskId = null;
            m_spriteType = _spriteType;
            m_position = _position;
            // Layer info, looked up through the MapGenerateManager singleton, decides the draw
            // order. Sprites whose layer is flagged as on-ground always get order 0, and
            // _orderInLayer is ignored for them.
            if (MonoSingleton<MapGenerateManager>.Instance.m_layerManager.GetLayerInfo(
                MonoSingleton<MapGenerateManager>.Instance.m_tileSetManager.
                GetTileSetBySpriteName(_spriteType.ToString())).m_staticLayer_IsOnGround)
            {
                m_orderInLayer = 0;
            }
            else
            {
                m_orderInLayer = _orderInLayer;
            }
            m_groupID = _groupID;

        }
    }
    /// <summary>
    /// 地图静态层存储数据结构
    /// </summary>
    public class MapStaticLayerInfo
    {
        /// <summary>
        /// 上一次添加进入的静态对象节点数据
        /// </summary>
        public MapStaticObjectNode m_lastAddStaticObjectNode;
        /// <summary>
        /// 静态物体信息集合
        /// </summary>
        public List<MapStaticObjectNode> m_mapStaticObjectList;
        /// <summary>
        /// 地图静态物体层初始化
        /// </summary>
        public void Init()
        {
            // Add and Remove use this list, so Init must run before either of them.
            m_mapStaticObjectList = new List<MapStaticObjectNode>();
        }
        /// <summary>
        /// 向当前静态物体层中添加对象
        /// </summary>
        /// <param name="_mapStaticObjectNode"></param>
        public void Add_MapStaticObjectNode(MapStaticObjectNode _mapStaticObjectNode)
        {
            m_mapStaticObjectList.Add(_mapStaticObjectNode);
        }
        /// <summary>
        /// 从情况层面清楚特定的静态物体信息
        /// </summary>
        /// <param name="_mapStaticObjectNode"></param>
        public void Remove_MapStaticObjectNode(MapStaticObjectNode _mapStaticObjectNode)
        {
            // MapStaticObjectNode does not override equality, so this removes only the first
            // occurrence of this exact object.
            m_mapStaticObjectList.Remove(_mapStaticObjectNode);
        }
    }
    /// <summary>
    /// 地图动态节点结构
    /// </summary>
    public class MapDynamicObjectNode
    {
        /// <summary>
        /// 是否包含任务目标
        /// </summary>
        public bool m_isTaskTarget;
        /// <summary>
        /// 任务编号
        /// </summary>
        public string m_taskId;
        /// <summary>
        /// 任务目标类型
        /// </summary>
        public TaskTargetType m_taskTargetTye;
        /// <summary>
        /// 精灵纹理类型
        /// </summary>
        public SpriteType m_spriteType;
        /// <summary>
        /// 精灵显示位置
        /// </summary>
        public Vector2 m_position;
        /// <summary>
        /// 默认为-1，然后基于组进行赋值(例如玩家位置，随机水滴，鱼，鸟等)
        /// </summary>
        public int m_groupID;
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="_spriteType"></param>
        /// <param name="_position"></param>
        /// <param name="_groupID"></param>
        public MapDynamicObjectNode(SpriteType _spriteType, Vector2 _position, int _groupID = -1)
        {
            m_isTaskTarget = false;
            m_taskId = null;
            m_spriteType = _spriteType;
            m_position = _position;
            m_groupID = _groupID;
        }
    }
    /// <summary>
    /// 地图动态物体层数据结构
    /// </summary>
    public class MapDynamicLayerInfo
    {
        /// <summary>
        /// 上一次添加进来的动态对象数据结构节点
        /// </summary>
        public MapDynamicObjectNode m_lastAddDyanmicObjectNode;
        /// <summary>
        /// 动态物体信息集合，不需要根据优先级构造一个链表，因为完全有可能包含相同的精灵类型，而且
        /// 动态信息对象最终会根据Y值进行一次优先级排序，差值在后上面被差值的在前面！
        /// </summary>
        public List<MapDynamicObjectNode> m_mapDynamicObjectList;
        /// <summary>
        /// 初始化方法
        /// </summary>
        public void Init()
        {
            // Add and Remove use this list, so Init must run before either of them.
            m_mapDynamicObjectList = new List<MapDynamicObjectNode>();
        }
        /// <summary>
        /// 添加动态数据结构节到集合中
        /// </summary>
        /// <param name="_mapDynamicObjectNode"></param>
        public void Add_MapDynamicObjectNode(MapDynamicObjectNode _mapDynamicObjectNode)
        {
            m_mapDynamicObjectList.Add(_mapDynamicObjectNode);
        }
        /// <summary>
        /// 从集合中移除特定的经过数据结构处理的动态对象
        /// </summary>
        /// <param name="_mapDynamicObjectNode"></param>
        public void Remove_MapDynamicObjectNode(MapDynamicObjectNode _mapDynamicObjectNode)
        {
            // Matches by reference, removing only the first occurrence of this exact node.
            m_mapDynamicObjectList.Remove(_mapDynamicObjectNode);
        }

    }
    /// <summary>
    /// 地图边缘数据结构对象
    /// 因为地图的格子本身就包含着一定地形区域范围内的特征信息分层记录，因此，
    /// 没必要再进行边缘数据的分层记录，只遍历一次，记录当前格子某个边缘是否含有
    /// 别的不同的地块环境，如果地图瓦片边缘数据完全相同，则跳过，如果不同，则将信息
    /// 保存！
    /// </summary>
    public class MapBackgroundEdgeNode
    {
        public SpriteType m_spriteType;
        public Vector2 m_position;
        public MapBackgroundEdgeNode(SpriteType _spriteType, Vector2 _position)
        {
            m_spriteType = _spriteType;
            m_position = _position;
        }
    }
    /// <summary>
    /// 地图记录数据结构 
    /// </summary>
    public class MapRecordNode
    {
        /// <summary>
        /// 记录类型
        /// </summary>
        public RecordType m_recordType;
        /// <summary>
        /// 记录名字
        /// </summary>
        public string m_name;
        private Vector2 m_position;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_recordType"></param>
        /// <param name="_name"></param>
        public MapRecordNode(RecordType _recordType, string _name, Vector2 _position)
        {
            m_recordType = _recordType;
            m_name = _name;
            m_position = _position;
        }

    }
    /// <summary>
    /// 地图标号保存数据结构
    /// </summary>
    public class MapRecordInfo
    {
        /// <summary>
        /// 地图标号集合
        /// </summary>
        public List<MapRecordNode> m_mapRecordList;
        /// <summary>
        /// 地图信息层初始化
        /// </summary>
        public void Init()
        {
            // Add and Remove use this list, so Init must run before either of them.
            m_mapRecordList = new List<MapRecordNode>();
        }
        /// <summary>
        /// 添加记录数据数据结构结点到地图集合中
        /// </summary>
        /// <param name="_mapRecordNode"></param>
        public void Add_MapRecordNode(MapRecordNode _mapRecordNode)
        {
            m_mapRecordList.Add(_mapRecordNode);
        }
        /// <summary>
        /// 从地图记录数据集合中移除特定的记录数据
        /// </summary>
        /// <param name="_mapRecordNode"></param>
        public void Remove_MapRecordNod(MapRecordNode _mapRecordNode)
        {
            m_mapRecordList.Remove(_mapRecordNode);
        }

    }

}
