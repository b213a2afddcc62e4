/*
 * xUnit facts for the Game level: each test loads it afresh through World, drives it with the
 * host's command lines, and checks positions, components and the printed output that World.Run
 * returns. Frames run at 60 a second, so a count such as 30 frames means half a second. The
 * objects found by name are those the host's Game builder makes.
 */
using UnityEngine;
using Xunit;

public class GameTests {
	static Transform Find (string name) { return GameObject.Find (name).transform; }

	[Fact]
	public void EachControllerPushesItsPlayerAheadWithItsKeysOrStick () {
		World.Load ("Game");
		// One stick and three key sets act at once, one per controller; every player must move
		// ahead in z while its x stays at -3 + 2i.
		World.Run ("axis Joy2X 1", "hold W UpArrow Keypad8 10");
		for (int i = 0; i < 4; i++) {
			Assert.True (Find ("Player" + i).position.z > 0.1f, "Player" + i);
			Assert.Equal (-3 + 2 * i, Find ("Player" + i).position.x, 3);
		}
		World.Run ("axis Joy2X 0", "hold I 10");
		Assert.True (World.Get<Rigidbody> ("Player1").velocity.z > 20);
	}

	[Fact]
	public void SticksPushPastTheDeadZoneAndDeadPlayersStayPut () {
		World.Load ("Game");
		// Player0 is dead before D is held, Joy2Y at 0.1 is too small to count, and Joy3Y at 1 is
		// full, so only Player2 leaves its starting x.
		World.Run ("send Player0 Die", "axis Joy1Y 1", "hold D 10", "axis Joy2Y 0.1", "axis Joy3Y 1", "wait 10");
		Assert.Equal (-3, Find ("Player0").position.x, 3);
		Assert.Equal (-1, Find ("Player1").position.x, 3);
		Assert.True (Find ("Player2").position.x > 1.1f);
	}

	[Fact]
	public void JumpButtonJumpsFromTheGround () {
		World.Load ("Game");
		Assert.Contains ("Jumped", World.Run ("hold Jump1 10"));
		Assert.True (Find ("Player0").position.y > 0.6f);
	}

	[Fact]
	public void HeldKeysJumpOnceAndOnlyFromTheGroundAfterTheInterval () {
		World.Load ("Game");
		for (int i = 0; i < 4; i++) {
			// With no jump force the players stay on the ground, so only the interval and the
			// ground check limit how often Jumped is printed.
			World.Get<Player> ("Player" + i).jumpForce = 0;
		}
		// Held for 90 frames, each of the four players jumps once.
		Assert.Equal (4, World.Count (World.Run ("hold E O RightControl Keypad9 90"), "Jumped"));
		// Two 2-frame presses of E, 2 frames apart, give only one jump between them.
		Assert.Equal (1, World.Count (World.Run ("wait 2", "hold E 2", "wait 2", "hold E 2"), "Jumped"));
		// Lifted to y 2, Player1 is off the ground and may not jump.
		Find ("Player1").position = new Vector3 (-1, 2, 0);
		Assert.DoesNotContain ("Jumped", World.Run ("hold O 2"));
	}

	[Fact]
	public void SlideLoopFollowsTheSpeedBand () {
		World.Load ("Game");
		var printed = World.Run ("hold W 30");
		// (?s) lets .* cross line ends, so the three sounds must be printed in this order as
		// Player0 speeds up.
		Assert.Matches ("(?s)slideSlow.*slideMedium.*slideFast", printed);
		var player = World.Get<Player> ("Player0");
		Assert.True (player.slideFastSound.isPlaying && !player.slideMediumSound.isPlaying && !player.slideSlowSound.isPlaying);
	}

	[Fact]
	public void F1ReloadsTheGame () {
		World.Load ("Game");
		Assert.Contains ("level: Game", World.Run ("hold F1 2"));
	}

	[Fact]
	public void OnHitKillsThePlayerAndFreesItsMan () {
		World.Load ("Game");
		Assert.Contains ("sound: die", World.Run ("send Player1 OnHit"));
		Assert.True (World.Get<Player> ("Player1").dead);
		Assert.Null (Find ("Player1").FindChild ("Man").GetComponent<FixedJoint> ());
	}

	[Fact]
	public void HittingTheWallBreaksTheJointAndKillsThePlayer () {
		World.Load ("Game");
		// Holding S drives Player0 back to the Wall at z -15.
		Assert.Contains ("JointBroke", World.Run ("hold S 30", "wait 10"));
		Assert.True (World.Get<Player> ("Player0").dead);
	}

	[Fact]
	public void TheSharkKillsAPlayerThatEntersIt () {
		World.Load ("Game");
		// Holding W drives Player0 ahead into the Shark trigger at z 14 to 16.
		World.Run ("hold W 30", "wait 10");
		Assert.True (World.Get<Player> ("Player0").dead);
	}

	[Fact]
	public void DetectorReadsTheTagFromTheParentAndKeepsEnterAndStayApart () {
		World.Load ("Game");
		var detector = World.Get<TagCollisionDetector> ("Shark");
		// The Leash, tagged Player and given a collider, sits inside the Shark. With no stay tags
		// nothing wins; once Player is added to them, the same message kills Player1 and shows the
		// win text.
		detector.toBeMessaged = GameObject.Find ("VictoryManager");
		var leash = GameObject.Find ("Leash");
		leash.tag = "Player";
		leash.AddComponent<Collider> ();
		leash.transform.position = new Vector3 (0, 0, 15);
		World.Run ("send Shark OnManualStay Player1", "wait 5");
		Assert.False (GameObject.Find ("WinText").activeInHierarchy);
		detector.tagsToHitStay = new[] { "Player" };
		World.Run ("send Shark OnManualStay Player1");
		Assert.True (World.Get<Player> ("Player1").dead);
		Assert.True (GameObject.Find ("WinText").activeInHierarchy);
	}

	[Fact]
	public void DonutsWinWhenTeam1IsOutThenTheMenuLoads () {
		World.Load ("Game");
		// 125 frames is just over two seconds, and 185 more bring up the Menu.
		World.Run ("send Player0 Die", "send Player1 Die", "wait 125");
		Assert.Equal ("Donuts\n Won!", World.Get<TextMesh> ("WinText").text);
		Assert.True (GameObject.Find ("WinText").activeInHierarchy);
		Assert.Contains ("level: Menu", World.Run ("wait 185"));
	}

	[Fact]
	public void LifeGuardsWinWhenTeam2IsOutAndOnHitIsADraw () {
		World.Load ("Game");
		World.Run ("send Player2 Die", "send Player3 Die", "wait 125");
		Assert.Equal ("LifeGuards\n Won!", World.Get<TextMesh> ("WinText").text);
		World.Run ("send VictoryManager OnHit");
		Assert.Equal ("No-One\n Won!", World.Get<TextMesh> ("WinText").text);
	}

	[Fact]
	public void TheDrawZonePlaysWinAndMakesADraw () {
		World.Load ("Game");
		Assert.Contains ("sound: win", World.Run ("hold A 30", "wait 10"));
		// Holding A drives Player0 left into the DrawZone at x -16 to -14.
		Assert.Equal ("No-one\n Won!", World.Get<TextMesh> ("WinText").text);
	}

	[Fact]
	public void CameraFollowsItsTargetThenCirclesOverItLookingAtIt () {
		World.Load ("Game");
		var camera = World.Get<CameraScript> ("MainCamera");
		camera.setTarget (GameObject.Find ("Player3"));
		World.Run ("wait 30");
		// After half a second the rig stands over Player3 at x 3, keeping its height of 15.5 and
		// its z of 0.
		World.Near (new Vector3 (3, 15.5f, 0), Find ("CameraRig").position);
		camera.setState (CameraState.raceFinished);
		Assert.Equal (CameraState.raceFinished, camera.GetState ());
		World.Run ("wait 30");
		World.Near (new Vector3 (3, 15, 0), camera.transform.position);
		// It looks down at the target, then turns a little about its own up axis.
		var forward = camera.transform.forward;
		Assert.True (forward.y < -0.99f && forward.x > 0.01f);
	}

	[Fact]
	public void CameraIdlesWithoutATarget () {
		World.Load ("Game");
		World.Get<CameraScript> ("MainCamera").target = null;
		Find ("Player0").position = new Vector3 (5, 0.5f, 5);
		World.Run ("wait 10");
		// With no target the rig stays at its start, even though Player0 moved.
		World.Near (new Vector3 (-3, 15.5f, 0), Find ("CameraRig").position);
	}

	[Fact]
	public void RopeLiesMidwayBetweenItsEndsLookingAtB () {
		World.Load ("Game");
		// With Player0 at (-3, 0.5, 0), the ends are 4 apart along z, giving a midpoint of (-3,
		// 0.5, -2), a length of 4, and B lying along -z.
		Find ("Player1").position = new Vector3 (-3, 0.5f, -4);
		World.Run ("wait 1");
		var rope = Find ("Rope");
		World.Near (new Vector3 (-3, 0.5f, -2), rope.position);
		Assert.Equal (4, rope.localScale.z, 3);
		World.Near (new Vector3 (0, 0, -1), rope.forward);
	}

	[Fact]
	public void LeashStretchesToTheGapPlusFourTenths () {
		World.Load ("Game");
		// Player2 stays at (1, 0.5, 0), so the gap to Player3 is 5 and the leash length is 5 + 0.4
		// = 5.4.
		Find ("Player3").position = new Vector3 (1, 0.5f, 5);
		World.Run ("wait 2");
		Assert.Equal (5.4f, Find ("Leash").localScale.z, 3);
	}
}
