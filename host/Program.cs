// Start program: starts the game server stand-in, builds the scene and plays commands from standard input.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		string data = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
		Application.persistentDataPath = Path.GetFullPath(string.IsNullOrEmpty(data) ? "userdata" : data);
		Directory.CreateDirectory(Application.persistentDataPath);
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServer.Start(0, Path.Combine(Application.persistentDataPath, "server.json")).BaseUrl);
		UnityEngine.Debug.Enabled = false;
		EngineHost.KeepPace = true;
		Scene.Build();
		Driver driver = new Driver();
		Console.WriteLine(driver.Execute("look"));

		// Piped input plays command by command; at a terminal the frames run on while waiting for a line.
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string l;
			while ((l = Console.ReadLine()) != null) lines.Add(l);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		while (!lines.IsCompleted)
		{
			string line;
			if (!lines.TryTake(out line, Console.IsInputRedirected ? Timeout.Infinite : 0))
			{
				if (!Console.IsInputRedirected) EngineHost.Step();
				continue;
			}
			if (line.Trim() == "quit") break;
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			Console.WriteLine(driver.Execute(line));
		}
		PlayerPrefs.Save();
	}
}
