// The lobby prefab (CharacterManager.Character["Lobby"]), which CharacterManager.Start instantiates
// once and keeps through scene loads: where the characters wait to be chosen.
//
// "Lobby": LobbyController, and
//   Ground             a blank sprite
//   Character_Vampire  the preview of the one playable character: CharacterPrefab ("Vampire", the
//                      key of its prefab in CharacterManager.Character), a BoxCollider on layer 19
//                      ("Character") for CharacterManager's touch raycast; GeneratePlayer spawns the
//                      player here and hides it.
// LobbyController.m_playerList is left empty: LobbyController.Start disables the colliders of the
// characters listed there and nothing in the code enables them again (CanChooseCharacter has no
// caller), so with the preview listed no touch could ever choose it.
using Multiverse.LORLEDOR;
using UnityEngine;

namespace Host {
    public static class LobbyPrefab {
        /// <summary>Where the Vampire preview stands (and the player appears).</summary>
        public static readonly Vector3 VampirePosition = new Vector3(2, 0, 0);
        static GameObject s_prefab;

        /// <summary>The prefab asset, built once per world (Scenes.ResetStatics forgets it).</summary>
        public static GameObject Prefab() {
            if (s_prefab == null) s_prefab = Build.Prefab("Lobby", Fill);
            return s_prefab;
        }

        internal static void Forget() { s_prefab = null; }

        static void Fill(GameObject go) {
            Transform t = go.transform;
            go.AddComponent<LobbyController>();

            GameObject ground = Build.Object("Ground", t);
            ground.transform.rotation = Quaternion.Euler(90, 0, 0);
            ground.AddComponent<SpriteRenderer>().sprite = new Sprite("Lobby_Ground");

            GameObject vampire = Build.Object("Character_Vampire", t);
            vampire.layer = LayerMask.NameToLayer("Character");
            vampire.transform.localPosition = VampirePosition;
            vampire.AddComponent<SpriteRenderer>().sprite = new Sprite("Vampire");
            vampire.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
            CharacterPrefab preview = vampire.AddComponent<CharacterPrefab>();
            Build.Set(preview, "m_characterName", "Vampire");
            preview.m_targetSize = 3;
        }
    }
}
