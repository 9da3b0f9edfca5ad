/*
 * Base of the operation records; its one field, m_editorOperation, is set by most subclass
 * constructors to tag their kind.
 */
namespace Multiverse
{
    namespace LORLEDOR
    {
        namespace Map
        {
            public class EditorOperation
            {
                public EditorOperationEnum m_editorOperation;

                public EditorOperation()
                {
                
                }
            }
        }
    }
}
