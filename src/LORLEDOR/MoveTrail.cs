/*
 * Stores a start and end position and has no behaviour of its own.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class MoveTrail : MonoBehaviour
    {
        public Vector3 m_startPos;
        public Vector3 m_endPos;
    }
}
