/*
 * Records a clean of the map as three lists of the removed objects, split into background, static
 * and dynamic groups. The constructor copies each caller list into a new list, so later changes to
 * the arguments don't reach the record. Each live object gets one m_referenceCount increment for
 * each list that holds it. Null or destroyed entries are copied but not counted.
 */
using System.Collections.Generic;

namespace Multiverse
{
    namespace LORLEDOR
    {
        namespace Map
        {
            public class Operation_Clean : EditorOperation
            {
                public List<LORLEDOR_Object> m_cleanBackgroundObjectList;
                public List<LORLEDOR_Object> m_cleanStaticObjectList;
                public List<LORLEDOR_Object> m_cleanDynamicObjectList;

                public Operation_Clean(List<LORLEDOR_Object> _cleanBackgroundObjectList, List<LORLEDOR_Object> _cleanStaticObjectList, List<LORLEDOR_Object> _cleanDynamicObjectList)
                {
                    m_editorOperation = EditorOperationEnum.Clean;

                    m_cleanBackgroundObjectList = new List<LORLEDOR_Object>();
                    m_cleanStaticObjectList = new List<LORLEDOR_Object>();
                    m_cleanDynamicObjectList = new List<LORLEDOR_Object>();

                    // Each of the three arguments is enumerated directly, so none of them may be
                    // null.
                    foreach (LORLEDOR_Object tmpObj in _cleanBackgroundObjectList)
                    {
                        if (tmpObj)
                        {
                            tmpObj.m_referenceCount++;
                        }
                        m_cleanBackgroundObjectList.Add(tmpObj);
                    }

                    foreach (LORLEDOR_Object tmpObj in _cleanStaticObjectList)
                    {
                        if (tmpObj)
                        {
                            tmpObj.m_referenceCount++;
                        }
                        m_cleanStaticObjectList.Add(tmpObj);
                    }

                    foreach (LORLEDOR_Object tmpObj in _cleanDynamicObjectList)
                    {
                        if (tmpObj)
                        {
                            tmpObj.m_referenceCount++;
                        }
                        m_cleanDynamicObjectList.Add(tmpObj);
                    }
                }
            }
        }
    }
}
