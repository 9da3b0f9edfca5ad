/*
 * Restart starts a coroutine that waits five seconds. WaitForSeconds uses scaled time, so the wait
 * stretches with Time.timeScale and does not finish while it is zero.
 */
using System.Collections;
using System.Collections.Generic;
using Multiverse.LORLEDOR;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR
{
    public class RestartGame : MonoBehaviour
    {
        private void Update()
        {
        }

        public void Restart()
        {
            StartCoroutine(ReLoad());
        }

        private IEnumerator ReLoad()
        {
            yield return new WaitForSeconds(5f);
        }

    }
}
