using UnityEngine;

public class Weapon : MonoBehaviour
{
	public GameObject bullet;

	bool cheat = false;

	/// <summary>
	/// Fires a copy of the bullet from the weapon's position and rotation, or once the cheat is
	/// armed a fan of five, 10 degrees apart.
	/// </summary>
	public void Shoot()
	{
		int count = cheat ? 5 : 1;
		for (int i = 0; i < count; i++)
		{
			Instantiate(bullet, transform.position, transform.rotation * Quaternion.Euler(Vector3.up * (i - count / 2) * 10));
		}
	}

	/// <summary>
	/// Arms the cheat for the rest of the run.
	/// </summary>
	public void CheatCode()
	{
		cheat = true;
	}
}
