/*
 * Singleton component that works on one building model and its configuration, writing the
 * building's door facing onto the model.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    public class BuildingGenerate : MonoSingleton<BuildingGenerate>
    {
        /// <summary>
        /// Must be assigned before GenerateDoorDirectionFaceTheNearRoad runs, because that method
        /// reads its size and writes its facing.
        /// </summary>
        private BuildingModel m_buildingModel; //建筑模型
        private BuildingConfig m_buildingConfig; //建筑配置

        /// <summary>
        /// 设置门的朝向（目前固定朝南）
        /// </summary>
        public void GenerateDoorDirectionFaceTheNearRoad()
        {
            // Half of the building's shorter side: a size of (6, 10) gives 3.
            var buildingLenth = m_buildingModel.m_size.x < m_buildingModel.m_size.y ? m_buildingModel.m_size.x / 2f : m_buildingModel.m_size.y / 2f;
            // Larger of the shared map model's width and height: a 120 by 90 map gives 120.
            var maplength = MonoSingleton<MapGlobalModelBase>.Instance.m_mapWidth >
                            MonoSingleton<MapGlobalModelBase>.Instance.m_mapHeight
                ? MonoSingleton<MapGlobalModelBase>.Instance.m_mapWidth
                : MonoSingleton<MapGlobalModelBase>.Instance.m_mapHeight;

            m_buildingModel.m_faceDirection = LocateDirection.S;
        }

        private void ModifySurroundEdge(Vector2 _edgepos, SpriteType[] _emplyCellTypeArray)
        {
        }

        private void EmitSurroundEdge(Vector2 _pos, SpriteType _edgeType)
        {
        }
    }
}
