// Loads the host's own levels afresh and runs its commands, collecting what the game printed.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

static class World {
	static StringWriter output = new StringWriter ();

	public static void Load (string level) {
		Console.SetOut (output);
		Application.platform = RuntimePlatform.WindowsPlayer;
		Application.quitRequested = false;
		AudioListener.volume = 1;
		Input.axes.Clear ();
		Host.Start ();
		Application.LoadLevel (level);
		Run ("wait 2");
	}

	// Runs the commands and returns all that was printed since the last call.
	public static string Run (params string[] commands) {
		foreach (var command in commands) {
			Host.Run (command);
		}
		var printed = output.ToString ();
		Console.SetOut (output = new StringWriter ());
		return printed;
	}

	public static int Count (string printed, string line) {
		return printed.Split (line).Length - 1;
	}

	public static T Get<T> (string name) where T : Component {
		return GameObject.Find (name).transform.GetComponent<T> ();
	}

	public static void Near (Vector3 expected, Vector3 actual) {
		Assert.True ((expected - actual).magnitude < 0.01f, expected + " != " + actual);
	}
}
