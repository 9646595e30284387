// Stand-in for the Unity engine (UnityEngine): 2D bodies and colliders, their values and point tests (the simulation comes later).
using System.Collections.Generic;

namespace UnityEngine {

public sealed class Rigidbody2D : Component {
	public Vector2 velocity;
	public float angularVelocity;
	public bool isKinematic;
	public float gravityScale = 1f;
	// the body moves with its transform
	public Vector2 position {
		get { return transform.position; }
		set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
	}
	public float rotation { get { return transform.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0f, 0f, value); } }
	public void WakeUp() { }
}

public class Collider2D : Behaviour {
	public bool isTrigger;
	public Vector2 offset;
	public Rigidbody2D attachedRigidbody {
		get {
			for (Transform t = transform; t != null; t = t.parent) {
				Rigidbody2D body = t.GetComponent<Rigidbody2D>();
				if (body != null) return body;
			}
			return null;
		}
	}
	internal Vector2 Center {
		get { Vector3 s = transform.lossyScale; return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y); }
	}
	public virtual Bounds bounds { get { return new Bounds(Center, Vector3.zero); } }
	public virtual bool OverlapPoint(Vector2 point) { return false; }
}

public sealed class BoxCollider2D : Collider2D {
	public Vector2 size = new Vector2(1f, 1f);
	public override Bounds bounds {
		get { Vector3 s = transform.lossyScale; return new Bounds(Center, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f)); }
	}
	public override bool OverlapPoint(Vector2 point) {
		Vector3 half = bounds.size * 0.5f;
		Vector2 c = Center;
		return Mathf.Abs(point.x - c.x) <= half.x && Mathf.Abs(point.y - c.y) <= half.y;
	}
}

public sealed class CircleCollider2D : Collider2D {
	public float radius = 0.5f;
	internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
	public override Bounds bounds { get { float d = WorldRadius * 2f; return new Bounds(Center, new Vector3(d, d, 0f)); } }
	public override bool OverlapPoint(Vector2 point) { return Vector2.Distance(point, Center) <= WorldRadius; }
}

public class Collision2D {
	public Rigidbody2D rigidbody { get; internal set; }
	public ContactPoint2D[] contacts { get; internal set; }
}

public struct RaycastHit2D {
	public Vector2 point { get; internal set; }
	public Collider2D collider { get; internal set; }
	public Transform transform { get { return collider != null ? collider.transform : null; } }
	public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
}

public static class Physics2D {
	internal static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
	public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return default(RaycastHit2D); }
	public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) { return default(RaycastHit2D); }
	public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) {
		var pair = layer1 < layer2 ? (layer1, layer2) : (layer2, layer1);
		if (ignore) ignoredLayers.Add(pair); else ignoredLayers.Remove(pair);
	}
}

}
