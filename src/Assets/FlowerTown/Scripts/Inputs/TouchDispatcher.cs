/*
 * Keeps one persistent dispatcher that turns mouse button 0 into touch callbacks. Each frame the
 * pointer is converted to world space and targets are scanned in descending zOrder. An enabled
 * target under the pointer on the press frame gets touchBegan and becomes active. If it swallows,
 * the scan stops. Active targets then receive ended, moved or canceled, and finished ones are
 * removed after that loop.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class TouchDispatcher : MonoBehaviour
{
	public static TouchDispatcher Instance = null;

    Camera mainCamera;
	Vector3 currentTouch;
    List<TouchDelegate> targets = new List<TouchDelegate>();
	List<TouchDelegate> activeTargets = new List<TouchDelegate>();

	void Awake()
    {
        mainCamera = Camera.main;
        if (Instance != null && Instance != this)
        {
            // A second dispatcher destroys its own GameObject, so the first instance keeps
            // receiving registrations.
            Destroy(this.gameObject);
            return;
        }
        else
        {
            Instance = this;
        }
        DontDestroyOnLoad(this.gameObject);
    }

	void Update()
	{
        if (mainCamera == null)
        {
            // The camera is fetched again if it is null, since this object survives scene loads.
            mainCamera = Camera.main;
        }
        currentTouch = mainCamera.ScreenToWorldPoint(Input.mousePosition);

		bool chosen = false;
		for (int i = 0; i < targets.Count(); ++i)
		{
            TouchDelegate target = targets[i];
			chosen = target.collider.OverlapPoint(currentTouch);
			if (chosen && target.enabled && !activeTargets.Contains(target) && Input.GetMouseButtonDown(0))
			{
				target.target.touchBegan(currentTouch);
				activeTargets.Add(target);
				if (target.swallowTouches)
				{
					break;
				}
			}
		}

		if (activeTargets.Count > 0)
		{
			// A target that began this frame sees GetMouseButtonDown true, so it gets neither
			// moved nor canceled unless the button is also released over it.
			foreach (TouchDelegate target in activeTargets)
			{
				chosen = target.collider.OverlapPoint(currentTouch);
				if (Input.GetMouseButtonUp(0) && chosen)
				{
					target.target.touchEnded(currentTouch);
                    target.removeFromActive = true;
				}
				else if (chosen && !Input.GetMouseButtonDown(0))
				{
					target.target.touchMoved(currentTouch);
				}
				else if(!Input.GetMouseButtonDown(0))
				{
					target.target.touchCanceled(currentTouch);
                    target.removeFromActive = true;
				}
			}

			// Removal happens after the foreach, because changing the list inside it would throw.
			// Walking backward keeps the remaining indices valid.
			int index = activeTargets.Count;
			while((index=index-1) >= 0)
			{
				if (activeTargets[index]. removeFromActive)
				{
                    activeTargets[index].removeFromActive = false;
					activeTargets.RemoveAt(index);
				}
			}
		}
	}

	public void registerTarget(TouchDelegate target)
	{
		// Registration always uses the singleton's list, whichever instance is called.
		// Re-registering moves the target to the end before sorting.
		if (Instance.targets.Contains(target))
		{
			unregisterTarget(target);
		}
		Instance.targets.Add(target);

		updateTargetsZOrder();
	}

	public void unregisterTarget(TouchDelegate target)
	{
		Instance.targets.Remove(target);
	}

    public void updateTargetsZOrder()
    {
        // OrderByDescending is stable, so targets with equal zOrder keep their registration order.
        targets = targets.OrderByDescending(TouchDelegate => TouchDelegate.zOrder).ToList();
    }
}
