// Engine stand-in, not Unity API: the host's side of the engine. It holds the loaded scene's objects,
// advances frames (Start, then Update, then the coroutines that are due) and lets the program that
// plays the host build each scene's objects when it loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Host {
		/// <summary>Called with the scene's name after each Application.LoadLevel, to build its objects.</summary>
		public static Action<string> sceneLoaded;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static float frameSeconds;
		static int frame;

		/// <summary>Advances one frame of that many unscaled seconds.</summary>
		public static void Frame(float seconds) {
			frameSeconds = seconds;
			frame++;
			foreach (MonoBehaviour behaviour in Running().Where(b => !b.started)) {
				behaviour.started = true;
				behaviour.Call("Start");
			}
			foreach (MonoBehaviour behaviour in Running().Where(b => b.started)) {
				behaviour.Call("Update");
			}
			foreach (Coroutine coroutine in coroutines.ToArray()) {
				if (coroutine.frame < frame && !coroutine.owner.gameObject.destroyed) {
					coroutine.wait -= Time.deltaTime;
					if (coroutine.wait <= 1e-4f) {
						Step(coroutine);
					}
				}
			}
		}

		// Checked as each one is reached, so an object hidden earlier in the frame is skipped.
		static IEnumerable<MonoBehaviour> Running() {
			return objects.ToArray().SelectMany(o => o.components.OfType<MonoBehaviour>().ToArray())
				.Where(b => b.enabled && b.gameObject.activeSelf && !b.gameObject.destroyed);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
			Step(coroutine);
			return coroutine;
		}

		// Runs the body up to its next yield; WaitForSeconds waits scaled time, any other yield a frame.
		static void Step(Coroutine coroutine) {
			coroutines.Remove(coroutine);
			if (coroutine.routine.MoveNext()) {
				coroutine.wait = coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0;
				coroutine.frame = frame;
				coroutines.Add(coroutine);
			}
		}

		internal static void Remove(GameObject gameObject) {
			gameObject.destroyed = true;
			objects.Remove(gameObject);
			coroutines.RemoveAll(c => c.owner.gameObject == gameObject);
		}

		internal static void Clear() {
			foreach (GameObject gameObject in objects.ToArray()) {
				Remove(gameObject);
			}
		}
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wait;
		internal int frame;
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime => Host.frameSeconds * timeScale;
	}
}
