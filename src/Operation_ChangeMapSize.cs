/*
 * Records a map resize for the operation history: the width and height before and after, and a
 * copy of the objects the resize removed. Each live object in that copy has its m_referenceCount
 * raised by one. Null or destroyed entries are kept in the list but not counted, and the argument
 * list must not be null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse
{
    namespace LORLEDOR
    {
        namespace Map
        {

            public class Operation_ChangeMapSize : EditorOperation
            {
                public int m_preMapWidth;
                public int m_preMapHeight;
                public int m_postMapWidth;
                public int m_postMapHeight;
                public List<LORLEDOR_Object> m_deleteObjectList;

                public Operation_ChangeMapSize(int _preMapWidth, int _preMapHeight, int _postMapWidth, int _postMapHeight, List<LORLEDOR_Object> _deleteObjectList)
                {
                    m_editorOperation = EditorOperationEnum.ChangeMapSize;

                    m_preMapWidth = _preMapWidth;
                    m_preMapHeight = _preMapHeight;
                    m_postMapWidth = _postMapWidth;
                    m_postMapHeight = _postMapHeight;

                    // A new list, so later changes to the caller's list don't reach this record.
                    m_deleteObjectList = new List<LORLEDOR_Object>();

                    foreach (LORLEDOR_Object tmpObj in _deleteObjectList)
                    {
                        if (tmpObj)
                        {
                            tmpObj.m_referenceCount++;
                        }
                        m_deleteObjectList.Add(tmpObj);
                    }
                }
            }
        }
    }
}
