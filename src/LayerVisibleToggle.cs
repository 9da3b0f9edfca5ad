/*
 * Links a UI toggle to one tileset's visibility. Start picks the tileset from where the toggle's
 * parent sits among its siblings and sets the toggle to match the stored flag.
 * LayerVisibleToggleEvent then applies changes through MapEditor.SetLayerVisibility and records
 * them, so Start must have run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Multiverse
{
    namespace LORLEDOR
    {
        namespace Map
        {
            public class LayerVisibleToggle : MonoBehaviour
            {
                private int m_indexOfTileSetLayer;
                private TileSet m_tileSet;
                private bool m_hasInitialized = false;

                void Start()
                {
                    if (MonoSingleton<MapEditor>.Instance.m_editPattern)
                    {
                        if (transform.parent.parent)
                        {
                            // For example, a parent at sibling index 3 maps to m_tileSetArray[2].
                            m_indexOfTileSetLayer = transform.parent.GetSiblingIndex() - 1; //EventSystem Can't be calculated
                            if (m_indexOfTileSetLayer != -10)
                            {
                                m_tileSet = MonoSingleton<MapEditor>.Instance.m_tileSetManager.m_tileSetArray[m_indexOfTileSetLayer];

                                // Writing Toggle.isOn raises its value-changed event when the
                                // value changes. If that event calls LayerVisibleToggleEvent, the
                                // call does nothing, because the requested state already matches
                                // m_isVisiable.
                                if (m_tileSet.m_isVisiable)
                                {
                                    transform.GetComponent<Toggle>().isOn = true;
                                }
                                else
                                {
                                    transform.GetComponent<Toggle>().isOn = false;
                                }
                            }
                        }

                    }
                }

                public void LayerVisibleToggleEvent(bool _isVisible)
                {
                    // Acts only when the requested state differs from m_isVisiable, so repeated
                    // events with the same value don't call SetLayerVisibility again.
                    if ((m_tileSet.m_isVisiable && !_isVisible) || (!m_tileSet.m_isVisiable && _isVisible))
                    {
                        MonoSingleton<MapEditor>.Instance.SetLayerVisibility(_isVisible, m_tileSet);
                        m_tileSet.m_isVisiable = _isVisible;
                    }
                }
            }
        }
    }
}
