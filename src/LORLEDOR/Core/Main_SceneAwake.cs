/*
 * On scene awake, builds the map for the current scene type and sets up the target controller only
 * if that succeeds; the Hierarch NPC object request runs either way.
 */
using Multiverse.LORLEDOR.Map;
using UnityEngine;


namespace Multiverse.LORLEDOR.Core
{
    public class Main_SceneAwake : MonoBehaviour
    {
        [SerializeField] float m_unitLength;


        public GameObject testGameObject;

        private void Awake()
        {

            if (MapManagement.Instance.GenerateScene(Map.Map.Instance.currentSceneType))
            {
                TargetController.Instance.SetTargetController(Map.Map.Instance.currentSceneType);
            }
            else
            {
                Debug.LogError("Cant generate map!");
            }
            ObjectManager.Instance.GetTaskObject_Traversal(SpriteType.Hierarch_NPC_Hierarch, false, false, 1000);
        }

    }
}
