using UnityEngine;

// Text drawn with a bitmap font; its text goes to the TextMesh on its object.
public class BitmapFont : MonoBehaviour {

	public enum TextAlignment {
		TextAlignmentLeft,
		TextAlignmentCenter,
		TextAlignmentRight
	}

	public bool enableAlphaUpdate;

	private TextAlignment textAlignment = TextAlignment.TextAlignmentCenter;

	public void setText(string text) {
		TextMesh textMesh = gameObject.GetComponent<TextMesh>();
		if (textMesh == null) {
			textMesh = gameObject.AddComponent<TextMesh>();
		}
		textMesh.text = text;
	}

	public void setTextAlignment(TextAlignment textAlignment) {
		this.textAlignment = textAlignment;
	}
}
