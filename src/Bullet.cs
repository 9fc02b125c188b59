/*
 * Moves a bullet forward at a fixed speed through physics and removes it after 2 seconds or on its
 * first collision, damaging what it hits.
 */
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
			Controls player = c.gameObject.GetComponent<Controls>();
			if (player != null)
			{
				// A player hit loses 1.45 PV, which can trigger Die.
				player.PV -= 1.45f;
			}
		}
		Destroy(gameObject);
	}
}
