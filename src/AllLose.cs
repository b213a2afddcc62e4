using UnityEngine;

/// <summary>
/// Has empty Start and Update, so attaching it changes no behaviour.
/// </summary>
public class AllLose : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
