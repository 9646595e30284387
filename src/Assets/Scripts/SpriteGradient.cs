/*
 * Builds a two-pixel sprite, with color2 in the lower pixel and color1 in the upper one, and sets
 * it on this object's SpriteRenderer, adding the renderer if it is missing. This also runs in edit
 * mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteGradient : MonoBehaviour {

	public Color color1 = new Color(0,0,0);
	public Color color2 = new Color(1,1,1);

	Texture2D t;
	/// <summary>
	/// Copies of the colors last applied. Both start as (0,0,0,0), which differs in alpha from the
	/// default color1, so with the default colors the first Awake builds the texture.
	/// </summary>
	private Color oldColor1 = new Color();
	private Color oldColor2 = new Color();

	void Awake () {
		this.updateTexture();	
	}



	private void updateTexture() {
		if (this.valuesChanged()) {
			t = new Texture2D(1, 2);
			t.SetPixel(0,0,color2);    
			t.SetPixel(0,1,color1);
			t.filterMode = FilterMode.Point;
			t.wrapMode = TextureWrapMode.Clamp;
			t.Apply();
			SpriteRenderer rend = this.GetComponent<SpriteRenderer>();
			if (rend == null) {
				rend = this.gameObject.AddComponent<SpriteRenderer>();
			}
			rend.sprite = Sprite.Create(t, new Rect(0, 0, 1, 2), new Vector2(0.5f, 0.5f));

			this.oldColor1 = new Color(this.color1.r, this.color1.g, this.color1.b, this.color1.a);
			this.oldColor2 = new Color(this.color2.r, this.color2.g, this.color2.b, this.color2.a);

			Debug.Log("gradient values changed");
		}
	}

	private bool colorsChanged(Color c1, Color c2) {
		return !c1.Equals(c2);
	}

	private bool valuesChanged() {
		return this.colorsChanged(this.color1,this.oldColor1) || this.colorsChanged(this.color2,this.oldColor2);
	}

}
