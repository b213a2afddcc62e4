/*
 * Detects short taps from touches, or from the left mouse button on Windows, and sends them as
 * OnTap to registered objects. A press records its start position in tapTouches. The matching
 * release fills in the end position. If the finger or pointer moved less than the squared
 * tolerance, every registered object gets OnTap with the TapInfo. Objects join with AddObject and
 * leave with RemoveObject, and the list is cleared when a scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class TapInput : MonoBehaviour {
	
	public static TapInput instance;
	/// <summary>
	/// Compared against squared screen distance: 1000 allows about 31.6 pixels, so a move of (20,
	/// 20) gives 800 and counts, while (30, 20) gives 1300 and does not.
	/// </summary>
	public float distanceToleranceSquared = 1000;
	
	List<TapInfo> 		tapTouches;
	List<GameObject>	tapObjects;
	// Use this for initialization
	void Awake () {
		instance = this;
		tapTouches = new List<TapInfo>();
		tapObjects = new List<GameObject>();
	}
	
	void OnLevelWasLoaded () {
		// Listeners registered before the scene change are dropped.
		tapObjects.Clear();
	}
	
	public void ClearTap() {
		// Discards pending presses so their releases are not reported as taps.
		tapTouches.Clear();
	}
	
	void Start () {
	}
	public void AddObject(GameObject obj) {
	// Duplicates are ignored, so each object appears at most once.
	for (int i =0 ; i < tapObjects.Count; i++) {
			if (obj == tapObjects[i]) {
				return;
			}
		}
		tapObjects.Add (obj);
	}
	
	public void RemoveObject(GameObject obj) {
		for (int i =0 ; i < tapObjects.Count; i++) {
			if (obj == tapObjects[i]) {
				// The loop goes on after RemoveAt and skips the next entry; with no duplicates
				// only one match can exist.
				tapObjects.RemoveAt(i);	
			}
		}
	}
	
	void CheckTouchEnd (Touch touch) {
		for (int j = 0; j < tapTouches.Count; j++) {
			if (touch.fingerId == tapTouches[j].fingerID) {
				TapInfo info = tapTouches[j];
				info.end = touch.position;
				
				//Check for distance
				Vector3 vector = info.start-info.end;
				if (vector.sqrMagnitude < distanceToleranceSquared) {
					//Perform action
					DoMessaging(info);
					
				}
				
				// Each matching record is removed whether or not it counted as a tap.
				tapTouches.RemoveAt(j);
			}
		}
	}
	
	void MobileUpdate() {
		for (int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Began) {
				TapInfo info = new TapInfo();
				info.fingerID = touch.fingerId;
				info.start = touch.position;
				tapTouches.Add(info);
			}
			if (touch.phase == TouchPhase.Ended) {
				CheckTouchEnd(touch);
			}
		}
	}
	
	
	void DoMessaging (TapInfo tap) {
		
		int objectCount = tapObjects.Count;
		// A listener may remove itself while handling OnTap. When the count drops, j steps back so
		// the entry that shifted into this slot is not skipped.
		for (int j = 0; j < tapObjects.Count; j++) {
			tapObjects[j].SendMessage("OnTap",tap,SendMessageOptions.DontRequireReceiver);
			if (objectCount > tapObjects.Count) {
				j--;
				objectCount = tapObjects.Count;
			}
		}
	}
	
	/// <summary>
	/// The mouse keeps only one pending tap: a release uses the first record and clears the rest.
	/// fingerID keeps its default of 0.
	/// </summary>
	void DesktopUpdate() {
		if (Input.GetMouseButtonDown(0)) {
			//Start a fake tap....
			TapInfo info = new TapInfo();
			info.start = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
			tapTouches.Add (info);
		} 
		if (Input.GetMouseButtonUp(0) && tapTouches.Count > 0) {
			//Get the touch item...
			TapInfo info = tapTouches[0];
			info.end = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
			tapTouches.Clear();
			//Check for distance
			Vector3 vector = info.start-info.end;
			if (vector.sqrMagnitude < distanceToleranceSquared) {
				//Perform action
				DoMessaging(info);
				
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Only Windows player and editor use the mouse; every other platform reads touches.
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
			DesktopUpdate();
		} else {
			MobileUpdate();
		}
	}
}

public struct TapInfo {
	public Vector2 start;
	public Vector2 end;
	public int fingerID;
}
