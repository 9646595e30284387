/*
 * Keeps the player's count of each powerup, loaded from saved preferences on activate and saved
 * again after each change. A collected powerup other than the bonus bubble adds one; a chosen
 * powerup applies its effect and then subtracts one. Pause sends a freeze message with 5 in
 * paramI1 and triggers the clock animation. Bouncing line turns on the cannon's reflection line.
 * The three bubble powerups push a special bubble into the cannon clip and then swap bubbles
 * through the loader.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePowerupManager : MessangerGameMesageReceiver {
	
	public GameMaster gameMaster;
	public MessangerGameMessanger messenger;
	public Dictionary<GameDefs.BubbleType, int> powerupClip;

	public void activate() {
		messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypePowerupCollected, 100);
		messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypePowerupChoosed, 100);

		// A fresh dictionary on each activate keeps the five Add calls below from hitting existing
		// keys.
		powerupClip = new Dictionary<GameDefs.BubbleType, int>();
		activatePowerupsClip();
	}

	public void deactivate() {
		messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypePowerupCollected);
		messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypePowerupChoosed);
	}

	void activatePowerupsClip() {
		// Only these five types become keys, so any type that is collected or chosen must be one
		// of them for the increment or decrement to find it.
		powerupClip.Add(GameDefs.BubbleType.BubbleTypePowerupPause, GameUtils.getPowerupNoFromPrefs(GameDefs.BubbleType.BubbleTypePowerupPause));
		powerupClip.Add(GameDefs.BubbleType.BubbleTypePowerupBouncingLine, GameUtils.getPowerupNoFromPrefs(GameDefs.BubbleType.BubbleTypePowerupBouncingLine));
		powerupClip.Add(GameDefs.BubbleType.BubbleTypePowerupRainbowBubble, GameUtils.getPowerupNoFromPrefs(GameDefs.BubbleType.BubbleTypePowerupRainbowBubble));
		powerupClip.Add(GameDefs.BubbleType.BubbleTypePowerupLaser, GameUtils.getPowerupNoFromPrefs(GameDefs.BubbleType.BubbleTypePowerupLaser));
		powerupClip.Add(GameDefs.BubbleType.BubbleTypePowerupDynamite, GameUtils.getPowerupNoFromPrefs(GameDefs.BubbleType.BubbleTypePowerupDynamite));
	}

	public void receiveMessage(MessangerGameMessage message) {
		if (message.type == GameMessages.MessageTypePowerupCollected) { // Puzzle message

			GameDefs.BubbleType type = (GameDefs.BubbleType)message.paramI1;
			// Bonus bubbles are scored by GameMasterScoring and are not counted here.
			if (type == GameDefs.BubbleType.BubbleTypePowerupBonus) {
				return;
			}

			addPowerupToClip(type);
			GameUtils.savePowerupNo(type, powerupClip[type]);

		} else if (message.type == GameMessages.MessageTypePowerupChoosed) {

			GameDefs.BubbleType type = (GameDefs.BubbleType)message.paramI1;
			switch (type) {
				case GameDefs.BubbleType.BubbleTypePowerupPause:
				MessangerGameMessage msg = messenger.acquireResuseableMessage();
				msg.type = GameMessages.MessageTypeFreezeGameForXSeconds;
				msg.paramI1 = 5;
				messenger.sendMessage(msg);
				gameMaster.sceneNode.powerupClockAnimator.SetTrigger("move");
				break;
				
				case GameDefs.BubbleType.BubbleTypePowerupBouncingLine:
				// Sets the flag that CannonTargeting reads on each update end to draw the bounce
				// line.
				gameMaster.cannon.targeting.showReflectionLine = true;
				break;
				
				case GameDefs.BubbleType.BubbleTypePowerupDynamite:
				// The pushed bubble is followed by a swap with the next bubble through the
				// cannon's loader.
				gameMaster.cannon.clip.pushBubble(GameDefs.BubbleType.BubbleTypeBaloonDynamite);
				gameMaster.cannon.loader.swapBubbleWithNextBubble();
				break;
				
				case GameDefs.BubbleType.BubbleTypePowerupLaser:
				gameMaster.cannon.clip.pushBubble(GameDefs.BubbleType.BubbleTypeBaloonLaser);
				gameMaster.cannon.loader.swapBubbleWithNextBubble();
				break;
				
				case GameDefs.BubbleType.BubbleTypePowerupRainbowBubble:
				gameMaster.cannon.clip.pushBubble(GameDefs.BubbleType.BubbleTypeBaloonRainbow);
				gameMaster.cannon.loader.swapBubbleWithNextBubble();
				break;
			}

			// The decrement runs for every chosen type and checks no lower bound, so a count of 0
			// becomes -1 and is saved that way.
			removePowerUpFromClip(type);
			GameUtils.savePowerupNo(type, powerupClip[type]);

		}
	}

	void addPowerupToClip(GameDefs.BubbleType type) {
		powerupClip[type]++;
	}
	
	void removePowerUpFromClip(GameDefs.BubbleType type) {
		powerupClip[type]--;
	}
}
