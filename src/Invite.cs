/*
 * Turn swaps this invite for its detached zombie; Enable starts that zombie and removes the
 * invite.
 */
using UnityEngine;

public class Invite : MonoBehaviour
{
	public Zombie zombie;

	public void Turn()
	{
		zombie.transform.parent = null;
		gameObject.SetActive(false);
		zombie.gameObject.SetActive(true);
	}

	public void Enable()
	{
		zombie.enabled = true;
		Destroy(gameObject);
	}
}
