/*
 * Drives one ball-like player through its rigidbody, using a keyboard scheme and a joystick picked
 * by controllerNumber. Each physics step it first picks a looping slide sound from the current
 * speed. If the player is dead it stops there. Otherwise it reads input and pushes with
 * constant-size forces. Jumps are gated by a time interval and a ground check. Die detaches the
 * child "Man" and sets dead, which VictoryManager polls.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	float lastJumpTime;
	public float force = 80.0f;
	public float jumpForce = 300.0f; 
	public float jumpInterval = 1.0f;
	/// <summary>
	/// Must be 0 to 3: it picks the keyboard scheme and indexes buttons and axes.
	/// </summary>
	public int	controllerNumber = 0;
	
	/// <summary>
	/// Player n reads entry 2n+1 as the X input and entry 2n as the Z input, so controller 2 uses
	/// entries 5 and 4.
	/// </summary>
	static string[] axes = new string[] {"Joy1X", "Joy1Y", "Joy2X", "Joy2Y", "Joy3X", "Joy3Y", "Joy4X", "Joy4Y"};
	static string[] buttons = new string[]{"Jump1", "Jump2", "Jump3", "Jump4"};
	
	/// <summary>
	/// Set by a successful Jump and cleared when the key is released, so holding a key jumps only
	/// once. If the jump was refused, it stays false and fires as soon as CanJump allows.
	/// </summary>
	public bool jumpPressed;
	
	public AudioSource slideFastSound;
	public AudioSource slideMediumSound;
	public AudioSource slideSlowSound;
	
	// Use this for initialization
	void Start () {
		slideFastSound.loop = true;
		slideSlowSound.loop = true;
		slideMediumSound.loop = true;
	}
	
	void FixedUpdate() {
		float speed = rigidbody.velocity.magnitude;
		// Bands are: below 10 slow, 10 up to 20 medium, 20 and above fast, so a speed of 15 plays
		// the medium loop. At exactly 0 nothing is changed and the previous loop keeps playing.
		if (speed > 0 && speed < 10) {
			if (!slideSlowSound.isPlaying) {
				slideMediumSound.Stop();
				slideFastSound.Stop();
				slideSlowSound.Play();
			}
		} else if (speed >0.0f && speed < 20) {
			if (!slideMediumSound.isPlaying) {
				slideMediumSound.Play();
				slideFastSound.Stop();
				slideSlowSound.Stop();
			}
		} else if (speed >0.0f) {
			if (!slideFastSound.isPlaying) {
				slideMediumSound.Stop();
				slideFastSound.Play();
				slideSlowSound.Stop();
			}
		}
		
		 //Movement of the player
		if (dead) {
			// The sound update above still runs after death, so sliding sounds continue.
			return;
		}
		
		//Reset
		if (Input.GetKey(KeyCode.F1)) {
			// F1 reloads the scene at build index 1.
			Application.LoadLevel(1);
		}
		
		if (controllerNumber == 0) {
			var moveVec = Vector3.zero;
			
			if (Input.GetKey(KeyCode.E)&&!jumpPressed) {
				Jump ();
			} else if (!Input.GetKey(KeyCode.E)) {
				jumpPressed = false;
			}
			
			if (Input.GetKey(KeyCode.A)) {
				moveVec += -Camera.main.transform.right;
			}
			if (Input.GetKey(KeyCode.D)) {
				moveVec += +Camera.main.transform.right;
			}
			if (Input.GetKey(KeyCode.W)) {
				moveVec += Camera.main.transform.forward;
			}
			if (Input.GetKey(KeyCode.S)) {
				moveVec += -Camera.main.transform.forward;
			}
			
			if(moveVec.sqrMagnitude > 0.00001f) {
				moveVec.Normalize ();
				// Directions come from the main camera's axes, so W pushes where the camera faces;
				// MoveToRelativeDirection flattens them onto the ground plane.
				MoveToRelativeDirection (moveVec);
			}
		} else if (controllerNumber == 1) {
			var moveVec = Vector3.zero;
			
			if (Input.GetKey(KeyCode.O)&&!jumpPressed) {
				Jump ();
			} else if (!Input.GetKey(KeyCode.O)) {
				jumpPressed = false;
			}
			
			if (Input.GetKey(KeyCode.J)) {
				moveVec += -Camera.main.transform.right;
			}
			if (Input.GetKey(KeyCode.L)) {
				moveVec += +Camera.main.transform.right;
			}
			if (Input.GetKey(KeyCode.I)) {
				moveVec += Camera.main.transform.forward;
			}
			if (Input.GetKey(KeyCode.K)) {
				moveVec += -Camera.main.transform.forward;
			}
			
			if(moveVec.sqrMagnitude > 0.00001f) {
				moveVec.Normalize ();
				MoveToRelativeDirection (moveVec);
			}
			
		} else if (controllerNumber == 2) {
			
			var moveVec = Vector3.zero;
			
			if (Input.GetKey(KeyCode.RightControl)&&!jumpPressed) {
				Jump ();
			} else if (!Input.GetKey(KeyCode.RightControl)) {
				jumpPressed = false;
			}
			
			if (Input.GetKey(KeyCode.LeftArrow)) {
				moveVec += -Camera.main.transform.right;
			}
			if (Input.GetKey(KeyCode.RightArrow)) {
				moveVec += +Camera.main.transform.right;
			}
			if (Input.GetKey(KeyCode.UpArrow)) {
				moveVec += Camera.main.transform.forward;
			}
			if (Input.GetKey(KeyCode.DownArrow)) {
				moveVec += -Camera.main.transform.forward;
			}
			
			if(moveVec.sqrMagnitude > 0.00001f) {
				moveVec.Normalize ();
				MoveToRelativeDirection (moveVec);
			}
		} else if (controllerNumber == 3) {
			var moveVec = Vector3.zero;
			
			
			if (Input.GetKey(KeyCode.Keypad9)&&!jumpPressed) {
				Jump ();
			} else if (!Input.GetKey(KeyCode.Keypad9)) {
				jumpPressed = false;
			}
			
			if (Input.GetKey(KeyCode.Keypad4)) {
				moveVec += -Camera.main.transform.right;
			}
			if (Input.GetKey(KeyCode.Keypad6)) {
				moveVec += +Camera.main.transform.right;
			}
			if (Input.GetKey(KeyCode.Keypad8)) {
				moveVec += Camera.main.transform.forward;
			}
			if (Input.GetKey(KeyCode.Keypad2)) {
				moveVec += -Camera.main.transform.forward;
			}
			
			if(moveVec.sqrMagnitude > 0.00001f) {
				moveVec.Normalize ();
				MoveToRelativeDirection (moveVec);
			}
		}
		
		if (Input.GetButton(buttons[controllerNumber])&&  !jumpPressed) {
			Jump ();
		}
		else if (Input.GetButton(buttons[controllerNumber])) {
			jumpPressed = false;
		}
		
		// Unlike the keyboard, stick input is in world axes, not camera-relative.
		var stickDirection = new Vector3(Input.GetAxis(axes[2*controllerNumber+1]), 0, Input.GetAxis(axes[controllerNumber*2+0]));
		MoveToRelativeDirection(stickDirection);
	}
	
	bool CanJump() {
		if (Time.time - lastJumpTime < jumpInterval) {
			return false;
		}
		// Jumping needs ground within 1 unit straight below the object's position.
		if (!Physics.Raycast(new Ray(transform.position, Vector3.down), 1.0f)) {
			return false;
		}
		return true;
	}
	
	void MoveToRelativeDirection(Vector3 dir, float sign = 1) {
		// Inputs shorter than about 0.14 are treated as no input.
		if (dir.sqrMagnitude < 0.02f) {
			return;
		}
		dir.y = 0;
		// Normalizing makes the push the same size for any input strength above the dead zone.
		dir.Normalize();
		
		rigidbody.AddForce(dir * force * sign);
	}
	
	void Jump () {
		if (!CanJump()) {
			return;
		}
		Debug.Log ("Jumped");
		jumpPressed = true;
		lastJumpTime = Time.time;
		// The jump pushes along this object's own up axis, not world up.
		rigidbody.AddForce(transform.up*jumpForce);
	}
	
	/// <summary>
	/// Received from a collision detector's OnHit message.
	/// </summary>
	void OnHit()  {
		Debug.Log ("ASDASD");
		Die ();
	}
	
	public bool dead = false;
	void Die() {
		// Destroys the joint holding the child "Man", then marks the player dead and plays its own
		// AudioSource.
		GameObject.Destroy(transform.FindChild("Man").GetComponent<FixedJoint>());
		dead = true;
		audio.Play();
	}
}
