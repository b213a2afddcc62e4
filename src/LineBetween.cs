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
		Vector3 diffn = diff;
		// Midpoint of A and B; with Z scale set to their distance, a one-unit mesh spans B to A.
		diff = B.position + diff/2;
		
		
		transform.position = diff;
		transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, diffn.magnitude);
		transform.LookAt(B);
	}
}
