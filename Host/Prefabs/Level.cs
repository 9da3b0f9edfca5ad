// The level's managers, as Main_Scene and the test scene hold them (Create builds them in the scene):
//   "ObjectManager"       ObjectManager: the layers the map objects go under (BackgroundLayer,
//                         StaticLayer, DynamicLayer), "MapBackground_Ground" (the big ground sprite
//                         MapManagement sets), "ThrowDestiny" (where a thrown item lands), the drop
//                         trigger, the boss's warning disc (m_alarmArea, Npcs.cs) and the prefab
//                         dictionaries: m_scenePrefabDictionary (MapObjects.cs, Npcs.cs) and
//                         m_objectPrefabDictionary (the loot of Pickups.cs).
//   "MapEditor"           MapEditor in play mode (m_editPattern false) with the components it requires:
//                         TileSetManager (one tile set per atlas, TileSets()), LayerManager (a layer per
//                         tile set, LayerInfos()), SaveAndLoadManager (the building and scene XML)...
//   "MapGenerateManager"  MapGenerateManager with MapSceneProvider; its child "VillageGenerator" holds
//                         VillageMapGenerateConfig, VillageMapGlobalModel and VillageMapGenerator
//                         (m_generator_Village; the other scene types have no generator in the code).
//                         The config's own values are the test scene's level (GenerateScene(true) reads
//                         them as they are); MapManagement's scene settings replace them otherwise.
//   "MapManagement"       MapManagement: the scene settings (Settings(): one per scene type a map node
//                         or a direct start names; RandomLand draws from RandomLandSettings()), the
//                         navmesh object "NavMesh" (BoxCollider + NavMeshSurface), the editor and
//                         generator objects, the village ground sprite.
//   "RandomGerneratePosition"   places the player (UIManager.m_player) once the navmesh is baked.
//   "PublicSecurityManager"     the police's wanted level (each Policeman joins it in Awake).
// MapGenerateManager.m_mapGenerateConfig is [HideInInspector] but serialized: the scene holds the village
// config there, as it must for a first GenerateScene (MapManagement writes the settings into it before
// InitMapGenerator picks the generator by scene type).
using System;
using System.Collections.Generic;
using System.Linq;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.Map;
using Multiverse.LORLEDOR.Map.Village;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.U2D;

namespace Host {
    public static class Level {
        /// <summary>The name of the custom (prefab) level's scene XML, Resources/CustomMapData/Scene/.</summary>
        public const string CustomMap = "PeacefulLand_1";
        /// <summary>The random land's monster lair (the Spider, the Sloth and a SpitFire, which no generator places).</summary>
        public const string LairMap = "MonsterLair_1";

        public static void Create() {
            ObjectManager om = Objects();
            GameObject editor = Editor();
            GameObject generator = Generator();

            MapManagement management = Build.Object<MapManagement>("MapManagement");
            management.m_mapEditor = editor;
            management.m_mapGenerator = generator;
            GameObject navMesh = Build.Object("NavMesh", management.transform);
            navMesh.AddComponent<BoxCollider>().isTrigger = true;
            navMesh.AddComponent<NavMeshSurface>();
            management.m_navMesh = navMesh;
            management.m_villageMapBackground_Ground = new Sprite("Village_Background_Ground");
            Build.Dict(management.m_sceneSettingDictionary, Settings().Select(s => new KeyValuePair<string, SceneSetting>(s.m_name, s)));
            management.m_randomLandSceneSettingList = RandomLandSettings();

            Build.Object<RandomGerneratePosition>("RandomGerneratePosition");
            Build.Object<PublicSecurityManager>("PublicSecurityManager");
        }

        /// <summary>"ObjectManager" with its layers and prefab dictionaries (the map editor's scene holds one too).</summary>
        public static ObjectManager Objects() {
            ObjectManager om = Build.Object<ObjectManager>("ObjectManager");
            Transform t = om.transform;
            om.m_backGroundLayer = Build.Object("BackgroundLayer", t).transform;
            om.m_staticLayer = Build.Object("StaticLayer", t).transform;
            om.m_dynamicLayer = Build.Object("DynamicLayer", t).transform;
            om.m_mapBackgroundLayer_Ground = Build.Object("MapBackground_Ground", t, typeof(SpriteRenderer)).transform;
            GameObject destiny = Build.Object("ThrowDestiny", t);
            destiny.transform.position = new Vector3(4000, 0, 0);
            destiny.AddComponent<SphereCollider>().isTrigger = true;
            om.m_throwDestiny = destiny;
            om.m_dropCollider = Pickups.DropCollider();
            om.m_alarmArea = Npcs.AlarmArea();
            Build.Dict(om.m_scenePrefabDictionary, MapObjects.Prefabs());
            Build.Dict(om.m_objectPrefabDictionary, Pickups.Objects());
            return om;
        }

        static GameObject Editor() {
            MapEditor editor = Build.Object<MapEditor>("MapEditor");
            editor.m_editPattern = false;
            editor.GetComponent<TileSetManager>().m_tileSetArray = TileSets();
            Build.Set(editor.GetComponent<LayerManager>(), "m_layerLevelDictionary", Build.Dict(new LayerInfoDictionary(), LayerInfos()));
            return editor.gameObject;
        }

        static GameObject Generator() {
            MapGenerateManager manager = Build.Object<MapGenerateManager>("MapGenerateManager");
            GameObject village = Build.Object("VillageGenerator", manager.transform);
            VillageMapGenerateConfig config = village.AddComponent<VillageMapGenerateConfig>();
            village.AddComponent<VillageMapGlobalModel>();
            village.AddComponent<VillageMapGenerator>();
            TestLevel(config);
            Build.Set(manager, "m_generator_Village", village);
            manager.m_mapGenerateConfig = config;
            return manager.gameObject;
        }

        // ---------------- tile sets and layers ----------------
        /// <summary>The atlas of a sprite name is its second part ("Ground_Grass_Grass" is in "Grass"); the
        /// Road_ and Edge_ names are the road generator's and belong to no atlas.</summary>
        static IEnumerable<IGrouping<string, string>> Atlases() {
            return Enum.GetNames(typeof(SpriteType))
                .Where(n => n.Split('_').Length > 2 && !n.StartsWith("Road") && !n.StartsWith("Edge"))
                .GroupBy(n => n.Split('_')[1]);
        }

        /// <summary>One tile set per atlas, named as the atlas, holding a placeholder sprite per SpriteType name.</summary>
        public static TileSet[] TileSets() {
            return Atlases().Select(a => new TileSet { name = a.Key, m_spriteAtlasArray = new[] { new SpriteAtlas(a.Key, a.ToArray()) } }).ToArray();
        }

        /// <summary>The background tile sets in drawing order (MapBackgroundLayerInfo keeps a cell's tiles by
        /// descending order): earth and floors under the grass, water and carpets over it.</summary>
        static readonly string[] s_backgroundOrder = { "Ground", "Grass", "Water", "Carpet" };

        /// <summary>The layer of each tile set: background (ground kinds), dynamic (NPC), record (building
        /// exits), static (everything else: decorators, walls, beds...).</summary>
        public static Dictionary<string, LayerInfo> LayerInfos() {
            var infos = new Dictionary<string, LayerInfo>();
            foreach (var atlas in Atlases()) {
                var info = new LayerInfo { m_segmentPerGrid = 1, m_conflictTileSetList = new List<string> { atlas.Key } };
                int order = Array.IndexOf(s_backgroundOrder, atlas.Key);
                if (order >= 0) {
                    info.m_layerLevel = LayerLevel.BackgroundLayer;
                    info.m_backGroundLayer_OrderInLayer = order;
                } else if (atlas.Key == "NPC") {
                    info.m_layerLevel = LayerLevel.DynamicLayer;
                } else if (atlas.Key == "BuildingExit") {
                    info.m_layerLevel = LayerLevel.Record;
                } else {
                    info.m_layerLevel = LayerLevel.StaticLayer;
                }
                infos[atlas.Key] = info;
            }
            return infos;
        }

        // ---------------- the levels ----------------
        /// <summary>The test scene's level, in the village config's own fields (GenerateScene(true)).</summary>
        static void TestLevel(VillageMapGenerateConfig config) {
            config.Seed = 10000;
            config.MinMapLength = 50;
            config.MaxMapLength = 60;
            config.MapFullDegree = 60;
            config.MapIrregularityDegree = 5;
            config.CustomBuilding = new List<BuildingConfig> { RandomBuildings(4) };
            config.CustomTerrian = new List<TerrianConfig> { Lake(), Earth(2) };
            config.CustomNPC = new List<NPCConfig> { Farmers(2) };
            config.CustomForest = Forests();
        }

        /// <summary>MapManagement's settings by scene type (the key is the type's name).</summary>
        public static List<SceneSetting> Settings() {
            return new List<SceneSetting> {
                // A direct start of Main_Scene (no world map node entered) asks for Village.
                Village("Village", 4, Farmers(2), Cactus(1)),
                Village("StartLand", 3, Farmers(3)),
                Village("BattleLand", 4, Farmers(1), Cactus(2), Cola(2), Vine()),
                // The main task's building is added to these (MapManagement.GenerateTaskTarget).
                Village("EventLand", 3, Farmers(2), Cactus(1)),
                // The boss task's building (the boss room, with the Hierarch) is added to these.
                Village("EndLand", 2, Cactus(2)),
                Custom("PeacefulLand", CustomMap, 0),
            };
        }

        /// <summary>The random land's draw: a generated village or a custom level, by weight.</summary>
        public static List<SceneSetting> RandomLandSettings() {
            return new List<SceneSetting> {
                Village("RandomLand_Village", 4, Farmers(2), Cactus(2), Cola(1)),
                Custom("RandomLand_Custom", CustomMap, 40),
                Custom("RandomLand_Lair", LairMap, 30),
            };
        }

        static SceneSetting Village(string name, int buildings, params NPCConfig[] npcs) {
            return new SceneSetting {
                m_name = name,
                m_autoGenerationSceneType = SceneType.Village,
                Common_MinMapLength = 50,
                Common_MaxMapLength = 70,
                Common_MapFullDegree = 60,
                Common_MapIrregularityDegree = 5,
                Common_CustomBuilding = new List<BuildingConfig> { RandomBuildings(buildings) },
                Common_CustomTerrian = new List<TerrianConfig> { Lake(), Earth(2) },
                Common_CustomNPC = npcs.ToList(),
                Village_CustomForest = Forests(),
                m_randonLandProbalility = 60,
            };
        }

        static SceneSetting Custom(string name, string map, int weight) {
            return new SceneSetting {
                m_name = name,
                m_isPrefab = true,
                m_customSceneName = map,
                m_autoGenerationSceneType = SceneType.Village,
                Common_CustomBuilding = new List<BuildingConfig>(),
                Common_CustomTerrian = new List<TerrianConfig>(),
                Common_CustomNPC = new List<NPCConfig>(),
                Village_CustomForest = new ForestConfig[0],
                m_randonLandProbalility = weight,
            };
        }

        /// <summary>Buildings of any type but the boss room, any size, any variant of the building XML.</summary>
        static BuildingConfig RandomBuildings(int count) {
            return new BuildingConfig(BuildingType.Random, count, 50, -1, -1, 0, 10);
        }

        static TerrianConfig Lake() { return new TerrianConfig(TerrainType.Lake, 1, 30, 8, 12, 60, 10, 15); }

        static TerrianConfig Earth(int count) { return new TerrianConfig(TerrainType.Earth, count, 30, 5, 8, 50, 5, 15); }

        /// <summary>A forest along the island's rim, and two patches of trees inside.</summary>
        static ForestConfig[] Forests() {
            return new[] {
                new ForestConfig(20f, 40f, new Vector2(6, 6), 40),
                new ForestConfig(2, 30, new Vector2(6, 6), 50, 10, 15),
            };
        }

        static NPCConfig Farmers(int count) { return Npc(count, LocationType.Surround, false, NPCType.Farmer); }
        static NPCConfig Cactus(int groups) { return Npc(groups, LocationType.Random, true, NPCType.CactusCrab); }
        static NPCConfig Cola(int groups) { return Npc(groups, LocationType.Random, true, NPCType.ColaCrab); }
        static NPCConfig Vine() { return Npc(1, LocationType.NearLake, false, NPCType.PockFlowerVine); }

        static NPCConfig Npc(int count, LocationType where, bool group, params NPCType[] types) {
            return new NPCConfig {
                Probability = 100, GenerateNum = count, NPCType = types, LocalType = where,
                IsGroup = group, MinNumPerGroup = 2, MaxNumPerGroup = 3,
            };
        }
    }
}
