/*
 * World interactable that starts a level when the player uses it. It clears the player's pending
 * interact targets, pushes the MapUI panel and moves its parent to a fixed far-off point.
 * DoInteract always reports success, and isActive always reads true and ignores assignments.
 */
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Multiverse.LORLEDOR
{
    public class StartGame : LORLEDOR_Object, IInteract
    {
        public bool DoInteract()
        {
            StartLevel();

            return true;
        }

        public bool isActive
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        private void StartLevel()
        {
            UIManager.Instance.m_playerController.m_playerInteract.ClearAllInteractObj();
            UIController.Instance.PushUIPanel("MapUI", null);

            transform.parent.position = new Vector3(-100, -1, -100);
        }

    }
}
