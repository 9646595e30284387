/*
 * Holds one contact's type, the two bubbles involved, and its point and velocity.
 */
using UnityEngine;

public class StageContactInfo
{

	public StageContactInfoType contactType;
	public Bubble contactBubble;
	public Bubble contactStageBubble;
	public Vector3 contactPoint;
    public Vector3 contactVelocity;


}
