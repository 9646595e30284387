using UnityEngine;

// Stands for the pause menu's animation curves, which the stand-in's Animator has no data for: each show state slides its
// panel in from its place off screen (x 8, 16, 24, 32 for the pause panel, reward, slot machine, powerup selector), each
// hide state slides it out again; the slot machine's OK and cancel show from "showSlotMachineButtons" on, in place of its
// stop button. The slot machine's powerup list turns a full circle per clip in "SlotMachine_Rotate" and stops at N degrees
// in "rot_N". It stands for one transition of the controller too: the trigger "showSlotMachineButtons" leads there only
// from the shown slot machine.
public class PauseMenuAnimationCurves : MonoBehaviour {
	static readonly string[] showStates = { "showPauseMenu", "showRewardNotification", "showRewardNotificationSlotMachine", "showPowerUpSelector" };
	static readonly string[] hideStates = { "hidePauseMenu", "hideRewardNotification", "hideRewardNotificationSlotMachine", "hidePowerUpSelector" };
	const string slotMachineButtons = "showSlotMachineButtons";

	public Animator animator;
	public GameObject[] panels;
	public GameObject[] slotMachineButtonNodes;
	public GameObject slotMachineStopButton;
	public Animator powerupListAnimator;

	private string animatorState = "";
	private float animatorTime;
	private string shown = "";
	private float shownTime, shownOffset;

	void LateUpdate() {
		string state = Engine.StateName(animator);
		float time = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
		// A new state, or normalized time going back as a state loops or restarts, begins a new
		// run of the curve.
		if (state != animatorState || time < animatorTime) {
			// Entering "showSlotMachineButtons" from the shown slot machine starts its own curve.
			// Anything else there, its own loops included, keeps the running curve and carries on
			// from the time it has reached.
			if (state != slotMachineButtons || shown == showStates[2]) {
				shown = state;
				shownOffset = 0;
			} else {
				shownOffset = shownTime;
			}
		}
		animatorState = state;
		animatorTime = time;
		shownTime = shownOffset + time;

		// OK and cancel stay up while the slot machine hides, so it slides out with the buttons it
		// showed.
		bool buttons = shown == slotMachineButtons || shown == hideStates[2];
		foreach (GameObject button in slotMachineButtonNodes) {
			button.SetActive(buttons);
		}
		slotMachineStopButton.SetActive(!buttons);
		for (int i = 0; i < panels.Length; i++) {
			// x starts at the panel's off-screen place, where any state not its own leaves it. t
			// is clamped so a finished clip holds its end. For the pause panel at t = 0.25, show
			// gives 8 × 0.75 = 6 and hide gives 8 × 0.25 = 2.
			float x = 8f * (i + 1), t = Mathf.Clamp(shownTime, 0f, 1f);
			if (shown == showStates[i]) {
				x *= 1f - t;
			} else if (shown == hideStates[i]) {
				x *= t;
			} else if (shown == slotMachineButtons && i == 2) {
				x = 0;
			}
			panels[i].transform.localPosition = new Vector3(x, 0, 0);
		}

		string rotation = Engine.StateName(powerupListAnimator);
		// "rot_90" gives 90 degrees. Otherwise normalized time 2.25 gives 810 % 360 = 90.
		float z = rotation.StartsWith("rot_") ? float.Parse(rotation.Substring(4)) : powerupListAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime * 360f % 360f;
		powerupListAnimator.transform.localRotation = Quaternion.Euler(0, 0, z);
	}
}
