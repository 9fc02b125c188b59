/*
 * Runs the intro. The gameplay canvas and spawner start off. SwitchMusic swaps this object's audio
 * for the music source, and TurnToZombies reveals each invite's zombie. StartGame then enables
 * gameplay, activates each zombie and toggles the listed objects.
 */
using UnityEngine;

public class Intro : MonoBehaviour
{
	public Invite[] invites;
	public Canvas canvas;
	public ZombieSpawner zombieSpawner;
	public GameObject[] toEnable;
	public GameObject[] toDisable;
	public AudioSource music;

	void Start()
	{
		canvas.enabled = false;
		zombieSpawner.enabled = false;
	}

	public void SwitchMusic()
	{
		music.enabled = true;
		GetComponent<AudioSource>().enabled = false;
	}

	public void TurnToZombies()
	{
		foreach (Invite i in invites)
		{
			i.Turn();
		}
	}

	public void StartGame()
	{
		canvas.enabled = true;
		zombieSpawner.enabled = true;
		foreach (Invite i in invites)
		{
			i.Enable();
		}
		foreach (GameObject g in toEnable)
		{
			g.SetActive(true);
		}
		foreach (GameObject g in toDisable)
		{
			g.SetActive(false);
		}
	}
}
