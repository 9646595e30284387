/*
 * Keeps a main BitmapFont and its outline copy alike: text and alignment go to both, and
 * enableTextAlphaUpdate switches alpha updating on for both. The last text set is stored.
 */
using UnityEngine;

public class SceneNodeTextWithOutlineNode : MonoBehaviour {
	
	public BitmapFont textNode;
	public BitmapFont textOutlineNode;
	public Animator animator;
	
	private string text;
	
	public void setText(string text) {
		this.text = text;
		textNode.setText(text);
		textOutlineNode.setText(text);
	}
	
	public void setOpacity(float opacity) {
	}
	
	public void enableTextAlphaUpdate() {
		textNode.enableAlphaUpdate = true;
		textOutlineNode.enableAlphaUpdate = true;
	}
	
	public void disableTextAlphaUpdate() {
	}
	
	public void align(BitmapFont.TextAlignment textAlignment) {
		textNode.setTextAlignment(textAlignment);
		textOutlineNode.setTextAlignment(textAlignment);
	}
}
