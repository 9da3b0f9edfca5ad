/*
 * Keeps one chain of BackgroundObjectInfo nodes for each cell of a 2D grid of background objects,
 * with the array slot holding the head. The chain runs in descending sorting order, which is what
 * lets the order-based lookups stop early. All the static helpers take that array.
 * Add_BackgroundObject places an object by asking LayerManager to compare layers. The Get and
 * Remove overloads find or unlink an entry by head, sprite name or exact order, and the Destroy
 * helpers tear down a whole chain. Get and Remove round x and z to the nearest cell by adding 0.5
 * before truncating. Add and the indexed DestroyBackgroundObject use their coordinates as given.
 */
using LumenWorks.Framework.IO.Csv;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using Multiverse.LORLEDOR.Map;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    ///物件背景用雙向Linklist結構，背景物件host方向為往後較低的層數
    /// </summary>
    public class BackgroundObjectInfo
    {
        /// <summary>
        /// The object held by this node; Add_BackgroundObject may overwrite it in place to insert a
        /// new object ahead of it.
        /// </summary>
        public LORLEDOR_Object m_backgroundObject;
        /// <summary>
        /// Next node toward lower sorting orders; null ends the chain.
        /// </summary>
        public BackgroundObjectInfo m_next;

        public BackgroundObjectInfo()
        {
            m_backgroundObject = null;
            m_next = null;
        }

        public BackgroundObjectInfo(LORLEDOR_Object _object)
        {
            m_backgroundObject = _object;
            m_next = null;
        }

        public BackgroundObjectInfo(LORLEDOR_Object _object, BackgroundObjectInfo _next)
        {
            m_backgroundObject = _object;
            m_next = _next;
        }

        /// <summary>
        /// 於指定位置加入背景物件
        /// </summary>
        /// <param name="_backgroundObjectArray">背景物件array</param>
        /// <param name="_pos">物件位置</param>
        /// <param name="_object">物件</param>
        /// <returns>被移除並摧毀之物件，若無回傳null</returns>
        public static LORLEDOR_Object Add_BackgroundObject(BackgroundObjectInfo[,] _backgroundObjectArray, Vector3 _pos, LORLEDOR_Object _object)
        {
            // Coordinates at or past either array dimension insert nothing and return null.
            if (_pos.x >= _backgroundObjectArray.GetLength(0) || _pos.z >= _backgroundObjectArray.GetLength(1))
            {
                return null;
            }

            //如果此位置還沒有任何背景物件則直接加入
            if (_backgroundObjectArray[(int)_pos.x, (int)_pos.z] == null)
            {
                _backgroundObjectArray[(int)_pos.x, (int)_pos.z] = new BackgroundObjectInfo(_object);
            }
            else
            {
                // Walks from the head, comparing the new object against each node until it finds
                // its place.
                BackgroundObjectInfo tempBackContainer = _backgroundObjectArray[(int)_pos.x, (int)_pos.z];

                while (true)
                {
                    int result = MonoSingleton<LayerManager>.Instance.CompareOrderInLayerAtBackGroundLayer(_object, tempBackContainer.m_backgroundObject);

                    if (result == -1)
                    {
                        //比較物件Layer比目前的更低，檢查下一個物件
                        if (tempBackContainer.m_next == null)
                        {
                            //此位置已無其他物件了，直接加入
                            tempBackContainer.m_next = new BackgroundObjectInfo(_object);
                            break;
                        }
                        else
                        {
                            tempBackContainer = tempBackContainer.m_next;
                        }
                    }
                    else if (result == 0)
                    {
                        //比較物件Layer與此相等
                        LORLEDOR_Object tempObjRemoved = tempBackContainer.m_backgroundObject;

                        // The displaced object goes to ObjectManager and is also returned, so the
                        // caller learns what was replaced. Only this branch returns non-null.
                        MonoSingleton<ObjectManager>.Instance.DestoryMapObjectByRemoveParent(tempBackContainer.m_backgroundObject);
                        tempBackContainer.m_backgroundObject = _object;
                        return tempObjRemoved;
                    }
                    else if (result == 1)
                    {
                        // 比較物件Layer比目前的更高，將目前的往後移，並將新物件放mHead的位置
                        BackgroundObjectInfo newRecord = new BackgroundObjectInfo(tempBackContainer.m_backgroundObject, tempBackContainer.m_next);
                        tempBackContainer.m_backgroundObject = _object;
                        tempBackContainer.m_next = newRecord;
                        break;
                    }
                }
            }

            return null;
        }




        /// <summary>
        /// 於指定位置取得背景物件
        /// </summary>
        /// <param name="_backgroundObjectArray">背景物件array</param>
        /// <param name="_pos">物件位置</param>
        /// <remarks>座標必須為整數，因設計原因會再以此處理內部undersampling，參數所帶座標落於pixelPerUnit範圍內時應只會有一個物件，不應大於被再判別為另一座標處理</remarks>
        /// <returns>於該格下兩層X兩層的物件，皆不存在回傳null</returns>
        public static LORLEDOR_Object Get_BackgroundObject(BackgroundObjectInfo[,] _backgroundObjectArray, Vector3 _pos, string _spriteName="")
        {
            // Rounds to the nearest cell: x 3.4 becomes 3.9 and reads cell 3, while x 3.6 becomes
            // 4.1 and reads cell 4.
            _pos.x += 0.5f;
            _pos.z += 0.5f;

            // With the default empty name, the head (the cell's highest-layer object) is returned.
            // Otherwise the first node from the head whose m_spriteName matches wins.
            if (_spriteName.Equals(string.Empty))
            {
                if (_backgroundObjectArray[(int)_pos.x, (int)_pos.z] == null)
                {
                    return null;
                }
                else
                {
                    return _backgroundObjectArray[(int)_pos.x, (int)_pos.z].m_backgroundObject;
                }
            }
            else
            {
                BackgroundObjectInfo target = null;
                if ((target = _backgroundObjectArray[(int)_pos.x, (int)_pos.z]) == null)
                {
                    return null;
                }
                else
                {
                    while(target != null)
                    {
                        if (target.m_backgroundObject.m_spriteName.Equals(_spriteName))
                        {
                            return target.m_backgroundObject;
                        }
                        target = target.m_next;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 於指定位置及layer取得背景物件
        /// </summary>
        public static LORLEDOR_Object Get_BackgroundObject(BackgroundObjectInfo[,] _backgroundObjectArray, int _orderInLayer, Vector3 _pos)
        {
            _pos.x += 0.5f;
            _pos.z += 0.5f;

            // Because the chain descends, the search stops once the wanted order is above the
            // node's. With orders 5→3→1, asking for 4 passes 5 and returns null at 3 without
            // visiting 1. A spriteless object reports -1000 here.
            for (BackgroundObjectInfo tempBackObjRecordAccess = _backgroundObjectArray[(int)_pos.x, (int)_pos.z]; tempBackObjRecordAccess != null; tempBackObjRecordAccess = tempBackObjRecordAccess.m_next)
            {
                if (_orderInLayer > tempBackObjRecordAccess.m_backgroundObject.GetSpriteOrderInLayer())
                {
                    return null;
                }
                else if (_orderInLayer == tempBackObjRecordAccess.m_backgroundObject.GetSpriteOrderInLayer())
                {
                    //比較layer相同
                    return tempBackObjRecordAccess.m_backgroundObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies the objects from this node to the end of the chain into a new list, head first; a
        /// null node gives an empty list. Nothing is unlinked.
        /// </summary>
        public static List<LORLEDOR_Object> Get_BackgroundObjectList(BackgroundObjectInfo _backgroundObject)
        {
            List<LORLEDOR_Object> returnList = new List<LORLEDOR_Object>();

            while (_backgroundObject != null)
            {
                returnList.Add(_backgroundObject.m_backgroundObject);
                _backgroundObject = _backgroundObject.m_next;
            }

            return returnList;
        }

        /// <summary>
        /// 於指定位置移除背景物件
        /// </summary>
        /// <param name="_backgroundObjectArray">背景物件array</param>
        /// <param name="_pos">物件位置</param>
        /// <remarks>座標必須為整數，因設計原因會再以此處理內部undersampling，參數所帶座標落於pixelPerUnit範圍內時應只會有一個物件，不應大於被再判別為另一座標處理</remarks>
        /// <returns>回傳被移除背景物件，若無回傳null</returns>
        public static LORLEDOR_Object Remove_BackgroundObject(BackgroundObjectInfo[,] _backgroundObjectArray, Vector3 _pos)
        {
            _pos.x += 0.5f;
            _pos.z += 0.5f;


            // Only the head (the highest-layer object) is unlinked, and the rest of the chain
            // moves up into the slot. The object is returned, not destroyed.
            BackgroundObjectInfo tempBackObjRecord = _backgroundObjectArray[(int)_pos.x, (int)_pos.z];

            if (tempBackObjRecord != null)
            {
                _backgroundObjectArray[(int)_pos.x, (int)_pos.z] = tempBackObjRecord.m_next;
                return tempBackObjRecord.m_backgroundObject;
            }

            return null;
        }

        public static LORLEDOR_Object Remove_BackgroundObject(BackgroundObjectInfo[,] _backgroundObjectArray, int _orderInLayer, Vector3 _pos)
        {
            _pos.x += 0.5f;
            _pos.z += 0.5f;

            // Remembers the node before the current one, so a match in mid-chain can be unlinked
            // by pointing its predecessor past it.
            BackgroundObjectInfo lastRecord = null;

            for (BackgroundObjectInfo tempBackObjRecordAccess = _backgroundObjectArray[(int)_pos.x, (int)_pos.z]; tempBackObjRecordAccess != null; tempBackObjRecordAccess = tempBackObjRecordAccess.m_next)
            {
                if (_orderInLayer > tempBackObjRecordAccess.m_backgroundObject.GetSpriteOrderInLayer())
                {
                    return null;
                }
                else if (_orderInLayer == tempBackObjRecordAccess.m_backgroundObject.GetSpriteOrderInLayer())
                {
                    //比較layer相同
                    if (lastRecord == null)
                    {
                        // A match at the head has no predecessor, so the array slot itself moves
                        // to the next node.
                        _backgroundObjectArray[(int)_pos.x, (int)_pos.z] = tempBackObjRecordAccess.m_next;
                        return tempBackObjRecordAccess.m_backgroundObject;
                    }

                    lastRecord.m_next = tempBackObjRecordAccess.m_next;
                    return tempBackObjRecordAccess.m_backgroundObject;
                }

                lastRecord = tempBackObjRecordAccess;
            }

            return null;
        }


        /// <summary>
        /// 清除該位置背景物件
        /// </summary>
        public static void DestroyBackgroundObject(BackgroundObjectInfo[,] _backgroundObjectArray, int _x, int _y)
        {
            // Indices are used directly, without the 0.5 rounding used by Get and Remove.
            if (_backgroundObjectArray == null)
            {
                return;
            }

            if (_backgroundObjectArray[_x, _y] == null)
            {
                return;
            }

            // Destroys the game object of every object in the chain. The nodes themselves stay in
            // the array slot.
            for (BackgroundObjectInfo tempBackObjRecordAccess = _backgroundObjectArray[_x, _y]; tempBackObjRecordAccess != null; tempBackObjRecordAccess = tempBackObjRecordAccess.m_next)
            {
                GameObject.Destroy(tempBackObjRecordAccess.m_backgroundObject.gameObject);
            }
        }

        /// <summary>
        /// Passes each object from this node onward to ObjectManager and returns them in chain
        /// order. No array slot is touched.
        /// </summary>
        public static List<LORLEDOR_Object> DestroyBackgroundObject(BackgroundObjectInfo _backgroundObject)
        {
            List<LORLEDOR_Object> returnList = new List<LORLEDOR_Object>();

            while (_backgroundObject != null)
            {
                returnList.Add(_backgroundObject.m_backgroundObject);
                MonoSingleton<ObjectManager>.Instance.DestoryMapObjectByRemoveParent(_backgroundObject.m_backgroundObject);
                _backgroundObject = _backgroundObject.m_next;
            }

            return returnList;
        }
    }
}
