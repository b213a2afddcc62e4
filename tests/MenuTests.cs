/*
 * Drives the Menu and Game levels through World with clicks, touches, key holds and sent messages,
 * then checks the printed sound and level lines. Every test begins with World.Load, which resets
 * the platform, volume and quit flag. The nested TapCounter acts as a registered receiver that
 * removes itself while taps are being delivered.
 */
using UnityEngine;
using Xunit;

public class MenuTests {
	[Fact]
	public void ClickOnPlayPlaysClickAndLoadsGameAfterTimeToChange () {
		World.Load ("Menu");
		// The click sounds at once, but 50 waits bring no level change; the next 20 bring Game and
		// then its music, so the change falls between 50 and 70.
		var printed = World.Run ("click 200 300", "wait 50");
		Assert.Contains ("sound: click", printed);
		Assert.DoesNotContain ("level: Game", printed);
		Assert.Contains ("level: Game\nsound: sound_background_mixdown2", World.Run ("wait 20"));
	}

	[Fact]
	public void TouchOnPlayLoadsGameOffWindows () {
		World.Load ("Menu");
		// On Android a mouse click plays nothing, while a touch at the same spot loads Game.
		Assert.DoesNotContain ("sound: click", World.Run ("platform Android", "click 200 300"));
		Assert.Contains ("level: Game", World.Run ("touch 200 300", "wait 70"));
	}

	/// <summary>
	/// Holds one touch for a single wait step and then clears it, so each call feeds exactly one
	/// phase of that finger.
	/// </summary>
	static string Touch (int finger, float x, TouchPhase phase) {
		Input.touches.Add (new Touch { fingerId = finger, position = new Vector2 (x, 300), phase = phase });
		var printed = World.Run ("wait 1");
		Input.touches.Clear ();
		return printed;
	}

	[Fact]
	public void TouchesAreMatchedByFingerIdAndDragsAreNoTaps () {
		World.Load ("Menu");
		Application.platform = RuntimePlatform.Android;
		Touch (0, 200, TouchPhase.Began);
		Touch (1, 600, TouchPhase.Began);
		// Finger 1 began at x 600, so ending at 200 is a drag and prints nothing, while finger 0
		// ends where it began and taps.
		Assert.Equal ("", Touch (1, 200, TouchPhase.Ended));
		Assert.Contains ("sound: click", Touch (0, 200, TouchPhase.Ended));
		// With zero tolerance, the touch command no longer counts as a tap.
		World.Get<TapInput> ("MainCamera").distanceToleranceSquared = 0;
		Assert.Equal ("", World.Run ("touch 200 300"));
	}

	[Fact]
	public void RegistrationsIgnoreDuplicatesAndEndWithRemoveOrALevelLoad () {
		World.Load ("Menu");
		var camera = GameObject.Find ("MainCamera");
		TapInput.instance.AddObject (camera);
		// A single click after adding the camera shows that a duplicate registration is not
		// delivered twice.
		Assert.Equal (1, World.Count (World.Run ("click 200 300"), "sound: click"));
		TapInput.instance.RemoveObject (camera);
		Assert.Equal ("", World.Run ("click 200 300"));
		TapInput.instance.AddObject (camera);
		// OnLevelWasLoaded drops the registrations just as a level load does.
		Assert.Equal ("", World.Run ("send MainCamera OnLevelWasLoaded 0", "click 200 300"));
	}

	// Leaves the registrations on its first tap, or on a second one, so that a repeat ends.
	class TapCounter : MonoBehaviour {
		public bool leaveAtOnce;
		public int taps;
		void OnTap (TapInfo tap) {
			taps++;
			if (leaveAtOnce || taps > 1) {
				TapInput.instance.RemoveObject (gameObject);
			}
		}
	}

	[Fact]
	public void AnObjectLeavingOnItsTapLeavesTheNextOneTapOnce () {
		World.Load ("Menu");
		var leaver = new GameObject ().AddComponent<TapCounter> ();
		leaver.leaveAtOnce = true;
		var next = new GameObject ().AddComponent<TapCounter> ();
		TapInput.instance.AddObject (leaver.gameObject);
		TapInput.instance.AddObject (next.gameObject);
		// The leaver removes itself while this click is delivered, yet next must still get it, and
		// only once.
		World.Run ("click 400 500");
		Assert.Equal (1, next.taps);
	}

	[Fact]
	public void ClearTapForgetsAPressedButton () {
		World.Load ("Menu");
		Input.mousePosition = new Vector3 (200, 300, 0);
		Input.mouseHeld = true;
		World.Run ("wait 1");
		// The button was pressed during the earlier wait, but after ClearTap the release yields no
		// tap.
		TapInput.instance.ClearTap ();
		Input.mouseHeld = false;
		Assert.Equal ("", World.Run ("wait 1"));
	}

	[Fact]
	public void RayCasterReportsMissesStopsOnHitAndSkipsDisabledCameras () {
		World.Load ("Menu");
		var caster = World.Get<MenuButtonRayCaster> ("MainCamera");
		var cam = caster.camerasFirstToLast[0];
		cam.messagedOnMiss = new[] { GameObject.Find ("Quit") };
		// A click on empty space sends OnMiss to the listed objects; Quit has no handler for it,
		// so the error shows the miss was reported.
		Assert.Contains ("Error: SendMessage OnMiss has no receiver!", World.Run ("click 400 550"));
		caster.camerasFirstToLast = new[] { cam, cam };
		// With the same camera listed twice, breakOnHit stops the cast at the first hit and gives
		// one click; with it off there are two.
		Assert.Equal (1, World.Count (World.Run ("click 200 300"), "sound: click"));
		cam.breakOnHit = false;
		Assert.Equal (2, World.Count (World.Run ("click 200 300"), "sound: click"));
		cam.camera.enabled = false;
		// A disabled camera is skipped, so not even the miss error prints.
		Assert.Equal ("", World.Run ("click 400 550"));
	}

	[Fact]
	public void OnActivateClicksMessagesAndChangesSceneThoughPressIsOff () {
		World.Load ("Game");
		var back = World.Get<SceneChangeButton> ("Back");
		back.onPressMessagee = GameObject.Find ("SoundHandler");
		back.message = "ToggleMute";
		Assert.Contains ("sound: click", World.Run ("send Back OnActivate"));
		Assert.Equal (0, AudioListener.volume);
		Assert.Contains ("level: Menu", World.Run ("wait 70"));
	}

	[Fact]
	public void PressWithActivateOffOnlyClicksAndEscapeChangesAtOnce () {
		World.Load ("Game");
		var printed = World.Run ("send Back OnPress", "wait 70");
		Assert.Contains ("sound: click", printed);
		Assert.DoesNotContain ("level", printed);
		World.Get<SceneChangeButton> ("Back").activateOnBackButton = false;
		// With activateOnBackButton off, a held Escape prints nothing, and once it is back on the
		// level changes at once with nothing printed ahead.
		Assert.Equal ("", World.Run ("hold Escape 1", "wait 70"));
		World.Get<SceneChangeButton> ("Back").activateOnBackButton = true;
		Assert.StartsWith ("level: Menu", World.Run ("hold Escape 1"));
	}

	[Fact]
	public void QuitButtonQuitsAndPlaysClickNo () {
		World.Load ("Menu");
		Assert.Contains ("sound: clickNo", World.Run ("click 600 300"));
		Assert.True (Application.quitRequested);
	}
}
