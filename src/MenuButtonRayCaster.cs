/*
 * Turns taps reported by TapInput into raycasts through a list of cameras. The object registers as
 * a tap listener in Start and unregisters in OnDestroy. On each tap, enabled cameras are tried in
 * array order. A hit sends OnPress to the hit object, and a miss sends OnMiss to that camera's
 * listed objects.
 */
using UnityEngine;

public class MenuButtonRayCaster : MonoBehaviour {
	[System.Serializable]
	public class RayCastCamera {
		public	Camera camera;
		public	bool breakOnHit = true;
		public	LayerMask mask;
		/// <summary>
		/// Each of these objects receives OnMiss when this camera's ray hits nothing.
		/// </summary>
		public	GameObject[] messagedOnMiss;
		
		public void MessageMiss() {
			for (int i =0 ; i < messagedOnMiss.Length ; i++) {
				messagedOnMiss[i].SendMessage("OnMiss");
			}
		}
	}

	public RayCastCamera[] camerasFirstToLast = null;
	void Start () {
		TapInput.instance.AddObject(this.gameObject);
	}
	
	void OnTap (TapInfo tap) {
		// Only the release position of the tap is used.
		RayCastButtons(tap.end);
	}
	
	void OnDestroy() {
		TapInput.instance.RemoveObject(this.gameObject);
	}
	
	void RayCastButtons(Vector2 position) {
		RaycastHit hit;
		for (int i = 0; i < camerasFirstToLast.Length; i++) {
			//Check if camera is enabled
			if (camerasFirstToLast[i].camera.enabled) {
				//Do the raycast
				var raycastCam = camerasFirstToLast[i];
				var cam = raycastCam.camera;
				var ray = cam.ScreenPointToRay(new Vector3(position.x, position.y, 0));
				//Do raycast
				if (Physics.Raycast(ray, out hit,1000.0f, raycastCam.mask)) {
					hit.transform.gameObject.SendMessage("OnPress",SendMessageOptions.DontRequireReceiver);
					// With breakOnHit, later cameras are not tried after a hit; without it, they
					// all still cast.
					if (raycastCam.breakOnHit) {
						break;
					}
				} else {
					raycastCam.MessageMiss();
				}
			}
		}
	}
}
