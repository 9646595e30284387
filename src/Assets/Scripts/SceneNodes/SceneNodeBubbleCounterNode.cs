using UnityEngine;

// The count of shooting bubbles left, shown in the puzzle mode.
public class SceneNodeBubbleCounterNode : MonoBehaviour {

	public BitmapFont textNode;
	public Animator animator;

	public void start() {
		GameUtils.setVisibility(transform, true);
	}

	public void animate() {
		animator.SetTrigger("animate");
	}
}
