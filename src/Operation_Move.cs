/*
 * Records a move of a group of objects in a LocateDirection. The list is copied and each live
 * object's m_referenceCount is raised once. Null or destroyed entries are kept but not counted,
 * and the direction is stored as given.
 */
using System.Collections.Generic;

namespace Multiverse
{
    namespace LORLEDOR
    {
        namespace Map
        {
            public class Operation_Move : EditorOperation
            {
                public List<LORLEDOR_Object> m_objectList;
                public LocateDirection m_direction;

                public Operation_Move(List<LORLEDOR_Object> _objectList, LocateDirection _direction)
                {
                    m_editorOperation = EditorOperationEnum.Move;

                    m_objectList = new List<LORLEDOR_Object>();
                    foreach (LORLEDOR_Object tmpObj in _objectList)
                    {
                        if (tmpObj)
                        {
                            tmpObj.m_referenceCount++;
                        }
                        m_objectList.Add(tmpObj);
                    }

                    m_direction = _direction;
                }
            }
        }
    }
}
