/*
 * Reruns its child every time the child finishes. It ends only when it is finished from outside,
 * and at that point it detaches the child and finishes it first.
 */
using UnityEngine;

public class GARepeatForever : GameAction, GameActionDelegate {
	
	private GameAction action;
	
	public static GARepeatForever actionWithAction(GameAction action)
	{
		GARepeatForever repeatForever = new GARepeatForever();
		
		repeatForever.action = action;
		repeatForever.action.parentAction = repeatForever;
		
		GameActionManager.Instance.addAction(repeatForever);
		
		return repeatForever;
	}

	public override void run ()
	{
		base.run ();
		
		action.target = this;
		action.run();
	}
	
	public override void onFinish ()
	{
		// Clearing the target first stops the child's forced finish from restarting it through
		// gameActionDidFinish.
		action.target = null;
		action.finish();
		
		base.onFinish ();
	}

	public void gameActionDidFinish(GameAction action)
	{
		// The parameter hides the field. It is the child that just finished, and it is started
		// again here.
		action.run();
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
