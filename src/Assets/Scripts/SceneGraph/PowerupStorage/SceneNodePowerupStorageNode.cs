using UnityEngine;

/// <summary>
/// Acts as a pressable slot that also collects powerup bubbles. activate and deactivate add and
/// remove its touch target, and addPowerupBubble flies a bubble here on the HUD layer.
/// actionFinished then destroys the bubble and plays the rotate animation.
/// </summary>
public class SceneNodePowerupStorageNode : MonoBehaviour, TouchDispatcherDelegate, CCActionsDelegate {
	
	public GameObject callbackObject;
	public string callbackFuntionName;
	
	public Animator animator;
	public MessangerGameMessanger messanger;
	
	private TouchDelegate touchDelegate;
	private int hashId;
	
	public void activate() {
		touchDelegate = new TouchDelegate(this, gameObject.GetComponent<CircleCollider2D>(), 1, true);
		TouchDispatcher.Instance.registerTarget(touchDelegate);
	}
	
	public void deactivate() {
		TouchDispatcher.Instance.unregisterTarget(touchDelegate);
	}
	
	public void addPowerupBubble(Bubble bubble) {
		SceneNodeBubbleNode bubbleNode = bubble.node;
		bubbleNode.bubbleSprite.sortingLayerName = "Hud0";
		bubbleNode.bubbleSprite.sortingOrder = 1;
		
		CCMoveTo cc = CCMoveTo.actionWithDuration(0.5f, bubbleNode.gameObject.transform, gameObject.transform.position);
		cc.target = this;
		CCActions.Instance.addAction(cc, true);
	}
	
	public void actionFinished(CCAction action) {
		animator.SetTrigger("rotate");
		// Assumes the finished action is the CCMoveTo from addPowerupBubble, whose transform is
		// the bubble's.
		Destroy(((CCMoveTo)action).transform.gameObject);
	}
	
	public void touchBegan(Vector3 currentTouch) {
		this.animator.SetTrigger("pressed");
		// Read right after SetTrigger, this is normally still the state before the press
		// transition; releasedAnimFinished replays it at normalized time 1, its final frame.
		this.hashId = animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
	}
	
	public void touchEnded(Vector3 currentTouch) {
		this.animator.SetTrigger("released");
		
		if(callbackObject != null && callbackFuntionName != null) {
			callbackObject.SendMessage(callbackFuntionName, this);
		}
	}
	
	public void touchMoved(Vector3 currentTouch) {
	
	}
	
	public void touchCanceled(Vector3 currentTouch) {
		this.animator.SetTrigger("released");
	}
	
	public void releasedAnimFinished() {
		animator.Play(this.hashId, 0, 1.0f);
	}
	
}
