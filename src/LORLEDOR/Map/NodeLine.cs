/*
 * Colours one line between two map positions by state: untravelled, travelled, or currently
 * selectable. MapUIManager sets its endpoints; PresentNode recolours it on moves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR.Map
{
    public class NodeLine : MonoBehaviour
    {
        public enum LineColorType
        {
            NORMAL,
            PASSED,
            AVAILABLE,
        }

        public Sprite lineNormal;
        public Sprite linePassed;
        public Vector2Int fromMapPosition;
        public Vector2Int toMapPosition;

        private Image lineImage;
        public Color normalColor;     // 线没有被规划
        public Color passedColor;       // 线被挑选并通过
        public Color availableColor;    // 线可用，高亮

        /// <summary>
        /// Only the Image colour changes; other enum values leave it as is. Awake must have cached
        /// the Image first.
        /// </summary>
        public void SetLineColor(LineColorType lineColorType)
        {
            switch (lineColorType)
            {
                case LineColorType.NORMAL:
                    lineImage.color = normalColor;
                    break;
                case LineColorType.PASSED:
                    lineImage.color = passedColor;
                    break;
                case LineColorType.AVAILABLE:
                    lineImage.color = availableColor;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Caches the Image on this GameObject and starts the line as NORMAL.
        /// </summary>
        private void Awake()
        {
            lineImage = GetComponent<Image>();
            SetLineColor(LineColorType.NORMAL);
        }
    }
}
