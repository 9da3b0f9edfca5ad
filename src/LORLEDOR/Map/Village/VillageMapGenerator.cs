/*
 * Builds a village map by filling a shared global model from a seeded generate config.
 * GenerateMapLayout calls Init to seed the random generator and size the map. It then runs the
 * island ground, buildings, lakes and earth patches, forests, boundary growth, NPCs, edge
 * adjustment and box decorators in that order, and marks the model as built. The stages shown here
 * write into the model's background, static and dynamic layers and into two shared position sets:
 * an occupy set that forests check so trees stay off building footprints, and an edge-detect set
 * of cells just outside placed ground that GenerateBoundary fills. CheckTaskTarget runs apart from
 * that sequence and places task items and NPCs at random navmesh points.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Multiverse.LORLEDOR.Map.Village {
    /// <summary>
    /// Map Generator For Village
    /// </summary>
    public class VillageMapGenerator : MapGeneratorBase {
        /// <summary>
        /// Village Map Global Model
        /// </summary>
        private VillageMapGlobalModel m_villageMapGlobalModel;

        /// <summary>
        /// Village Map Generate Config
        /// </summary>
        private VillageMapGenerateConfig m_villageMapGenerateConfig;

        private int roadSideWidth;

        private List<Vector2> m_roadXList;
        private List<Vector3> m_roadCenterList;

        /// <summary>
        /// Init
        /// </summary>
        public override void Init() {
            // Reads the model and config from the manager singleton with `as`. A manager holding
            // non-village types gives null here, and the seed line below then throws. Seeding
            // UnityEngine.Random makes the later draws repeat for the same Seed and config.
            m_mapGenerateManager = MonoSingleton<MapGenerateManager>.Instance;
            m_villageMapGlobalModel = m_mapGenerateManager.m_mapGlobalModel as VillageMapGlobalModel;
            m_villageMapGenerateConfig = m_mapGenerateManager.m_mapGenerateConfig as VillageMapGenerateConfig;

            UnityEngine.Random.InitState(m_villageMapGenerateConfig.Seed);
            // Lowers MinMapLength to MaxMapLength when it is larger, so the size range below is
            // never inverted. The change is written back into the shared config object.
            m_villageMapGenerateConfig.MinMapLength = m_villageMapGenerateConfig.MinMapLength < m_villageMapGenerateConfig.MaxMapLength ? m_villageMapGenerateConfig.MinMapLength : m_villageMapGenerateConfig.MaxMapLength;
            // Int Random.Range leaves out its upper bound. With lengths 80 and 120 each side is 80
            // to 119. When both lengths are equal the result is that length.
            m_mapWidth = UnityEngine.Random.Range(m_villageMapGenerateConfig.MinMapLength, m_villageMapGenerateConfig.MaxMapLength);
            m_mapHeight = UnityEngine.Random.Range(m_villageMapGenerateConfig.MinMapLength, m_villageMapGenerateConfig.MaxMapLength);
            // Width and height are ints, so the centre is floored: a 101 by 80 map gets centre
            // (50, 40).
            m_mapCenter = new Vector2(m_mapWidth / 2, m_mapHeight / 2);

            // The model and the tile-set and layer managers are set up only after the size is
            // drawn, because the model is initialised with that size.
            m_villageMapGlobalModel.Init(m_mapWidth, m_mapHeight);
            m_mapGenerateManager.m_tileSetManager.Init();
            m_mapGenerateManager.m_layerManager.Init();
        }

        /// <summary>
        /// Generate Map
        /// </summary>
        public override void GenerateMapLayout() {
            // Init runs on every layout call, so the random stream restarts from the seed each
            // time.
            Init();

            // The order matters. Buildings and terrain test the ground laid by the island step,
            // forests read the occupy set filled by buildings, and the boundary step works on edge
            // cells gathered by all the earlier steps.
            GenerateIslandGround();
            GenerateBuilding();
            GenerateTerrain();
            GenerateForest();

            GenerateBoundary();

            // 生成NPC
            GenerateNPC(m_villageMapGlobalModel, m_villageMapGenerateConfig);

            //调整边界
            ModifyMapEdge(m_villageMapGlobalModel);

            // Decorators come after NPCs and edge adjustment, so they are tested against the
            // finished ground.
            GenerateRandomStaticItem();

            // Set last, once every layer has been written.
            m_villageMapGlobalModel.isBuild = true;


        }

        /// <summary>
        /// GenerateIslandGround
        /// </summary>
        public override void GenerateIslandGround() {
            // MapFullDegree is a percentage of each side. On a 100 by 100 map, degree 60 gives a
            // 60 by 60 island, and the start position centres it at (20, 20).
            Vector2 islandSize = new Vector2(m_mapWidth * m_villageMapGenerateConfig.MapFullDegree / 100, m_mapHeight * m_villageMapGenerateConfig.MapFullDegree / 100);
            // Sizes are truncated before centring, so an odd leftover goes to the far side. A 61
            // wide island on a 100 wide map starts at 19 and leaves 20 cells after it.
            Vector2 islandStartPos = new Vector2((m_mapWidth - (int)islandSize.x) / 2, (m_mapHeight - (int)islandSize.y) / 2);
            int mapIrregularityDegree = m_villageMapGenerateConfig.MapIrregularityDegree;

            //画背景的四周
            m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Ground_Error), 0, 0);
            // Marks the map corners with the error ground sprite. The line above covers (0, 0) and
            // these lines cover the other three corners.
            m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Ground_Error), m_mapWidth - 1, 0);
            m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Ground_Error), 0, m_mapHeight - 1);
            m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Ground_Error), m_mapWidth - 1, m_mapHeight - 1);

            //画中央的四方块
            for (int x = (int)islandStartPos.x; x < islandStartPos.x + islandSize.x; x++) {
                for (int y = (int)islandStartPos.y; y < islandStartPos.y + islandSize.y; y++) {
                    // Each island cell gets two stacked background nodes, earth first and grass on
                    // top. The strips below and GenerateBoundary write the same pair.
                    m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Ground_Ground_Earth), x, y);
                    m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Grass_Grass), x, y);

                    // These checks put the ring of cells one step outside the rectangle into the
                    // edge-detect set. The first four tests add the diagonal corners and the next
                    // four add the cells beside each side. For a 60 by 60 island that is 4 corners
                    // plus 240 side cells.
                    if (x == islandStartPos.x && y == islandStartPos.y) {
                        m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x - 1, y - 1));
                    }
                    if (x == islandStartPos.x + islandSize.x - 1 && y == islandStartPos.y) {
                        m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x + 1, y - 1));
                    }
                    if (x == islandStartPos.x && y == islandStartPos.y + islandSize.y - 1) {
                        m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x - 1, y + 1));
                    }
                    if (x == islandStartPos.x + islandSize.x - 1 && y == islandStartPos.y + islandSize.y - 1) {
                        m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x + 1, y + 1));
                    }

                    if (x == islandStartPos.x) {
                        m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x - 1, y));
                    }
                    if (x == islandStartPos.x + islandSize.x - 1) {
                        m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x + 1, y));
                    }
                    if (y == islandStartPos.y) {
                        m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x, y - 1));
                    }
                    if (y == islandStartPos.y + islandSize.y - 1) {
                        m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x, y + 1));
                    }
                }
            }

            //画四个方向的连接地块
            #region 四个方向的连接地块
            int _x = (int)islandStartPos.x;
            int _width, _width_max;
            int _height, _height_max;
            // _offset holds how far the previous pass ran past the island's end. The next pass
            // uses it as its starting depth, so neighbouring bands meet at the corners.
            int _offset = 0;


            // First pass. It walks along x from the island's left edge and lays strips on the
            // far-y side of the island, each strip _height cells deep.
            _x = (int)islandStartPos.x;
            // Each strip is _width to just under twice that wide. For example, width 100 with
            // irregularity 5 gives _width = 100/5/4 = 5, and a strip width from Random.Range(5,
            // 10), that is 5 to 9. A strip is at least 1 wide, so each pass moves on when the map
            // is less than 4 times the irregularity wide.
            _width = Mathf.Max(1, m_mapWidth / mapIrregularityDegree / 4);
            // The starting depth is the far-y gap minus one irregularity step. For height 100,
            // degree 5 and an island of 60 starting at 20, that is 100 - 20 - 60 - 20 = 0, so the
            // band starts flat.
            _height = (int)(m_mapHeight - m_mapHeight / mapIrregularityDegree - islandSize.y - islandStartPos.y);
            // The body runs at least once. The pass ends when a strip would be shorter than
            // _width, or when a strip ends within four _width of the map's far x edge.
            do {
                _width_max = _x + UnityEngine.Random.Range(_width, m_mapWidth / mapIrregularityDegree / 2);
                _width_max = (_width_max < m_mapWidth ? _width_max : m_mapWidth);
                // A strip cut short by the map edge, and so shorter than _width, is not drawn, and
                // the pass stops there.
                if (_width_max - _x < _width) {
                    break;
                }
                // Depth is a random walk whose bias depends on where the strip lies. Over the
                // island's first half it moves by -1 to +4 while more than 5 cells of margin
                // remain. Over the second half it moves by -3 to +1, and past the island by -4 to
                // +1. With little margin left it only shrinks, by 1 or 2, or by up to 3 past the
                // island.
                if (_x < islandStartPos.x + islandSize.x / 2) {
                    if (islandStartPos.y - _height > 5) {
                        _height += UnityEngine.Random.Range(-1, 5);
                    } else {
                        _height += UnityEngine.Random.Range(-2, 0);
                    }
                } else if (_x < islandStartPos.x + islandSize.x) {
                    if (islandStartPos.y - _height > 2) {
                        _height += UnityEngine.Random.Range(-3, 2);
                    } else {
                        _height += UnityEngine.Random.Range(-2, 0);
                    }
                } else {
                    if (islandStartPos.y - _height > 2) {
                        _height += UnityEngine.Random.Range(-4, 2);
                    } else {
                        _height += UnityEngine.Random.Range(-3, 0);
                    }
                }
                // Depth never goes below 0. If the margin (islandStartPos.y minus depth) drops
                // under 4, depth is set so that exactly 2 cells of margin remain. With the island
                // starting at 20 that depth is 18.
                if (_height < 0) {
                    _height = 0;
                } else if (islandStartPos.y - _height < 4) {
                    _height = (int)islandStartPos.y - 2;
                }
                //生成地面
                for (int x = _x; x < _width_max; x++) {
                    // Strip cells run outward from the row just past the island. A depth of 0
                    // draws nothing, but _x still advances.
                    for (int y = (int)(islandStartPos.y + islandSize.y); y < islandStartPos.y + islandSize.y + _height; y++) {
                        m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Ground_Ground_Earth), x, y);
                        m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Grass_Grass), x, y);


                        // Edge cells are recorded on the strip's outer row and its two sides,
                        // outer diagonal corners included. The side facing the island gets none,
                        // because it touches existing ground.
                        if (x == _x && y == (int)(islandStartPos.y + islandSize.y) + _height - 1) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x - 1, y + 1));
                        }
                        if (x == _width_max - 1 && y == (int)(islandStartPos.y + islandSize.y) + _height - 1) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x + 1, y + 1));
                        }

                        if (x == _x) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x - 1, y));
                        }
                        if (x == _width_max - 1) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x + 1, y));
                        }

                        if (y == (int)(islandStartPos.y + islandSize.y) + _height - 1) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x, y + 1));
                        }
                    }
                }
                _x = _width_max;
                // How far the band has run past the island's far-x edge. After the last strip this
                // value becomes the second pass's starting depth.
                _offset = (int)(_width_max - islandStartPos.x - islandSize.x);
            } while (_width_max < m_mapWidth - _width * 4);


            // Second pass. It walks y downward from the island's far-y edge and lays strips on the
            // far-x side. Here _x and _width_max hold y values and _height is the depth in x. It
            // starts from the first pass's overshoot, so the two bands join.
            _x = (int)(islandStartPos.y + islandSize.y);
            _width = Mathf.Max(1, m_mapHeight / mapIrregularityDegree / 4);
            _height = _offset;
            do {
                // The strip end is clamped at 0 instead of at the map size, because this pass
                // walks toward lower y.
                _width_max = _x - UnityEngine.Random.Range(_width, m_mapHeight / mapIrregularityDegree / 2);
                _width_max = _width_max > 0 ? _width_max : 0;
                if (_x - _width_max < _width) {
                    break;
                }
                // The same depth walk as the first pass, with the island's x start used as the
                // margin.
                if (_x > islandStartPos.y + islandSize.y / 2) {
                    if (islandStartPos.x - _height > 5) {
                        _height += UnityEngine.Random.Range(-1, 5);
                    } else {
                        _height += UnityEngine.Random.Range(-2, 0);
                    }
                } else if (_x > islandStartPos.y) {
                    if (islandStartPos.x - _height > 2) {
                        _height += UnityEngine.Random.Range(-3, 2);
                    } else {
                        _height += UnityEngine.Random.Range(-2, 0);
                    }
                } else {
                    if (islandStartPos.x - _height > 2) {
                        _height += UnityEngine.Random.Range(-4, 2);
                    } else {
                        _height += UnityEngine.Random.Range(-3, 0);
                    }
                }
                // The same clamp on the x side: depth is at least 0, and it is set to
                // islandStartPos.x - 2 once the margin falls under 4.
                if (_height < 0) {
                    _height = 0;
                } else if (islandStartPos.x - _height < 4) {
                    _height = (int)islandStartPos.x - 2;
                }
                //生成地面
                for (int y = _x - 1; y >= _width_max; y--) {
                    for (int x = (int)(islandStartPos.x + islandSize.x); x < islandStartPos.x + islandSize.x + _height; x++) {
                        m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Ground_Ground_Earth), x, y);
                        m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Grass_Grass), x, y);


                        // Edge cells go on the outer column and on both strip ends, with the two
                        // outer corners.
                        if (y == _x - 1 && x == (int)(islandStartPos.x + islandSize.x) + _height - 1) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x + 1, y + 1));
                        }
                        if (y == _width_max && x == (int)(islandStartPos.x + islandSize.x) + _height - 1) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x + 1, y - 1));
                        }
                        if (y == _x - 1) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x, y + 1));
                        }
                        if (y == _width_max) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x, y - 1));
                        }
                        if (x == (int)(islandStartPos.x + islandSize.x) + _height - 1) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x + 1, y));
                        }
                    }
                }
                _x = _width_max;
                // Overshoot past the island's low-y edge, used as the third pass's starting depth.
                _offset = (int)(islandStartPos.y - _width_max);
            } while (_width_max > _width * 4);

            // Third pass. It walks x downward from the island's far-x edge and lays strips on the
            // low-y side, from the row below the island toward y = 0.
            _x = (int)(islandStartPos.x + islandSize.x);
            _width = Mathf.Max(1, m_mapWidth / mapIrregularityDegree / 4);
            _height = _offset;
            do {
                _width_max = _x - UnityEngine.Random.Range(_width, m_mapWidth / mapIrregularityDegree / 2);
                _width_max = _width_max > 0 ? _width_max : 0;
                if (_x - _width_max < _width) {
                    break;
                }
                if (_x > islandStartPos.x + islandSize.x / 2) {
                    if (islandStartPos.y - _height > 5) {
                        _height += UnityEngine.Random.Range(-1, 5);
                    } else {
                        _height += UnityEngine.Random.Range(-2, 0);
                    }
                } else if (_x > islandStartPos.x) {
                    if (islandStartPos.y - _height > 2) {
                        _height += UnityEngine.Random.Range(-3, 2);
                    } else {
                        _height += UnityEngine.Random.Range(-2, 0);
                    }
                } else {
                    if (islandStartPos.y - _height > 2) {
                        _height += UnityEngine.Random.Range(-4, 2);
                    } else {
                        _height += UnityEngine.Random.Range(-3, 0);
                    }
                }
                if (_height < 0) {
                    _height = 0;
                } else if (islandStartPos.y - _height < 4) {
                    _height = (int)islandStartPos.y - 2;
                }
                //生成地面
                for (int x = _x - 1; x >= _width_max; x--) {
                    // Depth counts downward here. With the island starting at y 20 and a depth of
                    // 5, rows 19 down to 15 are filled.
                    for (int y = (int)islandStartPos.y - 1; y >= islandStartPos.y - _height; y--) {
                        m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Ground_Ground_Earth), x, y);
                        m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Grass_Grass), x, y);


                        if (x == _x - 1 && y == (int)islandStartPos.y - _height) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x + 1, y - 1));
                        }
                        if (x == _width_max && y == (int)islandStartPos.y - _height) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x - 1, y - 1));
                        }
                        if (x == _x - 1) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x + 1, y));
                        }
                        if (x == _width_max) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x - 1, y));
                        }
                        if (y == (int)islandStartPos.y - _height) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x, y - 1));
                        }
                    }
                }
                _x = _width_max;
                // Overshoot past the island's low-x edge, which seeds the fourth pass.
                _offset = (int)(islandStartPos.x - _width_max);

            } while (_width_max > _width * 4);

            // Fourth pass. It walks y upward from the island's low-y edge and lays strips on the
            // low-x side, toward x = 0. It ends when a strip ends within four _width of the map's
            // far y edge, and it records no overshoot.
            _x = (int)islandStartPos.y;
            _width = Mathf.Max(1, m_mapHeight / mapIrregularityDegree / 4);
            _height = _offset;
            do {
                _width_max = _x + UnityEngine.Random.Range(_width, m_mapHeight / mapIrregularityDegree / 2);
                _width_max = (_width_max < m_mapHeight ? _width_max : m_mapHeight);
                if (_width_max - _x < _width) {
                    break;
                }
                if (_x < islandStartPos.y + islandSize.y / 2) {
                    if (islandStartPos.x - _height > 5) {
                        _height += UnityEngine.Random.Range(-1, 5);
                    } else {
                        _height += UnityEngine.Random.Range(-2, 0);
                    }
                } else if (_x > islandStartPos.x + islandSize.x) {
                    if (islandStartPos.x - _height > 2) {
                        _height += UnityEngine.Random.Range(-3, 2);
                    } else {
                        _height += UnityEngine.Random.Range(-2, 0);
                    }
                } else {
                    if (islandStartPos.x - _height > 2) {
                        _height += UnityEngine.Random.Range(-4, 2);
                    } else {
                        _height += UnityEngine.Random.Range(-3, 0);
                    }
                }
                if (_height < 0) {
                    _height = 0;
                } else if (islandStartPos.x - _height < 4) {
                    _height = (int)islandStartPos.x - 2;
                }
                //生成地面
                for (int y = _x; y < _width_max; y++) {
                    for (int x = (int)islandStartPos.x - 1; x >= islandStartPos.x - _height; x--) {
                        m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Ground_Ground_Earth), x, y);
                        m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Grass_Grass), x, y);


                        // Besides the two outer corners, the last row also records the cell just
                        // past its inner corner, at the island's x start.
                        if (y == _x && x == (int)islandStartPos.x - _height) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x - 1, y - 1));
                        }
                        if (y == _width_max - 1 && x == (int)islandStartPos.x - _height) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x - 1, y + 1));
                        }
                        if (y == _width_max - 1 && x == (int)islandStartPos.x - 1) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x + 1, y + 1));
                        }
                        if (y == _x) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x, y - 1));
                        }
                        if (y == _width_max - 1) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x, y + 1));
                        }
                        if (x == (int)islandStartPos.x - 1) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x + 1, y));
                        }
                        if (x == (int)islandStartPos.x - _height) {
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x - 1, y));
                        }
                    }
                }
                _x = _width_max;
            } while (_width_max < m_mapHeight - _width * 4);



            #endregion

        }

        /// <summary>
        /// Generate Building
        /// </summary>
        public override void GenerateBuilding() {
            // Models are first built from the configs, then placed around the map centre, filtered
            // against the ground and finally loaded as prefabs. tmp holds the list between these
            // steps.
            List<BuildingModel> tmp = new List<BuildingModel>();
            // The record set on BuildingModel is static. It is recreated empty on each run and set
            // to null at the end of this method, so it holds entries only while buildings are
            // being generated.
            BuildingModel.m_existBuildingRecordHashSet = new HashSet<string>();

            // 加载uniqueBuilding
            int taskTargetCount = 0;
            // Each config gives GenerateNum models with the same settings, except where a random
            // prefab is drawn for a copy.
            foreach (BuildingConfig config in m_villageMapGenerateConfig.CustomBuilding) {
                for (int index = 0; index < config.GenerateNum; ++index) {
                    BuildingModel model = new BuildingModel();
                    BuildingType type = config.BuildingType;
                    int width = config.BuildingWidth;
                    int height = config.BuildingHeight;
                    int indexInSibling = config.BuildingIndexInSibling;
                    // A Random type, or a width or height of -1, asks SaveAndLoadManager to fill
                    // in type and size through the ref arguments. If it finds nothing, the error
                    // is logged and the break skips the remaining copies of this config only; the
                    // outer loop goes on to the next config.
                    if (type == BuildingType.Random || width == -1 || height == -1) {
                        if (!MonoSingleton<SaveAndLoadManager>.Instance.GetRandomBuildingPrefabInfo(ref type, ref width, ref height)) {
                            Debug.LogError("Cannot find building prefab");
                            break;
                        }
                    }

                    model.m_buildingType = type;
                    model.m_buildingIndexInSibling = config.BuildingIndexInSibling;
                    model.m_size = new Vector2(width, height);
                    model.m_isTaskTargetBuilding = config.IsTaskTargetBuilding;
                    model.m_targetsCount = config.TargetsCount;
                    model.m_targetName = config.TargetName;
                    model.m_taskID = config.TaskId;
                    model.m_taskTargetType = config.TaskTargetType;

                    // Task-target buildings are counted across all configs, not per config.
                    if (model.m_isTaskTargetBuilding) {
                        ++taskTargetCount;
                    }

                    tmp.Add(model);
                }
            }
            // When there is at least one task target and more models than that, the last task
            // target building (index taskTargetCount - 1) is moved to the front. Index 0 is the one
            // placed at the map centre.
            if (taskTargetCount > 0 && taskTargetCount < tmp.Count) {
                BuildingModel taskTargetBuilding = tmp[taskTargetCount - 1];
                // Remove takes out the first matching reference, which is this same model, before
                // it is inserted at the head.
                tmp.Remove(taskTargetBuilding);
                tmp.Insert(0, taskTargetBuilding);
            }

            // 生成建筑
            Vector2 buildingCenterPos = new Vector2(Mathf.FloorToInt(m_mapWidth / 2), Mathf.FloorToInt(m_mapHeight / 2));//中心

            Vector2 currentPos;
            Vector2 sparseDirection;
            Vector2 dispersiveFactor;
            int _time_limit;
            List<BuildingModel> buildingAreaList = new List<BuildingModel>();
            // The first model sits on the centre. Each later model starts at an offset along the
            // direction in which the placed buildings are sparsest.
            for (int i = 0; i < tmp.Count; i++) {
                if (i == 0) {
                    currentPos = buildingCenterPos;
                } else {
                    sparseDirection = BuildingModel.GetSparseDirectionOfBuildings(buildingAreaList, buildingCenterPos);
                    // For each axis, the offset is drawn between the sparse direction times a step
                    // and three times that. The step grows by one every three buildings, because i
                    // / 3 is integer division. For direction (1, 0) and i = 4 the step is 2, so x
                    // moves 2 to 6 cells and y stays put.
                    dispersiveFactor = new Vector2(
                        UnityEngine.Random.Range(sparseDirection.x * (i / 3 + 1), sparseDirection.x * (i / 3 + 1) * 3),
                        UnityEngine.Random.Range(sparseDirection.y * (i / 3 + 1), sparseDirection.y * (i / 3 + 1) * 3)
                    );
                    currentPos = buildingCenterPos + dispersiveFactor;
                }
                BuildingModel buildingModel = tmp[i];
                // Turns the centre point into the lower-left corner. A 5 by 4 building centred at
                // (50, 50) gets m_minPos (47, 48).
                buildingModel.m_minPos = new Vector2(
                    Mathf.FloorToInt(currentPos.x - buildingModel.m_size.x / 2),
                    Mathf.FloorToInt(currentPos.y - buildingModel.m_size.y / 2));
                // Up to 100 nudges. MoveDirectionIfConflictWithOtherBuilding returns a step to
                // apply while the model clashes with buildingAreaList, and zero once it no longer
                // clashes.
                _time_limit = 100;
                while (_time_limit > 0) {
                    Vector2 moveDirection = BuildingModel.MoveDirectionIfConflictWithOtherBuilding(buildingAreaList, buildingModel, 2, buildingCenterPos);
                    if (moveDirection == Vector2.zero) {
                        break;
                    } else {
                        buildingModel.m_minPos = buildingModel.m_minPos + moveDirection;
                    }
                    --_time_limit;
                }
                // A model that still clashes after 100 nudges has _time_limit at 0 and is dropped,
                // so later buildings never see it.
                if (_time_limit > 0) {
                    buildingAreaList.Add(buildingModel);
                }
            }

            // From here on only the accepted models are processed, and GatherBuildings works on
            // that list.
            tmp = buildingAreaList;
            buildingAreaList = null;

            BuildingModel.GatherBuildings(tmp, 2);

            // 去除占用了关键资源的建筑
            SpriteType[] detectedSpriteType = { SpriteType.Ground_Grass_Grass, SpriteType.Ground_Ground_Ground_Earth };
            List<BuildingModel> rejectedBuildings = new List<BuildingModel>();
            foreach (BuildingModel model in tmp) {
                // This list collects models whose footprint fails CanContain. They are removed
                // afterwards.
                if (!m_villageMapGlobalModel.CanContain((int)model.m_minPos.x, (int)model.m_minPos.y,
                                (int)model.m_size.x, (int)model.m_size.y, detectedSpriteType, 1, 3)) {
                    rejectedBuildings.Add(model);
                }
            }

            // Removal runs in its own loop because changing a List while a foreach walks it throws
            // InvalidOperationException.
            foreach (BuildingModel model in rejectedBuildings) {
                tmp.Remove(model);
            }
            rejectedBuildings = null;

            // 加载建筑物预制体
            int buildingID = 0;
            foreach (BuildingModel model in tmp) {
                // Grass is taken off the footprint before the prefab loads, leaving the earth
                // layer beneath it.
                m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Remove_MapBackgroundObjectNode(SpriteType.Ground_Grass_Grass,
                    (int)model.m_minPos.x, (int)model.m_minPos.y, (int)model.m_size.x, (int)model.m_size.y);
                // The layers and record info are passed by ref, so the loader writes the
                // building's nodes straight into the model. buildingID is the model's index in the
                // filtered list.
                if (MonoSingleton<SaveAndLoadManager>.Instance.LoadBuildingPrefabs(
                    ref m_villageMapGlobalModel.m_mapBackgroundLayerInfo,
                    ref m_villageMapGlobalModel.m_mapStaticLayerInfo,
                    ref m_villageMapGlobalModel.m_mapDynamicLayerInfo,
                    ref m_villageMapGlobalModel.m_mapRecordInfo,
                    model.m_minPos,
                    new Vector2(model.m_size.x, model.m_size.y),
                    model.m_buildingType,
                    model.m_buildingIndexInSibling,
                    model.m_taskID,
                    model.m_taskTargetType,
                    model.m_isTaskTargetBuilding,
                    model.m_targetsCount,
                    model.m_targetName,
                    buildingID
                ) == FileEvent.Success) {
                    m_villageMapGlobalModel.m_buildingInfoList.Add(model);
                    // On success, the footprint plus a one-cell ring goes into the occupy and
                    // edge-detect sets. A 4 by 3 building at (10, 10) marks x 9 to 14 and y 9 to
                    // 13, which is 30 cells, and trees are then kept off all of them.
                    for (int x = (int)model.m_minPos.x - 1; x <= (int)model.m_minPos.x + model.m_size.x; x++) {
                        for (int y = (int)model.m_minPos.y - 1; y <= (int)model.m_minPos.y + model.m_size.y; y++) {
                            m_villageMapGlobalModel.m_mapOccupyPosHashSet.Add(new Vector2(x, y));
                            m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(x, y));
                        }
                    }
                } else {
                    // On failure, the grass removed above is put back over the footprint only,
                    // without the ring, and the model is not added to m_buildingInfoList.
                    Debug.Log("Fail");

                    //使用默认方块填补
                    for (int x = (int)model.m_minPos.x; x < (int)model.m_minPos.x + model.m_size.x; x++) {
                        for (int y = (int)model.m_minPos.y; y < (int)model.m_minPos.y + model.m_size.y; y++) {
                            m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Grass_Grass), x, y);
                        }
                    }
                }
                // The ID advances for failed loads too, so IDs stay matched to positions in the
                // filtered list.
                ++buildingID;
            }
            BuildingModel.m_existBuildingRecordHashSet = null;

            // Called once, with false, after every building has been handled.
            MonoSingleton<SaveAndLoadManager>.Instance.LoadOrUnloadBuildingXML(false);
        }


        /// <summary>
        /// 仅供测试时调用
        /// </summary>
        /// <param name="_m2"></param>
        public void GenerateBuilding(int _m2) {
            // Unlike GenerateBuilding, this version places each copy by random attempts in one of
            // four quarters of the map, checks the ground around the site, and numbers only the
            // buildings that loaded.
            int buildingID = 0;
            int _posX, _posY;
            int _width, _height;
            Vector2 _pos, _centerPos;
            float disFromCent, disFromBound;
            BuildingType _type;
            BuildingConfig _config;
            bool broken;
            foreach (BuildingConfig config in m_villageMapGenerateConfig.CustomBuilding) {
                // Works on a copy, so random prefab picks written into _config leave the shared
                // config unchanged.
                _config = new BuildingConfig(config);
                _type = _config.BuildingType;
                _width = _config.BuildingWidth;
                _height = _config.BuildingHeight;
                // The percentages are divided by 100 to get fractions of the map side, which feed
                // the quarter ranges below.
                disFromCent = _config.DistanceToCenterPercentage / 100;
                disFromBound = _config.DistanceToBoundaryPercentage / 100;
                broken = false;
                for (int i = _config.GenerateNum; i > 0; i--) {
                    // Once a config has needed a random prefab, broken stays set. Every later copy
                    // then draws a fresh type and size from the original config values instead of
                    // reusing the first pick.
                    if (broken || _type == BuildingType.Random || _width == -1 || _height == -1) {
                        broken = true;
                        _type = config.BuildingType;
                        _width = config.BuildingWidth;
                        _height = config.BuildingHeight;
                        if (!MonoSingleton<SaveAndLoadManager>.Instance.GetRandomBuildingPrefabInfo(ref _type, ref _width, ref _height)) {
                            Debug.Log("Cannot find building prefab");
                            break;
                        }
                        _config.BuildingType = _type;
                        _config.BuildingWidth = _width;
                        _config.BuildingHeight = _height;
                    }

                    // Each copy gets GenerateTimeLimit attempts. A copy whose attempts all fail is
                    // skipped.
                    for (int _timeLimit = _config.GenerateTimeLimit; _timeLimit > 0; _timeLimit--) {
                        // Case 0 picks the low-x, low-y quarter, case 1 low x and high y, case 2
                        // high x and low y, and the default high x and high y. The far ranges
                        // subtract the building size so the building stays inside the boundary
                        // margin.
                        switch (UnityEngine.Random.Range(0, 4)) {
                            case 0:
                                _posX = (int)UnityEngine.Random.Range(disFromBound * m_mapWidth, m_mapCenter.x - m_mapWidth * disFromCent);
                                _posY = (int)UnityEngine.Random.Range(disFromBound * m_mapHeight, m_mapCenter.y - m_mapHeight * disFromCent);
                                break;
                            case 1:
                                _posX = (int)UnityEngine.Random.Range(disFromBound * m_mapWidth, m_mapCenter.x - m_mapWidth * disFromCent);
                                _posY = (int)UnityEngine.Random.Range(m_mapCenter.y + m_mapHeight * disFromCent, m_mapHeight - m_mapHeight * disFromBound - _height);
                                break;
                            case 2:
                                _posX = (int)UnityEngine.Random.Range(m_mapCenter.x + m_mapWidth * disFromCent, m_mapWidth - m_mapWidth * disFromBound - _width);
                                _posY = (int)UnityEngine.Random.Range(disFromBound * m_mapHeight, m_mapCenter.y - m_mapHeight * disFromCent);
                                break;
                            default:
                                _posX = (int)UnityEngine.Random.Range(m_mapCenter.x + m_mapWidth * disFromCent, m_mapWidth - m_mapWidth * disFromBound - _width);
                                _posY = (int)UnityEngine.Random.Range(m_mapCenter.y + m_mapHeight * disFromCent, m_mapHeight - m_mapHeight * disFromBound - _height);
                                break;
                        }
                        _pos = new Vector2(_posX, _posY);
                        // The centre uses integer halves, so a building 5 wide at x 30 has centre
                        // x 32.
                        _centerPos = new Vector2(_posX + _width / 2, _posY + _height / 2);

                        bool isOk = true;

                        // A site must hold the footprint, plus strips one cell outside it on each
                        // side, all on grass or earth.
                        SpriteType[] spriteTypes = new SpriteType[] { SpriteType.Ground_Grass_Grass, SpriteType.Ground_Ground_Ground_Earth };

                        //自身到周围空间检测
                        isOk = isOk
                            && m_villageMapGlobalModel.CanContain(_posX, _posY, _width, _height, spriteTypes, 1, 3)
                            && m_villageMapGlobalModel.CanContain(_posX - 1, _posY - 1, _width, 1, spriteTypes, 1, 3)
                            && m_villageMapGlobalModel.CanContain(_posX - 1, _posY - 1, 1, _height, spriteTypes, 1, 3)
                            && m_villageMapGlobalModel.CanContain(_posX + _width, _posY - 1, 1, _height, spriteTypes, 1, 3)
                            && m_villageMapGlobalModel.CanContain(_posX - 1, _posY + _height, _width + 1, 1, spriteTypes, 1, 3);

                        if (isOk) {
                            m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Remove_MapBackgroundObjectNode(SpriteType.Ground_Grass_Grass, _posX, _posY, _width, _height);
                            if (MonoSingleton<SaveAndLoadManager>.Instance.LoadBuildingPrefabs(
                                ref m_villageMapGlobalModel.m_mapBackgroundLayerInfo,
                                ref m_villageMapGlobalModel.m_mapStaticLayerInfo,
                                ref m_villageMapGlobalModel.m_mapDynamicLayerInfo,
                                ref m_villageMapGlobalModel.m_mapRecordInfo,
                                _pos,
                                new Vector2(_width, _height),
                                _config,
                                buildingID
                            ) == FileEvent.Success) {
                                BuildingModel _buildingModel = new BuildingModel();
                                _buildingModel.m_buildingID = buildingID++;
                                _buildingModel.m_minPos = _pos;
                                _buildingModel.m_centerPos = _centerPos;
                                _buildingModel.m_size = new Vector2(_width, _height);
                                m_villageMapGlobalModel.m_buildingInfoList.Add(_buildingModel);
                                // On success the footprint and its one-cell ring are marked in the
                                // occupy and edge-detect sets, as in GenerateBuilding.
                                for (int m = _posX - 1; m <= _posX + _width; m++) {
                                    for (int n = _posY - 1; n <= _posY + _height; n++) {
                                        m_villageMapGlobalModel.m_mapOccupyPosHashSet.Add(new Vector2(m, n));
                                        m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(new Vector2(m, n));
                                    }
                                }
                                // The break ends the attempts for this copy. A failed load instead
                                // falls through, refills the grass and tries another site.
                                break;
                            } else {
                                //使用默认方块填补
                                for (int m = _posX; m < _posX + _width; m++) {
                                    for (int n = _posY; n < _posY + _height; n++) {
                                        m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Grass_Grass), m, n);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            MonoSingleton<SaveAndLoadManager>.Instance.LoadOrUnloadBuildingXML(false);
        }

        /// <summary>
        /// Generate Terrain
        /// </summary>
        public override void GenerateTerrain() {
            // The base step runs first, before the configured lakes and earth patches.
            base.GenerateTerrain();

            foreach (TerrianConfig _config in m_villageMapGenerateConfig.CustomTerrian) {
                // Only Lake and Earth configs enter here. Any other type is logged.
                if (_config.TerrainType == TerrainType.Lake || _config.TerrainType == TerrainType.Earth) {

                    int GenerateNum = _config.GenerateNum;
                    int TerrainMinLength = _config.TerrainMinLength;
                    int TerrainMaxLength = _config.TerrainMaxLength;
                    // Min is lowered to Max when it is larger, so the length draws below are never
                    // inverted.
                    TerrainMinLength = TerrainMinLength < TerrainMaxLength ? TerrainMinLength : TerrainMaxLength;
                    float disFromCent = _config.DistanceToCenterPercentage / 100f;
                    float disFromBound = _config.DistanceToBoundaryPercentage / 100f;
                    SpriteType feature = SpriteType.NULL;
                    SpriteType[] spriteTypes = null;
                    bool isIsland = false;
                    Vector2 _pos = Vector2.zero;

                    // A lake paints water and needs earth or grass under it. An earth patch paints
                    // grass. isIsland is passed on to the extension step.
                    switch (_config.TerrainType) {
                        case TerrainType.Lake:
                            feature = SpriteType.Water_Water_Water_Lake;
                            spriteTypes = new SpriteType[] { SpriteType.Ground_Ground_Ground_Earth, SpriteType.Ground_Grass_Grass };
                            isIsland = true;
                            break;
                        case TerrainType.Earth:
                            feature = SpriteType.Ground_Grass_Grass;
                            spriteTypes = new SpriteType[] { SpriteType.Ground_Grass_Grass, SpriteType.Ground_Ground_Ground_Earth };
                            isIsland = false;
                            break;
                        default:
                            break;
                    }

                    // Each of the GenerateNum patches gets up to GenerateTimeLimit site attempts.
                    // When all of them fail, that patch is skipped.
                    for (int i = GenerateNum; i > 0; i--) {
                        for (int _timeLimit = _config.GenerateTimeLimit; _timeLimit > 0; _timeLimit--) {
                            int _minWidth, _minHeight;
                            _minWidth = _minHeight = UnityEngine.Random.Range(TerrainMinLength, TerrainMaxLength);

                            // Each side is an int draw from Min up to but not including Max, so
                            // Max is never reached unless Min equals Max.
                            Vector2 rectangleSize = new Vector2(UnityEngine.Random.Range(TerrainMinLength, TerrainMaxLength), UnityEngine.Random.Range(TerrainMinLength, TerrainMaxLength));
                            // TerrainFullDegree scales the drawn rectangle down to the core area
                            // that must fit. 20 by 16 at degree 50 gives 10 by 8. The full
                            // rectangle is still passed on with the core.
                            Vector2 realSize = new Vector2((int)(rectangleSize.x * _config.TerrainFullDegree / 100), (int)(rectangleSize.y * _config.TerrainFullDegree / 100));
                            // Picks one of four quarters, as in building placement. On a 100 wide
                            // map with a 10% boundary and 10% centre distance, the low-x range is
                            // 10 to 40 and the high-x range is 60 to 90 minus the core width.
                            // Patches therefore stay clear of both the edges and the middle.
                            switch (UnityEngine.Random.Range(0, 4)) {
                                case 0:
                                    _pos.x = (int)UnityEngine.Random.Range(disFromBound * m_mapWidth, m_mapCenter.x - m_mapWidth * disFromCent);
                                    _pos.y = (int)UnityEngine.Random.Range(disFromBound * m_mapHeight, m_mapCenter.y - m_mapHeight * disFromCent);
                                    break;
                                case 1:
                                    _pos.x = (int)UnityEngine.Random.Range(disFromBound * m_mapWidth, m_mapCenter.x - m_mapWidth * disFromCent);
                                    _pos.y = (int)UnityEngine.Random.Range(m_mapCenter.y + m_mapHeight * disFromCent, m_mapHeight - m_mapHeight * disFromBound - realSize.y);
                                    break;
                                case 2:
                                    _pos.x = (int)UnityEngine.Random.Range(m_mapCenter.x + m_mapWidth * disFromCent, m_mapWidth - m_mapWidth * disFromBound - realSize.x);
                                    _pos.y = (int)UnityEngine.Random.Range(disFromBound * m_mapHeight, m_mapCenter.y - m_mapHeight * disFromCent);
                                    break;
                                default:
                                    _pos.x = (int)UnityEngine.Random.Range(m_mapCenter.x + m_mapWidth * disFromCent, m_mapWidth - m_mapWidth * disFromBound - realSize.x);
                                    _pos.y = (int)UnityEngine.Random.Range(m_mapCenter.y + m_mapHeight * disFromCent, m_mapHeight - m_mapHeight * disFromBound - realSize.y);
                                    break;
                            }
                            //检测空间是否合适
                            if (!m_villageMapGlobalModel.CanContain((int)_pos.x, (int)_pos.y, (int)realSize.x, (int)realSize.y, spriteTypes, 1, 3)) {
                                continue;
                            }

                            // GenerateTerrain_RectangularExtension grows the patch. The break ends
                            // the attempts for this patch.
                            GenerateTerrain_RectangularExtension(m_villageMapGlobalModel, _pos, realSize, rectangleSize, _config, feature, spriteTypes, isIsland);
                            break;
                        }
                    }
                } else {
                    Debug.LogError("Unknow TerrainType");
                }
            }

        }

        /// <summary>
        /// Generate Road
        /// </summary>
        public override void GenerateRoad() {
        }

        /// <summary>
        /// 生成边界
        /// </summary>
        public override void GenerateBoundary() {
            // Fills the empty cells in the edge-detect set with ground, then adds their empty
            // neighbours to the set. The ground grows by one ring, and the set then holds the new
            // fringe.
            List<Vector2> _removeItems = new List<Vector2>();

            foreach (Vector2 k in m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet) {
                // A null sprite list means the cell has no background. Cells that already have
                // ground are left as they are and stay in the set.
                if (m_villageMapGlobalModel.GetMapBackgroundLayerSpriteTypesByPosition((int)k.x, (int)k.y) == null) {
                    _removeItems.Add(k);
                    m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Ground_Ground_Earth), (int)k.x, (int)k.y);
                    m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Add_MapBackgroundObjectNode(new MapBackgroundObjectNode(SpriteType.Ground_Grass_Grass), (int)k.x, (int)k.y);
                }
            }

            Vector2 _pos;
            // Neighbours are added in a second loop because adding to the HashSet while the first
            // foreach walks it would throw.
            foreach (Vector2 _picPos in _removeItems) {
                _pos.x = (int)_picPos.x;
                _pos.y = (int)_picPos.y + 1;
                // All eight neighbours are tested, and only those still without background are
                // added.
                if (m_villageMapGlobalModel.GetMapBackgroundLayerSpriteTypesByPosition((int)_pos.x, (int)_pos.y) == null) {
                    m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(_pos);
                }
                _pos.x = (int)_picPos.x;
                _pos.y = (int)_picPos.y - 1;
                if (m_villageMapGlobalModel.GetMapBackgroundLayerSpriteTypesByPosition((int)_pos.x, (int)_pos.y) == null) {
                    m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(_pos);
                }
                _pos.x = (int)_picPos.x - 1;
                _pos.y = (int)_picPos.y;
                if (m_villageMapGlobalModel.GetMapBackgroundLayerSpriteTypesByPosition((int)_pos.x, (int)_pos.y) == null) {
                    m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(_pos);
                }
                _pos.x = (int)_picPos.x + 1;
                _pos.y = (int)_picPos.y;
                if (m_villageMapGlobalModel.GetMapBackgroundLayerSpriteTypesByPosition((int)_pos.x, (int)_pos.y) == null) {
                    m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(_pos);
                }
                _pos.x = (int)_picPos.x + 1;
                _pos.y = (int)_picPos.y + 1;
                if (m_villageMapGlobalModel.GetMapBackgroundLayerSpriteTypesByPosition((int)_pos.x, (int)_pos.y) == null) {
                    m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(_pos);
                }
                _pos.x = (int)_picPos.x - 1;
                _pos.y = (int)_picPos.y + 1;
                if (m_villageMapGlobalModel.GetMapBackgroundLayerSpriteTypesByPosition((int)_pos.x, (int)_pos.y) == null) {
                    m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(_pos);
                }
                _pos.x = (int)_picPos.x + 1;
                _pos.y = (int)_picPos.y - 1;
                if (m_villageMapGlobalModel.GetMapBackgroundLayerSpriteTypesByPosition((int)_pos.x, (int)_pos.y) == null) {
                    m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(_pos);
                }
                _pos.x = (int)_picPos.x - 1;
                _pos.y = (int)_picPos.y - 1;
                if (m_villageMapGlobalModel.GetMapBackgroundLayerSpriteTypesByPosition((int)_pos.x, (int)_pos.y) == null) {
                    m_villageMapGlobalModel.m_mapBackgroundEdgeDetectHashSet.Add(_pos);
                }
            }

            _removeItems.Clear();
        }

        /// <summary>
        /// 生成随机静态装饰品
        /// </summary>
        public override void GenerateRandomStaticItem() {
            Vector2 posBottomLeft, posCenter;
            Vector2 staticDecoratorSize = new Vector2(2, 2);
            // Makes 100 attempts at a 2 by 2 box. Each attempt can place a box, and a success does
            // not end the loop.
            int timeLimit = 100;
            int generateNum = 5;
            float centerPercentage = 0.2f;
            SpriteType[] detectedSpriteTypes = new SpriteType[] { SpriteType.Ground_Grass_Grass, SpriteType.Ground_Ground_Ground_Earth };
            for (; timeLimit > 0; timeLimit--) {
                // Centres are drawn within the middle 60% of each side and rounded to whole cells.
                posCenter.x = Mathf.RoundToInt(UnityEngine.Random.Range(m_mapWidth * centerPercentage, m_mapWidth * (1 - centerPercentage)));
                posCenter.y = Mathf.RoundToInt(UnityEngine.Random.Range(m_mapHeight * centerPercentage, m_mapHeight * (1 - centerPercentage)));
                // For a rolled centre of (37, 52), the corner passed is (36.5, 51.5) and the
                // position passed is (36, 51).
                posBottomLeft = posCenter;
                posBottomLeft.x -= .5f;
                posBottomLeft.y -= .5f;
                posCenter.x--;
                posCenter.y--;

                //不抽象成一个方法中的原因：可能存在之后逻辑不同的情况
                if (GenerateStaticDecorator(m_villageMapGlobalModel, SpriteType.Box_Decorator_Box, posCenter, staticDecoratorSize, detectedSpriteTypes, posBottomLeft)) {
                    ++generateNum;
                }
            }
        }

        /// <summary>
        /// 检查是否需要生成剧情物品
        /// </summary>
        public override void CheckTaskTarget() {
            // GenerateMapLayout does not call this method. Targets already generated or placed
            // inside a building are skipped, and each remaining target gets up to 100 random
            // tries.
            if (m_villageMapGenerateConfig.TaskTargetList != null) {
                UnityEngine.AI.NavMeshHit _navMeshHit = new UnityEngine.AI.NavMeshHit();
                Vector3 _pos, _bias;
                float _distanceFromBound = 0.1f;
                for (int k = 0; k < m_villageMapGenerateConfig.TaskTargetList.Count; k++) {
                    TaskTarget _taskTargetInfo = m_villageMapGenerateConfig.TaskTargetList[k];
                    if (_taskTargetInfo.m_isGenerated == true || _taskTargetInfo.m_isInnerBuilding == true) {
                        continue;
                    }
                    LORLEDOR_Object _lorledor_object = null;
                    for (int i = 0; i < 100; i++) {
                        // Map x maps to world x and map y to world z. Both points lie within the
                        // middle 80% of the map.
                        _pos = new Vector3(UnityEngine.Random.Range(m_mapWidth * _distanceFromBound, m_mapWidth * (1 - _distanceFromBound)),
                                            0,
                                            UnityEngine.Random.Range(m_mapHeight * _distanceFromBound, m_mapHeight * (1 - _distanceFromBound)));
                        _bias = new Vector3(UnityEngine.Random.Range(m_mapWidth * _distanceFromBound, m_mapWidth * (1 - _distanceFromBound)),
                                            0,
                                            UnityEngine.Random.Range(m_mapHeight * _distanceFromBound, m_mapHeight * (1 - _distanceFromBound)));
                        // The try goes on only when NavMesh.Raycast over all areas (mask -1)
                        // returns true for the segment between the two random points. The hit data
                        // is not read.
                        if (UnityEngine.AI.NavMesh.Raycast(_pos, _bias, out _navMeshHit, -1)) {
                            // The cell under the point must be earth or grass.
                            if (m_villageMapGlobalModel.CanContain((int)_pos.x, (int)_pos.z, 1, 1, new[] { SpriteType.Ground_Ground_Ground_Earth, SpriteType.Ground_Grass_Grass }, 1, 1)) {
                                switch (_taskTargetInfo.m_taskTargetType) {
                                    case TaskTargetType.Item: {
                                        // The target name must be a SpriteType member name,
                                        // otherwise Enum.Parse throws. The third value, (height -
                                        // z) * 5 floored, has the same form the trees use, so
                                        // points higher on the map get smaller values.
                                        MapStaticObjectNode _taskItem = new MapStaticObjectNode(
                                                                                (SpriteType)Enum.Parse(typeof(SpriteType), _taskTargetInfo.m_targetName),
                                                                                new Vector2(_pos.x, _pos.z),
                                                                                Mathf.FloorToInt((m_mapHeight - _pos.z) * 5),
                                                                                -1);
                                        _taskItem.m_isTaskTarget = true;
                                        _taskItem.m_taskId = _taskTargetInfo.m_taskId;
                                        _lorledor_object = MonoSingleton<MapSceneProvider>.Instance.BuildStaticObject(_taskItem);
                                    }
                                    break;
                                    case TaskTargetType.NPC_Dispatch:
                                    case TaskTargetType.NPC_Target: {
                                        // Both NPC types build the same kind of dynamic object.
                                        // Any other target type builds nothing, and the try is
                                        // repeated.
                                        MapDynamicObjectNode _taskNPC = new MapDynamicObjectNode(
                                                                                (SpriteType)Enum.Parse(typeof(SpriteType), _taskTargetInfo.m_targetName),
                                                                                new Vector2(_pos.x, _pos.z),
                                                                                -1);
                                        _taskNPC.m_isTaskTarget = true;
                                        _taskNPC.m_taskId = _taskTargetInfo.m_taskId;
                                        _lorledor_object = MonoSingleton<MapSceneProvider>.Instance.BuildDynamicObject(_taskNPC);
                                    }
                                    break;
                                }

                                // Only a built object marks the target as generated and stops its
                                // tries. After 100 failures the target stays ungenerated, so a
                                // later call tries it again.
                                if (_lorledor_object != null) {
                                    _taskTargetInfo.m_isGenerated = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 生成森林
        /// </summary>
        private void GenerateForest() {
            // Nothing is placed when there is no forest config.
            if (m_villageMapGenerateConfig.CustomForest != null && m_villageMapGenerateConfig.CustomForest.Length > 0) {
                SpriteType[] _detectSpriteTypes = new SpriteType[] { SpriteType.Ground_Grass_Grass, SpriteType.Ground_Ground_Ground_Earth };
                foreach (ForestConfig _configInfo in m_villageMapGenerateConfig.CustomForest) {
                    // Surround casts rays from the map centre and plants one forest where each ray
                    // first leaves the ground. Random drops rectangular forests at sites in the
                    // four quarters.
                    switch (_configInfo.ForestType) {
                        case ForestType.Surround:
                            Vector2 _generateCenter = new Vector2(m_mapWidth / 2, m_mapHeight / 2);
                            float _hMove, _wMove;
                            // The number of steps the forest centre lags behind the ray. It is a
                            // quarter of the size sum, so an 8 by 8 forest gives 4.
                            int _forestMaxLeft = (int)(_configInfo.ForestSize.x + _configInfo.ForestSize.y) / 4;
                            Vector2 _treePosF, _treePos;
                            float _posX = _generateCenter.x;
                            float _posY = _generateCenter.y;
                            float _timeLeft = 0;
                            Vector2 _forestCenter = _generateCenter;
                            // A maximum below 5 is raised to 30, and the change is written into
                            // the config.
                            if (_configInfo.MaxSurroundAngularVelocity < 5) {
                                _configInfo.MaxSurroundAngularVelocity = 30;
                            }
                            int treeAmount;

                            // The angle advances by a random step between the two velocities until
                            // it reaches 360. A larger step means fewer rays and so fewer forests.
                            for (float _Ang = 0; _Ang < 360; _Ang += UnityEngine.Random.Range(_configInfo.MinSurroundAngularVelocity, _configInfo.MaxSurroundAngularVelocity)) {
                                // Each quarter gives a step whose larger component is 1 and whose
                                // signs follow the quarter: first (+x, +y), second (-x, +y), third
                                // (-x, -y), fourth (+x, -y). At 60 degrees tan is about 1.73, so
                                // the step becomes (0.58, 1). The angle is converted using 3.14
                                // for pi.
                                if (_Ang < (360f / 4)) {
                                    _hMove = 1f;
                                    _wMove = _hMove * Mathf.Tan((float)(3.14 / 180 * _Ang));
                                    if (_hMove < _wMove) {
                                        _hMove /= _wMove;
                                        _wMove = 1.0f;
                                    }
                                } else if (_Ang < (360f / 2)) {
                                    _hMove = 1f;
                                    _wMove = _hMove / Mathf.Tan((float)(3.14 / 180 * (180f - _Ang)));
                                    if (_hMove < _wMove) {
                                        _hMove /= _wMove;
                                        _wMove = 1.0f;
                                    }
                                    _hMove *= -1f;
                                } else if (_Ang < (360f / 4 * 3)) {
                                    _hMove = 1f;
                                    _wMove = _hMove / Mathf.Tan((float)(3.14 / 180 * (_Ang - 180f)));
                                    if (_hMove < _wMove) {
                                        _hMove /= _wMove;
                                        _wMove = 1.0f;
                                    }
                                    _hMove *= -1f;
                                    _wMove *= -1f;
                                } else {
                                    _hMove = 1f;
                                    _wMove = _hMove / Mathf.Tan((float)(3.14 / 180 * (360f - _Ang)));
                                    if (_hMove < _wMove) {
                                        _hMove /= _wMove;
                                        _wMove = 1.0f;
                                    }
                                    _wMove *= -1f;
                                }

                                // Every ray restarts from the centre with a fresh lag counter and
                                // the forest centre reset.
                                _posX = _generateCenter.x;
                                _posY = _generateCenter.y;
                                _timeLeft = 0; //计时器往右
                                _forestCenter = _generateCenter;

                                // Marches while the point is inside the map. A ray that crosses
                                // only ground all the way to the edge plants nothing.
                                while (_posX > -1 && _posY > -1 && _posX < m_mapWidth && _posY < m_mapHeight) {
                                    if (m_villageMapGlobalModel.m_mapBackgroundLayerInfo.Get_MapBackgroundObjectNode((int)_posX, (int)_posY) == null) {
                                        // A negative forest centre is logged and the method
                                        // returns, which also skips any remaining rays and forest
                                        // configs.
                                        if (_forestCenter.x < 0 || _forestCenter.y < 0) {
                                            Debug.LogError("Error");
                                            return;
                                        }
                                        // The number of tree attempts is area times density
                                        // percent, so 8 by 8 at 25 gives 16. Rejected positions
                                        // are not retried.
                                        treeAmount = (int)((_configInfo.ForestSize.x * _configInfo.ForestSize.y) * (_configInfo.TreeDensity / 100f));
                                        for (int i = 0; i < treeAmount; i++) {
                                            // Trees scatter within a box of the forest size around
                                            // the lagging centre.
                                            _treePosF = new Vector2(UnityEngine.Random.Range((_forestCenter.x - _configInfo.ForestSize.x / 2), (_forestCenter.x + _configInfo.ForestSize.x / 2)),
                                                                    UnityEngine.Random.Range((_forestCenter.y - _configInfo.ForestSize.y / 2), (_forestCenter.y + _configInfo.ForestSize.y / 2)));
                                            _treePos = new Vector2(Mathf.FloorToInt(_treePosF.x), Mathf.FloorToInt(_treePosF.y));
                                            // A tree needs its cell free in the occupy set, and
                                            // CanContain must pass for its own cell and for its
                                            // four diagonal neighbours.
                                            if (!m_villageMapGlobalModel.m_mapOccupyPosHashSet.Contains(_treePos) &&
                                                m_villageMapGlobalModel.CanContain((int)_treePos.x, (int)_treePos.y, 1, 1, _detectSpriteTypes, 10, 1) &&
                                                m_villageMapGlobalModel.CanContain((int)_treePos.x - 1, (int)_treePos.y - 1, 1, 1, _detectSpriteTypes, 10, 1) &&
                                                m_villageMapGlobalModel.CanContain((int)_treePos.x - 1, (int)_treePos.y + 1, 1, 1, _detectSpriteTypes, 10, 1) &&
                                                m_villageMapGlobalModel.CanContain((int)_treePos.x + 1, (int)_treePos.y - 1, 1, 1, _detectSpriteTypes, 10, 1) &&
                                                m_villageMapGlobalModel.CanContain((int)_treePos.x + 1, (int)_treePos.y + 1, 1, 1, _detectSpriteTypes, 10, 1)) {
                                                // The occupy set stores the floored cell, while the
                                                // node keeps the exact float position.
                                                m_villageMapGlobalModel.m_mapOccupyPosHashSet.Add(_treePos);
                                                m_villageMapGlobalModel.m_mapStaticLayerInfo.Add_MapStaticObjectNode(
                                                    new MapStaticObjectNode(SpriteType.Decorator7_Decorator_Tree_1, _treePosF, Mathf.FloorToInt((m_villageMapGlobalModel.m_mapHeight - _treePosF.y) * 5), -1)
                                                );
                                            }
                                        }
                                        // One forest per ray: once one is planted, the ray stops.
                                        break;
                                    } else {
                                        // For the first _forestMaxLeft + 1 ground steps only the
                                        // counter rises; after that the centre moves along with
                                        // the ray. With _forestMaxLeft at 4, the centre trails 5
                                        // steps behind, so it ends 5 steps back from the first
                                        // empty cell.
                                        if (_timeLeft > _forestMaxLeft) {
                                            _forestCenter.x += _hMove;
                                            _forestCenter.y += _wMove;
                                        } else {
                                            _timeLeft += 1;
                                        }
                                    }

                                    _posX += _hMove;
                                    _posY += _wMove;
                                }
                            }
                            break;
                        case ForestType.Random:
                            int generateNum = _configInfo.GenerateNum;
                            float disFromCent = _configInfo.DistanceToCenterPercentage / 100f;
                            float disFromBound = _configInfo.DistanceToBoundaryPercentage / 100f;
                            Vector2 _forestSize = _configInfo.ForestSize;
                            Vector2 _forestPos = Vector2.zero;
                            SpriteType[] spriteTypes = new SpriteType[] { SpriteType.Ground_Grass_Grass, SpriteType.Ground_Ground_Ground_Earth };

                            // The number of tree attempts is fixed per config, so a 10 by 6 forest
                            // at density 30 gives 18.
                            int _treeAmount = (int)((_forestSize.x * _forestSize.y) * (_configInfo.TreeDensity / 100f));
                            for (; generateNum > 0; generateNum--) {
                                // The site must hold the whole forest rectangle on grass or earth.
                                // The first site that fits is used, and the attempts for that
                                // forest end.
                                for (int _timeLimit = _configInfo.GenerateTimeLimit; _timeLimit > 0; _timeLimit--) {
                                    switch (UnityEngine.Random.Range(0, 4)) {
                                        case 0:
                                            _forestPos.x = (int)UnityEngine.Random.Range(disFromBound * m_mapWidth, m_mapCenter.x - m_mapWidth * disFromCent);
                                            _forestPos.y = (int)UnityEngine.Random.Range(disFromBound * m_mapHeight, m_mapCenter.y - m_mapHeight * disFromCent);
                                            break;
                                        case 1:
                                            _forestPos.x = (int)UnityEngine.Random.Range(disFromBound * m_mapWidth, m_mapCenter.x - m_mapWidth * disFromCent);
                                            _forestPos.y = (int)UnityEngine.Random.Range(m_mapCenter.y + m_mapHeight * disFromCent, m_mapHeight - m_mapHeight * disFromBound - _forestSize.y);
                                            break;
                                        case 2:
                                            _forestPos.x = (int)UnityEngine.Random.Range(m_mapCenter.x + m_mapWidth * disFromCent, m_mapWidth - m_mapWidth * disFromBound - _forestSize.x);
                                            _forestPos.y = (int)UnityEngine.Random.Range(disFromBound * m_mapHeight, m_mapCenter.y - m_mapHeight * disFromCent);
                                            break;
                                        default:
                                            _forestPos.x = (int)UnityEngine.Random.Range(m_mapCenter.x + m_mapWidth * disFromCent, m_mapWidth - m_mapWidth * disFromBound - _forestSize.x);
                                            _forestPos.y = (int)UnityEngine.Random.Range(m_mapCenter.y + m_mapHeight * disFromCent, m_mapHeight - m_mapHeight * disFromBound - _forestSize.y);
                                            break;
                                    }
                                    if (m_villageMapGlobalModel.CanContain((int)_forestPos.x, (int)_forestPos.y, (int)_forestSize.x, (int)_forestSize.y, spriteTypes, 1, 1)) {
                                        // Trees scatter over the rectangle starting from its
                                        // corner, with the same per-tree test as the Surround
                                        // case.
                                        for (int k = 0; k < _treeAmount; k++) {
                                            _treePosF = new Vector2(UnityEngine.Random.Range(_forestPos.x, (_forestPos.x + _configInfo.ForestSize.x)),
                                                                    UnityEngine.Random.Range(_forestPos.y, (_forestPos.y + _configInfo.ForestSize.y)));
                                            _treePos = new Vector2(Mathf.FloorToInt(_treePosF.x), Mathf.FloorToInt(_treePosF.y));
                                            if (!m_villageMapGlobalModel.m_mapOccupyPosHashSet.Contains(_treePos) &&
                                                m_villageMapGlobalModel.CanContain((int)_treePos.x, (int)_treePos.y, 1, 1, _detectSpriteTypes, 10, 1) &&
                                                m_villageMapGlobalModel.CanContain((int)_treePos.x - 1, (int)_treePos.y - 1, 1, 1, _detectSpriteTypes, 10, 1) &&
                                                m_villageMapGlobalModel.CanContain((int)_treePos.x - 1, (int)_treePos.y + 1, 1, 1, _detectSpriteTypes, 10, 1) &&
                                                m_villageMapGlobalModel.CanContain((int)_treePos.x + 1, (int)_treePos.y - 1, 1, 1, _detectSpriteTypes, 10, 1) &&
                                                m_villageMapGlobalModel.CanContain((int)_treePos.x + 1, (int)_treePos.y + 1, 1, 1, _detectSpriteTypes, 10, 1)) {
                                                m_villageMapGlobalModel.m_mapOccupyPosHashSet.Add(_treePos);
                                                m_villageMapGlobalModel.m_mapStaticLayerInfo.Add_MapStaticObjectNode(
                                                    new MapStaticObjectNode(SpriteType.Decorator7_Decorator_Tree_1, _treePosF, Mathf.FloorToInt((m_villageMapGlobalModel.m_mapHeight - _treePosF.y) * 5), -1)
                                                );
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                            break;
                        default:
                            // Any other forest type is logged and skipped, and the remaining
                            // configs still run.
                            Debug.LogError("Unknow Forest type");
                            break;
                    }
                }
            }
        }

        private void MakeRoad(int _x, int _y, SpriteType _cellType, int _direction = 0) {

        }

        private bool CanGenerateRoad(int _pos, int _roadWidth, bool isVertical) {
            for (int i = -_roadWidth; i < _roadWidth + 1; i++) {
                _pos += i;
            }
            return true;
        }

        /// <summary>
        /// 调整Road两边的边界位置
        /// </summary>
        private void RemoveRoadEdges() {
            foreach (Vector2 v2 in m_roadXList) {
            }
            foreach (Vector2 v2 in m_roadXList) {
                int x = (int)v2.x, y = (int)v2.y;
            }
        }

        /// <summary>
        /// 调整Road单边的边界位置
        /// </summary>
        private void RemoveRoadEdge(int _x, int _y, LocateDirection _direction) {

        }

        /// <summary>
        /// 调整Road单边的边界位置及样式
        /// 仅在RemoveRoadEdges后使用
        /// </summary>
        private void ModifyRoadEdge() {
        }

        /// <summary>
        /// 发射RoadEdge
        /// </summary>
        /// <param name="_mapGlobalModel"></param>
        /// <param name="_pos"></param>
        /// <param name="_edgeType"></param>
        private void EmitRoadEdge(MapGlobalModelBase _mapGlobalModel, Vector2 _pos, SpriteType _edgeType) {

        }
    }

}
