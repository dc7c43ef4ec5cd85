// The start: plays the engine's host on the engine stand-in. It opens on the level select, builds a
// level's objects when its scene loads (LevelScene) and runs it from commands typed one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MadLevelManager;
using UnityEngine;

static class Program {
	/// <summary>
	/// Each frame advances 1/30 s of unscaled time, so "wait 1" runs 30 frames and "wait 0.5" runs
	/// 15.
	/// </summary>
	const float FrameSeconds = 1f / 30;
	const string Commands = "commands: level NAME | wait SECONDS | park | road | hit civilian N | hit enemy"
		+ " | pause | Resume | Restart | nextlevel | mainmenu | ChangeCamera | rateus | LoadLevelSelectScreen | quit";

	static void Main() {
		// This runs inside every Application.LoadLevel, including loads that Gameplay buttons
		// start, so LevelScene.current is always rebuilt for the scene just loaded, and set to
		// null outside levels.
		Host.sceneLoaded = scene => {
			LevelScene.Build(scene);
			if (LevelScene.current != null) {
				Host.Frame(FrameSeconds);   // the scene's first frame starts its objects
			}
			else if (scene == "MadLevel") {
				// On the level select, list every Level-type level and whether MadLevelProfile has
				// it marked as completed in PlayerPrefs.
				foreach (MadLevelConfiguration.Level level in MadLevel.activeConfiguration.levels.Where(l => l.type == MadLevel.Type.Level)) {
					Console.WriteLine($"  {level.name}{(MadLevelProfile.IsCompleted(level.name) ? " (completed)" : "")}");
				}
			}
		};
		Application.LoadLevel("MadLevel");
		Console.WriteLine(Commands);
		for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";) {
			// The line is split into at most two parts, so "hit civilian 2" gives the command
			// "hit" and the value "civilian 2".
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || !Run(words[0], words.Length > 1 ? words[1] : "")) {
				Console.WriteLine(Commands);
				continue;
			}
			Console.WriteLine(Status());
		}
	}

	// Runs one command; false when it is unknown or its value is missing.
	static bool Run(string command, string value) {
		LevelScene scene = LevelScene.current;
		// Matches a public, parameterless method that Gameplay itself declares, by exact
		// case-sensitive name, so "Resume" matches but "resume" does not, and inherited methods
		// such as ToString are excluded.
		MethodInfo button = typeof(Gameplay).GetMethod(command, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes);
		int civilian = -1;
		// Substring(9) skips "civilian " and accepts 0 to 3, the four civilians that LevelScene
		// builds. For "enemy", civilian stays -1, which later selects the enemy.
		bool hit = command == "hit" && (value == "enemy"
			|| value.StartsWith("civilian ") && int.TryParse(value.Substring(9), out civilian) && civilian >= 0 && civilian < 4);
		if (command == "level" && value != "") {
			MadLevel.LoadLevelByName(value);
		}
		else if (command == "wait" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) {
			// Rounds to whole frames, so a wait of 0.01 s runs none and a negative wait runs none.
			for (int i = 0; i < Math.Round(seconds / FrameSeconds); i++) {
				Host.Frame(FrameSeconds);
			}
		}
		else if (!(hit || command is "park" or "road" || button != null && value == "")) {
			// This runs before the scene check, so a mistyped command or a button given a value
			// shows the usage even when no level is open.
			return false;
		}
		else if (scene == null) {
			Console.WriteLine("Open a level first.");
		}
		else if (command == "park" && !scene.Park()) {
			Console.WriteLine("No parking spot is shown.");
		}
		else if (command == "road") {
			scene.PutWheelsOn(scene.road);
		}
		else if (hit && !scene.Hit(civilian < 0 ? scene.enemy : scene.civilians[civilian])) {
			Console.WriteLine(value + " is not shown.");
		}
		else if (button != null) {
			// A button may load another scene; the scene-load callback then replaces
			// LevelScene.current.
			button.Invoke(scene.gameplay, null);
		}
		// Also true when a message was printed instead, so the status line still follows.
		return true;
	}

	static string Status() {
		string status = $"scene {Application.loadedLevelName} ({MadLevel.arguments})";
		LevelScene scene = LevelScene.current;
		if (scene != null) {
			Gameplay gameplay = scene.gameplay;
			string canvas = string.Join(",", new[] { gameplay.success, gameplay.failed, gameplay.paused }.Where(c => c.enabled).Select(c => c.gameObject.name));
			status += $" | timer {gameplay.TxtTimer.text} | score {gameplay.txtscore.text} | canvas {(canvas == "" ? "none" : canvas)}"
				+ $" | count {Gameplay.count} park {Gameplay.park} | civilians {Shown(scene.civilians)} | spots {Shown(scene.spots)}"
				+ $" | drops {Shown(scene.drops)} | view {Shown(scene.views)}";
		}
		// MadLevel.currentLevelName is set only when a level loads, so after returning to the
		// level select this reports the last level played.
		return status + $" | timeScale {Time.timeScale} | completed {MadLevelProfile.IsCompleted(MadLevel.currentLevelName)}";
	}

	static string Shown(GameObject[] objects) {
		// Lists the indices of the active objects, for example "0,3" when the first and fourth are
		// shown, or "-" when none are.
		string shown = string.Join(",", Enumerable.Range(0, objects.Length).Where(i => objects[i].activeSelf));
		return shown == "" ? "-" : shown;
	}
}
