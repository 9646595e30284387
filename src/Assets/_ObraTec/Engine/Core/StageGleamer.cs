/*
 * Makes one random grid bubble gleam each time GameDefs.StageGleamInterval seconds of enabled
 * frame time have built up. The component disables itself in Awake, so it runs only between
 * activate and deactivate.
 */
using UnityEngine;

public class StageGleamer : MonoBehaviour {

	public Stage stage;

	private float dTime;

	void Awake ()
	{
		deactivate();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (this.enabled) {
			dTime += Time.deltaTime;
			if (dTime < GameDefs.StageGleamInterval){
				return;
			}
			// Resetting to zero instead of subtracting the interval drops any time past the
			// interval.
			dTime = 0;
			if (stage.grid.gridBubbles.Count == 0){return;}
			int idx = Random.Range(0,stage.grid.gridBubbles.Count);
			Bubble bubble = null;
			int iteratedIdx = 0;
			foreach (Bubble b1 in stage.grid.gridBubbles) {
				if (iteratedIdx == idx) {
					bubble = b1;
					break;
				}
				iteratedIdx ++;
			}

			bubble.state.gleam ();
		}
	}

	public void activate ()
	{
		this.enabled = true;
	}

	public void deactivate ()
	{
		this.enabled = false;
	}
}
