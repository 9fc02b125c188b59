using UnityEngine;

public class GameJoltAPIManager : MonoBehaviour
{
	public static GameJoltAPIManager manager;

	public string userName = string.Empty;

	string pendingName;

	/// <summary>
	/// Keeps the first instance, then starts the API and signs in the user the site hands over.
	/// </summary>
	void Awake()
	{
		if (manager == null)
		{
			manager = this;
		}
		else
		{
			Destroy(gameObject);
			return;
		}
		GJAPI.Init();
		GJAPIHelper.Users.GetFromWeb(UserFromWeb);
	}

	void UserFromWeb(string name, string token)
	{
		pendingName = name;
		GJAPI.Users.VerifyCallback += Verified;
		GJAPI.Users.Verify(name, token);
	}

	void Verified(bool success)
	{
		GJAPI.Users.VerifyCallback -= Verified;
		if (success)
		{
			userName = pendingName;
		}
	}

	public void Achievement(uint id)
	{
		GJAPI.Trophies.Add(id);
	}
}
