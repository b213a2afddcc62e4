/*
 * Stretches this object's local Z scale to the distance between target and target2 plus 0.4, only
 * while it has a rigidbody.
 */
using UnityEngine;

public class KeepPositionYSameAs : MonoBehaviour {
	
	public Transform target;
	public Transform target2;
	void FixedUpdate() {
		
		if (rigidbody) {
			Vector3 v  = target2.position-target.position;
			// Adding 0.4 along the unit direction lengthens the span by exactly 0.4, so a gap of 2
			// gives a Z scale of 2.4.
			v =  v+v.normalized*0.4f;
			transform.localScale = new Vector3(transform.localScale.x,transform.localScale.y,v.magnitude);
		}
		
	}
}
