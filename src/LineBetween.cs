using UnityEngine;

public class LineBetween : MonoBehaviour {
	public Transform A;
	public Transform B;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void LateUpdate () {
	
		Vector3 diff = A.position-B.position;
		// Midpoint of A and B; with Z scale set to their distance, a one-unit mesh spans B to A.
		transform.position = B.position + diff/2;
		transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, diff.magnitude);
		transform.LookAt(B);
	}
}
