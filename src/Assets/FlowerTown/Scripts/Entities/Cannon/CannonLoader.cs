/*
 * Keeps the cannon's two slots, the shooting bubble and the next bubble, in step with its clip.
 * The next bubble is created from the clip's top type. Loading moves it into the shooting slot and
 * pops that type, then builds a new next bubble from the new top. As the clip's delegate it
 * retypes or creates the next bubble on pushes. As a stage-resolved receiver it retypes the next
 * bubble after the clip replaces invalid types. deactivate destroys whatever bubbles sit in the
 * slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class CannonLoader : CannonClipDelegate, MessangerGameMesageReceiver
{
	public Canon cannon;
	public EntityWorld world;
	public MessangerGameMessanger messenger;

	private List<Bubble> prewarmedBubbles = new List<Bubble>();
    
	private bool _active;
    /// <summary>
    /// While true, clipDidPushBubble ignores the clip's push notification. This happens during a
    /// swap, when the next slot is briefly empty and a new bubble would otherwise be created.
    /// </summary>
    private bool swapping;

	public void activate()
	{
		_active = true;

		// The clip must hold at least one type here, because setupNextShootingBubble reads
		// peekBubble without a check.
		setupNextShootingBubble();
		updateBubblesCountLabel(false);

		cannon.clip.target = this;

		messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeStageResolved, 50);
	}

	public void deactivate()
	{
		messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeStageResolved);
		cannon.clip.target = null;

		// Slot bubbles are destroyed rather than kept, so a later activate starts with freshly
		// made bubbles.
		if (cannon.shootingBubble != null)
        {
            var bubble = detachBubble();
            world.unmakeEntity(bubble);
        }

        if (cannon.nextShootingBubble != null)
        {
            var bubble = detachNextBubble();
            world.unmakeEntity(bubble);
        }

		_active = false;
	}

    public bool active()
    {
		return _active;
    }

	/// <summary>
	/// For example, with clip [R,G,B] and B in the next slot, B moves to the shooting slot and the
	/// clip becomes [R,G]. Then a new next bubble of type G is made; if the clip had emptied, the
	/// next slot would stay empty.
	/// </summary>
	public void loadShootingBubble()
	{
		if (cannon.nextShootingBubble != null)
		{
			loadShootingBubbleWithNextShootingBubble();
		}

        if (cannon.clip.numOfBubbles() > 0)
        {
            setupNextShootingBubble();
        }
	}

    public Bubble unloadShootingBubble()
	{
        // The label is refreshed and animated before detaching. It shows the clip count, which was
        // already reduced when this bubble was loaded.
        updateBubblesCountLabel(true);
		return detachBubble();
	}


	public void swapBubbleWithNextBubble()
	{
        SoundSystem.Instance.playSfx("crossbow_changebubble");
        
        var bubble0 = detachBubble();
		var bubble1 = detachNextBubble();

        // NOTE: It should be a very dirty hack, because we need to keep invalid bubbles when we swap
        swapping = true;
		// The next bubble's type is the clip's top, so popping it and pushing the old shooting
		// bubble's type makes the top match the bubble about to sit in the next slot.
		cannon.clip.popBubble();
        cannon.clip.pushBubble(bubble0.Type);
        swapping = false;

		// Each bubble goes through the other slot's attach path, so bubble1 gets load and bubble0
		// gets load2.
		attachBubble(bubble1);
		attachNextBubble(bubble0);

    }


	private Bubble detachBubble()
    {
        // Clearing both components' bodies before releasing the reference stops them from moving
        // this bubble once it leaves the slot.
        cannon.rotateShootingBubbleNodeAfterCannon.rbody = null;
        cannon.attachShootingBubbleNodeToAnchor.rbody = null;

        var result = cannon.shootingBubble;
        cannon.shootingBubble = null;
        return result;
	}

	private void loadShootingBubbleWithNextShootingBubble()
	{
        Bubble bubble = detachNextBubble();
        cannon.clip.popBubble();
		attachBubble(bubble);
	}

	private void attachBubble(Bubble bubble)
	{
		cannon.shootingBubble = bubble;

        // apply() runs right away so the bubble snaps to the anchor and the cannon's angle before
        // its state is loaded.
        cannon.attachShootingBubbleNodeToAnchor.rbody = bubble.body;
        cannon.attachShootingBubbleNodeToAnchor.apply();

        cannon.rotateShootingBubbleNodeAfterCannon.rbody = bubble.body;
        cannon.rotateShootingBubbleNodeAfterCannon.apply();

		bubble.state.load();
	}

    private void attachNextBubble(Bubble bubble)
    {
		cannon.nextShootingBubble = bubble;

        cannon.attachNextShootingBubbleNodeToAnchor.rbody = bubble.body;
        cannon.attachNextShootingBubbleNodeToAnchor.apply();

        cannon.rotateNextShootingBubbleNodeAfterCannon.rbody = bubble.body;
        cannon.rotateNextShootingBubbleNodeAfterCannon.apply();
        
        bubble.state.load2();
    }

	private Bubble detachNextBubble()
	{
        cannon.rotateNextShootingBubbleNodeAfterCannon.rbody = null;
        cannon.attachNextShootingBubbleNodeToAnchor.rbody = null;

        var result = cannon.nextShootingBubble;
        cannon.nextShootingBubble = null;
        return result;
	}

    void prewarmNextShootingBubblesWithCapacity(int capacity)
	{
		for (int i = 0; i < capacity; ++i)
		{
			var entity = world.makeEntityWithType("Bubble", null);
			((Bubble)entity).node.gameObject.SetActive(false);

			Bubble bubble = (Bubble)entity;
			prewarmedBubbles.Add(bubble);
		}
	}

	private void setupNextShootingBubble()
    {
		// The new bubble takes the clip's current top type, passed to the entity factory under the
		// "type" key.
		GameDefs.BubbleType type = cannon.clip.peekBubble();

        var entity = world.makeEntityWithType("Bubble", new Dictionary<object, object>() { { "type", (int)type } } );
        Bubble bubble = (Bubble) entity;
        attachNextBubble(bubble);
	}

	private void updateBubblesCountLabel(bool animate)
	{
        // Some cannons have no counter node; then no label is updated.
        if (cannon.bubbleCounterNode != null)
        {
            cannon.bubbleCounterNode.textNode.setText(cannon.clip.numOfBubbles().ToString());
            if (animate)
            {
                cannon.bubbleCounterNode.animate();
            }
        }
	}

    public void receiveMessage(MessangerGameMessage message)
    {
        // Runs on the stage-resolved message. When the clip changed types, both the entity and its
        // node are retyped to the new top, so the next bubble must exist at that point.
        if(cannon.clip.replaceInvalidBubbles())
        {
            cannon.nextShootingBubble.Type = cannon.clip.peekBubble();
            cannon.nextShootingBubble.node.Type = cannon.nextShootingBubble.Type;
        }
    }

	public void clipDidPushBubble(CannonClip clip, GameDefs.BubbleType bubble)
    {
        if(swapping)
            return;

        // When a next bubble exists, only its type is synced to the pushed one. Otherwise a next
        // bubble is created, but only if the clip is non-empty.
        if (cannon.nextShootingBubble != null)
        {
            if (bubble != cannon.nextShootingBubble.Type)
            {
                cannon.nextShootingBubble.Type = bubble;
                cannon.nextShootingBubble.node.Type = bubble;
            }
        }
        else if (cannon.clip.numOfBubbles() > 0)
        {
            setupNextShootingBubble();
        }
    }
}
