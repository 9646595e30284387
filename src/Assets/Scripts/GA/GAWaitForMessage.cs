/*
 * Finishes on the first message of one type from a messanger. It subscribes when run and
 * unsubscribes when finished.
 */
using UnityEngine;

public class GAWaitForMessage : GameAction, MessangerGameMesageReceiver {
	
	public MessangerGameMessageType messageType;
	public int priority;
	public MessangerGameMessanger messanger;
	
	public static GAWaitForMessage createAction() {
		GAWaitForMessage action = new GAWaitForMessage();
		GameActionManager.Instance.addAction(action);
		return action;
	}
	
	public override void run ()
	{
		base.run ();
		messanger.subscribeReceiverForMessageTypeWithPriority(this, messageType, priority);
	}
	
	public override void onFinish ()
	{
		messanger.unsubscribeReceiverForMessageType(this, messageType);
		base.onFinish ();
	}
	
	public void receiveMessage(MessangerGameMessage message) {
		// Any delivered message ends the action, and its fields are not checked. The messanger's
		// cursor adjustment handles this unsubscribe even though it happens during delivery.
		onFinish();
	}
}
