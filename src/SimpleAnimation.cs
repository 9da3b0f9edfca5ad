/*
 * Sways the object along world x about its starting position; with width 8, x ranges from start -8
 * to start +8.
 */
using UnityEngine;

public class SimpleAnimation : MonoBehaviour
{
	private Vector3 pos;
	public float width = 8.0f;
	public float speed = 1.0f;
	
	void Start ()
	{
		pos = transform.position;
	}
	
	void Update ()
	{
		transform.position = pos + Vector3.right * Mathf.Sin(Time.time * speed) * width;
	}
}
