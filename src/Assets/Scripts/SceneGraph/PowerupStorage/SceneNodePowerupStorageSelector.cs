/*
 * Shows how many of each powerup remain and reports a pick. Assigning GamePowerupManager takes its
 * powerupClip counts and fills every button's counter. powerupPressed maps the button's tag to a
 * bubble type and passes it, as an int, with its count to target. The manager must be assigned
 * before any press, since powerupClip is set only by that setter.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneNodePowerupStorageSelector : MonoBehaviour {
	
	public PowerupStorageSelectorProtocol target;
	public TextMesh[] powerupsCounterNo;
	public GameObject[] powerupsButtons;
	
	private Dictionary <GameDefs.BubbleType, int> powerupClip;
	private int selectedPowerup;
	private GamePowerupManager gamePowerupManager;
	
	public int SelectedPowerup {
		get { 
			return selectedPowerup; 
		}
	}
	
	public GamePowerupManager GamePowerupManager {
		get { 
			return gamePowerupManager; 
		}
		set { 
			this.gamePowerupManager = value; 
			this.powerupClip = this.gamePowerupManager.powerupClip;
			
			this.setCountsForPowerups();
		}
	}
	
	public void setCountsForPowerups() {
		foreach (GameObject powerup in powerupsButtons) {
			// Each button's counter is the TextMesh with the same tag; getCounterForTag returns
			// null when none matches.
			TextMesh powerupCounter = this.getCounterForTag(powerup.tag);
			GameDefs.BubbleType powerupType = this.getPowerupTypeForTag(powerup);
			int powerupNo = this.powerupClip[powerupType];
			powerupCounter.text = powerupNo.ToString();
		}
	}
	
	private GameDefs.BubbleType getPowerupTypeForTag(GameObject go) {
		if(go.CompareTag("powerup_pause")) {
			return GameDefs.BubbleType.BubbleTypePowerupPause;
		} else if(go.CompareTag("powerup_bounce")) {
			return GameDefs.BubbleType.BubbleTypePowerupBouncingLine;
		} else if(go.CompareTag("powerup_rainbow")) {
			return GameDefs.BubbleType.BubbleTypePowerupRainbowBubble;
		} else if(go.CompareTag("powerup_laser")) {
			return GameDefs.BubbleType.BubbleTypePowerupLaser;
		} else if(go.CompareTag("powerup_dynamite")) {
			return GameDefs.BubbleType.BubbleTypePowerupDynamite;
		}
		// Tags outside the five known ones map here, so the count lookup needs an entry for this
		// type too.
		return GameDefs.BubbleType.BubbleTypeMinusOne_;
	}	
	
	private TextMesh getCounterForTag(string tag) {
		foreach (TextMesh counter in powerupsCounterNo) {
			if(counter.CompareTag(tag))
				return counter;
		}
		return null;
	}
	
	public void powerupPressed(ControlSpriteButton button) {
		selectedPowerup = (int) getPowerupTypeForTag(button.gameObject);
		int noLeftPowerups = powerupClip[(GameDefs.BubbleType) selectedPowerup];
		if(target != null) {
			target.powerupSelected(selectedPowerup, noLeftPowerups);
		}
	}
	
}
