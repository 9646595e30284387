/*
 * Runs two child actions and finishes as soon as either one finishes, finishing the other as well.
 * Arrays fold into nested pairs, so in a race of three the first action to finish ends all of
 * them.
 */
using UnityEngine;

public class GARace : GameAction, GameActionDelegate {

	private GameAction action1;
	private GameAction action2;
	
	public static GARace raceWithTwoActions(GameAction action1, GameAction action2)
	{
		GARace race = new GARace();
		race.action1 = action1;
		race.action2 = action2;
		race.action1.parentAction = race;
		race.action2.parentAction = race;

		GameActionManager.Instance.addAction(race);

		return race;
	}

	public static GameAction raceWithActionArray(GameAction[] actions)
	{
		GameAction raceAction = actions[0];
		for (int i = 1; i < actions.Length; i++) {
			raceAction = GARace.raceWithTwoActions(raceAction, actions[i]);
		}
		
		return raceAction;
	}

	public static GameAction raceWithActions(params GameAction[] actions)
	{
		return GARace.raceWithActionArray(actions);
	}
	
	public override void run ()
	{
		base.run ();

		// Targets are set only after both children run, so a child that finishes inside its run
		// does not call back. The branches below handle that case directly.
		action1.run();
		action2.run();
		
		if (action1.running && action2.running) {
			action1.target = this;
			action2.target = this;
		}else if (!action1.running) {
			gameActionDidFinish(action1);
		}else if (!action2.running) {
			gameActionDidFinish(action2);
		}
	}

	public override void finish ()
	{
		action1.target = this;
		action2.target = this;

		action1.finish();
		action2.finish();
		base.finish ();
	}

	public void gameActionDidFinish(GameAction action)
	{
		// Targets are cleared before finishing the loser, so its completion is not reported as a
		// second winner.
		action1.target = null;
		action2.target = null;

		if (action == action1) {
			action2.finish();
		}else {
			action1.finish();
		}
		
		base.onFinish();
	}

	public override void destroyChildrenActions()
	{
		base.destroyChildrenActions ();

		// Removes each child and its descendants from the manager when this top-level race is torn
		// down.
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
