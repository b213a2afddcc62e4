using UnityEngine;

public class SceneChangeButton : MonoBehaviour {
	
	public string nextScene;
	public string message = string.Empty;
	public GameObject onPressMessagee = null;
	public float timeToChange = 1.0f;
	public bool activateOnPress = true;
	
	public bool activateOnBackButton = true;

	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Always schedules the change, while OnPress does so only when activateOnPress is set; both
	/// play the click.
	/// </summary>
	void OnActivate() {
		SoundHandler.instance.Play("click", Vector3.zero);
		Invoke("Change", timeToChange);
		if (onPressMessagee != null) {
			// message must name a method on onPressMessagee, since this SendMessage requires a
			// receiver.
			onPressMessagee.SendMessage (message);
		}
	}
	
	void OnPress() {
		SoundHandler.instance.Play("click", Vector3.zero);
		if (activateOnPress == true) {
			Invoke("Change", timeToChange);
			if (onPressMessagee != null) {
			onPressMessagee.SendMessage (message);
			}
		}
	}
	
	void Change() {
		Application.LoadLevel(nextScene);
	}
	
	// Update is called once per frame
	void Update () {
	
		// With activateOnBackButton, Escape loads nextScene at once, skipping timeToChange and the click.
		if (activateOnBackButton && Input.GetKeyDown(KeyCode.Escape)) {
			Change();
		}
	}
}
