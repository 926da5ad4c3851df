// A stand-in for the Unity engine: the frame loop with its coroutines, time, input, the screen and the
// log. The host (the example) sets the screen, the mouse and the data folder and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Engine {
		private class Routine {
			public IEnumerator body;
			public float resume_time;
			public int frame;
		}

		private static int frame = 0;

		private static List<Routine> routines = new List<Routine>();

		/// <summary>Forgets every object and coroutine of the scene before, and starts the clock again.</summary>
		public static void NewScene() {
			GameObject.all.Clear();
			routines.Clear();
			Time.time = 0;
		}

		internal static void StartCoroutine(IEnumerator body) {
			Routine routine = new Routine { body = body };
			if (Step(routine)) {
				routines.Add(routine);
			}
		}

		/// <summary>Runs one frame in Unity's order: Start once before the first Update, then Update, then the
		/// coroutines that are due, then those waiting for the end of the frame. Returns the number of
		/// coroutines still running.</summary>
		public static int RunFrame(float delta_time) {
			Time.deltaTime = delta_time;
			Time.time += delta_time;
			frame++;
			List<MonoBehaviour> behaviours = GameObject.all.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started)) {
				behaviour.started = true;
				behaviour.Call("Start");
			}
			foreach (MonoBehaviour behaviour in behaviours) {
				behaviour.Call("Update");
			}
			Resume(r => !(r.body.Current is WaitForEndOfFrame) && frame > r.frame && Time.time >= r.resume_time && (!(r.body.Current is WWW) || ((WWW)r.body.Current).isDone));
			Resume(r => r.body.Current is WaitForEndOfFrame);
			Input.EndFrame();
			return routines.Count;
		}

		private static void Resume(Predicate<Routine> due) {
			foreach (Routine routine in routines.FindAll(due)) {
				if (!Step(routine)) {
					routines.Remove(routine);
				}
			}
		}

		private static bool Step(Routine routine) {
			try {
				if (!routine.body.MoveNext()) {
					return false;
				}
			} catch (Exception e) {
				Debug.LogError(e);
				return false;
			}
			WaitForSeconds wait = routine.body.Current as WaitForSeconds;
			routine.resume_time = Time.time + (wait == null ? 0 : wait.seconds);
			routine.frame = frame;
			return true;
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame {
	}

	public static class Time {
		public static float deltaTime;
		internal static float time;
	}

	public static class Screen {
		public static int width;
		public static int height;
	}

	/// <summary>The host sets the mouse for each frame; points count from the bottom left.</summary>
	public static class Input {
		public static Vector3 mousePosition;
		public static bool mouse_button = false;
		private static bool was_down = false;

		public static bool GetMouseButtonDown(int button) {
			return mouse_button && !was_down;
		}

		public static bool GetMouseButton(int button) {
			return mouse_button;
		}

		public static bool GetMouseButtonUp(int button) {
			return !mouse_button && was_down;
		}

		internal static void EndFrame() {
			was_down = mouse_button;
		}
	}

	/// <summary>Log goes to standard output, warnings and errors to standard error.</summary>
	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogWarning(object message) {
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogError(object message) {
			Console.Error.WriteLine("Error: " + message);
		}
	}
}
