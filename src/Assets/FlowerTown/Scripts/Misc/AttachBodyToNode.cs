/*
 * Keeps a rigidbody at a GameObject's position and z angle. While active it reapplies on every
 * update-end message at its priority, and apply() can also be called directly. Either axis can be
 * skipped with the Ignore flags.
 */
using UnityEngine;

public class AttachBodyToNode : MessangerGameMesageReceiver
{
    public GameObject node;
    public Rigidbody2D rbody;
    public MessangerGameMessanger messanger;

    public int priority;
    public bool IgnorePosition;
    public bool IgnoreRotation;

	public bool Active;

	public void activate()
    {
        messanger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeUpdateEnd, priority);
		Active = true;
        // Applies at once so the body does not lag a frame behind the node.
        apply();
    }

    public void deactivate()
    {
        messanger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeUpdateEnd);
		Active = false;
    }

    public void apply()
    {
        if(!IgnorePosition)
        {
            rbody.position = node.transform.position;
        }
        if(!IgnoreRotation)
        {
            // eulerAngles.z is in degrees, the same unit Rigidbody2D.rotation uses.
            rbody.rotation = node.transform.eulerAngles.z;
        }
    }

    public void receiveMessage(MessangerGameMessage message)
    {
        apply();
    }
}
