/*
 * Five seconds after this component starts, a coroutine loads the scene named Main_Scene in place
 * of the current one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Multiverse.LORLEDOR
{
    public class ChangeScene : MonoBehaviour
    {
        void Start()
        {
            StartCoroutine(ReLoad());
        }
        IEnumerator ReLoad()
        {
            yield return new WaitForSeconds(5);
            SceneManager.LoadScene("Main_Scene");
        }

    }
}
