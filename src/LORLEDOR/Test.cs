/*
 * Logs around coroutine starts: Start prints "start" then "end" at once, while DoComplex's work
 * waits until the next frame.
 */
using System.Collections;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Test : MonoBehaviour
    {
        private bool isDone;

        private void Start()
        {
            Debug.Log("start");
            // StartCoroutine runs DoComplex only up to its first yield, which is its first
            // statement, so "end" logs before "DoComplex".
            StartCoroutine(DoComplex());
            Debug.Log("end");
        }

        public IEnumerator DoComplex()
        {
            yield return null;
            Debug.Log("DoComplex");
            // Nothing yields inside these loops, so all five passes of 10,000,000 iterations run
            // within one frame, logging aaaa0 to aaaa4.
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 10000000; j++)
                {
                    Mathf.Acos(Mathf.Sqrt(3.323231e+08f));
                    Mathf.Acos(Mathf.Sqrt(3.323231e+08f));
                    Mathf.Acos(Mathf.Sqrt(3.323231e+08f));
                    Mathf.Acos(Mathf.Sqrt(3.323231e+08f));
                }
                Debug.Log("aaaa" + i);
            }
            Debug.Log("endComplex");
        }

        /// <summary>
        /// Returns true at once; "EndComplex2" logs immediately, and "Finish Do2" follows about
        /// five seconds later.
        /// </summary>
        public bool DoComplex2()
        {
            Debug.Log("DoComplex2");
            StartCoroutine(Do2());
            Debug.Log("EndComplex2");
            return true;
        }

        public IEnumerator Do1()
        {
            Debug.Log("Start Do1");
            yield break;
        }

        public IEnumerator Do2()
        {
            Debug.Log("Start Do2");
            yield return new WaitForSeconds(5f);
            Debug.Log("Finish Do2");
        }
    }
}
