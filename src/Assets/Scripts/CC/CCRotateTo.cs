/*
 * Rotates a Transform about the z axis, from its current angle to a target angle over a set
 * duration. run records the start angle and the change needed, and each tick after that adds to
 * the elapsed time, interpolates linearly and calls finish when the fraction reaches one.
 */
using UnityEngine;

public class CCRotateTo : CCAction {

	private float duration;
	private Transform transform;
	private float angle;
	
	private float startTime;
	private float startAngle;
	private float angleDelta;
	
	public static CCRotateTo actionWithDuration(float durataion, Transform transform, float angle)
	{
		CCRotateTo action = new CCRotateTo();
		action.duration = durataion;
		action.transform = transform;
		action.angle = angle;
		return action;
	}
	
	public override void run ()
	{
		base.run();

		startTime = 0.0f;
		
		startAngle = transform.rotation.eulerAngles.z;
		// There is no wrapping, so going from 350 to 10 degrees gives a delta of -340, and the
		// object turns back through 340 degrees instead of 20.
		angleDelta = angle - startAngle;
	}
	
	public override void tick (float dt)
	{
		base.tick(dt);
		
		startTime += dt;
		// The fraction is clamped so a last tick that overshoots lands exactly on the target. For
		// example, a duration of 0.5 with 0.6 elapsed gives 1.
		float delta = Mathf.Min(1.0f, startTime / duration);
		
		float angleCurrent = delta * angleDelta;
		
		transform.rotation = Quaternion.Euler(0.0f, 0.0f, startAngle + angleCurrent);

		// The exact comparison works because Min returns the literal 1.0 once the clamp applies.
		if (delta == 1.0f) {
			finish();
		}
	}

}
