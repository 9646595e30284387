// Stand-in for the Unity engine (UnityEngine): Transform, the tree of a scene with local and world position, z rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

public class Transform : Component, IEnumerable {
	Transform parentT;
	internal readonly List<Transform> children = new List<Transform>();
	public Vector3 localPosition;
	public Vector3 localScale = new Vector3(1f, 1f, 1f);
	float localZ; // a 2D engine: only the rotation about z is kept

	public Transform parent { get { return parentT; } set { SetParent(value); } }
	public void SetParent(Transform p) { SetParent(p, true); }
	public void SetParent(Transform p, bool worldPositionStays) {
		Vector3 pos = position;
		float z = WorldZ;
		parentT?.children.Remove(this);
		parentT = p;
		p?.children.Add(this);
		if (worldPositionStays) { position = pos; localZ = z - ParentZ; }
		if (p != null) Engine.Wake(gameObject);
	}

	float ParentZ { get { return parentT == null ? 0f : parentT.WorldZ; } }
	float WorldZ { get { return ParentZ + localZ; } }

	public Vector3 lossyScale {
		get {
			if (parentT == null) return localScale;
			Vector3 p = parentT.lossyScale;
			return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
		}
	}
	public Vector3 position {
		get {
			if (parentT == null) return localPosition;
			Vector3 s = parentT.lossyScale;
			return parentT.position + Quaternion.Euler(0f, 0f, ParentZ) * new Vector3(localPosition.x * s.x, localPosition.y * s.y, localPosition.z * s.z);
		}
		set {
			if (parentT == null) { localPosition = value; return; }
			Vector3 s = parentT.lossyScale, d = Quaternion.Euler(0f, 0f, -ParentZ) * (value - parentT.position);
			localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
		}
	}
	static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

	public Quaternion localRotation { get { return Quaternion.Euler(0f, 0f, localZ); } set { localZ = value.eulerAngles.z; } }
	public Quaternion rotation { get { return Quaternion.Euler(0f, 0f, WorldZ); } set { localZ = value.eulerAngles.z - ParentZ; } }
	public Vector3 eulerAngles {
		get { return new Vector3(0f, 0f, ((WorldZ % 360f) + 360f) % 360f); }
		set { localZ = value.z - ParentZ; }
	}
	/// <summary>
	/// Only z is used here and x and y are ignored, unlike Unity, whose Rotate turns about all
	/// three axes.
	/// </summary>
	public void Rotate(float x, float y, float z) { localZ += z; }

	public int childCount { get { return children.Count; } }
	public Transform GetChild(int index) { return children[index]; }
	public Transform Find(string name) {
		Transform t = this;
		foreach (string part in name.Split('/')) {
			t = t.children.Find(c => c.name == part);
			if (t == null) return null;
		}
		return t;
	}
	[System.Obsolete("FindChild has been deprecated. Use Find instead")]
	public Transform FindChild(string name) { return Find(name); }
	public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
}

}
