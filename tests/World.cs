// Loads the host's own levels afresh and runs its commands, collecting what the game printed.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

static class World {
	public static void Load (string level) {
		Console.SetOut (new StringWriter ());
		Application.platform = RuntimePlatform.WindowsPlayer;
		Application.quitRequested = false;
		AudioListener.volume = 1;
		Input.axes.Clear ();
		Host.Start ();
		Application.LoadLevel (level);
		Host.Run ("wait 2");
	}

	public static string Run (params string[] commands) {
		var output = new StringWriter ();
		Console.SetOut (output);
		foreach (var command in commands) {
			Host.Run (command);
		}
		return output.ToString ();
	}

	public static T Get<T> (string name) where T : Component {
		return GameObject.Find (name).transform.GetComponent<T> ();
	}
}
