// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): immediate GUI labels (kept in Engine.GUILabels) and the UI Text and Image.
namespace UnityEngine {

public static class GUI {
	public static void Label(Rect position, string text, GUIStyle style) { Engine.GUILabels.Add(text); }
}

public sealed class GUIStyle {
	public TextAnchor alignment;
	public int fontSize;
	public GUIStyleState normal = new GUIStyleState();
}

public class GUIStyleState {
	public Color textColor;
}

}

namespace UnityEngine.UI {

public class Text : MonoBehaviour {
	public string text;
}

public class Image : MonoBehaviour {
	public Sprite sprite;
	public void SetNativeSize() { }
}

// A UI button: a click (press and release on its object's Collider2D, whatever the game's own touch handling does, as
// Unity's EventSystem) calls the method that the scene set with Engine.SetOnClick.
public class Button : MonoBehaviour {
	internal MonoBehaviour target;
	internal string method;
	bool pressed;

	void Update() {
		Vector2 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		Collider2D c = GetComponent<Collider2D>();
		bool over = c != null && c.OverlapPoint(p);
		if (Input.GetMouseButtonDown(0)) pressed = over;
		if (Input.GetMouseButtonUp(0) && pressed && over && target != null) target.SendMessage(method);
		if (Input.GetMouseButtonUp(0)) pressed = false;
	}
}

}
