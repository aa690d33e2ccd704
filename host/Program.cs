using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start. Builds the first scene and reads one command a line from standard input:
///   frames N          run N frames (a bare number does the same)
///   hold KEY          hold a key down (KeyCode name, e.g. Space, W, Escape)
///   release KEY       let it go
///   press KEY         press it for one frame
///   tap NAME          press the button on the GameObject NAME, as a tap does
///   hold NAME         put a finger on the on-screen button NAME and keep it there (release NAME lifts it)
///   slide NAME VALUE  drag the slider on the GameObject NAME to VALUE (0 to 1)
///   type NAME TEXT    type TEXT into the text field on the GameObject NAME
///   mouse X Y         move the mouse pointer to screen pixel X Y (hold Mouse0 to drag)
///   touch X Y         put a finger down at X Y, or move it there
///   lift              lift the finger
///   quit              quit (also at the end of the input, or when the game quits)
/// The game's log goes to standard output. The game runs in the English (United States) culture
/// that its English texts are written for.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("en-US");
		CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US");

		// The game's server runs on this machine unless a setting says otherwise.
		if (Environment.GetEnvironmentVariable("GAME_SERVER_HOST") == null)
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1");
		}

		Scenes.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Run(line.Trim())) break;
		}
		Engine.Quit();
		return 0;
	}

	/// <summary>Runs one command; false when the host should stop (asked to, or the game quit).</summary>
	public static bool Run(string line)
	{
		if (line.Length == 0 || line.StartsWith("#")) return true;
		string[] words = line.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		int frames;
		KeyCode key;
		if (int.TryParse(words[0], out frames)) { Engine.Step(frames); return !Engine.QuitRequested; }
		switch (words[0].ToLowerInvariant())
		{
			case "frames": Engine.Step(int.Parse(arg)); break;
			case "hold":
				if (Enum.TryParse(arg, true, out key)) Engine.HoldKey(key);
				else if (!Scenes.Hold(arg)) Console.WriteLine("host: no key or button to hold [" + arg + "]");
				break;
			case "release":
				if (Enum.TryParse(arg, true, out key)) Engine.ReleaseKey(key);
				else if (!Scenes.Release(arg)) Console.WriteLine("host: no key or button held [" + arg + "]");
				break;
			case "press": Engine.PressKey(Key(arg)); break;
			case "tap":
				if (!Scenes.Tap(arg)) Console.WriteLine("host: no button to tap on [" + arg + "]");
				break;
			case "slide":
				string[] slider = arg.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (!Scenes.Slide(slider[0], float.Parse(slider[1]))) Console.WriteLine("host: no slider [" + slider[0] + "]");
				break;
			case "type":
				string[] field = arg.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
				if (!Scenes.Type(field[0], field.Length > 1 ? field[1] : "")) Console.WriteLine("host: no text field [" + field[0] + "]");
				break;
			case "mouse":
				Vector2 at = Point(arg);
				Engine.SetMousePosition(new Vector3(at.x, at.y, 0f));
				break;
			case "touch":
				Vector2 to = Point(arg);
				Engine.SetTouches(s_Finger == null
					? new Touch(0, to, Vector2.zero, TouchPhase.Began)
					: new Touch(0, to, to - s_Finger.Value, TouchPhase.Moved));
				s_Finger = to;
				break;
			case "lift":
				if (s_Finger != null) Engine.SetTouches(new Touch(0, s_Finger.Value, Vector2.zero, TouchPhase.Ended));
				s_Finger = null;
				break;
			case "quit": return false;
			default: Console.WriteLine("host: unknown command [" + line + "]"); break;
		}
		return !Engine.QuitRequested;
	}

	// Where the one finger of the touch commands is, while it is down.
	static Vector2? s_Finger;

	static Vector2 Point(string xy)
	{
		string[] parts = xy.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		return new Vector2(float.Parse(parts[0]), float.Parse(parts[1]));
	}

	static KeyCode Key(string name)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}
}
