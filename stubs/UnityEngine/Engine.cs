// A stand-in for the Unity engine's player loop, levels, time, input and log: it runs the frames
// that a host asks for, with only what the game's scripts and the example host use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public enum RuntimePlatform {
		WindowsPlayer,
		WindowsEditor,
		Android,
	}

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static bool quitRequested;
		static List<string> levelNames = new List<string> ();
		static List<Action> levelBuilders = new List<Action> ();
		static int pendingLevel = -1;
		static int frames, fixedSteps;
		static List<(MonoBehaviour owner, float due, string method, IEnumerator routine)> scheduled = new List<(MonoBehaviour, float, string, IEnumerator)> ();

		// Levels are numbered in the order the host adds them.
		public static void AddLevel (string name, Action build) {
			levelNames.Add (name);
			levelBuilders.Add (build);
		}

		public static void LoadLevel (string name) { LoadLevel (levelNames.IndexOf (name), name); }
		public static void LoadLevel (int index) { LoadLevel (index, index.ToString ()); }

		static void LoadLevel (int index, string name) {
			if (index < 0 || index >= levelNames.Count) {
				Debug.LogError ("Level " + name + " couldn't be loaded");
				return;
			}
			pendingLevel = index;
		}

		/// <summary>
		/// Here quitting only sets quitRequested, which the host checks before running more frames;
		/// Unity's Quit closes the player.
		/// </summary>
		public static void Quit () { quitRequested = true; }

		internal static void Schedule (MonoBehaviour owner, float delay, string method, IEnumerator routine) {
			scheduled.Add ((owner, Time.time + delay, method, routine));
		}

		internal static void Resume (MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext ()) {
				var wait = routine.Current as WaitForSeconds;
				Schedule (owner, wait != null ? wait.seconds : 0.001f, null, routine);
			}
		}

		static MonoBehaviour[] Live () {
			return GameObject.all.SelectMany (g => g.components.OfType<MonoBehaviour> ()).Where (b => b.live).ToArray ();
		}

		static void CallAll (string message, object value = null) {
			foreach (var b in Live ()) {
				if (b.live) {
					b.Call (message, value);
				}
			}
		}

		public static void RunFrame () {
			foreach (var b in Live ()) {
				if (b.live && !b.started) {
					b.started = true;
					b.Call ("Start");
				}
			}
			for (; fixedSteps * 0.02f <= Time.time + 1e-4f; fixedSteps++) {
				Time.deltaTime = 0.02f;
				CallAll ("FixedUpdate");
				Physics.Step ();
			}
			Time.deltaTime = 1 / 60f;
			CallAll ("Update");
			foreach (var s in scheduled.ToArray ()) {
				if (s.due > Time.time + 1e-4f) {
					continue;
				}
				scheduled.Remove (s);
				if (!s.owner) {
					continue;
				}
				if (s.routine == null) {
					s.owner.Call (s.method);
				} else {
					Resume (s.owner, s.routine);
				}
			}
			CallAll ("LateUpdate");
			if (pendingLevel >= 0) {
				int level = pendingLevel;
				pendingLevel = -1;
				foreach (var g in GameObject.all.Where (g => g.transform.parent == null).ToArray ()) {
					g.Remove ();
				}
				levelBuilders[level] ();
				CallAll ("OnLevelWasLoaded", level);
			}
			Input.EndFrame ();
			// Time advances by exactly 1/60 s per frame, so 60 frames make one second, whereas
			// Unity's Time.time follows the real clock.
			Time.time = ++frames / 60f;
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; } = 1 / 60f;
		public static float time { get; internal set; }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
		public static void LogError (object message) { Console.WriteLine ("Error: " + message); }
	}

	public enum KeyCode {
		A, D, E, I, J, K, L, O, S, W, F1, Escape, RightControl,
		LeftArrow, RightArrow, UpArrow, DownArrow, Keypad2, Keypad4, Keypad6, Keypad8, Keypad9,
	}

	public enum TouchPhase {
		Began,
		Ended,
	}

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	// The host sets what is held; a key's or the mouse button's Down and Up last one frame.
	public static class Input {
		public static HashSet<string> held = new HashSet<string> ();
		public static Dictionary<string, float> axes = new Dictionary<string, float> ();
		public static List<Touch> touches = new List<Touch> ();
		public static Vector3 mousePosition;
		public static bool mouseHeld;
		static HashSet<string> heldBefore = new HashSet<string> ();
		static bool mouseHeldBefore;

		internal static void EndFrame () {
			heldBefore = new HashSet<string> (held);
			mouseHeldBefore = mouseHeld;
		}

		public static bool GetKey (KeyCode key) { return held.Contains (key.ToString ()); }
		public static bool GetKeyDown (KeyCode key) { return GetKey (key) && !heldBefore.Contains (key.ToString ()); }
		/// <summary>
		/// Button and axis names are read straight from what the host set, and an unset axis gives
		/// 0; Unity throws for a name missing from its Input Manager.
		/// </summary>
		public static bool GetButton (string name) { return held.Contains (name); }
		public static float GetAxis (string name) { return axes.TryGetValue (name, out var v) ? v : 0; }
		public static bool GetMouseButtonDown (int button) { return button == 0 && mouseHeld && !mouseHeldBefore; }
		public static bool GetMouseButtonUp (int button) { return button == 0 && !mouseHeld && mouseHeldBefore; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch (int index) { return touches[index]; }
	}
}
