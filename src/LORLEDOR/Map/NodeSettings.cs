/*
 * Serializable title and description lines for a node, editable on Unity components.
 */
using System;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    [Serializable]
    public class NodeSettings
    {
        public String            title;
        public String[]          descriptions;
    }
}
