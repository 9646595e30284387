/*
 * Runs two child actions one after the other: it starts the second when the first reports back,
 * and finishes when the second does. Longer arrays fold to the left, so [a,b,c] becomes
 * Sequence(Sequence(a,b),c) and runs a, b and c in order.
 */
using UnityEngine;

public class GASequence : GameAction, GameActionDelegate {
	
	private GameAction action1;
	private GameAction action2;
	
	public static GASequence sequenceWithTwoActions(GameAction action1, GameAction action2)
	{
		GASequence sequence = new GASequence();
		sequence.action1 = action1;
		sequence.action2 = action2;
		sequence.action1.parentAction = sequence;
		sequence.action2.parentAction = sequence;

		GameActionManager.Instance.addAction(sequence);

		return sequence;
	}

	public static GameAction sequenceWithActionArray(GameAction[] actions)
	{
		GameAction sequenceAction = actions[0];
		for (int i = 1; i < actions.Length; i++) {
			sequenceAction = GASequence.sequenceWithTwoActions(sequenceAction, actions[i]);
		}
		
		return sequenceAction;
	}

	public static GameAction sequenceWithActions(params GameAction[] actions)
	{
		return GASequence.sequenceWithActionArray(actions);
	}
	
	public override void run ()
	{
		base.run ();

		// Only the first child is targeted and started here. The second gets its target when it
		// begins.
		action1.target = this;
		action1.run();
	}

	public override void finish ()
	{
		// Each running child's target is cleared before forcing it to finish, so its callback
		// neither moves the sequence on nor finishes it again. A child that is not running is
		// skipped.
		if (action1.running) {
			action1.target = null;
			action1.finish();
		}
		
		if (action2.running) {
			action2.target = null;
			action2.finish();
		}
		base.finish ();
	}

	public void gameActionDidFinish(GameAction action)
	{
		// Any action other than action1 is treated as the second child finishing.
		if (action == action1) {
			action1.target = null;

			action2.target = this;
			action2.run();
		}else {
			action2.target = null;
			base.onFinish();
		}
	}

	public override void destroyChildrenActions()
	{
		base.destroyChildrenActions ();

		// Removes both children and their descendants from the manager when this top-level
		// sequence is torn down.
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
