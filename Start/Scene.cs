/*
 * Builds level 0 in code. Template objects come first: a blood effect, a decal, a bullet, a zombie
 * with three switched-off parts and a pentacle. Engine.Prefab takes each of them out of the
 * running scene, so only their Instantiate copies act. Then come the HUD, two inactive players
 * with weapons, the camera rig, the intro with three guests, the menu and the arena, all wired by
 * assigning fields directly, and the static fields keep the handles that Program clicks and reads.
 * Engine starts scripts in the order their objects are created here.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the main scene, level 0, as the scene file would, with plain values that let the game
/// play. Art is a blank placeholder.
/// </summary>
public static class Scene
{
	public static MainMenu menu;
	public static Button soloButton, multiButton, siteButton;
	public static Intro intro;
	public static Controls[] players;
	public static ZombieSpawner spawner;

	public static void Build()
	{
		// Bullets pass each other by, as the project's layer collision matrix has it.
		Physics.IgnoreLayerCollision(11, 11);

		GameObject blood = new GameObject("Blood");
		blood.AddComponent<ParticleSystem>().duration = 1;
		blood.AddComponent<Bleeding>();
		GameObject decal = new GameObject("Decal");
		GameObject bullet = Body("Bullet", Vector3.zero, 0.2f);
		bullet.layer = 11;
		bullet.AddComponent<Bullet>();
		GameObject zombie = Body("Zombie", Vector3.zero, 0.8f);
		zombie.tag = "Zombie";
		zombie.AddComponent<Animator>();
		Zombie zombieScript = zombie.AddComponent<Zombie>();
		zombieScript.bleedingEffect = blood;
		zombieScript.ragdolls = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// Parts sit at local heights (i - 1) * 0.3, so -0.3, 0 and 0.3 for i = 0, 1, 2.
			GameObject part = zombieScript.ragdolls[i] = Child("Zombie part", zombie, Vector3.up * (i - 1) * 0.3f);
			part.AddComponent<ZombiePart>().go = decal;
			part.AddComponent<Collider>().size = Vector3.one * 0.3f;
			// A switched-off collider is skipped by the physics step, so the parts neither touch
			// nor report anything until enabled.
			part.GetComponent<Collider>().enabled = false;
		}
		GameObject pentacle = new GameObject("Pentacle");
		pentacle.AddComponent<Renderer>();
		Child("Pentacle light", pentacle, Vector3.zero).AddComponent<Light>();
		// This runs only after every child is attached, since Prefab walks the children as they
		// are now; a child attached later would stay in the running scene.
		foreach (GameObject prefab in new GameObject[] { blood, decal, bullet, zombie, pentacle })
		{
			Engine.Prefab(prefab);
		}

		UI ui = new GameObject("HUD").AddComponent<UI>();
		ui.pv = new RectTransform[2];
		ui.pvFill = new Image[2];
		ui.score = Child("Score", ui.gameObject, Vector3.zero).AddComponent<Text>();
		ui.score.enabled = false;
		players = new Controls[2];
		GameObject[] playerObjects = new GameObject[2];
		Weapon[] weapons = new Weapon[2];
		for (int i = 0; i < 2; i++)
		{
			ui.pv[i] = Child("PV", ui.gameObject, Vector3.zero).AddComponent<RectTransform>();
			ui.pvFill[i] = ui.pv[i].gameObject.AddComponent<Image>();
			// Players start at x = i * 4 - 2, so -2 for the husband and 2 for the wife.
			GameObject p = playerObjects[i] = Body(i == 0 ? "Husband" : "Wife", Vector3.right * (i * 4 - 2), 0.8f);
			p.tag = "Player";
			p.AddComponent<Animator>();
			Controls c = players[i] = p.AddComponent<Controls>();
			c.id = i;
			c.gender = p.name.ToUpper();
			c.speed = 4;
			c.troncHaut = Child("Upper body", p, Vector3.up * 0.3f).transform;
			c.troncBas = Child("Legs", p, Vector3.up * -0.3f).transform;
			c.Bleed = Child("Bleed", p, Vector3.zero).AddComponent<ParticleSystem>();
			// 0.8 ahead of the upper body is past the body's 0.4 half-size plus the bullet's 0.1,
			// so a new bullet's box starts clear of its shooter.
			weapons[i] = Child("Weapon", c.troncHaut.gameObject, Vector3.forward * 0.8f).AddComponent<Weapon>();
			weapons[i].bullet = bullet;
			// Inactive, so their scripts get neither Awake nor Start yet; Screen still lists them.
			p.SetActive(false);
		}

		GameObject cameraTarget = new GameObject("Camera target");
		cameraTarget.AddComponent<CameraTarget>().players = playerObjects;
		GameObject mainCamera = Child("Main Camera", cameraTarget, Vector3.up * 10);
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();

		// The intro comes before the spawner, so that its Start turns the spawner off first.
		GameObject introObject = new GameObject("Intro");
		introObject.AddComponent<AudioSource>();
		intro = introObject.AddComponent<Intro>();
		intro.canvas = ui.gameObject.AddComponent<Canvas>();
		intro.toEnable = playerObjects;
		intro.toDisable = new GameObject[] { new GameObject("Table") };
		intro.invites = new Invite[3];
		for (int i = 0; i < 3; i++)
		{
			Invite guest = intro.invites[i] = new GameObject("Guest").AddComponent<Invite>();
			guest.transform.position = new Vector3(i * 1.2f - 1.2f, 0, 8);
			// The copy is active when Instantiate returns, so its Awake runs here, during Build;
			// turning it off afterwards only holds back Start and the updates.
			guest.zombie = (Object.Instantiate(zombie, guest.transform.position, Quaternion.identity) as GameObject).GetComponent<Zombie>();
			guest.zombie.enabled = false;
			guest.zombie.gameObject.SetActive(false);
			guest.zombie.transform.parent = guest.transform;
		}
		intro.music = new GameObject("Music").AddComponent<AudioSource>();
		intro.music.enabled = false;
		intro.music.gameObject.AddComponent<AudioSourceTimeScaled>();
		Animator clip = introObject.AddComponent<Animator>();
		clip.enabled = false;
		clip.events = new AnimationEvent[] { new AnimationEvent { time = 2, functionName = "SwitchMusic" }, new AnimationEvent { time = 4, functionName = "TurnToZombies" }, new AnimationEvent { time = 6, functionName = "StartGame" } };

		menu = new GameObject("Menu").AddComponent<MainMenu>();
		menu.players = players;
		menu.intro = clip;
		menu.multiplayerText = Child("Multiplayer label", menu.gameObject, Vector3.zero).AddComponent<Text>();
		soloButton = AddButton(menu.Solo);
		multiButton = menu.multiplayerButton = AddButton(menu.Multi);
		siteButton = AddButton(menu.Site);

		new GameObject("Cheat code").AddComponent<SelsaNiaCheatCode>().weapons = weapons;
		new GameObject("Game Jolt").AddComponent<GameJoltAPIManager>();
		GameObject ground = new GameObject("Ground");
		ground.layer = 8;
		ground.transform.position = Vector3.up * -1.1f;
		ground.AddComponent<Collider>().size = new Vector3(30, 1, 30);
		for (int i = 0; i < 4; i++)
		{
			// A ring of four sides around the arena.
			Collider side = new GameObject("Security").AddComponent<Collider>();
			// Turning forward * 12 by 0, 90, 180 and 270 degrees about y gives the centres (0, 0,
			// 12), (12, 0, 0), (0, 0, -12) and (-12, 0, 0).
			side.transform.position = Quaternion.Euler(Vector3.up * 90 * i) * Vector3.forward * 12;
			side.isTrigger = true;
			// Even sides run along x and odd ones along z; 26 long at 12 out, they reach 13 each
			// way and close the corners, leaving 22 by 22 inside.
			side.size = i % 2 == 0 ? new Vector3(26, 4, 2) : new Vector3(2, 4, 26);
			side.gameObject.AddComponent<Security>();
		}
		spawner = new GameObject("Zombie spawner").AddComponent<ZombieSpawner>();
		Collider area = spawner.gameObject.AddComponent<Collider>();
		area.isTrigger = true;
		area.size = new Vector3(20, 2, 20);
		spawner.zombies = new GameObject[] { zombie };
		spawner.pentaclePrefab = pentacle;
		intro.zombieSpawner = spawner;
	}

	static GameObject Child(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		g.transform.localPosition = localPosition;
		return g;
	}

	static GameObject Body(string name, Vector3 position, float size)
	{
		GameObject g = new GameObject(name);
		g.transform.position = position;
		// Kinematic keeps gravity off in Engine.Step, and the Rigidbody lets this collider report
		// against colliders that have none, since pairs with no Rigidbody on either side are
		// skipped.
		g.AddComponent<Rigidbody>().isKinematic = true;
		g.AddComponent<Collider>().size = Vector3.one * size;
		return g;
	}

	static Button AddButton(System.Action click)
	{
		Button button = Child("Button", menu.gameObject, Vector3.zero).AddComponent<Button>();
		button.onClick = click;
		return button;
	}
}
