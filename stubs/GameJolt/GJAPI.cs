// Stand-in for the Game Jolt API and its server: users, trophies and scores in memory for this
// process alone. Each call says on the console what it did.
using System;
using System.Collections.Generic;

public static class GJAPI
{
	public static void Init()
	{
		Console.WriteLine("Game Jolt: started");
	}

	public static class Users
	{
		internal static string verified;
		public static event Action<bool> VerifyCallback;

		public static void Verify(string name, string token)
		{
			verified = string.IsNullOrEmpty(name) || string.IsNullOrEmpty(token) ? null : name;
			Console.WriteLine("Game Jolt: verified user " + (verified ?? "none"));
			VerifyCallback?.Invoke(verified != null);
		}
	}

	public static class Trophies
	{
		public static HashSet<uint> achieved = new HashSet<uint>();

		public static void Add(uint id)
		{
			if (Users.verified == null)
			{
				Console.WriteLine("Game Jolt: trophy " + id + " not added, no user");
			}
			else if (achieved.Add(id))
			{
				Console.WriteLine("Game Jolt: trophy " + id + " added for " + Users.verified);
			}
		}
	}

	public static class Scores
	{
		public static List<(uint sort, string score, string name)> posted = new List<(uint, string, string)>();
		public static event Action<bool> AddCallback;

		public static void Add(string score, uint sort, uint table, string extra)
		{
			Post(score, sort, Users.verified);
		}

		public static void AddForGuest(string score, uint sort, string guestName, uint table, string extra)
		{
			Post(score, sort, string.IsNullOrEmpty(guestName) ? null : guestName);
		}

		static void Post(string score, uint sort, string name)
		{
			if (name != null)
			{
				posted.Add((sort, score, name));
			}
			Console.WriteLine(name == null ? "Game Jolt: score not posted, no user" : "Game Jolt: score \"" + score + "\" posted for " + name);
			AddCallback?.Invoke(name != null);
		}
	}
}

public static class GJAPIHelper
{
	public static class Users
	{
		// The user that the site signed in, from GJAPI_USERNAME and GJAPI_TOKEN.
		public static void GetFromWeb(Action<string, string> callback)
		{
			callback(Environment.GetEnvironmentVariable("GJAPI_USERNAME"), Environment.GetEnvironmentVariable("GJAPI_TOKEN"));
		}
	}

	public static class Scores
	{
		public static void ShowLeaderboards()
		{
			Console.WriteLine("Game Jolt leaderboard:");
			GJAPI.Scores.posted.Sort((a, b) => b.sort.CompareTo(a.sort));
			foreach (var s in GJAPI.Scores.posted)
			{
				Console.WriteLine("  " + s.name + ": " + s.score);
			}
		}

		public static void DismissLeaderboards()
		{
			Console.WriteLine("Game Jolt leaderboard closed");
		}
	}
}
