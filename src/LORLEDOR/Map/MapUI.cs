/*
 * Map screen driven by UIBase lifecycle hooks, which only toggle its GameObject; entering also
 * asks the Map singleton to exit the current node and then enter the map.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR.Map
{
    public class MapUI : UIBase
    {
        public override string Name => "MapUI";

        public override void DoOnEntering(object obj = null)
        {
            transform.gameObject.SetActive(true);
            MonoSingleton<Map>.Instance.ExitNode();
            MonoSingleton<Map>.Instance.EnterMap();
        }

        public override void DoOnExiting()
        {
            transform.gameObject.SetActive(false);
        }

        public override void DoOnPausing()
        {
            transform.gameObject.SetActive(false);
        }

        public override void DoOnResuming()
        {
            transform.gameObject.SetActive(true);
        }
    }
}
