/*
 * Every frame recomputes a sorting order from the object's z position, so objects with smaller z
 * draw on top. That order is written to every SpriteRenderer cached under this object.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class DynamicObjectSpriteOrderInLayerSetting : MonoBehaviour
    {
        [HideInInspector]
        public bool m_isDie;
        public int m_orderInLayer;
        public int m_orderInLayerOffset;

        private SpriteRenderer[] m_spriteRendererList;

        private void Start()
        {
            m_isDie = false;
            m_spriteRendererList = transform.GetComponentsInChildren<SpriteRenderer>();
        }

        private void Update()
        {
            // For mapHeight 40, z 10.3 and offset 2: (40 − 10.3) × 5 = 148.5, which floors to 148,
            // plus 2 gives 150. Each 0.2 of z shifts the order by one.
            m_orderInLayer = Mathf.FloorToInt((ObjectManager.Instance.m_mapHeight - transform.position.z) * 5) + m_orderInLayerOffset;

            foreach (SpriteRenderer item in m_spriteRendererList)
            {
                // Renderers destroyed since the last cache refresh are skipped; new ones are
                // missed until UpdateSpriteRendererList runs.
                if (null != item)
                {
                    item.sortingOrder = m_orderInLayer;
                }
            }
        }

        /// <summary>
        /// 會將指定目標的SpriteRenderer添加到這個腳本控制的SpriteRenderer列表中，每次物件變動時，此函式都該被呼叫
        /// </summary>
        public void UpdateSpriteRendererList()
        {
            m_spriteRendererList = transform.GetComponentsInChildren<SpriteRenderer>();
        }
    }
}
