/*
 * Chases the nearer of the two players. SelectTarget picks the closer one every second, Update
 * turns toward it, and FixedUpdate walks toward it through the rigidbody. A bullet, or a fast
 * enough hit from a layer 10 object, calls GetShot, which scatters the ragdoll parts as physics
 * pieces and tells the spawner.
 */
using System.Collections;
using UnityEngine;

public class Zombie : MonoBehaviour
{
	GameObject[] players;
	GameObject target;

	new Rigidbody rigidbody;
	Animator animator;

	public GameObject[] ragdolls;
	public GameObject bleedingEffect;

	public bool dead = false;

	public float speed = 1;

	public float magnitudeCollisionKill = 5;

	void Start()
	{
		rigidbody = GetComponent<Rigidbody>();
		animator = GetComponent<Animator>();
		players = GameObject.FindGameObjectsWithTag("Player");
		// StartCoroutine runs SelectTarget up to its first yield at once, so target is set before
		// the first Update.
		StartCoroutine(SelectTarget());
	}

	void Update()
	{
		// Smoothly looks at closest human...
		transform.SmoothLookAt(new Vector3(target.transform.position.x, transform.position.y, target.transform.position.z), 10f);
	}

	void FixedUpdate()
	{
		// ... and always walks towards closest human
		animator.SetBool("Walking", true);
		rigidbody.MovePosition(rigidbody.position + (target.transform.position - transform.position).normalized * speed * Time.fixedDeltaTime);
	}

	IEnumerator SelectTarget()
	{
		while (enabled)
		{
			float distance = Vector3.Distance(transform.position, players[0].transform.position);
			// Only the first two players are compared, and on a tie the second one wins.
			if (distance < Vector3.Distance(transform.position, players[1].transform.position))
			{
				target = players[0];
			}
			else
			{
				target = players[1];
			}
			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// dead makes this run once, even when several hits arrive. Each part is detached, gets its
	/// collider enabled and a bleeding effect, and gains a rigidbody pushed against the contact
	/// normal by 10, plus the same random 0 to 3 on every axis. Each part is removed after 7.5
	/// seconds. An exception skips only the rest of that part.
	/// </summary>
	public void GetShot(Collision c)
	{
		// Make the body part fly in the direction of the bullet and destroy it after 7.5 seconds
		if (!dead)
		{
			dead = true;
			foreach (GameObject go in ragdolls)
			{
				try
				{
					Destroy(go, 7.5f);
					go.layer = 9;
					go.transform.parent = null;
					go.GetComponent<Collider>().enabled = true;
					(Instantiate(bleedingEffect, go.GetComponent<Collider>().bounds.center, Quaternion.identity) as GameObject).transform.parent = go.transform;
					go.AddComponent<Rigidbody>().AddForceAtPosition(-c.contacts[0].normal.normalized * 10 + Vector3.one * Random.Range(0f, 3f), c.contacts[0].point, ForceMode.VelocityChange);
				}
				catch (System.Exception)
				{
				}
			}
			Destroy(gameObject);
			ZombieSpawner.instance.ZombieDied();
		}
	}

	void OnCollisionEnter(Collision c)
	{
		if (c.gameObject.layer == 10)
		{
			// A relative speed above magnitudeCollisionKill, 5 by default, kills this zombie the
			// same way a bullet does.
			if (c.relativeVelocity.magnitude > magnitudeCollisionKill)
			{
				GetShot(c);
			}
		}
	}
}
