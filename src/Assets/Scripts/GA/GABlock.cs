/*
 * Runs a delegate and finishes at once, so the whole action completes inside the same run call
 * that started it.
 */
using UnityEngine;

public class GABlock : GameAction {
	
	public delegate void block();
	
	private block blockDelegate;
	
	public static GABlock actionWithBlock(block blockDelegate)
	{
		GABlock action = new GABlock();
		action.blockDelegate = blockDelegate;
		GameActionManager.Instance.addAction(action);
		return action;
	}
	
	public override void run ()
	{
		base.run ();

		blockDelegate();
		onFinish();
	}
}
