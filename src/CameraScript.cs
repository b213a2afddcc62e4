/*
 * Moves a camera rig to follow a target, choosing its behaviour each frame from camState. In the
 * racing state the parent transform is pulled toward a point targetY above the target, and the
 * main camera's parent takes its yaw from YAngle. In the finished state this transform hovers at
 * height targetY over the target, spinning and looking at it. The starting states do nothing, and
 * no state runs while target is null.
 */
using UnityEngine;

public enum CameraState {
	racing,
	raceFinished,
	raceStarting,
	raceStartingFreeze,
}


public class CameraScript : MonoBehaviour {

	[HideInInspector]
	public	CameraState	camState;
	public	GameObject	target;	
	public	float		targetY  		= 15.0f;
	public	float		followRate		= 100.0f;
	public	float		rotateRate		= 1.0f;
	public	float		forwardLook		= 20.0f;
	public	float		maxAngle		= 1.6f;
			Vector3		curLookAtPos;
			float		YAngle;
	public	float		raceFinishedRotationRate = 40.0f;
	// Use this for initialization
	void Start () {
		// Start forces the racing state, so a setState call made before Start runs is overwritten.
		camState = CameraState.racing;	
	}
	
	public CameraState GetState() {
		return camState;
	}
	public void setTarget(GameObject obj) {
		// A null object is ignored and the previous target is kept.
		if (obj != null) {
			target = obj;
			curLookAtPos = obj.transform.position;
		}
	}
	
	public void setState(CameraState state) {
		camState = state;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (target == null) {
			return;
		}
		switch (camState) {
		case (CameraState.racing):

		racing();
			break;
		case (CameraState.raceFinished):

		raceFinished();
			break;
		case (CameraState.raceStarting):
		case (CameraState.raceStartingFreeze):

		raceStarting();
			break;
		}
	}
	
	void raceStarting() {
	}
	
	void raceFinished() {
		//Keep camera aligned but over car
		var pos = target.transform.position;
		// Here targetY is an absolute height, not an offset above the target as in racing.
		pos.y = targetY;
	
		
		
		var diff2 = pos - transform.position;
		// Each frame closes a fraction 30 × deltaTime of the gap, for example 0.6 of it at 0.02
		// seconds per frame.
		transform.position += diff2 * Time.deltaTime *30.0f;
		Camera.main.transform.LookAt(target.transform);
		
		float angle = raceFinishedRotationRate*Time.deltaTime;
		// Spins about the Y axis at raceFinishedRotationRate degrees per second.
		transform.Rotate(new Vector3(0,angle,0));
	}
	
	void racing() {
		//Keep camera aligned but over car
		var pos = target.transform.position;
		pos.y = target.transform.position.y+targetY;
		
		
		// Racing moves the parent transform, so the camera must have a parent.
		var diff = pos - transform.parent.position;
		transform.parent.position += diff * followRate * Time.deltaTime;
		
		//Turn Camera towards the goal
		var lookAtVector2D = target.transform.position + transform.forward*forwardLook;
		var diff2 = lookAtVector2D - curLookAtPos;
		curLookAtPos += diff2 * Time.deltaTime * rotateRate;
		// YAngle is held in radians and converted to degrees for eulerAngles.
		Camera.main.transform.parent.eulerAngles = new Vector3(Camera.main.transform.parent.eulerAngles.x, YAngle*180f/Mathf.PI, Camera.main.transform.parent.eulerAngles.z);
		
	}
}
