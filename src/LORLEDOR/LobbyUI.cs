/*
 * Lobby panel on the UI stack. It activates on entering and resuming and deactivates on exiting
 * and pausing. Its back handler pops the top panel from the UIController singleton.
 */
using Multiverse.LORLEDOR;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR
{
    public class LobbyUI : UIBase
    {
        public override string Name { get { return "LobbyUI"; } }

        public override void DoOnEntering(object obj = null)
        {
            gameObject.SetActive(true);
        }

        public override void DoOnExiting()
        {
            gameObject.SetActive(false);
        }
        
        public override void DoOnPausing()
        {
            gameObject.SetActive(false);
        }

        public override void DoOnResuming()
        {
            gameObject.SetActive(true);
        }

        public void BackToStartScene()
        {
            UIController.Instance.PopUIPanel();
        }
    }
}
