/*
 * Turns shoot and aiming messages into cannon actions. A shoot message takes the current bubble
 * from the loader, marks it as shot from the cannon, and starts its flight. It also animates the
 * cannon, counts the shot and plays a sound. Target found or lost stretches or releases the
 * string. shootAndDestroy follows the same unload path but sends the bubble off to be destroyed,
 * without marking or counting it.
 */
using UnityEngine;

public class CannonShooter : MessangerGameMesageReceiver
{
	public Canon cannon;
	public MessangerGameMessanger messenger;
	private bool _active;

	public void activate()
	{
		_active = true;

		// Shoot is handled at priority 100, and both target messages at 10.
		messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeShoot, 100);
		messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeTargetFound, 10);
		messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeTargetLost, 10);
	}

	public void deactivate()
	{
		messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeTargetLost);
		messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeTargetFound);
		messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeShoot);

		_active = false;
	}

    public bool active()
    {
		return _active;
    }

    public void shootAndDestroy()
    {
        Bubble bubble = cannon.loader.unloadShootingBubble();
        bubble.state.shootAndDestroy();

        cannon.node.shoot();
    }
    
	public void receiveMessage(MessangerGameMessage message)
	{
        if (message.type == GameMessages.MessageTypeShoot)
		{
            Bubble bubble = cannon.loader.unloadShootingBubble();
            bubble.shotFromCanon = true;
            bubble.state.shoot();

            cannon.node.shoot();

            // Only regular shots increase the fired count; shootAndDestroy does not.
            cannon.firedBubblesCount++;

            SoundSystem.Instance.playSfx("crossbow_shot");
		}
        else if (message.type == GameMessages.MessageTypeTargetFound)
        {
            cannon.node.stretchString();
        }
        else if (message.type == GameMessages.MessageTypeTargetLost)
        {
            // The string is left stretched while the cannon's shot animation is running.
            if (!cannon.node.isShooting())
            {
                cannon.node.releaseString();
            }
        }
	}
}
