/*
 * Sends text and alignment to both a main BitmapFont and its outline copy so the two stay alike,
 * and remembers the last text.
 */
using UnityEngine;

public class SceneNodeTextWithLabelNode : MonoBehaviour {
	
	private string text;
	
	public SpriteRenderer labelSprite;
	public BitmapFont textNode;
	public BitmapFont textOutlineNode;
	
	public void setText (string text) {
		this.text = text;
		
		textNode.setText(text);
		textOutlineNode.setText(text);
	}
	
	public void align(BitmapFont.TextAlignment textAlignment) {
		textNode.setTextAlignment(textAlignment);
		textOutlineNode.setTextAlignment(textAlignment);
	}
}
