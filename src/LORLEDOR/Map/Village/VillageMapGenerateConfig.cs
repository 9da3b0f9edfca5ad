/*
 * Village map settings: the base map generation settings plus an array of custom forest
 * configurations.
 */
using Multiverse.LORLEDOR.Map;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map.Village
{
    public class VillageMapGenerateConfig : MapGenerateConfigBase
    {
        /// <summary>
        /// 森林的自訂設定
        /// </summary>
        public ForestConfig[] CustomForest;
    }
}
