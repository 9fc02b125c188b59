/*
 * Watches for a nine-step key sequence: right, right, left, left, up, down, up, down, then a start
 * key. Each direction accepts arrow keys or letters. codePosition counts correct steps, and a
 * wrong key resets it. Entry must finish within 10 real seconds of the first step. Completing it
 * sets the static cheater flag, which makes Controls skip posting scores, and calls CheatCode on
 * each weapon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelsaNiaCheatCode : MonoBehaviour
{
	public Weapon[] weapons;

	private List<KeyCode> up = new List<KeyCode>();
	private List<KeyCode> down = new List<KeyCode>();
	private List<KeyCode> left = new List<KeyCode>();
	private List<KeyCode> right = new List<KeyCode>();
	private List<KeyCode> start = new List<KeyCode>();

	private int codePosition = 0;

	float endTime;

	public static bool cheater;

	void Awake()
	{
		// Static fields survive reloads, so the flag is cleared whenever this object wakes.
		cheater = false;
		up.Add(KeyCode.UpArrow);
		up.Add(KeyCode.Z);
		up.Add(KeyCode.W);

		down.Add(KeyCode.DownArrow);
		down.Add(KeyCode.S);

		left.Add(KeyCode.LeftArrow);
		left.Add(KeyCode.Q);
		left.Add(KeyCode.A);

		right.Add(KeyCode.RightArrow);
		right.Add(KeyCode.D);

		start.Add(KeyCode.Home);
		start.Add(KeyCode.Return);
		start.Add(KeyCode.Keypad0);
	}

	void Update()
	{
		foreach (KeyCode k in up)
		{
			if (Input.GetKeyDown(k))
			{
				if (codePosition == 4 || codePosition == 6)
				{
					Valid();
				}
				else
				{
					Invalid();
				}
			}
		}

		foreach (KeyCode k in down)
		{
			if (Input.GetKeyDown(k))
			{
				if (codePosition == 5 || codePosition == 7)
				{
					Valid();
				}
				else
				{
					Invalid();
				}
			}
		}

		foreach (KeyCode k in left)
		{
			if (Input.GetKeyDown(k))
			{
				if (codePosition == 2 || codePosition == 3)
				{
					Valid();
				}
				else
				{
					Invalid();
				}
			}
		}

		foreach (KeyCode k in right)
		{
			if (Input.GetKeyDown(k))
			{
				if (codePosition == 0 || codePosition == 1)
				{
					Valid();
				}
				else
				{
					// A stray right press resets the count and then counts as the first step, so
					// the sequence restarts at once.
					Invalid();
					Valid();
				}
			}
		}

		foreach (KeyCode k in start)
		{
			if (Input.GetKeyDown(k))
			{
				if (codePosition == 8)
				{
					Valid();
				}
				else
				{
					Invalid();
				}
			}
		}
	}

	private void Valid()
	{
		codePosition++;
		if (codePosition == 9)
		{
			foreach (Weapon weapon in weapons)
			{
				GameJoltAPIManager.manager.Achievement(19961);
				cheater = true;
				weapon.CheatCode();
			}
			Invalid();
		}
		// The timeout starts when the first step is entered. endTime is shared, so restarting the
		// sequence also extends any earlier timeout still waiting.
		if (codePosition == 1)
		{
			//timeout
			StartCoroutine(InvalidSoon());
		}
	}

	IEnumerator InvalidSoon()
	{
		endTime = Time.realtimeSinceStartup + 10;
		// Stops early once the code is reset; otherwise it resets the code after 10 seconds, even
		// mid-entry.
		while (Time.realtimeSinceStartup < endTime && codePosition > 0)
		{
			yield return 0;
		}
		Invalid();
	}

	private void Invalid()
	{
		codePosition = 0;
	}
}
