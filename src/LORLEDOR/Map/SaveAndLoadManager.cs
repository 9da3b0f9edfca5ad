/*
 * Saves and restores LORLEDOR maps as XML files under Resources. A scene map is one file per name
 * with a MapData root. Building maps share a single file that groups variants by BuildingType,
 * then by BuildingSize (Width, Height, Count), then by BuildingData. Saving copies the caller's
 * four layer collections into fields, serializes them through SaveLayerLevelData, and then clears
 * the fields again. Loading either spawns objects through ObjectManager (LoadData) or fills
 * layer-info structures offset by a minimum position (LoadBuildingPrefabsData), reading the
 * building file through a cached XmlDocument that LoadOrUnloadBuildingXML creates and drops. Every
 * BuildingData element and every scene root holds four layer children, and these are read by
 * position: background, static, dynamic, record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map {
    /// <summary>
    /// A single shared instance through MonoSingleton. Existence checks and writes use
    /// Application.dataPath plus "/Resources/" plus the relative path plus ".xml", while reads use
    /// Resources.Load with the same relative path and no extension, so both must address the same
    /// asset.
    /// </summary>
    public class SaveAndLoadManager : MonoSingleton<SaveAndLoadManager> {
        /// <summary>
        /// Names the building XML (without extension) that LoadOrUnloadBuildingXML and
        /// GetBuildingPrefabStringInXML read; most other methods take a map name argument instead.
        /// </summary>
        public string m_mapDefaultName = "CustomMap_1";

        /// <summary>
        /// Relative folders under Resources. The trailing slash matters because file names are
        /// concatenated straight onto these strings.
        /// </summary>
        private string m_sceneDataXmlPath = "CustomMapData/Scene/";
        private string m_buildingDataXmlPath = "CustomMapData/Building/";

        /// <summary>
        /// Private but serialized, so Unity shows and stores it in the inspector.
        /// </summary>
        [SerializeField]
        private List<string> m_customSceneNameList = null;

        /// <summary>
        /// These four fields hold the caller's data only during SaveMap, because SaveLayerLevelData
        /// reads them rather than parameters; SaveMap sets them to null again afterwards.
        /// </summary>
        private BackgroundObjectInfo[,] m_backgroundObjectInfoArray;
        private List<LORLEDOR_Object> m_staticObjectList;
        private List<LORLEDOR_Object> m_dynamicObjectList;
        private List<Record> m_recordList;
        /// <summary>
        /// Cached building document used by the lookup and prefab-loading methods;
        /// m_isInitBuildingXmlDoc tells them whether it must be loaded first.
        /// </summary>
        private XmlDocument m_buildingXmlDoc;
        private bool m_isInitBuildingXmlDoc;

        public SaveAndLoadManager() { }

        //! Functions
        public void Awake() {
            // Clears the flag so that the first building query loads the XML lazily.
            m_isInitBuildingXmlDoc = false;
        }

        /// <summary>
        /// Passing true replaces any cached document with a fresh parse of the m_mapDefaultName
        /// asset; passing false drops it. The flag follows the document, so later callers reload
        /// only when needed.
        /// </summary>
        public void LoadOrUnloadBuildingXML(bool _isLoad) {
            if(_isLoad) {
                m_buildingXmlDoc = new XmlDocument();
                // Resources.Load returns the asset, and TextAsset.ToString yields its text. The
                // flag is set only after LoadXml returns, so a throw here leaves it false.
                m_buildingXmlDoc.LoadXml((Resources.Load(m_buildingDataXmlPath + m_mapDefaultName)).ToString());
                m_isInitBuildingXmlDoc = true;
            }
            else {
                m_buildingXmlDoc = null;
                m_isInitBuildingXmlDoc = false;
                // Dropping the reference before UnloadUnusedAssets lets Unity free the loaded text
                // asset.
                Resources.UnloadUnusedAssets();
            }
        }

        /// <summary>
        /// Builds one "Type@Width@Height@n" string per BuildingData, with n counting from 1 within
        /// each BuildingSize. For example, a type T whose 3x4 size holds two variants yields
        /// "T@3@4@1" and "T@3@4@2". These 1-based numbers match the _buildingNum that SaveData
        /// replaces and DeleteData removes.
        /// </summary>
        public List<string> GetBuildingPrefabStringInXML(Dictionary<BuildingType, string> _buildingTypeNameDictionary) {
            if(File.Exists(Application.dataPath + "/Resources/" + m_buildingDataXmlPath + m_mapDefaultName + ".xml")) {
                // Reloads the document on every call, whatever the flag says.
                LoadOrUnloadBuildingXML(true);
                string data;
                List<string> buildingPrefabs_List = new List<string>();
                int buildingCount;
                // The foreach casts every child to XmlElement, so these levels must contain only
                // elements. XmlDocument drops insignificant whitespace by default, but a comment
                // node would make the cast throw.
                foreach(XmlElement type_child in m_buildingXmlDoc.SelectSingleNode("MapData").ChildNodes) {
                    foreach(XmlElement size_child in type_child.ChildNodes) {
                        // Reset for each BuildingSize, so numbering restarts at 1 for every size.
                        buildingCount = 1;
                        // Only the number of variants matters here; their contents are not read.
                        foreach(XmlElement countchild in size_child.ChildNodes) {
                            data = type_child.GetAttribute("BuildingType") + "@";
                            data += size_child.GetAttribute("Width") + "@";
                            data += size_child.GetAttribute("Height") + "@";
                            data += buildingCount;
                            buildingPrefabs_List.Add(data);
                            buildingCount ++;
                        }
                    }
                }
                return buildingPrefabs_List;
            }
            // Returns null, not an empty list, when the file is absent, so callers must check for
            // null.
            return null;
        }

        /// <summary>
        /// Returns the Count attribute of the first BuildingSize matching the type and size. It
        /// returns 0 when the file is missing or nothing matches.
        /// </summary>
        public int GetBuildingCount(BuildingType _buildingType, int _width, int _height, string _mapName) {
            if(File.Exists(Application.dataPath + "/Resources/" + m_buildingDataXmlPath + _mapName + ".xml")) {
                if(!m_isInitBuildingXmlDoc) {
                    LoadOrUnloadBuildingXML(true);
                }
                foreach(XmlElement type_Child in m_buildingXmlDoc.SelectSingleNode("MapData").ChildNodes) {
                    if(_buildingType.ToString().Equals(type_Child.GetAttribute("BuildingType"))) {
                        foreach(XmlElement size_Child in type_Child.ChildNodes) {
                            // GetAttribute returns an empty string for a missing attribute, and
                            // Convert.ToInt32 throws on an empty string, so every BuildingSize
                            // must carry Width and Height.
                            if(_width == Convert.ToInt32(size_Child.GetAttribute("Width")) && _height == Convert.ToInt32(size_Child.GetAttribute("Height"))) {
                                // Returns on the first match, so a second BuildingSize with the
                                // same size under that type is never read.
                                return Convert.ToInt32(size_Child.Attributes["Count"].Value);
                            }
                        }
                    }
                }
            } else {
                // Logs only; control falls through to the return of 0 below.
                Debug.LogError("Error——can't find building prefabs info");
            }
            return 0;
        }

        /// <summary>
        /// Returns true only in the Windows editor and only for a scene file that exists. Android
        /// answers false, other platforms log and answer false, and Building always answers false.
        /// </summary>
        public bool CheckIfMapNameExist(MapType _mapType, string _mapName) {
            string folderPath = string.Empty;
            // The path is built only for the Windows editor; any other editor platform lands in
            // the "Unknow platform" branch.
            if(Application.platform == RuntimePlatform.WindowsEditor) {
                folderPath = Application.dataPath + "/Resources/";
            } else if(Application.platform == RuntimePlatform.Android) {
                return false;
            } else {
                Debug.LogError("Unknow platform");
                return false;
            }
            switch(_mapType) {
                case (MapType.Scene): {
                    if(File.Exists(folderPath + m_sceneDataXmlPath + _mapName + ".xml")) {
                        return true;
                    } else {
                        return false;
                    }
                }
                case (MapType.Building): {
                    return false;
                }
                default: {
                    Debug.LogError("Unkown map type");
                    return false;
                }
            }
        }

        /// <summary>
        /// The four collections are stashed in fields because SaveLayerLevelData reads from there.
        /// A map type other than Scene or Building skips both cases and returns the initial Fail.
        /// </summary>
        public FileEvent SaveMap(MapType _mayType, string _mapName, BackgroundObjectInfo[,] _backgroundObjectInfoArray,
            List<LORLEDOR_Object> _staticObjectList, List<LORLEDOR_Object> _dynamicObjectList, List<Record> _recordList,
            int _width, int _height, BuildingType _buildingType = BuildingType.Default, int _buildingNum = -1) {

            // This stays Fail for map types the switch does not list.
            FileEvent tmp_fe = FileEvent.Fail;
            m_backgroundObjectInfoArray = _backgroundObjectInfoArray;
            m_staticObjectList = _staticObjectList;
            m_dynamicObjectList = _dynamicObjectList;
            m_recordList = _recordList;
            switch(_mayType) {
                case (MapType.Scene): {
                    tmp_fe = SaveData(_mayType, _mapName, _width, _height);
                    break;
                }
                case (MapType.Building): {
                    tmp_fe = SaveData(_mayType, _mapName, _width, _height, _buildingType, _buildingNum);
                    break;
                }
            }
            // Clearing the fields keeps saved data from being held between calls.
            m_backgroundObjectInfoArray = null;
            m_staticObjectList = null;
            m_dynamicObjectList = null;
            m_recordList = null;
            return tmp_fe;
        }

        /// <summary>
        /// For Scene, the width and height are overwritten from the file. For Building, they are
        /// inputs that select the BuildingSize, and _buildingNum is a 0-based child index, unlike
        /// the 1-based or -1 numbers SaveMap and DeleteMap take.
        /// </summary>
        public FileEvent LoadMap(MapType _mapType, string _mapName, out BackgroundObjectInfo[,] _backgroundObjectInfoArray,
            out List<LORLEDOR_Object> _staticObjectList, out List<LORLEDOR_Object> _dynamicObjectList, out List<Record> _recordList,
            ref int _width, ref int _height, BuildingType _buildingType = BuildingType.Default, int _buildingNum = 0) {

            FileEvent tmp_fe = FileEvent.Fail;
            switch(_mapType) {
                case (MapType.Scene): {
                    tmp_fe = LoadData(_mapType, _mapName,
                        out _backgroundObjectInfoArray, out _staticObjectList, out _dynamicObjectList, out _recordList,
                        ref _width, ref _height);
                    break;
                }
                case (MapType.Building): {
                    tmp_fe = LoadData(_mapType, _mapName,
                        out _backgroundObjectInfoArray, out _staticObjectList, out _dynamicObjectList, out _recordList,
                        ref _width, ref _height, _buildingType, _buildingNum);
                    break;
                }
                // The out parameters must be assigned before returning, so an unknown type hands
                // back nulls and a zero size.
                default: {
                    _backgroundObjectInfoArray = null;
                    _staticObjectList = null;
                    _dynamicObjectList = null;
                    _recordList = null;
                    _width = 0;
                    _height = 0;
                    break;
                }
            }
            return tmp_fe;
        }

        /// <summary>
        /// A thin forwarder. The task settings arrive as separate values, and _targetsCount is an
        /// int copy, so the caller's count is not reduced.
        /// </summary>
        public FileEvent LoadBuildingPrefabs(ref MapBackgroundLayerInfo _mapBackgroundLayerInfo,
            ref MapStaticLayerInfo _mapStaticLayerInfo, ref MapDynamicLayerInfo _mapDynamicLayerInfo, ref MapRecordInfo _mapRecordInfo,
            Vector2 _minPos, Vector2 _size, BuildingType _buildingType, int _buildingIndex,
            string _taskID, TaskTargetType _taskTargetType, bool _isTaskTargetBuilding, int _targetsCount, string _targetName,
            int _groupID = -1) {
            return LoadBuildingPrefabsData(ref _mapBackgroundLayerInfo,
                ref _mapStaticLayerInfo, ref _mapDynamicLayerInfo, ref _mapRecordInfo,
                _minPos, _size, _buildingType, _buildingIndex, _taskID, _taskTargetType, _isTaskTargetBuilding, _targetsCount, _targetName, _groupID);
        }

        /// <summary>
        /// 该函数供LWS_Map初始化已知建筑数据时
        /// </summary>
        /// <param name="_mapBackgroundLayerInfo"></param>
        /// <param name="_mapStaticLayerInfo"></param>
        /// <param name="_mapDynamicLayerInfo"></param>
        /// <param name="_mapRecordInfo"></param>
        /// <param name="_minPos"></param>
        /// <param name="_size"></param>
        /// <param name="_buildingConfig"></param>
        /// <param name="_groupID"></param>
        /// <returns></returns>
        public FileEvent LoadBuildingPrefabs(ref MapBackgroundLayerInfo _mapBackgroundLayerInfo,
            ref MapStaticLayerInfo _mapStaticLayerInfo, ref MapDynamicLayerInfo _mapDynamicLayerInfo, ref MapRecordInfo _mapRecordInfo,
            Vector2 _minPos, Vector2 _size, 
            BuildingConfig _buildingConfig,
            int _groupID = -1) {
            // Forwards unchanged to the BuildingConfig variant of LoadBuildingPrefabsData.
            return LoadBuildingPrefabsData(ref _mapBackgroundLayerInfo,
                ref _mapStaticLayerInfo, ref _mapDynamicLayerInfo, ref _mapRecordInfo,
                _minPos, _size,
                _buildingConfig,
                _groupID);
        }

        /// <summary>
        /// With the default _buildingNum of 0, a Building delete returns Fail, because DeleteData
        /// accepts only 1 up to the stored Count.
        /// </summary>
        public FileEvent DeleteMap(MapType _mapType, string _mapName, int _width = 0, int _height = 0,
            BuildingType _buildingType = BuildingType.Default, int _buildingNum = 0) {
            // All validation happens in DeleteData.
            return DeleteData(_mapType, _mapName, _width, _height, _buildingType, _buildingNum);
        }

        /// <summary>
        /// 随机挑取一个房间prefab信息
        /// </summary>
        /// <param name="_buildingType"></param>
        /// <param name="_buildingWidth">只有在该房间存在相同Width时 ，值为-1时随机挑选房间类型 </param>
        /// <param name="_buildingHeight">只有在该房间存在相同Height时 ，值为-1时随机挑选房间类型</param>
        /// <returns></returns>
        public bool GetRandomBuildingPrefabInfo(ref BuildingType _buildingType, ref int _buildingWidth, ref int _buildingHeight) {
            // -1 in either dimension means "any". On success, all three ref values are overwritten
            // with the chosen type and size; on false they are left unchanged.
            if(!m_isInitBuildingXmlDoc) {
                LoadOrUnloadBuildingXML(true);
            }
            XmlNodeList tmp_xnl;

            XmlElement type_child = null;
            XmlElement size_child = null;

            //先判断buildingType是默认随机还是特定类型
            if(_buildingType == BuildingType.Random) {//如果buildingType是随机类型（随机挑选BuildingType）
                if(_buildingWidth == -1 && _buildingHeight == -1) {// 如果长宽也是随机，
                    // The XPath excludes the Village_BossRoom type, but only in this fully random
                    // branch. The pick is uniform over types, then over that type's sizes. With
                    // type A holding one size and type B holding three, A's size has a 1/2 chance
                    // and each of B's sizes 1/6.
                    tmp_xnl = m_buildingXmlDoc.SelectNodes("/MapData/BuildingType[not(@BuildingType = '" + BuildingType.Village_BossRoom.ToString() + "')]");
                    // Random.Range with int bounds excludes the maximum. If the list is empty,
                    // Range(0, 0) returns 0, and the XmlNodeList indexer returns null for an
                    // out-of-range index, so type_child becomes null and the checks below return
                    // false.
                    type_child = (XmlElement)tmp_xnl[UnityEngine.Random.Range(0, tmp_xnl.Count)];
                    if(type_child != null) {
                        size_child = (XmlElement)type_child.ChildNodes[UnityEngine.Random.Range(0, type_child.ChildNodes.Count)];
                    }
                } else if(_buildingWidth == -1) {// 如果高是确定，宽是随机
                    // Matches the Height across every type, the boss-room type included. XPath
                    // compares attribute strings, which agrees with the int.ToString values
                    // SaveData writes. The type then comes from the chosen size's parent.
                    tmp_xnl = m_buildingXmlDoc.SelectNodes("/MapData/BuildingType/BuildingSize[@Height = '" + _buildingHeight.ToString() + "']");
                    size_child = (XmlElement)tmp_xnl[UnityEngine.Random.Range(0, tmp_xnl.Count)];
                    if(size_child != null) {
                        type_child = (XmlElement)size_child.ParentNode;
                    }
                } else if(_buildingHeight == -1) {// 如果宽是确定，高是随机
                    tmp_xnl = m_buildingXmlDoc.SelectNodes("/MapData/BuildingType/BuildingSize[@Width = '" + _buildingWidth.ToString() + "']");
                    size_child = (XmlElement)tmp_xnl[UnityEngine.Random.Range(0, tmp_xnl.Count)];
                    if(size_child != null) {
                        type_child = (XmlElement)size_child.ParentNode;
                    }
                } else {// 如果长宽都是确定的，那么找每个类型有相同长宽的随机挑选一个
                    // Both dimensions are fixed, so this picks uniformly among all types'
                    // BuildingSize nodes of exactly that size.
                    tmp_xnl = m_buildingXmlDoc.SelectNodes("/MapData/BuildingType/BuildingSize[@Width = '" + _buildingWidth.ToString() + "' and @Height = '" + _buildingHeight.ToString() + "']");
                    size_child = (XmlElement)tmp_xnl[UnityEngine.Random.Range(0, tmp_xnl.Count)];
                    if(size_child != null) {
                        type_child = (XmlElement)size_child.ParentNode;
                    }
                }
            } else { // buildingType是特定类型
                // Takes the first BuildingType element with this name. A missing type leaves
                // type_child null, and the check below reports it.
                type_child = (XmlElement)m_buildingXmlDoc.SelectSingleNode("/MapData/BuildingType[@BuildingType='" + _buildingType.ToString() + "']");
                if(_buildingWidth == -1 && _buildingHeight == -1) { // 如果长宽是随机长宽
                    if(type_child != null) {
                        size_child = (XmlElement)type_child.ChildNodes[UnityEngine.Random.Range(0, type_child.ChildNodes.Count)];
                    }
                } else if(_buildingWidth == -1) {// 如果长宽是确定，只知道高度
                    if(type_child != null) {
                        // The int is concatenated with its default string form, which matches the
                        // attribute format.
                        tmp_xnl = type_child.SelectNodes("BuildingSize[@Height = '" + _buildingHeight + "']");
                        size_child = (XmlElement)tmp_xnl[UnityEngine.Random.Range(0, tmp_xnl.Count)];
                    }
                } else if(_buildingHeight == -1) { // 如果长宽是确定，只知道宽度
                    if(type_child != null) {
                        tmp_xnl = type_child.SelectNodes("BuildingSize[@Width = '" + _buildingWidth + "']");
                        size_child = (XmlElement)tmp_xnl[UnityEngine.Random.Range(0, tmp_xnl.Count)];
                    }
                } else {
                    // With a specific type and both dimensions given, the method logs and returns
                    // false without searching.
                    Debug.Log("What??");
                    return false;
                }
            }

            // These two checks catch an empty selection from any branch above.
            if(type_child == null) {
                Debug.LogError("None buildingType " + type_child);
                return false;
            }
            if(size_child == null) {
                Debug.LogError("None buildingSize " + size_child);
                return false;
            }
            // Enum.Parse throws if the stored name is not a BuildingType member. Width and Height
            // must be integer strings.
            _buildingType = (BuildingType)System.Enum.Parse(typeof(BuildingType), type_child.Attributes["BuildingType"].Value);
            _buildingWidth = Convert.ToInt32(size_child.Attributes["Width"].Value);
            _buildingHeight = Convert.ToInt32(size_child.Attributes["Height"].Value);
            return true;
        }

        /// <summary>
        /// 查找含有任务目标的房间prefab
        /// Looks through every variant (BuildingData) of the building XML for those that hold at
        /// least _minCount (at least 1) objects named _targetName: StaticObject nodes of the
        /// StaticLayer (child 1) for an Item target, DynamicObject nodes of the DynamicLayer
        /// (child 2) for NPC_Target and NPC_Dispatch. A node's name is compared the way
        /// LoadBuildingPrefabsData marks task targets: its SpriteName parsed as a SpriteType, whose
        /// name must equal _targetName. One of the matching variants is picked at random and its
        /// BuildingType, size (Width, Height) and 0-based index among the BuildingData nodes of
        /// its BuildingSize (the index LoadBuildingPrefabsData takes) are returned. Returns false,
        /// with Default, zero and -1, when no variant matches or the target type is Building.
        /// </summary>
        public bool GetBuildingPrefabIndexByObject(string _targetName, TaskTargetType _type, out BuildingType _subType, out Vector2 _subSize, out int _prefabIndex, int _minCount) {
            // The out values are set before any return, so every false result leaves them at
            // Default, zero and -1.
            _subType = BuildingType.Default;
            _subSize = Vector2.zero;
            _prefabIndex = -1;

            int layerIndex;
            switch(_type) {
                case TaskTargetType.Item:
                    layerIndex = 1;
                    break;
                case TaskTargetType.NPC_Target:
                case TaskTargetType.NPC_Dispatch:
                    layerIndex = 2;
                    break;
                // Building and any other target type end here, before the name check, so they log
                // even when the name is empty.
                default:
                    Debug.LogError("Unknow task target type " + _type);
                    return false;
            }
            if(string.IsNullOrEmpty(_targetName)) {
                return false;
            }
            if(!m_isInitBuildingXmlDoc) {
                LoadOrUnloadBuildingXML(true);
            }

            // Clamps the threshold: 0 or a negative value becomes 1, while 3 stays 3, so a variant
            // must hold at least one target.
            int minCount = _minCount > 1 ? _minCount : 1;
            // Three parallel lists, aligned by position, record each matching variant's type, size
            // node and child index.
            List<BuildingType> tmp_typeList = new List<BuildingType>();
            List<XmlElement> tmp_sizeList = new List<XmlElement>();
            List<int> tmp_indexList = new List<int>();
            foreach(XmlElement type_child in m_buildingXmlDoc.SelectSingleNode("MapData").ChildNodes) {
                BuildingType tmp_buildingType;
                // A BuildingType attribute that is not an enum member skips that whole type.
                if(!Enum.TryParse(type_child.GetAttribute("BuildingType"), out tmp_buildingType)) {
                    continue;
                }
                foreach(XmlElement size_child in type_child.ChildNodes) {
                    // Counts every BuildingData, not only matches, so the stored index is the
                    // child's actual 0-based position.
                    int buildingIndex = 0;
                    foreach(XmlElement data_child in size_child.ChildNodes) {
                        int count = 0;
                        // Guards against a BuildingData without the layer at layerIndex; such a
                        // variant counts as zero targets.
                        if(data_child.ChildNodes.Count > layerIndex) {
                            foreach(XmlNode tmpNode in data_child.ChildNodes[layerIndex].ChildNodes) {
                                SpriteType tmpSpriteType;
                                // XmlNode.Attributes is null for non-element nodes, so text or
                                // comment children are skipped. Enum.TryParse also accepts numeric
                                // strings, and the comparison then uses the parsed member's name.
                                if(tmpNode.Attributes != null && tmpNode.Attributes["SpriteName"] != null
                                    && Enum.TryParse(tmpNode.Attributes["SpriteName"].Value, out tmpSpriteType)
                                    && _targetName.Equals(tmpSpriteType.ToString())) {
                                    count++;
                                }
                            }
                        }
                        if(count >= minCount) {
                            tmp_typeList.Add(tmp_buildingType);
                            tmp_sizeList.Add(size_child);
                            tmp_indexList.Add(buildingIndex);
                        }
                        buildingIndex++;
                    }
                }
            }
            if(tmp_indexList.Count == 0) {
                return false;
            }

            // 多个房间符合时随机挑选一个
            int tmp_choice = UnityEngine.Random.Range(0, tmp_indexList.Count);
            _subType = tmp_typeList[tmp_choice];
            // Width and Height are read again from the chosen BuildingSize node and turned into a
            // Vector2.
            _subSize = new Vector2(Convert.ToInt32(tmp_sizeList[tmp_choice].GetAttribute("Width")), Convert.ToInt32(tmp_sizeList[tmp_choice].GetAttribute("Height")));
            _prefabIndex = tmp_indexList[tmp_choice];
            return true;
        }

        /// <summary>
        /// Returns the number of siblings before _child by walking PreviousSibling, or -1 for null.
        /// For a third child: at i=0 the walk reaches the second, at i=1 the first, and at i=2 it
        /// hits null, so the result is 2. Every node type counts, comments and whitespace included.
        /// </summary>
        int GetXmlElementIndexOfParentNode(XmlElement _child) {
            if(_child != null) {
                XmlNode tmp_child = _child;
                for(int i = 0; i < _child.ParentNode.ChildNodes.Count; i++)
                    if((tmp_child = tmp_child.PreviousSibling) == null) {
                        return i;
                    }
            }
            return -1;
        }

        /// <summary>
        /// Writes the fields staged by SaveMap. Scene files are written whole. Building data goes
        /// into the shared file, either appended when _buildingNum is -1 or replacing the 1-based
        /// slot _buildingNum.
        /// </summary>
        FileEvent SaveData(MapType _mapType, string _mapName, int _width, int _height,
            BuildingType _buildingType = BuildingType.Default, int _buildingNum = -1) {
            string filePath;
            switch(_mapType) {
                case (MapType.Scene): {
                    filePath = Application.dataPath + "/Resources/" + m_sceneDataXmlPath + _mapName + ".xml";
                    // Both branches build the same fresh document, so an existing scene file is
                    // replaced rather than merged.
                    if(File.Exists(filePath)) {
                        XmlDocument tmpXmlDoc = new XmlDocument();
                        XmlElement tmpXmlElement = tmpXmlDoc.CreateElement("MapData");
                        // LoadData later reads these root attributes to size the background array.
                        tmpXmlElement.SetAttribute("Width", _width.ToString());
                        tmpXmlElement.SetAttribute("Height", _height.ToString());
                        SaveLayerLevelData(tmpXmlDoc, tmpXmlElement, _width, _height);
                        tmpXmlDoc.AppendChild(tmpXmlElement);
                        tmpXmlDoc.Save(filePath);
                    } else {
                        XmlDocument tmpXmlDoc = new XmlDocument();
                        XmlElement tmpXmlElement = tmpXmlDoc.CreateElement("MapData");
                        tmpXmlElement.SetAttribute("Width", _width.ToString());
                        tmpXmlElement.SetAttribute("Height", _height.ToString());
                        SaveLayerLevelData(tmpXmlDoc, tmpXmlElement, _width, _height);
                        tmpXmlDoc.AppendChild(tmpXmlElement);
                        tmpXmlDoc.Save(filePath);
                    }
                    return FileEvent.Success;
                }
                case (MapType.Building): {

                    // The building file is read from and written to disk directly here, while the
                    // other readers go through Resources.Load.
                    filePath = Application.dataPath + "/Resources/" + m_buildingDataXmlPath + _mapName + ".xml";
                    bool tmp_isSaveSuccess = false;
                    XmlDocument tmpXmlDoc = new XmlDocument();
                    XmlElement mapData_Element;
                    if(File.Exists(filePath)) {
                        // An existing file is parsed so that new data merges into its tree;
                        // otherwise a new MapData root is created below.
                        tmpXmlDoc.Load(filePath);
                        mapData_Element = (XmlElement)tmpXmlDoc.SelectSingleNode("MapData");
                    }else{
                        // 如果无法加载xml，
                        mapData_Element = tmpXmlDoc.CreateElement("MapData");

                        tmpXmlDoc.AppendChild(mapData_Element);
                    }

                    //判断是否存在_bulidingType节点
                    foreach(XmlElement type_Child in mapData_Element.ChildNodes) {
                        if(_buildingType.ToString().Equals(type_Child.GetAttribute("BuildingType"))) {// 如果已经存在同名BuildingType,继续寻找size
                            foreach(XmlElement tmp_Size_Child in type_Child.ChildNodes) {
                                //如果拥有相同size 比较count
                                if(_width == Convert.ToInt32(tmp_Size_Child.GetAttribute("Width")) && _height == Convert.ToInt32(tmp_Size_Child.GetAttribute("Height"))) {
                                    XmlElement tmp_data = tmpXmlDoc.CreateElement("BuildingData");
                                    SaveLayerLevelData(tmpXmlDoc, tmp_data, _width, _height);
                                    // For -1, the new variant is appended and Count is bumped by
                                    // one, keeping Count equal to the number of BuildingData
                                    // children.
                                    if(_buildingNum == -1) { // 如果目录下该建筑的序号为-1,代表挂载到子节点上
                                        tmp_Size_Child.AppendChild(tmp_data);
                                        tmp_Size_Child.SetAttribute("Count", (Convert.ToInt32(tmp_Size_Child.GetAttribute("Count")) + 1).ToString());
                                    } else {
                                        // The new node is inserted after the old slot, so index
                                        // n-1 still holds the old node, which is then removed.
                                        // With _buildingNum 2, the new data ends up at index 1 and
                                        // Count is unchanged.
                                        tmp_Size_Child.InsertAfter(tmp_data, tmp_Size_Child.ChildNodes[_buildingNum - 1]);
                                        tmp_Size_Child.RemoveChild(tmp_Size_Child.ChildNodes[_buildingNum - 1]);
                                    }
                                    // The loop does not stop here, so if the type held two
                                    // BuildingSize nodes of the same size, each would receive the
                                    // data.
                                    tmp_isSaveSuccess = true;
                                }
                            }
                            // 已经存在同名BuildingType, 但是没有同名size  创建子节点
                            if(!tmp_isSaveSuccess && _buildingNum == -1) {
                                XmlElement tmp_Size_element = tmpXmlDoc.CreateElement("BuildingSize");
                                tmp_Size_element.SetAttribute("Width", _width.ToString());
                                tmp_Size_element.SetAttribute("Height", _height.ToString());
                                XmlElement tmp_Data = tmpXmlDoc.CreateElement("BuildingData");
                                SaveLayerLevelData(tmpXmlDoc, tmp_Data, _width, _height);
                                tmp_Size_element.AppendChild(tmp_Data);
                                tmp_Size_element.SetAttribute("Count", "1");
                                type_Child.AppendChild(tmp_Size_element);
                                tmp_isSaveSuccess = true;
                            }
                        }
                    }
                    // A brand-new type node is created when no existing type took the data and the
                    // call is an append.
                    if(!tmp_isSaveSuccess && _buildingNum == -1) {
                        // 创造buildingtype节点，size节点，Data节点
                        XmlElement tmp_type_element = tmpXmlDoc.CreateElement("BuildingType");
                        tmp_type_element.SetAttribute("BuildingType", _buildingType.ToString());

                        XmlElement tmp_size_element = tmpXmlDoc.CreateElement("BuildingSize");
                        tmp_size_element.SetAttribute("Width", _width.ToString());
                        tmp_size_element.SetAttribute("Height", _height.ToString());

                        XmlElement tmp_data_element = tmpXmlDoc.CreateElement("BuildingData");
                        SaveLayerLevelData(tmpXmlDoc, tmp_data_element, _width, _height);

                        tmp_size_element.AppendChild(tmp_data_element);
                        tmp_size_element.SetAttribute("Count", "1");

                        tmp_type_element.AppendChild(tmp_size_element);
                        mapData_Element.AppendChild(tmp_type_element);

                        tmp_isSaveSuccess = true;
                    }
                    // The file is written even when nothing changed. In that case File_NonExistent
                    // reports that the numbered slot's type or size was not found.
                    tmpXmlDoc.Save(filePath);
                    if(tmp_isSaveSuccess) {
                        return FileEvent.Success;
                    } else {
                        return FileEvent.File_NonExistent;
                    }
                }
                default: {
                    Debug.LogError("Unkown map type");
                    return FileEvent.Fail;
                }
            }
        }

        /// <summary>
        /// Appends four layer elements in a fixed order, named from LayerLevel: BackgroundLayer,
        /// StaticLayer, DynamicLayer, Record. LoadData and LoadBuildingPrefabsData read them as
        /// ChildNodes[0] to [3], so the order must stay. An invalid size returns early and leaves
        /// _parentElement without layers.
        /// </summary>
        void SaveLayerLevelData(XmlDocument _xmlDoc, XmlElement _parentElement, int _width, int _height) {
            if(_xmlDoc == null || _width < 1 || _height < 1) {
                Debug.LogError("Null XML XmlDocument OR invalid size");
                return;
            }
            XmlElement tmp_xe, tmpElement;
            tmp_xe = _xmlDoc.CreateElement(LayerLevel.BackgroundLayer.ToString());

            BackgroundObjectInfo tmp_boi;
            // The loop walks columns i and rows j. The array must be at least _width by _height or
            // indexing throws.
            for(int i = 0; i < _width; i++) {
                for(int j = 0; j < _height; j++) {
                    if(m_backgroundObjectInfoArray[i, j] != null) {
                        // Each cell holds a chain linked through m_next. Every entry becomes one
                        // element with the cell's coordinates, so stacked objects share X/Y and
                        // load back into the same cell.
                        for(tmp_boi = m_backgroundObjectInfoArray[i, j]; tmp_boi != null; tmp_boi = tmp_boi.m_next) {
                            tmpElement = _xmlDoc.CreateElement("BackgroundObject");

                            //XML这里转存子节点存储的坐标信息
                            tmpElement.SetAttribute("X", i.ToString());
                            tmpElement.SetAttribute("Y", j.ToString());
                            tmpElement.SetAttribute("OrderInLayer", tmp_boi.m_backgroundObject.GetSpriteOrderInLayer().ToString());
                            tmpElement.SetAttribute("SpriteName", tmp_boi.m_backgroundObject.m_spriteName);

                            tmp_xe.AppendChild(tmpElement);
                        }
                    }
                }
            }
            _parentElement.AppendChild(tmp_xe);
            tmp_xe = _xmlDoc.CreateElement(LayerLevel.StaticLayer.ToString());
            foreach(LORLEDOR_Object tmp_so in m_staticObjectList) {
                tmpElement = _xmlDoc.CreateElement("StaticObject");
                tmpElement.SetAttribute("X", tmp_so.transform.position.x.ToString());
                tmpElement.SetAttribute("Z", tmp_so.transform.position.z.ToString());
                tmpElement.SetAttribute("OrderInLayer", tmp_so.GetSpriteOrderInLayer().ToString());
                tmpElement.SetAttribute("SpriteName", tmp_so.m_spriteName);

                tmp_xe.AppendChild(tmpElement);
            }
            _parentElement.AppendChild(tmp_xe);
            tmp_xe = _xmlDoc.CreateElement(LayerLevel.DynamicLayer.ToString());
            foreach(LORLEDOR_Object tmp_do in m_dynamicObjectList) {
                tmpElement = _xmlDoc.CreateElement("DynamicObject");
                tmpElement.SetAttribute("X", tmp_do.transform.position.x.ToString());
                tmpElement.SetAttribute("Z", tmp_do.transform.position.z.ToString());
                // Dynamic objects store no OrderInLayer, and neither loader reads one for them.
                tmpElement.SetAttribute("SpriteName", tmp_do.m_spriteName);

                tmp_xe.AppendChild(tmpElement);
            }
            _parentElement.AppendChild(tmp_xe);
            tmp_xe = _xmlDoc.CreateElement(LayerLevel.Record.ToString());
            foreach(Record tmp_rr in m_recordList) {
                tmpElement = _xmlDoc.CreateElement("RecordNode");
                tmpElement.SetAttribute("X", tmp_rr.m_recordObject.transform.position.x.ToString());
                tmpElement.SetAttribute("Z", tmp_rr.m_recordObject.transform.position.z.ToString());
                tmpElement.SetAttribute("RecordType", tmp_rr.m_recordType.ToString());
                // Every "(Clone)" substring is removed from the record name before it is stored as
                // SpriteName, which the loaders use to spawn or parse the record.
                tmpElement.SetAttribute("SpriteName", tmp_rr.m_name.Replace("(Clone)",string.Empty));

                tmp_xe.AppendChild(tmpElement);
            }
            _parentElement.AppendChild(tmp_xe);
        }

        /// <summary>
        /// Instantiates a whole map through ObjectManager and returns the spawned objects. Scene
        /// takes its size from the file. Building uses the ref size to find a BuildingSize and
        /// _buildingNum as a 0-based BuildingData index.
        /// </summary>
        FileEvent LoadData(MapType _mapType, string _mapName, out BackgroundObjectInfo[,] _backgroundObjectInfoArray,
            out List<LORLEDOR_Object> _staticObjectList, out List<LORLEDOR_Object> _dynamicObjectList, out List<Record> _recordList,
            ref int _width, ref int _height, BuildingType _buildingType = BuildingType.Default, int _buildingNum = 0) {
            XmlDocument tmp_xd = new XmlDocument();
            ObjectManager om = MonoSingleton<ObjectManager>.Instance;
            switch(_mapType) {
                case (MapType.Scene): {
                    // Resources.Load takes the path without the ".xml" extension.
                    string tmp_dataXmlString = (Resources.Load(m_sceneDataXmlPath + _mapName)).ToString();
                    tmp_xd.LoadXml(tmp_dataXmlString);
                    XmlNode tmp_xn = tmp_xd.SelectSingleNode("MapData");
                    _width = Convert.ToInt32(tmp_xn.Attributes["Width"].Value);
                    _height = Convert.ToInt32(tmp_xn.Attributes["Height"].Value);
                    // The array is sized from the file, so the incoming ref width and height are
                    // ignored for scenes.
                    _backgroundObjectInfoArray = new BackgroundObjectInfo[_width, _height];
                    _staticObjectList = new List<LORLEDOR_Object>();
                    _dynamicObjectList = new List<LORLEDOR_Object>();
                    _recordList = new List<Record>();
                    // background xml
                    Vector3 pos; LORLEDOR_Object obj;
                    foreach(XmlNode child in tmp_xn.ChildNodes[0].ChildNodes) {
                        // Background coordinates are integer cells; the stored Y becomes the
                        // Vector3 z, and Add_BackgroundObject places the object with that
                        // position.
                        pos = new Vector3(Convert.ToInt32(child.Attributes["X"].Value), 0, Convert.ToInt32(child.Attributes["Y"].Value));
                        obj = om.GenerateBackgroundObjectAndGet(child.Attributes["SpriteName"].Value, pos, true);
                        obj.SetSpriteOrderInLayer(Convert.ToInt32(child.Attributes["OrderInLayer"].Value));
                        BackgroundObjectInfo.Add_BackgroundObject(_backgroundObjectInfoArray, pos, obj);
                    }
                    //static xml
                    foreach(XmlNode child in tmp_xn.ChildNodes[1].ChildNodes) {
                        pos = new Vector3((float)Convert.ToDouble(child.Attributes["X"].Value), 0, (float)Convert.ToDouble(child.Attributes["Z"].Value));
                        obj = om.GenerateStaticObjectAndGet(child.Attributes["SpriteName"].Value, pos, true);
                        obj.SetSpriteOrderInLayer(Convert.ToInt32(child.Attributes["OrderInLayer"].Value));
                        // Hooks up the object's listeners, where it is one of the types InitEvent
                        // recognises, right after spawning.
                        InitEvent(obj);
                        _staticObjectList.Add(obj);
                    }
                    //dynamic xml
                    foreach(XmlNode child in tmp_xn.ChildNodes[2].ChildNodes) {
                        pos = new Vector3((float)Convert.ToDouble(child.Attributes["X"].Value), 0, (float)Convert.ToDouble(child.Attributes["Z"].Value));
                        obj = om.GenerateDynamicObjectAndGet(child.Attributes["SpriteName"].Value, pos, true);
                        InitEvent(obj);
                        _dynamicObjectList.Add(obj);
                    }
                    //record xml
                    foreach(XmlNode child in tmp_xn.ChildNodes[3].ChildNodes) {
                        pos = new Vector3((float)Convert.ToDouble(child.Attributes["X"].Value), 0, (float)Convert.ToDouble(child.Attributes["Z"].Value));
                        obj = om.GenerateRecordObjectAndGet(child.Attributes["SpriteName"].Value, pos);
                        if(null != obj) {
                            try {
                                // A RecordType name that does not parse is caught and logged. The
                                // spawned object is kept, but it is not listed and its order is
                                // not set to 1000.
                                _recordList.Add(new Record((RecordType)Enum.Parse(typeof(RecordType), child.Attributes["RecordType"].Value), child.Attributes["SpriteName"].Value, obj));
                                obj.SetSpriteOrderInLayer(1000);
                            } catch(Exception) {
                                Debug.LogError("Error RecordType Name " + child.Attributes["RecordType"].Value);
                            }
                        } else {
                            Debug.LogError("Null record object");
                        }
                    }
                    return FileEvent.Success;
                }
                case (MapType.Building): {
                    // The array is sized from the ref inputs before the file check, so it exists
                    // even when the method fails.
                    _backgroundObjectInfoArray = new BackgroundObjectInfo[_width, _height];
                    _staticObjectList = new List<LORLEDOR_Object>();
                    _dynamicObjectList = new List<LORLEDOR_Object>();
                    _recordList = new List<Record>();
                    // The existence check uses the disk path; the content is then read through
                    // Resources.
                    if(File.Exists(Application.dataPath + "/Resources/" + m_buildingDataXmlPath + _mapName + ".xml")) {
                        #region LoadBuildingXML
                        string tmp_dataXmlString = (Resources.Load(m_buildingDataXmlPath + _mapName)).ToString();
                        tmp_xd.LoadXml(tmp_dataXmlString);
                        foreach(XmlElement tmp_xeTypeChild in tmp_xd.SelectSingleNode("MapData").ChildNodes) {
                            /// _bulidingType == BuildingType.Anything 的情况在源头（MapCreator）已经
                            /// 分析过了得到结果为确定的buildingType
                            if(_buildingType.ToString().Equals(tmp_xeTypeChild.GetAttribute("BuildingType"))) {
                                foreach(XmlElement tmp_xeSizeChild in tmp_xeTypeChild.ChildNodes) {
                                    /// _width _height 长宽由源头（MapCreator）计算得出，包括随机选取长宽的情况，所以这里可以直接比较长宽直接定位
                                    if(_width == Convert.ToInt32(tmp_xeSizeChild.GetAttribute("Width")) && _height == Convert.ToInt32(tmp_xeSizeChild.GetAttribute("Height"))) {
                                        //为了加载同长宽的不同图形数据
                                        /// 在一个长宽的房子节点下（XmlNode类型节点）有多个存储图形数据的节点
                                        /// 使用_buildingNum来标定到第几个图形存储其内部的{4}点
                                        /// 再调用下面的方式进行读取{4}点的图形数据信息
                                        XmlNode tmp_xmlNode = tmp_xeSizeChild.ChildNodes[_buildingNum];

                                        Vector3 pos; LORLEDOR_Object obj;
                                        foreach(XmlNode BackgroundTileChild in tmp_xmlNode.ChildNodes[0].ChildNodes) {
                                            pos = new Vector3(Convert.ToInt32(BackgroundTileChild.Attributes["X"].Value), 0, Convert.ToInt32(BackgroundTileChild.Attributes["Y"].Value));
                                            obj = om.GenerateBackgroundObjectAndGet(BackgroundTileChild.Attributes["SpriteName"].Value, pos, true);
                                            obj.SetSpriteOrderInLayer(Convert.ToInt32(BackgroundTileChild.Attributes["OrderInLayer"].Value));
                                            BackgroundObjectInfo.Add_BackgroundObject(_backgroundObjectInfoArray, pos, obj);
                                        }
                                        foreach(XmlNode staticTileChild in tmp_xmlNode.ChildNodes[1].ChildNodes) {
                                            pos = new Vector3((float)Convert.ToDouble(staticTileChild.Attributes["X"].Value), 0, (float)Convert.ToDouble(staticTileChild.Attributes["Z"].Value));
                                            obj = om.GenerateStaticObjectAndGet(staticTileChild.Attributes["SpriteName"].Value, pos, true);
                                            obj.SetSpriteOrderInLayer(Convert.ToInt32(staticTileChild.Attributes["OrderInLayer"].Value));
                                            InitEvent(obj);
                                            _staticObjectList.Add(obj);
                                        }
                                        foreach(XmlNode dynamicTileChild in tmp_xmlNode.ChildNodes[2].ChildNodes) {
                                            pos = new Vector3((float)Convert.ToDouble(dynamicTileChild.Attributes["X"].Value), 0, (float)Convert.ToDouble(dynamicTileChild.Attributes["Z"].Value));
                                            obj = om.GenerateDynamicObjectAndGet(dynamicTileChild.Attributes["SpriteName"].Value, pos, true);
                                            InitEvent(obj);
                                            _dynamicObjectList.Add(obj);
                                        }
                                        foreach(XmlNode recordTileChild in tmp_xmlNode.ChildNodes[3].ChildNodes) {
                                            pos = new Vector3((float)Convert.ToDouble(recordTileChild.Attributes["X"].Value), 0, (float)Convert.ToDouble(recordTileChild.Attributes["Z"].Value));
                                            obj = om.GenerateRecordObjectAndGet(recordTileChild.Attributes["SpriteName"].Value, pos);
                                            if(null != obj) {
                                                try {
                                                    _recordList.Add(new Record((RecordType)Enum.Parse(typeof(RecordType), recordTileChild.Attributes["RecordType"].Value),
                                                        recordTileChild.Attributes["SpriteName"].Value, obj));
                                                    obj.SetSpriteOrderInLayer(1000);
                                                } catch(Exception) {
                                                    Debug.Log("Error recordType Name " + recordTileChild.Attributes["RecordType"].Value);
                                                }
                                            } else {
                                                Debug.LogError("Null record object");
                                            }
                                        }
                                        // Returns as soon as the first matching type and size is
                                        // loaded.
                                        return FileEvent.Success;
                                    }
                                }
                            }
                        }
                        #endregion
                    } else {
                        return FileEvent.File_NonExistent;
                    }
                    // Reached when the file exists but no type and size pair matched.
                    return FileEvent.Fail;
                }
                default: {
                    // Empty collections and a zero size give callers valid objects on an unknown
                    // type.
                    _backgroundObjectInfoArray = new BackgroundObjectInfo[0, 0];
                    _staticObjectList = new List<LORLEDOR_Object>();
                    _dynamicObjectList = new List<LORLEDOR_Object>();
                    _recordList = new List<Record>();
                    _width = 0;
                    _height = 0;
                    Debug.LogError("Unknow may type");
                    return FileEvent.Fail;
                }
            }
        }

        //判断类型进行初始化，添加监听接收器，如 MapSceneProvider
        static void InitEvent(LORLEDOR_Object _obj) {
            // The checks run in this order and only the first matching type's InitEvent is called.
            // An object of none of these types gets no call.
            if(_obj is Obj_Base_Decorator_Breakable) {
                (_obj as Obj_Base_Decorator_Breakable).InitEvent();
            } else if(_obj is Obj_Base_Wall) {
                (_obj as Obj_Base_Wall).InitEvent();
            } else if(_obj is Obj_Goods) {
                (_obj as Obj_Goods).InitEvent();
            } else if(_obj is Obj_Base_NPC) {
                (_obj as Obj_Base_NPC).InitEvent();
            }
        }

        /// <summary>
        /// Instead of spawning objects, this adds node descriptions to the four layer-info
        /// structures, offset by _minPos. When _isTaskTargetBuilding is set, it marks up to
        /// _targetsCount nodes named _targetName as task targets. The variant is chosen by
        /// _buildingIndex, or at random.
        /// </summary>
        FileEvent LoadBuildingPrefabsData(ref MapBackgroundLayerInfo _mapBackgroundLayerInfo,
            ref MapStaticLayerInfo _mapStaticLayerInfo, ref MapDynamicLayerInfo _mapDynamicLayerInfo, ref MapRecordInfo _mapRecordInfo,
            Vector2 _minPos, Vector2 _size, BuildingType _buildingType, int _buildingIndex,
            string _taskID, TaskTargetType _taskTargetType, bool _isTaskTargetBuilding, int _targetsCount, string _targetName,
            int _groupID = -1) {
            if(!m_isInitBuildingXmlDoc) {
                LoadOrUnloadBuildingXML(true);
            }
            ObjectManager om = MonoSingleton<ObjectManager>.Instance;
            // The full map height from the background layer info is used below to derive static
            // sorting orders.
            int _height = _mapBackgroundLayerInfo.m_height;
            foreach(XmlElement tmp_xeTypeChild in m_buildingXmlDoc.SelectSingleNode("MapData").ChildNodes) {
                if(_buildingType.ToString().Equals(tmp_xeTypeChild.GetAttribute("BuildingType"))) {
                    foreach(XmlElement tmp_xeSizeChild in tmp_xeTypeChild.ChildNodes) {
                        // _size holds floats, but whole-number sizes compare exactly with the
                        // parsed integers.
                        if(_size.x == Convert.ToInt32(tmp_xeSizeChild.GetAttribute("Width")) && _size.y == Convert.ToInt32(tmp_xeSizeChild.GetAttribute("Height"))) {
                            XmlNode tmp_xmlNode;
                            // -1, or an index past Count-1, picks a random variant in 0..Count-1.
                            // With Count 3, an index of 5 gives a random child from 0 to 2, while
                            // an index of 2 gives child 2. This relies on Count matching the
                            // actual number of children, which SaveData and DeleteData maintain.
                            if(_buildingIndex == -1 || _buildingIndex > Convert.ToInt32(tmp_xeSizeChild.GetAttribute("Count")) - 1) {
                                tmp_xmlNode = tmp_xeSizeChild.ChildNodes[UnityEngine.Random.Range(0, Convert.ToInt32(tmp_xeSizeChild.GetAttribute("Count")))];
                            } else {
                                tmp_xmlNode = tmp_xeSizeChild.ChildNodes[_buildingIndex];
                            }
                            SpriteType tmpSpriteType; float pointX, pointY, pointZ;
                            int orderInLayer;
                            foreach(XmlNode tmpNode in tmp_xmlNode.ChildNodes[0].ChildNodes) {
                                try {
                                    tmpSpriteType = (SpriteType)Enum.Parse(typeof(SpriteType), tmpNode.Attributes["SpriteName"].Value);
                                    pointX = Convert.ToInt32(tmpNode.Attributes["X"].Value);
                                    pointY = Convert.ToInt32(tmpNode.Attributes["Y"].Value);
                                    // Cell coordinates are offset and truncated to int. With
                                    // _minPos (10,4), X 2 and Y 3, the node goes to cell (12,7).
                                    _mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(tmpSpriteType), (int)(_minPos.x + pointX),
                                        (int)(_minPos.y + pointY));
                                } catch(Exception) {
                                    Debug.LogError("Error BackgroundNode Name_" + tmpNode.Attributes["SpriteName"].Value);
                                }
                            }
                            MapStaticObjectNode tmpStaticNode;
                            foreach(XmlNode tmpNode in tmp_xmlNode.ChildNodes[1].ChildNodes) {
                                try {
                                    tmpSpriteType = (SpriteType)Enum.Parse(typeof(SpriteType), tmpNode.Attributes["SpriteName"].Value);
                                    pointX = (float)Convert.ToDouble(tmpNode.Attributes["X"].Value);
                                    pointZ = (float)Convert.ToDouble(tmpNode.Attributes["Z"].Value);
                                    // The base order is floor((mapHeight - minPos.y - size.y) *
                                    // 5), so buildings placed lower gain 5 per row, and the stored
                                    // per-object order is added on top. With map height 50,
                                    // minPos.y 10 and size.y 8, the base is 160, and a stored
                                    // order of 3 gives 163.
                                    orderInLayer = Mathf.FloorToInt((_height - _minPos.y - _size.y) * 5f)
                                        + Convert.ToInt32(tmpNode.Attributes["OrderInLayer"].Value);
                                    tmpStaticNode = new MapStaticObjectNode(tmpSpriteType, new Vector2(_minPos.x + pointX, _minPos.y + pointZ), orderInLayer, _groupID);
                                    if(_isTaskTargetBuilding) {
                                        // -1 marks every node with the target name. A positive
                                        // count marks only that many, shared across the static and
                                        // dynamic layers because one local counter is decremented.
                                        // With 2 and three matching statics, the first two are
                                        // marked. With 0, none are marked.
                                        if(_targetsCount == -1 || 0 < _targetsCount) {
                                            if(_targetName.Equals(tmpSpriteType.ToString())) {
                                                tmpStaticNode.m_isTaskTarget = true;
                                                tmpStaticNode.m_taskId = _taskID;
                                                tmpStaticNode.m_taskTargetType = _taskTargetType;
                                                if(0 < _targetsCount) _targetsCount--;
                                            }
                                        }
                                    }
                                    _mapStaticLayerInfo.Add_MapStaticObjectNode(tmpStaticNode);
                                } catch(Exception) {
                                    // Any parse or add failure skips just this node and continues
                                    // with the rest.
                                    Debug.LogError("Error StaticNode Name: " + tmpNode.Attributes["SpriteName"].Value);
                                }
                            }
                            MapDynamicObjectNode tmpDynamicNode;
                            foreach(XmlNode tmpNode in tmp_xmlNode.ChildNodes[2].ChildNodes) {
                                try {
                                    tmpSpriteType = (SpriteType)Enum.Parse(typeof(SpriteType), tmpNode.Attributes["SpriteName"].Value);
                                    pointX = (float)Convert.ToDouble(tmpNode.Attributes["X"].Value);
                                    pointZ = (float)Convert.ToDouble(tmpNode.Attributes["Z"].Value);
                                    // Dynamic nodes carry no sorting order, only position and
                                    // group.
                                    tmpDynamicNode = new MapDynamicObjectNode(tmpSpriteType, new Vector2(_minPos.x + pointX, _minPos.y + pointZ), _groupID);
                                    if(_isTaskTargetBuilding) {
                                        if(_targetsCount == -1 || 0 < _targetsCount) {
                                            if(_targetName.Equals(tmpSpriteType.ToString())) {
                                                tmpDynamicNode.m_isTaskTarget = true;
                                                tmpDynamicNode.m_taskId = _taskID;
                                                tmpDynamicNode.m_taskTargetTye = _taskTargetType;
                                                if(0 < _targetsCount) _targetsCount--;
                                            }
                                        }
                                    }
                                    _mapDynamicLayerInfo.Add_MapDynamicObjectNode(tmpDynamicNode);
                                } catch(Exception) {
                                    Debug.LogError("Error DynamicNode Name: " + tmpNode.Attributes["SpriteName"].Value);
                                }
                            }
                            foreach(XmlNode tmpNode in tmp_xmlNode.ChildNodes[3].ChildNodes) {
                                try {
                                    // RecordType is parsed before SpriteName, and both must be
                                    // enum member names or the record is skipped.
                                    RecordType tmpRecordType = (RecordType)Enum.Parse(typeof(RecordType), tmpNode.Attributes["RecordType"].Value);
                                    tmpSpriteType = (SpriteType)Enum.Parse(typeof(SpriteType), tmpNode.Attributes["SpriteName"].Value);
                                    pointX = (float)Convert.ToDouble(tmpNode.Attributes["X"].Value);
                                    pointZ = (float)Convert.ToDouble(tmpNode.Attributes["Z"].Value);

                                    _mapRecordInfo.Add_MapRecordNode(new MapRecordNode(tmpRecordType, tmpSpriteType.ToString(), new Vector2(_minPos.x + pointX, _minPos.y + pointZ)));
                                } catch(Exception) {
                                    Debug.LogError("Error RecordTypeNode Name: " + tmpNode.Attributes["RecordType"].Value);
                                }
                            }
                            // Success is returned once the matching variant has been processed,
                            // even if some nodes were skipped by the catches.
                            return FileEvent.Success;
                        }
                    }
                }
            }
            // Fail means no BuildingType and BuildingSize pair matched.
            return FileEvent.Fail;
        }

        /// <summary>
        /// 该函数供LWS_Map初始化已知建筑数据时
        /// </summary>
        /// <param name="_mapBackgroundLayerInfo"></param>
        /// <param name="_mapStaticLayerInfo"></param>
        /// <param name="_mapDynamicLayerInfo"></param>
        /// <param name="_mapRecordInfo"></param>
        /// <param name="_minPos"></param>
        /// <param name="_size"></param>
        /// <param name="_buildingConfig"></param>
        /// <param name="_groupID"></param>
        /// <returns></returns>
        FileEvent LoadBuildingPrefabsData(ref MapBackgroundLayerInfo _mapBackgroundLayerInfo,
            ref MapStaticLayerInfo _mapStaticLayerInfo, ref MapDynamicLayerInfo _mapDynamicLayerInfo, ref MapRecordInfo _mapRecordInfo,
            Vector2 _minPos, Vector2 _size, BuildingConfig _buildingConfig,
            int _groupID = -1) {
            // Follows the same steps as the parameter-list overload. The index, task fields and
            // target counter come from _buildingConfig.
            if(!m_isInitBuildingXmlDoc) {
                LoadOrUnloadBuildingXML(true);
            }
            ObjectManager om = MonoSingleton<ObjectManager>.Instance;
            int _height = _mapBackgroundLayerInfo.m_height;
            foreach(XmlElement tmp_xeTypeChild in m_buildingXmlDoc.SelectSingleNode("MapData").ChildNodes) {
                if(_buildingConfig.BuildingType.ToString().Equals(tmp_xeTypeChild.GetAttribute("BuildingType"))) {
                    foreach(XmlElement tmp_xeSizeChild in tmp_xeTypeChild.ChildNodes) {
                        if(_size.x == Convert.ToInt32(tmp_xeSizeChild.GetAttribute("Width")) && _size.y == Convert.ToInt32(tmp_xeSizeChild.GetAttribute("Height"))) {
                            XmlNode tmp_xmlNode;
                            // The same rule applies: -1 or an index past Count-1 selects a random
                            // variant.
                            if(_buildingConfig.BuildingIndexInSibling == -1 || _buildingConfig.BuildingIndexInSibling > Convert.ToInt32(tmp_xeSizeChild.GetAttribute("Count")) - 1) {
                                tmp_xmlNode = tmp_xeSizeChild.ChildNodes[UnityEngine.Random.Range(0, Convert.ToInt32(tmp_xeSizeChild.GetAttribute("Count")))];
                            } else {
                                tmp_xmlNode = tmp_xeSizeChild.ChildNodes[_buildingConfig.BuildingIndexInSibling];
                            }
                            SpriteType tmpSpriteType; float pointX, pointY, pointZ;
                            int orderInLayer;
                            foreach(XmlNode tmpNode in tmp_xmlNode.ChildNodes[0].ChildNodes) {
                                try {
                                    tmpSpriteType = (SpriteType)Enum.Parse(typeof(SpriteType), tmpNode.Attributes["SpriteName"].Value);
                                    pointX = Convert.ToInt32(tmpNode.Attributes["X"].Value);
                                    pointY = Convert.ToInt32(tmpNode.Attributes["Y"].Value);
                                    _mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(tmpSpriteType), (int)(_minPos.x + pointX),
                                        (int)(_minPos.y + pointY));
                                } catch(Exception) {
                                    Debug.LogError("Error BackgroundNode Name: " + tmpNode.Attributes["SpriteName"].Value);
                                }
                            }
                            MapStaticObjectNode tmpStaticNode;
                            foreach(XmlNode tmpNode in tmp_xmlNode.ChildNodes[1].ChildNodes) {
                                try {
                                    tmpSpriteType = (SpriteType)Enum.Parse(typeof(SpriteType), tmpNode.Attributes["SpriteName"].Value);
                                    pointX = (float)Convert.ToDouble(tmpNode.Attributes["X"].Value);
                                    pointZ = (float)Convert.ToDouble(tmpNode.Attributes["Z"].Value);
                                    // Uses the same sorting formula as the other overload, based
                                    // on the background layer's map height.
                                    orderInLayer = Mathf.FloorToInt((_height - _minPos.y - _size.y) * 5f)
                                        + Convert.ToInt32(tmpNode.Attributes["OrderInLayer"].Value);
                                    tmpStaticNode = new MapStaticObjectNode(tmpSpriteType, new Vector2(_minPos.x + pointX, _minPos.y + pointZ), orderInLayer, _groupID);
                                    if(_buildingConfig.IsTaskTargetBuilding) {
                                        if(_buildingConfig.TargetsCount == -1 || 0 < _buildingConfig.TargetsCount) {
                                            if(_buildingConfig.TargetName.Equals(tmpSpriteType.ToString())) {
                                                tmpStaticNode.m_isTaskTarget = true;
                                                tmpStaticNode.m_taskId = _buildingConfig.TaskId;
                                                tmpStaticNode.m_taskTargetType = _buildingConfig.TaskTargetType;
                                                // This decrements the config's own counter, so the
                                                // caller's BuildingConfig sees the reduced count
                                                // afterwards; -1 means no limit, since the check
                                                // accepts -1 and the counter is only decremented
                                                // while it is positive.
                                                if(0 < _buildingConfig.TargetsCount) _buildingConfig.TargetsCount--;
                                            }
                                        }
                                    }
                                    _mapStaticLayerInfo.Add_MapStaticObjectNode(tmpStaticNode);
                                } catch(Exception) {
                                    Debug.LogError("Error StaticNode Name: " + tmpNode.Attributes["SpriteName"].Value);
                                }
                            }
                            MapDynamicObjectNode tmpDynamicNode;
                            foreach(XmlNode tmpNode in tmp_xmlNode.ChildNodes[2].ChildNodes) {
                                try {
                                    tmpSpriteType = (SpriteType)Enum.Parse(typeof(SpriteType), tmpNode.Attributes["SpriteName"].Value);
                                    pointX = (float)Convert.ToDouble(tmpNode.Attributes["X"].Value);
                                    pointZ = (float)Convert.ToDouble(tmpNode.Attributes["Z"].Value);
                                    tmpDynamicNode = new MapDynamicObjectNode(tmpSpriteType, new Vector2(_minPos.x + pointX, _minPos.y + pointZ), _groupID);
                                    if(_buildingConfig.IsTaskTargetBuilding) {
                                        if(_buildingConfig.TargetsCount == -1 || 0 < _buildingConfig.TargetsCount) {
                                            if(_buildingConfig.TargetName.Equals(tmpSpriteType.ToString())) {
                                                tmpDynamicNode.m_isTaskTarget = true;
                                                tmpDynamicNode.m_taskId = _buildingConfig.TaskId;
                                                tmpDynamicNode.m_taskTargetTye = _buildingConfig.TaskTargetType;
                                                // Shares the counter with the static layer above, so
                                                // targets already marked among static nodes reduce
                                                // how many dynamic nodes can be marked.
                                                if(0 < _buildingConfig.TargetsCount) _buildingConfig.TargetsCount--;
                                            }
                                        }
                                    }
                                    _mapDynamicLayerInfo.Add_MapDynamicObjectNode(tmpDynamicNode);
                                } catch(Exception) {
                                    Debug.LogError("Error DynamicNode Name: " + tmpNode.Attributes["SpriteName"].Value);
                                }
                            }
                            foreach(XmlNode tmpNode in tmp_xmlNode.ChildNodes[3].ChildNodes) {
                                try {
                                    RecordType tmpRecordType = (RecordType)Enum.Parse(typeof(RecordType), tmpNode.Attributes["RecordType"].Value);
                                    tmpSpriteType = (SpriteType)Enum.Parse(typeof(SpriteType), tmpNode.Attributes["SpriteName"].Value);
                                    pointX = (float)Convert.ToDouble(tmpNode.Attributes["X"].Value);
                                    pointZ = (float)Convert.ToDouble(tmpNode.Attributes["Z"].Value);

                                    _mapRecordInfo.Add_MapRecordNode(new MapRecordNode(tmpRecordType, tmpSpriteType.ToString(), new Vector2(_minPos.x + pointX, _minPos.y + pointZ)));
                                } catch(Exception) {
                                    // A failing record logs its RecordType text and is skipped.
                                    Debug.LogError("Error recordnode name: " + tmpNode.Attributes["RecordType"].Value);
                                }
                            }
                            return FileEvent.Success;
                        }
                    }
                }
            }
            return FileEvent.Fail;
        }

        /// <summary>
        /// Scene deletes the whole file. Building removes the 1-based variant _buildingNum from the
        /// matching type and size, removes size and type nodes that become empty, and writes the
        /// file back.
        /// </summary>
        FileEvent DeleteData(MapType _mapType, string _mapName, int _width = 0, int _height = 0,
            BuildingType _buildingType = BuildingType.Default, int _buildingNum = 0) {
            #region DeleteBuildingData
            XmlDocument tmp_xd = new XmlDocument();
            string filePath;
            switch(_mapType) {
                case (MapType.Scene): {
                    filePath = Application.dataPath + "/Resources/" + m_sceneDataXmlPath + _mapName + ".xml";
                    if(File.Exists(filePath)) {
                        File.Delete(filePath);
                        return FileEvent.Success;
                    }else{
                        return FileEvent.File_NonExistent;
                    }
                }
                case (MapType.Building): {

                    filePath = Application.dataPath + "/Resources/" + m_buildingDataXmlPath + _mapName + ".xml";
                    if(File.Exists(filePath)) {
                        // Reads through Resources but saves to the disk path below.
                        string tmp_dataXmlString = (Resources.Load(m_buildingDataXmlPath + _mapName)).ToString();
                        tmp_xd.LoadXml(tmp_dataXmlString);
                        foreach(XmlElement tmp_xeTypeChild in tmp_xd.SelectSingleNode("MapData").ChildNodes) {
                            if(_buildingType.ToString().Equals(tmp_xeTypeChild.GetAttribute("BuildingType"))) {
                                foreach(XmlElement tmp_xeSizeChild in tmp_xeTypeChild.ChildNodes) {
                                    if(_width == Convert.ToInt32(tmp_xeSizeChild.GetAttribute("Width")) && _height == Convert.ToInt32(tmp_xeSizeChild.GetAttribute("Height"))) {
                                        int tmp_count = Convert.ToInt32(tmp_xeSizeChild.Attributes["Count"].Value);
                                        // Valid numbers run from 1 to Count. With Count 3 and
                                        // _buildingNum 2, ChildNodes[1] is removed and Count
                                        // becomes 2. A number of 0 or 4 returns Fail and leaves
                                        // the file untouched.
                                        if(_buildingNum <= tmp_count && _buildingNum > 0) {
                                            tmp_xeSizeChild.RemoveChild(tmp_xeSizeChild.ChildNodes[_buildingNum - 1]);
                                            // Removing the last variant drops its BuildingSize,
                                            // and then the BuildingType too once it has no sizes
                                            // left.
                                            if(tmp_count == 1) {
                                                tmp_xeTypeChild.RemoveChild(tmp_xeSizeChild);
                                                if(tmp_xeTypeChild.ChildNodes.Count == 0) {
                                                    tmp_xd.SelectSingleNode("MapData").RemoveChild(tmp_xeTypeChild);
                                                }
                                            } else {
                                                tmp_xeSizeChild.SetAttribute("Count", (tmp_count = tmp_count - 1).ToString());
                                            }
                                            tmp_xd.Save(filePath);
                                            return FileEvent.Success;
                                        } else {
                                            return FileEvent.Fail;
                                        }
                                    }
                                }
                                // Only the first type node with this name is searched. If it has
                                // no matching size, the result is Fail.
                                return FileEvent.Fail;
                            }
                        }
                        return FileEvent.Fail;
                    } else {
                        // A missing building file returns Fail, while a missing scene file returns
                        // File_NonExistent.
                        return FileEvent.Fail;
                    }
                    #endregion

                }
                default: {
                    Debug.LogError("Unknow map type");
                    return FileEvent.Fail;
                }
            }
        }
    }
}
