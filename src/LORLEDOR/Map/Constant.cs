/*
 * Declares the enums shared by the map code: map and scene kinds, terrain, placement directions
 * and areas, NPC and task target kinds, editor operations, modifier keys, file results, layers and
 * named static items. No member has an explicit value, so each member's number is its position
 * counted from zero. Any code or data that stores these enums as integers therefore depends on
 * declaration order.
 */
namespace Multiverse.LORLEDOR.Map
{
    public enum MapType
    {
        Scene,
        Building
    }

    /// <summary>
    /// Underlying values run from Village = 0 to End_Random = 13, so Start_Random is 8 and
    /// End_Random is 13. Inserting or reordering members shifts every value after that point.
    /// </summary>
    public enum SceneType
    {
        Village,
        RubbishDump,
        IndustrialArea,
        SnowDesert,
        Town,
        None,
        EndLand,
        StartLand,
        Start_Random,
        PeacefulLand,
        BattleLand,
        RandomLand,
        EventLand,
        End_Random,
    }

    public enum TerrainType
    {
        Lake,
        Earth,
    }

    /// <summary>
    /// Random is zero, so an unset LocateDirection is Random. The four compass members follow in E,
    /// W, N, S order.
    /// </summary>
    public enum LocateDirection
    {
        Random,
        E,
        W,
        N,
        S,
        InsideWall,
        OutsideWall,
        None
    }

    public enum LocationType
    {
        Random,
        Surround,
        NearLake,
        InsideHouse
    }

    public enum NPCType
    {
        Bartender,
        Trader,
        Hierarch,
        Doctor,
        Believer,
        Policeman,
        Farmer,
        PockFlowerVine,
        ColaCrab,
        CactusCrab,
    }

    public enum RecordType
    {
        BuildingExit,
    }

    public enum EditorOperationEnum
    {
        Draw,
        Fill,
        Delete,
        DeleteMulti,

        /// <summary>
        /// The wall operations repeat the four tile operations above in the same order, each four
        /// positions later, so Draw is 0 and Draw_Wall is 4.
        /// </summary>
        Draw_Wall,
        Fill_Wall,
        Delete_Wall,
        DeleteMulti_Wall,

        // 移動
        Move,
        Clean,
        Load,

        ChangeTile,
        ChangeMapSize,

        // 物件選取
        SelectObject,
        UnselectObject,
    }

    /// <summary>
    /// Default is declared last with value 3, so the enum's zero value (its default) is Shift, not
    /// Default.
    /// </summary>
    public enum OperatorStatus
    {
        Shift,
        Ctrl,
        Alt,
        Default,
    }

    /// <summary>
    /// Success is zero, so an unassigned FileEvent reads as Success.
    /// </summary>
    public enum FileEvent
    {
        Success,
        Fail,
        File_NonExistent
    }

    public enum LayerLevel
    {
        Default,
        BackgroundLayer,
        StaticLayer,
        DynamicLayer,
        Record
    }

    public enum TaskTargetType
    {
        Building,
        Item,
        NPC_Target,
        NPC_Dispatch
    }

    public enum StaticItemObjectPositionArea
    {
        Default,
        HouseFloor,
        InsideWall,
        OutsideWall
    }

    public enum StaticItemObjectName
    {
        /// <summary>
        /// NULL is zero, so default(StaticItemObjectName) is NULL.
        /// </summary>
        NULL,

        Tree,
        
        /// <summary>
        /// Walls, doors and beds are grouped by direction in E, S, W, N order. Each wall direction
        /// has four variants, and the corners are listed as SE, SW, NW, NE.
        /// </summary>
        Wall_E,
        Wall_E_Top,
        Wall_E_Bottom,
        Wall_E_T,

        Wall_S,
        Wall_S_Left,
        Wall_S_Right,
        Wall_S_T,

        Wall_W,
        Wall_W_Top,
        Wall_W_Bottom,
        Wall_W_T,

        Wall_N,
        Wall_N_Left,
        Wall_N_Right,
        Wall_N_T,

        Wall_Corner_SE,
        Wall_Corner_SW,
        Wall_Corner_NW,
        Wall_Corner_NE,

        Door_E,
        Door_S,
        Door_W,
        Door_N,

        Bed_E,
        Bed_S,
        Bed_W,
        Bed_N,

        Table,
        Decorator_Picture,
        Decorator_Bookcase_E,
        Decorator_Bookcase_N,
        Decorator_Bookcase_W,
        Decorator_Light_E,
        Decorator_Light_W,
        Decorator_Light_N,

        React_Switch_Close,

        React_Spike_Active
    }
}
