/*
 * On hitting a layer 8 object, leaves a decal at the contact point with a random 0.75 to 1.2 scale
 * and spin, removed after 10 seconds.
 */
using UnityEngine;

public class ZombiePart : MonoBehaviour
{
	public GameObject go;

	void OnCollisionEnter(Collision c)
	{
		if (c.gameObject.layer == 8)
		{
			GameObject decal = Instantiate(go, c.contacts[0].point, c.gameObject.transform.rotation) as GameObject;
			decal.transform.localScale = Vector3.one * Random.Range(0.75f, 1.2f);
			decal.transform.localPosition += Vector3.back * 0.15f;
			decal.transform.Rotate(Vector3.forward * Random.Range(0, 360), Space.Self);
			Destroy(decal, 10);
		}
	}
}
