/*
 * Registers a touch delegate on Awake and unregisters it when destroyed. Only the end of a touch
 * acts, and nothing happens while the component or its touch is disabled.
 */
using UnityEngine;

// A sprite button: a press and release inside its collider flips Toggled and sends callbackFuntionName to
// callbackObject with the button as argument.
public class ControlSpriteButton : MonoBehaviour, TouchDispatcherDelegate {

	public GameObject callbackObject;
	public string callbackFuntionName;

	private bool toggled;
	private bool touchEnabled = true;
	private TouchDelegate touchDelegate;

	public bool Toggled {
		get { return toggled; }
		set { toggled = value; }
	}

	public bool TouchEnabled {
		set { touchEnabled = value; }
	}

	public Collider2D Collider {
		get { return gameObject.GetComponent<Collider2D>(); }
	}

	void Awake() {
		// Collider is read once here, so the collider must already be on the object when Awake
		// runs.
		touchDelegate = new TouchDelegate(this, Collider, 3, true);
		TouchDispatcher.Instance.registerTarget(touchDelegate);
	}

	void OnDestroy() {
		TouchDispatcher.Instance.unregisterTarget(touchDelegate);
	}

	public void touchBegan(Vector3 currentTouch) {
	}

	public void touchEnded(Vector3 currentTouch) {
		if (!enabled || !touchEnabled) {
			return;
		}

		// Toggled flips before the message is sent, so the receiver reads the new value.
		toggled = !toggled;
		if (callbackObject != null && callbackFuntionName != null) {
			callbackObject.SendMessage(callbackFuntionName, this);
		}
	}

	public void touchMoved(Vector3 currentTouch) {
	}

	public void touchCanceled(Vector3 currentTouch) {
	}
}
