/*
 * Wraps a child action so that one run of it can be skipped. While running, skip forces the child
 * to finish, which ends this action through the callback. While idle, skip makes the next run
 * finish at once without running the child. The flag clears on every finish, so only one run is
 * skipped.
 */
using UnityEngine;

public class GASkipOnceModifier : GameAction, GameActionDelegate
{
	private GameAction action;
	private bool skipNextRun;
	
	public static GASkipOnceModifier skipOnceWithAction(GameAction action)
	{
		GASkipOnceModifier skipOnce = new GASkipOnceModifier();
		
		skipOnce.action = action;
		skipOnce.action.parentAction = skipOnce;
		skipOnce.skipNextRun = false;
		
		GameActionManager.Instance.addAction(skipOnce);
		
		return skipOnce;
	}
	
	public void skip() {
		if (running) {
			// The child's target is this action, so finishing it calls gameActionDidFinish, which
			// ends this action too.
			action.finish();
		} else
		{
			skipNextRun = true;
		}
	}
	
	public override void run ()
	{
		base.run ();
		
		if (skipNextRun) {
			onFinish();
		}else {
			action.target = this;
			action.run();
		}
	}
	
	public override void finish ()
	{
		// The target is cleared so the child's forced finish is not reported back, and this action
		// then finishes through base.finish.
		action.target = null;
		action.finish();
		base.finish ();
	}
	
	public override void onFinish ()
	{
		skipNextRun = false;
		base.onFinish ();
	}
	
	public void gameActionDidFinish(GameAction action)
	{
		action.target = null;
		onFinish();
	}
	
	public override void destroyChildrenActions()
	{
		base.destroyChildrenActions ();
		
		if (action != null) {
			action.destroyChildrenActions();
			GameActionManager.Instance.removeAction(action);
		}
	}
}
