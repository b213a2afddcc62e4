/*
 * Exercises SoundHandler on a freshly loaded Menu: named clips and music, failures on unknown
 * names, reuse of audio sources, seeded battle tracks, timed repeats and muting. Each check reads
 * what the player printed or the returned sources.
 */
using UnityEngine;
using Xunit;

public class SoundTests {
	[Fact]
	public void PlayGetAudioClipAndPlayMusicUseTheNamedClip () {
		World.Load ("Menu");
		var sound = SoundHandler.instance;
		// The third argument makes the returned source loop.
		Assert.True (sound.Play ("win", Vector3.zero, true).loop);
		Assert.Equal ("win", sound.GetAudioClip ("win").clip.name);
		sound.PlayMusic ("battle2");
		Assert.Equal ("battle2", sound.audio.clip.name);
		Assert.StartsWith ("sound: win\nsound: battle2\n", World.Run ());
	}

	[Fact]
	public void UnknownClipsFailAndStoppedSourcesAreReused () {
		World.Load ("Menu");
		var sound = SoundHandler.instance;
		Assert.Null (sound.Play ("nope", Vector3.zero));
		Assert.Null (sound.GetAudioClip ("nope"));
		Assert.Contains ("Error: AudioClip nope was not found", World.Run ());
		var first = sound.Play ("click", Vector3.zero);
		// The first source is still playing, so a second Play takes another one; once stopped, the
		// first is handed out again.
		Assert.NotSame (first, sound.Play ("win", Vector3.zero));
		first.Stop ();
		Assert.Same (first, sound.Play ("die", Vector3.zero));
	}

	[Fact]
	public void TheSameSeedPicksTheSameBattleTrack () {
		World.Load ("Menu");
		var sound = SoundHandler.instance;
		sound.PlayRandomBattleMusic (7);
		var track = sound.audio.clip;
		Assert.StartsWith ("battle", track.name);
		sound.PlayMusic ("sound_background_mixdown2");
		// Seed 7 picks the same battle track even after other music has played.
		sound.PlayRandomBattleMusic (7);
		Assert.Same (track, sound.audio.clip);
	}

	[Fact]
	public void PlayInSuccessionReplaysAtEachInterval () {
		World.Load ("Menu");
		SoundHandler.instance.PlayInSuccession ("click", 3, 0.5f);
		// A count of 3 produces four clicks in all.
		Assert.Equal (4, World.Count (World.Run ("wait 100"), "sound: click"));
	}

	[Fact]
	public void ToggleMuteMutesAndUnmutes () {
		World.Load ("Menu");
		World.Run ("send SoundHandler ToggleMute");
		SoundHandler.instance.Play ("win", Vector3.zero);
		// While muted, Play prints nothing; a second ToggleMute brings the sound back.
		Assert.Equal ("", World.Run ());
		World.Run ("send SoundHandler ToggleMute");
		SoundHandler.instance.Play ("win", Vector3.zero);
		Assert.Equal ("sound: win\n", World.Run ());
	}
}
