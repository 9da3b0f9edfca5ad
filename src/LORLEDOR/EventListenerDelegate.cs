/*
 * Listener signature: handlers receive their arguments as untyped key-value pairs in a Hashtable.
 */
using System.Collections;

namespace Multiverse.LORLEDOR
{
    public delegate void EventListenerDelegate(Hashtable _args);
}
