/*
 * Drives the generation of one map scene. It picks the generator object for the requested scene
 * type and takes that object's config, global model and generator components. It then prepares the
 * scene provider, tile set manager and layer manager. GenerateScene then runs fixed steps: clean
 * and initialise, lay out the map, build objects from the global model, bake a NavMesh over the
 * map's width and height, place the player, and mark the model finished.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Multiverse.LORLEDOR.Map
{
    /// <summary>
    ///     地图生成管理器
    /// </summary>
    [RequireComponent(typeof(MapSceneProvider))]
    public class MapGenerateManager : MonoSingleton<MapGenerateManager>
    {
        /// <summary>
        /// Holds the scene type of the most recent InitMapGenerator call.
        /// </summary>
        [HideInInspector] public SceneType m_sceneType;

        /// <summary>
        /// Each generator object must carry MapGenerateConfigBase, MapGlobalModelBase and
        /// MapGeneratorBase components; if one is missing, GetComponent returns null for it.
        /// </summary>
        [SerializeField] private GameObject m_generator_Village;
        [SerializeField] private GameObject m_generator_RubbishDump;
        [SerializeField] private GameObject m_generator_IndustrialArea;
        [SerializeField] private GameObject m_generator_SnowDesert;
        [SerializeField] private GameObject m_generator_Town;

        //地图场景提供器
        [HideInInspector]
        public MapSceneProvider m_mapSceneProvider;
        [HideInInspector]
        public TileSetManager m_tileSetManager;
        [HideInInspector]
        public LayerManager m_layerManager;
        [HideInInspector]
        public MapGlobalModelBase m_mapGlobalModel;
        [HideInInspector]
        public MapGenerateConfigBase m_mapGenerateConfig;
        [HideInInspector]
        public MapGeneratorBase m_mapGenerator;

        /// <summary>
        ///     地图生成逻辑方法
        /// </summary>
        public void GenerateScene(SceneType _sceneType)
        {
            // Must run first, because it selects the m_mapGenerator and m_mapGlobalModel that the
            // steps below use.
            InitMapGenerator(_sceneType);

            m_mapGenerator.GenerateMapLayout();

            // Builds scene objects from the global model that the layout step just filled.
            m_mapSceneProvider.BuildMapObject(m_mapGlobalModel);

            //生成NavMesh
            MonoSingleton<MapManagement>.Instance.BakeNavMesh(m_mapGlobalModel.m_mapWidth,
                m_mapGlobalModel.m_mapHeight);

            // Runs only after the map objects are built and the NavMesh is baked.
            MonoSingleton<RandomGerneratePosition>.Instance.RandomLocatePlayer();

            m_mapGlobalModel.FinishGenerate();
        }

        private void InitMapGenerator(SceneType _sceneType)
        {

            MonoSingleton<MapManagement>.Instance.CleanScene();
            m_mapGenerateConfig.Seed = Random.Range(0, m_mapGenerateConfig.Seed);

            m_sceneType = _sceneType;

            // There is no default branch, so a scene type not listed keeps the components chosen
            // on the previous call.
            switch (_sceneType)
            {
                case SceneType.Village:
                    m_mapGenerateConfig = m_generator_Village.GetComponent<MapGenerateConfigBase>();
                    m_mapGlobalModel = m_generator_Village.GetComponent<MapGlobalModelBase>();
                    m_mapGenerator = m_generator_Village.GetComponent<MapGeneratorBase>();
                    break;
                case SceneType.RubbishDump:
                    m_mapGenerateConfig = m_generator_RubbishDump.GetComponent<MapGenerateConfigBase>();
                    m_mapGlobalModel = m_generator_RubbishDump.GetComponent<MapGlobalModelBase>();
                    m_mapGenerator = m_generator_RubbishDump.GetComponent<MapGeneratorBase>();
                    break;
                case SceneType.IndustrialArea:
                    m_mapGenerateConfig = m_generator_IndustrialArea.GetComponent<MapGenerateConfigBase>();
                    m_mapGlobalModel = m_generator_IndustrialArea.GetComponent<MapGlobalModelBase>();
                    m_mapGenerator = m_generator_IndustrialArea.GetComponent<MapGeneratorBase>();
                    break;
                case SceneType.SnowDesert:
                    m_mapGenerateConfig = m_generator_SnowDesert.GetComponent<MapGenerateConfigBase>();
                    m_mapGlobalModel = m_generator_SnowDesert.GetComponent<MapGlobalModelBase>();
                    m_mapGenerator = m_generator_SnowDesert.GetComponent<MapGeneratorBase>();
                    break;
                case SceneType.Town:
                    m_mapGenerateConfig = m_generator_Town.GetComponent<MapGenerateConfigBase>();
                    m_mapGlobalModel = m_generator_Town.GetComponent<MapGlobalModelBase>();
                    m_mapGenerator = m_generator_Town.GetComponent<MapGeneratorBase>();
                    break;
            }
            // Each helper is looked up once and then cached, but its Init runs on every
            // generation.
            if (null == m_mapSceneProvider)
            {
                m_mapSceneProvider = GetComponent<MapSceneProvider>();
            }
            m_mapSceneProvider.Init();
            
            if (null == m_tileSetManager)
            {
                // The tile set and layer managers come from MapManagement's m_mapEditor object,
                // not from this GameObject.
                m_tileSetManager = MonoSingleton<MapManagement>.Instance.m_mapEditor.GetComponent<TileSetManager>();
            }
            m_tileSetManager.Init();

            if (null == m_layerManager)
            {
                m_layerManager = MonoSingleton<MapManagement>.Instance.m_mapEditor.GetComponent<LayerManager>();
            }
            m_layerManager.Init();
        }
    }
}
