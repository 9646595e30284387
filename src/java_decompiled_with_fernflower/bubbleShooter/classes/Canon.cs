/*
 * Holds a cannon's scene node, its current and next bubbles, and the helper objects built around
 * it. prepareUsingParameters reads the node, the counter node and the clip from the parameter
 * dictionary. It then creates targeting, four attachment helpers, a loader and a shooter; each
 * points back at this object and shares the game's messanger. Targeting and the swap listener are
 * activated right away, while the loader and shooter are left for GameMaster to activate during
 * play. unprepareUsingGame deactivates what preparation set up and clears the references, so it
 * relies on a prior prepare call.
 */
using System.Collections.Generic;

public class Canon : Entity, GameEntityPreparable {
	public SceneNodeCrossbowNode node;

	public Bubble shootingBubble;

	public Bubble nextShootingBubble;

	/// <summary>
	/// Reset to 0 each time the entity is prepared.
	/// </summary>
	public int firedBubblesCount;

	public SceneNodeBubbleCounterNode bubbleCounterNode;

	public CannonClip clip;

	public CannonShooter shooter;

	public CannonTargeting targeting;

	public CannonLoader loader;

	public CannonSwapBubbleListener swapBubbleListener;

	/// <summary>
	/// The four helpers form one pair per bubble: one copies only the anchor's position
	/// (IgnoreRotation) and the other copies only the cannon body's rotation (IgnorePosition).
	/// </summary>
	public AttachBodyToNode attachShootingBubbleNodeToAnchor;

	public AttachBodyToNode rotateShootingBubbleNodeAfterCannon;

	public AttachBodyToNode attachNextShootingBubbleNodeToAnchor;

	public AttachBodyToNode rotateNextShootingBubbleNodeAfterCannon;

	private string entityType;

	public override string EntityType
	{
		get
		{
			return "Canon";
		}
		set
		{
			this.entityType = value;
		}
	}

	public Canon()
	{
	}

	public void prepareUsingParameters(Dictionary<object, object> parameters, Game game)
	{
		// A missing key throws KeyNotFoundException and a value of the wrong type throws
		// InvalidCastException, so callers must supply all these entries.
		this.node = (SceneNodeCrossbowNode)parameters["node"];
		this.bubbleCounterNode = (SceneNodeBubbleCounterNode)parameters["bubbleCounterNode"];
		this.firedBubblesCount = 0;
		this.clip = (CannonClip)parameters["clip"];
		this.targeting = new CannonTargeting();
		this.targeting.cannon = this;
		this.targeting.messenger = game.messanger;
		this.targeting.activate();
		// Position followers get priority 100 and rotation followers 101, so the two kinds are
		// registered on the messanger at distinct priorities.
		this.attachShootingBubbleNodeToAnchor = new AttachBodyToNode();
		this.attachShootingBubbleNodeToAnchor.node = this.node.shootingBubbleAnchorNode;
		this.attachShootingBubbleNodeToAnchor.IgnoreRotation = true;
		this.attachShootingBubbleNodeToAnchor.messanger = game.messanger;
		this.attachShootingBubbleNodeToAnchor.priority = 100;
		this.rotateShootingBubbleNodeAfterCannon = new AttachBodyToNode();
		this.rotateShootingBubbleNodeAfterCannon.node = this.node.bodyNode.gameObject;
		this.rotateShootingBubbleNodeAfterCannon.IgnorePosition = true;
		this.rotateShootingBubbleNodeAfterCannon.messanger = game.messanger;
		this.rotateShootingBubbleNodeAfterCannon.priority = 101;
		this.attachNextShootingBubbleNodeToAnchor = new AttachBodyToNode();
		this.attachNextShootingBubbleNodeToAnchor.node = this.node.nextShootingBubbleAnchorNode;
		this.attachNextShootingBubbleNodeToAnchor.IgnoreRotation = true;
		this.attachNextShootingBubbleNodeToAnchor.messanger = game.messanger;
		this.attachNextShootingBubbleNodeToAnchor.priority = 100;
		this.rotateNextShootingBubbleNodeAfterCannon = new AttachBodyToNode();
		this.rotateNextShootingBubbleNodeAfterCannon.node = this.node.bodyNode.gameObject;
		this.rotateNextShootingBubbleNodeAfterCannon.IgnorePosition = true;
		this.rotateNextShootingBubbleNodeAfterCannon.messanger = game.messanger;
		this.rotateNextShootingBubbleNodeAfterCannon.priority = 101;
		this.loader = new CannonLoader();
		this.loader.cannon = this;
		this.loader.world = game.world;
		this.loader.messenger = game.messanger;
		this.shooter = new CannonShooter();
		this.shooter.cannon = this;
		this.shooter.messenger = game.messanger;
		// The swap listener is not created here but taken from the node, so it is shared with the
		// scene object and is only linked to this cannon and activated.
		this.swapBubbleListener = this.node.swapBubbleListener;
		this.swapBubbleListener.cannon = this;
		this.swapBubbleListener.activate();
	}

	public void unprepareUsingGame(Game game)
	{
		this.swapBubbleListener.deactivate();
		// The shooter and loader are deactivated only if active, because teardown can happen at
		// any point in play; the swap listener and targeting were activated without condition in
		// prepare and are deactivated the same way.
		if (this.shooter.active())
		{
			this.shooter.deactivate();
		}
		this.shooter = null;
		if (this.loader.active())
		{
			this.loader.deactivate();
		}
		this.loader = null;
		// These helpers are never activated in this class, so they are only dropped.
		this.attachShootingBubbleNodeToAnchor = null;
		this.attachNextShootingBubbleNodeToAnchor = null;
		this.rotateShootingBubbleNodeAfterCannon = null;
		this.rotateNextShootingBubbleNodeAfterCannon = null;
		this.targeting.deactivate();
		this.targeting = null;
		this.clip = null;
		this.bubbleCounterNode = null;
		this.node = null;
	}
}
