/*
 * Scene singleton holding the player health bars and score text. A second UI object destroys
 * itself, and ShowScore fills the end text with the kill count.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
	public RectTransform[] pv;
	public Image[] pvFill;
	public Text score;

	public static UI instance;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void ShowScore(string gender)
	{
		score.enabled = true;
		score.text = "YOUR " + gender + " DIED\n\nTOGETHER, YOU KILLED <color=red>" + ZombieSpawner.instance.zombiesKilled + "</color> ZOMBIES\nAND THEN <b>DIED</b> HAPPILY EVER AFTER";
	}
}
