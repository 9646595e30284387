// The menu prefabs (Resources.Load("Prefabs/Menu/...")): the level icons of the carousels and the help / about pop-ups.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameStart
{
	// a carousel item: balloon icon with its number, header, three stars and a padlock; tapped through its collider
	static GameObject levelIconNode(string name, bool arcade)
	{
		GameObject o = node(name, null, 0, 0);
		box(o, 1.4f, 1.4f);
		o.AddComponent<ModulesTapGestureRecognizer>();
		animator(o, null);
		SceneNodeLevelIconNode icon = o.AddComponent<SceneNodeLevelIconNode>();
		icon.iconNode = sprite(arcade ? "icon" : "stage_baloon_1", o, 0, 0).gameObject;
		if (arcade) {
			icon.numberTextNode = outlineText("number", icon.iconNode, 0, 0);
			icon.numberNode = icon.numberTextNode.gameObject;
		} else {
			icon.numberNode = sprite("stage_num_1", icon.iconNode, 0, 0).gameObject;
		}
		icon.headerNode = sprite("header", o, 0, 0.6f).gameObject;
		icon.star1Node = sprite("star1", o, -0.4f, -0.55f).gameObject;
		icon.star2Node = sprite("star2", o, 0, -0.6f).gameObject;
		icon.star3Node = sprite("star3", o, 0.4f, -0.55f).gameObject;
		icon.padlockNode = sprite("padlock", o, 0, -0.3f).gameObject;
		return o;
	}

	// help or about pop-up: texts ("key" or "titleKey;textKey", translated at Awake), versions and UI buttons (they answer
	// while the TouchDispatcher is off); slides in ("MenuHelp_SlideIn" ends with slideInStart) and out (OK sets "slide",
	// which ends with slideOutFinished)
	static GameObject menuHelp(string name, params string[] texts)
	{
		GameObject o = node(name, null, 0, 0);
		SceneNodeMenuHelpNode h = o.AddComponent<SceneNodeMenuHelpNode>();
		h.animator = animator(o, "MenuHelp_SlideIn", "MenuHelp_SlideIn", "slideInStart", "slide", "slideOutFinished");
		sprite("background", o, 0, 0.5f);
		h.texts = new Text[texts.Length];
		for (int i = 0; i < texts.Length; i++) {
			h.texts[i] = uiText("Text" + (i + 1), o, 0, 3.5f - 1.2f * i, texts[i]);
		}
		h.gameVersion = uiText("GameVersion", o, -2f, -0.8f, "");
		h.aatKitVersion = uiText("AATKitVersion", o, 2f, -0.8f, "");
		uiButton("ButtonOk", o, -3f, -2.2f, h, "buttonOkOnClick");
		uiButton("ButtonRate", o, -1.5f, -2.2f, h, "buttonRTGOnClick");
		uiButton("ButtonShare", o, 0, -2.2f, h, "buttonShareOnClick");
		uiButton("ButtonFeedback", o, 1.5f, -2.2f, h, "butttonFeedbackOnClick");
		uiButton("ButtonFacebook", o, 3f, -2.2f, h, "buttonFBClicked");
		uiButton("ButtonStudio", o, 3f, -3.2f, h, "buttonDrameRioOnClick");
		return o;
	}

	static void uiButton(string name, GameObject parent, float x, float y, MonoBehaviour target, string method)
	{
		GameObject o = node(name, parent, x, y);
		box(o, 1.2f, 0.8f);
		Engine.SetOnClick(o.AddComponent<Button>(), target, method);
	}

	static Text uiText(string name, GameObject parent, float x, float y, string text)
	{
		Text t = node(name, parent, x, y).AddComponent<Text>();
		t.text = text;
		return t;
	}
}
