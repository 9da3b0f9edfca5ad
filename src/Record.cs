/*
 * Bundles a RecordType, a name and one LORLEDOR_Object. Unlike the operation classes, it leaves
 * the object's m_referenceCount unchanged and stores the name and object without checks.
 */
namespace Multiverse
{
    namespace LORLEDOR
    {
        namespace Map
        {
            public class Record
            {
                public RecordType m_recordType;
                public string m_name;
                public LORLEDOR_Object m_recordObject;

                public Record(RecordType _recordType, string _name, LORLEDOR_Object _object)
                {
                    m_recordType = _recordType;
                    m_name = _name;
                    m_recordObject = _object;
                }
            }
        }
    }
}
