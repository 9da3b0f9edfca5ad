/*
 * Builds a 12 x 12 map model by hand, with earth and then grass on every tile, and runs
 * VillageMapGenerator's terrain, edge and NPC steps on it directly. The two rectangular extensions
 * change tiles first, then ModifyMapEdge gives the resulting shapes their border sprites, and the
 * assertions read each tile's first sprite. The NPC step runs last on the same model, with one
 * building and a config asking for three farmers inside houses.
 */
using System.Collections.Generic;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.Map;
using Multiverse.LORLEDOR.Map.Village;
using UnityEngine;
using Xunit;

namespace LORLEDOR.Tests.Level {
    /// <summary>MapGeneratorBase's rules on a small model of grass over earth, 12 x 12.</summary>
    public class MapGeneratorRuleTests : World {
        [Fact]
        public void ALakeGetsItsEdges_EarthCutsAHoleWithGrassEdges_AnInsideHouseNpcStandsInsideItsBuilding() {
            Engine.LoadScene("Test_Scene");              // its generate manager's tile sets and layers
            Run.Type("frames 2");
            MapGlobalModelBase model = Create<MapGlobalModelBase>("Model");
            model.Init(12, 12);
            // All 144 tiles get earth added first and grass second, so each starts as a two-entry
            // list.
            for (int x = 0; x < 12; x++)
                for (int y = 0; y < 12; y++) {
                    model.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Ground_Ground_Earth), x, y);
                    model.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Grass_Grass), x, y);
                }
            VillageMapGenerator generator = Create<VillageMapGenerator>("Generator");
            var ground = new[] { SpriteType.Ground_Ground_Ground_Earth, SpriteType.Ground_Grass_Grass };
            generator.GenerateTerrain_RectangularExtension(model, new Vector2(1, 1), new Vector2(3, 3), new Vector2(3, 3), null, SpriteType.Water_Water_Water_Lake, ground, true);
            // The same call with grass and a false last argument takes grass out instead of adding
            // it, which leaves (7,7) with earth alone and gives the grass around the hole its edge
            // sprites.
            generator.GenerateTerrain_RectangularExtension(model, new Vector2(7, 7), new Vector2(2, 2), new Vector2(2, 2), null, SpriteType.Ground_Grass_Grass, ground, false);
            generator.ModifyMapEdge(model);
            // Reads index 0 of a tile's sprite list; (0,11), far from both shapes, keeps plain
            // grass there.
            SpriteType Top(int x, int y) { return model.GetMapBackgroundLayerSpriteTypesByPosition(x, y)[0]; }
            Assert.Equal(SpriteType.Water_Water_Water_Lake, Top(2, 2));       // the lake's middle
            Assert.Equal(SpriteType.Water_Water_Water_Lake_ISW, Top(1, 1));   // an outer corner
            Assert.Equal(SpriteType.Water_Water_Water_Lake_N, Top(2, 3));     // a side
            Assert.Equal(new List<SpriteType> { SpriteType.Ground_Ground_Ground_Earth }, model.GetMapBackgroundLayerSpriteTypesByPosition(7, 7));
            Assert.Equal(SpriteType.Ground_Grass_Grass_S, Top(7, 9));         // the grass above the hole
            Assert.Equal(SpriteType.Ground_Grass_Grass_SE, Top(6, 9));        // an inner corner
            Assert.Equal(SpriteType.Ground_Grass_Grass, Top(0, 11));

            // The building spans x 0 to 4 and y 7 to 11, and the NPC ranges below are that box
            // with one tile cut from each side for the walls: x 1 to 3, y 8 to 10.
            model.m_buildingInfoList.Add(new BuildingModel { m_minPos = new Vector2(0, 7), m_size = new Vector2(5, 5) });
            var config = Create<MapGenerateConfigBase>("Config");
            config.CustomNPC = new List<NPCConfig> { new NPCConfig { Probability = 100, GenerateNum = 3, NPCType = new[] { NPCType.Farmer }, LocalType = LocationType.InsideHouse } };
            generator.GenerateNPC(model, config);
            Assert.Equal(3, model.m_mapDynamicLayerInfo.m_mapDynamicObjectList.Count);
            Assert.All(model.m_mapDynamicLayerInfo.m_mapDynamicObjectList, npc => {
                Assert.Equal(SpriteType.Farmer_NPC_Farmer, npc.m_spriteType);
                Assert.InRange(npc.m_position.x, 1, 3);                       // off the building's walls
                Assert.InRange(npc.m_position.y, 8, 10);
            });
        }
    }
}
