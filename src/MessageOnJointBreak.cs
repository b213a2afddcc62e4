/*
 * Forwards a broken joint on this object as a "Die" message to goToMessage.
 */
using UnityEngine;

public class MessageOnJointBreak : MonoBehaviour {
	public FixedJoint joint;
	public GameObject goToMessage;
	// Use this for initialization
	void Start () {
		
	}
	void OnJointBreak(float breakForce) {
		Debug.Log("JointBroke");
		goToMessage.SendMessage("Die",SendMessageOptions.DontRequireReceiver);
	}
}
