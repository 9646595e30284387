using UnityEngine;

// Sits on a body's object: knows the body's entity and hands the body's contacts to Physics.
public class PhysicsContactHelper : MonoBehaviour {

	public Entity entity;

	void OnCollisionEnter2D(Collision2D collision) {
		Physics.Instance.bodyBeginContact(this, collision);
	}

	void OnTriggerEnter2D(Collider2D collider) {
		Physics.Instance.triggerEnter(this, collider);
	}

	void OnTriggerExit2D(Collider2D collider) {
		Physics.Instance.triggerExit(this, collider);
	}
}
