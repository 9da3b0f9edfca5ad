/*
 * Runs the character-selection lobby. Start spawns the lobby prefab from the Character map and
 * keeps it across scene loads. While enabled, touches are raycast against layer 19 to pick a
 * CharacterPrefab preview and focus the camera on it. GeneratePlayer then spawns the chosen
 * prefab, hands it to the UI and the camera, and disables this component. Init undoes that for a
 * return to the lobby, and it needs m_characterPrefab to have been set by a touch or by
 * GeneratePlayer.
 */
using System;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// Maps names to prefabs. The keys read here are "Lobby" and the character names returned by
    /// CharacterPrefab.Name.
    /// </summary>
    [Serializable]
    public class Character : SerializableDictionary<string, GameObject>
    {

    }


    public class CharacterManager : MonoSingleton<CharacterManager>
    {

        public Character Character;

        Camera m_camera;

        CharacterPrefab m_characterPrefab;

        Vector3 m_originalCameraPos;
        string m_character;
        /// <summary>
        /// 选择角色界面
        /// </summary>
        public LobbyController m_lobbyController;
        public GameObject Lobby;
        void Start()
        {
            m_character = "Vampire";
            //当玩家未点击角色时，默认生成第一个角色，即Vampire
            m_camera = Camera.main;
            // Saved so Init can put the camera back after preview focusing has moved it.
            m_originalCameraPos = m_camera.transform.position;

            Lobby = Instantiate(Character["Lobby"], Character["Lobby"].transform.position, Character["Lobby"].transform.rotation);
            // The lobby outlives scene loads, which is why Init can reactivate it later instead of
            // spawning a new one.
            DontDestroyOnLoad(Lobby);

            m_lobbyController = Lobby.GetComponent<LobbyController>();

        }

        /// <summary>
        /// 更改为射线检测
        /// </summary>
        void Update()
        {
            if (Input.touchCount >= 1)
            {
                Ray mouseRay = m_camera.ScreenPointToRay(Input.touches[0].position);
                RaycastHit hitInfo;
                // Only colliders on layer 19 within 100 units count as hits. Preview colliders
                // stay off until LobbyController.CanChooseCharacter enables them.
                if (Physics.Raycast(mouseRay, out hitInfo, 100, 1 << 19))
                {
                    m_characterPrefab = hitInfo.transform.GetComponent<CharacterPrefab>();
                    m_character = m_characterPrefab.Name;
                    m_characterPrefab.FocuseToCharacter();
                }
            }
        }

        public void Init()
        {
            m_camera.transform.position = m_originalCameraPos;
            Lobby.SetActive(true);
            m_characterPrefab.gameObject.SetActive(true);
            enabled = true;
        }

        public void GeneratePlayer()
        {
            GameObject player = Instantiate(Character[m_character]);
            // The spawn point always comes from the object named "Character_Vampire". That preview
            // is then hidden and kept in m_characterPrefab, so Init can show it again.
            m_characterPrefab = GameObject.Find("Character_Vampire").GetComponent<CharacterPrefab>();
            player.transform.position = m_characterPrefab.transform.position;
            m_characterPrefab.gameObject.SetActive(false);
            UI.UIManager.Instance.SetPlayer(player.transform);
            DontDestroyOnLoad(player);
            CameraBehaviour.Instance.EnableCameraBehaviour(player.transform);
            // With the component disabled, Update stops raycasting touches during play.
            enabled = false;
        }

        public void SetFocuse()
        {
            // Clearing this flag stops the preview's camera easing in CharacterPrefab.LateUpdate.
            m_characterPrefab.m_isFocuse = false;
        }
    }
}
