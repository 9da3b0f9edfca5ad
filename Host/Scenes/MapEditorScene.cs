// MapEditor_Scene: the tile map editor. MapEditor in edit mode (m_editPattern) starts the editor in
// its Awake (InitMapEditor: tile sets, layers, the grid on the camera, undo stacks, drawing, selection, the
// user interface under "Canvas", the preview tile, a 10 x 10 map), so the scene's other objects are built
// first and MapEditor last:
//   "Main Camera"   orthographic, looking straight down: 100 screen pixels a world unit, the screen's
//                   bottom left at world (0, 0), so the map's cell (x, z) is around pixel (100x, 100z).
//                   GridManager.m_mainCamera: the grid (GridDraw) and MapEditorCameraMove go on it.
//   "Canvas"        a screen-space canvas with its raycaster (the editor's interface, Host/Prefabs/EditorUI.cs),
//                   and "EventSystem".
//   "ObjectManager" the level's (Level.Objects), with the editor's scene prefabs (EditorUI.MapObjectPrefabs:
//                   their boxes half a cell above the pivot).
//   "SpriteManager", "WeaponManager"   what ObjectManager asks for the tiles' sprites and prefabs;
//   "EventManager", "Common"   what the placed map objects ask for when they start (a door, a Believer).
//   "UIManager"     the play HUD's, inactive and empty: what a placed NPC's Awake asks for the player (none).
//   "DialogueManager", "HUDManager", "Pooly"   what a placed NPC's tree asks for its line's bubble, as in a level.
//   "MapEditor"     MapEditor with the components it requires: TileSetManager (the palette, EditorUI.TileSets),
//                   LayerManager (Level.LayerInfos; the non-background layers draw half a cell down,
//                   m_posOffset, so a placed piece's box fills the cell under the cursor), GridManager, SelectionManager (its
//                   BoxCollider trigger, with a kinematic body so that it meets the map objects), the UI
//                   prefab, the preview tile and the Shift, Ctrl and Alt icons.
using System.Collections.Generic;
using System.Linq;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.Map;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        static partial void MapEditorScene() {
            GameObject camera = Build.Object("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(9.6f, 10f, 5.4f);
            camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            Camera view = camera.AddComponent<Camera>();
            view.orthographic = true;
            view.orthographicSize = 5.4f;

            GameObject canvas = Build.Object("Canvas", null, typeof(RectTransform));
            canvas.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.AddComponent<GraphicRaycaster>();
            Build.Object<EventSystem>("EventSystem");

            ObjectManager objects = Level.Objects();
            objects.m_scenePrefabDictionary = Build.Dict(new MyDictionary(), EditorUI.MapObjectPrefabs());
            Build.Set(Build.Object<SpriteManager>("SpriteManager"), "m_spriteAtlasPath", "SpriteAtlas/");
            Build.Dict(Build.Object<WeaponManager>("WeaponManager").m_weaponPrefabDictionary, new Dictionary<string, GameObject>());
            Build.Object<EventManager>("EventManager");
            Build.Object<Common>("Common");
            GameObject hud = Build.Object("UIManager");
            hud.SetActive(false);
            hud.AddComponent<UIManager>();
            Build.Object<DialogueManager>("DialogueManager");
            Build.Set(Build.Object<HUDManager>("HUDManager"), "m_canvasTransform", canvas.transform);
            Managers.Pools(Build.Object<Ez.Pooly.Pooly>("Pooly"));

            GameObject go = new GameObject("MapEditor");
            go.AddComponent<BoxCollider>().isTrigger = true;
            go.AddComponent<Rigidbody>().isKinematic = true;
            MapEditor editor = go.AddComponent<MapEditor>();
            editor.m_editPattern = true;
            editor.GetComponent<TileSetManager>().m_tileSetArray = EditorUI.TileSets();
            Dictionary<string, LayerInfo> layers = Level.LayerInfos();
            foreach (LayerInfo info in layers.Values.Where(l => l.m_layerLevel != LayerLevel.BackgroundLayer)) info.m_posOffset = new Vector2(0, -0.5f);
            Build.Set(editor.GetComponent<LayerManager>(), "m_layerLevelDictionary", Build.Dict(new LayerInfoDictionary(), layers));
            GridManager grid = editor.GetComponent<GridManager>();
            grid.m_lineMaterial = new Material(Shader.Find("Sprites/Default"));
            Build.Set(grid, "m_mainCamera", camera);
            Build.Set(editor, "m_mapEditorUserInterface", EditorUI.Prefab());
            editor.m_previewTilePrefabs = EditorUI.PreviewTile();
            Build.Set(editor, "m_eraseSprite", new Sprite("Editor_Erase"));
            Build.Set(editor, "m_controlSprite", new Sprite("Editor_Control"));
            Build.Set(editor, "m_altSprite", new Sprite("Editor_Alt"));
        }
    }
}
