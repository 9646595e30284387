// Stand-in for the Unity engine (UnityEngine): 2D bodies and colliders, their motion, contacts (Unity's collision and trigger messages), bounces and ray casts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine {

public sealed class Rigidbody2D : Component {
	public Vector2 velocity;
	/// <summary>
	/// Step never reads this, so bodies here never turn, unlike Unity, which rotates a body by its
	/// angular velocity.
	/// </summary>
	public float angularVelocity;
	public bool isKinematic;
	public float gravityScale = 1f;
	// the body moves with its transform
	public Vector2 position {
		get { return transform.position; }
		set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
	}
	public float rotation { get { return transform.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0f, 0f, value); } }
	/// <summary>
	/// Empty in this stub, where bodies never sleep, while Unity's WakeUp puts a sleeping body back
	/// into the simulation.
	/// </summary>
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
	// a disabled collider, or one on an inactive object, is out of the physics world
	public bool OverlapPoint(Vector2 point) { return enabled && gameObject.activeInHierarchy && Contains(point); }
	internal virtual bool Contains(Vector2 point) { return false; }
}

public sealed class BoxCollider2D : Collider2D {
	public Vector2 size = new Vector2(1f, 1f);
	/// <summary>
	/// The box ignores the transform's rotation here, while Unity's bounds enclose the rotated box.
	/// </summary>
	public override Bounds bounds {
		get { Vector3 s = transform.lossyScale; return new Bounds(Center, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f)); }
	}
	internal override bool Contains(Vector2 point) {
		Vector3 half = bounds.size * 0.5f;
		Vector2 c = Center;
		return Mathf.Abs(point.x - c.x) <= half.x && Mathf.Abs(point.y - c.y) <= half.y;
	}
}

public sealed class CircleCollider2D : Collider2D {
	public float radius = 0.5f;
	internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
	public override Bounds bounds { get { float d = WorldRadius * 2f; return new Bounds(Center, new Vector3(d, d, 0f)); } }
	internal override bool Contains(Vector2 point) { return Vector2.Distance(point, Center) <= WorldRadius; }
}

public class Collision2D {
	public Rigidbody2D rigidbody { get; internal set; }
	public ContactPoint2D[] contacts { get; internal set; }
}

/// <summary>
/// Only point and collider are set in this stub, while Unity's hit also gives normal, distance and
/// fraction.
/// </summary>
public struct RaycastHit2D {
	public Vector2 point { get; internal set; }
	public Collider2D collider { get; internal set; }
	public Transform transform { get { return collider != null ? collider.transform : null; } }
	public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
}

public static class Physics2D {
	internal static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
	static readonly Vector2 gravity = new Vector2(0f, -9.81f);
	const float MaxMove = 0.02f, Slop = 1e-4f; // longest move of a sub-step; distance that still counts as touching
	static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

	// a live collider with its world shape for this moment
	sealed class Shape {
		public Collider2D c; public Rigidbody2D body; public bool circle; public Vector2 center, half; public float r; public int index;
		public void Measure() {
			center = c.Center;
			if (c is CircleCollider2D cc) { circle = true; r = cc.WorldRadius; } else half = (Vector2)c.bounds.size * 0.5f;
		}
		public float Extent { get { return circle ? r : half.magnitude; } }
	}

	public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return Cast(origin, 0f, direction, distance, layerMask); }
	public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) { return Cast(origin, radius, direction, distance, layerMask); }
	public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) {
		var pair = layer1 < layer2 ? (layer1, layer2) : (layer2, layer1);
		if (ignore) ignoredLayers.Add(pair); else ignoredLayers.Remove(pair);
	}

	static List<Shape> LiveShapes() {
		var shapes = new List<Shape>();
		foreach (GameObject go in Engine.objects)
			if (!go.asset && !go.destroyed && go.activeInHierarchy)
				foreach (Component c in go.components)
					if (c is Collider2D col && col.enabled && !col.destroyed) {
						var s = new Shape { c = col, body = col.attachedRigidbody, index = shapes.Count };
						s.Measure();
						shapes.Add(s);
					}
		return shapes;
	}

	// nearest collider in the mask that the ray (or the circle moved along it) enters; colliders holding the start are skipped
	static RaycastHit2D Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) {
		// In Unity, with the default queriesStartInColliders setting, a collider holding the start
		// is returned at distance zero; this stub passes over it.
		Vector2 d = direction.normalized;
		RaycastHit2D hit = default(RaycastHit2D);
		float best = distance;
		foreach (Shape s in LiveShapes()) {
			if ((layerMask & (1 << s.c.gameObject.layer)) == 0) continue;
			float t;
			if (s.circle) {
				if (!RayCircle(origin - s.center, d, s.r + radius, out t) || t > best) continue;
				best = t;
				hit = new RaycastHit2D { collider = s.c, point = s.center + (origin + d * t - s.center).normalized * s.r };
				continue;
			}
			Vector2 h = s.half + new Vector2(radius, radius), m = origin - s.center;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			if (!Slab(m.x, d.x, h.x, ref tmin, ref tmax) || !Slab(m.y, d.y, h.y, ref tmin, ref tmax) || tmin < 0f || tmin > tmax) continue;
			t = tmin;
			Vector2 p = m + d * t;
			if (radius > 0f && Mathf.Abs(p.x) > s.half.x && Mathf.Abs(p.y) > s.half.y) { // a rounded corner of the swept box
				Vector2 corner = new Vector2(Sign(p.x) * s.half.x, Sign(p.y) * s.half.y);
				if (!RayCircle(m - corner, d, radius, out t)) continue;
				p = m + d * t;
			}
			if (t > best) continue;
			best = t;
			hit = new RaycastHit2D { collider = s.c, point = s.center + new Vector2(Mathf.Clamp(p.x, -s.half.x, s.half.x), Mathf.Clamp(p.y, -s.half.y, s.half.y)) };
		}
		return hit;
	}

	static bool RayCircle(Vector2 m, Vector2 d, float r, out float t) {
		float b = Vector2.Dot(m, d), c = Vector2.Dot(m, m) - r * r, disc = b * b - c;
		t = -b - Mathf.Sqrt(Mathf.Max(disc, 0f));
		return c > 0f && b < 0f && disc >= 0f;
	}

	static bool Slab(float m, float d, float h, ref float tmin, ref float tmax) {
		if (Mathf.Abs(d) < 1e-9f) return Mathf.Abs(m) <= h;
		float t1 = (-h - m) / d, t2 = (h - m) / d;
		tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
		tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
		return true;
	}

	// whether a touches b; n is the way out for a, depth how far it is in, point where they meet
	static bool Touch(Shape a, Shape b, out Vector2 n, out float depth, out Vector2 point) {
		if (!a.circle && b.circle) {
			bool touch = Touch(b, a, out n, out depth, out point);
			n = -n;
			return touch;
		}
		Vector2 d = a.center - b.center;
		if (a.circle && b.circle) {
			float dist = d.magnitude;
			n = dist > 1e-6f ? d / dist : new Vector2(0f, 1f);
			depth = a.r + b.r - dist;
			point = b.center + n * b.r;
			return depth >= -Slop;
		}
		if (a.circle) {
			Vector2 q = new Vector2(Mathf.Clamp(d.x, -b.half.x, b.half.x), Mathf.Clamp(d.y, -b.half.y, b.half.y));
			Vector2 off = d - q;
			float dist = off.magnitude;
			if (dist > 1e-6f) {
				n = off / dist;
				depth = a.r - dist;
			} else { // centre inside the box: out through the nearest side
				float fx = b.half.x - Mathf.Abs(d.x), fy = b.half.y - Mathf.Abs(d.y);
				n = fx < fy ? new Vector2(Sign(d.x), 0f) : new Vector2(0f, Sign(d.y));
				depth = a.r + Mathf.Min(fx, fy);
				q = fx < fy ? new Vector2(Sign(d.x) * b.half.x, d.y) : new Vector2(d.x, Sign(d.y) * b.half.y);
			}
			point = b.center + q;
			return depth >= -Slop;
		}
		float ox = a.half.x + b.half.x - Mathf.Abs(d.x), oy = a.half.y + b.half.y - Mathf.Abs(d.y);
		n = ox < oy ? new Vector2(Sign(d.x), 0f) : new Vector2(0f, Sign(d.y));
		depth = Mathf.Min(ox, oy);
		Vector2 lo = new Vector2(Mathf.Max(a.center.x - a.half.x, b.center.x - b.half.x), Mathf.Max(a.center.y - a.half.y, b.center.y - b.half.y));
		Vector2 hi = new Vector2(Mathf.Min(a.center.x + a.half.x, b.center.x + b.half.x), Mathf.Min(a.center.y + a.half.y, b.center.y + b.half.y));
		point = (lo + hi) * 0.5f;
		return ox >= -Slop && oy >= -Slop;
	}

	static float Sign(float f) { return f < 0f ? -1f : 1f; }

	static bool Pairs(Shape a, Shape b) {
		if (a.body == null && b.body == null || a.body != null && a.body == b.body) return false;
		int la = a.c.gameObject.layer, lb = b.c.gameObject.layer;
		return !ignoredLayers.Contains(la < lb ? (la, lb) : (lb, la));
	}

	static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) {
		return RuntimeHelpers.GetHashCode(a) <= RuntimeHelpers.GetHashCode(b) ? (a, b) : (b, a);
	}

	// the shapes that a pairs with (its layer collides with theirs, another body) within reach of it, in scene order
	static List<Shape> Partners(Shape a, Dictionary<int, List<Shape>> byLayer, float reach) {
		var found = new List<Shape>();
		int la = a.c.gameObject.layer;
		foreach (var layer in byLayer)
			if (!ignoredLayers.Contains(la < layer.Key ? (la, layer.Key) : (layer.Key, la)))
				foreach (Shape b in layer.Value)
					if (Pairs(a, b) && (a.center - b.center).magnitude <= a.Extent + b.Extent + reach + Slop) found.Add(b);
		found.Sort((x, y) => x.index.CompareTo(y.index));
		return found;
	}

	// one frame: bodies move in sub-steps, dynamic ones bounce off solid colliders, then contacts that began or ended are reported
	internal static void Step() {
		float dt = Engine.Step;
		List<Shape> shapes = LiveShapes();
		var byLayer = new Dictionary<int, List<Shape>>();
		foreach (Shape s in shapes) {
			if (!byLayer.TryGetValue(s.c.gameObject.layer, out var list)) byLayer[s.c.gameObject.layer] = list = new List<Shape>();
			list.Add(s);
		}
		var movers = Engine.objects.Where(go => !go.asset && !go.destroyed && go.activeInHierarchy).SelectMany(go => go.components.OfType<Rigidbody2D>())
			.Where(b => !b.destroyed && (!b.isKinematic || b.velocity.sqrMagnitude > 0f)).ToList();
		Func<Rigidbody2D, float> travel = b => (b.velocity + (b.isKinematic ? Vector2.zero : gravity * b.gravityScale * dt)).magnitude * dt;
		float reach = 0f;
		foreach (Rigidbody2D b in movers) reach = Mathf.Max(reach, travel(b));
		// each mover's shapes with what they may meet this frame; sub-steps as short as the fastest mover that may meet something needs
		var near = movers.ToDictionary(b => b, b => shapes.Where(s => s.body == b).Select(a => (a, Partners(a, byLayer, 2f * reach))).ToList());
		float longest = 0f;
		foreach (Rigidbody2D b in movers)
			if (near[b].Any(own => own.Item2.Count > 0)) longest = Mathf.Max(longest, travel(b));
		int steps = Math.Max(1, (int)Math.Ceiling(longest / MaxMove));
		float h = dt / steps;
		var met = new Dictionary<(Collider2D, Collider2D), Vector2>();
		for (int i = 0; i < steps; i++)
			foreach (Rigidbody2D body in movers) {
				if (!body.isKinematic) body.velocity += gravity * body.gravityScale * h;
				body.position += body.velocity * h;
				var own = near[body];
				own.ForEach(s => s.Item1.Measure());
				foreach (var (a, partners) in own)
					foreach (Shape b in partners) {
						if (!Touch(a, b, out Vector2 n, out float depth, out Vector2 point)) continue;
						var key = Key(a.c, b.c);
						if (!met.ContainsKey(key)) met[key] = point;
						if (body.isKinematic || a.c.isTrigger || b.c.isTrigger || depth <= 0f) continue;
						body.position += n * depth;
						float vn = Vector2.Dot(body.velocity, n);
						// The whole normal speed is reflected here, a perfect bounce for every
						// solid contact, while Unity without a physics material has zero
						// bounciness and only cancels the motion into the surface.
						if (vn < 0f) body.velocity -= n * (2f * vn);
						own.ForEach(s => s.Item1.Measure());
					}
			}
		var now = new HashSet<(Collider2D, Collider2D)>();
		var candidates = new SortedSet<(int, int)>();
		foreach (Shape a in shapes)
			if (a.body != null)
				foreach (Shape b in Partners(a, byLayer, 0f)) candidates.Add(a.index < b.index ? (a.index, b.index) : (b.index, a.index));
		foreach (var (i, j) in candidates)
			if (Touch(shapes[i], shapes[j], out Vector2 n, out float depth, out Vector2 point)) {
				var key = Key(shapes[i].c, shapes[j].c);
				now.Add(key);
				if (!met.ContainsKey(key)) met[key] = point;
			}
		var before = touching;
		touching = now;
		foreach (var pair in met)
			if (!before.Contains(pair.Key)) Report(pair.Key.Item1, pair.Key.Item2, true, pair.Value);
		foreach (var key in before.Concat(met.Keys).Distinct().ToList())
			if (!now.Contains(key)) Report(key.Item1, key.Item2, false, Vector2.zero);
	}

	static void Report(Collider2D a, Collider2D b, bool enter, Vector2 point) {
		bool trigger = a.isTrigger || b.isTrigger;
		// Solid contacts that end send nothing here, and no Stay messages are sent at all, while
		// Unity also sends OnCollisionExit2D, OnCollisionStay2D and OnTriggerStay2D.
		if (!trigger && !enter) return;
		Send(a, b, trigger ? (enter ? "OnTriggerEnter2D" : "OnTriggerExit2D") : "OnCollisionEnter2D", point);
		Send(b, a, trigger ? (enter ? "OnTriggerEnter2D" : "OnTriggerExit2D") : "OnCollisionEnter2D", point);
	}

	// to the collider's object and its body's object: the other collider, or a Collision2D for solid contacts
	static void Send(Collider2D self, Collider2D other, string message, Vector2 point) {
		if (self.destroyed) return;
		object arg = message == "OnCollisionEnter2D"
			? new Collision2D { rigidbody = other.attachedRigidbody, contacts = new[] { new ContactPoint2D { point = point } } }
			: (object)other;
		self.gameObject.SendMessage(message, arg);
		Rigidbody2D body = self.attachedRigidbody;
		if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, arg);
	}
}

}
