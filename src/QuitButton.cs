using UnityEngine;

public class QuitButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnPress() {
		// Quit is ignored in the editor, where the click sound then plays.
		Application.Quit();
		SoundHandler.instance.Play("clickNo", Vector3.zero);
	}
}
