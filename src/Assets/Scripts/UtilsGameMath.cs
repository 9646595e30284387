/*
 * Static float helpers for interpolation, wrapping values into a circular range, normalizing
 * angles and summing arithmetic sequences.
 */
using UnityEngine;

public class UtilsGameMath
{
    public const float M_PI_2 = 1.5707964f;

	public static float lerpf(float x, float x0, float x1, float y0, float y1){
		// Maps x linearly from [x0,x1] to [y0,y1]: x=5 over 0..10 into 0..100 gives 50.
		return y0 + (x-x0)*(y1-y0)/(x1-x0);
	}
	
	public static float cns_ShortestSignedDistanceCF(float cvalue1, float cvalue2, float cspaceLength)
	{
		float distance = cvalue2 - cvalue1;
		// Returns the shorter of the direct and the wrapped difference. From 1 to 9 in length 10
		// the choice is 8 or -2, so -2; at exactly half, 0 to 5, the wrapped -5 is returned.
		float onetheotherdirection = distance > 0.0 ? -cspaceLength + distance : cspaceLength + distance;
		return Mathf.Abs(distance) < Mathf.Abs(onetheotherdirection) ? distance : onetheotherdirection;
	}
	
	public static float cns_CF(float value, float cspaceLength)
	{
		float remainder = value % cspaceLength;
		// C# % keeps the dividend's sign, so -3 in length 10 gives -3, which is shifted to 7.
		if (remainder < 0.0)
		{
			remainder = cspaceLength + remainder;
		}
		return remainder;
	}
	
	public static float normalizeAngleInRadiansToRelativeAngleInRadiansF(float angle)
	{
		angle %= 2 * Mathf.PI;
		if (angle > Mathf.PI)
		{
			angle -= 2 * Mathf.PI;
		} else
			if (angle <= -Mathf.PI)
		{
			angle += 2 * Mathf.PI;
		}
		return angle;
	}
	
	public static float normalizeAngleInDegreesToRelativeAngleInDegreesF(float angle)
	{
		angle %= 360.0f;
		// The result lies in (-180, 180]: 270 becomes -90, and -180 becomes 180.
		if (angle > 180.0f)
		{
			angle -= 360.0f;
		} else
			if (angle <= -180.0)
		{
			angle += 360.0f;
		}
		return angle;
	}
	
	public static float shortestAngularDistanceInDegreesBetweenAnglesInDegreesF(float angle1, float angle2)
	{
		return Mathf.Abs(normalizeAngleInDegreesToRelativeAngleInDegreesF(angle1 - angle2));
	}
	
	public static float box2dAngleInRadiansToCocos2dAngleInRadians(float angle)
	{
		return 2 * Mathf.PI - angle;
	}
	
	public static float cocos2dAngleInRadiansToAngleInRadians(float angle)
	{
		return 2 * Mathf.PI - angle;
	}
	
	public static float angleInRadiansToCocos2dAngleInRadians(float angle)
	{
		return 2 * Mathf.PI - angle;
	}
	
	public static int sumOfArithmeticSequence(int a1, int d, int n)
	{
		// With a1=1, d=2 and n=4, this gives 4*(2+6)/2 = 16, the sum of 1+3+5+7.
		return n * (2 * a1 + d * (n - 1)) / 2;
	}
}
