/*
 * Sets the sorting layer on the SpriteRenderer of every descendant, but not on the given root. The
 * revert method applies the stored original name to everything below this object.
 */
using UnityEngine;

public class SpriteSortingLayerUpdater : MonoBehaviour {

	public string origninalSortingLayerName;

	public void setSortingLayer(Transform t, string name) {
		foreach (Transform child in t) {
			SpriteRenderer spr = child.GetComponent<SpriteRenderer>();
			if (spr != null) {
				spr.sortingLayerName = name;
			}
			this.setSortingLayer(child,name);
		}
	}

	public void revertToOriginalSortingLayer() {
		this.setSortingLayer(this.transform,this.origninalSortingLayerName);
	}
}
