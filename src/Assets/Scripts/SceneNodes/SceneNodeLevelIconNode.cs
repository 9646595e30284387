/*
 * Starts a random fly animation on a level icon and holds references to its number, header, three
 * stars and padlock.
 */
using UnityEngine;

public class SceneNodeLevelIconNode : MonoBehaviour {
	public GameObject iconNode;
	public GameObject numberNode;
	public SceneNodeTextWithOutlineNode numberTextNode;
	public GameObject headerNode;
	public GameObject star1Node;
	public GameObject star2Node;
	public GameObject star3Node;
	public GameObject padlockNode;
	private Animator animator;
	
	void Start() {
		// Start is called before the first frame update
		animator = GetComponent<Animator>();
		
		// Skips the animation when there is no Animator or the object is inactive.
		if(animator != null && gameObject.activeSelf) {
			playRandomAnim();
		}
	}
	
	public void playRandomAnim() {
		// The int overload of Random.Range excludes its upper bound, so the trigger is fly1, fly2
		// or fly3.
		animator.SetTrigger("fly"+Random.Range(1, 4));
	}
}
