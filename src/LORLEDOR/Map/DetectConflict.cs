/*
 * Collects the colliders of non-background LORLEDOR_Object tiles that overlap this trigger while
 * detection is on, so the list holds whatever currently blocks placement. Init must run first, in
 * edit mode, or the editor and the list stay null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Multiverse.LORLEDOR.Map
{
    public class DetectConflict : MonoBehaviour
    {
        private MapEditor m_mapEditor = null;

        [HideInInspector]
        public bool m_isDetectConflictTile = false;

        [HideInInspector]
        public List<Collider> m_innerBoxColliders;

        void OnTriggerEnter(Collider other)
        {
            // Only LORLEDOR_Object colliders count, and only while detection is switched on.
            if (m_isDetectConflictTile && other.GetComponent<LORLEDOR_Object>())
            {
                if (m_mapEditor.m_layerManager.GetLayerInfo(m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(other.GetComponent<LORLEDOR_Object>().m_spriteName)).m_layerLevel != LayerLevel.BackgroundLayer)
                    m_innerBoxColliders.Add(other);
            }
        }

        void OnTriggerExit(Collider other)
        {
            // Remove takes out one matching entry, so a collider that entered twice needs two
            // exits to leave the list.
            if (m_isDetectConflictTile)
                m_innerBoxColliders.Remove(other);
        }

        public void Init()
        {
            if (MonoSingleton<MapEditor>.Instance.m_editPattern)
            {
                m_mapEditor = MonoSingleton<MapEditor>.Instance;
                m_innerBoxColliders = new List<Collider>();
            }
        }
    }
}
