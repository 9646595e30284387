/*
 * Gives a delegate a finish callback, so work that ends later can end the action by calling that
 * callback.
 */
using UnityEngine;

public class GABlockWithFinish : GameAction {

	public delegate void finishBlock();
	public delegate void block(finishBlock finish); 
	
	private block blockDelegate;
	
	public static GABlockWithFinish actionWithBlocks(block blockDelegate)
	{
		GABlockWithFinish action = new GABlockWithFinish();
		
		action.blockDelegate = blockDelegate;
		
		GameActionManager.Instance.addAction(action);
		
		return action;
	}
	
	public override void run ()
	{
		base.run ();

		finishBlock finishBlockDelegate = () => {
			// The running check makes a second call, or a call after the action was finished from
			// outside, do nothing.
			if (this.running) {
				this.onFinish();
			}
		};
		
		blockDelegate(finishBlockDelegate);
	}
}
