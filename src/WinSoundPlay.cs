using UnityEngine;

public class WinSoundPlay : MonoBehaviour {
	public VictoryManager manager;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnTriggerEnter(Collider col) {
		// Only colliders whose name starts with Collider end the match as a draw.
		if (col.name.StartsWith("Collider")) {
			SoundHandler.instance.Play("win",Vector3.zero);
			manager.Win("No-one");
		}
	}
}
