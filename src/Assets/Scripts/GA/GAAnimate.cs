/*
 * Starts an Animator clip, by trigger or by state name, and finishes once layer 0 has played
 * through and is not blending. The clip starts only on the first run. update polls the animator
 * every frame while the action is running.
 */
using UnityEngine;

public class GAAnimate : GameAction {
	public delegate void animationDidRun();
	
	public Animator animator;
	public string stateName;
	public string triggerName;
	public float tweenDuration;
	public bool loopAnimation;
	public animationDidRun animationDidRunDelegate;
	
	/// <summary>
	/// Never reset, so a later run marks the action running without playing the clip again.
	/// </summary>
	private bool animPlayed;

	public static GAAnimate createAction() {
		GAAnimate action = new GAAnimate();
		GameActionManager.Instance.addAction(action);
		return action;
	}
	
	public override void run ()
	{
		base.run ();

		if (!animPlayed) {
			// If both a trigger and a state name are set, the trigger is used.
			if (triggerName != null) {
				animator.SetTrigger(triggerName);
			}else if (stateName != null) {
				animator.Play(stateName);
			}
			
			if (animationDidRunDelegate != null) {
				animationDidRunDelegate();
			}
			
			animPlayed = true;
		}
	}

	public override void update(float dt)
	{
		base.update(dt);

		if (!running) {
			return;
		}

		if (stateName == null) {
			// With no state name, any state on layer 0 that reaches normalizedTime 1 ends the
			// action. A looping action never finishes here.
			if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0 && animator.IsInTransition(0) == false && !loopAnimation) {
				finish();
			}
		}else {
			if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0 && animator.IsInTransition(0) == false && !loopAnimation) {
				// The finished state must be the named one, so an earlier state that ends first
				// does not finish the action.
				if (animator.GetCurrentAnimatorStateInfo(0).IsName(stateName)) {
					finish();
				}
			}
		}
	}
}
