// The project's start: boots the Unity stand-in, registers the scenes and prefabs that Unity's scene and prefab files would
// hold (built in code: only the objects, components, names and field links the scripts read) and loads the splash scene.
using UnityEngine;

public static partial class GameStart
{
	public const string SplashSceneName = "Splash";
	public const string MainSceneName = "MainScene";

	public static void Boot(string prefsFile)
	{
		Engine.Boot(null, prefsFile);
		Engine.RegisterScene(SplashSceneName, buildSplashScene);
		Engine.RegisterScene(MainSceneName, buildMainScene);
		Engine.RegisterPrefab("Prefabs/Menu/PuzzleLevelIconNode", delegate() { return levelIconNode("PuzzleLevelIconNode", false); });
		Engine.RegisterPrefab("Prefabs/Menu/ArcadeLevelIconNode", delegate() { return levelIconNode("ArcadeLevelIconNode", true); });
		Engine.RegisterPrefab("Prefabs/Menu/MenuHelp", delegate() { return menuHelp("MenuHelp", "Help.Aim.Title;Help.Aim.Text", "Help.Match.Title;Help.Match.Text", "Help.Powerups.Title;Help.Powerups.Text"); });
		Engine.RegisterPrefab("Prefabs/Menu/MenuAbout", delegate() { return menuHelp("MenuAbout", "About.Title", "About.Text"); });
		registerGamePrefabs();
		Application.LoadLevel(SplashSceneName);
	}

	//
	// Helpers shared by the scene and prefab builders
	//
	static GameObject node(string name, GameObject parent, float x, float y)
	{
		GameObject o = new GameObject(name);
		if (parent != null) {
			o.transform.parent = parent.transform;
		}
		o.transform.localPosition = new Vector3(x, y, 0);
		return o;
	}

	static SpriteRenderer sprite(string name, GameObject parent, float x, float y)
	{
		return node(name, parent, x, y).AddComponent<SpriteRenderer>();
	}

	// a blank named sprite of w x h pixels (100 pixels per unit)
	static Sprite blank(string name, int w, int h)
	{
		Sprite s = Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
		s.name = name;
		return s;
	}

	static BoxCollider2D box(GameObject o, float w, float h)
	{
		BoxCollider2D c = o.AddComponent<BoxCollider2D>();
		c.size = new Vector2(w, h);
		return c;
	}

	// touch button: sends `method` (with itself as argument) to `target` when tapped
	static ControlSpriteButton button(string name, GameObject parent, float x, float y, GameObject target, string method, float w = 1.2f, float h = 0.8f)
	{
		GameObject o = node(name, parent, x, y);
		o.AddComponent<SpriteRenderer>();
		box(o, w, h);
		ControlSpriteButton b = o.AddComponent<ControlSpriteButton>();
		b.callbackObject = target;
		b.callbackFuntionName = method;
		return b;
	}

	static BitmapFont font(string name, GameObject parent, float x, float y)
	{
		return node(name, parent, x, y).AddComponent<BitmapFont>();
	}

	// text with its outline copy (BitmapFont children "text" and "outline")
	static SceneNodeTextWithOutlineNode outlineText(string name, GameObject parent, float x, float y)
	{
		GameObject o = node(name, parent, x, y);
		SceneNodeTextWithOutlineNode t = o.AddComponent<SceneNodeTextWithOutlineNode>();
		t.textOutlineNode = font("outline", o, 0, 0);
		t.textNode = font("text", o, 0, 0);
		return t;
	}

	static SceneNodeTextWithLabelNode labelText(string name, GameObject parent, float x, float y)
	{
		GameObject o = node(name, parent, x, y);
		SceneNodeTextWithLabelNode t = o.AddComponent<SceneNodeTextWithLabelNode>();
		t.labelSprite = sprite("label", o, -0.8f, 0);
		t.textOutlineNode = font("outline", o, 0.4f, 0);
		t.textNode = font("text", o, 0.4f, 0);
		return t;
	}

	// Animator starting in `state`, with the animation events (state, method) pairs sent when those states end
	static Animator animator(GameObject o, string state, params string[] events)
	{
		Animator a = o.AddComponent<Animator>();
		if (state != null) {
			a.Play(state);
		}
		for (int i = 0; i + 1 < events.Length; i += 2) {
			Engine.AddAnimationEvent(a, events[i], events[i + 1]);
		}
		return a;
	}
}
