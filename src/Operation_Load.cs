/*
 * Records a map load: the map type and building type before and after, and the loaded map's
 * objects in separate background, static and dynamic lists. The constructor copies each list and
 * raises m_referenceCount once per live entry in each list. Null or destroyed entries are copied
 * without counting. All three list arguments must be non-null, since each is enumerated directly.
 */
using System.Collections.Generic;

namespace Multiverse
{
    namespace LORLEDOR
    {
        namespace Map
        {
            public class Operation_Load : EditorOperation
            {
                public MapType m_preMapType;
                public MapType m_postMapType;
                public BuildingType m_preBuildingType;
                public BuildingType m_postBuildingType;
                public List<LORLEDOR_Object> m_loadMapBackgroundObjectList;
                public List<LORLEDOR_Object> m_loadMapStaticObjectList;
                public List<LORLEDOR_Object> m_loadMapDynamicObjectList;

                /// <summary>
                /// The pre value comes before the post value for each kind: map types first, then
                /// building types, then the three object lists in background, static, dynamic
                /// order.
                /// </summary>
                public Operation_Load(MapType _preMapType, MapType _postMapType, BuildingType _preBuildingType, BuildingType _postBuildingType, List<LORLEDOR_Object> _loadMapBackgroundObjectList, List<LORLEDOR_Object> _loadMapStaticObjectList, List<LORLEDOR_Object> _loadMapDynamicObjectList)
                {
                    m_editorOperation = EditorOperationEnum.Load;

                    // Types are kept for both sides, but objects are kept only for the loaded map.
                    m_preMapType = _preMapType;
                    m_postMapType = _postMapType;
                    m_preBuildingType = _preBuildingType;
                    m_postBuildingType = _postBuildingType;

                    m_loadMapBackgroundObjectList = new List<LORLEDOR_Object>();
                    m_loadMapStaticObjectList = new List<LORLEDOR_Object>();
                    m_loadMapDynamicObjectList = new List<LORLEDOR_Object>();

                    foreach (LORLEDOR_Object tmpObj in _loadMapBackgroundObjectList)
                    {
                        if (tmpObj)
                        {
                            tmpObj.m_referenceCount++;
                        }
                        m_loadMapBackgroundObjectList.Add(tmpObj);
                    }

                    foreach (LORLEDOR_Object tmpObj in _loadMapStaticObjectList)
                    {
                        if (tmpObj)
                        {
                            tmpObj.m_referenceCount++;
                        }
                        m_loadMapStaticObjectList.Add(tmpObj);
                    }

                    foreach (LORLEDOR_Object tmpObj in _loadMapDynamicObjectList)
                    {
                        if (tmpObj)
                        {
                            tmpObj.m_referenceCount++;
                        }
                        m_loadMapDynamicObjectList.Add(tmpObj);
                    }
                }
            }
        }
    }
}
