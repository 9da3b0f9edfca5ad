/*
 * Component whose only method, Awake, is empty, so it adds no behaviour.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    public class MapEditorMain : MonoBehaviour
    {
        private void Awake()
        {
        }
    }
}
