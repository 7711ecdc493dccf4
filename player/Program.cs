// The start: plays the engine's part for the game. It registers the scenes it can build, loads
// TitleScene, runs frames and takes the player's input as typed commands.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs on a fixed step: every Host.Frame and Host.Run call here advances by FrameTime.
/// </summary>
static class Program
{
	const float FrameTime = 1f / 30f;

	static void Main(string[] args)
	{
		Host.Echo = true;
		// The first command-line argument, when given, sets where persistent data goes. Otherwise
		// it goes to a game-player folder under local application data.
		Host.persistentDataPath = args.Length > 0 ? args[0]
			: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-player");
		// Registering comes first, so the name passed to LoadLevel has a builder.
		Scenes.Register();
		Application.LoadLevel("TitleScene");
		Host.Frame(FrameTime);
		Console.WriteLine("Commands: click <object>, wait <seconds>, key <escape|return>, show <object>, list, quit");
		string line;
		// The loop ends on quit, at end of input (ReadLine returns null), or once the game sets
		// Host.quitRequested.
		while (!Host.quitRequested && (line = Console.ReadLine()) != null) {
			// The line splits into at most two parts, so names with spaces stay whole: "click Play
			// Button" gives "click" and "Play Button".
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			// An empty line counts as wait with no argument, so it waits 1 second.
			string command = words.Length > 0 ? words[0].ToLowerInvariant() : "wait";
			string arg = words.Length > 1 ? words[1] : "";
			if (command == "quit") break;
			switch (command) {
			case "wait":
				float seconds;
				// The invariant culture makes "0.5" parse whatever the locale. A missing or
				// unreadable number waits 1 second.
				Host.Run(float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds) ? seconds : 1f, FrameTime);
				break;
			case "click":
				Click(arg);
				break;
			case "key":
				// Any key name other than return, in any case, presses Escape.
				Input.PressKey(arg.ToLowerInvariant() == "return" ? KeyCode.Return : KeyCode.Escape);
				Host.Frame(FrameTime);
				break;
			case "show":
				GameObject shown = GameObject.Find(arg);
				Console.WriteLine(shown == null ? "No active object named " + arg
					: "  " + shown.name + " position " + shown.transform.position + " scale " + shown.transform.localScale.x.ToString("0.00"));
				break;
			case "list":
				foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>()) Console.WriteLine("  " + go.name);
				break;
			default:
				Console.WriteLine("Unknown command: " + command);
				break;
			}
		}
	}

	/// Presses a button as the pointer would: its onClick, or OnMouseDown on the object.
	static void Click(string name)
	{
		// GameObject.Find sees only active objects.
		GameObject go = GameObject.Find(name);
		if (go == null) {
			Console.WriteLine("No active object named " + name);
			return;
		}
		Button button = go.GetComponent<Button>();
		if (button != null) {
			// A disabled or non-interactable button ignores the click, but a frame still runs
			// below.
			if (button.enabled && button.interactable) button.onClick.Invoke();
		} else {
			Host.Send(go, "OnMouseDown");
		}
		Host.Frame(FrameTime);
	}
}
