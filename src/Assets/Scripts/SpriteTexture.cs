/*
 * Shows one sprite's region of its texture through this object's renderer material, by setting
 * texture, scale and offset; Awake applies it once, and later sprite changes need apply() again.
 */
using UnityEngine;

public class SpriteTexture : MonoBehaviour {
	
	public Sprite sprite;

	private Renderer renderer;

	void Awake() {
		renderer = this.gameObject.GetComponent<Renderer>();
		apply();
	}

	public void apply() {
		renderer.material.mainTexture = sprite.texture;
		renderer.material.mainTextureScale = new Vector2 (sprite.textureRect.width/sprite.texture.width/10, sprite.textureRect.height/sprite.texture.height);
		renderer.material.mainTextureOffset = new Vector2 (sprite.textureRect.x/sprite.texture.width, sprite.textureRect.y/sprite.texture.height);
	}
}
