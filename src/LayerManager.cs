/*
 * Holds per-tileset layer settings and checks whether the current layer may be placed where other
 * objects already are. Settings come from a serialized dictionary keyed by tileset name and are
 * read through GetLayerInfo. Both DetectConflict overloads find the tileset of each nearby
 * LORLEDOR_Object through the map editor's tile set manager. They return false as soon as that
 * tileset's name is in the current layer info's m_conflictTileSetList, and true means no conflict.
 * Init must run in edit pattern first, since it is the only place m_mapEditor is cached.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Multiverse
{
    namespace LORLEDOR
    {
        namespace Map
        {
            [Serializable]
            public class LayerInfo
            {
                public LayerLevel m_layerLevel;
                /// <summary>
                /// The Range attribute limits only inspector editing to 1 through 5; values set
                /// from code are not clamped.
                /// </summary>
                [Range(1, 5)]
                public int m_segmentPerGrid = 1;
                public bool m_isLinearFill;
                public int m_backGroundLayer_OrderInLayer;
                public bool m_staticLayer_IsOnGround;
                public Vector2 m_posOffset;
                /// <summary>
                /// Holds tileset names that may not share a spot with this layer; both
                /// DetectConflict overloads compare them with TileSet.name.
                /// </summary>
                public List<string> m_conflictTileSetList;
            }

            [Serializable]
            public class LayerInfoDictionary : SerializableDictionary<string, LayerInfo> { }

            public class LayerManager : MonoSingleton<LayerManager>
            {
                //Key——TileSet Name
                [SerializeField]
                [Tooltip("Key——TileSetName")]
                private LayerInfoDictionary m_layerLevelDictionary;

                private MapEditor m_mapEditor;
                /// <summary>
                /// Scratch field reused by both DetectConflict overloads; it holds the tileset of
                /// the last object checked.
                /// </summary>
                private TileSet m_detectConflictTileSet;

                /// <summary>
                /// The parameterless DetectConflict reads m_innerBoxColliders from here and removes
                /// entries from it.
                /// </summary>
                [HideInInspector]
                public DetectConflict m_detectConflict;

                /// <summary>
                /// These two carry a destroyed or inactive collider from the scan to the removal
                /// after it, and the flag keeps its value between calls.
                /// </summary>
                private Collider m_nonexistCollider;
                private bool m_hasNonexistCollider;

                public void Init()
                {
                    if (MonoSingleton<MapEditor>.Instance.m_editPattern)
                    {
                        m_mapEditor = MonoSingleton<MapEditor>.Instance;
                        m_hasNonexistCollider = false;
                    }
                }

                /// <summary>
                /// Checks the colliders listed by m_detectConflict instead of casting rays. Each
                /// live collider must carry a LORLEDOR_Object on its transform, because its sprite
                /// name is read without a null check. A collider whose sprite matches no tileset
                /// does not count as a conflict.
                /// </summary>
                public bool DetectConflict()
                {
                    foreach (Collider tmpCollider in m_detectConflict.m_innerBoxColliders)
                    {
                        // The list can't be changed while foreach is iterating over it, so a
                        // destroyed or inactive collider is only noted here and removed after the
                        // loop. Only one such collider is removed per call, and the check goes on
                        // to the colliders later in the list.
                        if (null == tmpCollider || !tmpCollider.gameObject.activeInHierarchy)
                        {
                            m_hasNonexistCollider = true;
                            m_nonexistCollider = tmpCollider;
                            continue;
                        }

                        m_detectConflictTileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(tmpCollider.transform.GetComponent<LORLEDOR_Object>().m_spriteName);
                        if (null != m_detectConflictTileSet && m_mapEditor.m_currentLayerInfo.m_conflictTileSetList.Contains(m_detectConflictTileSet.name))
                        {
                            return false;
                        }
                    }

                    // An early false return skips this block and leaves the flag set. The noted
                    // collider is then removed by a later call that gets this far, unless a newer
                    // one has replaced it by then.
                    if (m_hasNonexistCollider)
                    {
                        m_detectConflict.m_innerBoxColliders.Remove(m_nonexistCollider);
                        m_hasNonexistCollider = false;
                    }
                    return true;
                }

                /// <summary>
                /// Casts five vertical rays, each starting 100 units above the probe and 200 long,
                /// so it hits objects within 100 units above or below _pos.y. The probes are the
                /// centre and four points 0.45 away along z and x. For _pos (2, 0, 3) they are, in
                /// x and z, (2, 3), (2, 3.45), (2, 2.55), (1.55, 3) and (2.45, 3). In a unit cell
                /// centred on _pos, each probe stays 0.05 inside the cell. Hits without a
                /// LORLEDOR_Object are skipped.
                /// </summary>
                public bool DetectConflict(Vector3 _pos)
                {
                    _pos.y += 100;
                    RaycastHit[] hitInfo = Physics.RaycastAll(new Ray(_pos, new Vector3(0, -1, 0)), 200);

                    LORLEDOR_Object tmpLORLEDOR_Object;
                    foreach (RaycastHit tmpHitInfo in hitInfo)
                    {
                        // The assignment's result is tested with Unity's object-to-bool
                        // conversion, so missing or destroyed components are skipped.
                        if (tmpLORLEDOR_Object = tmpHitInfo.transform.GetComponent<LORLEDOR_Object>())
                        {
                            m_detectConflictTileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(tmpLORLEDOR_Object.m_spriteName);
                            if (null != m_detectConflictTileSet && m_mapEditor.m_currentLayerInfo.m_conflictTileSetList.Contains(m_detectConflictTileSet.name))
                            {
                                return false;
                            }
                        }
                    }

                    _pos.z += 0.45f;
                    hitInfo = Physics.RaycastAll(new Ray(_pos, new Vector3(0, -1, 0)), 200);
                    foreach (RaycastHit tmpHitInfo in hitInfo)
                    {
                        if (tmpLORLEDOR_Object = tmpHitInfo.transform.GetComponent<LORLEDOR_Object>())
                        {
                            m_detectConflictTileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(tmpLORLEDOR_Object.m_spriteName);
                            if (null != m_detectConflictTileSet && m_mapEditor.m_currentLayerInfo.m_conflictTileSetList.Contains(m_detectConflictTileSet.name))
                            {
                                return false;
                            }
                        }
                    }


                    // Minus 0.9 moves from 0.45 above the centre to 0.45 below it.
                    _pos.z -= 0.9f;
                    hitInfo = Physics.RaycastAll(new Ray(_pos, new Vector3(0, -1, 0)), 200);
                    foreach (RaycastHit tmpHitInfo in hitInfo)
                    {
                        if (tmpLORLEDOR_Object = tmpHitInfo.transform.GetComponent<LORLEDOR_Object>())
                        {
                            m_detectConflictTileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(tmpLORLEDOR_Object.m_spriteName);
                            if (null != m_detectConflictTileSet && m_mapEditor.m_currentLayerInfo.m_conflictTileSetList.Contains(m_detectConflictTileSet.name))
                            {
                                return false;
                            }
                        }
                    }


                    // Brings z back to the centre before stepping along x.
                    _pos.z += 0.45f;
                    _pos.x -= 0.45f;
                    hitInfo = Physics.RaycastAll(new Ray(_pos, new Vector3(0, -1, 0)), 200);
                    foreach (RaycastHit tmpHitInfo in hitInfo)
                    {
                        if (tmpLORLEDOR_Object = tmpHitInfo.transform.GetComponent<LORLEDOR_Object>())
                        {
                            m_detectConflictTileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(tmpLORLEDOR_Object.m_spriteName);
                            if (null != m_detectConflictTileSet && m_mapEditor.m_currentLayerInfo.m_conflictTileSetList.Contains(m_detectConflictTileSet.name))
                            {
                                return false;
                            }
                        }
                    }

                    _pos.x += 0.9f;
                    hitInfo = Physics.RaycastAll(new Ray(_pos, new Vector3(0, -1, 0)), 200);
                    foreach (RaycastHit tmpHitInfo in hitInfo)
                    {
                        if (tmpLORLEDOR_Object = tmpHitInfo.transform.GetComponent<LORLEDOR_Object>())
                        {
                            m_detectConflictTileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(tmpLORLEDOR_Object.m_spriteName);
                            if (null != m_detectConflictTileSet && m_mapEditor.m_currentLayerInfo.m_conflictTileSetList.Contains(m_detectConflictTileSet.name))
                            {
                                return false;
                            }
                        }
                    }

                    return true;
                }

                public void RemoveCollider(LORLEDOR_Object _removeObj)
                {
                }

                /// <summary>
                /// Matches Comparison&lt;LORLEDOR_Object&gt;, so List.Sort can take it to order
                /// objects by ascending sprite order in layer. For example, orders 2 and 5 give -1,
                /// and equal orders give 0.
                /// </summary>
                public int CompareOrderInLayerAtBackGroundLayer(LORLEDOR_Object _object, LORLEDOR_Object _other)
                {
                    if (_object.GetSpriteOrderInLayer() < _other.GetSpriteOrderInLayer())
                    {
                        return -1;
                    }
                    else if (_object.GetSpriteOrderInLayer() == _other.GetSpriteOrderInLayer())
                    {
                        return 0;
                    }

                    return 1;
                }

                public LayerInfo GetLayerInfo(TileSet _tileSet)
                {
                    LayerInfo tmpLayerInfo;

                    // Looks the entry up by the tileset's name. A missing entry logs an error and
                    // returns null, which callers have to handle.
                    if (m_layerLevelDictionary.TryGetValue(_tileSet.name, out tmpLayerInfo))
                    {
                        return tmpLayerInfo;
                    }
                    else
                    {
                        Debug.LogError("Cannot find tileset layer info——" + _tileSet.name);
                    }

                    return null;
                }
            }
        }
    }
}
