/*
 * At start, sets the attached SFRenderer's extents to the rectangle x -1..1, y -1.5..1.
 */
using UnityEngine;

public class ExtendShadows : MonoBehaviour
{
	void Start ()
	{
		GetComponent<SFRenderer>().extents = Rect.MinMaxRect(-1.0f,-1.5f,1.0f,1.0f);
	}
}
