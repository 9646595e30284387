/*
 * Game entity for one bubble. prepareUsingParameters clones a shared prefab instance into a scene
 * node under the shooting space and makes its rigidbody kinematic. It puts the physics child on
 * the Stage layer, wires two attach components between body and node plus a BubbleState, and
 * activates the state and the body-to-node component. unprepareUsingGame deactivates whichever are
 * active and drops the references. StageGrid sets rowIdx and columnIdx, which stay -1 while the
 * bubble is not placed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bubble : Entity, GameEntityPreparable {

	public Rigidbody2D body;
	public int rowIdx;
	public int columnIdx;
	public bool shotFromCanon;
    public SceneNodeBubbleNode node;
    private GameDefs.BubbleType type;
    public BubbleState state;
    public AttachBodyToNode attachBodyToNodeComponent;
    public AttachNodeToBody attachNodeToBodyComponent;

	//INTERNAL
	private string entityType;
    private float defaultRadius;
    /// <summary>
    /// Shared template, created from the Resources prefab on the first prepare, moved to (0, 100),
    /// and cloned for every bubble after that.
    /// </summary>
    public static GameObject stampObject;

    public GameDefs.BubbleType Type {
        get
        {
            return type;
        }
        // Also pushes the type to the node, so it can be set only after prepareUsingParameters has
        // created the node.
        set
        {
            type = value;
            node.Type = type;
        }
    }
    
    public override string EntityType {
		get {
			return "Bubble";
		}
        set
        {
            entityType = value;
        }
    }

    public void prepareUsingParameters(Dictionary<object, object> parameters, Game game)
    {
        if (parameters != null)
        {
            // Unboxed as int before converting to the enum, since unboxing a boxed int straight to
            // the enum type throws; the field is written directly because the node does not exist
            // yet.
            type = (GameDefs.BubbleType)(int)parameters["type"];
        }
		rowIdx = -1;
		columnIdx = -1;

        if(stampObject == null)
        {
            stampObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Bubble/Bubble"));
            stampObject.transform.position = new Vector3(0f, 100f);
        }

        //create node
        node = Object.Instantiate(stampObject).GetComponent<SceneNodeBubbleNode>();
        node.bubbleEntity = this;
		node.game = game;
        node.transform.parent = game.scene.shootingSpaceNode.transform;
        node.Type = type;

        //body
        body = node.rbody;
        body.isKinematic = true;

        node.bubblePhysics.layer = LayerMask.NameToLayer("Stage");
        CircleCollider2D bubBlePhysicsCircleCollider = node.bubblePhysics.GetComponent<CircleCollider2D>();
        // Cached so that setBodyRadiusScale scales from the original radius rather than
        // compounding earlier scales.
        defaultRadius = bubBlePhysicsCircleCollider.radius;

        //add components to attach node to body

        attachBodyToNodeComponent = new AttachBodyToNode();
        attachBodyToNodeComponent.node = node.gameObject;
        attachBodyToNodeComponent.rbody = body;
        attachBodyToNodeComponent.messanger = game.messanger;
        attachBodyToNodeComponent.priority = 150;
        attachBodyToNodeComponent.activate();

        attachNodeToBodyComponent = new AttachNodeToBody();
        attachNodeToBodyComponent.node = node.gameObject;
        attachNodeToBodyComponent.rbody = body;
        attachNodeToBodyComponent.IgnoreRotation = true;
        attachNodeToBodyComponent.messanger = game.messanger;
        attachNodeToBodyComponent.priority = 150;

        //state
        state = new BubbleState();
        state.bubble = this;
        state.world = game.world;
        state.messanger = game.messanger;
        state.activate();
    }

    public void unprepareUsingGame(Game game)
    {
        state.deactivate();
        state = null;

        if (attachBodyToNodeComponent.Active)
        {
            attachBodyToNodeComponent.deactivate();
        }
        attachBodyToNodeComponent = null;

        if (attachNodeToBodyComponent.Active)
        {
            attachNodeToBodyComponent.deactivate();
        }
        attachNodeToBodyComponent = null;
    }
    
    /// <summary>
    /// Example: a default radius of 0.5 with scale 0.8 gives 0.4, and a later call with 1 restores
    /// 0.5.
    /// </summary>
    public void setBodyRadiusScale(float bubbleBodyScale)
    {
        node.circleCollider.radius = defaultRadius * bubbleBodyScale;
    }
}
