/*
 * xUnit tests that load the game's one scene, drive it with scripted input and elapsed time, and
 * check the menu, intro, movement, combat, waves, slow motion, death, trophies and score posting.
 * Play holds the helpers: Load resets the static input, time, trophy and score state and loads
 * level 0, and Begin clicks through the menu and lets the intro play. The other helpers spawn
 * still zombies, fire bullets, press keys or kill a player. All tests share this static state and
 * the captured console, so each one starts with Load or Begin, and the assembly attribute below
 * turns off parallel runs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the start's scene on the Unity stand-in, with the input that a test sets.
/// </summary>
static class Play
{
	/// <summary>
	/// Holds what the game printed since the last Load; tests search it for text the game writes
	/// out.
	/// </summary>
	public static StringWriter said;

	public static void Load(bool user = false, bool controller = false)
	{
		// Each Load replaces the writer, so output from an earlier run is dropped.
		Console.SetOut(said = new StringWriter());
		// Setting a variable to null removes it, so without a user the game sees no login; it then
		// posts scores as Guest.
		Environment.SetEnvironmentVariable("GJAPI_USERNAME", user ? "tester" : null);
		Environment.SetEnvironmentVariable("GJAPI_TOKEN", user ? "token" : null);
		// The controller list decides whether multiplayer can start.
		Input.joystickNames = controller ? new string[] { "Pad" } : new string[0];
		// These statics outlive a scene load, so they are reset here by hand.
		Input.axes.Clear();
		Time.timeScale = 1;
		Controls.multiplayer = false;
		GJAPI.Trophies.achieved.Clear();
		GJAPI.Scores.posted.Clear();
		Engine.levels.Clear();
		Engine.levels.Add(Scene.Build);
		Engine.Load(0);
		// One frame runs before returning, so per-frame state such as the multiplayer label is
		// already current when a test reads it.
		Engine.Frame();
	}

	// Starts a game past the intro, the guests' zombies gone. As the deaths of zombies that the
	// spawner did not make lower its count, a cap below zero keeps waves off.
	public static void Begin(bool multi, bool user = false, int maxZombies = -10)
	{
		// Multiplayer is refused without a controller, so one is plugged in exactly when multi is
		// set.
		Load(user, multi);
		(multi ? Scene.multiButton : Scene.soloButton).Click();
		Engine.Run(6.5f);
		Scene.spawner.maxZombies = maxZombies;
		foreach (GameObject g in GameObject.FindGameObjectsWithTag("Zombie"))
		{
			Object.Destroy(g);
		}
		Engine.Frame();
	}

	/// <summary>
	/// The Zombie script is disabled, so the zombie stays where it is put but can still touch
	/// players and be shot.
	/// </summary>
	public static GameObject StillZombie(Vector3 at)
	{
		GameObject z = (GameObject)Object.Instantiate(Scene.spawner.zombies[0], at, Quaternion.identity);
		z.GetComponent<Zombie>().enabled = false;
		return z;
	}

	public static GameObject Fire(Vector3 from, Vector3 towards)
	{
		// The prefab comes from the first player's weapon, and LookAt turns the bullet toward its
		// target.
		GameObject b = (GameObject)Object.Instantiate(Scene.players[0].GetComponentInChildren<Weapon>().bullet, from, Quaternion.identity);
		b.transform.LookAt(towards);
		return b;
	}

	public static int Count<T>() where T : Component
	{
		return Engine.objects.Count(g => g.GetComponent<T>() != null);
	}

	// r, l, u, d, s: the arrows and Return; R, L, U, D, S: D, A, W, S, Keypad0; a dot waits 10 s.
	public static void Keys(string keys)
	{
		KeyCode[] codes = { KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.Return, KeyCode.D, KeyCode.A, KeyCode.W, KeyCode.S, KeyCode.Keypad0 };
		foreach (char k in keys)
		{
			if (k != '.')
			{
				// A character outside the ten listed ones gives IndexOf -1, and the array index
				// then throws.
				Input.keysDown.Add(codes["rludsRLUDS".IndexOf(k)]);
			}
			// Each key gets 0.02 s of play. A dot waits 10.1 s, just past the ten seconds named in
			// the cheat-code test.
			Engine.Run(k == '.' ? 10.1f : 0.02f);
		}
	}

	public static void Die(Controls player)
	{
		StillZombie(player.transform.position);
		Engine.Run(4.2f);
	}

	public static Controls Mode(Controls.ControlsMode mode)
	{
		return Scene.players.Single(p => p.controls == mode);
	}
}

public class GameTests
{
	[Fact]
	public void SoloGivesKeyboardAndAIAndPlaysTheIntro()
	{
		Play.Load();
		Assert.True(Scene.soloButton.Click());
		Assert.True(Play.Mode(Controls.ControlsMode.Keyboard) && Play.Mode(Controls.ControlsMode.AI));
		Assert.False(Scene.menu.gameObject.activeInHierarchy);
		Assert.True(Scene.menu.intro.enabled);
	}

	[Fact]
	public void MultiplayerNeedsAControllerAndASecondStartAddsTrophy19958()
	{
		Play.Load(user: true);
		Assert.Equal("Local Multiplayer (recommended)\n(no controller detected)", Scene.menu.multiplayerText.text);
		// Click returns false because the button is not interactable while no controller is
		// plugged in.
		Assert.False(Scene.multiButton.Click());
		Input.joystickNames = new string[] { "Pad" };
		Engine.Frame();
		Assert.Equal("Local Multiplayer (recommended)", Scene.menu.multiplayerText.text);
		Assert.True(Scene.multiButton.Click());
		Assert.True(Play.Mode(Controls.ControlsMode.Controller) && Play.Mode(Controls.ControlsMode.Keyboard));
		Assert.Empty(GJAPI.Trophies.achieved);
		// Reloading the scene leaves the trophy list alone, so the second multiplayer start is the
		// one that counts.
		Engine.Load(0);
		Engine.Frame();
		Scene.multiButton.Click();
		Assert.Contains(19958u, GJAPI.Trophies.achieved);
	}

	[Fact]
	public void SiteOpensTheStudioAddress()
	{
		Play.Load();
		Scene.siteButton.Click();
		Assert.Contains("http://www.gamestudio.example", Play.said.ToString());
	}

	[Fact]
	public void IntroEventsSwitchMusicTurnGuestsAndStartTheGame()
	{
		Play.Load();
		Scene.soloButton.Click();
		// Times add up: nothing is on at 1 s, music switches at 3 s, the guest turns at 5 s, and
		// play begins at 7 s.
		Engine.Run(1);
		Invite guest = Scene.intro.invites[0];
		Assert.False(Scene.intro.canvas.enabled || Scene.spawner.enabled || Scene.intro.music.enabled);
		Engine.Run(2);
		Assert.True(Scene.intro.music.enabled && !Scene.intro.GetComponent<AudioSource>().enabled);
		Engine.Run(2);
		Assert.True(guest.zombie.gameObject.activeInHierarchy && !guest.gameObject.activeInHierarchy && !guest.zombie.enabled);
		Engine.Run(2);
		Assert.True(Scene.intro.canvas.enabled && Scene.spawner.enabled && guest.zombie.enabled);
		Assert.True(Scene.players.All(p => p.gameObject.activeInHierarchy) && !Scene.intro.toDisable[0].activeInHierarchy);
	}

	[Fact]
	public void KeyboardAndControllerMoveAimAndFire()
	{
		Play.Begin(multi: true);
		Controls keyboard = Play.Mode(Controls.ControlsMode.Keyboard), pad = Play.Mode(Controls.ControlsMode.Controller);
		Vector3 keyboardStart = keyboard.transform.position, padStart = pad.transform.position;
		Input.axes["Vertical"] = 1;
		Input.axes["Horizontal2"] = 1;
		Input.axes["Vertical3"] = 1;
		Engine.Run(0.5f);
		Assert.True(keyboard.GetComponent<Animator>().GetBool("Walking"));
		Input.axes.Clear();
		Input.axes["Vertical3"] = 1;
		Engine.Run(0.1f);
		// The screen x equals (world x − camera x) × 25 + 400, so one pixel to the right means
		// aiming along world +x, 1/25 of a unit away.
		Input.mousePosition = Camera.main.WorldToScreenPoint(keyboard.transform.position) + Vector3.right;
		Input.mouseDown = true;
		Input.buttonsDown.Add("JoyShoot");
		Engine.Frame();
		// Each player moved about 2 units along its own axis during the 0.5 s its axis was held,
		// so the two moves sum to (2, 0, 2).
		Assert.InRange(Vector3.Distance(new Vector3(2, 0, 2), keyboard.transform.position - keyboardStart + pad.transform.position - padStart), 0, 0.2f);
		Assert.True(keyboard.troncBas.forward.z > 0.95f && pad.troncBas.forward.x > 0.95f);
		Assert.True(keyboard.troncHaut.forward.x > 0.95f && pad.troncHaut.forward.z > 0.95f);
		Assert.Equal(2, Play.Count<Bullet>());
	}

	[Fact]
	public void AIStandsStillAloneAndShootsZombies()
	{
		Play.Begin(multi: false);
		Controls ai = Play.Mode(Controls.ControlsMode.AI);
		Vector3 start = ai.transform.position;
		Engine.Run(1);
		Assert.Equal(start, ai.transform.position);
		// Vector3.forward is +z, so the zombie stands 6 units straight ahead of the AI.
		Play.StillZombie(start + Vector3.forward * 6);
		Engine.Run(2);
		Assert.NotEqual(start, ai.transform.position);
		Assert.Equal(1, Scene.spawner.zombiesKilled);
	}

	[Fact]
	public void BulletsKillZombiesHurtPlayersAndVanish()
	{
		Play.Begin(multi: true);
		Play.Fire(new Vector3(0, 0, 3), Play.StillZombie(new Vector3(0, 0, 5)).transform.position);
		Controls player = Scene.players[0];
		// The bullet starts 3 units in front of the player and flies back at it. One hit takes
		// 1.45 of the 20 health.
		Play.Fire(player.transform.position + Vector3.forward * 3, player.transform.position);
		GameObject stray = Play.Fire(new Vector3(0, 0, -5), new Vector3(0, 0, -10));
		Engine.Run(1);
		Assert.Equal(1, Scene.spawner.zombiesKilled);
		Assert.Equal(20 - 1.45f, player.PV, 3);
		// The stray bullet covers about 20 units in one second, from z = −5 to about −25.
		Assert.InRange(stray.transform.position.z, -26, -24);
		Engine.Run(1.1f);
		Assert.Equal(0, Play.Count<Bullet>());
	}

	[Fact]
	public void WavesRiseFromPentaclesUpToMaxZombiesAndWalkAtPlayers()
	{
		Play.Begin(multi: true, maxZombies: 3);
		// Renderers are counted: none 4.3 s after the start and some by 4.8 s. They are gone again
		// once the three zombies are up at 7.3 s.
		Engine.Run(4.3f);
		Assert.Equal(0, Play.Count<Renderer>());
		Engine.Run(0.5f);
		Assert.NotEqual(0, Play.Count<Renderer>());
		Engine.Run(2.5f);
		GameObject[] zombies = GameObject.FindGameObjectsWithTag("Zombie");
		Assert.Equal(3, zombies.Length);
		Assert.Equal(0, Play.Count<Renderer>());
		Object.Destroy(zombies[1]);
		Object.Destroy(zombies[2]);
		zombies[0].transform.position = new Vector3(4, 0, 8);
		Engine.Run(1.2f);
		Vector3 player = Scene.players[1].transform.position;
		float distance = Vector3.Distance(player, zombies[0].transform.position);
		Engine.Run(1);
		// The zombie closes in by about 1 unit in one second and faces the player to within 0.1.
		Assert.InRange(distance - Vector3.Distance(player, zombies[0].transform.position), 0.9f, 1.1f);
		Assert.True(Vector3.Distance(zombies[0].transform.forward, (player - zombies[0].transform.position).normalized) < 0.1f);
	}

	[Fact]
	public void DeadZombiesScatterBleedAndLeaveDecals()
	{
		Play.Begin(multi: true);
		GameObject[] parts = Play.StillZombie(new Vector3(0, 0, 5)).GetComponent<Zombie>().ragdolls;
		Play.Fire(new Vector3(0, 0, 3), new Vector3(0, 0, 5));
		Engine.Run(1);
		// Each ragdoll part is detached, moved to layer 9 and given a Rigidbody; the Rigidbody
		// converts to true when present.
		Assert.All(parts, p => Assert.True(p.transform.parent == null && p.layer == 9 && p.GetComponent<Rigidbody>()));
		Assert.Equal(3, Play.Count<Bleeding>());
		Assert.Contains(Engine.objects, g => g.name == "Decal");
		Engine.Run(1.5f);
		Assert.Equal(0, Play.Count<Bleeding>());
		// Parts last under 7.6 s and decals under 11.1 s in total.
		Engine.Run(5.1f);
		Assert.All(parts, p => Assert.True(p == null));
		Engine.Run(3.5f);
		Assert.DoesNotContain(Engine.objects, g => g.name == "Decal");
		GameObject prop = new GameObject("Prop");
		prop.layer = 10;
		prop.AddComponent<Collider>();
		// The prop on layer 10 falls at 6 units a second onto a zombie 2 units down. Crushing it
		// is the second kill.
		prop.AddComponent<Rigidbody>().velocity = Vector3.up * -6;
		Play.StillZombie(Vector3.up * -2);
		Engine.Run(0.5f);
		Assert.Equal(2, Scene.spawner.zombiesKilled);
	}

	[Fact]
	public void ZombieContactDrainsHealthAndTheBarFollows()
	{
		Play.Begin(multi: true);
		Controls player = Scene.players[0];
		Play.StillZombie(player.transform.position);
		Engine.Run(1);
		Assert.InRange(player.PV, 14.8f, 15.2f);
		Assert.True(player.Bleed.enableEmission);
		Assert.Equal(player.PV / 20, UI.instance.pvFill[0].fillAmount, 3);
		// The health bar is anchored at the player's viewport x.
		Assert.Equal(Camera.main.WorldToViewportPoint(player.transform.position).x, UI.instance.pv[0].anchorMin.x);
	}

	[Fact]
	public void SevenQuickKillsSlowTimeAndPitchThenRestoreThem()
	{
		Play.Begin(multi: true);
		for (int i = 0; i < 7; i++)
		{
			// Zombies stand at x = −9, −6, …, 9. Each bullet starts inside its zombie, so all
			// seven die almost at once.
			Play.Fire(Play.StillZombie(Vector3.right * (i * 3 - 9)).transform.position, Vector3.forward);
		}
		Engine.Run(0.5f);
		Assert.Equal(0.5f, Time.timeScale, 2);
		Assert.Equal(0.5f, Scene.intro.music.pitch, 2);
		Engine.Run(9);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, Scene.intro.music.pitch, 2);
	}

	[Fact]
	public void DeathStopsTimeShowsTheScorePostsItForAGuestAndAClickRestarts()
	{
		Play.Begin(multi: true);
		Play.Die(Scene.players[0]);
		Assert.Equal(0, Time.timeScale);
		Assert.All(Scene.players, p => Assert.False(p.enabled));
		Assert.StartsWith("YOUR HUSBAND DIED\n\nTOGETHER, YOU KILLED <color=red>0</color> ZOMBIES", UI.instance.score.text);
		Assert.Equal("Guest", GJAPI.Scores.posted.Single().name);
		// No trophies are given while playing as a guest.
		Assert.Empty(GJAPI.Trophies.achieved);
		Engine.Run(5.1f);
		Assert.Contains("leaderboard", Play.said.ToString());
		// A click after the score has shown restarts the game, setting time back to normal and
		// showing the menu.
		Input.mouseDown = true;
		Engine.Frame();
		Assert.Equal(1, Time.timeScale);
		Assert.True(Scene.menu.gameObject.activeInHierarchy);
	}

	[Fact]
	public void CheatCodeArmsTheFanAddsTrophy19961AndKeepsTheScoreUnpostedWithoutBlockingTheNextRun()
	{
		Play.Begin(multi: true, user: true);
		Play.Keys("RrLlUDudS");
		Assert.Contains(19961u, GJAPI.Trophies.achieved);
		Input.mouseDown = true;
		Engine.Frame();
		// With the cheat on, one click gives five bullets.
		Assert.Equal(5, Play.Count<Bullet>());
		Play.Die(Scene.players[0]);
		Assert.Empty(GJAPI.Scores.posted);
		Engine.Run(5.1f);
		Assert.Contains("leaderboard", Play.said.ToString());
		Play.Begin(multi: false);
		Play.Die(Scene.players[0]);
		Engine.Run(5.1f);
		Assert.Contains("leaderboard", Play.said.ToString());
	}

	[Fact]
	public void DyingWithFewKillsInMultiplayerAddsTrophiesAndPostsForTheUser()
	{
		Play.Begin(multi: true, user: true);
		Play.Die(Scene.players[1]);
		// The list is sorted because the order the trophies were added in is not checked.
		Assert.Equal(new uint[] { 19954, 19959 }, GJAPI.Trophies.achieved.OrderBy(t => t));
		Assert.Equal("tester", GJAPI.Scores.posted.Single().name);
	}

	[Fact]
	public void CameraFollowsThePlayersMidDepth()
	{
		Play.Begin(multi: true);
		Scene.players[0].transform.position = new Vector3(3, 0, 4);
		Scene.players[1].transform.position = new Vector3(-1, 0, -2);
		Engine.Frame();
		// Depth follows the midpoint, (4 + −2) / 2 = 1, while x stays at 0 rather than the
		// players' x midpoint of 1.
		Assert.Equal(new Vector3(0, 0, 1), Camera.main.transform.parent.position);
	}

	[Fact]
	public void SecurityZoneSendsAllButBulletsBackToTheOrigin()
	{
		Play.Begin(multi: true);
		Scene.players[0].transform.position = new Vector3(0, 0, 11.5f);
		GameObject bullet = Play.Fire(new Vector3(5, 0, 11.5f), new Vector3(5, 0, 20));
		Engine.Run(0.1f);
		Assert.Equal(Vector3.zero, Scene.players[0].transform.position);
		// The bullet passed z = 12 instead of being sent back.
		Assert.True(bullet.transform.position.z > 12);
	}
}

public class RuleTests
{
	/// <summary>
	/// The code is right, right, left, left, up, down, up, down, confirm. In the second row, the r
	/// that breaks "rrl" counts as the start of a new try.
	/// </summary>
	[Theory]
	[InlineData("rrlldrrllududs", true)]
	[InlineData("rrlrrllududs", true)]
	[InlineData("rrll.ududs", false)]
	public void CheatCodeStartsOverOnAWrongKeyOrAfterTenSeconds(string keys, bool cheater)
	{
		Play.Load();
		Play.Keys(keys);
		Assert.Equal(cheater, SelsaNiaCheatCode.cheater);
	}

	[Theory]
	[InlineData(49, false, "19955")]
	[InlineData(149, false, "19955 19956")]
	[InlineData(299, false, "19955 19956 19957")]
	[InlineData(299, true, "19955 19956 19957 19960")]
	public void KillTrophiesComeAtTheirThresholds(int killed, bool multi, string trophies)
	{
		Play.Begin(multi, user: true);
		// One below each threshold, so the one kill below reaches 50, 150 or 300. Multiplayer adds
		// one more trophy at 300.
		Scene.spawner.zombiesKilled = killed;
		Play.Fire(Vector3.forward * 3, Play.StillZombie(Vector3.forward * 5).transform.position);
		Engine.Run(0.5f);
		Assert.Equal(trophies, string.Join(" ", GJAPI.Trophies.achieved.OrderBy(t => t)));
	}
}
