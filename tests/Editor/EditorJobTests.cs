/*
 * Runs the map editor in MapEditor_Scene with scripted input and checks what each action leaves
 * behind. Each test opens the scene through EditorStage.Open, then picks sets and tiles, clicks
 * and drags on map cells and presses keys or taps UI objects through Run.Type. It then checks the
 * editor's fields, the layers under ObjectManager.Instance, UI objects found under Host.Show and,
 * in J15, files on disk. Every test ends by asserting that Run.Exceptions() is empty, so an
 * exception it reports fails the test even when the checked state is right.
 */
using System.IO;
using System.Linq;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.Map;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static LORLEDOR.Tests.Editor.EditorStage;

namespace LORLEDOR.Tests.Editor {
    /// <summary>The map editor's jobs (J9-J15), from MapEditor_Scene with the Host's taps, keys and mouse.</summary>
    public class EditorJobTests : World {
        /// <summary>
        /// Takes a name or a slash path under Host.Show, such as "BrowseWindow/Content", and
        /// returns that object's component of type T.
        /// </summary>
        static T Find<T>(string name) where T : Component { return Host.Show.Find(name).GetComponent<T>(); }
        /// <summary>
        /// Uses activeInHierarchy rather than activeSelf, so an object counts as hidden when it or
        /// any of its parents is inactive.
        /// </summary>
        static bool Active(string name) { return Host.Show.Find(name).gameObject.activeInHierarchy; }

        [Fact]
        public void J9_TheEditorOpensWithItsTilePagesBuildingTypesGridAndPreview() {
            MapEditor editor = Open();
            TileSet[] sets = editor.m_tileSetManager.m_tileSetArray;
            Transform pages = Host.Show.Find("TileOptions");
            // Requires one page under TileOptions per tile set, named "Page_" plus the set's name
            // and in the same order as m_tileSetArray; Cast<Transform> walks the children in
            // sibling order.
            Assert.Equal(sets.Select(s => "Page_" + s.name), pages.Cast<Transform>().Select(p => p.name));
            Assert.True(pages.GetChild(0).gameObject.activeSelf);
            Assert.False(pages.GetChild(1).gameObject.activeSelf);
            Assert.Contains(pages.Find("Page_Wall").Cast<Transform>(), b => b.name == Wall);
            // The dropdown must list the sets in array order, because EditorStage.Pick turns a
            // set's array index i into the item name "Item i: set" that it taps.
            Assert.Equal(sets.Select(s => s.name), Find<Dropdown>("TileSet").options.Select(o => o.text));
            Assert.Equal(11, Find<Dropdown>("BuildingType").options.Count);
            // The 10 by 10 grid agrees with the "10" in the MapWidth field checked below.
            GridDraw grid = Camera.main.GetComponent<GridDraw>();
            Assert.Equal(10, grid.m_width);
            Assert.Equal(10, grid.m_height);
            Assert.NotNull(editor.m_currentPreviewTile.GetComponent<DetectConflict>());
            Assert.Equal("10", Find<InputField>("MapWidth").text);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J10_ATileIsPickedFromTheDropdownAButtonOrAPlacedTileWithAlt() {
            MapEditor editor = Open();
            Pick("Grass");
            Assert.Equal("Ground_Grass_Grass_1", editor.m_currentSprite.name);   // the page's first tile
            Assert.True(Active("Page_Grass"));
            Assert.Equal("Ground_Grass_Grass_1", Find<Image>("TilePreview").sprite.name);
            // Taps the third tile's button by name, so the current sprite moves off the page's
            // first tile.
            Run.Type("tap Ground_Grass_Grass_3");
            Assert.Equal("Ground_Grass_Grass_3", editor.m_currentSprite.name);

            // Places a tree at (7, 7) and then picks a plant. The Alt-click on the placed tree
            // must take back both its sprite and its Decorator set.
            Pick("Decorator", "Decorator7_Decorator_Tree_1");
            Click(7, 7);
            Run.Type("tap Decorator7_Decorator_Plant_2");
            Click(7, 7, "LeftAlt");
            Assert.Equal("Decorator7_Decorator_Tree_1", editor.m_currentSprite.name);
            Assert.Equal("Decorator", editor.m_currentTileSet.name);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J11_PaintingAndFillingPlaceTilesAndWallsJoinUp() {
            MapEditor editor = Open();
            Pick("Grass");
            // The single click at (1, 1) falls inside the fill below. The fill covers x 0 to 3 and
            // z 0 to 2, which is 4 × 3 = 12 cells, so a count of 12 shows the repainted cell was
            // not added twice.
            Click(1, 1);
            Drag(0, 0, 3, 2);
            Assert.Equal(12, ObjectManager.Instance.m_backGroundLayer.childCount);
            Assert.All(Enumerable.Range(0, 4).SelectMany(x => Enumerable.Range(0, 3).Select(z => editor.m_backgroundObjectInfoArray[x, z])),
                       cell => Assert.Equal("Ground_Grass_Grass_1", cell.m_backgroundObject.m_spriteName));

            Pick("Wall", Wall);
            Drag(1, 5, 5, 5);
            // A wall above (1, 5) turns that end from a plain left end into Corner_SW and makes
            // (1, 6) a Vertical_Top.
            Click(1, 6);
            Click(11, 5);                                    // off the map: paints nothing on its edge
            Assert.Equal(Cells((1, 5, "Corner_SW"), (2, 5, "Horizontal"), (3, 5, "Horizontal"), (4, 5, "Horizontal"),
                               (5, 5, "Horizontal_Right"), (1, 6, "Vertical_Top")), Walls());
            // Five walls from the drag plus one from the click give six children. The off-map
            // click added none.
            Assert.Equal(6, ObjectManager.Instance.m_staticLayer.childCount);

            Pick("NPC", "Farmer_NPC_Farmer");                // the placed farmer's tree says its line
            Click(6, 8);
            Run.Type("frames 3");
            // The farmer clicked onto cell (6, 8) stands at z 7.5 after three frames, half a cell
            // down like the walls.
            Assert.Equal(new Vector3(6, 0, 7.5f), Object.FindObjectOfType<Farmer>().transform.position);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J12_ShiftErasesCtrlSelectsArrowsMoveAndDDeletes() {
            MapEditor editor = Open();
            // Nothing is checked here but the closing Run.Exceptions assertion: holding Alt and
            // Shift with no tile picked must raise nothing.
            Run.Type("hold LeftAlt", "release LeftAlt", "hold LeftShift", "frames 2", "release LeftShift");   // before any tile is picked
            Pick("Wall", Wall);
            Drag(1, 5, 4, 5);
            // A Shift-click erases the wall at cell 4, so the wall at 3 becomes the right end.
            Click(4, 5, "LeftShift");
            Assert.Equal(Cells((1, 5, "Horizontal_Left"), (2, 5, "Horizontal"), (3, 5, "Horizontal_Right")), Walls());

            // While Ctrl is held, a click selects the wall instead of painting.
            Run.Type("hold LeftControl");
            Click(2, 5);
            Assert.Equal(new[] { WallAt(2, 5) }, editor.m_selectionManager.m_selectedObjectList);
            // The selected wall stood at z 4.5, half a cell below cell 5, so one UpArrow press
            // moved it 0.5 along z.
            Run.Type("key UpArrow");
            Assert.Equal(new Vector3(2, 0, 5f), editor.m_selectionManager.m_selectedObjectList[0].transform.position);
            Drag(0.6f, 4.6f, 3.4f, 4.9f);                      // a frame over the other two
            Assert.Equal(3, editor.m_selectionManager.m_selectedObjectList.Count);
            Run.Type("key D", "release LeftControl");
            // Both checks are needed: D must remove the walls from m_staticObjectList and also
            // remove their objects from the static layer.
            Assert.Empty(Walls());
            Assert.Empty(ObjectManager.Instance.m_staticLayer.Cast<Transform>());
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J13_ZUndoesAndYRedoes() {
            MapEditor editor = Open();
            Pick("Wall", Wall);
            // Two walls side by side. The first Z removes the second one and sets the first back
            // to Single.
            Click(2, 2);
            Click(3, 2);
            Run.Type("key Z");
            Assert.Equal(Cells((2, 2, "Single")), Walls());
            Run.Type("key Z");
            Assert.Empty(Walls());
            // Picking the Wall set first selected that set's first tile, the horizontal door, as
            // J10 shows for Grass. Undoing the tap on the wall button goes back to it.
            Run.Type("key Z");                               // the tile picked
            Assert.Equal("DoorHorizontal_Wall_Door_Horizontal", editor.m_currentSprite.name);
            // Three redos replay the pick and both walls, which leaves nothing to redo.
            Run.Type("key Y", "key Y", "key Y");
            Assert.Equal(Wall, editor.m_currentSprite.name);
            Assert.Equal(Cells((2, 2, "Horizontal_Left"), (3, 2, "Horizontal_Right")), Walls());
            Assert.Equal(0, Redos);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J14_ALayerIsHiddenAndShownAndThePanelsAndTipsToggle() {
            MapEditor editor = Open();
            Pick("Wall", Wall);
            Click(2, 2);
            Pick("Grass");
            Click(5, 5);
            // Hides the wall layer, and only that layer: the grass on the background layer keeps
            // its renderer enabled.
            Run.Type("tap Layer_Wall/Visible");
            Assert.False(WallAt(2, 2).GetSpriteRenderer().enabled);
            Assert.True(editor.m_backgroundObjectInfoArray[5, 5].m_backgroundObject.GetSpriteRenderer().enabled);
            Run.Type("tap Layer_Wall/Visible");
            Assert.True(WallAt(2, 2).GetSpriteRenderer().enabled);

            // Hiding the interface also turns off m_isEditorEnabled.
            Run.Type("tap HideInterface");
            Assert.False(Active("Interface"));
            Assert.False(editor.m_isEditorEnabled);
            Run.Type("tap ShowInterface", "tap HideMenuBar");
            Assert.True(Active("Interface"));
            Assert.False(Active("MenuBar"));
            Run.Type("tap ShowMenuBar", "key F7");
            Assert.True(Active("MenuBar"));
            // After F7 the Tips text is the longer one that starts with the left-button line.
            // Tapping Tips brings back the one-line F7 text.
            Assert.StartsWith("左键：绘制图块", Find<Text>("Tips").text);
            Run.Type("tap Tips");
            Assert.Equal("F7：打开提示", Find<Text>("Tips").text);
            Assert.Empty(Run.Exceptions());
        }

        [Fact]
        public void J15_AMapIsSavedLoadedAndDeletedAndABuildingSavedDeletedAndLoadedFromTheBrowser() {
            // CustomMap_1.xml is read before anything changes so that the finally block can write
            // it back.
            string data = Path.Combine(Application.dataPath, "Resources", "CustomMapData");
            string scene = Path.Combine(data, "Scene", "EditorJobTest.xml"), building = Path.Combine(data, "Building", "CustomMap_1.xml");
            string buildings = File.ReadAllText(building);
            try {
                MapEditor editor = Open();
                Pick("Wall", Wall);
                Drag(1, 1, 3, 1);
                Run.Type("type SceneName EditorJobTest", "tap Save");
                // Counts the walls in the saved XML. Three "<StaticObject " marks split the text
                // into 4 pieces, and 4 - 1 = 3.
                Assert.Equal(3, File.ReadAllText(scene).Split("<StaticObject ").Length - 1);
                Pick("Grass");
                Click(5, 5);
                // Paints grass and resizes to width 8 after the save; Load must then bring back
                // the saved map: the same walls, no background tiles and width 10.
                Run.Type("type MapWidth 8", "tap Resize", "tap Load");
                Assert.Equal(Cells((1, 1, "Horizontal_Left"), (2, 1, "Horizontal"), (3, 1, "Horizontal_Right")), Walls());
                Assert.Equal(0, ObjectManager.Instance.m_backGroundLayer.childCount);
                Assert.Equal(10, editor.m_mapWidth);
                Run.Type("tap Delete");
                Assert.False(File.Exists(scene));

                // Switches the map type to building, item 1, and picks building type item 4 by the
                // names the lists show.
                Run.Type("tap MapType", "tap Item 1: 建筑", "tap BuildingType", "tap Item 4: 有氧村-住宅");
                Run.Type("type MapWidth 6", "type MapHeight 6", "tap Resize");
                // That building type starts with 2 entries; saving adds a third and writes the 6 ×
                // 6 size and Count 3 into CustomMap_1.xml.
                Assert.Equal("2", Find<Text>("BuildingCount").text);
                Run.Type("tap Save");
                Assert.Equal("3", Find<Text>("BuildingCount").text);
                Assert.Contains("Width=\"6\" Height=\"6\" Count=\"3\"", File.ReadAllText(building));
                Run.Type("type BuildingNum 3", "tap Delete");
                Assert.Equal("2", Find<Text>("BuildingCount").text);

                Run.Type("type BuildingNum x", "tap Load");             // a number that is not one stops only Save and Delete
                Assert.Equal(9, Host.Show.Find("BrowseWindow/Content").childCount);
                Run.Type("tap BrowseOption(Clone)#1");                  // the second: 有氧村-住宅 6×6 2, as CustomMap_1.xml holds it
                Assert.False(Active("BrowseWindow"));
                // 36 background tiles fill the loaded 6 × 6 building.
                Assert.Equal(36, ObjectManager.Instance.m_backGroundLayer.childCount);
                Assert.Equal(23, editor.m_staticObjectList.Count);
                Assert.Single(editor.m_dynamicObjectList);       // its farmer
                Assert.Empty(Run.Exceptions());
            } finally {
                // Runs even when an assertion fails. File.Delete raises no error when the scene
                // file is already gone, as it is after the Delete step.
                File.WriteAllText(building, buildings);
                File.Delete(scene);
            }
        }
    }
}
