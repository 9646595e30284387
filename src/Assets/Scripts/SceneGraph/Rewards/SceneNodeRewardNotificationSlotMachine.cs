/*
 * Runs a five-slot powerup wheel. A tap on stopRotating snaps the stop angle to a 72-degree slot.
 * Update then slows the wheel's animator in proportion to how close its z rotation is to that
 * angle. Near the end it fires a trigger that settles the wheel on the slot and shows the confirm
 * buttons. buttonOkOnClick grants the powerup at the chosen index, and reset restarts spinning.
 */
using UnityEngine;

public class SceneNodeRewardNotificationSlotMachine : MonoBehaviour {

	public TextMesh rewardText;
	public GameObject[] powerups;
	public Animator powerupListAnimator;
	public Animator gamePauseMenuAnimator;
	public GameObject powerupList;
	
	private bool slowDown;
	private float rotation;
	private int selectedPowerUp;
	public int contVisit;
	
	// Use this for initialization
	void Start () {
		rewardText.text = TextLocalizer.Instance.getTranslation ("reward_tap_to_stop");
	}
	
	// Update is called once per frame
	void Update () {
		if (slowDown) {
			float zRotation = this.powerupList.transform.rotation.eulerAngles.z;
			// Speed falls linearly as 1 - z/target: with target 144 and z 72 the animator runs at
			// half speed, and below 0.01 (z above about 142.6) the wheel stops.
			if (zRotation <= rotation) {
				float timeScale = Mathf.Lerp(1.0f, 0.0f, zRotation/rotation);
				if (timeScale < 0.01f) {
					timeScale = 0.0f;
					slowDown = false;
					rewardText.text = TextLocalizer.Instance.getTranslation ("reward_your_reward");
					gamePauseMenuAnimator.SetTrigger ("showSlotMachineButtons");
					// A target of 360, used for slot 0, falls to the default and plays rot_0.
					switch((int)rotation) {
					case 72:
						powerupListAnimator.SetTrigger ("rot_72");
						break;
					case 144:
						powerupListAnimator.SetTrigger ("rot_144");
						break;
					case 216: 
						powerupListAnimator.SetTrigger ("rot_216");
						break;
					case 288:
						powerupListAnimator.SetTrigger ("rot_288");
						break;
					default:
						powerupListAnimator.SetTrigger ("rot_0");
						break;
					}
				} else {
					powerupListAnimator.speed = timeScale;
				}
			}
		}
	}
	
	public void reset() {
		this.slowDown = false;
		this.rewardText.text = TextLocalizer.Instance.getTranslation ("reward_tap_to_stop");
		this.powerupListAnimator.speed = 1.0f;
		this.powerupListAnimator.Play("SlotMachine_Rotate");
		this.gamePauseMenuAnimator.ResetTrigger("showSlotMachineButtons");
	}
	
	public void stopRotating(ControlSpriteButton button) {
		// Taps while the wheel is already slowing down are ignored, so the chosen slot cannot
		// change.
		if (!this.slowDown) {
			SoundSystem.Instance.playSfx("button_pressed");
			this.rewardText.text = string.Empty;
			this.rotation = powerupList.transform.rotation.eulerAngles.z;
			// Example: z 200 gives 200/72 = 2, so slot 2 and target 144; the modulo maps a z of
			// exactly 360 back to slot 0.
			this.selectedPowerUp = ((int)this.rotation / 72) % 5;
			this.rotation = this.selectedPowerUp * 72;
			// A target of 0 becomes 360 so the ratio z/target in Update never divides by zero.
			if (this.rotation == 0)
				this.rotation = 360;
			this.slowDown = true;
		}
	}
	
	public void buttonOkOnClick() {
		GameDefs.BubbleType rewardBubbleType = GameDefs.BubbleType.BubbleTypeMinusOne_;
		if (powerups [this.selectedPowerUp].CompareTag ("powerup_pause")) {
			rewardBubbleType = GameDefs.BubbleType.BubbleTypePowerupPause;
		} else if (powerups [this.selectedPowerUp].CompareTag ("powerup_bounce")) {
			rewardBubbleType = GameDefs.BubbleType.BubbleTypePowerupBouncingLine;
		} else if (powerups [this.selectedPowerUp].CompareTag ("powerup_rainbow")) {
			rewardBubbleType = GameDefs.BubbleType.BubbleTypePowerupRainbowBubble;
		} else if (powerups [this.selectedPowerUp].CompareTag ("powerup_laser")) {
			rewardBubbleType = GameDefs.BubbleType.BubbleTypePowerupLaser;
		} else if (powerups [this.selectedPowerUp].CompareTag ("powerup_dynamite")) {
			rewardBubbleType = GameDefs.BubbleType.BubbleTypePowerupDynamite;
		} 
		
		int existingPowerupNo = GameUtils.getPowerupNoFromPrefs (rewardBubbleType);
		GameUtils.savePowerupNo(rewardBubbleType, existingPowerupNo + 1);
		
		if (this.contVisit > 0 && this.contVisit % 3 == 0) {
			AATKit.Instance.showFullScreen (null);
		}
	}
	
	/// <summary>
	/// The index comes from the wheel angle in stopRotating, so the array entries must be ordered
	/// like the wheel's slots.
	/// </summary>
	public string getSelectedPowerupTag() {
		return powerups[this.selectedPowerUp].tag;
	}
}
