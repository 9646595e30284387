/*
 * Calls the configured method by name through SendMessage on the assigned object when Escape is
 * released.
 */
using UnityEngine;

public class BackKeycodeHandler : MonoBehaviour {

	public GameObject gameObject;
	public string methodName;

	void Update() {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			gameObject.SendMessage(this.methodName);
		}
	}
}
