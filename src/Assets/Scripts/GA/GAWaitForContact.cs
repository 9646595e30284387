/*
 * Waits until a physics contact on a body satisfies a predicate, then finishes on the next
 * update-end message. run subscribes to the messanger and registers a contact handler for the
 * body, and onFinish removes both. Contact callbacks only record a match. Finishing, and with it
 * unregistering, happens from receiveMessage rather than inside a contact callback.
 */
using UnityEngine;

public class GAWaitForContact : GameAction, MessangerGameMesageReceiver, GamePhysicsContactHandler
{
	public delegate bool predicate(Rigidbody2D bodyA, Rigidbody2D bodyB, Collision2D collision, PhysicsContactHelper contactHelperA, PhysicsContactHelper contactHelperB);
	
	public MessangerGameMessanger messanger;
	public Rigidbody2D body;
	public Entity entity;
	/// <summary>
	/// The delivery priority for the update-end subscription. The messanger delivers to lower
	/// values first.
	/// </summary>
	public int priority;
	public predicate predicateDelegate;
	
	private bool contactFound;
	
	public static GAWaitForContact createAction() {
		GAWaitForContact action = new GAWaitForContact();
		
		GameActionManager.Instance.addAction(action);
		
		return action;
	}
	
	public override void run ()
	{
		base.run ();
		
		// Cleared on every run so that a match from an earlier run cannot end this one at once.
		contactFound = false;
		
		messanger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeUpdateEnd, priority);
		
		Physics.Instance.addContactHandlerForBody(this, body, entity);
	}
	
	public override void onFinish ()
	{
		Physics.Instance.removeContactHandlerForBody(this, body);
		
		messanger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeUpdateEnd);
		
		base.onFinish ();
	}
	
	public void receiveMessage(MessangerGameMessage message) {
		if (contactFound) {
			onFinish();
		}
	}
	
	public void bodyBeginContact(Rigidbody2D bodyA, Rigidbody2D bodyB, Collision2D collision, PhysicsContactHelper contactHelperA, PhysicsContactHelper contactHelperB)
	{
		// Once a match is found, later contacts skip the predicate, so a false result cannot
		// overwrite it before the message arrives.
		if (!contactFound) {
			contactFound = predicateDelegate(bodyA, bodyB, collision, contactHelperA, contactHelperB);
		}
	}
	
	/// <summary>
	/// Trigger events are ignored here; only collisions are tested.
	/// </summary>
	public void triggerExit(Rigidbody2D bodyA, Rigidbody2D bodyB, Collider2D collider, PhysicsContactHelper contactHelperA, PhysicsContactHelper contactHelperB)
	{
	}

	public void triggerEnter(Rigidbody2D bodyA, Rigidbody2D bodyB, Collider2D collider, PhysicsContactHelper contactHelperA, PhysicsContactHelper contactHelperB)
	{
	}
}
