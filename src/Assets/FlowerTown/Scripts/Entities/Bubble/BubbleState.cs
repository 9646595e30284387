/*
 * Runs one bubble's life as a chain of game actions: parking in a cannon slot, flight after a
 * shot, wobble, pop, flying away, and a scored self-destruct. Each public verb builds a sequence
 * with a private factory, stores it in `action`, sets itself as target, and runs it.
 * gameActionDidFinish later clears the stored action. Physics and visuals are coupled through two
 * attach components that are switched in opposite directions. The node follows the body while it
 * flies, and the body follows the node once it is parked. The stopWobbling pause is never stored
 * in `action`; its finish only lifts the wobble block.
 */
using System;
using UnityEngine;

public class BubbleState : GameActionDelegate
{
	public Bubble bubble;
	public MessangerGameMessanger messanger;
	public EntityWorld world;

    /// <summary>
    /// True only when an action is stored and still reports running, so a stored action that has
    /// already ended counts as idle.
    /// </summary>
    private bool actionRunning
    {
        get
        {
            if (action == null)
                return false;
            
            if (action.running)
                return true;
            
            return false;
        }
    }

    /// <summary>
    /// Set when a wobble is cut short. While it is set, wobble() does nothing; it is cleared when
    /// the half-second GADelay started by stopWobbling finishes.
    /// </summary>
    private bool wobblingWasStopped = false;

    private GameAction action;

    public void stopWobbling()
    {
        // Acts only when animator layer 0 is currently in the wobble state; otherwise no trigger
        // is sent and the flag stays unchanged.
        if (bubble.node.animator.GetCurrentAnimatorStateInfo(0).IsName("Bubble_Wobble"))
        {
            bubble.node.animator.SetTrigger("stopWobble");
            wobblingWasStopped = true;

            // The delay is kept local and not assigned to `action`, so it neither cancels nor
            // replaces the current action. gameActionDidFinish recognises it by its GADelay type.
            GADelay action = GADelay.actionWithDuration(0.5f);
            action.target = this;
            action.run();
        }
    }

    public void activate()
    {
    }

    public void deactivate()
    {
        if (actionRunning)
        {
            action.finish();
        }
        action = null;
    }

	/// <summary>
	/// Prepares a bubble parked in the shooting slot. The body is scaled, the node is driven by the
	/// body, the object is on the Bullet layer, the wobble collider is on, and physics stays
	/// disabled until shoot's start block enables it.
	/// </summary>
	public void load()
	{
        bubble.setBodyRadiusScale(GameDefs.BubbleBodyScale);
		bubble.state.attachNodeToBody();

        bubble.node.bubblePhysics.layer = LayerMask.NameToLayer("Bullet");
        bubble.node.wobbleCollider.gameObject.SetActive(true);
        GameUtils.setRBodyEnabled(bubble.node.rbody, false);

        bubble.node.load();
	}

    /// <summary>
    /// Same setup as load, but it finishes with node.load2; CannonLoader uses it for the
    /// next-bubble slot.
    /// </summary>
    public void load2()
    {
        bubble.setBodyRadiusScale(GameDefs.BubbleBodyScale);
        bubble.state.attachNodeToBody();
      
        bubble.node.bubblePhysics.layer = LayerMask.NameToLayer("Bullet");
        bubble.node.wobbleCollider.gameObject.SetActive(true);
        GameUtils.setRBodyEnabled(bubble.node.rbody, false);

        bubble.node.load2();
    }

	public void shoot()
	{
		action = shootAction();
        action.target = this;
        action.run();
	}

    public void shootAndDestroy()
    {
        action = shootAndDestroyAction();
        action.target = this;
        action.run();
    }

	public void wobble()
	{      
        // Wobbles requested during the post-stop pause are dropped rather than queued.
        if(wobblingWasStopped)
            return;

        if (actionRunning)
        {
            action.finish();
        }

        action = wobbleAction();
        action.target = this;
        action.run();
	}

	public void pop()
	{
		if (actionRunning)
        {
			action.finish();
        }

        action = popAction();
        action.target = this;
        action.run();
	}

    public void flyAway()
    {
        if (actionRunning)
        {
            action.finish();
        }
        
        action = flyAwayAction();
        action.target = this;
        action.run();
    }

    public void gleam()
    {
        // Gleams only while no action is stored, so the gleam does not overlap a shot, pop, wobble
        // or fly-away sequence.
        if (action == null)
        {
            bubble.node.gleam();
        }
    }

    public void gameActionDidFinish(GameAction action)
    {
        // A finished GADelay is taken as the end of the stopWobbling pause. Any other finished
        // action is treated as the stored one, so its reference is released.
        if(action is GADelay)
        {
            wobblingWasStopped = false;
        }
        else
        {
            this.action = null;
        }
    }

    /// <summary>
    /// Used once the bubble is parked, so the rigidbody tracks the node. The opposite component is
    /// turned off first so the two do not overwrite each other on each update-end.
    /// </summary>
    private void attachBodyToNode()
    {
        if (bubble.attachNodeToBodyComponent.Active)
        {
            bubble.attachNodeToBodyComponent.deactivate();
        }
        if (!bubble.attachBodyToNodeComponent.Active)
        {
            bubble.attachBodyToNodeComponent.activate();
        }
    }

    /// <summary>
    /// Used while the body moves under physics, so the visible node tracks the rigidbody.
    /// </summary>
    private void attachNodeToBody()
    {
        if (bubble.attachBodyToNodeComponent.Active)
        {
            bubble.attachBodyToNodeComponent.deactivate();
        }
        if (!bubble.attachNodeToBodyComponent.Active)
        {
            bubble.attachNodeToBodyComponent.activate();
        }
    }

	private GameAction wobbleAction()
	{
		GAAnimate wobble = GAAnimate.createAction();
        wobble.animator = bubble.node.animator;
		wobble.stateName = "Bubble_Wobble";

        return wobble;
	}

	/// <summary>
	/// Sequence: a 0.1 s idle, then launch, then wait for a qualifying contact, then park the body,
	/// then play the collide animation.
	/// </summary>
	private GameAction shootAction()
	{
        GADelay idle = GADelay.actionWithDuration(0.1f);
        
        GABlock start = GABlock.actionWithBlock(() => {
            Vector3 shotVelocity = new Vector3(0, GameDefs.ShootingBubbleSpeed);
            // Turns the upward speed by the body's z rotation. For example, (0, S) at rotation 30
            // becomes about (-0.5S, 0.87S).
            shotVelocity = Quaternion.Euler(0, 0, bubble.node.rbody.rotation) * shotVelocity;
            GameUtils.setRBodyEnabled(bubble.node.rbody, true);
            bubble.node.rbody.velocity = shotVelocity;

            attachNodeToBody();
        });

        GAWaitForContact contact = GAWaitForContact.createAction();
        contact.messanger = messanger;
        contact.body = bubble.node.rbody;
        contact.entity = bubble;
        contact.priority = 110;
        // Checks the entity behind whichever body is kinematic (bodyA if kinematic, else bodyB).
        // Flight stops only on a bubble placed in the grid (both indices not -1) whose type
        // collides with shooting bubbles, or on the TopBarrier; any other contact is ignored.
        contact.predicateDelegate = ((bodyA, bodyB, collision, contactHelperA, contactHelperB) => {
            bool result = false;

            Entity entity = bodyA.isKinematic ? contactHelperA.entity : contactHelperB.entity;
            if(entity is Bubble)
            {
                Bubble bubble = (Bubble) entity;
                if (bubble.rowIdx != -1 && bubble.columnIdx != -1 && 
                    GameDefs.BubbleTypeInfos[(int)bubble.Type].collidesWithShootingBubble)
                {
                    result = true;
                }
            }
            else if(entity is TopBarrier)
            {
                result = true;
            }

            return result;
        });

        GAAnimate freeze = GAAnimate.createAction();
        freeze.animator = bubble.node.animator;
        freeze.stateName = "Bubble_Collide";

        GABlock end = GABlock.actionWithBlock(() => {
            GameUtils.setRBodyEnabled(bubble.node.rbody, false);
            attachBodyToNode();

            // Restores the full radius after the reduced BubbleBodyScale used while the bubble sat
            // in the cannon and flew.
            bubble.setBodyRadiusScale(1.0f);
        });

        // `end` precedes `freeze`, so the body is stopped and attached before the collide
        // animation plays.
        return GASequence.sequenceWithActions(idle, start, contact, end, freeze);
	}

	/// <summary>
	/// Disables physics, plays the pop animation, then removes the entity from the world.
	/// </summary>
	private GameAction popAction()
	{
        GABlock startPopping = GABlock.actionWithBlock(() => {
            GameUtils.setRBodyEnabled(bubble.node.rbody, false);
        });

        GAAnimate pop = GAAnimate.createAction();
        pop.animator = bubble.node.animator;
        pop.stateName = "Bubble_Pop";

        GABlock endPopping = GABlock.actionWithBlock(() => {
            world.unmakeEntity(bubble);
        });

        return GASequence.sequenceWithActions(startPopping, pop, endPopping);
	}

    private GameAction flyAwayAction()
    {
        GABlock flyAway = GABlock.actionWithBlock(() => {
            attachNodeToBody();
            GameUtils.setRBodyEnabled(bubble.node.rbody, true);
            // The Dead layer keeps the falling bubble apart from the Bullet-layer collisions used
            // while shooting.
            bubble.node.bubblePhysics.layer = LayerMask.NameToLayer("Dead");

            // The deviation is uniform in [-A, A] degrees, where A is ShootingBubbleFlyAwayAngle,
            // so the launch points up within that cone.
            float deviation = UnityEngine.Random.Range(-1.0f, 1.0f) * GameDefs.ShootingBubbleFlyAwayAngle; 
            Vector2 shootingVelocity = new Vector2(0, GameDefs.ShootingBubbleFlyAwaySpeed);
            shootingVelocity = Quaternion.Euler(0, 0, deviation) * shootingVelocity;

            bubble.node.rbody.gravityScale = GameDefs.ShootingBubbleFlyAwayGravityScale;
            bubble.node.rbody.velocity = shootingVelocity;
        });

        // The pop animation starts right after launch, so the bubble pops while it is falling.
        GAAnimate pop = GAAnimate.createAction();
        pop.animator = bubble.node.animator;
        pop.stateName = "Bubble_Pop";

        GABlock endPopping = GABlock.actionWithBlock(() => {
            world.unmakeEntity(bubble);
        });

        return GASequence.sequenceWithActions(flyAway, pop, endPopping);
    }

	/// <summary>
	/// Launches the bubble at 5 units/s along the cannon's rotation with gravity 1 on the Dead
	/// layer. After a randomised wait it pops fast, reports its position for scoring, and is
	/// removed.
	/// </summary>
	private GameAction shootAndDestroyAction()
    {
        GABlock flyAway = GABlock.actionWithBlock(() => {
            bubble.node.gameObject.layer = LayerMask.NameToLayer("Dead");

            Vector2 shootingVelocity = new Vector2(0, 5);
            shootingVelocity = Quaternion.Euler(0, 0, bubble.node.rbody.rotation) * shootingVelocity;
            bubble.node.rbody.velocity = shootingVelocity;
            bubble.node.rbody.gravityScale = 1.0f;

            GameUtils.setRBodyEnabled(bubble.node.rbody, true);

            attachNodeToBody();
        });

        // The wait is start ± variance. For example, a start of 1 and a variance of 0.3 give
        // anywhere from 0.7 s to 1.3 s.
        GADelay waitBeforePop = GADelay.actionWithDuration(GameDefs.ShootAndDestroyWaitTimeStart + UnityEngine.Random.Range(-1.0f, 1.0f) * GameDefs.ShootAndDestroyWaitTimeVariance);

        // Reads the position when this step runs, after the pop animation, so the score message
        // marks where the bubble ended up. paramF1/paramF2 carry x and y.
        GABlock accumulateScore = GABlock.actionWithBlock(() => {
            Vector2 position = (Vector2)bubble.node.transform.position;

            var message = messanger.acquireResuseableMessage();
            message.type = GameMessages.MessageTypeUnusedBubbleDestroyed;
            message.paramF1 = position.x;
            message.paramF2 = position.y;
            messanger.sendMessage(message);
        });

        GAAnimate pop = GAAnimate.createAction();
        pop.animator = bubble.node.animator;
        pop.stateName = "Bubble_PopFast";

        GABlock endPopping = GABlock.actionWithBlock(() => {
            world.unmakeEntity(bubble);
        });

        return GASequence.sequenceWithActions(flyAway, waitBeforePop, pop, accumulateScore, endPopping);
    }
}
