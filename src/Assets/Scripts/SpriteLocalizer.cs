/*
 * Replaces sprites with same-named sprites from the atlas that spriteAtlas selects in the
 * SpriteTextureCache singleton. The None atlas yields null and changes nothing. A sprite with no
 * match keeps its current sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteLocalizer : MonoBehaviour {

	public SpriteRenderer[] spriteRenderers;
	public Image[] images;
	public SpriteAtlas spriteAtlas;

	public enum SpriteAtlas {
		None, Menu, Stage, MenuText, StageText
	}

	/// <summary>
	/// Because translate runs here, SpriteTextureCache.Instance must already be set.
	/// </summary>
	void Awake() {
		translate();
	}

	public void translate() {
		Sprite[] atlas = SpriteTextureCache.Instance.getSpritesForAtlas(this.spriteAtlas);
		if (atlas != null) {
			foreach (SpriteRenderer spr in this.spriteRenderers) {
				Sprite translated = GameUtils.getSpriteByName(atlas,spr.sprite.name);
				if (translated == null) {
					continue;
				}
				spr.sprite = translated;
			}
			foreach (Image image in this.images) {
				Sprite translated = GameUtils.getSpriteByName(atlas,image.sprite.name);
				if (translated == null) {
					continue;
				}
				image.sprite = translated;
				// Only images that got a replacement are resized to their new sprite's native
				// size.
				image.SetNativeSize();
			}
		}
	}

	public Sprite getLocalizedSprite(Sprite sprite) {
		if (sprite == null) {
			return null;
		}
		Sprite[] atlas = SpriteTextureCache.Instance.getSpritesForAtlas(this.spriteAtlas);
		if (atlas != null) {
			return GameUtils.getSpriteByName(atlas,sprite.name) ?? sprite;
		}
		return sprite;
	}

	/// <summary>
	/// Entries are replaced inside the params array itself. Callers see the result only when they
	/// pass an array, not separate arguments.
	/// </summary>
	public void localizeSprites(params Sprite[] spritesToLocalize) {
		Sprite[] atlas = SpriteTextureCache.Instance.getSpritesForAtlas(this.spriteAtlas);
		if (atlas != null) {
			for (int i=0; i < spritesToLocalize.Length; i++) {
				Sprite s = spritesToLocalize[i];
				if (s != null) {
					spritesToLocalize[i] = GameUtils.getSpriteByName(atlas,s.name) ?? s;
				}
			}
		}
	}
}
