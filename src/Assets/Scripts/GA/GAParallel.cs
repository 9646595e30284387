/*
 * Runs two child actions at once and acts as the delegate target for both, finishing only when
 * both have reported back. Arrays are folded into nested pairs. Because the children have
 * parentAction set, their own finishing does not remove them from the manager. When this action is
 * top level, its destroyChildrenActions removes them.
 */
using UnityEngine;

public class GAParallel : GameAction, GameActionDelegate {
	
	private GameAction action1;
	private GameAction action2;
	private int numOfRunningActions;
	
	public static GAParallel parallelWithTwoActions(GameAction action1, GameAction action2)
	{
		GAParallel parallel = new GAParallel();
		parallel.action1 = action1;
		parallel.action2 = action2;
		parallel.action1.parentAction = parallel;
		parallel.action2.parentAction = parallel;

		GameActionManager.Instance.addAction(parallel);

		return parallel;
	}

	public static GameAction parallelWithActionArray(GameAction[] actions)
	{
		// For example, [a,b,c] gives Parallel(Parallel(a,b),c). A single element is returned as it
		// is, and an empty array throws at index 0.
		GameAction parallelAction = actions[0];
		for (int i = 1; i < actions.Length; i++) {
			parallelAction = GAParallel.parallelWithTwoActions(parallelAction, actions[i]);
		}
		
		return parallelAction;
	}

	public static GameAction parallelWithActions(params GameAction[] actions)
	{
		return GAParallel.parallelWithActionArray(actions);
	}
	
	public override void run ()
	{
		base.run ();

		// The count is set before the children start, because a child that finishes inside its own
		// run calls back at once and decrements it.
		numOfRunningActions = 2;

		action1.target = this;
		action2.target = this;

		action1.run();
		action2.run();
	}

	public override void finish ()
	{
		// Targets are cleared before forcing the children to finish, so their completion does not
		// reach gameActionDidFinish.
		action1.target = null;
		action2.target = null;

		if (action1.running) {
			action1.finish();
		}
		if (action2.running) {
			action2.finish();
		}

		numOfRunningActions = 0;

		base.finish ();
	}

	public void gameActionDidFinish(GameAction action)
	{
		// The count reaches zero on the second callback, and base.onFinish then notifies this
		// action's own target.
		numOfRunningActions--;
		if (numOfRunningActions == 0) {
			action1.target = null;
			action2.target = null;

			base.onFinish();
		}
	}
	
	/// <summary>
	/// Removes each child from the manager after first removing that child's own descendants.
	/// GameAction.onFinish calls this only for a top-level action.
	/// </summary>
	public override void destroyChildrenActions()
	{
		base.destroyChildrenActions ();

		if (action1 != null) {
			action1.destroyChildrenActions();
			GameActionManager.Instance.removeAction(action1);
		}
		if (action2 != null) {
			action2.destroyChildrenActions();
			GameActionManager.Instance.removeAction(action2);
		}
	}
}
