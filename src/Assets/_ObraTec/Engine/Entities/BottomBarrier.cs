/*
 * Wraps a scene node as the stage's bottom barrier entity. prepareUsingParameters reads the node
 * and an active flag from the parameters, shows or hides the node, and enables its box collider to
 * match. It then builds an AttachBodyToNode component at priority 200 without activating it.
 * unprepareUsingGame only drops that component reference.
 */
using System.Collections.Generic;
using UnityEngine;

public class BottomBarrier : Entity, GameEntityPreparable
{
	
	public Rigidbody2D body;
    public GameObject node;
	
	//INTERNAL
	private string entityType;
	private BoxCollider2D collider;

    //components
    public AttachBodyToNode attachBodyToNodeComponent;

    public override string EntityType
    {
		get {
			return "BottomBarrier";
		}
        set
        {
            entityType = value;
        }
    }

    public void prepareUsingParameters(Dictionary<object, object> parameters, Game game)
    {
        // Both keys must be present with these exact types; a missing key or a mismatched boxed
        // type throws.
        bool isActive = (bool)parameters["active"];
        node = (GameObject)parameters["node"];
        body = node.GetComponent<Rigidbody2D>();
        GameUtils.setVisibility(node.transform, isActive);
        collider = node.GetComponent<BoxCollider2D>();
        collider.enabled = isActive;

        //add component to attach node to body
        attachBodyToNodeComponent = new AttachBodyToNode();
        attachBodyToNodeComponent.node = node;
        attachBodyToNodeComponent.rbody = node.GetComponent<Rigidbody2D>();
        attachBodyToNodeComponent.messanger = game.messanger;
        attachBodyToNodeComponent.priority = 200;
    }

    public void unprepareUsingGame(Game game)
    {
        attachBodyToNodeComponent = null;
    }
}
