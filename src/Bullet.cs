using UnityEngine;

public class Bullet : MonoBehaviour
{
	new Rigidbody rigidbody;

	public float speed = 20;

	void Start()
	{
		rigidbody = gameObject.GetComponent<Rigidbody>();
		//Make the bullet disappear after 2 seconds.
		Destroy(gameObject, 2);
	}

	void FixedUpdate()
	{
		rigidbody.MovePosition(rigidbody.position + transform.forward * Time.fixedDeltaTime * speed);
	}

	void OnCollisionEnter(Collision c)
	{
		Zombie z = c.gameObject.GetComponent<Zombie>();
		if (z != null)
		{
			z.GetShot(c);
		}
		else
		{
			Controls c1 = c.gameObject.GetComponent<Controls>();
			if (c1 != null)
			{
				// Friendly fire costs 1.45 hit points per bullet.
				c1.PV -= 1.45f;
			}
		}
		// A bullet is destroyed on its first contact, whatever it hits.
		Destroy(gameObject);
	}
}
