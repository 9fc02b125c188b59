/*
 * Drives one character from keyboard and mouse, a gamepad, or a simple AI, chosen by the controls
 * field. Update turns input into a move direction (cible) and upper-body aim, and FixedUpdate
 * applies that direction through the rigidbody. Touching zombies drains PV. When PV reaches zero,
 * Die freezes time, disables every player, shows and posts the score, then waits for a click to
 * reload the level.
 */
using System.Collections;
using UnityEngine;

public class Controls : MonoBehaviour
{
	public enum ControlsMode
	{
		Keyboard,
		Controller,
		AI
	}

	/// <summary>
	/// Static, so it keeps its value across level reloads; the menu sets it before play.
	/// </summary>
	public static bool multiplayer = false;

	public Transform troncHaut;
	public Transform troncBas;

	public float speed = 100;

	[SerializeField]
	private float _PV = 20;
	/// <summary>
	/// Every change goes through this setter, so any damage that brings the value to zero or below
	/// calls Die, which ignores repeat calls.
	/// </summary>
	public float PV
	{
		get
		{
			return _PV;
		}
		set
		{
			_PV = value;
			if (_PV <= 0)
			{
				Die();
			}
		}
	}

	new Rigidbody rigidbody;
	Vector3 cible;
	Animator animator;

	public int id;

	public ParticleSystem Bleed;

	public ControlsMode controls;

	Weapon weapon;

	float inversePvMax;

	bool dead = false;

	public string gender;

	bool scoreShown = false;

	bool isCourageous = false;

	/// <summary>
	/// Runs once per death. Achievements are requested only when 20 or fewer zombies were killed,
	/// with an extra one in multiplayer. Time scale 0 stops scaled time and physics, so the restart
	/// flow must rely on real time.
	/// </summary>
	void Die()
	{
		if (!dead)
		{
			if (ZombieSpawner.instance.zombiesKilled <= 20)
			{
				GameJoltAPIManager.manager.Achievement(19954);
			}
			if (multiplayer)
			{
				if (ZombieSpawner.instance.zombiesKilled <= 20)
				{
					GameJoltAPIManager.manager.Achievement(19959);
				}
			}

			dead = true;

			Time.timeScale = 0;

			// Every player stops reacting, including the survivor in a two-player game.
			foreach (GameObject g in GameObject.FindGameObjectsWithTag("Player"))
			{
				g.GetComponent<Controls>().enabled = false;
			}

			StartCoroutine(Restart());
		}
	}

	/// <summary>
	/// Shows the score text and posts the score, then holds the score screen for 5 real seconds
	/// before AddScoreCoroutine may continue.
	/// </summary>
	IEnumerator Restart()
	{
		Debug.Log("scoring");
		scoreShown = false;
		UI.instance.ShowScore(gender);
		// Cheaters' runs post no score, so no callback comes; AddScore is called by hand below.
		GJAPI.Scores.AddCallback += AddScore;
		if (!SelsaNiaCheatCode.cheater)
		{
			if (GameJoltAPIManager.manager.userName != string.Empty)
			{
				// The posted text is the kill count followed by a random word and verb from the
				// tables below, such as "12 guests cried".
				GJAPI.Scores.Add(ZombieSpawner.instance.zombiesKilled + " " + scoresWords[Random.Range(0, scoresWords.Length)] + " " + scoresVerbs[Random.Range(0, scoresVerbs.Length)], (uint)ZombieSpawner.instance.zombiesKilled, 0u, string.Empty);
			}
			else
			{
				GJAPI.Scores.AddForGuest(ZombieSpawner.instance.zombiesKilled + " " + scoresWords[Random.Range(0, scoresWords.Length)] + " " + scoresVerbs[Random.Range(0, scoresVerbs.Length)], (uint)ZombieSpawner.instance.zombiesKilled, "Guest", 0u, string.Empty);
			}
		}
		// realtimeSinceStartup keeps counting while timeScale is 0, where a scaled WaitForSeconds
		// would never finish.
		float endTime = Time.realtimeSinceStartup + 5;
		while (Time.realtimeSinceStartup < endTime)
		{
			yield return 0;
		}
		// Releases AddScoreCoroutine; the score callback may arrive before or after this point.
		scoreShown = true;
		if (SelsaNiaCheatCode.cheater)
		{
			AddScore(false);
		}
	}

	/// <summary>
	/// Unsubscribes itself, so one subscription leads to at most one leaderboard flow.
	/// </summary>
	void AddScore(bool success)
	{
		GJAPI.Scores.AddCallback -= AddScore;
		StartCoroutine(AddScoreCoroutine(success));
	}

	/// <summary>
	/// Waits for the score screen, shows the leaderboards until a left click, then restores normal
	/// time and reloads the current level.
	/// </summary>
	IEnumerator AddScoreCoroutine(bool success)
	{
		while (!scoreShown)
		{
			yield return 0;
		}
		GJAPIHelper.Scores.ShowLeaderboards();
		while (!Input.GetMouseButtonDown(0))
		{
			yield return 0;
		}
		GJAPIHelper.Scores.DismissLeaderboards();
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevel);
	}

	/// <summary>
	/// Repeated entries are picked more often: "friends" has 2 chances in 5, and "cured" has 2 in
	/// 6.
	/// </summary>
	static string[] scoresWords = new string[] { "zombies", "guests", "friends", "people", "friends" };
	static string[] scoresVerbs = new string[] { "cured", "welcomed", "invited", "came", "cured", "cried" };

	/// <summary>
	/// AI players start two endless coroutines, one toggling between fleeing and approaching and
	/// one firing at random intervals.
	/// </summary>
	void Start()
	{
		weapon = GetComponentInChildren<Weapon>();
		// Stores the reciprocal of the starting hit points, so PV * inversePvMax is a 0 to 1 fill.
		// For example, 10 / 20 gives 0.5.
		inversePvMax = 1 / PV;
		animator = GetComponent<Animator>();
		rigidbody = GetComponent<Rigidbody>();
		if (controls == ControlsMode.AI)
		{
			StartCoroutine(ChangeState());
			StartCoroutine(Shooter());
		}
	}

	void Update()
	{
		// && binds tighter than ||, so this reads as (keyboard and left click) or (controller and
		// JoyShoot).
		if (controls == ControlsMode.Keyboard && Input.GetMouseButtonDown(0) || controls == ControlsMode.Controller && Input.GetButtonDown("JoyShoot"))
		{
			weapon.Shoot();
		}

		// The health bar's anchors are set to the player's viewport position, so the bar follows
		// the player on screen.
		Vector2 viewportPos = Camera.main.WorldToViewportPoint(rigidbody.position);
		UI.instance.pv[id].anchorMin = viewportPos;
		UI.instance.pv[id].anchorMax = viewportPos;
		UI.instance.pvFill[id].fillAmount = PV * inversePvMax;

		cible = Vector3.zero;

		if (controls == ControlsMode.Keyboard)
		{
			cible = Input.GetAxis("Horizontal") * Vector3.right + Input.GetAxis("Vertical") * Vector3.forward;
			Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
			// The mouse's pixel offset from the player's screen position is used directly as a
			// world x/z offset; only its direction matters to LookAt, so the upper body faces the
			// cursor.
			troncHaut.LookAt(new Vector3(transform.position.x + Input.mousePosition.x - screenPos.x, troncHaut.position.y, transform.position.z + Input.mousePosition.y - screenPos.y));
		}
		else if (controls == ControlsMode.Controller)
		{
			// Vertical2 is subtracted, which flips the stick's vertical axis.
			cible = Input.GetAxis("Horizontal2") * Vector3.right - Input.GetAxis("Vertical2") * Vector3.forward;
			troncHaut.LookAt(new Vector3(transform.position.x + Input.GetAxis("Horizontal3"), troncHaut.position.y, transform.position.z + Input.GetAxis("Vertical3")));
		}
		else if (controls == ControlsMode.AI)
		{
			// The AI reacts to the mean position of all zombies: it moves away from it, or toward
			// it while isCourageous, and always aims at it. With no zombies, cible stays zero and
			// the AI stands still.
			GameObject[] zombies = GameObject.FindGameObjectsWithTag("Zombie");

			if (zombies.Length > 0)
			{
				Vector3 averagePosition = Vector3.zero;
				foreach (GameObject g in zombies)
				{
					averagePosition += g.transform.position;
				}
				averagePosition /= zombies.Length;
				if (!isCourageous)
				{
					cible = (transform.position - averagePosition).normalized;
				}
				else
				{
					cible = (averagePosition - transform.position).normalized;
				}
				// The vertical part is dropped after normalizing, so movement stays on the ground
				// plane and can be slower than full speed.
				cible.Set(cible.x, 0, cible.z);
				troncHaut.SmoothLookAt(new Vector3(averagePosition.x, troncHaut.position.y, averagePosition.z), 20);
			}
		}

		animator.SetBool("Walking", cible.magnitude > 0);
		if (cible != Vector3.zero)
		{
			troncBas.SmoothLookAt(new Vector3(transform.position.x + cible.x, troncBas.transform.position.y, transform.position.z + cible.z), 10);
		}
	}

	void FixedUpdate()
	{
		if (cible != Vector3.zero)
		{
			rigidbody.MovePosition(rigidbody.position + cible * Time.fixedDeltaTime * speed);
		}
		// Emission is cleared every physics step and switched back on by OnCollisionStay, which
		// Unity runs after FixedUpdate, so blood flows only while a zombie is touching.
		Bleed.enableEmission = false;
	}

	void OnCollisionStay(Collision c)
	{
		if (c.gameObject.GetComponent<Zombie>())
		{
			Bleed.enableEmission = true;
			// Contact drains 5 PV per second, so a full 20 PV lasts 4 seconds of contact.
			PV -= Time.fixedDeltaTime * 5;
		}
	}

	/// <summary>
	/// Flips isCourageous after a random 0.5 to 5 seconds, or sooner when the distance test fails.
	/// The final yield keeps the loop from spinning forever in one frame when that test already
	/// fails.
	/// </summary>
	IEnumerator ChangeState()
	{
		while (true)
		{
			isCourageous = !isCourageous;
			float endTime = Time.time + Random.Range(0.5f, 5f);
			while (Time.time < endTime && Vector3.Distance(cible, transform.position) > 1)
			{
				yield return 0;
			}
			yield return 0;
		}
	}

	/// <summary>
	/// Fires once every 0.2 to 0.75 scaled seconds, but only while any zombie exists.
	/// </summary>
	IEnumerator Shooter()
	{
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(0.2f, 0.75f));
			if (GameObject.FindGameObjectsWithTag("Zombie").Length > 0)
			{
				weapon.Shoot();
			}
		}
	}
}
