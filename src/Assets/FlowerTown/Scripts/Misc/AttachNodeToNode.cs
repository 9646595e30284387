/*
 * Copies one GameObject's world position onto another on every update-end message while active, at
 * the given priority. Rotation and scale are not copied, and apply() also runs right away on
 * activation.
 */
using UnityEngine;

public class AttachNodeToNode : MessangerGameMesageReceiver
{
	public GameObject node;
    public GameObject attachedNode;
    public MessangerGameMessanger messanger;
	public int priority;
	public bool Active;

    public void activate()
    {
		messanger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeUpdateEnd, priority);
		Active = true;
		apply();
    }

    public void deactivate()
    {
        messanger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeUpdateEnd);
		Active = false;
    }

    public void apply()
    {
        attachedNode.transform.position = node.transform.position;
    }

    public void receiveMessage(MessangerGameMessage message)
    {
        apply();
    }
}
