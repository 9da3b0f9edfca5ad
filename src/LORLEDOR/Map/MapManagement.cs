/*
 * Builds one playable map at a time. GenerateScene clears the three object layers and the navmesh,
 * then picks a SceneSetting: a weighted draw for RandomLand, or a dictionary lookup by enum name
 * for other types. It then either writes task targets and the setting into MapGenerateManager's
 * shared config and runs random generation, or loads a saved map by name. TaskTarget values from
 * TaskManager become task-marked BuildingConfig entries in that same config, so they must be added
 * before generation reads it. m_isCleaning stays true while a map is being torn down or built.
 * Loaded maps bake the navmesh at once, while BakeNavMesh() bakes after a one-second delay in a
 * coroutine.
 */
using Multiverse.LORLEDOR.Map.Village;
using Multiverse.LORLEDOR.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using static Multiverse.LORLEDOR.Map.SaveAndLoadManager;

namespace Multiverse.LORLEDOR.Map
{
    /// <summary>
    /// One task's request for an object to be placed in the map. The constructor always starts
    /// m_isGenerated as false, and GenerateTaskTarget turns inner-building targets into
    /// BuildingConfig entries.
    /// </summary>
    public struct TaskTarget
    {
        public string m_taskId;
        public bool m_isInnerBuilding;
        public string m_targetName;
        public TaskTargetType m_taskTargetType;
        public int m_targetsCount;
        public int m_minCount;
        public bool m_isGenerated;
        public TaskTarget(string _taskId, string _targetName, TaskTargetType _taskTargetType, bool _isInnerBuilding, int _targetsCount, int _minCount)
        {
            m_taskId = _taskId;
            m_targetName = _targetName;
            m_taskTargetType = _taskTargetType;
            m_isInnerBuilding = _isInnerBuilding;
            m_targetsCount = _targetsCount;
            m_minCount = _minCount;
            m_isGenerated = false;
        }
    }
    /// <summary>
    /// 场景设置
    /// </summary>
    [Serializable]
    public class SceneSetting
    {
        public string m_name;
        public bool m_isBoss;
        /// <summary>
        /// When true, GenerateScene loads the saved map named m_customSceneName instead of
        /// generating one, and skips both task targets and SettingGenerateConfig.
        /// </summary>
        public bool m_isPrefab;
        public string m_customSceneName;
        /// <summary>
        /// Passed to the random generator and used by both type switches, so a setting reached
        /// through RandomLand still builds and decorates as this type.
        /// </summary>
        public SceneType m_autoGenerationSceneType;
        [Tooltip("Min Length of map")]
        //最小长度
        [Range(50, 200)] public int Common_MinMapLength;
        [Tooltip("Max Length of map")]
        //最大长度
        [Range(50, 200)] public int Common_MaxMapLength;
        //地图完整度系数
        [Tooltip("Map center size Percentage")]
        [Range(10, 80)] public int Common_MapFullDegree;
        [Tooltip("Map Irregularity Degree")]
        //地图不规则度
        [Range(2, 15)] public int Common_MapIrregularityDegree;
        //用户增加地图内生成物体
        public List<BuildingConfig> Common_CustomBuilding;
        //用户增加地图内地表
        public List<TerrianConfig> Common_CustomTerrian;
        //用户增加地图内npc
        public List<NPCConfig> Common_CustomNPC;
        public ForestConfig[] Village_CustomForest;
        [Range(0, 100)]
        public int m_randonLandProbalility;
        /// <summary>
        /// In GenerateScene this runs after the config's Init and after GenerateSceneTarget, so it
        /// appends to any CustomBuilding entries the task targets already added.
        /// </summary>
        public static void SettingGenerateConfig(SceneSetting _sceneSetting)
        {
            MapGenerateConfigBase config = MapGenerateManager.Instance.m_mapGenerateConfig;
            // The seed is the running time in milliseconds, kept below 10000. For example,
            // Time.time 12.3456 gives 12345 % 10000 = 2345.
            config.Seed = (int)(Time.time * 1000) % 10000;
            config.MinMapLength = _sceneSetting.Common_MinMapLength;
            config.MaxMapLength = _sceneSetting.Common_MaxMapLength;
            config.MapFullDegree = _sceneSetting.Common_MapFullDegree;
            config.MapIrregularityDegree = _sceneSetting.Common_MapIrregularityDegree;

            // A null config list takes the setting's own list instance; otherwise the setting's
            // entries are appended. A null setting list leaves the config list as it was. Terrain
            // and NPCs follow the same pattern.
            if (config.CustomBuilding == null)
            {
                config.CustomBuilding = _sceneSetting.Common_CustomBuilding;
            }
            else if (_sceneSetting.Common_CustomBuilding != null)
            {
                config.CustomBuilding.AddRange(_sceneSetting.Common_CustomBuilding);
            }
            if (config.CustomTerrian == null)
            {
                config.CustomTerrian = _sceneSetting.Common_CustomTerrian;
            }
            else if (_sceneSetting.Common_CustomTerrian != null)
            {
                config.CustomTerrian.AddRange(_sceneSetting.Common_CustomTerrian);
            }

            if (config.CustomNPC == null)
            {
                config.CustomNPC = _sceneSetting.Common_CustomNPC;
            }
            else if (_sceneSetting.Common_CustomNPC != null)
            {
                config.CustomNPC.AddRange(_sceneSetting.Common_CustomNPC);
            }

            //自动生成场景的分配参数
            switch (_sceneSetting.m_autoGenerationSceneType)
            {
                case SceneType.Village:
                    // The as cast yields null unless the shared config really is a
                    // VillageMapGenerateConfig, so a Village setting needs that config type.
                    VillageMapGenerateConfig configV = config as VillageMapGenerateConfig;
                    configV.CustomForest = _sceneSetting.Village_CustomForest;
                    break;
                case SceneType.RubbishDump:

                    break;
                case SceneType.IndustrialArea:

                    break;
                case SceneType.SnowDesert:

                    break;
                case SceneType.Town:

                    break;
                default:

                    break;
            }
        }
    }
    /// <summary>
    /// Singleton that other code calls to build, clear and re-bake the current map.
    /// </summary>
    public class MapManagement : MonoSingleton<MapManagement>
    {
        public GameObject m_mapGenerator;
        public GameObject m_mapEditor;
        public GameObject m_navMesh;
        public Sprite m_villageMapBackground_Ground;
        public SceneSettingDictionary m_sceneSettingDictionary;
        //使用randomland的场景组
        public List<SceneSetting> m_randomLandSceneSettingList;
        [HideInInspector]
        public bool m_isBossCurrent;//当前地图是否为Boss内容地图
        [HideInInspector]
        public bool m_isCleaning;//正在清空地图中
        [HideInInspector]
        public int m_currentSceneIndex;//当前场景下标
        [HideInInspector]
        public int m_mainTasksCount;//当前地图主任务数量
        bool isBakingNavmesh;
        /// <summary>
        /// Set true by every CleanScene and false by LockGenerateDiglett, so holes are allowed in
        /// each map only until the first lock.
        /// </summary>
        bool m_canGenerateDiglett;//能否生成地洞
        SceneType m_currentSceneType;//当前地图的类型
        #region public

        /// <summary>
        /// Init
        /// </summary>
        private void Awake()
        {
            m_currentSceneIndex = 0;
            // Starts in the cleaning state, so the map does not read as ready until a
            // GenerateScene call finishes.
            m_isCleaning = true;
            isBakingNavmesh = false;
        }
        /// <summary>
        /// Resets the scene index and empties the map; it does not build a new one.
        /// </summary>
        public void Init()
        {
            m_currentSceneIndex = 0;
            CleanScene();
        }
        /// <summary>
        /// 能否生成地洞
        /// </summary>
        /// <returns></returns>
        public bool CanGenerateDiglett()
        {
            return m_canGenerateDiglett;
        }
        /// <summary>
        /// 锁定不能生成地洞
        /// </summary>
        public void LockGenerateDiglett()
        {
            m_canGenerateDiglett = false;
        }
        /// <summary>
        /// 根据type生成地图
        /// </summary>
        /// <param name="_sceneType"></param>
        /// <returns></returns>
        public bool GenerateScene(SceneType _sceneType)
        {
            //检查参数，清除原有物体
            CleanScene();
            m_currentSceneType = _sceneType;
            SceneSetting sceneSetting = null;
            // RandomLand picks a setting by weight. With weights 30 and 70, the total is 100 and
            // the integer draw is 0 to 99. A draw of 30 or less stops at the first setting, and 31
            // to 99 reaches the second.
            if (_sceneType == SceneType.RandomLand)
            {//随机落点方式
                if (m_randomLandSceneSettingList != null && m_randomLandSceneSettingList.Count > 0)
                {
                    int totalSum = 0;
                    foreach (SceneSetting item in m_randomLandSceneSettingList)
                    {
                        totalSum += item.m_randonLandProbalility;
                    }
                    int randomValue= UnityEngine.Random.Range(0, totalSum);
                    totalSum = 0;
                    foreach (SceneSetting item in m_randomLandSceneSettingList)
                    {
                        totalSum += item.m_randonLandProbalility;
                        if (totalSum >= randomValue)
                        {
                            sceneSetting = item;
                            break;
                        }
                    }

                }
                else
                {
                    // Returning false here or below leaves the scene already emptied by
                    // CleanScene, with nothing built.
                    Debug.LogError("Cant find randomland setting_" + _sceneType);
                    return false;
                }
            }else
            {//确定的地图类型
                // Settings are keyed by the enum's name, so a dictionary key must match
                // SceneType.ToString() exactly.
                m_sceneSettingDictionary.TryGetValue(_sceneType.ToString(), out sceneSetting);
                if (sceneSetting == null)
                {
                    Debug.LogError("Cant find scene setting_" + _sceneType);
                    return false;
                }
            }
            m_isCleaning = true;
            // Runs the config's Init before task targets and setting data are written into it.
            MapGenerateManager.Instance.m_mapGenerateConfig.Init();//初始化一下
                                                                   //当前地图通过任务系统分配建筑任务
            //在scene setting中配置当前场景信息
            if (!sceneSetting.m_isPrefab)
            {
                // Task targets go in first, so their BuildingConfig entries are already in
                // CustomBuilding when SettingGenerateConfig appends the setting's buildings and
                // the generator reads the list.
                GenerateSceneTarget(_sceneType);
                SceneSetting.SettingGenerateConfig(sceneSetting);
                //根据当前场景信息生成地图
                GenerateRandomScene(sceneSetting.m_autoGenerationSceneType);
            }
            else
            {
                GenerateCustomScene(sceneSetting.m_customSceneName);
                // Loaded maps put the player at the fixed point (5, 0, 5).
                UIManager.Instance.m_player.transform.position = new Vector3(5, 0, 5);
            }
            // Only Village assigns a ground background sprite. CleanScene set the sprite to null,
            // so every other type leaves it empty.
            switch (sceneSetting.m_autoGenerationSceneType)
            {
                case SceneType.Village:
                    ObjectManager.Instance.m_mapBackgroundLayer_Ground.GetComponent<SpriteRenderer>().sprite = m_villageMapBackground_Ground;
                    break;
                case SceneType.RubbishDump:

                    break;
                case SceneType.IndustrialArea:

                    break;
                case SceneType.SnowDesert:

                    break;
                case SceneType.Town:

                    break;
                default:
                   
                    break;
            }
            BackgounrdViewController.Instance.Init();
            // Cleared only on the success path; both early returns come before it is set.
            m_isCleaning = false;
            return true;
        }
        /// <summary>
        /// Builds a Village map directly, skipping the setting lookup, the config Init, task
        /// targets and SettingGenerateConfig, so the generator uses whatever the config already
        /// holds.
        /// </summary>
        public bool GenerateScene(bool _isTest)
        {            //检查参数，清除原有物体
            CleanScene();
            m_isCleaning = true;
            
            GenerateRandomScene(SceneType.Village);
            ObjectManager.Instance.m_mapBackgroundLayer_Ground.GetComponent<SpriteRenderer>().sprite = m_villageMapBackground_Ground;

            BackgounrdViewController.Instance.Init();
            m_isCleaning = false;
            return true;
        }
        /// <summary>
        /// 生成当前场景任务物体
        /// </summary>
        public void GenerateTaskTarget(List<TaskTarget> taskTargetList)
        {
            // Replaces the config's TaskTargetList with the given list. Each inner-building target
            // that SaveAndLoadManager can resolve adds one task-marked BuildingConfig with that
            // prefab's type, footprint and sibling index. A target that cannot be resolved, or one
            // outside buildings, is only logged.
            MapGenerateConfigBase config = MapGenerateManager.Instance.m_mapGenerateConfig;

            config.TaskTargetList = taskTargetList;
            for (int i = 0; i < config.TaskTargetList.Count; i++)
            {
                TaskTarget item = config.TaskTargetList[i];
                if (item.m_isInnerBuilding)
                {
                    BuildingType subType;
                    Vector2 subSize;
                    int prefabIndex;
                    // m_minCount goes into the lookup. The out values give the building type, the
                    // footprint and the prefab's sibling index, which fill the new entry.
                    if (SaveAndLoadManager.Instance.GetBuildingPrefabIndexByObject(item.m_targetName, item.m_taskTargetType, out subType, out subSize, out prefabIndex,item.m_minCount))
                    {
                        if (config.CustomBuilding == null)
                        {
                            config.CustomBuilding = new List<BuildingConfig>();
                        }
                        BuildingConfig targetBuilding = new BuildingConfig();
                        targetBuilding.IsTaskTargetBuilding = true;
                        targetBuilding.TaskId = item.m_taskId;
                        targetBuilding.TargetName = item.m_targetName;
                        targetBuilding.TaskTargetType = item.m_taskTargetType;
                        targetBuilding.TargetsCount = item.m_targetsCount;
                        targetBuilding.BuildingIndexInSibling = prefabIndex;
                        targetBuilding.BuildingType = subType;
                        // The cast truncates, so a size of (2.9, 2) gives width 2 and height 2.
                        targetBuilding.BuildingWidth = (int)subSize.x;
                        targetBuilding.BuildingHeight = (int)subSize.y;
                        // One building is requested per target.
                        targetBuilding.GenerateNum = 1;
                        targetBuilding.GenerateTimeLimit = 200;
                        config.CustomBuilding.Add(targetBuilding);
                        item.m_isGenerated = true;
                    }
                    else
                    {
                        Debug.LogError("Cant find target buidling!!");
                    }
                }else
                {
                    Debug.LogError("Havent outside task target yet!");
                }
            }
        }
        /// <summary>
        /// 清空场景
        /// </summary>
        public void CleanScene()
        {
            // Empties all three object layers, drops ObjectManager's cached collections, clears
            // the ground sprite, allows holes again, resets the scene type and removes navmesh
            // data. Each loop stays at index 0: DestroyImmediate detaches the child at once, so
            // childCount falls to zero. With the deferred Destroy the count would not drop within
            // the loop.
            Transform t = ObjectManager.Instance.m_backGroundLayer;
            for (int i = 0; i < t.childCount;)
            {
                DestroyImmediate(t.GetChild(i).gameObject);
            }
            t = ObjectManager.Instance.m_staticLayer;
            for (int i = 0; i < t.childCount;)
            {
                DestroyImmediate(t.GetChild(i).gameObject);
            }
            t = ObjectManager.Instance.m_dynamicLayer;
            for (int i = 0; i < t.childCount;)
            {
                DestroyImmediate(t.GetChild(i).gameObject);
            }
            // These become null, not empty, so code that appends to them, such as
            // MapSceneProvider's single-node builders, needs a full build first.
            ObjectManager.Instance.m_backgroundObjectInfoArray = null;
            ObjectManager.Instance.m_staticObjectList = null;
            ObjectManager.Instance.m_dynamicObjectList = null;
            ObjectManager.Instance.m_mapBackgroundLayer_Ground.GetComponent<SpriteRenderer>().sprite = null;

            m_canGenerateDiglett = true;
            m_currentSceneType = SceneType.None;
            CleanNavMesh();
        }
        /// <summary>
        /// bake
        /// </summary>
        public void BakeNavMesh()
        {
            // While a delayed bake is pending, further calls return at once, so several requests
            // within the one-second wait start a single bake.
            if (isBakingNavmesh)
            {
                return;
            }
            StartCoroutine(BakeNavmeshForBroken());
        }
        /// <summary>
        /// Waits one second, then sizes the collider to the map size stored in ObjectManager. It
        /// starts the surface's MyUpdateNavmesh coroutine, then disables the collider and clears
        /// the busy flag.
        /// </summary>
        IEnumerator BakeNavmeshForBroken()
        {
            isBakingNavmesh = true;
            yield return new WaitForSeconds(1);
            BoxCollider navMeshCollider = m_navMesh.GetComponent<BoxCollider>();
            navMeshCollider.enabled = true;
            navMeshCollider.size = new Vector3(ObjectManager.Instance.m_mapWidth, 0.1f, (float)ObjectManager.Instance.m_mapHeight);
            navMeshCollider.center = new Vector3((float)ObjectManager.Instance.m_mapWidth / 2f, 0f, (float)ObjectManager.Instance.m_mapHeight / 2f);

            StartCoroutine(m_navMesh.GetComponent<NavMeshSurface>().MyUpdateNavmesh());
            navMeshCollider.enabled = false;
            isBakingNavmesh = false;
        }

        /// <summary>
        /// Synchronous bake for a map of the given size. The collider spans x 0 to width and z 0 to
        /// height and is 0.1 thick; for 100 by 60 that is size (100, 0.1, 60) and centre (50, 0,
        /// 30). It is enabled only while Bake runs.
        /// </summary>
        public void BakeNavMesh(int _width, int _height)
        {
            BoxCollider navMeshCollider = m_navMesh.GetComponent<BoxCollider>();
            navMeshCollider.enabled = true;
            navMeshCollider.size = new Vector3(_width, 0.1f, (float)_height);
            navMeshCollider.center = new Vector3((float)_width / 2f, 0f, (float)_height / 2f);
            m_navMesh.GetComponent<NavMeshSurface>().Bake();
            navMeshCollider.enabled = false;
        }

        /// <summary>
        /// Shrinks the bake collider to zero and removes the surface's navmesh data; CleanScene
        /// calls this on every clear.
        /// </summary>
        public void CleanNavMesh()
        {
            BoxCollider navMeshCollider = m_navMesh.GetComponent<BoxCollider>();
            navMeshCollider.size = Vector3.zero;
            navMeshCollider.center = Vector3.zero;
            m_navMesh.GetComponent<NavMeshSurface>().RemoveData();
        }
        #endregion

        #region private
        /// <summary>
        /// Only EventLand and EndLand ask TaskManager for tasks and place their targets. BattleLand
        /// and all other types add none, and m_mainTasksCount is set only for EventLand.
        /// </summary>
        void GenerateSceneTarget(SceneType _sceneType)
        {
            if (_sceneType == SceneType.EventLand)
            {
                // Main task first, then one reward task picked by index 0, 1 or 2 (integer
                // Random.Range excludes its upper bound), then the target list TaskManager holds
                // after both calls is placed.
                TaskManager.Instance.DistributeMainTask();
                // One of the reward scenes' side quests (Task.xml: the farmer's, the trader's, the bartender's).
                TaskManager.Instance.GetRandomRewardTask(UnityEngine.Random.Range(0, 3));
                GenerateTaskTarget(TaskManager.Instance.m_targetList);
                m_mainTasksCount = 1;
            }
            else if (_sceneType == SceneType.BattleLand)
            {

            }
            else if (_sceneType == SceneType.EndLand)
            {
                TaskManager.Instance.DistributeBossFightTask();
                //生成任务计划中的目标
                GenerateTaskTarget(TaskManager.Instance.m_targetList);
            }
        }
        /// <summary>
        /// Hands the type to MapGenerateManager, which builds from the shared config that
        /// GenerateScene prepared.
        /// </summary>
        void GenerateRandomScene(SceneType _sceneType)
        {
            //生成地图信息(随机！！！)
            MapGenerateManager.Instance.GenerateScene(_sceneType);
        }

        /// <summary>
        /// Loads the saved scene straight into ObjectManager's collections and map size, then bakes
        /// the navmesh at once for that size. No generator or task targets are involved.
        /// </summary>
        void GenerateCustomScene(string _mapName)
        {
            List<Record> records;
            SaveAndLoadManager.Instance.LoadMap(MapType.Scene, _mapName, out ObjectManager.Instance.m_backgroundObjectInfoArray, out ObjectManager.Instance.m_staticObjectList, out ObjectManager.Instance.m_dynamicObjectList, out records, ref ObjectManager.Instance.m_mapWidth, ref ObjectManager.Instance.m_mapHeight);
            BakeNavMesh(ObjectManager.Instance.m_mapWidth, ObjectManager.Instance.m_mapHeight);
        }
        #endregion
    }
}
