/*
 * Public references to the parts of the game screen: walls, barriers and their decorations, stage,
 * effects, shooting pad and space, HUD stripe, score and bubble counter, pause button, powerup
 * clock and storage, crossbow, background and particle system.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneNodeGameSceneNode : SceneEnabler {
	public Animator powerupClockAnimator;
	public int identifier;
	public SceneNodePowerupStorageNode powerUpStorageNode;
	public SceneNodeCrossbowNode crossbow;
	public GameObject topBarrierNode;
	public GameObject stage;
	public GameObject leftWallBodyNode;
	public GameObject rightWallBodyNode;
	public GameObject topBarrierDecorationNode;
	public GameObject topBarrierDecorationAux1Node;
	public GameObject topBarrierDecorationAux2Node;
	public GameObject bottomBarrierNode;
	public GameObject effectsNode;
	public GameObject shootingPadNode;
	public GameObject shootingSpaceNode;
	public GameObject hudStripeNode;
	public SpriteRenderer leftWallNode;
	public SpriteRenderer rightWallNode;
	public SpriteRenderer background;
	public SceneNodeBubbleCounterNode bubbleCounterNode;
	public SceneNodeTextWithLabelNode scoreNode;
	public ControlSpriteButton pauseButton;
	public ParticleSystem particleSystem;
}
