/*
 * Shows a dotted aim line whose children sit along local y. LineStart and LineEnd keep visible
 * only the children whose scaled y falls between them. Start measures the full length into
 * maxLineLength, and rotateChildrenToAngle turns every child.
 */
using UnityEngine;

public class SceneNodeTargetLineNode : MonoBehaviour {
	
	public float distanceBetweenChildren;
	public float childRadius;
	public float aspectRatioChange;
	
	private float lineStart;
	private float lineEnd;
	public float LineStart {
		get { return this.lineStart; }
		set {
			// Visibility is recomputed only on a real change; Start writes the fields directly and
			// so changes no child.
			if (this.lineStart != value) {
				this.lineStart = value;
				this.updateChildsVisibilityBasedOnLineStart (this.lineStart, this.lineEnd);
			}
		}
	}
	public float LineEnd {
		get { return this.lineEnd; }
		set {
			if (this.lineEnd != value) {
				this.lineEnd = value;
				this.updateChildsVisibilityBasedOnLineStart (this.lineStart, this.lineEnd);
			}
		}
	}
	public float maxLineLength { get; private set; }
	
	// Use this for initialization
	void Start () {
		this.lineStart = 0;
		this.lineEnd = this.lengthOfChildren ();
		this.maxLineLength = this.lineEnd;
		this.pulse ();
	}
	
	private void pulse() {
		Animator anim = GetComponent<Animator>();
		anim.Play("TargetLine_Pulse");
	}
	
	/// <summary>
	/// Returns the largest y scaled by aspectRatioChange, or 0 when no child is above zero; unset
	/// spacing and radius are taken from the first child found above zero.
	/// </summary>
	private float lengthOfChildren() {
		float maxY = 0.0f;
		foreach(Transform child in transform) {
			SpriteRenderer r;
			if (child.localPosition.y * aspectRatioChange > maxY) {
				maxY = child.localPosition.y * aspectRatioChange;
				if (distanceBetweenChildren == 0) {
					this.distanceBetweenChildren = maxY;
				}
				if (childRadius == 0) {
					r = child.GetComponent<SpriteRenderer>();
					this.childRadius = r.bounds.size.x/2 * aspectRatioChange;
				}
			}
		}
		return maxY;
	}
	
	private void updateChildsVisibilityBasedOnLineStart(float lineStart, float lineEnd) {
		foreach(Transform child in transform) {
			float childPos = child.localPosition.y * aspectRatioChange;
			// The range is half-open: with start 0 and end 2, a child at 2 is hidden.
			GameUtils.setEnabled(child, childPos >= lineStart && childPos < lineEnd);
		}
	}
	
	public void rotateChildrenToAngle(float angle) {
		foreach(Transform child in transform) {
			child.rotation = Quaternion.Euler (0, 0, angle);
		}
	}
}
