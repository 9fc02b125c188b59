/*
 * Destroys this effect object after twice its particle system's duration.
 */
using UnityEngine;

public class Bleeding : MonoBehaviour
{
	void Start()
	{
		Destroy(gameObject, GetComponent<ParticleSystem>().duration * 2);
	}
}
