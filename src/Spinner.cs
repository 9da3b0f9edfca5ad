/*
 * Sets the rotation about z to 90 degrees for each second of Time.time.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
    void Update()
    {
	    transform.rotation = Quaternion.AngleAxis(90*Time.time, Vector3.forward);
    }
}
