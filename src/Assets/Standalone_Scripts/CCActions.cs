/*
 * Runs timed and instant game actions, modeled on cocos2d, through one lazily created scene
 * object. addAction starts an action with run() and stores it. Each frame, Update calls
 * tick(deltaTime) on every stored action that is still running. An action ends itself by calling
 * finish(), which notifies its target and marks it Finished so that Update drops it. CCSequence
 * and CCSpawn run and tick their own child actions, so only the outer action is registered, and
 * the show, hide and block actions act on their first tick rather than on run.
 */
using UnityEngine;
using System.Collections.Generic;

// Class emulating CCActions, from cocos2d. Not all methods are here, just the ones that we
// use in the game.

// Runs the actions given to it and ticks them every frame until they finish. Made on first use;
// goes away with the scene, like its actions.
public class CCActions : MonoBehaviour {

	private static CCActions instance = null;
	public static CCActions Instance {
		get {
			if (instance == null) {
				// Unity's overloaded == makes a destroyed instance compare equal to null, so after
				// the scene unloads the next access builds a fresh object.
				instance = new GameObject("CCActions").AddComponent<CCActions>();
			}
			return instance;
		}
	}

	private List<CCAction> actions = new List<CCAction>();

	public void addAction(CCAction action, bool silently) {
		actions.Add(action);
		action.run();
	}

	/// <summary>
	/// Every action with the tag is removed without being finished, so its target gets no
	/// actionFinished call.
	/// </summary>
	public void stopActionByTag(int tag) {
		actions.RemoveAll(action => action.tag == tag);
	}

	void Update() {
		// Iterating a copy lets a tick add or remove actions without breaking the loop. An action
		// added during this frame was already run by addAction but gets its first tick next frame.
		// The Contains check skips actions that stopActionByTag removed earlier in the same frame.
		foreach (CCAction action in actions.ToArray()) {
			if (actions.Contains(action) && action.actionState == CCAction.ActionState.ActionStateRunning) {
				action.tick(Time.deltaTime);
			}
		}
		actions.RemoveAll(action => action.actionState == CCAction.ActionState.ActionStateFinished);
	}
}

public class CCAction {
	public enum ActionState {ActionStateNotRunning, ActionStateRunning, ActionStateFinished};

	public int tag;
	public ActionState actionState;
	public CCActionsDelegate target;

	public virtual void run() {
		actionState = ActionState.ActionStateRunning;
	}

	public virtual void tick(float dt) {
	}

	/// <summary>
	/// The target is called before the state changes, so inside actionFinished the action still
	/// reports its previous state.
	/// </summary>
	public virtual void finish() {
		if (target != null) {
			target.actionFinished(this);
		}
		actionState = ActionState.ActionStateFinished;
	}
}

public class CCDelayTime : CCAction {
	private float duration;

	public static CCDelayTime actionWithDuration(float duration) {
			return new CCDelayTime {duration = duration };
	}

	public override void tick(float dt) {
		base.tick(dt);
		// Example: with a duration of 0.3 and frames of 0.2 s, 0.1 remains after the first tick
		// and -0.1 after the second, which finishes it. A duration of 0 finishes on the first
		// tick.
		duration -= dt;
		if (duration <= 0) {
			this.finish();
		}
	}

	private void runAction() {
		finish();
	}
}

public class CCShow: CCAction {
	private Transform transform;

	public static CCShow action(Transform transform) {
		return new CCShow {transform = transform};
	}

	public override void tick(float dt) {
		base.tick(dt);
		GameUtils.setVisibility(transform, true);
		finish();
	}
}

public class CCHide: CCAction {
	private Transform transform;
	
	public static CCHide action(Transform transform) {
		return new CCHide {transform = transform};
	}
	
	public override void tick(float dt) {
		base.tick(dt);
		GameUtils.setVisibility(transform, false);
		finish();
	}
}

public class CCBlock : CCAction {
	public delegate void block();

	private block blockDelegate; 

	public static CCBlock actionWithBlock(block block) {
		return new CCBlock { blockDelegate = block };
	}

	public override void tick(float dt) {
		base.tick(dt);
		blockDelegate();
		this.finish();
	}
}

public class CCSequence : CCAction {
	private List<CCAction> actions = new List<CCAction>(); 
	private int currentAction;

	public static CCSequence actionWithActions(params CCAction[] _actions) {
		CCSequence seq = new CCSequence();
		foreach (CCAction action in _actions) {
			seq.actions.Add(action);
		}
		return seq;
	}


	/// <summary>
	/// Needs at least one child, since it reads actions[0]. When a child finishes, the next child
	/// is run in the same tick but first ticked on the following frame; for example, in
	/// Sequence(DelayTime 1, Block) the block fires one frame after the delay ends.
	/// </summary>
	public override void run() {
		base.run();
		this.actions[this.currentAction].run();
	}

	public override void tick(float dt) {
		base.tick(dt);
		this.actions[this.currentAction].tick(dt);

		if (actions[this.currentAction].actionState == ActionState.ActionStateFinished) {
			this.currentAction ++;
			if (this.currentAction < this.actions.Count) {
				this.actions[this.currentAction].run();
			} else {
				finish();
			}
		}
	}
}

public class CCSpawn : CCAction {
	private List<CCAction> actions = new List<CCAction>(); 
	
	public static CCSpawn actionWithActions(params CCAction[] _actions) {
		CCSpawn seq = new CCSpawn();
		foreach (CCAction action in _actions) {
			seq.actions.Add(action);
		}
		return seq;
	}
	
	
	public override void run() {
		base.run();
		foreach (CCAction action in this.actions) {
			action.run();
		}
	}
	
	/// <summary>
	/// The Finished check happens before each child's tick, so a spawn ends one tick after its last
	/// child finishes. An empty spawn ends on its first tick.
	/// </summary>
	public override void tick(float dt) {
		bool allActionsFinished = true;
		foreach (CCAction action in this.actions) {
			if (action.actionState != ActionState.ActionStateFinished) {
				allActionsFinished = false;
			}
			if (action.actionState == ActionState.ActionStateRunning) {
				action.tick(dt);
			}
		}

		if (allActionsFinished) {
			finish();
		}
	}
}


// Scales a transform by the given factors, more or less smoothly
public class CCScaleTo : CCAction {
	private float duration;
	private Transform transform;
	private float scaleX, scaleY;
	private float initialScaleX, initialScaleY;
	private float startTime = 0;

	public static CCScaleTo actionWithDuration(float duration, Transform transform, float scaleX, float scaleY) {
		return new CCScaleTo { duration = duration, transform = transform, scaleX = scaleX, scaleY = scaleY  };
	}

	/// <summary>
	/// The initial scale is read at run time, so inside a sequence the scaling starts from whatever
	/// scale the transform has when its turn comes.
	/// </summary>
	public override void run() {
		base.run();
		initialScaleX = this.transform.localScale.x;
		initialScaleY = this.transform.localScale.y;
		this.startTime = 0;
	}

	public override void tick(float dt) {
		base.tick(dt); 
		
		this.startTime += dt;
		// Example: with a duration of 0.5 and a scale going from 1 to 2, after 0.25 s progress is
		// 0.5 and the scale is 1.5. Progress is capped at 1, so later ticks hold the target. The z
		// scale is always written as 1.
		float progress = Mathf.Min(1, startTime / this.duration);
		float progX = progress * (scaleX - initialScaleX);
		float progY = progress * (scaleY - initialScaleY);
		float tempScaleX = initialScaleX + progX;
		float tempScaleY = initialScaleY + progY;
		transform.localScale = new Vector3(tempScaleX, tempScaleY, 1);
		
		if (tempScaleX == scaleX && tempScaleY == scaleY) {
			this.finish();
		}
	}
}


// Moves a transform to a point (in world coordinates), more or less smoothly.
public class CCMoveTo : CCAction {
    protected float duration;
    public Transform transform;
    protected Vector3 targetPosition;
    protected Vector3 initialPosition;
    private float startTime = 0;
    private Transform parent;
    private Vector3 parentInitialPosition;

    public static CCMoveTo actionWithDuration(float duration, Transform transform, Vector3 targetPosition) {
        CCMoveTo ret = new CCMoveTo();
        ret.duration = duration;
        ret.transform = transform;
        // The parent, its position and the start position are captured at creation, so inside a
        // sequence the move starts from where the transform was when the action was created, not
        // when it runs.
        ret.parent = transform.parent;
        ret.parentInitialPosition = ret.parent == null ? Vector3.zero : ret.parent.position;
        ret.targetPosition = targetPosition;
        ret.initialPosition = transform.position; // cloning
        return ret;
    }

    public override void run() {
        base.run();
        this.startTime = 0;
    }

    public override void tick(float dt) {
        base.tick(dt); 

        this.startTime += dt;

        // When the parent moves, the target shifts by the same vector, so the target keeps its
        // place relative to the parent; for example, a parent move of (1,0,0) adds 1 to the
        // target's x. initialPosition is not shifted.
        if (parent != null && this.parentInitialPosition != this.parent.position) {
            Vector3 moveVector = parent.position - parentInitialPosition;
            this.targetPosition += moveVector;
            this.parentInitialPosition = this.parent.position;
        }

        // Vector3.Lerp clamps t to [0,1], so once elapsed time reaches the duration the position
        // equals the target. Vector3 == compares approximately, which then ends the action.
        Vector3 tempPosition = Vector3.Lerp(this.initialPosition, this.targetPosition, this.startTime / this.duration);
		this.transform.position = tempPosition;
        
        if (tempPosition == this.targetPosition) {
            this.finish();
        }
    }
}

// Same as moveTo, except that the position is relative.
public class CCMoveBy : CCMoveTo {

    /// <summary>
    /// Sets the fields directly rather than going through CCMoveTo's factory, so parent stays null
    /// and parent motion is not followed. The target is the position at creation plus moveVector.
    /// </summary>
    public static CCMoveBy actionWithDuration(float duration, Transform transform, Vector3 moveVector) {
        return new CCMoveBy { duration = duration, transform = transform, targetPosition = transform.position + moveVector, initialPosition = transform.position };
    }
}
