// Stand-in for Super Fast Soft Shadows (SFRenderer, global namespace): the 2D soft-shadow renderer
// component. The stand-in draws nothing; it keeps the extents that ExtendShadows sets.
using UnityEngine;

public class SFRenderer : MonoBehaviour {
    /// <summary>The area the shadows are drawn over.</summary>
    public Rect extents;
}
