/*
 * Hides this panel when the player touches anywhere outside the graphic named NewTaskTable, then
 * makes the task button clickable again and shows the left area. Each frame, Update builds a
 * pointer event at a touch position and raycasts it through the GraphicRaycaster on the object
 * named Canvas. The panel stays open if any hit is NewTaskTable.
 */
namespace Multiverse.LORLEDOR
{
    using UnityEngine;

    public class Close : MonoBehaviour
    {
        [SerializeField]
        private GameObject taskButton;

        [SerializeField]
        private Transform leftArea;

        public Close()
        {
        }

        /// <summary>
        /// Two touch cases are handled. A single touch closes the panel when it ends. With two or
        /// more touches, the second finger's position is tested every frame while the first is held
        /// or moving, so a second touch closes the panel without waiting for release.
        /// </summary>
        void Update()
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    UnityEngine.EventSystems.PointerEventData data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);

                    data.position = Input.touchCount == 1 ? Input.GetTouch(0).position : Input.GetTouch(1).position;

                    // Needs a scene object named Canvas that carries a GraphicRaycaster, and the
                    // lookup runs again on every touch that qualifies.
                    UnityEngine.UI.GraphicRaycaster gr = GameObject.Find("Canvas").gameObject.GetComponent<UnityEngine.UI.GraphicRaycaster>();

                    System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult> results = new System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult>();

                    gr.Raycast(data, results);
                    foreach (UnityEngine.EventSystems.RaycastResult result in results)
                    {

                        Debug.Log(result.gameObject.name);

                        if (result.gameObject.name.Equals("NewTaskTable"))
                        {

                            return;
                        }
                    }
                    // Reached only when no raycast hit was NewTaskTable, which includes a touch
                    // that hit no UI at all.
                    gameObject.SetActive(false);
                    taskButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
                    leftArea.gameObject.SetActive(true);
                }
            }
            else if (Input.touchCount > 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    UnityEngine.EventSystems.PointerEventData data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);

                    data.position = Input.GetTouch(1).position;

                    UnityEngine.UI.GraphicRaycaster gr = GameObject.Find("Canvas").gameObject.GetComponent<UnityEngine.UI.GraphicRaycaster>();

                    System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult> results = new System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult>();

                    gr.Raycast(data, results);

                    foreach (UnityEngine.EventSystems.RaycastResult result in results)
                    {
                        if (result.gameObject.name.Equals("NewTaskTable"))
                        {
                            return;
                        }
                    }
                    gameObject.SetActive(false);
                    taskButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
                    leftArea.gameObject.SetActive(true);
                }
            }
        }
    }
}
