/*
 * Fades every SpriteRenderer in this object's hierarchy, including itself, between transparent and
 * opaque over a given time. Awake collects the renderers and the ControlSpriteButton components
 * once. fadeIn and fadeOut set the starting alpha and the timer, and Update then changes the alpha
 * linearly. Button colliders are switched on or off when a fade starts, not when it ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteFader : MonoBehaviour {
	private float time = 0;

	private float desiredAlpha;
	private float alphaChange;
	/// <summary>
	/// Fade duration in seconds. The value -1 means no fade is running.
	/// </summary>
	private float desiredTime = -1;

	private List<SpriteRenderer> renderers = new List<SpriteRenderer>();
	private List<ControlSpriteButton> buttons = new List<ControlSpriteButton>();

	void Awake()
	{
		this.fillListWithRenderers(this.gameObject.transform);
		this.fillListWithButtons(this.gameObject.transform);
	}

	void Update () {
		//if duration is 0, will be set to alpha=1 directly, so to make sure...
		if (this.desiredTime > 0) {
			this.time += Time.deltaTime;
			// When the duration is reached, the exact target alpha is set and the timer stops.
			if (this.time >= this.desiredTime) {
				this.setAlpha(this.desiredAlpha);
				this.desiredTime = -1;
			} else {
				// Fading out over 2 seconds, after 0.5 seconds the alpha is 1 - 0.25 = 0.75.
				if (this.desiredAlpha == 0)
					this.setAlpha(1 - this.time / this.desiredTime);
				else
					this.setAlpha(this.time / this.desiredTime);
			}
		}
	}

	public void fadeIn(float duration)	{
		this.setButtonsEnabled(true);
		if (duration == 0) {
			this.setAlpha(1);
			return;
		}
		
		this.setAlpha(0);
		this.desiredAlpha = 1;
		this.desiredTime = duration;
		this.time = 0;
	}
	
	public void fadeOut(float duration) {
		this.setButtonsEnabled(false);
		if (duration == 0) {
			this.setAlpha(0);
			return;
		}
		
		this.setAlpha(1);
		this.desiredAlpha = 0;
		this.desiredTime = duration;
		this.time = 0;
	}

	private void setButtonsEnabled(bool enabled) {
		foreach (ControlSpriteButton button in this.buttons) {
			button.Collider.enabled = enabled;					
		}
	}
	
	public void setAlpha(float a)
	{
		foreach (SpriteRenderer r in this.renderers) {
			Color c = r.color;
			c.a = a;
			r.color = c;			
		}
	}

	void fillListWithButtons(Transform t) {
		ControlSpriteButton button = t.gameObject.GetComponent<ControlSpriteButton>();
		if (button != null) {
			this.buttons.Add(button);
		}
		
		foreach (Transform child in t.transform) {
			this.fillListWithButtons(child);
		}
	}
	
	void fillListWithRenderers(Transform t) {
		SpriteRenderer renderer =  t.gameObject.GetComponent<SpriteRenderer>();
		if (renderer != null) {
			this.renderers.Add(renderer);
		}
		
		foreach (Transform child in t.transform) {
			this.fillListWithRenderers(child);
		}
	}
}
