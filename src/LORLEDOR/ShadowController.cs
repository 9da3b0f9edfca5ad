using Multiverse.LORLEDOR.Map;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class ShadowController : MonoBehaviour
    {
        [SerializeField]
        private List<string> ShowShadowNameList;

        private SpriteRenderer m_spriteRenderer;
        private void Awake()
        {
            m_spriteRenderer = GetComponent<SpriteRenderer>();
        }
        void Start()
        {

            // Shadows stay in their prefab state while the map editor is in edit mode.
            if (!MapEditor.Instance.m_editPattern)
            {
                // An unassigned or empty list shows the shadow for every sprite. Otherwise the
                // sprite name must equal an entry exactly.
                if (ShowShadowNameList != null && ShowShadowNameList.Count > 0)
                {
                    foreach (string item in ShowShadowNameList)
                    {
                        if (item == GetComponentInParent<SpriteRenderer>().sprite.name)
                        {
                            m_spriteRenderer.enabled = true;
                            m_spriteRenderer.sortingOrder = 0;
                            break;
                        }
                    }
                }
                else
                {
                    m_spriteRenderer.enabled = true;
                    m_spriteRenderer.sortingOrder = 0;
                }
            }
        }
    }
}
