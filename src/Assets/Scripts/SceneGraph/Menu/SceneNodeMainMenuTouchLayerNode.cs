/*
 * Turns a touch over a collider into left or right swipe messages. Start registers a touch target
 * with TouchDispatcher and OnDestroy removes it; touchBegan keeps the start point and touchEnded
 * compares it with the end point.
 */
using UnityEngine;

public class SceneNodeMainMenuTouchLayerNode : MonoBehaviour, TouchDispatcherDelegate {
	public float swypeDistance = 0.5f;
	
	public Collider2D pCollider;
	
	public GameObject callbackObject;
	public string swypeRightCallbackFuntionName;
	public string swypeLefttCallbackFuntionName;
	
	private TouchDelegate touchDelegate;
	private Vector3 touchBeganPosition;
	
	// Use this for initialization
	void Start () {
		touchDelegate = new TouchDelegate(this, pCollider, -1, true);
		TouchDispatcher.Instance.registerTarget(touchDelegate);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnDestroy() {
		TouchDispatcher.Instance.unregisterTarget(touchDelegate);
	}
	
	public void touchBegan(Vector3 currentTouch) {
		touchBeganPosition = currentTouch;
	}
	
	public void touchEnded(Vector3 currentTouch) {
		float dist = Vector3.Distance(touchBeganPosition, currentTouch);
		// Distance is measured over all axes, so a mostly vertical drag also counts, and the
		// direction comes only from x: start (0,0) and end (0.1,0.6) give about 0.61 > 0.5 and a
		// right swipe.
		if(dist > swypeDistance) {
			if(currentTouch.x > touchBeganPosition.x) {
				Debug.Log("swype right");
				if(callbackObject != null && swypeRightCallbackFuntionName != null) {
					callbackObject.SendMessage(swypeRightCallbackFuntionName, this);
				}
			} else {
				Debug.Log("swype left");
				if(callbackObject != null && swypeLefttCallbackFuntionName != null) {
					callbackObject.SendMessage(swypeLefttCallbackFuntionName, this);
				}
			}
		}
	}
	
	public void touchMoved(Vector3 currentTouch) {
	
	}
	
	public void touchCanceled(Vector3 currentTouch) {
	
	}
}
