/*
 * Holds the shared message type objects used by the game's messaging, one static field per event.
 * GameMessageTypesInit builds each one from a numeric GameMessageTypeId and a name through
 * messageWithIdentifier, and GameMessageTypesDeinit sets every field back to null. The fields are
 * null before Init runs and again after Deinit, so anything that sends or listens for these
 * messages must run between the two calls.
 */
using UnityEngine;

public class GameMessages {
	public static MessangerGameMessageType MessageTypeUpdateStart = null; // sent from the update method
	public static MessangerGameMessageType MessageTypeUpdateEnd = null; // sent from the late update method
	public static MessangerGameMessageType MessageTypeGameOver = null; // used when game is over
	public static MessangerGameMessageType MessageTypeTargetFound = null; // used when user puts target into overlay (current frame) or when level is chosen
	public static MessangerGameMessageType MessageTypeTargetMoved = null; // used when target has moved
	public static MessangerGameMessageType MessageTypeTargetLost = null; // used when target gets out of sight
	public static MessangerGameMessageType MessageTypeShoot = null; // dispatched from ShootingControls when player taps to shoot
	public static MessangerGameMessageType MessageTypeStageResolved = null;
	public static MessangerGameMessageType MessageTypeStageHitBarrier = null; // hit barrier messages 
	public static MessangerGameMessageType MessageTypeBubbleDestroyed = null;
	public static MessangerGameMessageType MessageTypeUnusedBubbleDestroyed = null;
	public static MessangerGameMessageType MessageTypeBubbleGroupDestroyed = null; // used when a group of same color bubbles is destroyed
	public static MessangerGameMessageType MessageTypeBubbleFloatingGroupDestroyed = null;
	public static MessangerGameMessageType MessageTypeShootingBubbleHitStage = null;
	public static MessangerGameMessageType MessageTypePowerupChoosed = null;
	public static MessangerGameMessageType MessageTypePowerupCollected = null; // used when a powerup gets collected
	public static MessangerGameMessageType MessageTypeFreezeGameForXSeconds = null; // used when we need to temporary "stop the game" (e.g. playing an animation)


	/// <summary>
	/// Assigns all seventeen fields, each with its own distinct id, and casts every result to the
	/// field type. A field read before this runs is still null.
	/// </summary>
	public static void GameMessageTypesInit() {
		// The update pair takes ids 0 and 1 and game over takes 3; id 2 is not assigned here.
		MessageTypeUpdateStart = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(0), "UpdateStart");
		MessageTypeUpdateEnd = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(1), "UpdateEnd");

		MessageTypeGameOver = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(3), "GameOver");

		// MARKERS
		MessageTypeTargetFound = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(100), "TargetFound");
		MessageTypeTargetMoved = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(101), "TargetMoved");
		MessageTypeTargetLost = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(102), "TargetLost");

		// Marker messages use ids 100 to 102, shooting and stage messages 103 to 105, and ids 106
		// to 109 are left unassigned.
		MessageTypeShoot = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(103), "Shoot");
		MessageTypeStageResolved = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(104), "StageResolved");

		// Bubble messages
		MessageTypeStageHitBarrier = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(105), "StageHitBarrier");

		// Bubble and powerup messages take 110 to 117 in numeric order, which puts
		// PowerupCollected (114) ahead of ShootingBubbleHitStage (115), unlike their order in the
		// field declarations.
		MessageTypeBubbleDestroyed = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(110), "BubbleDestroyed");
		MessageTypeUnusedBubbleDestroyed = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(111), "UnusedBubbleDestroyed");
		MessageTypeBubbleGroupDestroyed = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(112), "BubbleGroupDestroyed");
		MessageTypeBubbleFloatingGroupDestroyed = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(113), "BubbleFloatingGroupDestroyed");
		MessageTypePowerupCollected = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(114), "PowerupCollected");
		MessageTypeShootingBubbleHitStage = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(115), "ShootingBubbleHitStage");
		MessageTypePowerupChoosed = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(116), "PowerupChoosed");
		MessageTypeFreezeGameForXSeconds = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(117), "FreezeGameForXSeconds");

}

	/// <summary>
	/// Clears each of the seventeen fields set by Init, so any later access sees null until Init
	/// runs again. A reference that other code copied earlier is not affected by this.
	/// </summary>
	public static void GameMessageTypesDeinit() {
		MessageTypeUpdateStart = null;
		MessageTypeUpdateEnd = null;
		MessageTypeGameOver = null;
		MessageTypeTargetFound = null;
		MessageTypeTargetMoved = null;
		MessageTypeTargetLost = null;
		MessageTypeShoot = null;
		MessageTypeStageResolved = null;
		MessageTypeStageHitBarrier = null;
		MessageTypeBubbleDestroyed = null;
		MessageTypeUnusedBubbleDestroyed = null;
		MessageTypeBubbleGroupDestroyed = null;
		MessageTypeBubbleFloatingGroupDestroyed = null;
		MessageTypePowerupCollected = null;
		MessageTypeShootingBubbleHitStage = null;
		MessageTypePowerupChoosed = null;
		MessageTypeFreezeGameForXSeconds = null;
	}

}
