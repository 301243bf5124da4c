// The start: the host's part of the game. It loads the main menu (build index 0), runs the frames,
// passes taps and keys on, and prints what is on screen and what the game asked of its host.
// Saved progress lives in save/ under the current folder (or the folder in GAME_SAVE_DIR).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

static class Program
{
	static int urlsShown, networkShown;

	static void Main()
	{
		Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "save");
		Debug.logger = m => Console.WriteLine("  log: " + m);
		Host.missingLevel = level => Console.WriteLine($"  host: level {level} was asked for; it has no scene here");
		MenuScene.Register();
		Host.LoadFirstLevel(0);
		Host.Frame();
		Show();
		Console.WriteLine("commands: tap NAME, key escape, wait SECONDS, quit");
		for (string line; (line = Console.ReadLine()) != null;)
		{
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (Console.IsInputRedirected) Console.WriteLine("> " + line.Trim());
			string arg = words.Length > 1 ? words[1].Trim() : "";
			if (words[0] == "quit") return;
			if (words[0] == "tap" && MenuScene.Item(arg) is tk2dUIItem item) Host.Tap(item);
			else if (words[0] == "key" && arg != "") { Host.KeyDown(arg); Host.Frame(); Host.KeyUp(arg); Host.Frame(); }
			else if (words[0] == "wait" && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float s)) Host.Run(s);
			else { Console.WriteLine(words[0] == "tap" ? $"  no button \"{arg}\" here" : "  commands: tap NAME, key escape, wait SECONDS, quit"); continue; }
			Show();
			if (Application.quitRequested) { Console.WriteLine("  host: the game asked to quit"); return; }
		}
	}

	static void Show()
	{
		Console.WriteLine("  screen:  " + string.Join(", ", MenuScene.Overlays()));
		Console.WriteLine("  texts:   " + string.Join(" | ", MenuScene.Texts()));
		Console.WriteLine("  buttons: " + string.Join(", ", MenuScene.Buttons()));
		for (; urlsShown < Application.openedUrls.Count; urlsShown++) Console.WriteLine("  host: open " + Application.openedUrls[urlsShown]);
		for (; networkShown < NetworkManager.events.Count; networkShown++) Console.WriteLine("  host: network: " + NetworkManager.events[networkShown]);
	}
}
