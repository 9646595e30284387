// Stand-in for the Unity engine (UnityEngine): value types and math helpers (Vector2, Vector3, Quaternion, Matrix4x4, Rect, Bounds, Color, Mathf).
using System;

namespace UnityEngine {

public struct Vector2 {
	public float x;
	public float y;

	public Vector2(float x, float y) {
		this.x = x;
		this.y = y;
	}

	public static Vector2 zero { get { return new Vector2(0f, 0f); } }

	public float sqrMagnitude { get { return x * x + y * y; } }
	public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
	public Vector2 normalized {
		get {
			float m = magnitude;
			return m > 1e-5f ? this / m : zero;
		}
	}

	public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
	public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

	public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
	public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
	public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
	public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
	public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
	public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
	// Unity's approximate equality
	public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 1e-5f * 1e-5f; }
	public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

	public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
	public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

	public override bool Equals(object other) { return other is Vector2 v && x == v.x && y == v.y; }
	/// <summary>
	/// Hash values come from HashCode.Combine, whose seed is random for each process, so they
	/// change from run to run and differ from Unity's, which combines the components' own hashes by
	/// shifts and XOR; vectors that Equals calls equal still get the same hash within one run.
	/// </summary>
	public override int GetHashCode() { return HashCode.Combine(x, y); }
	public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
}

public struct Vector3 {
	public float x;
	public float y;
	public float z;

	public Vector3(float x, float y) {
		this.x = x;
		this.y = y;
		this.z = 0f;
	}

	public Vector3(float x, float y, float z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
	public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

	public float sqrMagnitude { get { return x * x + y * y + z * z; } }
	public float magnitude { get { return Magnitude(this); } }
	public Vector3 normalized { get { return Normalize(this); } }

	public void Normalize() {
		this = Normalize(this);
	}

	public static float Magnitude(Vector3 v) { return (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z); }

	public static Vector3 Normalize(Vector3 v) {
		float m = Magnitude(v);
		return m > 1e-5f ? v / m : zero;
	}

	public static float Distance(Vector3 a, Vector3 b) { return Magnitude(a - b); }
	public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
	public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
	public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

	// t clamped to 0..1
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
		t = Mathf.Clamp01(t);
		return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
	}

	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
	public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
	// Unity's approximate equality
	public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-5f * 1e-5f; }
	public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

	public override bool Equals(object other) { return other is Vector3 v && x == v.x && y == v.y && z == v.z; }
	/// <summary>
	/// As with Vector2, the hash comes from the per-process seeded HashCode.Combine rather than
	/// Unity's shift-and-XOR of the three component hashes, so the values differ from Unity's and
	/// between runs.
	/// </summary>
	public override int GetHashCode() { return HashCode.Combine(x, y, z); }
	public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
}

public struct Quaternion {
	public float x;
	public float y;
	public float z;
	public float w;

	public Quaternion(float x, float y, float z, float w) {
		this.x = x;
		this.y = y;
		this.z = z;
		this.w = w;
	}

	public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

	// Degrees; as in Unity, rotates about z, then x, then y.
	public static Quaternion Euler(float x, float y, float z) {
		float hx = x * Mathf.Deg2Rad * 0.5f, hy = y * Mathf.Deg2Rad * 0.5f, hz = z * Mathf.Deg2Rad * 0.5f;
		Quaternion qx = new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
		Quaternion qy = new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
		Quaternion qz = new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
		return qy * qx * qz;
	}

	public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

	public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

	// Degrees, each in 0..360, such that Euler(eulerAngles) gives this rotation back.
	public Vector3 eulerAngles {
		get {
			float m00 = 1f - 2f * (y * y + z * z);
			float m02 = 2f * (x * z + w * y);
			float m10 = 2f * (x * y + w * z);
			float m11 = 1f - 2f * (x * x + z * z);
			float m12 = 2f * (y * z - w * x);
			float m20 = 2f * (x * z - w * y);
			float m22 = 1f - 2f * (x * x + y * y);
			double ex = Math.Asin(Math.Clamp(-m12, -1f, 1f));
			double ey, ez;
			if (Math.Abs(m12) < 0.9999f) {
				ey = Math.Atan2(m02, m22);
				ez = Math.Atan2(m10, m11);
			} else {
				ey = Math.Atan2(-m20, m00);
				ez = 0.0;
			}
			return new Vector3(degrees0to360(ex), degrees0to360(ey), degrees0to360(ez));
		}
		set { this = Euler(value); }
	}

	static float degrees0to360(double radians) {
		float d = (float)(radians * (180.0 / Math.PI)) % 360f;
		if (d <= 0f) {
			d += 360f;
		}
		return d >= 360f ? 0f : d;
	}

	public static Quaternion operator *(Quaternion a, Quaternion b) {
		return new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}

	public static Vector3 operator *(Quaternion q, Vector3 v) {
		// t = 2 (q.xyz x v); v' = v + w t + q.xyz x t
		float tx = 2f * (q.y * v.z - q.z * v.y);
		float ty = 2f * (q.z * v.x - q.x * v.z);
		float tz = 2f * (q.x * v.y - q.y * v.x);
		return new Vector3(
			v.x + q.w * tx + (q.y * tz - q.z * ty),
			v.y + q.w * ty + (q.z * tx - q.x * tz),
			v.z + q.w * tz + (q.x * ty - q.y * tx));
	}

	public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
}

public struct Matrix4x4 {
	public float m00, m01, m02, m03;
	public float m10, m11, m12, m13;
	public float m20, m21, m22, m23;
	public float m30, m31, m32, m33;

	public static Matrix4x4 zero { get { return new Matrix4x4(); } }

	public float this[int row, int column] {
		get {
			switch (row * 4 + column) {
				case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
				case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
				case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
				case 12: return m30; case 13: return m31; case 14: return m32; case 15: return m33;
				default: throw new IndexOutOfRangeException("Invalid matrix index!");
			}
		}
		set {
			switch (row * 4 + column) {
				case 0: m00 = value; break; case 1: m01 = value; break; case 2: m02 = value; break; case 3: m03 = value; break;
				case 4: m10 = value; break; case 5: m11 = value; break; case 6: m12 = value; break; case 7: m13 = value; break;
				case 8: m20 = value; break; case 9: m21 = value; break; case 10: m22 = value; break; case 11: m23 = value; break;
				case 12: m30 = value; break; case 13: m31 = value; break; case 14: m32 = value; break; case 15: m33 = value; break;
				default: throw new IndexOutOfRangeException("Invalid matrix index!");
			}
		}
	}

	public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
		Matrix4x4 r = new Matrix4x4();
		for (int i = 0; i < 4; i++) {
			for (int j = 0; j < 4; j++) {
				r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
			}
		}
		return r;
	}
}

public struct Rect {
	public float x { get; set; }
	public float y { get; set; }
	public float width { get; set; }
	public float height { get; set; }

	public Rect(float x, float y, float width, float height) {
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	public Vector2 size { get { return new Vector2(width, height); } }
	public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }

	public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
}

public struct Bounds {
	public Vector3 center { get; set; }
	public Vector3 extents { get; set; }

	public Bounds(Vector3 center, Vector3 size) {
		this.center = center;
		this.extents = size * 0.5f;
	}

	public Vector3 size {
		get { return extents * 2f; }
		set { extents = value * 0.5f; }
	}

	public Vector3 min { get { return center - extents; } }
	public Vector3 max { get { return center + extents; } }

	public void SetMinMax(Vector3 min, Vector3 max) {
		extents = (max - min) * 0.5f;
		center = min + extents;
	}

	public void Encapsulate(Vector3 point) {
		SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
	}

	public void Encapsulate(Bounds bounds) {
		Encapsulate(bounds.center - bounds.extents);
		Encapsulate(bounds.center + bounds.extents);
	}

	public bool Contains(Vector3 point) {
		Vector3 lo = min, hi = max;
		return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
	}

	public override string ToString() { return string.Format("Center: {0}, Extents: {1}", center, extents); }
}

public struct Color {
	public float r;
	public float g;
	public float b;
	public float a;

	public Color(float r, float g, float b) {
		this.r = r;
		this.g = g;
		this.b = b;
		this.a = 1f;
	}

	public Color(float r, float g, float b, float a) {
		this.r = r;
		this.g = g;
		this.b = b;
		this.a = a;
	}

	public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

	public override bool Equals(object other) { return other is Color c && r == c.r && g == c.g && b == c.b && a == c.a; }
	public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
	public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
}

public struct Mathf {
	public const float PI = (float)Math.PI;
	public const float Deg2Rad = PI * 2f / 360f;
	public const float Rad2Deg = 1f / Deg2Rad;

	public static float Abs(float f) { return Math.Abs(f); }
	public static int Abs(int value) { return Math.Abs(value); }
	public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
	public static float Ceil(float f) { return (float)Math.Ceiling(f); }
	public static float Floor(float f) { return (float)Math.Floor(f); }
	public static float Round(float f) { return (float)Math.Round(f); }
	public static float Cos(float f) { return (float)Math.Cos(f); }
	public static float Sin(float f) { return (float)Math.Sin(f); }
	public static float Tan(float f) { return (float)Math.Tan(f); }
	public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
	public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
	public static float Max(float a, float b) { return a > b ? a : b; }
	public static int Max(int a, int b) { return a > b ? a : b; }
	public static float Min(float a, float b) { return a < b ? a : b; }
	public static int Min(int a, int b) { return a < b ? a : b; }

	public static float Clamp(float value, float min, float max) {
		if (value < min) {
			return min;
		}
		return value > max ? max : value;
	}

	public static int Clamp(int value, int min, int max) {
		if (value < min) {
			return min;
		}
		return value > max ? max : value;
	}

	public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

	// t clamped to 0..1
	public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
}

}
