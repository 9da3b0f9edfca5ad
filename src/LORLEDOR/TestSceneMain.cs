/*
 * On Awake, asks the MapManagement singleton to generate the scene, passing true.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class TestSceneMain : MonoBehaviour
    {
        private void Awake()
        {
            MonoSingleton<Map.MapManagement>.Instance.GenerateScene(true);
        }
    }
}
