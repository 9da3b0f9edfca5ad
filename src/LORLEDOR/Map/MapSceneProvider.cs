/*
 * Turns a map data model (MapGlobalModelBase) into scene objects through ObjectManager. Init must
 * run first to cache ObjectManager. BuildMapObject copies the map size, then builds the
 * background, static and dynamic layers in that order, and each pass replaces ObjectManager's
 * matching collection with a new one. The static and dynamic passes set group ids, assign task
 * roles and hook up event listeners by object type; the single-node overloads add one object to
 * the existing lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    /// <summary>
    /// String-keyed so the Inspector can hold scene settings; MapManagement looks entries up by
    /// SceneType name.
    /// </summary>
    [System.Serializable]
    public class SceneSettingDictionary : SerializableDictionary<string, SceneSetting> { }

    /// <summary>
    /// 地图层提供类.
    /// </summary>
    public class MapSceneProvider : MonoSingleton<MapSceneProvider>
    {
        /// <summary>
        /// 地图管理器.
        /// </summary>
        ObjectManager m_objectManager = null;

        /// <summary>
        /// Must be called before any Build method, since they all use the cached ObjectManager.
        /// </summary>
        public void Init()
        {
            m_objectManager = ObjectManager.Instance;
        }

        /// <summary>
        /// 建造地图.
        /// </summary>
        /// <param name="_mapGlobalModel">地图数据层</param>
        public void BuildMapObject(MapGlobalModelBase _mapGlobalModel)
        {
            // The map size is stored before any layer is built.
            m_objectManager.m_mapWidth = _mapGlobalModel.m_mapWidth;
            m_objectManager.m_mapHeight = _mapGlobalModel.m_mapHeight;

            BuildBackGroundObject(_mapGlobalModel);
            BuildStaticObject(_mapGlobalModel);
            BuildDynamicObject(_mapGlobalModel);
        }

        /// <summary>
        /// 建造背景物体.
        /// </summary>
        /// <param name="_mapGlobalModel">地图数据层</param>
        public void BuildBackGroundObject(MapGlobalModelBase _mapGlobalModel)
        {
            // A fresh array on each build, indexed [x, y]; Add_BackgroundObject records each
            // sprite in its cell as it is created.
            m_objectManager.m_backgroundObjectInfoArray = new BackgroundObjectInfo[_mapGlobalModel.m_mapWidth, _mapGlobalModel.m_mapHeight];

            // x runs over the width and y over the height, matching the array's [width, height]
            // order; swapping the bounds breaks non-square maps.
            for (int x = 0; x < _mapGlobalModel.m_mapWidth; x++)
            {
                for (int y = 0; y < _mapGlobalModel.m_mapHeight; y++)
                {
                    // Each cell holds a linked list of stacked ground nodes, so one cell can yield
                    // several sprites, each with its own order in layer. An empty cell yields
                    // none.
                    for (MapBackgroundObjectNode item = _mapGlobalModel.m_mapBackgroundLayerInfo.m_mapBackgroundObjectNodesArray[x, y]; item != null; item = item.m_next)
                    {
                        Vector3 _position3D = new Vector3(x, 0, y); //生成位置
                        SpriteType _spriteType = item.m_cellType;

                        //判断是否为可变地表
                        if (_spriteType == SpriteType.Ground_Grass_Grass || _spriteType == SpriteType.Ground_Ground_Ground_Earth)
                        {
                            _spriteType = RandomSearchTable.GetRandomCellType(_spriteType, x * _mapGlobalModel.m_mapWidth * y);
                        }

                        LORLEDOR_Object obj = m_objectManager.GenerateBackgroundObjectAndGet(_spriteType.ToString(), _position3D);

                        //生成地表
                        if (obj)
                        {
                            BackgroundObjectInfo.Add_BackgroundObject(m_objectManager.m_backgroundObjectInfoArray, _position3D, obj);
                            obj.SetSpriteOrderInLayer(item.m_orderInLayer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 建造静态物体.
        /// </summary>
        /// <param name="_mapGlobalModel">地图数据层</param>
        public void BuildStaticObject(MapGlobalModelBase _mapGlobalModel)
        {
            // The list is replaced, so objects from an earlier build are no longer tracked here.
            m_objectManager.m_staticObjectList = new List<LORLEDOR_Object>();
            foreach (MapStaticObjectNode _staticObject in _mapGlobalModel.m_mapStaticLayerInfo.m_mapStaticObjectList)
            {
                SpriteType _spriteType = _staticObject.m_spriteType;

                //判断是否为可变地表
                if (_spriteType == SpriteType.Decorator7_Decorator_Tree_1)
                {
                    _spriteType = RandomSearchTable.GetRandomCellType(_spriteType, (int)(_staticObject.m_position.x * _mapGlobalModel.m_mapWidth * _staticObject.m_position.y));
                }
                //生成静态物体
                LORLEDOR_Object obj = m_objectManager.GenerateStaticObjectAndGet(_spriteType.ToString(), new Vector3(_staticObject.m_position.x, 0, _staticObject.m_position.y), false);
                // A task-target node needs an object that implements ITaskTarget, because the as
                // cast yields null otherwise. In this pass only breakable decorators and walls get
                // InitEvent.
                if (obj)
                {
                    obj.SetSpriteOrderInLayer(_staticObject.m_orderInLayer);
                    //设定groupId
                    obj.m_groupId = _staticObject.m_groupID;
                    //判断是否为任务目标
                    if (_staticObject.m_isTaskTarget)
                    {
                        (obj as ITaskTarget).InitTask(_staticObject.m_taskId);
                    }
                    //判断类型进行初始化，添加监听接收器
                    if(obj is Obj_Base_Decorator_Breakable)
                    {
                        (obj as Obj_Base_Decorator_Breakable).InitEvent();
                    }else if(obj is Obj_Base_Wall)
                    {
                        (obj as Obj_Base_Wall).InitEvent();
                    }
                    m_objectManager.m_staticObjectList.Add(obj);
                }
            }
        }
        /// <summary>
        /// 建造静态物体.
        /// </summary>
        /// <param name="_staticObjectNode">物体结构树</param>
        public LORLEDOR_Object BuildStaticObject(MapStaticObjectNode _staticObjectNode)
        {
            // Adds one static object without tree randomization and, unlike the whole-map pass,
            // also runs InitEvent for Obj_Goods. It returns null when spawning fails, and
            // m_staticObjectList must already exist.
            LORLEDOR_Object obj = m_objectManager.GenerateStaticObjectAndGet( _staticObjectNode.m_spriteType.ToString(), 
                new Vector3(_staticObjectNode.m_position.x, 0, _staticObjectNode.m_position.y), false);
            //生成静态物体
            if (obj)
            {
                obj.SetSpriteOrderInLayer(_staticObjectNode.m_orderInLayer);
                //设定groupId
                obj.m_groupId = _staticObjectNode.m_groupID;
               
                //判断是否为任务目标
                if (_staticObjectNode.m_isTaskTarget)
                {
                    (obj as ITaskTarget).InitTask(_staticObjectNode.m_taskId);
                }
                //判断类型进行初始化，添加监听接收器
                if (obj is Obj_Base_Decorator_Breakable)
                {
                    (obj as Obj_Base_Decorator_Breakable).InitEvent();
                }
                else if (obj is Obj_Base_Wall)
                {
                    (obj as Obj_Base_Wall).InitEvent();
                }else if( obj is Obj_Goods)
                {
                    (obj as Obj_Goods).InitEvent();
                }
                m_objectManager.m_staticObjectList.Add(obj);
            }
            return obj;
        }

        /// <summary>
        /// 建造动态物体.
        /// </summary>
        /// <param name="_mapGlobalModel">地图数据层</param>
        public void BuildDynamicObject(MapGlobalModelBase _mapGlobalModel)
        {
            // Replaces the list, so earlier dynamic objects are no longer tracked here.
            m_objectManager.m_dynamicObjectList = new List<LORLEDOR_Object>();
            foreach (MapDynamicObjectNode _dynamicObject in _mapGlobalModel.m_mapDynamicLayerInfo.m_mapDynamicObjectList)
            {
                //生成动态物体
                LORLEDOR_Object obj = m_objectManager.GenerateDynamicObjectAndGet(
                    _dynamicObject.m_spriteType.ToString(), new Vector3(_dynamicObject.m_position.x, 0, _dynamicObject.m_position.y));
                if (obj)
                {
                    //设定groupId
                    obj.m_groupId = _dynamicObject.m_groupID;
                    //判断是否为任务目标
                    if (_dynamicObject.m_isTaskTarget)
                    {
                        // Dispatch-type targets are task givers and need ITaskPublisher; every
                        // other target type needs ITaskTarget.
                        if(_dynamicObject.m_taskTargetTye== TaskTargetType.NPC_Dispatch)
                        {
                            //是否为任务发布者
                            (obj as ITaskPublisher).InitPublishTask(_dynamicObject.m_taskId);
                        }
                        else
                        {
                            (obj as ITaskTarget).InitTask(_dynamicObject.m_taskId);
                        }
                    }
                    // NPCs get InitEvent whether or not they are task targets.
                    if(obj is Obj_Base_NPC)
                    {
                        (obj as Obj_Base_NPC).InitEvent();
                    }
                    m_objectManager.m_dynamicObjectList.Add(obj);
                }
            }
        }
        /// <summary>
        /// 建造动态物体.
        /// </summary>
        /// <param name="_mapDynamicObjectNode">物体结构树</param>
        public LORLEDOR_Object BuildDynamicObject(MapDynamicObjectNode _mapDynamicObjectNode)
        {
            //生成动态物体
            LORLEDOR_Object obj = m_objectManager.GenerateDynamicObjectAndGet(
                _mapDynamicObjectNode.m_spriteType.ToString(), new Vector3(_mapDynamicObjectNode.m_position.x, 0, _mapDynamicObjectNode.m_position.y));
            // Adds to the existing m_dynamicObjectList and returns the object, or null. Unlike the
            // whole-map pass, a dispatch-type target gets no task setup here, and no NPC gets
            // InitEvent.
            if (obj)
            {
                //设定groupId
                obj.m_groupId = _mapDynamicObjectNode.m_groupID;
                if (_mapDynamicObjectNode.m_isTaskTarget)
                {
                    if (_mapDynamicObjectNode.m_taskTargetTye == TaskTargetType.NPC_Dispatch)
                    {
                    }
                    else
                    {
                        (obj as ITaskTarget).InitTask(_mapDynamicObjectNode.m_taskId);
                    }
                }
                m_objectManager.m_dynamicObjectList.Add(obj);
            }
            return obj;
        }
    }
}
