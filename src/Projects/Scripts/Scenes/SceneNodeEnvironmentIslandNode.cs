/*
 * Plays a random idle clip from animations once every few playAnim calls, counting down a random
 * number of skipped calls between them.
 */
using UnityEngine;

public class SceneNodeEnvironmentIslandNode : MonoBehaviour
{
	public AnimationClip[] animations;
	
	private Animator animator;
	private int tries;
	
	void Start ()
	{
		animator = GetComponent<Animator>();
		
		// Random.Range with integers excludes the upper bound, so the countdown is 0 to 24 calls.
		tries = Random.Range(0, 25);
	}
	
	public void playAnim()
	{
		if(tries <= 0)
		{
			tries = Random.Range(0, 25);
			playRandomAnim();
		}
		else
		{
			tries --; 
		}
	}
	
	private void playRandomAnim()
	{
		animator.Play(animations[Random.Range(0,animations.Length)].name);
	}
}
