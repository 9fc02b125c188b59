/*
 * Spawns zombies, counts kills and runs slow motion. Spawn starts a SpawnZombie coroutine every
 * 0.2 to 0.3 seconds while fewer than maxZombies are alive or rising. ZombieDied updates the
 * counts, requests kill-count achievements and starts ComboManage, which starts SlowMo when enough
 * kills land close together. instance is set in Start, so other scripts that use it must run after
 * that.
 */
using System.Collections;
using UnityEngine;

public class ZombieSpawner : MonoBehaviour
{
	public GameObject[] zombies;
	new Collider collider;

	public GameObject pentaclePrefab;

	public static ZombieSpawner instance;

	public int zombiesKilled = 0;

	/// <summary>
	/// Counts zombies that are alive or still being summoned; it rises when a spawn starts and
	/// falls in ZombieDied.
	/// </summary>
	int livingZombieCount = 0;

	bool isSlowMo = false;

	public int zombieCombo = 7;
	float slowMoDecreaseSpeed = 0.25f;
	float slowMoIncreaseSpeed = 1;
	float slowMoDuration = 3;
	float slowMoSpeed = 0.5f;

	public int maxZombies = 20;

	void Start()
	{
		instance = this;
		collider = GetComponent<Collider>();
		StartCoroutine(Spawn());
	}

	/// <summary>
	/// The count from before this kill is compared after the first yield, when this kill has been
	/// added. With zombieCombo 7 and currentZombiesKilled 10, slow motion starts once the total
	/// reaches 17: this kill plus six more within 0.2 scaled seconds.
	/// </summary>
	IEnumerator ComboManage(int currentZombiesKilled)
	{
		//Every time a zombie dies, wait 0.2sec for other zombies to die.
		float startTime = Time.time;
		while (!isSlowMo && Time.time - startTime < 0.2f)
		{
			yield return 0;
			if (!isSlowMo && zombiesKilled - currentZombiesKilled >= zombieCombo)
			{
				StartCoroutine(SlowMo());
			}
		}
	}

	/// <summary>
	/// Real time drives the ramps because timeScale itself is changing. The scale falls from 1 to
	/// slowMoSpeed over 0.25 seconds, then holds for slowMoDuration scaled seconds, so 3 at 0.5 is
	/// about 6 real seconds. It rises back over 1 second, and 5 more seconds pass before another
	/// slow motion can start. Meanwhile the physics step is halved to 0.01, then restored to 0.02.
	/// </summary>
	IEnumerator SlowMo()
	{
		isSlowMo = true;
		//slow-mo effect for a battle-like atmosphere.
		Time.fixedDeltaTime = 0.01f;
		float endTime;
		float startTime;

		//decrease game time scale
		endTime = Time.realtimeSinceStartup + slowMoDecreaseSpeed;
		startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < endTime)
		{
			float t = Mathf.InverseLerp(startTime, endTime, Time.realtimeSinceStartup);
			Time.timeScale = Mathf.Lerp(1, slowMoSpeed, t);
			yield return 0;
		}
		Time.timeScale = slowMoSpeed;
		yield return new WaitForSeconds(slowMoDuration);

		//increase game time scale
		endTime = Time.realtimeSinceStartup + slowMoIncreaseSpeed;
		startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < endTime)
		{
			float t = Mathf.InverseLerp(startTime, endTime, Time.realtimeSinceStartup);
			Time.timeScale = Mathf.Lerp(slowMoSpeed, 1, t);
			yield return 0;
		}
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
		yield return new WaitForSeconds(5);
		isSlowMo = false;
	}

	public void ZombieDied()
	{
		livingZombieCount--;
		StartCoroutine(ComboManage(zombiesKilled));
		zombiesKilled++;
		// The thresholds use >=, so each achievement is requested again on every kill past it.
		if (zombiesKilled >= 50)
		{
			GameJoltAPIManager.manager.Achievement(19955);
		}
		if (zombiesKilled >= 150)
		{
			GameJoltAPIManager.manager.Achievement(19956);
		}
		if (zombiesKilled >= 300)
		{
			GameJoltAPIManager.manager.Achievement(19957);
			if (Controls.multiplayer)
			{
				GameJoltAPIManager.manager.Achievement(19960);
			}
		}
	}

	IEnumerator Spawn()
	{
		yield return new WaitForSeconds(5);
		while (true)
		{
			if (livingZombieCount < maxZombies)
			{
				StartCoroutine(SpawnZombie());
				// A zombie counts as living as soon as summoning starts, so rising zombies count
				// toward maxZombies.
				livingZombieCount++;
			}
			
			yield return new WaitForSeconds(Random.Range(0.2f, 0.3f));
		}
	}

	IEnumerator SpawnZombie()
	{
		/*Zombie spawning in 3 steps :
		 *	1.	A pentacle (or summoning circle) gets instatiated, rotates a bit and summons the zombie.
		 *	2.	If the zombie is still alive, the zombie spawns, and his collider is disabled to avoid weird interactions.
		 *	2.5	Wait for the zombie to reach his destination (= out of the ground)
		 *	3.	The pentacle simmers down and dies.
		 */

		Vector3 position = Vector3.right * Random.Range(-collider.bounds.extents.x, collider.bounds.extents.x) + Vector3.forward * Random.Range(-collider.bounds.extents.z, collider.bounds.extents.z);

		// The position is random within the collider's x and z extents, but measured from the
		// world origin at height 0. The pentacle sits 0.05 above it, turned 90 degrees about x and
		// spun randomly about y.
		GameObject pentacle = Instantiate(pentaclePrefab, position + Vector3.up * 0.05f, Quaternion.Euler(Vector3.right * 90)) as GameObject;
		pentacle.transform.Rotate(Vector3.up * Random.Range(0, 360), Space.World);
		Light pentacleLight = pentacle.GetComponentInChildren<Light>();
		// The light's set intensity is kept so both fades can ramp between 0 and it.
		float pentacleLightIntensity = pentacleLight.intensity;
		pentacleLight.intensity = 0;

		Material pentacleMaterial = pentacle.GetComponent<Renderer>().material;

		float endTime;
		float startTime;

		endTime = Time.time + 0.5f;
		startTime = Time.time;
		while (Time.time < endTime)
		{
			float t = Mathf.InverseLerp(startTime, endTime, Time.time);
			// Over 0.5 seconds, _Cutoff falls from 1 to 0.1 while the light ramps up.
			pentacleMaterial.SetFloat("_Cutoff", Mathf.Lerp(1, 0.1f, t));
			pentacleLight.intensity = Mathf.Lerp(0, pentacleLightIntensity, t);
			yield return 0;
		}

		var zombie = Instantiate(zombies[Random.Range(0, zombies.Length)], position - Vector3.up * 1.7f, Quaternion.identity) as GameObject;
		var zombieScript = zombie.GetComponent<Zombie>();
		// The script stays off while the zombie rises from 1.7 below the ground, so it neither
		// chases nor runs Start until it is up.
		zombieScript.enabled = false;
		endTime = Time.time + 0.5f;
		startTime = Time.time;
		// The null checks cover a zombie destroyed while it rises.
		while (Time.time < endTime && zombie != null)
		{
			zombie.transform.position = Vector3.Lerp(position - Vector3.up * 1.7f, position, Mathf.InverseLerp(startTime, endTime, Time.time));
			yield return 0;
		}
		if (zombie != null)
		{
			zombie.transform.position = position;
			zombieScript.enabled = true;
		}

		endTime = Time.time + 0.5f;
		startTime = Time.time;
		while (Time.time < endTime)
		{
			float t = Mathf.InverseLerp(startTime, endTime, Time.time);
			pentacleMaterial.SetFloat("_Cutoff", Mathf.Lerp(0.1f, 1, t));
			pentacleLight.intensity = Mathf.Lerp(pentacleLightIntensity, 0, t);
			yield return 0;
		}
		// After fading out the same way in reverse, the pentacle is destroyed.
		Destroy(pentacle);
	}
}
