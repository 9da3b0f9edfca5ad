/*
 * Singleton holding the map editor's settings: edit mode, map name, building type, tilemap group,
 * building size limits and load count. Clear wipes the tilemap group.
 */
using UnityEngine;
using CreativeSpore.SuperTilemapEditor;

namespace Multiverse.LORLEDOR.Map
{
    /// <summary>
    /// 地圖編輯器管理，負責功能邏輯管理、紀錄、無場景邏輯
    /// </summary>
    public class MapEditorManager : MonoSingleton<MapEditorManager>
    {
        // 編輯模式種類
        public EditType EditType;

        //地圖名稱
        public string MapName = string.Empty;

        // 決定要創建的生成物件是哪種類型
        [HideInInspector]
        public string BuildingName = "House";

        // Tilemap
        public TilemapGroup TilemapGroup;

        /// <summary>
        /// Range only clamps values edited in the Inspector; code can still assign values outside
        /// 7–15 or 1–20.
        /// </summary>
        [Range(7, 15)]
        public int BuildingWidth;
        [Range(7, 15)]
        public int BuildingHeight;
        [Range(1,20)]
        public int LoadBuildingNum;


        /// <summary>
        /// 清除地圖
        /// </summary>
        public void Clear()
        {
            TilemapGroup.Clear();
        }

    }
}
