/*
 * Moves a GameObject to its rigidbody's position and z angle, the reverse of AttachBodyToNode. It
 * reapplies on each update-end message while active, at its priority. Either axis can be skipped
 * through IgnorePosition or IgnoreRotation.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttachNodeToBody : MessangerGameMesageReceiver
{
	public GameObject node;
    public Rigidbody2D rbody;
    public MessangerGameMessanger messanger;
	public int priority;
	private bool ignorePosition;
    private bool ignoreRotation;
	private bool active;

	public bool IgnorePosition { get { return ignorePosition; } set { ignorePosition = value; } }
    public bool IgnoreRotation { get { return ignoreRotation; } set { ignoreRotation = value; } }

    /// <summary>
    /// Setting Active directly does not subscribe or unsubscribe; only activate and deactivate
    /// change the subscription.
    /// </summary>
    public bool Active { get { return active; } set { active = value; } }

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
        if(!ignorePosition)
        {
            node.transform.position = rbody.position;
        }
        if(!ignoreRotation)
        {
            // Builds the rotation from the body's angle around z alone, so any x or y tilt on the
            // node is replaced.
            node.transform.rotation = Quaternion.Euler(0, 0, rbody.rotation);
        }
    }

    public void receiveMessage(MessangerGameMessage message)
    {
        apply();
    }
}
