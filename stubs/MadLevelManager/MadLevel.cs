// A small working replacement of the Mad Level Manager plugin, written from Gameplay's calls: the
// level configuration (read from src/levels.json), the current level, level loads and the profile.
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace MadLevelManager {
	public class MadLevel {
		public enum Type { Other, Level }

		public static string arguments;
		public static string currentLevelName;
		public static string currentGroupName;
		static MadLevelConfiguration configuration;
		static int extension = -1;   // the extension scene now played, -1 for the level's own

		/// <summary>The game's level configuration, read once; a test may hand in its own, and null reads it again.</summary>
		public static MadLevelConfiguration activeConfiguration {
			get {
				if (configuration == null) {
					using Stream json = typeof(MadLevel).Assembly.GetManifestResourceStream("levels.json");
					configuration = JsonSerializer.Deserialize<MadLevelConfiguration>(json,
						new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } });
				}
				return configuration;
			}
			set { configuration = value; }
		}

		/// <summary>Makes that level current and loads its scene, named as the level.</summary>
		public static void LoadLevelByName(string name) {
			MadLevelConfiguration.Level level = activeConfiguration.FindLevelByName(name);
			if (level == null) {
				Debug.LogError("There is no level named " + name);
				return;
			}
			currentLevelName = level.name;
			currentGroupName = activeConfiguration.groups.First(g => g.id == level.groupId).name;
			arguments = level.arguments;
			extension = -1;
			Application.LoadLevel(level.name);
		}

		// The level of that type in the current group with the next higher order.
		static MadLevelConfiguration.Level NextInGroup(Type type) {
			MadLevelConfiguration.Level current = activeConfiguration.FindLevelByName(currentLevelName);
			return activeConfiguration.levels.Where(l => l.groupId == current.groupId && l.type == type && l.order > current.order)
				.OrderBy(l => l.order).FirstOrDefault();
		}

		public static bool HasNextInGroup(Type type) {
			return NextInGroup(type) != null;
		}

		public static void LoadNextInGroup(Type type) {
			LoadLevelByName(NextInGroup(type).name);
		}

		static string[] extensions => activeConfiguration.FindLevelByName(currentLevelName).extensions;

		public static bool hasExtension => extensions.Length > 0;

		public static bool CanContinue() {
			return extension + 1 < extensions.Length;
		}

		/// <summary>Loads the current level's next extension scene.</summary>
		public static void Continue() {
			extension++;
			Application.LoadLevel(extensions[extension]);
		}
	}

	public class MadLevelConfiguration {
		public Group[] groups;
		public Level[] levels;

		public Level FindLevelByName(string name) {
			return levels.FirstOrDefault(l => l.name == name);
		}

		public Group FindGroupByName(string name) {
			return groups.FirstOrDefault(g => g.name == name);
		}

		public class Group {
			public int id;
			public string name;
		}

		public class Level {
			public string name;
			public int groupId;
			public MadLevel.Type type;
			public int order;
			public string arguments = "";
			public string[] extensions = new string[0];   // scenes played after the level's own
		}
	}

	/// <summary>Level completion, kept in PlayerPrefs.</summary>
	public static class MadLevelProfile {
		public static void SetCompleted(string levelName, bool completed) {
			PlayerPrefs.SetInt("completed " + levelName, completed ? 1 : 0);
		}

		public static bool IsCompleted(string levelName) {
			return PlayerPrefs.GetInt("completed " + levelName) == 1;
		}
	}
}
