// Stand-in for Unity's UI: plain holders of what the game sets; nothing is drawn.
namespace UnityEngine.UI;

public class Text : Behaviour
{
	public string text = string.Empty;
}

public class Image : Behaviour
{
	public float fillAmount = 1;
}

public class Button : Behaviour
{
	public bool interactable = true;
	public System.Action onClick;

	// A click by the player, taken only while the button shows and is interactable.
	public bool Click()
	{
		if (!interactable || !isActiveAndEnabled)
		{
			return false;
		}
		onClick();
		return true;
	}
}
