/*
 * Drives the world map through the Host as a player would. OpenMap starts a run and taps the
 * PickButton, then the helpers tap nodes by their "parent/name" path and find UI objects by name.
 * J1 to J4 follow the order of play: opening builds one view per live node and one line per link,
 * a tap selects only a linked node, entering marks the route and loads the level through
 * Loading_Scene, and after ResetMap the next opening builds fresh nodes. The last test regenerates
 * twenty seeded maps and checks the graph's shape and the shares of its node types.
 */
using System.Collections.Generic;
using System.Linq;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.Map;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace LORLEDOR.Tests.WorldMap {
    /// <summary>The world map's jobs (J1-J4) from the Host's start: a run started at the kiosk, the map
    /// opened with the PickButton, nodes tapped by their path ("Route 0/BattleLand(Clone)").</summary>
    public class WorldMapJobTests : World {
        /// <summary>
        /// Each test starts its own run and lets two frames pass after tapping the PickButton
        /// before it reads Map.Instance.
        /// </summary>
        static Map OpenMap() {
            Run.StartRun();
            Run.Type("tap PickButton", "frames 2");
            return Map.Instance;
        }

        /// <summary>
        /// x is the level and y the place within it, as shown by the start at (0,0) and the end at
        /// (levelCount-1,0).
        /// </summary>
        static Obj_Base_Node Node(int x, int y) { return Map.Instance.mapDataManager.GetNode(new Vector2Int(x, y)); }
        /// <summary>
        /// Node names are only the type plus "(Clone)" (see J1), so several nodes can share a name,
        /// and the parent's name is added to single one out.
        /// </summary>
        static void Tap(Obj_Base_Node node) { Run.Type("tap " + node.transform.parent.name + "/" + node.name); }
        static GameObject Find(string name) { return Host.Show.Find(name).gameObject; }
        /// <summary>
        /// Takes the nodes of every level and drops those of type None, leaving the slots that get
        /// a view.
        /// </summary>
        static List<NodeData> Live(Map map) {
            return map.mapDataManager.nodeDataMap.levelNodes.Values.SelectMany(l => l).Where(n => n.nodeType != SceneType.None).ToList();
        }
        /// <summary>
        /// Lines are stored by source position, then by target position; this reads the color of
        /// the Image on the line from (x0,y0) to (x1,y1).
        /// </summary>
        static Color LineColor(Map map, int x0, int y0, int x1, int y1) {
            return map.mapUIManager.nodeConnectingLine[new Vector2Int(x0, y0)][new Vector2Int(x1, y1)].GetComponent<Image>().color;
        }

        [Fact]
        public void J1_OpeningTheMapBuildsTheNodesAndTheirLines() {
            Map map = OpenMap();
            List<NodeData> live = Live(map);
            // There is one view per live node and none for the None slots.
            Assert.Equal(live.Count, map.mapDataManager.nodes.Count);
            foreach (NodeData data in live) {
                Obj_Base_Node view = map.mapDataManager.GetNode(data.mapPosition);
                Assert.Equal(data.nodeType + "(Clone)", view.name);
                Assert.Equal(data.anchoredPosition, ((RectTransform)view.transform).anchoredPosition);
                Assert.True(view.gameObject.activeInHierarchy);
            }
            // Each link is counted once, from its source's toConnectNodes, so the number of
            // NodeLines in the scene must equal this sum.
            int links = live.Sum(n => n.toConnectNodes.Count);
            Assert.Equal(links, Object.FindObjectsOfType<NodeLine>().Length);
            NodeLine line = map.mapUIManager.nodeConnectingLine[Vector2Int.zero][new Vector2Int(1, 0)];
            // No one has walked the line from the start to (1,0) yet, so it shows availableColor;
            // J3 checks that it turns to passedColor.
            Assert.Equal(line.availableColor, LineColor(map, 0, 0, 1, 0));
            // Before any move, the current-node label holds the start's text, the same text J4
            // expects after a reset.
            Assert.Equal("起点", Find("CurrentNodeName").GetComponent<Text>().text);
            Assert.False(Find("SelectNodePlane").activeSelf);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J2_ATapSelectsALinkedNodeRefusesOthersAndTheEmptyMapCancels() {
            Map map = OpenMap();
            // The end node lies levelCount-1 levels away and links join only neighbouring levels,
            // so from the start it is not a move and the tap is refused.
            Tap(Node(map.mapSetting.levelCount - 1, 0));
            Assert.False(map.selectNodeIsAvailableMove);
            Assert.False(Find("SelectNodePlane").activeSelf);

            // (1,0) is linked from the start, as J1 shows with the line from (0,0) to (1,0), so
            // this tap selects it and fills the panel from its settings.
            Obj_Base_Node next = Node(1, 0);
            Tap(next);
            Assert.Equal(new Vector2Int(1, 0), map.selectNodePosition);
            Assert.True(map.selectNodeIsAvailableMove);
            Assert.True(Find("SelectNodePlane").activeSelf);
            Assert.Equal(next.nodeSettings.title, Find("SelectNodePlane/Title").GetComponent<Text>().text);
            // Each description in the node's settings must appear as one Text under
            // DescriptionContent, in the same order.
            Assert.Equal(next.nodeSettings.descriptions, Find("DescriptionContent").GetComponentsInChildren<Text>().Select(t => t.text));

            // Tapping the empty scroll area drops the selection and hides the panel again.
            Run.Type("tap ScrollView");
            Assert.False(map.selectNodeIsAvailableMove);
            Assert.False(Find("SelectNodePlane").activeSelf);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J3_EnteringTheSelectedNodeMarksTheRouteAndLoadsItsLevel() {
            Map map = OpenMap();
            Obj_Base_Node next = Node(1, 0);
            Tap(next);
            // SelectBlock enters the node chosen by the previous tap: it becomes current, joins
            // the passed route and its incoming line turns to passedColor.
            Run.Type("tap SelectBlock");
            Assert.Equal(new Vector2Int(1, 0), map.currentNodePosition);
            Assert.True(map.mapDataManager.passedRoute.ContainNode(new Vector2Int(1, 0)));
            NodeLine passed = map.mapUIManager.nodeConnectingLine[Vector2Int.zero][new Vector2Int(1, 0)];
            Assert.Equal(passed.passedColor, LineColor(map, 0, 0, 1, 0));
            Assert.Equal(next.nodeSettings.title, Find("CurrentNodeName").GetComponent<Text>().text);

            // Eight frames in, the level loads through Loading_Scene and the map holds the entered
            // node's type; EnterNodeCondition is false here, while J4 finds it true once ResetMap
            // sets the type back to None.
            Run.Type("frames 8");
            Assert.Equal("Loading_Scene", SceneManager.GetActiveScene().name);
            Assert.Equal(next.nodeData.nodeType, map.currentSceneType);
            Assert.False(map.EnterNodeCondition());
            Assert.Empty(Run.Exceptions());
            // Thirty more frames bring the level's Main_Scene up as the active scene.
            Run.Type("frames 30");
            Assert.Equal("Main_Scene", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void J4_AfterResetMapTheNextOpeningRegeneratesTheMap() {
            Map map = OpenMap();
            Tap(Node(1, 0));
            // Forty frames is more than the 38 that J3 needed to reach Main_Scene, so the level
            // has loaded before MapUI is pushed again.
            Run.Type("tap SelectBlock", "frames 40");
            // The old views are kept to show that reopening reuses them and that the rebuild after
            // ResetMap destroys them.
            Obj_Base_Node[] old = map.mapDataManager.nodes.Values.ToArray();

            UIController.Instance.PushUIPanel("MapUI");   // back from a level (TargetController.OnClick_ReturnShip)
            Assert.Equal(new Vector2Int(1, 0), map.currentNodePosition);
            Assert.Same(old[0], Node(0, 0));
            UIController.Instance.PopUIPanel();

            map.ResetMap();   // as SettlementUI.BackToStartScene does
            UIController.Instance.PushUIPanel("MapUI");   // the next run's kiosk
            Run.Type("frames 1");
            // Unity's overloaded == makes a destroyed object equal null, so this passes only if
            // every old view was destroyed.
            Assert.All(old, node => Assert.True(node == null));
            // One frame after the push the map is rebuilt: one view per live node, back at the
            // start, with no scene type, so entering is allowed again.
            Assert.Equal(Live(map).Count, map.mapDataManager.nodes.Count);
            Assert.Equal(Vector2Int.zero, map.currentNodePosition);
            Assert.Equal(SceneType.None, map.currentSceneType);
            Assert.True(map.EnterNodeCondition());
            Assert.Equal("起点", Find("CurrentNodeName").GetComponent<Text>().text);
            Assert.Empty(Run.Exceptions());
        }

        /// <summary>
        /// Lazily yields the same Map twenty times, each time regenerated after seeding Unity's
        /// Random with 1 to 20, so a failure repeats for its seed; each map must be checked before
        /// the next is asked for, because the next step resets it.
        /// </summary>
        static IEnumerable<Map> Maps() {
            Map map = OpenMap();
            for (int seed = 1; seed <= 20; seed++) {
                Random.InitState(seed);
                map.ResetMap();
                map.EnterMap();
                Run.Type("frames 1");
                yield return map;
            }
        }

        /// <summary>Over twenty maps regenerated as J4 does: one start, one end, every node on a route; links join
        /// only neighbouring levels, both ways; the inner nodes keep their shares of the types.</summary>
        [Fact]
        public void TheGraphHasOneStartAndEnd_RoutesCoverItsNodes_LinksJoinNeighbours_TypesKeepTheirShares() {
            foreach (Map map in Maps()) {
                int levels = map.mapSetting.levelCount;
                List<NodeData> live = Live(map);
                // There is exactly one start, at (0,0), and one end, at (levels-1,0).
                Assert.Equal(new Vector2Int(0, 0), live.Single(n => n.nodeType == SceneType.StartLand).mapPosition);
                Assert.Equal(new Vector2Int(levels - 1, 0), live.Single(n => n.nodeType == SceneType.EndLand).mapPosition);
                Assert.Equal(map.mapSetting.routeCount, map.mapDataManager.routes.Count);
                // Every route visits each level once, in the order 0 to levels-1.
                foreach (Route route in map.mapDataManager.routes.Values)
                    Assert.Equal(Enumerable.Range(0, levels), route.routeNodeData.nodesData.Select(n => n.mapPosition.x));
                // Without duplicates, the positions on the routes must be exactly the live
                // positions; the key x*100+y sorts by level and then by place, so (2,3) gives 203,
                // as long as no level holds 100 nodes or more.
                var onRoutes = map.mapDataManager.routes.Values.SelectMany(r => r.routeNodeData.nodesData).Select(n => n.mapPosition).Distinct();
                Assert.Equal(live.Select(n => n.mapPosition).OrderBy(p => p.x * 100 + p.y), onRoutes.OrderBy(p => p.x * 100 + p.y));

                // Every link leads one level forward to a non-None node and is recorded at both
                // ends; only the end lacks outgoing links and only the start lacks incoming ones.
                foreach (NodeData node in live) {
                    Assert.All(node.toConnectNodes, to => {
                        Assert.Equal(node.mapPosition.x + 1, to.mapPosition.x);
                        Assert.NotEqual(SceneType.None, to.nodeType);
                        Assert.Contains(node, to.fromConnectNodes);
                    });
                    Assert.All(node.fromConnectNodes, from => Assert.Equal(node.mapPosition.x - 1, from.mapPosition.x));
                    Assert.Equal(node.nodeType == SceneType.EndLand, node.toConnectNodes.Count == 0);
                    Assert.Equal(node.nodeType == SceneType.StartLand, node.fromConnectNodes.Count == 0);
                }

                // Shares are counted over the inner nodes only; with 13 of them, PeacefulLand must
                // be exactly ceil(1.3)=2, EventLand at least ceil(2.6)=3, RandomLand at least 1,
                // and the rest BattleLand, with no other type present.
                List<NodeData> inner = live.Where(n => n.nodeType != SceneType.StartLand && n.nodeType != SceneType.EndLand).ToList();
                int Count(SceneType type) { return inner.Count(n => n.nodeType == type); }
                Assert.Equal(Mathf.CeilToInt(inner.Count * 0.1f), Count(SceneType.PeacefulLand));
                Assert.InRange(Count(SceneType.EventLand), Mathf.CeilToInt(inner.Count * 0.2f), inner.Count);
                Assert.NotEqual(0, Count(SceneType.RandomLand));
                Assert.Equal(inner.Count, Count(SceneType.PeacefulLand) + Count(SceneType.EventLand) + Count(SceneType.RandomLand) + Count(SceneType.BattleLand));
            }
            // Exceptions from all twenty builds are checked once, after the loop.
            Assert.Empty(Run.Exceptions());
        }
    }
}
