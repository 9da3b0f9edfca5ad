/*
 * Two operation types with no data of their own. Neither constructor sets m_editorOperation, so it
 * keeps the enum's default value.
 */
using UnityEngine;

namespace Multiverse
{
    namespace LORLEDOR
    {
        namespace Map
        {
            public class Operation_SelectObject : EditorOperation
            {
                public Operation_SelectObject()
                {

                }
            }

            public class Operation_UnselectObject : EditorOperation
            {
                public Operation_UnselectObject()
                {

                }
            }
        }
    }
}
