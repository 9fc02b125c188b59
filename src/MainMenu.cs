/*
 * Enables the multiplayer button only while a controller is connected. It assigns control modes to
 * the two players at random, then starts the intro animator and hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
	public Text multiplayerText;
	public Button multiplayerButton;
	public Controls[] players;
	public Animator intro;

	void Update()
	{
		if (Input.GetJoystickNames().Length > 0)
		{
			multiplayerText.text = "Local Multiplayer (recommended)";
			multiplayerButton.interactable = true;
		}
		else
		{
			multiplayerText.text = "Local Multiplayer (recommended)\n(no controller detected)";
			multiplayerButton.interactable = false;
		}
	}

	public void Solo()
	{
		Controls.multiplayer = false;

		// The integer Random.Range excludes its maximum, so this is 0 or 1, and the other player
		// gets the other index.
		int keyboardPlayer = Random.Range(0, 2);

		players[keyboardPlayer].controls = Controls.ControlsMode.Keyboard;
		players[keyboardPlayer == 1 ? 0 : 1].controls = Controls.ControlsMode.AI;

		intro.enabled = true;
		gameObject.SetActive(false);
	}

	public void Multi()
	{
		// The flag is static, so this achievement needs an earlier multiplayer game in the same
		// session.
		if (Controls.multiplayer)
		{
			GameJoltAPIManager.manager.Achievement(19958);
		}
		Controls.multiplayer = true;

		int controllerPlayer = Random.Range(0, 2);

		players[controllerPlayer].controls = Controls.ControlsMode.Controller;
		players[controllerPlayer == 1 ? 0 : 1].controls = Controls.ControlsMode.Keyboard;

		intro.enabled = true;
		gameObject.SetActive(false);
	}

	public void Site()
	{
		Application.OpenURL("http://www.gamestudio.example");
	}
}
