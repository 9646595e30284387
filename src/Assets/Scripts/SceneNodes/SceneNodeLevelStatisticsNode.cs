/*
 * Shows or hides the best and last score labels by switching the Renderers collected from this
 * object, starting hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneNodeLevelStatisticsNode : MonoBehaviour {
	public SceneNodeTextWithLabelNode bestScoreNode;
	public SceneNodeTextWithLabelNode lastScoreNode;
	private bool visible;
	
	public bool Visible {
		get {
			return visible;
		}
		set {
			visible = value;
			// The foreach casts each stored object to Renderer, so the list must hold only
			// Renderers.
			foreach (Renderer renderer in renderers) {
				renderer.enabled = visible;
			}
		}
	}
	/// <summary>
	/// Empty until Start fills it, so setting Visible earlier only records the flag.
	/// </summary>
	private List<object> renderers = new List<object>();
	
	// Start is called before the first frame update
	void Start() {
		GameUtils.fillListWithComponents(renderers, this.gameObject.transform, typeof(Renderer));
		Visible = false;
	}
}
