/*
 * Persistent singleton whose first instance loads four sprite arrays from Resources once, in
 * Awake, and hands them out by SpriteLocalizer atlas type. Later copies destroy their GameObject
 * before loading anything.
 */
using UnityEngine;

public class SpriteTextureCache : MonoBehaviour {
	
	//atlases for localized game text
	private Sprite[] menuText;
	private Sprite[] stageText;

	//atlases for game objects
	private Sprite[] menu;
	private Sprite[] stage;

	private static SpriteTextureCache instance;


	public static SpriteTextureCache Instance {
		get {
			return instance;
		}
	}

	public Sprite[] MenuText {
		get {
			return menuText;
		}
	}
	public Sprite[] StageText {
		get {
			return stageText;
		}
	}
	public Sprite[] Menu {
		get {
			return menu;
		}
	}
	public Sprite[] Stage {
		get {
			return stage;
		}
	}

	void Awake() {
		if ((instance != null) && (instance != this)) {
			Destroy(this.gameObject);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad(this.gameObject);
		instance.preloadSprites();
	}

	private void preloadSprites() {
		// The two text atlases come from a language subfolder of the resource folder. The object
		// atlases sit directly in the resource folder.
		this.menuText = Resources.LoadAll<Sprite>(GameUtils.getResFolder() + "/" + GameUtils.getLangFolder() + "/MenuText");
		this.stageText = Resources.LoadAll<Sprite>(GameUtils.getResFolder() + "/" + GameUtils.getLangFolder() + "/StageText");
		this.stage = Resources.LoadAll<Sprite>(GameUtils.getResFolder() + "/Stage");
		this.menu = Resources.LoadAll<Sprite>(GameUtils.getResFolder() + "/Menu");
	}

	public Sprite[] getSpritesForAtlas(SpriteLocalizer.SpriteAtlas atlas) {
		switch(atlas){
		case SpriteLocalizer.SpriteAtlas.Menu:
			return this.menu;
		case SpriteLocalizer.SpriteAtlas.MenuText:
			return this.menuText;
		case SpriteLocalizer.SpriteAtlas.Stage:
			return this.stage;
		case SpriteLocalizer.SpriteAtlas.StageText:
			return this.stageText;
		// None and any other unmatched value give null, which SpriteLocalizer treats as nothing to
		// localize.
		default:
			return null;
		}
	}
}
