/*
 * Keeps, per rigid body, the handlers that want that body's contacts. Registering a handler also
 * puts a PhysicsContactHelper on the body's object and hands it the entity. The helper's collision
 * and trigger callbacks come back here and go to every handler of that body. Each handler also
 * gets the other body and that body's helper, both null when the other collider has no rigid body.
 */
using UnityEngine;
using System.Collections.Generic;

// Routes the contacts of bodies (reported by their PhysicsContactHelper) to the handlers registered for them.
public class Physics {

	private static Physics instance = null;
	public static Physics Instance {
		get {
			if (instance == null) {
				instance = new Physics();
			}
			return instance;
		}
	}

	private Dictionary<Rigidbody2D, List<GamePhysicsContactHandler>> handlers = new Dictionary<Rigidbody2D, List<GamePhysicsContactHandler>>();

	/// <summary>
	/// A later call overwrites the helper's entity, and a handler already listed for the body is
	/// not added twice.
	/// </summary>
	public void addContactHandlerForBody(GamePhysicsContactHandler handler, Rigidbody2D body, Entity entity) {
		PhysicsContactHelper helper = body.GetComponent<PhysicsContactHelper>();
		if (helper == null) {
			helper = body.gameObject.AddComponent<PhysicsContactHelper>();
		}
		helper.entity = entity;

		if (!handlers.ContainsKey(body)) {
			handlers[body] = new List<GamePhysicsContactHandler>();
		}
		if (!handlers[body].Contains(handler)) {
			handlers[body].Add(handler);
		}
	}

	/// <summary>
	/// The body's entry is dropped once its last handler leaves.
	/// </summary>
	public void removeContactHandlerForBody(GamePhysicsContactHandler handler, Rigidbody2D body) {
		if (handlers.ContainsKey(body)) {
			handlers[body].Remove(handler);
			if (handlers[body].Count == 0) {
				handlers.Remove(body);
			}
		}
	}

	/// <summary>
	/// bodyA is always the body whose helper reported the contact; when both bodies carry helpers,
	/// each side reports it separately.
	/// </summary>
	public void bodyBeginContact(PhysicsContactHelper helperA, Collision2D collision) {
		Rigidbody2D bodyA = helperA.GetComponent<Rigidbody2D>();
		Rigidbody2D bodyB = collision.rigidbody;
		foreach (GamePhysicsContactHandler handler in handlersForBody(bodyA)) {
			handler.bodyBeginContact(bodyA, bodyB, collision, helperA, helperForBody(bodyB));
		}
	}

	public void triggerEnter(PhysicsContactHelper helperA, Collider2D collider) {
		Rigidbody2D bodyA = helperA.GetComponent<Rigidbody2D>();
		Rigidbody2D bodyB = collider.attachedRigidbody;
		foreach (GamePhysicsContactHandler handler in handlersForBody(bodyA)) {
			handler.triggerEnter(bodyA, bodyB, collider, helperA, helperForBody(bodyB));
		}
	}

	public void triggerExit(PhysicsContactHelper helperA, Collider2D collider) {
		Rigidbody2D bodyA = helperA.GetComponent<Rigidbody2D>();
		Rigidbody2D bodyB = collider.attachedRigidbody;
		foreach (GamePhysicsContactHandler handler in handlersForBody(bodyA)) {
			handler.triggerExit(bodyA, bodyB, collider, helperA, helperForBody(bodyB));
		}
	}

	// a copy, so that handlers may unregister while they are called
	private GamePhysicsContactHandler[] handlersForBody(Rigidbody2D body) {
		// A contact with no rigid body on the reporting side, or one with no registered handler,
		// reaches nobody.
		if (body == null || !handlers.ContainsKey(body)) {
			return new GamePhysicsContactHandler[0];
		}
		return handlers[body].ToArray();
	}

	private PhysicsContactHelper helperForBody(Rigidbody2D body) {
		return body == null ? null : body.GetComponent<PhysicsContactHelper>();
	}
}
