/*
 * Moves any collider entering this trigger, except layer 11 objects, to the world origin.
 */
using UnityEngine;

public class Security : MonoBehaviour
{
	void OnTriggerEnter(Collider c)
	{
		if (c.gameObject.layer != 11)
		{
			c.transform.position = Vector3.zero;
		}
	}
}
