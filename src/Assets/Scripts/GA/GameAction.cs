/*
 * Base action with a running flag and one finish path. That path notifies a delegate target and,
 * when the action has no parent, removes it and its children from the manager. Composites set
 * parentAction on their children so the children's own finishing does not remove them.
 */
using UnityEngine;

public class GameAction {
	
	public bool running { get; private set; }
	
	public GameActionDelegate target;
	public GameAction parentAction;
	public bool markToRemove;
	
	public static GameAction createAction() {
		GameAction action = new GameAction();
		GameActionManager.Instance.addAction(action);
		return action;
	}

	public virtual void update(float dt)
	{
	}

	public virtual void run()
	{
		running = true;
	}

	public virtual void finish()
	{
		onFinish();
	}

	public virtual void onFinish()
	{
		running = false;
		// The target is notified before any removal, so a composite can start its next child from
		// inside this call.
		if (target != null) {
			target.gameActionDidFinish(this);
		}

		if (parentAction == null) {
			destroyChildrenActions();
			GameActionManager.Instance.removeAction(this);
		}
	}

	public virtual void destroyChildrenActions()
	{
	}
}
