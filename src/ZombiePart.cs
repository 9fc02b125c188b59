using UnityEngine;

public class ZombiePart : MonoBehaviour
{
	public GameObject go;

	void OnCollisionEnter(Collision c)
	{
		// Spawns a scaled, randomly spun decal at the contact point when a part hits layer 8,
		// removed after 10 seconds.
		if (c.gameObject.layer == 8)
		{
			GameObject gameObject = Instantiate(go, new Vector3(c.contacts[0].point.x, c.contacts[0].point.y, c.contacts[0].point.z), Quaternion.Euler(c.gameObject.transform.rotation.eulerAngles)) as GameObject;
			gameObject.transform.localScale = Vector3.one * Random.Range(0.75f, 1.2f);
			gameObject.transform.localPosition += Vector3.back * 0.15f;
			gameObject.transform.Rotate(Vector3.forward * Random.Range(0, 360), Space.Self);
			Destroy(gameObject, 10);
		}
	}
}
