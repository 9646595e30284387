/*
 * Declares the tap callback interface and a MonoBehaviour that registers a TouchDelegate for its
 * own Collider2D with TouchDispatcher in Awake and removes it in OnDestroy. The dispatcher's
 * touchBegan stores the start point and touchEnded compares how far the touch travelled with
 * GameDefs.CarouselMaxTapDistance.
 */
using UnityEngine;


public interface ModulesTapGestureRecognizerDelegate
{
	void didTap( ModulesTapGestureRecognizer recognizer );
}

// Tap twin of ModulesPanGestureRecognizer: a press and release on its collider that moved no more
// than a pan's threshold calls target.didTap.
public class ModulesTapGestureRecognizer : MonoBehaviour, TouchDispatcherDelegate
{
	public ModulesTapGestureRecognizerDelegate target;

	private Vector3 initialTouchLocation;
	private TouchDelegate touchDelegate;

	void Awake()
	{
		touchDelegate = new TouchDelegate(this, gameObject.GetComponent<Collider2D>(), 3, false);
		TouchDispatcher.Instance.registerTarget(touchDelegate);
	}

	void OnDestroy()
	{
		TouchDispatcher.Instance.unregisterTarget(touchDelegate);
	}

	public void setTouchDelegateEnabled(bool enabled)
	{
		touchDelegate.enabled = enabled;
	}

	public void touchBegan(Vector3 currentTouch)
	{
		initialTouchLocation = currentTouch;
	}

	public void touchEnded(Vector3 currentTouch)
	{
		// This checks the component's own enabled flag; setTouchDelegateEnabled toggles the
		// separate TouchDelegate flag, so either one can block a tap.
		if (enabled && target != null && Km.vec3Length(Km.vec3Sub(currentTouch, initialTouchLocation)) <= GameDefs.CarouselMaxTapDistance)
		{
			target.didTap(this);
		}
	}

	public void touchMoved(Vector3 currentTouch)
	{
	}

	/// <summary>
	/// Moves and cancels are ignored, and a cancel leaves initialTouchLocation as it was until the
	/// next touchBegan overwrites it.
	/// </summary>
	public void touchCanceled(Vector3 currentTouch)
	{
	}
}
