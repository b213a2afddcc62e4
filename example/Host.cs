// The host program: what the Unity engine would do with the game's scenes. It builds the Menu
// (level 0) and Game (level 1) levels in code, loads the Menu, then runs frames from commands
// read one a line on standard input, until the input ends or the game quits.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Host {
	/// <summary>
	/// One clip per name, shared by both levels: Clip picks one by name with First, so a name not
	/// in this list throws, and Sound hands the whole array to each SoundHandler.
	/// </summary>
	static AudioClip[] clips = "click clickNo win die slideSlow slideMedium slideFast sound_background_mixdown2 battle1 battle2"
		.Split (' ').Select (n => new AudioClip { name = n }).ToArray ();

	/// <summary>
	/// Runs before Main, so the levels exist when Start loads one; AddLevel numbers them in order,
	/// Menu 0 and Game 1.
	/// </summary>
	static Host () {
		Application.AddLevel ("Menu", Menu);
		Application.AddLevel ("Game", Game);
	}

	public static void Main () {
		Start ();
		string line;
		// Quit is checked before each read, so once a command's frames set it, no further line is
		// read.
		while (!Application.quitRequested && (line = Console.ReadLine ()) != null) {
			Run (line);
		}
	}

	public static void Start () {
		// LoadLevel only marks the level as pending, and RunFrame builds it at the end of the
		// frame, so this one frame is what builds the Menu and prints its name.
		Application.LoadLevel (0);
		Frames (1);
	}

	public static void Run (string line) {
		// Words are split on spaces, with runs of spaces ignored; a blank line does nothing.
		var w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) {
			return;
		}
		try {
			switch (w[0]) {
			case "hold":
				// The last word is the frame count and the words between are names: "hold W
				// UpArrow 10" holds W and UpArrow for 10 frames, while "hold 10" holds nothing and
				// just waits.
				int frames = int.Parse (w[^1]);
				var keys = w[1..^1];
				// A name must be a KeyCode member or Jump1 to Jump4; the first name that is
				// neither is reported, and no frame runs.
				var unknown = keys.FirstOrDefault (k => !Enum.IsDefined (typeof (KeyCode), k) && !Regex.IsMatch (k, "^Jump[1-4]$"));
				if (unknown != null) {
					Console.WriteLine ("unknown name: " + unknown);
					break;
				}
				// The keys are held through all the frames and released after them, so GetKeyDown
				// is true on the first frame only, and a later hold of the same key starts a fresh
				// press.
				Input.held.UnionWith (keys);
				Frames (frames);
				Input.held.ExceptWith (keys);
				break;
			case "axis":
				if (!Regex.IsMatch (w[1], "^Joy[1-4][XY]$")) {
					Console.WriteLine ("unknown name: " + w[1]);
					break;
				}
				// An axis keeps its value for all later frames until another axis command sets it;
				// "axis Joy2X 0" releases it.
				Input.axes[w[1]] = Number (w[2]);
				break;
			case "click":
				// The mouse goes down for one frame and up the next, so GetMouseButtonDown fires
				// on the first frame and GetMouseButtonUp on the second, both at this position.
				Input.mousePosition = new Vector3 (Number (w[1]), Number (w[2]), 0);
				foreach (bool down in new[] { true, false }) {
					Input.mouseHeld = down;
					Frames (1);
				}
				break;
			case "touch":
				var position = new Vector2 (Number (w[1]), Number (w[2]));
				foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Ended }) {
					// The list is cleared after each frame, so the first frame sees one touch in
					// phase Began and the second sees one in phase Ended.
					Input.touches.Add (new Touch { position = position, phase = phase });
					Frames (1);
					Input.touches.Clear ();
				}
				break;
			case "platform":
				if (!Enum.IsDefined (typeof (RuntimePlatform), w[1])) {
					Console.WriteLine ("unknown name: " + w[1]);
					break;
				}
				// The platform stays set for all later frames.
				Application.platform = Enum.Parse<RuntimePlatform> (w[1]);
				break;
			case "send":
				Send (w);
				break;
			case "wait":
				Frames (int.Parse (w[1]));
				break;
			case "show":
				Show (w[1]);
				break;
			default:
				Console.WriteLine ("unknown command: " + w[0]);
				break;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException) {
			Console.WriteLine ("bad command: " + line);
		}
	}

	/// <summary>
	/// Invariant culture, so "0.5" reads as one half whatever the machine's locale.
	/// </summary>
	static float Number (string s) { return float.Parse (s, CultureInfo.InvariantCulture); }

	static void Frames (int count) {
		// Stops once a frame requests quit and prints "quit" after that frame; since the loop
		// tests the flag first, later calls run no frame and print nothing.
		for (int i = 0; i < count && !Application.quitRequested; i++) {
			Application.RunFrame ();
			if (Application.quitRequested) {
				Console.WriteLine ("quit");
			}
		}
	}

	// The argument is a number, or else the name of an object, or else a string.
	static void Send (string[] w) {
		var target = GameObject.Find (w[1]);
		if (target == null) {
			Console.WriteLine ("unknown name: " + w[1]);
			return;
		}
		// With only three words no argument is passed. A number is tried first, so "send X M 3"
		// passes the float 3 even if an object is named 3, while "send Shark OnManualStay Player1"
		// passes the Player1 object.
		object arg = null;
		if (w.Length > 3 && float.TryParse (w[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) {
			arg = f;
		} else if (w.Length > 3) {
			arg = GameObject.Find (w[3]) ?? (object)w[3];
		}
		// RequireReceiver makes the stub log an error when no component on the target has a method
		// of that name.
		target.SendMessage (w[2], arg, SendMessageOptions.RequireReceiver);
	}

	static void Show (string name) {
		var g = GameObject.Find (name);
		if (g == null) {
			Console.WriteLine ("unknown name: " + name);
			return;
		}
		var t = g.transform;
		var text = t.GetComponent<TextMesh> ();
		var player = t.GetComponent<Player> ();
		// Newlines in the text are written as \n, so each object prints on one line; text and dead
		// appear only for objects that have a TextMesh or a Player.
		Console.WriteLine (name + ": position " + t.position + " eulerAngles " + t.eulerAngles + " localScale " + t.localScale
			+ " active " + g.activeInHierarchy + (text ? " text \"" + text.text.Replace ("\n", "\\n") + "\"" : "")
			+ (player ? " dead " + player.dead : ""));
	}

	/// <summary>
	/// The parent is set before the position, so the position given is the world position whatever
	/// the parent.
	/// </summary>
	static GameObject Make (string name, Vector3 position, Transform parent = null) {
		var g = new GameObject ();
		g.name = name;
		g.transform.parent = parent;
		g.transform.position = position;
		return g;
	}

	/// <summary>
	/// A box collider that fills the object's scale about its position; a trigger box reports
	/// overlaps instead of colliding.
	/// </summary>
	static GameObject Box (string name, Vector3 position, Vector3 scale, Transform parent = null, bool trigger = false) {
		var g = Make (name, position, parent);
		g.transform.localScale = scale;
		g.AddComponent<Collider> ().isTrigger = trigger;
		return g;
	}

	static AudioClip Clip (string name) { return clips.First (c => c.name == name); }

	static AudioSource Source (GameObject g, string clip) {
		var source = g.AddComponent<AudioSource> ();
		source.clip = Clip (clip);
		return source;
	}

	/// <summary>
	/// Each level builds its own handler, since loading a level removes every root object; the
	/// handler's own source gets the background clip.
	/// </summary>
	static void Sound () {
		var g = Make ("SoundHandler", Vector3.zero);
		Source (g, "sound_background_mixdown2");
		var sound = g.AddComponent<SoundHandler> ();
		sound.audios = clips;
		sound.battleMusicNames = new[] { "battle1", "battle2" };
	}

	// The camera at the origin looks along +Z at Play (screen 200 300) and Quit (600 300).
	static void Menu () {
		Console.WriteLine ("level: Menu");
		var cam = Make ("MainCamera", Vector3.zero);
		cam.tag = "MainCamera";
		var camera = cam.AddComponent<Camera> ();
		cam.AddComponent<TapInput> ();
		// breakOnHit is set, and mask -1 tests every layer. Worked case: screen (200, 300) gives a
		// ray along (-0.385, 0, 1), which reaches Play's near face at z 9.5 with x -3.66, inside
		// its span of -6 to -2.
		cam.AddComponent<MenuButtonRayCaster> ().camerasFirstToLast = new[] {
			new MenuButtonRayCaster.RayCastCamera { camera = camera, breakOnHit = true, mask = -1, messagedOnMiss = new GameObject[0] },
		};
		Sound ();
		Box ("Play", new Vector3 (-4, 0, 10), new Vector3 (4, 2, 1)).AddComponent<SceneChangeButton> ().nextScene = "Game";
		Box ("Quit", new Vector3 (4, 0, 10), new Vector3 (4, 2, 1)).AddComponent<QuitButton> ();
	}

	// Players stand in a row along X on the ground; the Shark lies ahead (+Z), the Wall behind
	// (-Z) and the DrawZone to the left (-X) of them.
	static void Game () {
		Console.WriteLine ("level: Game");
		Sound ();
		var rig = Make ("CameraRig", new Vector3 (-3, 15.5f, 0));
		var cam = Make ("MainCamera", rig.transform.position, rig.transform);
		cam.tag = "MainCamera";
		cam.transform.eulerAngles = new Vector3 (60, 0, 0);
		cam.AddComponent<Camera> ();
		var cameraScript = cam.AddComponent<CameraScript> ();
		Box ("Ground", new Vector3 (0, -0.5f, 0), new Vector3 (100, 1, 100));
		var players = new Player[4];
		for (int i = 0; i < 4; i++) {
			// Players stand at x -3, -1, 1 and 3, half a unit up, so their unit boxes rest on the
			// Ground's top face at y 0.
			var g = Make ("Player" + i, new Vector3 (-3 + 2 * i, 0.5f, 0));
			g.tag = "Player";
			g.AddComponent<Rigidbody> ();
			Source (g, "die");
			var p = players[i] = g.AddComponent<Player> ();
			p.controllerNumber = i;
			p.slideSlowSound = Source (Make ("SlideSlow", g.transform.position, g.transform), "slideSlow");
			p.slideMediumSound = Source (Make ("SlideMedium", g.transform.position, g.transform), "slideMedium");
			p.slideFastSound = Source (Make ("SlideFast", g.transform.position, g.transform), "slideFast");
			// Collider and Man are children of the player, and the physics stub finds the player's
			// Rigidbody by walking up the parents, so a player's own boxes never collide with each
			// other.
			Box ("Collider", g.transform.position, new Vector3 (1, 1, 1), g.transform);
			var man = Box ("Man", g.transform.position + new Vector3 (0, 1, 0), new Vector3 (1, 1, 1), g.transform);
			var onBreak = man.AddComponent<MessageOnJointBreak> ();
			onBreak.joint = man.AddComponent<FixedJoint> ();
			// With mass 1 and a 0.02 s step, the stub's force estimate exceeds 300 when the Man
			// box meets a box without a body at a relative speed above 6.
			onBreak.joint.breakForce = 300;
			onBreak.goToMessage = g;
		}
		cameraScript.target = players[0].gameObject;
		var winScreen = Make ("WinScreen", new Vector3 (0, 5, 0));
		var winText = Make ("WinText", winScreen.transform.position, winScreen.transform).AddComponent<TextMesh> ();
		// The WinScreen starts inactive, so WinText is inactive in the hierarchy until something
		// activates WinScreen.
		winScreen.SetActive (false);
		var victory = Make ("VictoryManager", Vector3.zero);
		var manager = victory.AddComponent<VictoryManager> ();
		manager.Team1 = new[] { players[0], players[1] };
		manager.Team2 = new[] { players[2], players[3] };
		manager.text = winText;
		victory.AddComponent<AllLose> ();
		// The Shark trigger spans x -10 to 10 and z 14 to 16, ahead of every player.
		var detector = Box ("Shark", new Vector3 (0, 0, 15), new Vector3 (20, 1, 2), trigger: true).AddComponent<TagCollisionDetector> ();
		detector.tagsToHitEnter = new[] { "Player" };
		detector.tagsToHitStay = new string[0];
		// The DrawZone trigger spans x -16 to -14.
		var drawZone = Box ("DrawZone", new Vector3 (-15, 0.5f, 0), new Vector3 (2, 1, 20), trigger: true);
		drawZone.AddComponent<WinSoundPlay> ().manager = manager;
		// The Wall is solid, not a trigger, so a Man box that hits it can break its joint; the
		// Wall spans z -15.5 to -14.5.
		Box ("Wall", new Vector3 (0, 1, -15), new Vector3 (20, 4, 1));
		// The Rope gets Player0 and Player1 as its ends, and the Leash gets Player2 and Player3 as
		// its targets.
		var rope = Make ("Rope", new Vector3 (-2, 0.5f, 0)).AddComponent<LineBetween> ();
		rope.A = players[0].transform;
		rope.B = players[1].transform;
		var leash = Make ("Leash", new Vector3 (2, 0.5f, 0));
		leash.AddComponent<Rigidbody> ();
		var keep = leash.AddComponent<KeepPositionYSameAs> ();
		keep.target = players[2].transform;
		keep.target2 = players[3].transform;
		var back = Make ("Back", Vector3.zero).AddComponent<SceneChangeButton> ();
		back.nextScene = "Menu";
		back.activateOnPress = false;
	}
}
