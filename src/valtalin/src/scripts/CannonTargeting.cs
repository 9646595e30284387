/*
 * Aims the cannon and draws its aiming guide in response to messages from the shared messenger.
 * Target found and target moved messages carry a point in paramF1 and paramF2. The cannon body
 * turns toward that point within the cannon's angle limits, and its two shadows shift. Target lost
 * hides the guide lines. Each update end message recomputes the guide length with a circle cast
 * from the shooting bubble's anchor, and when the reflection flag is set and the cast hits a wall,
 * a second line shows the bounce. activate must run before messages are expected, and deactivate
 * removes the same four subscriptions.
 */
using UnityEngine;

public class CannonTargeting : MessangerGameMesageReceiver {
	/// <summary>
	/// Tag shared by the delayed show action and the stop call on target lost, so a loss within the
	/// 0.1 second delay cancels the pending show.
	/// </summary>
	const int TargetLineRootNodeActionTag = 15;
	public Canon cannon;
	public MessangerGameMessanger messenger;

	/// <summary>
	/// Turned on by the bouncing line powerup in GamePowerupManager; while false, the auxiliary
	/// reflection line is collapsed to zero length on every update end that has a shooting bubble.
	/// </summary>
	public bool showReflectionLine;
	bool targetFound;

	public GameObject debugCross;
	public GameObject debugCrossReflection;
	public GameObject debugCrossReflectionEnd;

	public void activate() {
		debugCross = GameObject.Find("debug_cross");
		debugCrossReflection = GameObject.Find("debug_cross_reflection");
		debugCrossReflectionEnd = GameObject.Find("debug_cross_reflection_end");

		messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeTargetFound, 0);
		messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeTargetMoved, 0);
		messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeTargetLost, 0);
		// Update end drives the redraw of the guide line and the placement of both bubbles,
		// independent of whether a target is currently held.
		messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeUpdateEnd, 200);
	}

	public void deactivate() {
		messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeTargetFound);
		messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeTargetMoved);
		messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeTargetLost);
		messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeUpdateEnd);
	}

	public void receiveMessage(MessangerGameMessage message) {
		SceneNodeCrossbowNode node = cannon.node;

		if (message.type == GameMessages.MessageTypeTargetFound) {
			targetFound = true;

			// The guide's root appears only after a 0.1 second delay, so a target that is found
			// and then lost quickly never flashes the line.
			CCAction delayAndShowDebugLineAction = CCSequence.actionWithActions(
				CCDelayTime.actionWithDuration(0.1f),
				CCShow.action(node.targetLineRootNode.transform)
				);
			delayAndShowDebugLineAction.tag = TargetLineRootNodeActionTag;

			// do action silently
			CCActions.Instance.addAction(delayAndShowDebugLineAction, true);

			// paramF1 and paramF2 are the target's x and y; z is left at 0.
			Vector3 targetPosition = new Vector3(message.paramF1, message.paramF2);
			updateCannonRotationAndShadowsUsingTargetPosition(targetPosition);
			// Runs the attach and rotate steps after the body rotation has changed.
			updateShootingBubbles();

		} else if (message.type == GameMessages.MessageTypeTargetMoved) {
			Vector3 targetPosition = new Vector3(message.paramF1, message.paramF2);
			updateCannonRotationAndShadowsUsingTargetPosition(targetPosition);
			updateShootingBubbles();

		} else if (message.type == GameMessages.MessageTypeTargetLost) {
			// stop showing target line ..
			CCActions.Instance.stopActionByTag(TargetLineRootNodeActionTag);
			GameUtils.setVisibility(node.targetLineRootNode.transform, false);
			GameUtils.setVisibility(node.targetLineNode.transform, false);
			GameUtils.setVisibility(node.auxTargetLineNode.transform, false);
			targetFound = false;

		} else if (message.type == GameMessages.MessageTypeUpdateEnd) {
			updateTargetLine();
			updateShootingBubbles();
		}
	}

	/// <summary>
	/// Sets the main guide line's end to the circle-cast distance and configures the auxiliary line
	/// for a wall bounce; with no shooting bubble loaded it does nothing, leaving both lines as
	/// they were.
	/// </summary>
	void updateTargetLine() {
		SceneNodeCrossbowNode node = cannon.node;

		// update target line
		if (cannon.shootingBubble != null) {
			
			MyReflectionInfo rInfo = calculateMyReflectionInfoWithMaxLineLength(node.targetLineNode.maxLineLength);
			node.targetLineNode.LineEnd = rInfo.incidenceVectorLength;

			// The aux line is placed at the contact point and turned by the reflection angle
			// (radians from straight up, converted to degrees); its children get the incidence
			// angle, which is the bubble rigidbody's rotation in degrees.
			if (showReflectionLine && rInfo.incidenceCollidedWithWall) {
				node.auxTargetLineNode.LineStart = rInfo.reflectionVectorStart;
				node.auxTargetLineNode.LineEnd = rInfo.reflectionVectorLength;
				node.auxTargetLineNode.transform.position = rInfo.reflectionPoint;
				node.auxTargetLineNode.transform.rotation = Quaternion.Euler(0f,0f, rInfo.reflectionVectorAngle * Mathf.Rad2Deg);

				node.auxTargetLineNode.rotateChildrenToAngle(rInfo.incidenceVectorAngle);
			} else {
				// Zero start and end collapse the aux line when the powerup is off, or when the
				// cast hit the stage or nothing.
				node.auxTargetLineNode.LineStart = 0;
				node.auxTargetLineNode.LineEnd = 0;
			}
		}
	}

	/// <summary>
	/// Each bubble slot is handled only when filled, so an empty slot skips its pair of apply
	/// calls.
	/// </summary>
	void updateShootingBubbles() {
		if (cannon.shootingBubble != null) {
			cannon.attachShootingBubbleNodeToAnchor.apply();
			cannon.rotateShootingBubbleNodeAfterCannon.apply();
		}
		if (cannon.nextShootingBubble != null) {
			cannon.attachNextShootingBubbleNodeToAnchor.apply();
			cannon.rotateNextShootingBubbleNodeAfterCannon.apply();
		}
	}
	
	/// <summary>
	/// Rotates the body toward a world point and skews the shadows. atan2 measures from the
	/// positive x axis, and subtracting π/2 makes straight up 0. A normalized angle of π/2 (target
	/// above) becomes 0, and π (target to the left) becomes π/2, before clamping to the cannon's
	/// limits.
	/// </summary>
	void updateCannonRotationAndShadowsUsingTargetPosition(Vector3 targetPosition) {
		SceneNodeCrossbowNode node = cannon.node;

		Vector3 cocos2dAngleVector = targetPosition - node.transform.position;
		float cocos2dAngle = Mathf.Atan2(cocos2dAngleVector.y, cocos2dAngleVector.x);

		cocos2dAngle = UtilsGameMath.normalizeAngleInRadiansToRelativeAngleInRadiansF(cocos2dAngle);
		cocos2dAngle -= Mathf.PI/2;
		cocos2dAngle = Mathf.Clamp(cocos2dAngle, GameDefs.CannonMinAngle, GameDefs.CannonMaxAngle);
		node.bodyNode.transform.rotation = Quaternion.Euler(0f, 0f, -UtilsGameMath.angleInRadiansToCocos2dAngleInRadians(cocos2dAngle) * Mathf.Rad2Deg);

		// tan of a quarter of the clamped angle is 0 at straight up and about 0.414 at π/2. Each
		// shadow's x is rebuilt from its own y, which never changes, so repeated calls do not
		// accumulate. The two shadows move in opposite x directions, and z is reset to 0.
		float distortion = Mathf.Tan(cocos2dAngle / 4f);
		node.shadowNode1.transform.position = new Vector3(-node.shadowNode1.transform.position.y * distortion, node.shadowNode1.transform.position.y);
		node.shadowNode2.transform.position = new Vector3(node.shadowNode2.transform.position.y * distortion, node.shadowNode2.transform.position.y);
	}

	/// <summary>
	/// Circle-casts the bubble's collider radius from the anchor along the bubble rigidbody's
	/// rotation, so the guide stops where a bubble of that size would touch a Stage or Wall
	/// collider. It needs a loaded shooting bubble whose physics object has a CircleCollider2D.
	/// </summary>
	MyReflectionInfo calculateMyReflectionInfoWithMaxLineLength(float maxLineLength) {

		MyReflectionInfo myRInfo = new MyReflectionInfo();

		SceneNodeCrossbowNode node = cannon.node;
		float bubbleCollisionCircleRadius = cannon.shootingBubble.node.bubblePhysics.GetComponent<CircleCollider2D>().radius;
		Vector3 startPoint = node.shootingBubbleAnchorNode.transform.position;
		// Rotating (0, maxLineLength) by the rigidbody rotation in degrees gives the aim
		// direction, with 0 meaning straight up; the vector's length stays maxLineLength.
		Vector3 nextPoint = Quaternion.Euler(0, 0, cannon.shootingBubble.node.rbody.rotation) * new Vector3(0, maxLineLength);
		nextPoint += startPoint;

		int stageLayerMask = 1 << LayerMask.NameToLayer("Stage");
		int wallLayerMask = 1 << LayerMask.NameToLayer("Wall");
		int collisionPointLayerMask = stageLayerMask | wallLayerMask;

		RaycastHit2D hit = Physics2D.CircleCast(startPoint, bubbleCollisionCircleRadius, nextPoint-startPoint, maxLineLength, collisionPointLayerMask);

		myRInfo.incidenceVectorCollided = hit.collider != null;
		// Kept in degrees, unlike reflectionVectorAngle, which is in radians.
		myRInfo.incidenceVectorAngle = cannon.shootingBubble.node.rbody.rotation;
		if (!myRInfo.incidenceVectorCollided) {
			myRInfo.incidenceVectorLength = (nextPoint - startPoint).magnitude;
		} else {
			// hit.point is the contact point on the collider surface, not the centre of the cast
			// circle, so the length and the reflection point are measured at the surface.
			nextPoint = hit.point;
			myRInfo.incidenceCollidedWithWall = hit.transform.gameObject.layer == LayerMask.NameToLayer("Wall");
			myRInfo.incidenceVectorLength = (nextPoint - startPoint).magnitude;
			if (myRInfo.incidenceCollidedWithWall) {
				float incidenceAngle = Mathf.Atan2 (
					nextPoint.y - startPoint.y,
					nextPoint.x - startPoint.x);
				
				// calculate reflection angle and end line position
				Vector3 reflectionAngleVector = nextPoint - startPoint;
				Vector3 reflectionPoint = nextPoint;
				// Negating x mirrors the path off a vertical wall. An incidence vector (3, 4)
				// becomes (-3, 4), whose atan2 is about 2.214 rad; after subtracting π/2 this
				// gives about 0.644 rad (36.9°) from straight up.
				Vector3 destinationPoint = new Vector3(-reflectionAngleVector.x, reflectionAngleVector.y);
				
				float reflectionAngle = Mathf.Atan2(destinationPoint.y, destinationPoint.x);
				
				myRInfo.reflectionVectorAngle = reflectionAngle - Mathf.PI/2;
				myRInfo.reflectionPoint = reflectionPoint;

				// The aux line starts one radius from the contact point, and the second ray also
				// starts one radius along the reflected direction, away from the wall just hit.
				myRInfo.reflectionVectorStart = bubbleCollisionCircleRadius;
				// Stays maxLineLength when the reflected ray hits nothing; on a hit, the length is
				// measured from the contact point, not from the offset ray start.
				myRInfo.reflectionVectorLength = maxLineLength;
				RaycastHit2D end = Physics2D.Raycast(nextPoint + destinationPoint.normalized * bubbleCollisionCircleRadius, destinationPoint, maxLineLength, collisionPointLayerMask);
				if (end.collider != null) {
					Vector3 endPoint = end.point;
					myRInfo.reflectionVectorLength = (endPoint - myRInfo.reflectionPoint).magnitude;
				}
			}
		}
		return myRInfo;
	}

	/// <summary>
	/// Alternative reflection computation that uses thin raycasts and the body node's rotation
	/// instead of a circle cast, and that shortens the incidence line at a wall by the bubble
	/// radius divided by the absolute cosine of the incidence angle.
	/// </summary>
	ReflectionInfo calculateReflectionInfoWithMaxLineLength(float maxLineLength) {
		SceneNodeCrossbowNode node = cannon.node;
		var bubbleCollisionCircleRadius = cannon.shootingBubble.node.bubblePhysics.GetComponent<CircleCollider2D>().radius;
		var source = node.shootingBubbleAnchorNode.transform.position;
		// The destination is the point maxLineLength above the anchor, rotated around the anchor
		// by the body node's z rotation converted back from the cocos2d convention.
		var destination = Km.vec3RotateByAngle((source + new Vector3(0, maxLineLength)), source, UtilsGameMath.cocos2dAngleInRadiansToAngleInRadians(-node.bodyNode.transform.rotation.eulerAngles.z * Mathf.Deg2Rad));
		
		// init vars
		Vector3 start = Vector3.zero;
		Vector3 end = Vector3.zero;
		bool incidenceCollided = false;
		bool incidenceCollidedWithWall = false;
		Vector3 incidenceVector;
		float incidenceVectorLength = 0;
		float incidenceVectorAngle = 0;
		float reflectionVectorAngle;
		float reflectionVectorLength = 0;
		bool reflectionCollidedWithWall = false;
		Vector3 reflectionVector = Vector3.zero;
		Vector3 endPoint = Vector3.zero;
		
		start = source;  //initial position
		end = destination; //destinatin

		int stageLayerMask = 1 << LayerMask.NameToLayer("Stage");
		int wallLayerMask = 1 << LayerMask.NameToLayer("Wall");
		int collisionPointLayerMask = stageLayerMask | wallLayerMask;

		RaycastHit2D hit = Physics2D.Raycast(start, end-start, maxLineLength, collisionPointLayerMask);
		incidenceCollided = hit.collider != null;
		if (!incidenceCollided) {
			incidenceVector = end - start;
			incidenceVectorLength = incidenceVector.magnitude;
			incidenceVectorAngle = Km.b3VectorAngle(incidenceVector);
		} else {
			end = hit.point; //sets end to the collision point
			incidenceVector = end - start;
			incidenceVectorAngle = Km.b3VectorAngle(incidenceVector);
			incidenceCollidedWithWall = hit.transform.gameObject.layer == LayerMask.NameToLayer("Wall");
			
			if (!incidenceCollidedWithWall) {
				incidenceVectorLength = incidenceVector.magnitude;
			} else {
				// Pulls the end back along the incidence line. With radius 0.5 and a cosine of 0.5
				// the separation is 1.0, so a 4.0 long incidence line becomes 3.0, and end moves
				// by the same amount.
				float incidenceLineEndSeparation = Mathf.Abs(bubbleCollisionCircleRadius / Mathf.Cos(incidenceVectorAngle));
				incidenceVectorLength = incidenceVector.magnitude;
				incidenceVector.Normalize();
				Vector3 refletionVectorNegated = incidenceVector;
				incidenceVectorLength -= incidenceLineEndSeparation;
				incidenceVector *= incidenceVectorLength;
				end = start + incidenceVector;
				
				// The reflection takes the unit incidence direction with x negated, scales it to
				// maxLineLength, and casts it from the shortened end.
				reflectionVector = new Vector3(-refletionVectorNegated.x, refletionVectorNegated.y);
				reflectionVector *= maxLineLength;
				
				Vector3 reflectionEnd = end + reflectionVector;
				RaycastHit2D reflectionHit = Physics2D.Raycast(end, reflectionEnd-end, maxLineLength, collisionPointLayerMask);
				reflectionCollidedWithWall = reflectionHit.collider != null;
				if (!reflectionCollidedWithWall) {
					reflectionVectorLength = reflectionVector.magnitude;
				} else {
					endPoint = reflectionHit.point;
					reflectionVector = endPoint - end;
					reflectionVectorLength = reflectionVector.magnitude;
				}
				reflectionVectorAngle = Km.b3VectorAngle(reflectionVector) - incidenceVectorAngle;
			}
		}
		
		ReflectionInfo rInfo = new ReflectionInfo();
		rInfo.incidenceVectorLength = incidenceVectorLength;
		rInfo.incidenceAngle = UtilsGameMath.box2dAngleInRadiansToCocos2dAngleInRadians(incidenceVectorAngle);
		rInfo.incidenceCollided = incidenceCollided;
		// Flags start false and are raised only inside the matching branches. Fields that are not
		// assigned keep their defaults: reflectionPoint stays zero when nothing was hit, and
		// endPoint stays zero unless the reflected ray hit.
		rInfo.incidenceCollidedWithWall = false;
		rInfo.reflectionCollided = false;
		if (rInfo.incidenceCollided) {
			// For a wall hit this is the shortened end; for a stage hit it is the raw hit point.
			rInfo.reflectionPoint = end;
			rInfo.incidenceCollidedWithWall = incidenceCollidedWithWall;
			if (rInfo.incidenceCollidedWithWall) {
				rInfo.reflectionVectorLength = reflectionVectorLength;
				rInfo.reflectionAngle = UtilsGameMath.box2dAngleInRadiansToCocos2dAngleInRadians(Km.b3VectorAngle(reflectionVector) - Km.b3VectorAngle(incidenceVector));
				rInfo.reflectionCollided = reflectionCollidedWithWall;
				if (rInfo.reflectionCollided) {
					rInfo.endPoint = endPoint;
				}
			}
		}
		
		return rInfo;
	}
}

/// <summary>
/// Result of the circle-cast guide calculation. incidenceVectorAngle is in degrees, and
/// reflectionVectorAngle is in radians measured from straight up. reflectionVectorStart and
/// reflectionVectorLength are distances along the aux line from reflectionPoint, and the reflection
/// fields are set only on a wall hit.
/// </summary>
public class MyReflectionInfo {
	public bool incidenceVectorCollided;
	public bool incidenceCollidedWithWall;
	public float incidenceVectorLength;
	public float incidenceVectorAngle;
	public Vector3 reflectionPoint;
	public float reflectionVectorAngle;
	public float reflectionVectorLength;
	public float reflectionVectorStart;
}

/// <summary>
/// Result of calculateReflectionInfoWithMaxLineLength: angles are converted from box2d to cocos2d
/// radians, and endPoint is meaningful only when reflectionCollided is true.
/// </summary>
public class ReflectionInfo {
	public bool incidenceCollided = false;
	public bool incidenceCollidedWithWall = false;
	public float incidenceVectorLength;
	
	// reflection
	public float incidenceAngle = 0;
	public bool reflectionCollided = false;
	public Vector3 reflectionPoint;
	public float reflectionAngle;
	public float reflectionVectorLength;
	public Vector3 endPoint;
}
