/*
 * Options panel pushed over the start UI. Pause and resume fall through to UIBase's empty
 * defaults, so the panel's active state is left unchanged when another panel covers it. It pops
 * through the UIController found among its parents rather than the singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR
{
    public class OptionUI : UIBase
    {
        public override string Name { get { return "OptionUI"; } }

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
            base.DoOnPausing();
        }

        public override void DoOnResuming()
        {
            base.DoOnResuming();
        }

        public void BackToStartUI()
        {
            GetComponentInParent<UIController>().PopUIPanel();
        }
    }
}
