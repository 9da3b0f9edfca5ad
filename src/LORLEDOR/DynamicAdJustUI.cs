/*
 * Sets how the canvas scaler matches the screen by comparing the screen's aspect ratio with a
 * 960x640 reference, which is 1.5.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR
{
    public class DynamicAdjustUI : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            float defaultWidth = 960f;
            float defaultHeight = 640f;

            float width = 0;
            float height = 0;

            float c_scale = 0;

            width = Screen.width;
            height = Screen.height;
            float defaultScale = defaultWidth / defaultHeight;

            float rateScale = width / height;

            // Screens narrower than 1.5 get a nonzero c_scale and match width; wider or equal
            // screens match height. For example, 1280x1024 gives 1.25 and uses width, while
            // 1920x1080 gives about 1.78 and uses height.
            if (rateScale < defaultScale)
            {
                c_scale = defaultScale / rateScale;
            }
            CanvasScaler scaler = transform.GetComponent<CanvasScaler>();
            if (c_scale == 0)
            {
                scaler.matchWidthOrHeight = 1;

            }
            else
            {
                scaler.matchWidthOrHeight = 0;
            }
        }
    }
}
