/*
 * Records a single draw: the object placed, the object it replaced and the position. Either object
 * may be null. Each live one has its m_referenceCount raised once, so an object passed as both is
 * counted twice.
 */
namespace Multiverse
{
    namespace LORLEDOR
    {
        namespace Map
        {
            public class Operation_Draw : EditorOperation
            {
                public LORLEDOR_Object m_newObj;
                public LORLEDOR_Object m_deleteObj;
                public UnityEngine.Vector3 m_pos;

                public Operation_Draw(LORLEDOR_Object _newObj, LORLEDOR_Object _deleteObj, UnityEngine.Vector3 _pos)
                {
                    m_editorOperation = EditorOperationEnum.Draw;

                    if (_newObj)
                    {
                        _newObj.m_referenceCount++;
                    }
                    m_newObj = _newObj;

                    if (_deleteObj)
                    {
                        _deleteObj.m_referenceCount++;
                    }
                    m_deleteObj = _deleteObj;

                    m_pos = _pos;
                }
            }
        }
    }
}
