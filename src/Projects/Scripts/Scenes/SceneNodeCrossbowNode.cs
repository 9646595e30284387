/*
 * Controls the crossbow visuals: both arm Animators play the same stretch, release or shoot state
 * together, and isShooting reads that state back. An arrow hint switches between active and
 * inactive sprites, but only while it has been made visible. Awake hides the hint and target
 * lines, and Start passes the aspect-ratio scale to both target lines.
 */
using UnityEngine;

public class SceneNodeCrossbowNode : MonoBehaviour
{
	public GameObject bodyNode;
	
	public SceneNodeCrossbowArmNode leftArm;
	public SceneNodeCrossbowArmNode rightArm;

	public GameObject shootingBubbleAnchorNode;
	public GameObject nextShootingBubbleAnchorNode;

	public GameObject targetLineRootNode;
	public SceneNodeTargetLineNode targetLineNode;
	public SceneNodeTargetLineNode auxTargetLineNode;
	public SpriteRenderer shadowNode1;
	public SpriteRenderer shadowNode2;
	
	public SpriteRenderer arrowHintInactive;
	public SpriteRenderer arrowHintActive;

    public CannonSwapBubbleListener swapBubbleListener;
    public PositionAspectRatioScaler positionAspectRatioScaler;
	
	private bool arrowHintVisible;
		
	public bool ArrowHintVisible
	{
		get
		{
			return arrowHintVisible;
		}
		// Any assignment turns the active sprite off and shows the inactive one only when visible,
		// so each change resets the hint to inactive.
		set
		{ 
			arrowHintVisible = value;
			
			arrowHintActive.enabled = false;
			arrowHintInactive.enabled = value;
		}
	}
	public void stretchString()
	{
		leftArm.GetComponent<Animator>().Play("CrossbowArm_ArmStretch");
		rightArm.GetComponent<Animator>().Play("CrossbowArm_ArmStretch");
	}
	
	public void releaseString()
	{
		leftArm.GetComponent<Animator>().Play("CrossbowArm_ArmRelease");
		rightArm.GetComponent<Animator>().Play("CrossbowArm_ArmRelease");
	}
	
	public void shoot()
	{
		leftArm.GetComponent<Animator>().Play("CrossbowArm_ArmShoot");
		rightArm.GetComponent<Animator>().Play("CrossbowArm_ArmShoot");
	}
	
	public bool isShooting()
	{
		Animator leftAnimator = leftArm.GetComponent<Animator>();
		Animator rightAnimator = rightArm.GetComponent<Animator>();
		
		// Either arm still in the shoot state on layer 0 counts as shooting.
		return leftAnimator.GetCurrentAnimatorStateInfo(0).IsName("CrossbowArm_ArmShoot") ||
			   rightAnimator.GetCurrentAnimatorStateInfo(0).IsName("CrossbowArm_ArmShoot");
	}

	public void activateArrowHint(bool activate)
	{
		// Has no effect while the hint is hidden, so activation cannot show a hidden hint.
		if(ArrowHintVisible)
		{
			arrowHintActive.enabled = activate;
			arrowHintInactive.enabled = !activate;
		}
	}
	
	void Awake()
	{
		ArrowHintVisible = false;
		GameUtils.setVisibility(targetLineRootNode.transform, false);
	}
	
	
	void Start () 
	{
        // Done in Start, after every Awake, so both target lines share the scaler's aspect-ratio
        // change.
        targetLineNode.aspectRatioChange = positionAspectRatioScaler.scaleAspectRatioChange;
        auxTargetLineNode.aspectRatioChange = positionAspectRatioScaler.scaleAspectRatioChange;
	}
}
