/*
 * Blinks Object by toggling it active every gapTime seconds of scaled frame time, and logs on
 * every frame.
 */
namespace Multiverse.LORLEDOR
{
    using UnityEngine;

    public class ShowHide : MonoBehaviour
    {
        private bool IsDisplay = true;

        public GameObject Object;

        //时间
        public float gapTime;

        //暂时时间
        private float temp;

        void Start()
        {
        }

        public ShowHide()
        {
        }

        void Update()
        {
            Effect();
        }

        public void Effect()
        {
            Debug.Log("Delta" + Time.deltaTime);
            Debug.Log("Delta" + Time.timeScale);
            // The timer restarts at zero on each toggle, which drops any overshoot. With gapTime
            // 0.5 the object hides at about 0.5 s and shows again at about 1.0 s, and a timeScale
            // of 0 freezes it.
            temp += Time.deltaTime;
            if (temp >= gapTime)
            {

                if (IsDisplay)
                {
                    Debug.Log("true");
                    Object.gameObject.SetActive(false);
                    IsDisplay = false;
                    temp = 0f;
                }
                else
                {
                    //显示物体
                    Debug.Log("true");
                    Object.gameObject.SetActive(true);

                    IsDisplay = true;
                    temp = 0f;
                }
            }
            else
            {
                Debug.Log("false");
            }
        }
    }
}
