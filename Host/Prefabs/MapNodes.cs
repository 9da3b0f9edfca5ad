// The world map's Resources prefabs (registered once per world; Scenes.ResetStatics forgets them):
//   "StartLand", "BattleLand", "PeacefulLand", "EventLand", "RandomLand", "EndLand"
//       MapDataManager.GetNodeSource loads them by SceneType name: a node view (RectTransform, Image,
//       Button whose onClick calls Obj_Base_Node.OnClickNode) with its Obj_*_Node, whose serialized
//       nodeData.nodeType is the prefab's type (Obj_Base_Node.Awake checks it before InitNode) and
//       whose nodeSettings hold the title and description lines SelectNode shows.
//   "Node Line"         MapUIManager.GenerateLine: RectTransform, Image, NodeLine with its three colours.
//   "Node Description"  SelectNode.SetInfo: one description line (Text).
// Titles and lines are placeholders, worded from each level's goal as TargetController shows it.
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.Map;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static class MapNodes {
        public const float NodeSize = 80f;
        static GameObject s_line;

        internal static void Forget() { s_line = null; }

        /// <summary>Builds and registers the prefabs, once per world.</summary>
        public static void Register() {
            if (s_line != null) return;
            Node<Obj_StartLand_Node>(SceneType.StartLand, "起点", "旅途从这里开始");
            Node<Obj_BattleLand_Node>(SceneType.BattleLand, "战斗区域", "收集能量", "小心敌人");
            Node<Obj_PeacefulLand_Node>(SceneType.PeacefulLand, "和平区域", "可以休整和交易");
            Node<Obj_Event_Node>(SceneType.EventLand, "事件区域", "完成主线任务");
            Node<Obj_RandomLand_Node>(SceneType.RandomLand, "随机区域", "未知的区域");
            Node<Obj_EndLand_Node>(SceneType.EndLand, "终点", "击杀BOSS");

            s_line = Engine.BuildAsset(() => {
                Image image = Build.Image("Node Line", null, "NodeLine", 100, 10);
                NodeLine line = image.gameObject.AddComponent<NodeLine>();
                line.lineNormal = image.sprite;
                line.linePassed = new Sprite("NodeLinePassed");
                line.normalColor = new Color(0.5f, 0.5f, 0.5f, 1f);
                line.passedColor = new Color(1f, 0.8f, 0.2f, 1f);
                line.availableColor = new Color(0.3f, 1f, 0.3f, 1f);
                return image.gameObject;
            });
            Resources.Register("Node Line", s_line);

            Resources.Register("Node Description", Engine.BuildAsset(() => Build.Text("Node Description", null, "", 200, 3).gameObject));
        }

        static void Node<T>(SceneType type, string title, params string[] descriptions) where T : Obj_Base_Node {
            GameObject prefab = Engine.BuildAsset(() => {
                Button button = Build.Button(type.ToString(), null, null, NodeSize, NodeSize);
                ((Image)button.targetGraphic).sprite = new Sprite("Node_" + type);
                T node = button.gameObject.AddComponent<T>();
                node.nodeData = new NodeData(0, 0) { nodeType = type };
                node.nodeSettings = new NodeSettings { title = title, descriptions = descriptions };
                button.onClick.AddPersistentListener(node.OnClickNode);
                return button.gameObject;
            });
            Resources.Register(type.ToString(), prefab);
        }
    }
}
