/*
 * Writes the same string to both the outline font and the main font.
 */
using UnityEngine;

public class SceneNodeStarsCounterNode : MonoBehaviour {
	
	public BitmapFont textOutline;
	public BitmapFont text;
	
	public void setText(string text) {
		textOutline.setText(text);
		this.text.setText(text);
	}
	
}
