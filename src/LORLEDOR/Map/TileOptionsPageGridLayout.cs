/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
namespace Multiverse.LORLEDOR.Map
{
    using UnityEngine;

    public class TileOptionsPageGridLayout : MonoBehaviour
    {
    }
}
