/*
 * Checks that levels come out right when entered through a run, loaded directly, or regenerated on
 * the spot. Each test first enters a level (Run.EnterLevel, or a scene load followed by frames
 * advanced through Run.Type) and only then inspects the shared singletons: ObjectManager's object
 * lists, background layer and map size, TaskManager's tasks and targets, and MapManagement's
 * navmesh. A test that damages something or moves the player has to advance frames before its
 * asserts, because the game reacts over later updates. Each test ends by asserting that no
 * exception was logged during the run.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.Map;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace LORLEDOR.Tests.Level {
    /// <summary>The level's jobs (J5-J8): a run enters a world-map node (Map.EnterScene, as PresentNode does),
    /// Loading_Scene loads Main_Scene, whose Main_SceneAwake generates or loads the level.</summary>
    public class LevelJobTests : World {
        static ObjectManager Om { get { return ObjectManager.Instance; } }
        /// <summary>
        /// Builds a fresh list from the static and dynamic objects on every read, so it reflects
        /// whatever the level holds after the latest frames.
        /// </summary>
        static List<LORLEDOR_Object> Level { get { return Om.m_staticObjectList.Concat(Om.m_dynamicObjectList).ToList(); } }

        /// <summary>
        /// The bounds are inclusive, from 0 to size minus one: on a 24-wide map, x 23 is inside but
        /// 23.5 is not.
        /// </summary>
        static bool Inside(Vector3 p) { return p.x >= 0 && p.z >= 0 && p.x <= Om.m_mapWidth - 1 && p.z <= Om.m_mapHeight - 1; }

        [Fact]
        public void J5_AnEventLandIsGeneratedWithItsTaskTargetAndThePlayerPlacedOnTheGround() {
            PlayerController player = Run.EnterLevel(SceneType.EventLand);
            Assert.Equal("Main_Scene", SceneManager.GetActiveScene().name);
            Assert.InRange(Om.m_mapWidth, 50, 69);
            Assert.Contains(Om.m_backGroundLayer.Cast<Transform>(), t => t.GetComponent<Obj_Ground>().m_spriteName.StartsWith("Ground_Grass_Grass"));
            Assert.Contains(Level, o => o is Obj_StoneWall);
            Assert.Contains(Level, o => o is Obj_Tree);
            Assert.Contains(Level, o => o is Obj_Box);
            Assert.Contains(Level, o => o is Obj_Base_NPC);

            // Single throws on zero or several matches, so this also asserts that exactly one main
            // task exists.
            Task task = TaskManager.Instance.m_taskDictionary.Values.Single(t => t.TaskType == TaskType.Main);
            // Exactly one object in the level must be flagged as the target of that main task.
            LORLEDOR_Object target = Level.Single(o => o.IsTarget && o.TaskID == task.Id);
            Assert.Equal(task.Id, target.TaskID);
            Assert.True(target.TaskSpriteRenderer.gameObject.activeSelf);
            Assert.Equal("主线任务：0 / 1", Host.Show.Find("TargetTips").GetComponent<Text>().text);

            Assert.True(MapManagement.Instance.m_navMesh.GetComponent<NavMeshSurface>().baked);
            Assert.True(Inside(player.transform.position) && Om.CheckIsEarthByPosition(player.transform.position));
            Assert.Same(player.transform, CameraBehaviour.Instance.m_target);
            Assert.False(MapManagement.Instance.m_isCleaning);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J6_APeacefulLandIsTheCustomLevelOfItsSceneXml() {
            PlayerController player = Run.EnterLevel(SceneType.PeacefulLand);
            Assert.Equal(24, Om.m_mapWidth);
            Assert.Equal(20, Om.m_mapHeight);
            // One background tile per cell: 24 × 20 = 480 children of the background layer.
            Assert.Equal(24 * 20, Om.m_backGroundLayer.childCount);
            Assert.Equal("Ground_Grass_Grass", Om.m_backgroundObjectInfoArray[0, 0].m_backgroundObject.m_spriteName);
            Assert.Equal(2, Level.OfType<Obj_Goods>().Count());
            Assert.Equal(new Vector3(12, 0, 12), Level.OfType<Trader>().Single().transform.position);
            Assert.Equal(new Vector3(5, 0, 5), player.transform.position);
            Assert.True(MapManagement.Instance.m_navMesh.GetComponent<NavMeshSurface>().baked);
            Assert.Empty(TaskManager.Instance.m_taskDictionary);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J7_TheTestSceneGeneratesAVillageFromTheGeneratorsOwnConfig() {
            // The run is started first so that a player exists; two frames let Test_Scene load and
            // generate before the checks.
            PlayerController player = Run.StartRun();
            SceneManager.LoadScene("Test_Scene");
            Run.Type("frames 2");
            Assert.Equal("Test_Scene", SceneManager.GetActiveScene().name);
            Assert.InRange(Om.m_mapWidth, 50, 59);
            Assert.Contains(Level, o => o is Obj_StoneWall);
            Assert.Contains(Level, o => o is Farmer);
            Assert.Empty(TaskManager.Instance.m_taskDictionary);
            Assert.True(Inside(player.transform.position) && Om.CheckIsEarthByPosition(player.transform.position));

            // As TestSceneMain's generation again, on a map less than 4 times its irregularity wide.
            Object.FindObjectOfType<Multiverse.LORLEDOR.Map.Village.VillageMapGenerateConfig>().MapIrregularityDegree = 15;
            // Generation runs on a thread-pool task, and Wait returns false after 20 s, so a
            // generator looping on a map narrower than 4 × 15 = 60 fails the test instead of
            // hanging it.
            Assert.True(System.Threading.Tasks.Task.Run(() => MapManagement.Instance.GenerateScene(true)).Wait(20000));   // not stuck
            Assert.InRange(Om.m_mapWidth, 50, 59);
            Assert.Empty(Run.Exceptions());
        }

        [Theory, InlineData("Main_Scene"), InlineData("Test_Scene")]
        public void ALevelStartedDirectlyWithNoPlayerLogsNoException(string scene) {
            // No run is started here, so the scene wakes with no player, and three frames give its
            // startup code a chance to throw.
            Engine.LoadScene(scene);                     // as `dotnet run --project Host -- Main_Scene`
            Run.Type("frames 3");
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J8_ABrokenWallRebakesTheNavMeshAndTheGroundFollowsTheCamera() {
            PlayerController player = Run.EnterLevel(SceneType.BattleLand);
            Obj_StoneWall wall = Level.OfType<Obj_StoneWall>().First();
            wall.DoDamageToSelf(30);   // as a weapon's hit
            Run.Type("frames 5");
            // Unity's overloaded == reports a destroyed object as null, so this checks that the
            // 30-point blow destroyed the wall.
            Assert.True(wall == null);
            // Reads the private flag by name; the rebake is still pending five frames after the
            // wall breaks and must be finished 60 frames later.
            Assert.True((bool)Build.Get(MapManagement.Instance, "isBakingNavmesh"));   // waiting its second
            Run.Type("frames 60");
            Assert.False((bool)Build.Get(MapManagement.Instance, "isBakingNavmesh"));
            Assert.True(MapManagement.Instance.m_navMesh.GetComponent<NavMeshSurface>().baked);
            // The navmesh box spans the whole map, width by height, 0.1 thick.
            Assert.Equal(new Vector3(Om.m_mapWidth, 0.1f, Om.m_mapHeight), MapManagement.Instance.m_navMesh.GetComponent<BoxCollider>().size);

            player.transform.position += new Vector3(4, 0, -3);
            Run.Type("frames 120");
            Vector3 camera = Camera.main.transform.position;
            // The ground is pushed a tenth of the camera's offset from the map centre beyond the
            // camera: with the camera at x 20 and the centre at 12, the ground sits at 20.8.
            Vector2 centre = new Vector2(Om.m_mapWidth / 2, Om.m_mapHeight / 2);
            Vector3 ground = BackgounrdViewController.Instance.transform.position;
            Assert.Equal(camera.x + (camera.x - centre.x) * 0.1f, ground.x, 3);
            Assert.Equal(camera.z + (camera.z - centre.y) * 0.1f, ground.z, 3);
            Assert.Equal(player.transform.position.x, camera.x, 1);
            Assert.Empty(Run.Exceptions());
        }

        /// <summary>The village generator's rules over several seeds (each GenerateScene draws its seed from the
        /// time): buildings stand apart and nearly all of those asked for stand, everything lies inside the
        /// map, trees and boxes are planted, the last task target stands in its building, which is the one at the map's centre, the player on ground.</summary>
        [Fact]
        public void GeneratedLevelsKeepBuildingsApartAndInsideAndPlaceTheTaskTargets() {
            // Fixes Unity's random state for entering the first level.
            Random.InitState(1);
            Run.EnterLevel(SceneType.EndLand);
            int asked = 0, built = 0;
            for (int i = 0; i < 8; i++) {
                SceneType type = i % 2 == 0 ? SceneType.EventLand : SceneType.EndLand;
                // A different number of frames before each generation gives every pass its own
                // time-drawn seed.
                Run.Type("frames " + (7 + i));
                Assert.True(MapManagement.Instance.GenerateScene(type));
                // Static objects sharing a non-negative group id form one building, whose
                // rectangle spans the minimum to maximum x and z of its members.
                var buildings = Om.m_staticObjectList.Where(o => o.m_groupId >= 0).GroupBy(o => o.m_groupId)
                    .Select(g => Rect.MinMaxRect(g.Min(o => o.transform.position.x), g.Min(o => o.transform.position.z),
                                                 g.Max(o => o.transform.position.x), g.Max(o => o.transform.position.z))).ToList();
                Assert.All(buildings, a => Assert.DoesNotContain(buildings, b => a != b && a.Overlaps(b)));
                // Asked counts the configured number of the first custom building plus one
                // building per task target; built counts the groups actually found.
                asked += MapManagement.Instance.m_sceneSettingDictionary[type.ToString()].Common_CustomBuilding[0].GenerateNum + TaskManager.Instance.m_targetList.Count;
                built += buildings.Count;

                Assert.All(Om.m_backGroundLayer.Cast<Transform>().Concat(Level.Select(o => o.transform)), t => Assert.True(Inside(t.position)));
                Assert.Contains(Level, o => o is Obj_Tree);
                Assert.Contains(Level, o => o is Obj_Box);

                string task = TaskManager.Instance.m_targetList.Last().m_taskId;   // the last target's building goes first, in the centre
                LORLEDOR_Object target = Level.Single(o => o.IsTarget && o.TaskID == task);
                // Single also asserts that the target stands in exactly one building.
                Rect home = buildings.Single(b => b.Contains(new Vector2(target.transform.position.x, target.transform.position.z)));
                Assert.True(home.Contains(new Vector2(Om.m_mapWidth / 2, Om.m_mapHeight / 2)));   // the target's building is the centre one
                Assert.True(Om.CheckIsEarthByPosition(UIManager.Instance.m_player.position));
            }
            // At least 80 % must stand: if 50 were asked over the eight passes, between 40 and 50
            // must be built.
            Assert.InRange(built, asked * 0.8, asked);
            Assert.Empty(Run.Exceptions());
        }
    }
}
