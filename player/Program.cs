using System;

/// <summary>
/// The start: does Unity's player's part. Registers the scenes, opens Landing (or the scene
/// named as the first argument), then reads one command a line from standard input and prints
/// what it did.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		Scenes.Register();
		// The first scene; another can be named to start there, e.g. "Game".
		string scene = args.Length > 0 ? args[0] : "Landing";
		UnityEngine.EngineHost.LoadScene(scene);
		Commands commands = new Commands();
		commands.Frames(1);
		Console.WriteLine(scene + ". Commands: show [NAME], press NAME, type NAME TEXT, drag TILE TARGET|none, key KEY..., write TEXT, wait SECONDS, menu NAME ITEM, quit.");
		string line;
		while (!commands.Quit && (line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected && line.Trim().Length > 0)
			{
				Console.WriteLine("> " + line.Trim());
			}
			string output = commands.Run(line);
			if (output.Length > 0)
			{
				Console.WriteLine(output);
			}
		}
		if (!commands.Quit)
		{
			UnityEngine.EngineHost.Quit();
		}
	}
}
