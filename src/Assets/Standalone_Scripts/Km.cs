/*
 * Static vector and 4x4 matrix helpers that work on Unity's Vector3 and Matrix4x4 with explicit
 * component arithmetic. The matrix builders and vec3Transform take an output argument by value,
 * overwrite it and return it, so callers must use the return value. mat4RotationAxisAngle
 * normalizes its axis with the non-ref vec3Normalize overload, and lengths are computed through
 * vec3Length and sqr.
 */
using UnityEngine;
		
public class Km
{
	#region Vector3

	public static float vec3Normalize(ref Vector3 v)
	{
		const float fepsilon = 1.192092896e-07f;

		float len = vec3Length(v);

		// A vector shorter than single-float epsilon is left unchanged and 0 is returned;
		// otherwise v is scaled in place and its original length is returned.
		if (len < fepsilon)
			return 0.0f;

		float fInvLength = 1.0f / len;

		v.x *= fInvLength;
		v.y *= fInvLength;
		v.z *= fInvLength;

		return len;
	}

	public static Vector3 vec3RotateByAngle(Vector3 v, Vector3 pivot, float angle)
	{
		// Rotates in the xy plane about the pivot by an angle in radians, and z comes back
		// unchanged. Example: (1,0,0) turned about the origin by pi/2 gives (0,1,0).
		Vector3 res = vec3Sub(v, pivot);
		float cosinus = Mathf.Cos(angle);
		float sinus = Mathf.Sin(angle);

		float tmp = res.x;
		res.x = tmp * cosinus - res.y * sinus + pivot.x;
		res.y = tmp * sinus + res.y * cosinus + pivot.y;
		res.z += pivot.z;
		return res;
	}

	public static float b3VectorAngle(Vector3 vector)
	{
		float angle;

		angle = Mathf.Atan2(vector.y, vector.x);

		// Atan2 gives values in (-pi, pi], and negative angles are shifted into [0, 2pi); for
		// example, (0,-1) gives 3pi/2.
		if (angle < 0.0f)
			angle = 2.0f * Mathf.PI + angle;

		return angle;
	}

    public static float vec3LengthSQ(Vector3 v)
	{
		return vec3Dot(v, v);
	}

    public static float vec3Dot(Vector3 v1, Vector3 v2)
	{
		return (v1.x * v2.x + v1.y * v2.y + v1.z * v2.z);
	}

    public static Vector3 vec3Sub(Vector3 v1, Vector3 v2)
	{
		return new Vector3{ x = v1.x - v2.x, y = v1.y - v2.y, z = v1.z - v2.z };
	}

    public static Vector3 vec3Add(Vector3 v1, Vector3 v2)
	{
		return new Vector3{ x = v1.x + v2.x, y = v1.y + v2.y, z = v1.z + v2.z };
	}

	#endregion

	#region Matrix4

	public static Vector3 vec3Transform(Vector3 pOut, Vector3 pV, Matrix4x4 pM)
	{
		Vector3 temp;
		temp = new Vector3();
		// Treats pV as a point, so the m03, m13 and m23 translation column is added.
		temp.x = pV.x * pM.m00 + pV.y * pM.m01 + pV.z * pM.m02 + pM.m03;
		temp.y = pV.x * pM.m10 + pV.y * pM.m11 + pV.z * pM.m12 + pM.m13;
		temp.z = pV.x * pM.m20 + pV.y * pM.m21 + pV.z * pM.m22 + pM.m23;

		pOut.x = temp.x; pOut.y = temp.y; pOut.z = temp.z;

		return pOut;
	} 

    public static Matrix4x4 mat4Scaling(Matrix4x4 pOut, float x, float y, float z)
	{
		pOut = Matrix4x4.zero;
		pOut.m00 = x; pOut.m11 = y; pOut.m22 = z; pOut.m33 = 1.0f;

		return pOut;
	}

    public static Matrix4x4 mat4Translation(Matrix4x4 pOut, float x, float y, float z)
	{
		pOut = Matrix4x4.zero;
		pOut.m00 = 1.0f; pOut.m11 = 1.0f; pOut.m22 = 1.0f;
		pOut.m03 = x; pOut.m13 = y; pOut.m23 = z; pOut.m33 = 1.0f;

		return pOut;
	}

    public static Matrix4x4 mat4RotationAxisAngle(Matrix4x4 pOut, Vector3 axis, float radians)
	{
		float cosinus = Mathf.Cos(radians);
		float sinus = Mathf.Sin(radians);

		Vector3 aa;
		aa = new Vector3();
		// The axis is normalized first because the axis-angle formula below needs a unit axis.
		aa = vec3Normalize(aa, axis);

		pOut.m00 = cosinus + aa.x * aa.x * (1.0f - cosinus);				pOut.m10 = aa.z * sinus + aa.y * aa.x * (1.0f - cosinus);			pOut.m20 = -aa.y * sinus + aa.z * aa.x * (1.0f - cosinus);
		pOut.m30 = 0;

		pOut.m01 = -aa.z * sinus + aa.x * aa.y * (1.0f - cosinus);		pOut.m11 = cosinus + aa.y * aa.y * (1.0f - cosinus);				pOut.m21 = aa.x * sinus + aa.z * aa.y * (1.0f - cosinus);
		pOut.m31 = 0;

		pOut.m02 = aa.y * sinus + aa.x * aa.z * (1.0f - cosinus);			pOut.m12 = -aa.x * sinus + aa.y * aa.z * (1.0f - cosinus);		pOut.m22 = cosinus + aa.z * aa.z * (1.0f - cosinus);
		pOut.m32 = 0;

		pOut.m03 = pOut.m13 = pOut.m23 = 0.0f;
		pOut.m33 = 1.0f;

		return pOut;
	}

    #endregion

    #region Utility

    public static Vector3 vec3Normalize(Vector3 pOut, Vector3 pIn)
	{
		// Unlike the ref overload, a zero-length input is not guarded here: 1/0 is infinite, and
		// multiplying zero components by it gives NaN.
		float fInvLength = 1.0f / vec3Length(pIn);

		Vector3 temp;
		temp = new Vector3();
		temp.x = pIn.x * fInvLength;
		temp.y = pIn.y * fInvLength;
		temp.z = pIn.z * fInvLength;

		pOut.x = temp.x; pOut.y = temp.y; pOut.z = temp.z;

		return pOut;
	}

    public static float vec3Length(Vector3 pIn)
	{
		return Mathf.Sqrt(sqr(pIn.x) + sqr(pIn.y) + sqr(pIn.z));
	}

    public static float sqr(float s)
	{
		return (s * s);
	}

    #endregion
}
