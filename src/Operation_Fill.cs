/*
 * Records a fill as the objects created and the objects they replaced, each copied into a new
 * list. Each live entry raises its m_referenceCount once per list, so an object listed twice is
 * counted twice. Null or destroyed entries are copied but not counted, and neither argument list
 * may be null.
 */
using System.Collections.Generic;

namespace Multiverse
{
    namespace LORLEDOR
    {
        namespace Map
        {
            public class Operation_Fill : EditorOperation
            {
                public List<LORLEDOR_Object> m_newObjList;
                public List<LORLEDOR_Object> m_deleteObjList;

                public Operation_Fill(List<LORLEDOR_Object> _newObjList, List<LORLEDOR_Object> _deleteObjList)
                {
                    m_editorOperation = EditorOperationEnum.Fill;

                    m_newObjList = new List<LORLEDOR_Object>();
                    foreach (LORLEDOR_Object tmpObj in _newObjList)
                    {
                        if (tmpObj)
                        {
                            tmpObj.m_referenceCount++;
                        }
                        m_newObjList.Add(tmpObj);
                    }

                    m_deleteObjList = new List<LORLEDOR_Object>();
                    foreach (LORLEDOR_Object tmpObj in _deleteObjList)
                    {
                        if (tmpObj)
                        {
                            tmpObj.m_referenceCount++;
                        }
                        m_deleteObjList.Add(tmpObj);
                    }
                }
            }
        }
    }
}
