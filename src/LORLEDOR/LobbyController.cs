/*
 * Keeps the serialized list of lobby character previews. Start turns off all their colliders so
 * CharacterManager's raycast cannot pick a character yet. CanChooseCharacter turns them all back
 * on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class LobbyController : MonoBehaviour
    {
        [SerializeField]
        List<CharacterPrefab> m_playerList = new List<CharacterPrefab>();

        void Start()
        {
            for (int i = 0; i < m_playerList.Count; i++)
            {
                m_playerList[i].DisableCollider();
            }
        }

        /// <summary>
        /// 当preview界面中的左上方的角色预览出来之后喊此方法开启角色碰撞器；
        /// 策划要求在introduction界面中不能选择角色，在preview界面中才能选择角色
        /// </summary>
        public void CanChooseCharacter()
        {
            for (int i = 0; i < m_playerList.Count; i++)
            {
                m_playerList[i].EnableCollider();
            }
        }

    }
}
