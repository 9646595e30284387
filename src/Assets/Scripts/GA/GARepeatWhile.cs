/*
 * Repeats its child while a predicate returns true, checking the predicate before the first run
 * and after each completion. A predicate that is false at the start finishes the action inside
 * run, and the child never runs.
 */
using UnityEngine;

public class GARepeatWhile : GameAction, GameActionDelegate {
	
	public delegate bool predicate();
	
	private GameAction action;
	private predicate predicateDelecate;
	
	public static GARepeatWhile actionWithPredicate(predicate predicateDelegate, GameAction action)
	{
		GARepeatWhile repeatWhile = new GARepeatWhile();
		
		repeatWhile.action = action;
		repeatWhile.action.parentAction = repeatWhile;
		repeatWhile.predicateDelecate = predicateDelegate;
		
		GameActionManager.Instance.addAction(repeatWhile);
		
		return repeatWhile;
	}
	
	public override void run ()
	{
		base.run ();

		if (predicateDelecate()) {
			action.target = this;
			action.run();
		}else {
			onFinish();
		}
	}
	
	public override void onFinish ()
	{
		// The target is cleared so that stopping the child does not run the predicate again
		// through the callback. The running check skips a child that has already ended.
		action.target = null;
		if (action.running) {
			action.finish();
		}
		
		base.onFinish ();
	}
	
	public void gameActionDidFinish(GameAction action)
	{
		// The predicate is checked after every completion, so a true result restarts the child
		// straight away inside this callback.
		if (predicateDelecate()) {
			action.run();
		}else {
			onFinish();
		}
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
