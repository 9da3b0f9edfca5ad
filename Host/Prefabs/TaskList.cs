// The task list of the HUD (UIManager.m_taskTable and UIManager.TaskPlane): a button "TaskButton"
// that shows the plane (UIManager.ShowTaskPlane), the plane "TaskPlane" (hidden by UIManager.Start)
// holding "NewTaskTable" with the TaskTableController, whose "Content" receives one row a task, cloned
// from the row prefabs MainTaskItem (main and boss tasks) and RewardTaskItem; each row shows its
// task in a Text; and "CloseTaskPlane", which hides the plane (UIManager.HideTaskPlane).
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static class TaskList {
        /// <summary>Builds the task list under the canvas and sets the UIManager's fields for it.</summary>
        public static TaskTableController Create(Transform canvas, UIManager uim) {
            Build.Button("TaskButton", canvas, uim.ShowTaskPlane, 100, 60);
            RectTransform plane = Build.Rect("TaskPlane", canvas, 400, 320);
            Image table = Build.Image("NewTaskTable", plane, "TaskTable", 400, 320);
            TaskTableController controller = table.gameObject.AddComponent<TaskTableController>();
            controller.content = Build.Rect("Content", table.transform, 400, 300).gameObject;
            controller.m_mainTaskItem = Row<MainTaskItem>("MainTaskItem");
            controller.m_rewardTaskItem = Row<RewardTaskItem>("RewardTaskItem");
            Build.Button("CloseTaskPlane", plane, uim.HideTaskPlane, 60, 40);
            uim.TaskPlane = plane;
            uim.m_taskTable = controller;
            return controller;
        }

        static GameObject Row<T>(string name) where T : TaskItem {
            return Build.Prefab(name, go => {
                RectTransform rt = go.AddComponent<RectTransform>();
                rt.sizeDelta = new Vector2(380, 100);
                T item = go.AddComponent<T>();
                Build.Set(item, "m_taskContent", Build.Text("Text", go.transform, "", 380, 100));
            });
        }
    }
}
