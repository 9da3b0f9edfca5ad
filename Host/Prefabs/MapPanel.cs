// The contents of the MapUI panel prefab (the world map screen), which CanvasPrefab builds with its
// MapUI component and hands to Create. MapUI.DoOnEntering calls Map.ExitNode and Map.EnterMap, so the
// panel holds the Map singleton, with its inspector values: MapSetting (6 routes, 8 levels),
// MapDataManager.processNodePosition (node spacing and jitter) and MapUIManager's three rects.
//   ScrollView       MapUIManager.scrollView: the map's background (Image), the EventTrigger that
//                    MapUIManager binds (a tap on the empty map cancels the selection), a ScrollRect.
//     Content        MapUIManager.routeContent (top-left anchored; GenerateLine sizes it and
//                    ObservedNode scrolls it).
//       RouteRoot    MapUIManager.routeRoot, on the content's left middle: the "Route i" objects with
//                    the node views, and the "Line Root" with the lines.
//   PresentNode      PresentNode, with CurrentNodeName (the current node's title).
//   SelectNode       SelectNode: SelectBlock (over the selected node; its Button calls EnterNode, a
//                    second tap on the node) and SelectNodePlane (Title and DescriptionContent).
// The node, line and description prefabs are Host/Prefabs/MapNodes.cs.
using Multiverse.LORLEDOR.Map;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host {
    public static class MapPanel {
        public static void Create(GameObject panel) {
            MapNodes.Register();
            Transform t = panel.transform;
            Map map = panel.AddComponent<Map>();
            map.mapSetting.routeCount = 6;
            map.mapSetting.levelCount = 8;
            MapProcessNodePosition layout = map.mapDataManager.processNodePosition;
            layout.nodeWidth = 150f;
            layout.nodeHeight = 100f;
            layout.randomMini = 0f;
            layout.randomMaxi = 20f;

            Image background = Build.Image("ScrollView", t, "MapBackground", 960, 640);
            background.gameObject.AddComponent<EventTrigger>();
            ScrollRect scroll = background.gameObject.AddComponent<ScrollRect>();
            RectTransform content = Build.Rect("Content", background.transform, 960, 640);
            content.anchorMin = content.anchorMax = content.pivot = new Vector2(0f, 1f);
            content.anchoredPosition = Vector2.zero;
            RectTransform routeRoot = Build.Rect("RouteRoot", content, 0, 0);
            routeRoot.anchorMin = routeRoot.anchorMax = new Vector2(0f, 0.5f);
            routeRoot.anchoredPosition = new Vector2(100f, 0f);
            scroll.content = content;
            map.mapUIManager.scrollView = background.rectTransform;
            map.mapUIManager.routeContent = content;
            map.mapUIManager.routeRoot = routeRoot;

            PresentNode present = Build.Rect("PresentNode", t, 960, 640).gameObject.AddComponent<PresentNode>();
            present.currentNodeNameLabel = Build.Text("CurrentNodeName", present.transform, "", 300, 40);
            ((RectTransform)present.currentNodeNameLabel.transform).anchoredPosition = new Vector2(-300f, 280f);

            SelectNode select = Build.Rect("SelectNode", t, 960, 640).gameObject.AddComponent<SelectNode>();
            Button block = Build.Button("SelectBlock", select.transform, select.EnterNode, MapNodes.NodeSize + 20, MapNodes.NodeSize + 20);
            ((Image)block.targetGraphic).sprite = new Sprite("SelectBlock");
            select.selectBlock = (RectTransform)block.transform;
            RectTransform plane = Build.Image("SelectNodePlane", select.transform, "SelectNodePlane", 240, 160).rectTransform;
            select.selectNodePlane = plane;
            select.title = Build.Text("Title", plane, "", 220, 40);
            select.descriptionContent = Build.Rect("DescriptionContent", plane, 220, 100);
            select.distanceOffset = new Vector3(200f, 0f, 0f);
        }
    }
}
