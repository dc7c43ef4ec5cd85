// Engine stand-in, not Unity: math, logging, saved values, scene loads, physics contacts and the
// plain components, with only the members that the scripts call. There is no renderer, sound,
// physics engine or store here.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static float Distance(Vector3 a, Vector3 b) {
			return (a - b).magnitude;
		}

		/// <summary>Moves current toward target by at most maxDistanceDelta, without passing it.</summary>
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			float distance = Distance(current, target);
			if (distance <= maxDistanceDelta || distance == 0) {
				return target;
			}
			return current + (target - current) * (maxDistanceDelta / distance);
		}
	}

	public static class Mathf {
		public static int FloorToInt(float f) {
			return (int)Math.Floor(f);
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogError(object message) {
			Console.WriteLine("Error: " + message);
		}
	}

	/// <summary>Saved values, kept in memory for the process.</summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();

		public static int GetInt(string key) {
			return values.TryGetValue(key, out int value) ? value : 0;
		}

		public static void SetInt(string key, int value) {
			values[key] = value;
		}

		public static bool HasKey(string key) {
			return values.ContainsKey(key);
		}

		public static void DeleteAll() {
			values.Clear();
		}
	}

	public static class Application {
		// A scene's index is the order in which its name was first loaded.
		static readonly List<string> scenes = new List<string>();
		public static string loadedLevelName { get; private set; }
		public static int loadedLevel => scenes.IndexOf(loadedLevelName);
		public static string bundleIdentifier => "com.Company.ProductName";

		/// <summary>Removes every object of the current scene, then lets the host build the named scene's.</summary>
		public static void LoadLevel(string name) {
			Host.Clear();
			if (!scenes.Contains(name)) {
				scenes.Add(name);
			}
			loadedLevelName = name;
			Debug.Log("Loaded scene " + name);
			Host.sceneLoaded?.Invoke(name);
		}

		public static void LoadLevel(int index) {
			LoadLevel(scenes[index]);
		}

		/// <summary>There is no browser or store here: prints the address.</summary>
		public static void OpenURL(string url) {
			Debug.Log("Open " + url);
		}
	}

	public enum ScreenOrientation { Landscape }

	public static class Screen {
		public static ScreenOrientation orientation;
	}

	/// <summary>A contact, delivered by the host with SendMessage("OnCollisionEnter", ...).</summary>
	public class Collision {
		public GameObject gameObject { get; }

		public Collision(GameObject other) {
			gameObject = other;
		}
	}

	public class Collider : Component {
	}

	public struct WheelHit {
		public Collider collider;
	}

	public class WheelCollider : Collider {
		/// <summary>Host: there is no physics, so the collider under the wheel is set here.</summary>
		public Collider ground;

		public bool GetGroundHit(out WheelHit hit) {
			hit = new WheelHit { collider = ground };
			return ground != null && ground.gameObject.activeSelf;
		}
	}

	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

	public class Rigidbody : Component {
		public RigidbodyConstraints constraints;
	}

	public class Animator : Behaviour {
		/// <summary>The state last played.</summary>
		public string state;

		public void Play(string stateName) {
			state = stateName;
		}
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public float volume = 1;
		public AudioClip clip;
	}

	public class Canvas : Behaviour {
	}
}
