/*
 * Finishes once the update deltas added up since run reach the set time.
 */
using UnityEngine;

public class GADelay : GameAction {
	
	public float time;
	
	private float dTime;
	
	public static GADelay actionWithDuration(float time)
	{
		GADelay action = new GADelay();
		action.time = time;
		action.dTime = 0.0f;

		GameActionManager.Instance.addAction(action);

		return action;
	}

	public override void run()
	{
		base.run();
		// Reset on each run so that every run waits the full time again.
		dTime = 0.0f;
	}
	
	public override void update(float dt)
	{
		base.update(dt);
		
		if (running) {
			dTime += dt;
			
			// A frame that overshoots still ends the action. A time of 0 ends it on the first
			// update after run.
			if (dTime >= time) {
				onFinish();
			}
		}
	}
}
