/*
 * Instantiates the first two prefabs in its list, stored as Camera and Canvas, once per run and
 * keeps them across scene loads. The static flags stop a second copy when a later scene runs this
 * Awake again. The list must hold at least two entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class LoadResources : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> m_list = new List<GameObject>();
        public static bool s_isCloneCamera = false;
        public static bool s_isCloneCanvas = false;

        private void Awake()
        {
            if (!s_isCloneCamera)
            {
                GameObject Camera = Instantiate(m_list[0]);
                DontDestroyOnLoad(Camera);
                s_isCloneCamera = true;
            }
            if (!s_isCloneCanvas)
            {
                GameObject Canvas = Instantiate(m_list[1]);
                DontDestroyOnLoad(Canvas);
                s_isCloneCanvas = true;

            }

        }
    }
}
