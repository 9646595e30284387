/*
 * Keeps the top barrier's physics body and node in step with the scene. An AttachBodyToNode ties
 * the node's Rigidbody2D to the node, and an AttachNodeToNode makes the node follow trackedNode.
 * Both are applied once right away, then activated on the messanger at priorities 200 and 190.
 * Teardown deactivates them in the reverse order.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopBarrier : Entity, GameEntityPreparable {
	public global::UnityEngine.GameObject node;

	public Rigidbody2D body;

	private string entityType;

	private AttachBodyToNode attachBodyToNodeComponent;

	private AttachNodeToNode attachNodeToNodeComponent;

	public override string EntityType
	{
		get
		{
			return "TopBarrier";
		}
		set
		{
			this.entityType = value;
		}
	}

	public TopBarrier()
	{
	}

	public void prepareUsingParameters(Dictionary<object, object> parameters, Game game)
	{
		// trackedNode is only passed to the node-following helper and is not stored.
		global::UnityEngine.GameObject trackedNode = (global::UnityEngine.GameObject)parameters["trackedNode"];
		this.node = (global::UnityEngine.GameObject)parameters["node"];
		this.body = this.node.GetComponent<Rigidbody2D>();
		// The node is put on the "Stage" layer before its helpers are created.
		this.node.layer = LayerMask.NameToLayer("Stage");
		this.attachBodyToNodeComponent = new AttachBodyToNode();
		this.attachBodyToNodeComponent.node = this.node;
		this.attachBodyToNodeComponent.rbody = this.body;
		this.attachBodyToNodeComponent.messanger = game.messanger;
		this.attachBodyToNodeComponent.priority = 200;
		this.attachBodyToNodeComponent.apply();
		this.attachBodyToNodeComponent.activate();
		this.attachNodeToNodeComponent = new AttachNodeToNode();
		this.attachNodeToNodeComponent.attachedNode = this.node;
		this.attachNodeToNodeComponent.node = trackedNode;
		this.attachNodeToNodeComponent.messanger = game.messanger;
		this.attachNodeToNodeComponent.priority = 190;
		this.attachNodeToNodeComponent.apply();
		this.attachNodeToNodeComponent.activate();
	}

	public void unprepareUsingGame(Game game)
	{
		this.attachNodeToNodeComponent.deactivate();
		this.attachNodeToNodeComponent = null;
		this.attachBodyToNodeComponent.deactivate();
		this.attachBodyToNodeComponent = null;
	}
}
