/*
 * Defines the single and multiple delete operations and four wall operations. Each constructor
 * tags m_editorOperation with its own kind and copies its object arguments into fields or new
 * lists. It raises m_referenceCount once per live object for each place that object is stored;
 * null or destroyed entries are stored but not counted. The four wall classes share the same
 * two-list shape and differ only in their tag, so m_editorOperation is what tells them apart.
 */
using System.Collections.Generic;

namespace Multiverse
{
    namespace LORLEDOR
    {
        namespace Map
        {
            /// <summary>
            /// Records the deletion of one object along with a position; a null object is stored
            /// without touching any count.
            /// </summary>
            public class Operation_Delete : EditorOperation
            {
                public LORLEDOR_Object m_deleteObj;
                public UnityEngine.Vector3 m_pos;

                /// <summary>
                /// _pos is stored as given and is not read from the object.
                /// </summary>
                public Operation_Delete(LORLEDOR_Object _deleteObj, UnityEngine.Vector3 _pos)
                {
                    m_editorOperation = EditorOperationEnum.Delete;

                    if (_deleteObj)
                    {
                        _deleteObj.m_referenceCount++;
                    }
                    m_deleteObj = _deleteObj;

                    m_pos = _pos;
                }
            }

            /// <summary>
            /// Records several deletions at once as one copied list.
            /// </summary>
            public class Operation_DeleteMulti : EditorOperation
            {
                public List<LORLEDOR_Object> m_deleteObjList;

                /// <summary>
                /// Copying the list keeps later edits by the caller out of the record; an object
                /// listed twice stays listed twice and is counted twice.
                /// </summary>
                public Operation_DeleteMulti(List<LORLEDOR_Object> _deleteObjList)
                {
                    m_editorOperation = EditorOperationEnum.DeleteMulti;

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

            /// <summary>
            /// Records wall drawing as the objects added and the objects removed; an object found
            /// in both lists is counted twice, once for each list.
            /// </summary>
            public class Operation_Draw_Wall : EditorOperation
            {
                public List<LORLEDOR_Object> m_newObjList;
                public List<LORLEDOR_Object> m_deleteObjList;

                /// <summary>
                /// Both lists are enumerated directly, so neither may be null, though either may be
                /// empty.
                /// </summary>
                public Operation_Draw_Wall(List<LORLEDOR_Object> _newObjList, List<LORLEDOR_Object> _deleteObjList)
                {
                    m_editorOperation = EditorOperationEnum.Draw_Wall;

                    m_newObjList = new List<LORLEDOR_Object>();
                    foreach (LORLEDOR_Object tmpObj in _newObjList)
                    {
                        if (tmpObj)
                        {
                            tmpObj.m_referenceCount++;
                        }
                        m_newObjList.Add(tmpObj);
                    }

                    // The removed objects are counted the same way as the new ones.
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

            /// <summary>
            /// Laid out exactly like Operation_Draw_Wall, but tagged Fill_Wall.
            /// </summary>
            public class Operation_Fill_Wall : EditorOperation
            {
                public List<LORLEDOR_Object> m_newObjList;
                public List<LORLEDOR_Object> m_deleteObjList;

                public Operation_Fill_Wall(List<LORLEDOR_Object> _newObjList, List<LORLEDOR_Object> _deleteObjList)
                {
                    m_editorOperation = EditorOperationEnum.Fill_Wall;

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

            /// <summary>
            /// Tagged Delete_Wall, yet like the other wall operations it carries a list of new
            /// objects beside the deleted ones.
            /// </summary>
            public class Operation_Delete_Wall : EditorOperation
            {
                public List<LORLEDOR_Object> m_newObjList;
                public List<LORLEDOR_Object> m_deleteObjList;

                public Operation_Delete_Wall(List<LORLEDOR_Object> _newObjList, List<LORLEDOR_Object> _deleteObjList)
                {
                    m_editorOperation = EditorOperationEnum.Delete_Wall;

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

            /// <summary>
            /// Tagged DeleteMulti_Wall; otherwise built just like the other wall operations.
            /// </summary>
            public class Operation_DeleteMulti_Wall : EditorOperation
            {
                public List<LORLEDOR_Object> m_newObjList;
                public List<LORLEDOR_Object> m_deleteObjList;

                public Operation_DeleteMulti_Wall(List<LORLEDOR_Object> _newObjList, List<LORLEDOR_Object> _deleteObjList)
                {
                    m_editorOperation = EditorOperationEnum.DeleteMulti_Wall;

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
