/*
 * Keeps one global sound player, reachable through instance. Start builds a name-to-clip table
 * from audios. Music plays on this object's own AudioSource. Effects play on a pool of child
 * AudioSources that GetIdleAudioSource reuses when idle and grows when all are busy. Play,
 * PlayInSuccession and GetAudioClip all draw from that pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundHandler : MonoBehaviour {
	public AudioClip[] audios;
	public string[] battleMusicNames;
	bool muted;
	Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();
	List<GameObject> sources = new List<GameObject>();
	public float SFXvolume = 100f;
	AudioListener audioListener;
	public static SoundHandler instance;
	GameObject audioHolder;
		
	void Awake () {
		audioHolder = new GameObject();
		audioHolder.name = "AudioSources";
		audioHolder.transform.parent = this.transform;
		// instance is set in Awake, so other scripts can use it from their Start. Clip lookups
		// only work after this object's Start has filled audioClips.
		instance = this;
	}
	
	
	void OnLevelWasLoaded(int level) {
		// Every scene load switches music to the background track.
		PlayMusic("sound_background_mixdown2");
	}
	
	public void PlayRandomBattleMusic(int seed) {
		// A fixed seed always picks the same track. An empty battleMusicNames gives index 0, and
		// the array access then throws.
		System.Random random = new System.Random(seed);
		
		var index = random.Next(0, battleMusicNames.Length);
		
		PlayMusic(battleMusicNames[index]);
		
	}
	
	// Use this for initialization
	void Start () {
		SFXvolume = 100f;
		for (int i = 0; i < audios.Length; i++) {
			// Clips are keyed by asset name, so two clips with the same name make Dictionary.Add
			// throw.
			audioClips.Add(audios[i].name, audios[i]);
		}
		
	}
	
	public void PlayMusic(string name) {
		if (audio.clip.name != name) {
			AudioClip clip;
			if (audioClips.TryGetValue(name, out clip)) {
				audio.loop = true;
				audio.clip = clip;
				audio.Play();
			} else {
				Debug.LogError("Could not find audioclip");
			}
		}
		audio.loop = true;
		audio.Play();
	}
	
	/// <summary>
	/// The muted flag and the global volume toggle separately; the volume flips between 0 and 1
	/// based on its current value.
	/// </summary>
	void ToggleMute() {
		muted = !muted;
		if (AudioListener.volume == 0 ) {
			AudioListener.volume = 1.0f;
		} else {
			AudioListener.volume = 0.0f;	
		}
	}
	
	public AudioSource Play(string audioName, Vector3 position, bool loop = false) {
		AudioClip clip;
		if (audioClips.TryGetValue(audioName, out clip)) {
			AudioSource source = GetIdleAudioSource();
			source.clip = clip;
			source.transform.position = position;
			source.volume = SFXvolume;
			source.dopplerLevel = 0.0f;
			source.Play();
			// loop is set after Play and still applies to the playing source.
			source.loop = loop;
			return source;
		} else {
			Debug.LogError("AudioClip "+audioName + " was not found");
			// Callers get null when the name is not in the table.
			return null;
		}
	}
	
	public AudioSource PlayInSuccession(string audioName, int times, float interval) {
		AudioSource toReturn = Play (audioName, transform.position);
		StartCoroutine (DoSuccession (toReturn, times, interval));
		return toReturn;
	}
	
	/// <summary>
	/// Each run waits one interval, restarts the clip and chains another run while times stays
	/// above 0. For example, times = 3 gives three restarts after the first play, four plays in
	/// all; times = 0 still gives one restart.
	/// </summary>
	IEnumerator DoSuccession(AudioSource source, int times, float interval) {
		yield return new WaitForSeconds (interval);
		times--;
		source.Stop();
		source.Play ();
		if (times >0) {
		 StartCoroutine (DoSuccession (source, times, interval));
		}
		yield return null;
	}
	
	public AudioSource GetAudioClip(string audioName) {
		AudioClip clip;
		if (audioClips.TryGetValue(audioName, out clip)) {
			// Returns an idle source holding the clip, for the caller to play.
			AudioSource source = GetIdleAudioSource();
			// The returned source is not playing, so until the caller plays it, a later request
			// can hand out the same source.
			source.clip = clip;
			return source;
		} else {
			Debug.Log("AudioClip "+audioName + " was not found");
			return null;
		}
	}
	
	AudioSource GetIdleAudioSource() {
		for ( int i = 0; i < sources.Count; i++) {
			if (sources[i] != null) {
				if (!sources[i].audio.isPlaying) {
					return sources[i].audio;
				}
			} else {
				Debug.Log ("Watffff");
				// A destroyed pool entry ends the search with null instead of skipping it.
				return null;
			}
		}
		GameObject temp = new GameObject();
		temp.AddComponent<AudioSource>();
		temp.transform.parent = audioHolder.transform;
		// The huge maxDistance keeps distance from reducing effect volume.
		temp.audio.maxDistance = 100000000;
		// The pool only grows; no code here removes entries.
		sources.Add(temp);
		return temp.audio;
	}
	
}
