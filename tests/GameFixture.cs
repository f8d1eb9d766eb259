using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Obrebex;
using UnityEngine;

// Base of the game tests: each test starts the program afresh as the player does (an empty
// PlayerPrefs file, ConMan before its first load, the scenes registered) with the game-centre
// stand-in on a free loopback port, and drives it through the player's typed commands.
public abstract class GameFixture : IDisposable
{
	protected readonly ZennotixServer.Server Server = new ZennotixServer.Server();
	protected readonly Commands Player = new Commands();
	readonly string _prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

	protected GameFixture()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", _prefs);
		EngineHost.Reset();
		FreshConMan();
		Scenes.Register();
		Server.Start(0);
		UnityEngine.Random.InitState(7);
	}

	public void Dispose()
	{
		EngineHost.Reset();
		FreshConMan();
		Server.Stop();
		File.Delete(_prefs);
	}

	// ConMan is static and its loads accumulate, so a second program start in this process must
	// see it as the first did.
	internal static void FreshConMan()
	{
		foreach (FieldInfo f in typeof(ConMan).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
		{
			if (f.FieldType.Name.StartsWith("ConManData"))
				f.SetValue(null, null);
			else if (f.GetValue(null) is IList list)
				list.Clear();
		}
	}

	/// <summary>
	/// Ends this run of the program and starts another with the same PlayerPrefs file.
	/// </summary>
	protected void Restart(string scene)
	{
		EngineHost.Reset();
		FreshConMan();
		Scenes.Register();
		Open(scene);
	}

	/// <summary>
	/// Opens a scene as the player's start does; once ConMan is loaded, the game-centre address
	/// points at this test's server.
	/// </summary>
	protected void Open(string scene)
	{
		EngineHost.LoadScene(scene);
		PointAtServer();
		Player.Frames(1);
	}

	protected void PointAtServer()
	{
		FieldInfo data = typeof(ConMan).GetField("_stringData", BindingFlags.NonPublic | BindingFlags.Static);
		ConManData<string> strings = (ConManData<string>)data.GetValue(null);
		if (strings != null)
			strings.Entries["Zennotix/ServerUrl"] = Server.Url;
	}

	protected string Do(params string[] lines)
	{
		string last = "";
		foreach (string line in lines)
			last = Player.Run(line);
		return last;
	}

	protected static GameObject Find(string name)
	{
		return Commands.Find(name);
	}

	protected static T Get<T>(string name) where T : Component
	{
		return Commands.Find(name).GetComponent<T>();
	}

	protected static bool Shown(string name)
	{
		GameObject go = Commands.Find(name);
		return go != null && go.activeInHierarchy;
	}

	/// <summary>
	/// Runs frames until done (game-centre answers come in real time), for at most 5 s.
	/// </summary>
	protected bool Until(Func<bool> done)
	{
		System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
		while (!done() && watch.Elapsed.TotalSeconds < 5)
			Player.Frames(1);
		return done();
	}

	/// <summary>
	/// The Game scene's menu to the board: a game of the chosen topics (none: free play) at that
	/// difficulty, the first-run ZennoTix panel and tutorial closed.
	/// </summary>
	protected void StartBoard(string difficulty, params string[] topics)
	{
		Open("Game");
		Do("press Close ZennoTix", "press Practice");
		if (topics.Length == 0)
			Do("press FreePlay");
		else
		{
			foreach (string topic in topics)
				Do("press " + topic);
			Do("press Progress");
		}
		Do("press TutorialNext", "press TutorialNext", "press " + difficulty);
		for (int i = 0; i < topics.Length + 1 && Shown("TutorialFrame"); i++)
			Do("press Next", "press Next", "press Next");
		Do("wait 1");
	}
}
