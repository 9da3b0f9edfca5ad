/*
 * At startup, caps the frame rate at 60 and lets the screen auto-rotate only between the two
 * landscape orientations, never into portrait.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Main : MonoBehaviour
    {
        void Awake()
        {
            Application.targetFrameRate = 60;
            Screen.orientation = ScreenOrientation.AutoRotation;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
        }
    }
}
