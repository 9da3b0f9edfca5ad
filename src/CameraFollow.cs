/*
 * After all Update calls each frame, moves this object to the x and z of the object named Main
 * Camera, with y pinned to 0. If no such object is found at Start, this object stays where it is.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [SerializeField]
    private GameObject target;
    private Vector2 offset = Vector2.zero;
    private Vector3 m_lastPas;
    // Use this for initialization
    void Start()
    {
        target = GameObject.Find("Main Camera");
    }

    // Update is called once per frame
    void Update()
    {
    }

    void LateUpdate()
    {
        if (target)
        {
            transform.position = new Vector3(target.transform.position.x, 0, target.transform.position.z);
        }
    }

}
