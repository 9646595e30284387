/*
 * Presents a reward popup. setReward shows one, two or all powerup sprites for a reward code and
 * fills selectedRewards. rewardSelected replaces that list with the tapped powerup when choosing
 * is offered, and buttonOkOnClick adds one saved unit for each listed type. On every third visit,
 * confirming also asks AATKit to show a full-screen placement.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneNodeRewardNotificationNode : MonoBehaviour {

	public SpriteRenderer bonusPauseSpriteRenderer;
	public SpriteRenderer bonusBounceSpriteRenderer;
	public SpriteRenderer bonusRainbowSpriteRenderer;
	public SpriteRenderer bonusLaserSpriteRenderer;
	public SpriteRenderer bonusDynamiteSpriteRenderer;
	public SpriteRenderer bonusRippleSpriteRenderer;
	
	public TextMesh text;
	public TextMesh textBottom;
	
	/// <summary>
	/// Visit count passed in by setReward; it is read only by buttonOkOnClick to decide on the
	/// full-screen call.
	/// </summary>
	private int contVisit;
	/// <summary>
	/// Types granted on confirmation; cleared by setReward and by rewardSelected so entries never
	/// pile up across calls.
	/// </summary>
	private List<GameDefs.BubbleType> selectedRewards = new List<GameDefs.BubbleType>();
	
	public void setReward(int reward, int contVisit) {
		Debug.Log ("Reward: " + reward + " contVisit: " + contVisit);
		this.contVisit = contVisit;
		// The bottom line is the same for every code, including unmatched ones.
		textBottom.text = TextLocalizer.Instance.getTranslation ("reward_bottom");
		selectedRewards.Clear();
		// Codes 0 to 4 grant one powerup each, 5 grants bounce plus rainbow, and 6 lets the player
		// pick. Any other code leaves the sprites and text as they were and the list empty, so
		// confirming grants nothing.
		switch (reward) {
		case 0:
			// Every case sets all six renderers, so sprites shown by an earlier call do not stay
			// visible.
			this.bonusPauseSpriteRenderer.enabled = true;
			this.bonusBounceSpriteRenderer.enabled = false;
			this.bonusRainbowSpriteRenderer.enabled = false;
			this.bonusLaserSpriteRenderer.enabled = false;
			this.bonusDynamiteSpriteRenderer.enabled = false;
			this.bonusRippleSpriteRenderer.enabled = false;
			
			// A single reward sits centred at x 0, y 0.22 in local space.
			this.bonusPauseSpriteRenderer.transform.localPosition = new Vector3(0, 0.22f);
			this.text.text = TextLocalizer.Instance.getTranslation ("reward_single");
			selectedRewards.Add (GameDefs.BubbleType.BubbleTypePowerupPause);
			break;
		case 1:
			this.bonusPauseSpriteRenderer.enabled = false;
			this.bonusBounceSpriteRenderer.enabled = true;
			this.bonusRainbowSpriteRenderer.enabled = false;
			this.bonusLaserSpriteRenderer.enabled = false;
			this.bonusDynamiteSpriteRenderer.enabled = false;
			this.bonusRippleSpriteRenderer.enabled = false;
			this.bonusBounceSpriteRenderer.transform.localPosition = new Vector3(0, 0.22f);
			this.text.text = TextLocalizer.Instance.getTranslation ("reward_single");
			selectedRewards.Add (GameDefs.BubbleType.BubbleTypePowerupBouncingLine);
			break;
		case 2:
			this.bonusPauseSpriteRenderer.enabled = false;
			this.bonusBounceSpriteRenderer.enabled = false;
			this.bonusRainbowSpriteRenderer.enabled = true;
			this.bonusLaserSpriteRenderer.enabled = false;
			this.bonusDynamiteSpriteRenderer.enabled = false;
			this.bonusRippleSpriteRenderer.enabled = false;
			this.bonusRainbowSpriteRenderer.transform.localPosition = new Vector3(0, 0.22f);
			this.text.text = TextLocalizer.Instance.getTranslation ("reward_single");
			selectedRewards.Add (GameDefs.BubbleType.BubbleTypePowerupRainbowBubble);
			break;
		case 3:
			this.bonusPauseSpriteRenderer.enabled = false;
			this.bonusBounceSpriteRenderer.enabled = false;
			this.bonusRainbowSpriteRenderer.enabled = false;
			this.bonusLaserSpriteRenderer.enabled = true;
			this.bonusDynamiteSpriteRenderer.enabled = false;
			this.bonusRippleSpriteRenderer.enabled = false;
			this.bonusLaserSpriteRenderer.transform.localPosition = new Vector3(0, 0.22f);
			this.text.text = TextLocalizer.Instance.getTranslation ("reward_single");
			selectedRewards.Add (GameDefs.BubbleType.BubbleTypePowerupLaser);
			break;
		case 4:
			this.bonusPauseSpriteRenderer.enabled = false;
			this.bonusBounceSpriteRenderer.enabled = false;
			this.bonusRainbowSpriteRenderer.enabled = false;
			this.bonusLaserSpriteRenderer.enabled = false;
			this.bonusDynamiteSpriteRenderer.enabled = true;
			this.bonusRippleSpriteRenderer.enabled = false;
			this.bonusDynamiteSpriteRenderer.transform.localPosition = new Vector3(0, 0.22f);
			this.text.text = TextLocalizer.Instance.getTranslation ("reward_single");
			selectedRewards.Add (GameDefs.BubbleType.BubbleTypePowerupDynamite);
			break;
		case 5:
			this.bonusPauseSpriteRenderer.enabled = false;
			this.bonusBounceSpriteRenderer.enabled = true;
			this.bonusRainbowSpriteRenderer.enabled = true;
			this.bonusLaserSpriteRenderer.enabled = false;
			this.bonusDynamiteSpriteRenderer.enabled = false;
			this.bonusRippleSpriteRenderer.enabled = false;
			// Two rewards are spread symmetrically, 0.35 left and right of centre.
			this.bonusBounceSpriteRenderer.transform.localPosition = new Vector3(-0.35f, 0.22f);
			this.bonusRainbowSpriteRenderer.transform.localPosition = new Vector3(0.35f, 0.22f);
			this.text.text = TextLocalizer.Instance.getTranslation ("reward_double");
			selectedRewards.Add (GameDefs.BubbleType.BubbleTypePowerupBouncingLine);
			selectedRewards.Add (GameDefs.BubbleType.BubbleTypePowerupRainbowBubble);
			break;
		// All five powerups are laid out in a row at x -1.4, -0.7, 0, 0.7 and 1.4 (laser, bounce,
		// pause, rainbow, dynamite), with the ripple over the centre pause sprite.
		case 6:
			this.bonusPauseSpriteRenderer.enabled = true;
			this.bonusBounceSpriteRenderer.enabled = true;
			this.bonusRainbowSpriteRenderer.enabled = true;
			this.bonusLaserSpriteRenderer.enabled = true;
			this.bonusDynamiteSpriteRenderer.enabled = true;
			this.bonusRippleSpriteRenderer.enabled = true;
			this.bonusPauseSpriteRenderer.transform.localPosition = new Vector3(0, 0.22f);
			this.bonusBounceSpriteRenderer.transform.localPosition = new Vector3(-0.7f, 0.22f);
			this.bonusRainbowSpriteRenderer.transform.localPosition = new Vector3(0.7f, 0.22f);
			this.bonusLaserSpriteRenderer.transform.localPosition = new Vector3(-1.4f, 0.22f);
			this.bonusDynamiteSpriteRenderer.transform.localPosition = new Vector3(1.4f, 0.22f);
			this.bonusRippleSpriteRenderer.transform.localPosition = new Vector3(0, 0.22f);
			this.text.text = TextLocalizer.Instance.getTranslation ("reward_choose");
			// Pause is preselected, matching the ripple position, so confirming without tapping
			// still grants pause.
			selectedRewards.Add (GameDefs.BubbleType.BubbleTypePowerupPause);
			break;
		}
	}
	
	/// <summary>
	/// Moves the ripple in world space onto the tapped sprite; a tag outside the five known ones
	/// leaves the list empty and the ripple where it was.
	/// </summary>
	public void rewardSelected(ControlSpriteButton button) {
		selectedRewards.Clear ();
		if (button.CompareTag ("powerup_pause")) {
			selectedRewards.Add (GameDefs.BubbleType.BubbleTypePowerupPause);
			bonusRippleSpriteRenderer.transform.position = bonusPauseSpriteRenderer.transform.position;
		} else if (button.CompareTag ("powerup_bounce")) {
			selectedRewards.Add (GameDefs.BubbleType.BubbleTypePowerupBouncingLine);
			bonusRippleSpriteRenderer.transform.position = bonusBounceSpriteRenderer.transform.position;
		} else if (button.CompareTag ("powerup_rainbow")) {
			selectedRewards.Add (GameDefs.BubbleType.BubbleTypePowerupRainbowBubble);
			bonusRippleSpriteRenderer.transform.position = bonusRainbowSpriteRenderer.transform.position;
		} else if (button.CompareTag ("powerup_laser")) {
			selectedRewards.Add (GameDefs.BubbleType.BubbleTypePowerupLaser);
			bonusRippleSpriteRenderer.transform.position = bonusLaserSpriteRenderer.transform.position;
		} else if (button.CompareTag ("powerup_dynamite")) {
			selectedRewards.Add (GameDefs.BubbleType.BubbleTypePowerupDynamite);
			bonusRippleSpriteRenderer.transform.position = bonusDynamiteSpriteRenderer.transform.position;
		} 
	}
	
	public void buttonOkOnClick() {
		foreach(GameDefs.BubbleType rewardBubbleType in selectedRewards) {
			// Each listed type is read from and written back to saved prefs one at a time, so a
			// type listed twice would gain two.
			int existingPowerupNo = GameUtils.getPowerupNoFromPrefs(rewardBubbleType);
			GameUtils.savePowerupNo(rewardBubbleType, existingPowerupNo + 1);
		}
		
		// Visits 3, 6, 9 and so on trigger the full-screen call; 0 never does, since it is
		// excluded before the modulo test.
		if (contVisit > 0 && contVisit % 3 == 0) {
			AATKit.Instance.showFullScreen (null);
		}
	}
}
