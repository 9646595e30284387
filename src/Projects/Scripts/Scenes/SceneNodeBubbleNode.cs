/*
 * Drives the visuals of one bubble. Setting Type maps the bubble type to a sprite name and looks
 * it up in game.stageSprites, and also records the type's integer in intType. The animator plays
 * the load clips, while the gleam animator is enabled only for one gleam. LateUpdate turns it off
 * again once "BaloonGleam_Gleam" has finished.
 */
using UnityEngine;

public class SceneNodeBubbleNode : MonoBehaviour 
{
	public Rigidbody2D rbody;
	
	public CircleCollider2D circleCollider;
	public CircleCollider2D wobbleCollider;
	public GameObject bubblePhysics;

	private GameDefs.BubbleType type;
	
	public SceneNodeBubbleNodeDelegate target;
	public SpriteRenderer bubbleSprite;
	public GameObject gleamSprite;
	public Animator animator;
	public Animator gleamSpriteAnimator;
	
	public Bubble bubbleEntity;
	public Game game;
	
	/// <summary>
	/// Stays -1 until Type is set to a value different from the current one; setting the enum's
	/// default value first is skipped by the setter's guard.
	/// </summary>
	public int intType = -1;

	void Start ()
	{
		gleamSpriteAnimator.enabled = false;
	}
	
	void LateUpdate ()
	{
		if(gleamSpriteAnimator != null)
		{
			// The state counts as finished once normalized time reaches 1 and no transition is
			// under way.
			if(gleamSpriteAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f &&
				!gleamSpriteAnimator.IsInTransition(0))
			{
				if(gleamSpriteAnimator.GetCurrentAnimatorStateInfo(0).IsName("BaloonGleam_Gleam"))
				{
					gleamSpriteAnimator.enabled = false;
				}
			}
		}
	}
	
	public void load(){
		animator.Play("Bubble_Load");		
	}
	
	public void load2(){
		animator.Play("Bubble_Load2");		
	}

	public void gleam()
	{
		// The animator is enabled before the null check, so a missing gleamSprite leaves it
		// enabled without a trigger.
		gleamSpriteAnimator.enabled = true;
		
		if(gleamSprite == null)
		{
			return;
		}
        
		gleamSpriteAnimator.SetTrigger("gleam");
	}
	
	private Sprite getSprite(GameDefs.BubbleType type)
	{
		if(type == GameDefs.BubbleType.BubbleTypePin)
		{
			Debug.Log((int) type);
		}
		
		// Types not listed below leave the name null when it is passed to getSpriteByName.
		string imageName = null;
		
		switch(type)
		{

		case GameDefs.BubbleType.BubbleTypeBaloonBlack:
			imageName =  "baloon_black"; break;
		case GameDefs.BubbleType.BubbleTypeBaloonDeepblue: 
			imageName =  "baloon_deepblue" ;break;
		case GameDefs.BubbleType.BubbleTypeBaloonGreen:
			imageName =  "baloon_green" ;break;
		case GameDefs.BubbleType.BubbleTypeBaloonOrange:
			imageName =  "baloon_orange" ;break;
		case GameDefs.BubbleType.BubbleTypeBaloonRed:
			imageName =  "baloon_red" ;break;
		case GameDefs.BubbleType.BubbleTypeBaloonPurple:
			imageName =  "baloon_purple" ;break;
		case GameDefs.BubbleType.BubbleTypeBaloonTurquoise:
			imageName =  "baloon_turquoise" ;break;
		case GameDefs.BubbleType.BubbleTypeBaloonYellow:
			imageName =  "baloon_yellow" ;break;
		case GameDefs.BubbleType.BubbleTypeBaloonStone:
			imageName =  "baloon_stone" ;break;
		case GameDefs.BubbleType.BubbleTypeBaloonRandom:
			imageName =  "baloon_random" ;break;
			
		case GameDefs.BubbleType.BubbleTypePowerupBouncingLine:
			imageName =  "powerup_bounce" ;break;
		case GameDefs.BubbleType.BubbleTypePowerupDynamite:
			imageName =  "powerup_dynamite" ;break;
		case GameDefs.BubbleType.BubbleTypePowerupLaser:
			imageName =  "powerup_laser" ;break;
		case GameDefs.BubbleType.BubbleTypePowerupRainbowBubble:
			imageName =  "powerup_rainbow" ;break;
		case GameDefs.BubbleType.BubbleTypePowerupBonus:
			imageName =  "powerup_bonus" ;break;
		
		case GameDefs.BubbleType.BubbleTypePin:
			imageName = "baloon_pin"; break;
		case GameDefs.BubbleType.BubbleTypeBaloonRainbow:
			imageName = "baloon_rainbow"; break;

		case GameDefs.BubbleType.BubbleTypeBaloonDynamite:
			imageName = "baloon_dynamite"; break;

		case GameDefs.BubbleType.BubbleTypeBaloonLaser:
			imageName = "baloon_laser"; break;

		}
		
		// Needs game assigned before Type is set, since the sprites come from its stage set.
		return GameUtils.getSpriteByName(game.stageSprites, imageName);
	}
	
	public GameDefs.BubbleType Type
	{
		get
		{
			return type;
		}
		set
		{
			// Skips the sprite lookup when the type is unchanged.
			if(type != value)
			{
				intType = (int) value;
				
				bubbleSprite.sprite = getSprite(value);
				type = value;
			}
		}
	}
}
