// Stand-in for the Unity player: boots the engine stand-in, loads the first scene and runs frames,
// taking typed commands instead of touches and a screen.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
	const string Help = "commands: click NAME | labels | wait [FRAMES] | load SCENE | scene | quit";

	public static int Main(string[] args)
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_HOST_MAP")))
		{
			// The server stand-in's default address.
			Environment.SetEnvironmentVariable("UNITY_HOST_MAP", "*=127.0.0.1:" + (Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8080"));
		}
		// The game's log goes to standard error, what the player shows to standard output.
		System.IO.TextWriter screen = Console.Out;
		Console.SetOut(Console.Error);
		var lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();

		Engine.Boot();
		Engine.LoadScene(args.Length > 0 ? args[0] : "TitleScene");
		screen.WriteLine(Help);
		while (true)
		{
			string line;
			// Frames advance only while no command is waiting, one per 33 ms wait, and not at all
			// during a command unless it calls Engine.Frame itself; the Unity player runs frames
			// independently of any input.
			while (!lines.TryTake(out line, 33))
			{
				if (lines.IsCompleted) return 0;
				Engine.Frame();
			}
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			string arg = words.Length > 1 ? words[1].Trim() : "";
			switch (words.Length > 0 ? words[0] : "")
			{
			case "click":
				GameObject target = Engine.AllObjects.LastOrDefault(o => o.name == arg && o.activeInHierarchy);
				if (target == null) screen.WriteLine("no active object named " + arg);
				else target.SendMessage("OnClick");
				break;
			case "labels":
				foreach (UILabel label in Engine.RootObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponentsInChildren<UILabel>()))
				{
					if (label.enabled && !string.IsNullOrEmpty(label.text)) screen.WriteLine("[" + label.name + "] " + label.text);
				}
				break;
			case "wait":
				int frames;
				for (int i = int.TryParse(arg, out frames) ? frames : 30; i > 0; i--) Engine.Frame();
				break;
			case "load":
				Application.LoadLevel(arg);
				break;
			case "scene":
				screen.WriteLine(Application.loadedLevelName);
				break;
			case "quit":
				return 0;
			case "":
				break;
			default:
				screen.WriteLine(Help);
				break;
			}
		}
	}
}
