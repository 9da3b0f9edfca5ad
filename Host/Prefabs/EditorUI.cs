// The map editor's assets (MapEditor_Scene): the user interface prefab that MapEditor.SetupUI instantiates
// under "Canvas" (MapEditor.m_mapEditorUserInterface), the preview tile (m_previewTilePrefabs), the
// map-object prefabs (MapObjectPrefabs) and the palette of tile sets (TileSets). The interface sits on the right of the 1920 x 1080 screen, clear of the map the camera shows
// on the left, so that clicks on the map are not over the UI. Panels have no graphic; buttons, fields,
// dropdowns and toggles do.
// "MapEditorUserInterface": UserInterfaceManager, with its serialized fields:
//   Interface        m_interface: TileSet (m_dropDown: one option per tile set, its change calls
//                    DropDownValueChangedEvent), TilePreview (m_tilePreviewImage), TileOptions (m_tileOptions:
//                    Init puts a "Page_<tile set>" of tile buttons in it, from m_tileOptionsPage and
//                    m_tileButton), Layers (a Title, then a row "Layer_<tile set>" a tile set, in the
//                    tile sets' order, whose toggle "Visible" holds LayerVisibleToggle: the row's sibling
//                    index - 1 is the tile set's), HideInterface (InterfaceToggle(false)). The tile sets are
//                    the editor's palette, TileSets().
//   ShowInterface    m_interfaceOpenButton (InterfaceToggle(true)), hidden while the interface shows.
//   MenuBar          m_menuBar: MapWidth, MapHeight (the size fields), MapType (m_customMapTypeDropDown:
//                    场景/建筑), SceneSaveLoad (m_saveAndLoad_scene: SceneName), BuildingSaveLoad
//                    (m_saveAndLoad_building: BuildingType, the building-type dropdown; BuildingCount;
//                    BuildingNum), the buttons Resize, Save, Load, Delete (MenuBarEvent 0..3; the two
//                    dropdowns' changes call MenuBarEvent(4)), HideMenuBar (MenuBarToggle(false)).
//   ShowMenuBar      m_menuBarOpenButton (MenuBarToggle(true)).
//   BrowseWindow     m_browseWindow (hidden): a ScrollRect whose Content lists the building XML's buildings
//                    as BrowseOption buttons (m_browseBuildingOption).
//   Tips             m_tipsText "F7：打开提示"; a tap on it calls OpenOrCloseTips, as F7 does.
using System.Collections.Generic;
using System.Linq;
using Multiverse.LORLEDOR.Map;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Host {
    public static class EditorUI {
        static GameObject s_prefab, s_preview;
        static Dictionary<string, GameObject> s_mapObjects;

        /// <summary>The user interface prefab, built once per world (Scenes.ResetStatics forgets it).</summary>
        public static GameObject Prefab() {
            if (s_prefab == null) s_prefab = Engine.BuildAsset(Make);
            return s_prefab;
        }

        /// <summary>The preview tile: a sprite with the conflict detector, whose trigger boxes DrawPreviewTile
        /// sizes as the selected tile's, and a kinematic body so that they meet the map objects.</summary>
        public static GameObject PreviewTile() {
            if (s_preview == null) s_preview = Build.Prefab("PreviewTile", go => {
                go.AddComponent<SpriteRenderer>();
                go.AddComponent<DetectConflict>();
                go.AddComponent<BoxCollider>().isTrigger = true;
                go.AddComponent<BoxCollider>().isTrigger = true;
                go.AddComponent<Rigidbody>().isKinematic = true;
            });
            return s_preview;
        }

        internal static void Forget() { s_prefab = null; s_preview = null; s_mapObjects = null; }

        /// <summary>The editor's map-object prefabs (ObjectManager.m_scenePrefabDictionary): the level's
        /// (MapObjects.Prefabs), each with its boxes half a cell above its pivot on the map (z + 0.5), where the
        /// autotiling's rays (TileCorrection) and the selection box look for a piece: placed half a cell down
        /// (the layers' m_posOffset), it fills the cell under the cursor. The boxes are also raised in the
        /// sprite's plane (y + 0.5), which the preview tile, lying flat (90° about x), copies into its own
        /// boxes (DrawPreviewTile), so that the preview covers the same cell. (The level's prefabs keep their
        /// boxes centred, as the play scenes use them.)</summary>
        public static Dictionary<string, GameObject> MapObjectPrefabs() {
            if (s_mapObjects != null) return s_mapObjects;
            s_mapObjects = new Dictionary<string, GameObject>();
            foreach (var p in MapObjects.Prefabs()) {
                s_mapObjects[p.Key] = Engine.BuildAsset(() => {
                    GameObject copy = Object.Instantiate(p.Value);
                    copy.name = p.Value.name;
                    foreach (BoxCollider box in copy.GetComponents<BoxCollider>()) box.center = new Vector3(0, 0.5f, 0.5f);
                    return copy;
                });
            }
            return s_mapObjects;
        }

        /// <summary>The editor's palette (TileSetManager.m_tileSetArray): the level's tile sets (Level.TileSets),
        /// each holding the tiles that have a prefab in ObjectManager's dictionaries (a tile's key is the first
        /// part of its name), the tile sets left empty dropped: a tile without a prefab cannot be placed.</summary>
        public static TileSet[] TileSets() {
            var keys = new HashSet<string>(MapObjectPrefabs().Keys.Concat(Pickups.Objects().Keys));
            return Level.TileSets()
                .Select(set => new TileSet { name = set.name, m_spriteAtlasArray = set.m_spriteAtlasArray.Select(a => new SpriteAtlas(a.name, Names(a).Where(n => keys.Contains(n.Split('_')[0])).ToArray())).ToArray() })
                .Where(set => set.m_spriteAtlasArray.Any(a => a.spriteCount > 0)).ToArray();
        }

        static IEnumerable<string> Names(SpriteAtlas atlas) {
            var sprites = new Sprite[atlas.spriteCount];
            atlas.GetSprites(sprites);
            return sprites.Select(s => s.name.Replace("(Clone)", ""));
        }

        static GameObject Make() {
            var root = new GameObject("MapEditorUserInterface", typeof(RectTransform));
            Stretch((RectTransform)root.transform);
            UserInterfaceManager ui = root.AddComponent<UserInterfaceManager>();
            Transform t = root.transform;
            ui.m_tileButton = TileButton();

            RectTransform face = At(Build.Rect("Interface", t, 720, 1080), 600, 0);
            Build.Set(ui, "m_interface", face.gameObject);
            Dropdown tileSets = Dropdown("TileSet", face, -100, 330);
            tileSets.onValueChanged.AddPersistentListener(ui.DropDownValueChangedEvent);
            Build.Set(ui, "m_dropDown", tileSets);
            Build.Set(ui, "m_tilePreviewImage", At(Build.Image("TilePreview", face, null, 80, 80).rectTransform, 100, 330).gameObject);
            Build.Set(ui, "m_emptySprite", new Sprite("Empty"));
            Build.Set(ui, "m_tileOptions", At(Build.Rect("TileOptions", face, 400, 600), -100, -200).gameObject);
            Build.Set(ui, "m_tileOptionsPage", Build.Prefab("TileOptionsPage", go => {
                go.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 600);
                go.AddComponent<TileOptionsPageGridLayout>();
            }));
            Layers(At(Build.Rect("Layers", face, 200, 700), 250, -50));
            At(Build.Button("HideInterface", face, null, 100, 40), 300, 330).onClick.AddPersistentListener<bool>(ui.InterfaceToggle, false);
            Button show = At(Build.Button("ShowInterface", t, null, 100, 40), 900, 330);
            show.onClick.AddPersistentListener<bool>(ui.InterfaceToggle, true);
            show.gameObject.SetActive(false);
            Build.Set(ui, "m_interfaceOpenButton", show.gameObject);

            MenuBar(ui, t);

            RectTransform browse = At(Build.Rect("BrowseWindow", t, 500, 600), 450, 0);
            ScrollRect scroll = browse.gameObject.AddComponent<ScrollRect>();
            scroll.content = Build.Rect("Content", browse, 500, 600);
            browse.gameObject.SetActive(false);
            Build.Set(ui, "m_browseWindow", browse.gameObject);
            Build.Set(ui, "m_browseBuildingOption", Build.Prefab("BrowseOption", go => {
                go.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 40);
                Image image = go.AddComponent<Image>();
                go.AddComponent<Button>().targetGraphic = image;
                Build.Text("Label", go.transform, "", 400, 40);
            }));

            Text tips = Build.Text("Tips", t, "F7：打开提示", 300, 40);
            At(tips.rectTransform, 400, -510);
            Button tipsButton = tips.gameObject.AddComponent<Button>();
            tipsButton.targetGraphic = tips;
            tipsButton.onClick.AddPersistentListener(ui.OpenOrCloseTips);
            Build.Set(ui, "m_tipsText", tips);
            return root;
        }

        /// <summary>The menu bar: the size fields and Resize, the map type, the scene and building save panels,
        /// Save, Load and Delete; and the button that opens it again.</summary>
        static void MenuBar(UserInterfaceManager ui, Transform t) {
            RectTransform bar = At(Build.Rect("MenuBar", t, 720, 200), 600, 440);
            Build.Set(ui, "m_menuBar", bar.gameObject);
            Build.Set(ui, "m_customMapWidthInputField", Field("MapWidth", bar, -300, 60));
            Build.Set(ui, "m_customMapHeightInputField", Field("MapHeight", bar, -180, 60));
            At(Build.Button("Resize", bar, null, 100, 40), -60, 60).onClick.AddPersistentListener<int>(ui.MenuBarEvent, 0);
            Dropdown mapType = Dropdown("MapType", bar, 100, 60);
            mapType.AddOptions(new List<string> { "场景", "建筑" });
            mapType.onValueChanged.AddPersistentListener<int>(ui.MenuBarEvent, 4);
            Build.Set(ui, "m_customMapTypeDropDown", mapType);

            RectTransform scene = At(Build.Rect("SceneSaveLoad", bar, 700, 50), 0, 0);
            Build.Set(ui, "m_customSceneNameInputField", Field("SceneName", scene, -200, 0));
            Build.Set(ui, "m_saveAndLoad_scene", scene.gameObject);
            RectTransform building = At(Build.Rect("BuildingSaveLoad", bar, 700, 50), 0, 0);
            Dropdown type = Dropdown("BuildingType", building, -250, 0);
            type.onValueChanged.AddPersistentListener<int>(ui.MenuBarEvent, 4);
            Build.Set(ui, "m_customBuildingTypeDropDownGameObject", type.gameObject);
            Build.Set(ui, "m_customBuildingCountText", At(Build.Text("BuildingCount", building, "", 100, 40), -60, 0));
            Build.Set(ui, "m_customBuildingNumInputField", Field("BuildingNum", building, 60, 0));
            building.gameObject.SetActive(false);
            Build.Set(ui, "m_saveAndLoad_building", building.gameObject);

            At(Build.Button("Save", bar, null, 100, 40), -240, -60).onClick.AddPersistentListener<int>(ui.MenuBarEvent, 1);
            At(Build.Button("Load", bar, null, 100, 40), -120, -60).onClick.AddPersistentListener<int>(ui.MenuBarEvent, 2);
            At(Build.Button("Delete", bar, null, 100, 40), 0, -60).onClick.AddPersistentListener<int>(ui.MenuBarEvent, 3);
            At(Build.Button("HideMenuBar", bar, null, 100, 40), 300, -60).onClick.AddPersistentListener<bool>(ui.MenuBarToggle, false);
            Button show = At(Build.Button("ShowMenuBar", t, null, 100, 40), 900, 460);
            show.onClick.AddPersistentListener<bool>(ui.MenuBarToggle, true);
            show.gameObject.SetActive(false);
            Build.Set(ui, "m_menuBarOpenButton", show.gameObject);
        }

        /// <summary>A title row, then one row a tile set (the editor's, in order) with its visibility toggle.</summary>
        static void Layers(RectTransform layers) {
            Build.Text("Title", layers, "图层", 200, 40);
            int i = 0;
            foreach (TileSet set in TileSets()) {
                RectTransform row = At(Build.Rect("Layer_" + set.name, layers, 200, 40), 0, 300 - 45 * ++i);
                Image box = Build.Image("Visible", row, null, 30, 30);
                Toggle toggle = box.gameObject.AddComponent<Toggle>();
                toggle.targetGraphic = box;
                LayerVisibleToggle layer = box.gameObject.AddComponent<LayerVisibleToggle>();
                toggle.onValueChanged.AddPersistentListener(layer.LayerVisibleToggleEvent);
                Build.Text("Label", row, set.name, 150, 40);
            }
        }

        /// <summary>A tile button: an image the tile's sprite fills, as UserInterfaceManager.InitTileWindow sets it.</summary>
        static GameObject TileButton() {
            return Build.Prefab("TileButton", go => {
                go.AddComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
                Image image = go.AddComponent<Image>();
                go.AddComponent<Button>().targetGraphic = image;
            });
        }

        static Dropdown Dropdown(string name, Transform parent, float x, float y) {
            Image image = Build.Image(name, parent, null, 200, 40);
            At(image.rectTransform, x, y);
            Dropdown dropdown = image.gameObject.AddComponent<Dropdown>();
            dropdown.targetGraphic = image;
            dropdown.captionText = Build.Text("Label", image.transform, "", 200, 40);
            return dropdown;
        }

        static InputField Field(string name, Transform parent, float x, float y) {
            Image image = Build.Image(name, parent, null, 110, 40);
            At(image.rectTransform, x, y);
            InputField field = image.gameObject.AddComponent<InputField>();
            field.targetGraphic = image;
            return field;
        }

        static T At<T>(T part, float x, float y) where T : Component {
            ((RectTransform)part.transform).anchoredPosition = new Vector2(x, y);
            return part;
        }

        static void Stretch(RectTransform rt) {
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.sizeDelta = Vector2.zero;
            rt.anchoredPosition = Vector2.zero;
        }
    }
}
