/*
 * Map size settings; MapDataManager generates nothing below 3 levels or 1 route.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
	[System.Serializable]
    public class MapSetting
    {
        /// <summary>
        /// 线路数
        /// </summary>
        [Tooltip("线路数")]
        public int routeCount = 6;
        /// <summary>
        /// 层数
        /// </summary>
        [Tooltip("层数")]
        public int levelCount = 8;
    }
}
