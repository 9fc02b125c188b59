/*
 * Runs the game from text. Main registers Scene.Build as level 0, loads it and runs one frame,
 * then passes each non-blank line of standard input to Command and prints either Screen's one-line
 * summary or the unknown-command message. Command changes the Input statics or clicks a Scene
 * button, then advances exactly one frame, so the input is seen once before Engine.Frame clears
 * it; wait advances many frames instead.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start, in the host's part: builds the main scene, feeds the input from the commands on
/// standard input, one a line, and after each shows what the screen would show.
/// </summary>
public class Program
{
	static void Main()
	{
		Engine.levels.Add(Scene.Build);
		Engine.Load(0);
		Engine.Frame();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Empty entries are dropped, so extra spaces don't shift the words and a blank line is
			// skipped with no output.
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length > 0)
			{
				Console.WriteLine(Command(words) ? Screen() : "Unknown command: " + line);
			}
		}
	}

	static bool Command(string[] w)
	{
		KeyCode key;
		// Keys on word count and first word, e.g. "key Z" gives "2 key"; a command with the wrong
		// number of words reaches default.
		switch (w.Length + " " + w[0])
		{
			case "1 solo":
				Scene.soloButton.Click();
				break;
			case "1 multi":
				Scene.multiButton.Click();
				break;
			case "1 site":
				Scene.siteButton.Click();
				break;
			case "2 controller":
				Input.joystickNames = w[1] == "on" ? new string[] { "Controller" } : new string[0];
				break;
			case "2 key":
				if (!Enum.TryParse(w[1], out key))
				{
					return false;
				}
				Input.keysDown.Add(key);
				break;
			case "2 button":
				Input.buttonsDown.Add(w[1]);
				break;
			case "3 axis":
				Input.axes[w[1]] = Number(w[2]);
				break;
			case "3 mouse":
				Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0);
				break;
			case "1 click":
				Input.mouseDown = true;
				break;
			case "2 wait":
				// Returns before the single Frame below; "wait 0.5" runs Round(0.5 * 60) = 30
				// frames, half a second of real time.
				Engine.Run(Number(w[1]));
				return true;
			default:
				return false;
		}
		Engine.Frame();
		return true;
	}

	static float Number(string s)
	{
		// Invariant culture, so a dot is the decimal mark on any machine; other text throws
		// FormatException.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static string Screen()
	{
		string s = string.Format(CultureInfo.InvariantCulture, "[game {0:0.00} s, real {1:0.00} s, time x{2:0.00}]", Time.time, Time.realtimeSinceStartup, Time.timeScale);
		if (Scene.menu.gameObject.activeInHierarchy)
		{
			s += " menu: " + Scene.menu.multiplayerText.text.Replace("\n", " ") + " |";
		}
		foreach (Controls c in Scene.players)
		{
			s += string.Format(CultureInfo.InvariantCulture, " {0} {1} {2:0.0} HP at x {3:0.0} z {4:0.0} |", c.gender, c.controls, c.PV, c.transform.position.x, c.transform.position.z);
		}
		s += " zombies " + GameObject.FindGameObjectsWithTag("Zombie").Length + ", kills " + Scene.spawner.zombiesKilled;
		if (UI.instance.score.enabled)
		{
			s += " | " + UI.instance.score.text.Replace("\n", " ");
		}
		return s;
	}
}
