// The contents of the MapUI panel prefab (the world map screen), which CanvasPrefab builds with its
// MapUI component and hands to Create. MapUI.DoOnEntering calls Map.ExitNode and Map.EnterMap, so the
// panel holds the Map singleton (its MapUIManager and MapDataManager point into this panel).
// Issue 8 (world map) completes this: the scroll view, route roots and content, SelectNode and
// PresentNode, the node prefabs (registered in Resources by SceneType name) and the line prefab.
using Multiverse.LORLEDOR.Map;
using UnityEngine;

namespace Host {
    public static class MapPanel {
        public static void Create(GameObject panel) {
            panel.AddComponent<Map>();
        }
    }
}
