/*
 * Lets the player swap the current and next bubbles by tapping this object's circle collider.
 * Awake registers a TouchDelegate with the shared dispatcher, and OnDestroy unregisters it.
 * activate/deactivate toggle both input and the arrow hint. Pressing highlights the hint.
 * Releasing over the collider swaps the bubbles when both slots are filled, and hides the hint for
 * good after enough swaps.
 */
using UnityEngine;
using UnityEngine.UI;

public class CannonSwapBubbleListener : MonoBehaviour, TouchDispatcherDelegate
{
    public Canon cannon;

    Camera mainCamera;
    Vector3 currentTouch;

    int numOfSwaps = 0;
	TouchDelegate touchDelegate;

    void Awake()
    {
        mainCamera = Camera.main;

        // zOrder 1 with swallowing on: once this target begins a touch, lower targets get no
        // touchBegan that frame.
        touchDelegate = new TouchDelegate(this, gameObject.GetComponent<CircleCollider2D>(), 1, true);
        TouchDispatcher.Instance.registerTarget(touchDelegate);
    }

    void OnDestroy()
    {
        TouchDispatcher.Instance.unregisterTarget(touchDelegate);
    }

	public void activate()
	{
		touchDelegate.enabled = true;
		cannon.node.ArrowHintVisible = true;
	}

	public void deactivate()
	{
		touchDelegate.enabled = false;
		cannon.node.ArrowHintVisible = false;
    }

	public void touchBegan(Vector3 currentTouch)
	{
		cannon.node.activateArrowHint(true);
	}

	public void touchEnded(Vector3 currentTouch)
	{
		if (cannon.shootingBubble != null && cannon.nextShootingBubble != null)
		{
			cannon.loader.swapBubbleWithNextBubble();

            numOfSwaps++;
            // For example, with a threshold of 3 the hint disappears on the third swap. The
            // counter is not reset by activate or deactivate.
            if (numOfSwaps >= GameDefs.CannonSwapsBeforeHidingArrowHint)
            {
                cannon.node.ArrowHintVisible = false;
            }

            cannon.node.activateArrowHint(false);
		}
	}  

    public void touchMoved(Vector3 currentTouch)
    {
    }

    public void touchCanceled(Vector3 currentTouch)
    {
        cannon.node.activateArrowHint(false);
    }
}
