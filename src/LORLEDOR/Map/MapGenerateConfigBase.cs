/*
 * Inspector-editable settings for procedural map generation. The singleton component holds a seed,
 * map length bounds, fill and irregularity degrees, and lists of building, terrain and NPC
 * entries. Each entry class is marked Serializable so Unity can show and save it inside those
 * lists. The Range attributes only limit inspector sliders, so values assigned from code are not
 * clamped. MapGenerateManager takes one of these components from the generator object chosen for a
 * scene type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    public class MapGenerateConfigBase : MonoSingleton<MapGenerateConfigBase>
    {
        /// <summary>
        /// MapGenerateManager replaces this with Random.Range(0, Seed), so a seed of 100 becomes a
        /// value from 0 to 99.
        /// </summary>
        [Tooltip("Seed of random")] public int Seed;

        [Range(50, 200)]
        [Tooltip("Min Length of map")]
        public int MinMapLength;

        [Range(50, 200)]
        [Tooltip("Max Length of map")]
        public int MaxMapLength;

        [Range(10, 80)]
        [Tooltip("Map center size Percentage")]
        public int MapFullDegree;

        [Range(2, 15)]
        [Tooltip("Map Irregularity Degree")]
        public int MapIrregularityDegree;

        [Tooltip("Custom type & size & num of building")]
        public List<BuildingConfig> CustomBuilding;

        [Tooltip("Custom type & size & num of terrian")]
        public List<TerrianConfig> CustomTerrian;

        [Tooltip("Custom  NPC")]
        public List<NPCConfig> CustomNPC;
        /// <summary>
        /// Not shown in the inspector and left null by Init, so code reading it must handle null.
        /// </summary>
        [HideInInspector]
        public List<TaskTarget> TaskTargetList = null;
        /// <summary>
        /// Replaces the three custom lists with new empty ones, which drops any entries set in the
        /// inspector. TaskTargetList is left as it was.
        /// </summary>
        public void Init()
        {
            CustomBuilding = new List<BuildingConfig>();
            CustomTerrian = new List<TerrianConfig>();
            CustomNPC = new List<NPCConfig>();

        }
    }

    /// <summary>
    /// Describes one kind of building to place: its count, size and distance rules, plus
    /// task-target fields hidden from the inspector.
    /// </summary>
    [Serializable]
    public class BuildingConfig
    {
        /// <summary>
        /// Starts at -1 until code assigns an index.
        /// </summary>
        [HideInInspector]
        public int BuildingIndexInSibling = -1;

        /// <summary>
        /// These hidden task fields keep their defaults (false, null, 0) unless set from code or
        /// copied by the copy constructor.
        /// </summary>
        [HideInInspector]
        public bool IsTaskTargetBuilding = false;
        [HideInInspector]
        public string TaskId;
        [HideInInspector]
        public string TargetName;
        [HideInInspector]
        public TaskTargetType TaskTargetType;
        [HideInInspector]
        public int TargetsCount;

        [Tooltip("Type of Building")] public BuildingType BuildingType;

        [Range(0, 50)]
        [Tooltip("Building Num")]
        public int GenerateNum;

        [Range(10, 100)]
        [Tooltip("Limit time to generate Building")]
        public int GenerateTimeLimit;

        /// <summary>
        /// Unlike the other ranges, the slider also admits -1.
        /// </summary>
        [Range(-1, 50)]
        [Tooltip("Width of this Building")]
        public int BuildingWidth;

        [Range(-1, 50)]
        [Tooltip("Height of this Building")]
        public int BuildingHeight;

        [Range(0, 30)]
        [Tooltip("Distance to center")]
        public int DistanceToCenterPercentage;

        [Range(0, 40)]
        [Tooltip("Distance to boundary")]
        public int DistanceToBoundaryPercentage;

        /// <summary>
        /// Declared because adding the other constructors removes the implicit parameterless one.
        /// Every field keeps its initializer, so BuildingIndexInSibling is -1 and
        /// IsTaskTargetBuilding is false.
        /// </summary>
        public BuildingConfig()
        {
             
        }

        /// <summary>
        /// Sets only the placement fields. The task-target fields keep their defaults: index -1,
        /// not a target, null strings.
        /// </summary>
        public BuildingConfig(BuildingType _buildingType, int _generateNum, int _generateTimeLimit, int _buildingWidth,
                              int _buildingHeight, int _distanceToCenterPercentage, int _distanceToBoundaryPercentage)
        {
            BuildingType = _buildingType;
            GenerateNum = _generateNum;
            GenerateTimeLimit = _generateTimeLimit;
            BuildingWidth = _buildingWidth;
            BuildingHeight = _buildingHeight;
            DistanceToCenterPercentage = _distanceToCenterPercentage;
            DistanceToBoundaryPercentage = _distanceToBoundaryPercentage;
        }

        /// <summary>
        /// Copies every field one by one. All fields are value types or strings, so changing the
        /// copy never affects the source. A null argument throws NullReferenceException.
        /// </summary>
        public BuildingConfig(BuildingConfig _buildingConfig)
        {
            IsTaskTargetBuilding = _buildingConfig.IsTaskTargetBuilding;   
            BuildingIndexInSibling = _buildingConfig.BuildingIndexInSibling;
            TaskId = _buildingConfig.TaskId;
            TargetName = _buildingConfig.TargetName;
            TaskTargetType = _buildingConfig.TaskTargetType;
            TargetsCount = _buildingConfig.TargetsCount;
            BuildingType = _buildingConfig.BuildingType;
            GenerateNum = _buildingConfig.GenerateNum;
            GenerateTimeLimit = _buildingConfig.GenerateTimeLimit;
            BuildingWidth = _buildingConfig.BuildingWidth;
            BuildingHeight = _buildingConfig.BuildingHeight;
            DistanceToCenterPercentage = _buildingConfig.DistanceToCenterPercentage;
            DistanceToBoundaryPercentage = _buildingConfig.DistanceToBoundaryPercentage;
        }
    }

    /// <summary>
    /// Describes one kind of terrain patch, with its count, length bounds, fill degree and distance
    /// rules.
    /// </summary>
    [Serializable]
    public class TerrianConfig
    {
        [Tooltip("Type of Terrain")] public TerrainType TerrainType;

        [Range(0, 20)]
        [Tooltip("Number of this Terrain")]
        public int GenerateNum;

        [Range(10, 100)]
        [Tooltip("Limit time of Generating Terrain")]
        public int GenerateTimeLimit;

        /// <summary>
        /// The min and max length sliders share the 5–50 range.
        /// </summary>
        [Range(5, 50)]
        [Tooltip("Origin min length of this Terrain")]
        public int TerrainMinLength;

        [Range(5, 50)]
        [Tooltip("Origin max length of this Terrain")]
        public int TerrainMaxLength;

        [Range(10, 70)]
        [Tooltip("Map center size Percentage")]
        public int TerrainFullDegree;

        [Range(0, 30)]
        [Tooltip("Distance to center")]
        public int DistanceToCenterPercentage;

        [Range(10, 40)]
        [Tooltip("Distance to boundary")]
        public int DistanceToBoundaryPercentage;

        /// <summary>
        /// Needed for the same reason as the BuildingConfig parameterless constructor; all fields
        /// start at their type defaults.
        /// </summary>
        public TerrianConfig()
        {
            
        }

        /// <summary>
        /// Sets every field of the terrain entry from the arguments.
        /// </summary>
        public TerrianConfig(TerrainType _terrainType, int _generateNum, int _generateTimeLimit, int _terrainMinLength,
                             int _terrainMaxLength, int _terrainFullDegree, int _distanceToCenterPercentage, int _distanceToBoundaryPercentage)
        {
            TerrainType = _terrainType;
            GenerateNum = _generateNum;
            GenerateTimeLimit = _generateTimeLimit;
            TerrainMinLength = _terrainMinLength;
            TerrainMaxLength = _terrainMaxLength;
            TerrainFullDegree = _terrainFullDegree;
            DistanceToCenterPercentage = _distanceToCenterPercentage;
            DistanceToBoundaryPercentage = _distanceToBoundaryPercentage;
        }
    }

    /// <summary>
    /// Describes one NPC entry: a chance, a repeat count, candidate NPC types, a location type and
    /// group size bounds.
    /// </summary>
    [Serializable]
    public class NPCConfig
    {
        [Range(0, 100)]
        public int Probability;

        [Range(0, 20)]
        [Tooltip("Num of repeating this NPC Config")]
        public int GenerateNum;

        public NPCType[] NPCType;

        public LocationType LocalType;

        /// <summary>
        /// These group bounds have no Range attribute, so the inspector does not limit them.
        /// </summary>
        public int MinNumPerGroup;
        public int MaxNumPerGroup;

        public bool IsGroup = false;

        /// <summary>
        /// Static, so all NPCConfig instances share it and Unity does not serialize it. Keys are
        /// matched case-sensitively: "Farmer" finds a sprite type, while "farmer" fails the lookup.
        /// </summary>
        [HideInInspector]
        public static Dictionary<string, SpriteType> s_npcTypeDictionary = new Dictionary<string, SpriteType>
        {
            {"Bartender", SpriteType.Bartender_NPC_Bartender},
            {"Trader", SpriteType.Trader_NPC_Trader},
            {"Hierarch", SpriteType.Hierarch_NPC_Hierarch},
            {"Doctor", SpriteType.Doctor_NPC_Doctor},
            {"Believer", SpriteType.Believer_NPC_Believer},
            {"Farmer", SpriteType.Farmer_NPC_Farmer},
            {"PockFlowerVine", SpriteType.PockFlowerVine_NPC_PockFlowerVine},
            {"ColaCrab", SpriteType.ColaCrab_NPC_Crab_Cola},
            {"CactusCrab", SpriteType.CactusCrab_NPC_Crab_Cactus}
        };
    }
}
