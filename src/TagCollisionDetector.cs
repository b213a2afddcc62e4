/*
 * Reports contacts with tagged objects by sending OnHit. Trigger and collision callbacks look at
 * the parent of the other collider, not the collider itself. If that parent's tag is in the enter
 * or stay list, OnHit goes to toBeMessaged and to the parent, with the parent as argument. The
 * OnManual methods take an object directly and skip the parent lookup.
 */
using UnityEngine;

public class TagCollisionDetector : MonoBehaviour {

	public GameObject toBeMessaged;
	public string[] tagsToHitEnter;
	public string[] tagsToHitStay;
	
	/// <summary>
	/// A null object or an empty tag list never matches.
	/// </summary>
	bool checkIfMatchedTags(GameObject col, string[] tags) {
		if (col != null) {
			for (int i = 0; i < tags.Length; i++) {
				if (col.tag == tags[i]) {
					return true;
				}
			}
			return false;
		} else return false;
	}
	
	void DoMessaging(GameObject col) {
		if (toBeMessaged != null) {
			toBeMessaged.SendMessage("OnHit",col,SendMessageOptions.DontRequireReceiver);
		}
		// The matched object is messaged too, so a Player parent runs its own OnHit and dies.
		col.SendMessage("OnHit",col,SendMessageOptions.DontRequireReceiver);
	}
	
	void OnTriggerEnter(Collider col) {
		GameObject parent = null;
		// Colliders with no parent are never matched.
		if (col.transform.parent != null) {
			parent = col.transform.parent.gameObject;
		}
		if (checkIfMatchedTags(parent, tagsToHitEnter)) {
			DoMessaging(parent);
		}
	}	
	
	/// <summary>
	/// Checked against the stay tags, the same as the physics stay callbacks.
	/// </summary>
	void OnManualStay(GameObject go) {
		if (checkIfMatchedTags(go,tagsToHitStay)) {
			DoMessaging(go);
		}
	}
	
	void OnManualEnter(GameObject go) {
		if (checkIfMatchedTags(go,tagsToHitEnter)) {
			DoMessaging(go);
		}
	}
	
	void OnTriggerStay(Collider col) {
		GameObject parent = null;
		if (col.transform.parent != null) {
			parent = col.transform.parent.gameObject;
		}
		if (checkIfMatchedTags(parent,tagsToHitStay)) {
			DoMessaging(parent);
		}
	}
	
	void OnCollisionStay(Collision col) {
		GameObject parent = null;
		if (col.transform.parent != null) {
			parent = col.transform.parent.gameObject;
		}
		if (checkIfMatchedTags(parent,tagsToHitStay)) {
			DoMessaging(parent);
		}
	}	
	void OnCollisionEnter(Collision col) {
		GameObject parent = null;
		if (col.transform.parent != null) {
			parent = col.transform.parent.gameObject;
		}
		if (checkIfMatchedTags(parent,tagsToHitEnter)) {
			DoMessaging(parent);
		}
	}	
}
