/*
 * Lists the three task states; UnAccept is member zero and the default value.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public enum TaskState
    {
        UnAccept,
        Execute,
        Finish,
    }
}
