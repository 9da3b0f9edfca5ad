// The persistent camera prefab (LoadResources.m_list[0]): "Main Camera", tagged MainCamera, an
// orthographic Camera looking straight down on the ground plane (screen x is world x, screen y is
// world z) with CameraBehaviour, which follows the player once CharacterManager.GeneratePlayer hands
// it over. Its child "Background_Ground" holds the BackgounrdViewController that
// CameraBehaviour.LateUpdate moves every frame in every scene (MapManagement.GenerateScene inits it
// for a level), so it travels with the camera through the scene loads.
using Multiverse.LORLEDOR.Map;
using UnityEngine;

namespace Host {
    public static class CameraPrefab {
        /// <summary>Height of the camera above the ground; CameraBehaviour keeps it as its offset.</summary>
        public const float Height = 10f;
        static GameObject s_prefab;

        /// <summary>The prefab asset, built once per world (Scenes.ResetStatics forgets it).</summary>
        public static GameObject Prefab() {
            if (s_prefab == null) s_prefab = Build.Prefab("Main Camera", Fill);
            return s_prefab;
        }

        internal static void Forget() { s_prefab = null; }

        static void Fill(GameObject go) {
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0, Height, 0);
            go.transform.rotation = Quaternion.Euler(90, 0, 0);
            Camera camera = go.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 5;
            CameraBehaviour behaviour = go.AddComponent<CameraBehaviour>();
            behaviour.m_offset = new Vector3(0, Height, 0);
            behaviour.m_positionSmoothing = 5;
            behaviour.m_cameraSize = 5;

            GameObject ground = Build.Object("Background_Ground", go.transform);
            ground.AddComponent<SpriteRenderer>().sprite = new Sprite("Background_Ground");
            ground.AddComponent<BackgounrdViewController>().m_background_Ground_Movespeed = 0.1f;
        }
    }
}
